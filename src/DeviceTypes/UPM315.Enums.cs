/*
 * Nested enums of UPM315; RegisterAvailability's first member, All, is also the default for any
 * field of that type.
 */
using System.IO.Ports;
using System.Windows;
using System.Xml.XPath;
using System.Windows.Controls;

namespace WintoolNET209.DeviceTypes
{
    public partial class UPM315
    {
        public enum RegisterAvailability
        {
            All, StandardOnly, EnhancedOnly
        }

        public enum TypeOfTOU
        {
            New,
            Old
        }
    }
}
