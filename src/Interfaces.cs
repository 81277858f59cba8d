using System.Windows;

namespace WintoolNET209
{
    /// <summary>
    /// Interface pro tridu 209 (control 209) k volani udalosti v rodicovske tride
    /// </summary>
    public interface IUserControlNotification
    {
        void SetSerialCOMPortParameters(string PortName, int BaudRate, bool UseModem, bool GSMModem, string PhoneNumber, string ModemInitialization);
        void SetCommunicationDeviceParameters(Device SettedDevice);
        /// <summary>
        /// CurrentGroup selects which group of readings is queried.
        /// </summary>
        void QueryDevice(Device _MeasDevice, int CurrentGroup);
    }

    /// <summary>
    /// Interface pro vyvolani udalosti z rodicovske tridy volanim takovych metod
    /// </summary>
    public interface IUserControlInvoke
    {
        void SetDevice(Device SettedDevice);
        void SetValues(string Values);
        /// <summary>
        /// RegisterIndex selects the register the values belong to.
        /// </summary>
        void SetValues(string Values, int RegisterIndex);
    }
}
