/*
 * Turns a byte array into the Base64 text of its SHA-1 digest.
 */
using System;
using System.Security.Cryptography;

namespace WintoolNET209.Classes
{
    class Utility
    {
        public static string Hash(byte[] temp)
        {
            using(SHA1Managed sha1 = new SHA1Managed())
            {
                byte[] hash = sha1.ComputeHash(temp);
                // The 20-byte digest always encodes to 28 characters, ending in one '='.
                string base64 = Convert.ToBase64String(hash);

                return base64;
            }
        }
    }
}
