using System;
using System.Net;
using WintoolNET209.Classes;
using WintoolNET209.DeviceTypes;

namespace WintoolNET209
{
    /// <summary>
    /// One meter: its connection settings, register limits and maps copied from its model class,
    /// and the CT, PT, FSA and wiring values that GetSignalValue scales with.
    /// </summary>
    public class Device
    {
        public enum ModbusModes
        {
            RTU = 0,
            ASCII,
            MODBUSTCP,
            RTUOverTCP
        };

        public enum UPMType
        {
            UPM209,
            UPM309
        }

        /// <summary>
        /// Digital output mode codes, as DrawControls tags them (threshold upper 1, lower 2 as for
        /// UPM209; pulse 3).
        /// </summary>
        public enum DigitalOutputProgrammingMode
        {
            ThresholdWithUpperLimit = 1,
            ThresholdWithLowerLimit = 2,
            Pulse = 3
        }

        /// <summary>
        /// Each member is a single bit in a long. Zero is not a member, so until wiringMode is set
        /// GetSignalValue answers "N/A".
        /// </summary>
        public enum WiringMode : long
        {
            Phase1 = 2,
            Phase1_Wires3_CT2 = 4,
            Phase3_Volt1_CT3 = 8,
            Phase3_Wires2_CT1 = 16,
            Phase3_Wires3_CT1 = 32,
            Phase3_Wires3_CT2 = 64,
            Phase3_Wires3_CT3 = 128,
            Phase3_Wires4_CT3 = 256
        }

        // Modbus Registers
        public ModbusRegister[] MBRegisters;
        /// <summary>
        /// The register arrays and the groups stay null until SetModbusRegisters is called with a
        /// recognised type name.
        /// </summary>
        public ModbusRegister[] MBSetupRegisters;

        // Modbus variables populated after the connection with the device.
        public Variable[] VariableList;
        /// <summary>
        /// Only the UPM209 branch of SetModbusRegisters fills VariableList and RecordingParameters.
        /// </summary>
        public RecordParameter[] RecordingParameters;

        // Energy counters variables populated after the connection with the device.
        public long[] CT = new long[3];
        public double PT_Sec { get; set; }

        public ModbusRegisterGroup[] ModbusRegisterGroups;

        // Useful vars
        private string _Type;
        private string _Name;
        private string _SerialNumber;
        private byte _ModbusAddress;
        private ModbusModes _ModbusMode;
        private int _TCPPort;
        private IPAddress _IPAddress;
        private int _MaxReadASCII;
        private int _MaxReadRTU;
        private int _MaxWriteASCII;
        private int _MaxWriteRTU;
        private int _MaxReadTCP;
        private int _MaxWriteTCP;
        private long _Flags;
        private WiringMode _wiringMode;
        private int _FSA;
        private string _VoltageInput;
        private double _CT_Value;
        private double _PT_Value;
        private int _DecimalPointPos;
        private int _Multiplier;
        private int _PulseCoefficient;
        private string _ActiveCOMPort;

        // PQ recording parameters
        public uint RecordingMask { get; set; }


