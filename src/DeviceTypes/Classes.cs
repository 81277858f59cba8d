/*
 * Holds two small data types: a named archive-record parameter with a byte mask position, and
 * static process-wide modem settings that other code reads, such as the UseModem flag that decides
 * whether the upgrade tab is enabled.
 */
using System;
using System.IO.Ports;
using System.Windows.Controls;
using WintoolNET209.Dictionary.ViewModel;

namespace WintoolNET209.DeviceTypes
{
    /// <summary>
    /// Параметр изделия в составе записи архива
    /// </summary>
    public class RecordParameter
    {
        #region <Constructor>
        public RecordParameter(string name, Byte maskPos)
        {
            this.Name = name;
            this.MaskPos = maskPos;
        }
        #endregion

        #region <Properties>
        public string Name { get; set; }
        public Byte MaskPos { get; set; }
        #endregion
    }
}

namespace WintoolNET209.Classes
{
    public static class Modem
    {
        public static bool UseModem = false;
        public static string PhoneNumber = "";
        public static string Initialization = "";
        public static bool GSMModem = false;
    }
}
