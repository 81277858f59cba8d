/*
 * Nests a two-member Release enum, with int values 0 and 1, inside UPM3100.
 */
using WintoolNET209.Classes;

namespace WintoolNET209.DeviceTypes
{
    internal partial class UPM3100
    {
        public enum Release
        {
            Rel_1_xx = 0,
            Rel_2_xx = 1
        }

    }
}