        //Energy Counter vars
        public long[] LastCounters;
        public long[] CurrentCounters;
        public bool ConsumptionComputed;
        public int Consumption15min;
        public Options options;
        public uint ErrorCode;
        public bool NeutralAvailable;
        public UPMType upmType;
        /// <summary>
        /// Picks the lowest Id not already taken in MainWindow.DeviceList, which must be non-null
        /// here. This constructor does not add the new device to that list.
        /// </summary>
        public Device()
        {
            _Type = "";
            _Name = "";
            _SerialNumber = "";
            _ModbusMode = ModbusModes.RTU;
            _ModbusAddress = 1;
            // 502 is the registered Modbus TCP port.
            _TCPPort = 502;
            _IPAddress = IPAddress.Parse("192.168.1.249");
            _DecimalPointPos = 0xFF;
            _Multiplier = 0xFF;
            RecordingMask = 0x0000;

            // Find an unused ID for this device.
            // This ID is used also to handle the device shown on the device status bar.
            int unused_id = 1;
            // After each hit the scan restarts from the first device. List order therefore does
            // not matter and gaps are reused: Ids {2, 1} give 3, Ids {1, 3} give 2.
            bool idIsNotValid;
            do
            {
                idIsNotValid = false;
                // If the new ID is already used by another device, try with the next one.
                foreach (Device dev in MainWindow.DeviceList)
                {
                    if (dev.Id == unused_id)
                    {
                        idIsNotValid = true;
                        unused_id++;
                        break;
                    }
                }
            } while (idIsNotValid == true);

            // At the end set the default variables
            Id = unused_id;
            MainTabIndex = 0;
            MeasureTabIndex = 0;
            DeviceSetupTabIndex = 0;
            // Both counter arrays have 55 slots and start at zero.
            LastCounters = new long[55];
            CurrentCounters = new long[55];
            ConsumptionComputed = false;
            Consumption15min = 0;
            options = new Options();
            ErrorCode = 0;
            NeutralAvailable = false;
            upmType = UPMType.UPM209;
            fw_ver = 0;
        }
        /// <summary>
        /// Names are matched exactly and case-sensitively. An unknown name changes nothing, so
        /// limits and maps from an earlier call stay in place. Switching to any model other than
        /// UPM209 also leaves VariableList and RecordingParameters as they were.
        /// </summary>
        public void SetModbusRegisters(string DeviceType)
        {
            switch (DeviceType)
            {
                case "EnergyCounter":
                    MaxReadASCII = EC.MaxReadASCII;
                    MaxReadRTU = EC.MaxReadRTU;
                    MaxWriteASCII = EC.MaxWriteASCII;
                    MaxWriteRTU = EC.MaxWriteRTU;
                    MaxReadTCP = EC.MaxReadTCP;
                    MaxWriteTCP = EC.MaxWriteTCP;
                    MBRegisters = EC.MBRegisters;
                    MBSetupRegisters = EC.MBSetupRegisters;
                    ModbusRegisterGroups = EC.ModbusRegisterGroups;
                    break;

                case "UPT210":
                    MaxReadASCII = UPT210.MaxReadASCII;
                    MaxReadRTU = UPT210.MaxReadRTU;
                    MaxWriteASCII = UPT210.MaxWriteASCII;
                    MaxWriteRTU = UPT210.MaxWriteRTU;
                    MaxReadTCP = UPT210.MaxReadTCP;
                    MaxWriteTCP = UPT210.MaxWriteTCP;
                    MBRegisters = UPT210.MBRegisters;
                    MBSetupRegisters = UPT210.MBSetupRegisters;
                    ModbusRegisterGroups = UPT210.ModbusRegisterGroups;
                    break;
                                
                case "UPM215":
                    MaxReadASCII = UPM215.MaxReadASCII;
                    MaxReadRTU = UPM215.MaxReadRTU;
                    MaxWriteASCII = UPM215.MaxWriteASCII;
                    MaxWriteRTU = UPM215.MaxWriteRTU;
                    MaxReadTCP = UPM215.MaxReadTCP;
                    MaxWriteTCP = UPM215.MaxWriteTCP;
                    MBRegisters = UPM215.MBRegisters;
                    MBSetupRegisters = UPM215.MBSetupRegisters;
                    ModbusRegisterGroups = UPM215.ModbusRegisterGroups;
                    break;
                    
                case "UPM209":
                    MaxReadASCII = UPM209.MaxReadASCII;
                    MaxReadRTU = UPM209.MaxReadRTU;
                    MaxWriteASCII = UPM209.MaxWriteASCII;
                    MaxWriteRTU = UPM209.MaxWriteRTU;
                    MaxReadTCP = UPM209.MaxReadTCP;
                    MaxWriteTCP = UPM209.MaxWriteTCP;
                    MBRegisters = UPM209.MBRegisters;
                    MBSetupRegisters = UPM209.MBSetupRegisters;
                    ModbusRegisterGroups = UPM209.ModbusRegisterGroups;
                    VariableList = UPM209.VariableList;
                    RecordingParameters = UPM209.rec_params;
                    break;

                case "UPM307":
                    MaxReadASCII = UPM307.MaxReadASCII;
                    MaxReadRTU = UPM307.MaxReadRTU;
                    MaxWriteASCII = UPM307.MaxWriteASCII;
                    MaxWriteRTU = UPM307.MaxWriteRTU;
                    MaxReadTCP = UPM307.MaxReadTCP;
                    MaxWriteTCP = UPM307.MaxWriteTCP;
                    MBRegisters = UPM307.MBRegisters;
                    MBSetupRegisters = UPM307.MBSetupRegisters;
                    ModbusRegisterGroups = UPM307.ModbusRegisterGroups;
                    break;

                case "UPM315":
                // UPM3080 uses the UPM315 limits and maps.
                case "UPM3080":
                    MaxReadASCII = UPM315.MaxReadASCII;
                    MaxReadRTU = UPM315.MaxReadRTU;
                    MaxWriteASCII = UPM315.MaxWriteASCII;
                    MaxWriteRTU = UPM315.MaxWriteRTU;
                    MaxReadTCP = UPM315.MaxReadTCP;
                    MaxWriteTCP = UPM315.MaxWriteTCP;
                    // The old tariff generation (flag bit 18) has its own map of the TOU counters.
                    MBRegisters = (UPM315.GetTypeOfTOU(Flags) == UPM315.TypeOfTOU.Old) ? UPM315.MBRegistersOld : UPM315.MBRegisters;
                    MBSetupRegisters = UPM315.MBSetupRegisters;
                    ModbusRegisterGroups = UPM315.ModbusRegisterGroups;
                    break;

                case "UPM310":
                // UPM3060 uses the UPM310 limits and maps.
                case "UPM3060":
                    MaxReadASCII = UPM310.MaxReadASCII;
                    MaxReadRTU = UPM310.MaxReadRTU;
                    MaxWriteASCII = UPM310.MaxWriteASCII;
                    MaxWriteRTU = UPM310.MaxWriteRTU;
                    MaxReadTCP = UPM310.MaxReadTCP;
                    MaxWriteTCP = UPM310.MaxWriteTCP;
                    MBRegisters = UPM310.MBRegisters;
                    MBSetupRegisters = UPM310.MBSetupRegisters;
                    ModbusRegisterGroups = UPM310.ModbusRegisterGroups;
                    break;

                case "UPM3100":
                // UPM6100 uses the UPM3100 limits. Both take the Standard register set.
                case "UPM6100":
                    MaxReadASCII = UPM3100.MaxReadASCII;
                    MaxReadRTU = UPM3100.MaxReadRTU;
                    MaxWriteASCII = UPM3100.MaxWriteASCII;
                    MaxWriteRTU = UPM3100.MaxWriteRTU;
                    MaxReadTCP = UPM3100.MaxReadTCP;
                    MaxWriteTCP = UPM3100.MaxWriteTCP;
                    MBRegisters = UPM3100.MBRegistersStandard;
                    ModbusRegisterGroups = UPM3100.ModbusRegisterStandardGroups;
                    MBSetupRegisters = UPM3100.MBSetupRegistersStandard;
                    break;

                case "UPT2010":
                    MaxReadASCII = UPT2010.MaxReadASCII;
                    MaxReadRTU = UPT2010.MaxReadRTU;
                    MaxWriteASCII = UPT2010.MaxWriteASCII;
                    MaxWriteRTU = UPT2010.MaxWriteRTU;
                    MaxReadTCP = UPT2010.MaxReadTCP;
                    MaxWriteTCP = UPT2010.MaxWriteTCP;
                    MBRegisters = UPT2010.MBRegisters;
                    MBSetupRegisters = UPT2010.MBSetupRegisters;
                    ModbusRegisterGroups = UPT2010.ModbusRegisterGroups;
                    break;

                case "UPT2020":
                    MaxReadASCII = UPT2020.MaxReadASCII;
                    MaxReadRTU = UPT2020.MaxReadRTU;
                    MaxWriteASCII = UPT2020.MaxWriteASCII;
                    MaxWriteRTU = UPT2020.MaxWriteRTU;
                    MaxReadTCP = UPT2020.MaxReadTCP;
                    MaxWriteTCP = UPT2020.MaxWriteTCP;
                    MBRegisters = UPT2020.MBRegisters;
                    MBSetupRegisters = UPT2020.MBSetupRegisters;
                    ModbusRegisterGroups = UPT2020.ModbusRegisterGroups;
                    break;

                case "UPM304":
                    MaxReadASCII = UPM304.MaxReadASCII;
                    MaxReadRTU = UPM304.MaxReadRTU;
                    MaxWriteASCII = UPM304.MaxWriteASCII;
                    MaxWriteRTU = UPM304.MaxWriteRTU;
                    MaxReadTCP = UPM304.MaxReadTCP;
                    MaxWriteTCP = UPM304.MaxWriteTCP;
                    MBRegisters = UPM304.MBRegisters;
                    MBSetupRegisters = UPM304.MBSetupRegisters;
                    ModbusRegisterGroups = UPM304.ModbusRegisterGroups;
                    break;

                default:
                    break;
            }
        }

