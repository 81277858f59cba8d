using System.Text;
using WintoolNET209.Classes;
using Xunit;

namespace WintoolNET209.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void HashIsBase64OfSha1OfTheAsciiPassword()
        {
            // Worked out apart from the program: printf admin | openssl sha1 -binary | base64
            Assert.Equal("0DPiKuNIrrVmD8IUCuw1hQxNqZc=", Utility.Hash(Encoding.ASCII.GetBytes("admin")));
        }
    }
}
