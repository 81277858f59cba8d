using System.Linq;

namespace WintoolNET209.DeviceTypes
{
    /// <summary>
    /// Static tables of the UPM3100, also used for the UPM6100 (Device.SetModbusRegisters). Only
    /// the Standard register set exists. The registers are those that the UPM3100/UPM6100 branches
    /// of the program name; their addresses and sizes come from the UPM310 (measurements, device
    /// data, variable codes) and the UPM315 (setup), see the README.
    /// </summary>
    internal partial class UPM3100
    {
        /// <summary>
        /// Empty parameterless constructor, so this pump type needs no arguments to create.
        /// </summary>
        public UPM3100()
        {
        }

        // The read and write limits are the UPM310's.
        public static readonly int MaxReadASCII = UPM310.MaxReadASCII;
        public static readonly int MaxWriteASCII = UPM310.MaxWriteASCII;
        public static readonly int MaxReadRTU = UPM310.MaxReadRTU;
        public static readonly int MaxWriteRTU = UPM310.MaxWriteRTU;
        public static readonly int MaxReadTCP = UPM310.MaxReadTCP;
        public static readonly int MaxWriteTCP = UPM310.MaxWriteTCP;

        /// <summary>
        /// Inclusive start and end indexes into MBRegistersStandard.
        /// </summary>
        public static readonly ModbusRegisterGroup[] ModbusRegisterStandardGroups = new ModbusRegisterGroup[]
        {
            new ModbusRegisterGroup("Measured Values", 0, 46, UPM315.RegisterAvailability.All),
            new ModbusRegisterGroup("Device", 47, 55, UPM315.RegisterAvailability.All)
        };

        /// <summary>
        /// The UPM310's variable codes without its harmonics (codes above 255).
        /// </summary>
        public static readonly Variable[] VariableList = UPM310.VariableList.Where(v => v.Code <= 255).ToArray();

        /// <summary>
        /// The UPM310's measured values from VSYS to A neutral, then its device registers, the
        /// memory one under the name that the UPM3100 branches read.
        /// </summary>
        public static readonly ModbusRegister[] MBRegistersStandard = UPM310.MBRegisters.Take(47)
            .Concat(UPM310.MBRegisters.Skip(228).Take(9).Select(r => r.Parameter != "MEMORY" ? r :
                new ModbusRegister("MEMORY(CPU1)", false, 1, 0xE00D, Message.FunctionCode.ReadHoldingRegister, true, "")))
            .ToArray();

        /// <summary>
        /// The UPM315's setup registers that the UPM3100/UPM6100 branches name.
        /// </summary>
        public static readonly ModbusRegister[] MBSetupRegistersStandard = UPM315.MBSetupRegisters.Where(r => new[]
            {
                "LOGICAL NUMBER", "DATE", "WEEKDAY", "TIME", "DATE FORMAT", "TIME FORMAT", "CT RATIO",
                "CURRENT INPUT", "WIRING MODE", "DMD CALCULATION MODE", "DMD INTEGRATION TIME",
                "SYNCHRONIZATION MODE", "SYNCHRONIZATION HZ", "BACKLIGHT ON TIME", "LANGUAGE",
                "DIGITAL OUTPUT1", "DIGITAL OUTPUT2", "DIGITAL OUTPUT3", "DIGITAL OUTPUT4", "DIGITAL OUTPUT5",
                "DIGITAL OUTPUT6", "DIGITAL INPUT1 MODE", "DIGITAL INPUT1 PULSE COEFFICIENT",
                "DIGITAL INPUT1 MULTIPLIER", "DIGITAL INPUT2 MODE", "DIGITAL INPUT2 PULSE COEFFICIENT",
                "DIGITAL INPUT2 MULTIPLIER", "DIGITAL INPUT3 MODE", "DIGITAL INPUT3 PULSE COEFFICIENT",
                "DIGITAL INPUT3 MULTIPLIER", "DIGITAL INPUT4 MODE", "DIGITAL INPUT4 PULSE COEFFICIENT",
                "DIGITAL INPUT4 MULTIPLIER", "ENERGY COUNTER RESET"
            }.Contains(r.Parameter)).ToArray();
    }
}