        public string Type { get => _Type; set => _Type = value; }
        public string Name { get => _Name; set => _Name = value; }
        public string SerialNumber { get => _SerialNumber; set => _SerialNumber = value; }
        public byte ModbusAddress { get => _ModbusAddress; set => _ModbusAddress = value; }
        public ModbusModes ModbusMode { get => _ModbusMode; set => _ModbusMode = value; }
        public int TCPPort { get => _TCPPort; set => _TCPPort = value; }
        public IPAddress IPAddress { get => _IPAddress; set => _IPAddress = value; }
        public int MaxReadASCII { get => _MaxReadASCII; set => _MaxReadASCII = value; }
        public int MaxReadRTU { get => _MaxReadRTU; set => _MaxReadRTU = value; }
        public int MaxReadTCP { get => _MaxReadTCP; set => _MaxReadTCP = value; }
        public int MaxWriteASCII { get => _MaxWriteASCII; set => _MaxWriteASCII = value; }
        public int MaxWriteRTU { get => _MaxWriteRTU; set => _MaxWriteRTU = value; }
        public int MaxWriteTCP { get => _MaxWriteTCP; set => _MaxWriteTCP = value; }
        public long Flags { get => _Flags; set => _Flags = value; }
        public WiringMode wiringMode { get => _wiringMode; set => _wiringMode = value; }
        public int FSA { get => _FSA; set => _FSA = value; }
        public double CT_Value { get => _CT_Value; set => _CT_Value = value; }
        public double PT_Prim { get => _PT_Value; set => _PT_Value = value; }
        public string VoltageInput { get => _VoltageInput; set => _VoltageInput = value; }
        public int DecimalPointPos { get => _DecimalPointPos; set => _DecimalPointPos = value; }
        public int Multiplier { get => _Multiplier; set => _Multiplier = value; }
        public int PulseCoefficient { get => _PulseCoefficient; set => _PulseCoefficient = value; }
        public string ActiveCOMPort { get => _ActiveCOMPort; set => _ActiveCOMPort = value; }
        public int Id { get; set; }
        public int MainTabIndex { get; set; }
        public int MeasureTabIndex { get; set; }
        public int DeviceSetupTabIndex { get; set; }


