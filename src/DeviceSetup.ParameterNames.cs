/*
 * Names the Modbus register addresses of the energy-counter, max/DMD, maximum-value and
 * minimum-value resets as int-backed enums nested in DeviceSetup; the reset code in this document
 * writes the same numbers as literals.
 */
using System.Windows;
using System.Windows.Controls;
using WintoolNET209.Classes;
using System.Windows.Threading;

namespace WintoolNET209
{
    public partial class DeviceSetup : UserControl, IUserControlInvoke
    {
        public enum ParameterNameEnergyCounter:int
        {
            Reset = 0x11
        }

        public enum ParameterNameMaxDMD:int
        {
            Reset = 0x15
        }

        public enum ParameterNameMaximumValuesRecording:int
        {
            Reset = 0x0800
        }

        public enum ParameterNameMinimumValuesRecording : int
        {
            Reset = 0x0900
        }
    }
}
