/*
 * Reads bit fields of a packed flags value: bits 16–17 as a TOU count, bit 18 as the TOU type, and
 * bit 1 as enhanced availability.
 */
using System;

namespace WintoolNET209.DeviceTypes
{
    public partial class UPM315
    {
        public static int GetNumberOfTOU(long Flags)
        {
            // The result is always 0 to 3; for example, Flags 0x20000 gives 2.
            return (int)((Flags >> 16) & 0x3);
        }
        public static TypeOfTOU GetTypeOfTOU(long Flags)
        {
            // If bit 18 is set the result is Old; otherwise it is New.
            if (((Flags >> 18) & 0x1) == 1)
                return TypeOfTOU.Old;
            else
                return TypeOfTOU.New;
        }
        public static bool IsEnhancedAvailable(long Flags)
        {
            if (((Flags >> 1) & 0x1) == 0)
                return false;
            return true;
        }
    }
}