        // -------------------------------------------------------------------
        // | Name:       GetSignalValue                                       |
        // | Purpose:    Pass the current variable to convert and the raw     |
        // |             value.                                               |
        // |             Call the specific methods to calculte the real value |
        // |             using the device parameters(CT, PT, Wiring Mode,     |
        // |             Full Scale Current)                                  |
        // | Inputs:     Variable to convert and RAW value                    |
        // | Outputs:    Unit of measurement and final value                  |
        // --------------------------------------------------------------------
        //
        //          k = multiplier image factor (2, 1.732, sqrt(1.5)
        //
        //			Wiring Mode	    PT	FSA
        //          Direct          1   5
        //          3P3W (ARON)     1   2mA
        //          3P4W            1   2mA
        //          1P              1   2mA
        //
        //			433       V-RMS to mA
        //          750       L-L to mA
        //          333       A to KVAR @ PF = 0.5
        //          100       KVAR to mA
        //          150       W-RMS to mA @ PF = 1.0
        //          100       Time to mA
        //          100       HzTime to mA
        //          400       W.1 to Vs @ PF = 0.5
        //          100       KVAR.1 to Vs
        //          200       VA.1 to Vs
        //          1500      W/VA to Vs
        //          50000     Frequency to Vs
        //          150       RMS to mA @ PF = 1.0
        //          866       V-RMS to mA
        // --------------------------------------------------------------------
        public string GetSignalValue(string variable, double Percent)
        {
            // For UPM3100 and UPM6100 this method overwrites the CT_Value field, and PT_Prim in
            // one case, then puts them back before each return. Any new return path must restore
            // them too, or the next call starts from an already divided CT.
            double fnew = 0;
            string ret = "";
            double k = 1;           // Multiplier image factor
            double K1 = 0;          // Factor for line-line voltages and system powers
            double K2 = 0;          // Factor for line-neutral voltages and phase powers

            // For example, an input of 50 becomes 0.5 and 100 becomes 1.0.
            Percent /= 100;         // Easiest, naked eye value... 100% => 1.00

            bool PTisFixed = false; // If it's a 1p device it's true
            double PT_Prim_backup = 0; // Backuo of PT original value
            double CT_Backup = 0;
            double PT_Direct_Backup = 0;

            // since UPM3100 and UPM6100 integrated a FSA, CT must be set as CT_CT_Value / FSA
            // also, has a voltage input selection (direct voltage input instead of PT)
            if ((this.Type == "UPM3100") || (this.Type == "UPM6100"))
            {
                CT_Backup = CT_Value;
                PT_Direct_Backup = this.PT_Prim;
                // Currents are computed as CT_Value * FSA * Percent, so dividing here returns the
                // set CT at full scale. CT 500 with FSA 5 gives 100, and 100 * 5 * 1.0 = 500 A. An
                // FSA of 0 gives Infinity (NaN for CT 0) instead of an exception.
                CT_Value = CT_Value / Convert.ToDouble(FSA);

                if(this.VoltageInput == "direct")
                {
                    this.PT_Prim = 1.0;
                }else if(this.PT_Prim == 1.0 && this.VoltageInput != "direct")
                {
                    // PT 2 only steers the wiring switch to the 150-based factors. The backup is
                    // restored before any value is computed.
                    PTisFixed = true;
                    PT_Prim_backup = this.PT_Prim;
                    this.PT_Prim = 2;
                }
            }

            // Set the parameters and then calculate the new value
            switch (wiringMode)
            {
                // Single phase uses the same factor for line-line and line-neutral values.
                case WiringMode.Phase1:                 // 1 ph,
                    if (PT_Prim == 1) { K1 = 433; K2 = 433; }                   // 1:1 on Primary 
                    else { K1 = 150; K2 = 150; };                               // 2:1 on Primary (+10% over range)
                    break;

                case WiringMode.Phase1_Wires3_CT2:      // 1 ph, with mid tap transf.
                    // With a mid tap the line-line factor is twice the line-neutral one: 866
                    // against 433.
                    if (PT_Prim == 1) { K1 = 2 * 433; K2 = 433; }               // 1:1 on Primary 
                    else { K1 = 2 * 150; K2 = 150; };                           // 2:1 on Primary (+10% over range)
                    break;

                case WiringMode.Phase3_Wires3_CT2:      // 3 phs (sqrt(3)), 3 wires, 2 CTs
                case WiringMode.Phase3_Wires3_CT3:      // 3 INDEPENDENT phs, 3 Wires,
                case WiringMode.Phase3_Wires4_CT3:      // 3 INDEPENDENT phs, 4 wires
                    // k = sqrt(3) enters only the system power formula.
                    k = Math.Sqrt(3);
                    // 750 / sqrt(3) is about 433.01, so the line-neutral full scale matches the
                    // single-phase 433.
                    if (PT_Prim == 1) { K1 = 750; K2 = 750 / Math.Sqrt(3); }
                    else { K1 = 150; K2 = 150 / Math.Sqrt(3); };
                    break;

                // These modes keep K1 = K2 = 0 and k = 1. Voltages and powers therefore come out
                // as 0, while currents and percentages are still computed.
                case WiringMode.Phase3_Volt1_CT3:       // 3 ph, balanced, 1 PT, 4 W
                case WiringMode.Phase3_Wires2_CT1:      // 3 phs (3 PTs), 2 Wires + CT on 2nd ph
                case WiringMode.Phase3_Wires3_CT1:      // 3 phs (3 PTs), 3 Wires + CT on 2nd ph
                    break;

                default:
                    // The wiring mode is unknown here, so both fields are restored before the
                    // early return.
                    if (PTisFixed == true)
                        PT_Prim = PT_Prim_backup;

                    if ((this.Type == "UPM3100") || (this.Type == "UPM6100"))
                    { CT_Value = CT_Backup; PT_Prim = PT_Direct_Backup; }

                    return "N/A";
            }

            // Restoring here means the formulas below use the real PT_Prim of 1 with the 150-based
            // factors. Single phase at 100% then gives 150 * 1 * 1 = 150 V.
            if (PTisFixed == true)
                PT_Prim = PT_Prim_backup;
        // Check which is the variable and then call the method to calcualte the new value
        switch (variable)
            {
                // Calculating the harmonic percent values... 100% => 10000% on Device
                case string s when s.Contains("THD"):
                // The Contains guards are tested in order before the exact names below. Any name
                // containing THD or one of these tags is read as a percentage, e.g. "THD V1" at 25
                // gives 25.0000%.
                case string s1 when s1.Contains("V1H"):
                case string s2 when s2.Contains("V2H"):
                case string s3 when s3.Contains("V3H"):
                case string s4 when s4.Contains("A1H"):
                case string s5 when s5.Contains("A2H"):
                case string s6 when s6.Contains("A3H"):
                case string s7 when s7.Contains("ANH"):
                    fnew = Percent * 100;
                    ret = FormatShowedString(fnew, "%");
                    break;
                // Voltage          k = 2, PT = 1, FSA = 5       433 --> k * PT * FSA
                // Line-Line        k = 1.732, PT = 1            750 --> k * PT
                // Voltage          k = 2, PT = 2, FSA = 5       866
                case "V":
                case "V12":
                case "V23":
                case "V31":
                    // Single phase, PT 1 at 100% gives 433 * 1 * 1, shown as "433.00V". With
                    // PT_Prim 100 it gives 43300, shown as "43.300KV".
                    fnew = K1 * this.PT_Prim * Percent;
                    ret = FormatShowedString(fnew, "V");
                    break;
                // Line-N Voltage   k = 2, Prim = 1, FSA = 5    433 --> k * PT * FSA
                // Line-N Voltage   k = 2, Prim = 2, FSA = 5    866 --> k * PT * FSA
                // Line-N Voltage   k = 2, Prim = 1.732, FSA = 5    750 --> k * PT * FSA
                case "V1N":
                case "V2N":
                case "V3N":
                    // Three-phase, PT 1 at 50% gives 433.01 * 0.5, about 216.51 V.
                    fnew = K2 * this.PT_Prim * Percent;
                    ret = FormatShowedString(fnew, "V");
                    break;
                // Unbalance percent
                case "Vub":
                case "Aub":
                    // Full scale is 200%, so an input of 50 gives "100.00%".
                    fnew = Percent * 200;
                    ret = FormatShowedString(fnew, "%");
                    break;
                // RMS Line Current    k = 2, FSA = 2mA  
                // L-L Current         k = 1.732, FSA = 2mA  
                // RMS Line Current    k = 2, FSA = 10mA 
                // Voltage             k = 2, PT = 2, FSA = 5 good for all...
                case "A":
                case "A1":
                case "A2":
                case "A3":
                case "AN":
                    // CT 100 and FSA 5 at 50% give 250 A, shown as "250.00A".
                    fnew = CT_Value * FSA * Percent;
                    ret = FormatShowedString(fnew, "A");
                    break;
                // RMS Line Current Harmonics CT * FSA * Val / sqrt(2)
                case "A1T":
                case "A2T":
                case "A3T":
                    // FSA 5 and CT 1 at 100% give 5 / sqrt(2), about 3.5355 A.
                    fnew = (FSA * CT_Value * Percent / Math.Sqrt(2));
                    ret = FormatShowedString(fnew, "A");
                    break;
                // Power k = 2  PT = 1 (or k = 1, PT = 2), FSA = 2mA, CT = 2500/5 or 200/5 => 150
                case "WSYS":
                case "varSYS":
                case "VASYS":
                case "WSYSDMD":
                case "W DMD":
                case "VA DMD":
                case "var-L DMD":
                case "var-C DMD":
                    // Only system powers include k. Three-phase, PT 1, FSA 5, CT 100 at 100% gives
                    // 750 * 5 * 100 * 1.732, about 649,519, shown as "649.52KW". The unit is W for
                    // the var and VA names too.
                    fnew = K1 * this.PT_Prim * FSA * CT_Value * k * Percent;
                    ret = FormatShowedString(fnew, "W");
                    break;
                // Power k = 2  PT = 1 (or k = 1, PT = 2), FSA = 2mA, CT = 2500/5 or 200/5 => 150
                case "W1":
                case "W2":
                case "W3":
                case "var1":
                case "var2":
                case "var3":
                case "VA1":
                case "VA2":
                case "VA3":
                    // Three-phase, PT 1, FSA 5, CT 100 at 100% gives 433.01 * 500, about 216,506,
                    // shown as "216.51KW".
                    fnew = K2 * this.PT_Prim * FSA * CT_Value * Percent;
                    ret = FormatShowedString(fnew, "W");
                    break;
                // Power Factor
                case "PFSYS":
                case "PF1":
                case "PF2":
                case "PF3":
                case "COS1":
                case "COS2":
                case "COS3":
                case "W/VA DMD":
                    // Full scale means a factor of 0. An input of 25 gives 0.75, shown as
                    // "0.7500%" although the value is a plain 0–1 factor.
                    fnew = 1 - Percent;
                    ret = FormatShowedString(fnew, "%");
                    break;
                // Frequency and K factors as percent
                case "Hz":
                case "K1":
                case "K2":
                case "K3":
                    fnew = Percent * 100;
                    ret = FormatShowedString(fnew, "%");
                    break;
                // Current DMD k = 2, FSA = Full Scale Current
                case "A DMD":
                case "A1 DMD":
                case "A2 DMD":
                case "A3 DMD":
                case "AN DMD":
                    fnew = CT_Value * FSA * Percent;
                    ret = FormatShowedString(fnew, "A");
                    break;
                // Unknown names restore CT_Value and PT_Prim and return "N/A".
                default:
                    if ((this.Type == "UPM3100") || (this.Type == "UPM6100"))
                    { CT_Value = CT_Backup; PT_Prim = PT_Direct_Backup; }

                    return "N/A";
            }
            // The normal exit restores the CT that was divided above.
            if ((this.Type == "UPM3100") || (this.Type == "UPM6100"))
            { CT_Value = CT_Backup; PT_Prim = PT_Direct_Backup; }

            return ret;
        }
        /// <summary>
        /// Unit prefixes apply only to positive values. Results with four or more integer digits
        /// after scaling, such as -1500 or 1000 G, give "N/A".
        /// </summary>
        private string FormatShowedString(double SignalValue, string MeasureUnit)
        {
            string ret = "";
            string multiplier = "";

            // Adapt the measureunit due to the value (If >= 1000 add a multiplier Ex. 1000V => 1KV)
            if (SignalValue >= 1000000000)
            {
                multiplier = "G";
                SignalValue = SignalValue / 1000000000;
            }
            else if (SignalValue >= 1000000)
            {
                multiplier = "M";
                SignalValue = SignalValue / 1000000;
            }
            else if (SignalValue >= 1000)
            {
                multiplier = "K";
                SignalValue = SignalValue / 1000;
            }
            // Formatting the value for better view
            switch (Math.Abs(Math.Floor(SignalValue)).ToString().Length)
            {
                case 1:
                    ret = SignalValue.ToString("0.0000") + multiplier + MeasureUnit;
                    break;
                case 2:
                    ret = SignalValue.ToString("00.000") + multiplier + MeasureUnit;
                    break;
                case 3:
                    ret = SignalValue.ToString("000.00") + multiplier + MeasureUnit;
                    break;
                default:
                    ret = "N/A";
                    break;
            }

            return ret;
        }
        public bool UpgradeAvailable { get; set; }       
        public int Model { get; set; }
        public int fw_ver { get; set; }
    }
}
