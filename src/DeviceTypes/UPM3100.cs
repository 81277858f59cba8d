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

        public static readonly int MaxReadASCII = 63;
        public static readonly int MaxWriteASCII = 13;
        public static readonly int MaxReadRTU = 127;
        public static readonly int MaxWriteRTU = 29;
        public static readonly int MaxReadTCP = 1;
        public static readonly int MaxWriteTCP = 1;

        /// <summary>
        /// Inclusive start and end indexes into MBRegistersStandard.
        /// </summary>
        public static readonly ModbusRegisterGroup[] ModbusRegisterStandardGroups = new ModbusRegisterGroup[]
        {
            new ModbusRegisterGroup("Measured Values", 0, 46, UPM315.RegisterAvailability.All),
            new ModbusRegisterGroup("Device", 47, 55, UPM315.RegisterAvailability.All)
        };

        public static readonly Variable[] VariableList = new Variable[]
        {
            new Variable("None variable selected", 255, UPM315.RegisterAvailability.All, 0b0101000110),
            new Variable("V", 0, UPM315.RegisterAvailability.All, 0b0101000100),
            new Variable("V1N", 1, UPM315.RegisterAvailability.All, 0b0100000110),
            new Variable("V2N", 2, UPM315.RegisterAvailability.All, 0b0100000100),
            new Variable("V3N", 3, UPM315.RegisterAvailability.All, 0b0100000000),
            new Variable("V12", 4, UPM315.RegisterAvailability.All, 0b0101000100),
            new Variable("V23", 5, UPM315.RegisterAvailability.All, 0b0101000000),
            new Variable("V31", 6, UPM315.RegisterAvailability.All, 0b0101000000),
            new Variable("Vub", 148, UPM315.RegisterAvailability.EnhancedOnly, 0b0101000000),
            new Variable("A", 8, UPM315.RegisterAvailability.All, 0b0101000100),
            new Variable("A1", 9, UPM315.RegisterAvailability.All, 0b0101000110),
            new Variable("A2", 10, UPM315.RegisterAvailability.All, 0b0101000100),
            new Variable("A3", 11, UPM315.RegisterAvailability.All, 0b0101000000),
            new Variable("AN", 15, UPM315.RegisterAvailability.All, 0b0100000100),
            new Variable("A1T", 150, UPM315.RegisterAvailability.EnhancedOnly, 0b0101000110),
            new Variable("A2T", 151, UPM315.RegisterAvailability.EnhancedOnly, 0b0101000100),
            new Variable("A3T", 152, UPM315.RegisterAvailability.EnhancedOnly, 0b0101000000),
            new Variable("Aub", 149, UPM315.RegisterAvailability.EnhancedOnly, 0b0101000000),
            new Variable("WSYS", 32, UPM315.RegisterAvailability.All, 0b0101000100),
            new Variable("W1", 33, UPM315.RegisterAvailability.All, 0b0100000110),
            new Variable("W2", 34, UPM315.RegisterAvailability.All, 0b0100000100),
            new Variable("W3", 35, UPM315.RegisterAvailability.All, 0b0100000000),
            new Variable("VASYS", 24, UPM315.RegisterAvailability.All, 0b0101000100),
            new Variable("VA1", 25, UPM315.RegisterAvailability.All, 0b0100000110),
            new Variable("VA2", 26, UPM315.RegisterAvailability.All, 0b0100000100),
            new Variable("VA3", 27, UPM315.RegisterAvailability.All, 0b0100000000),
            new Variable("varSYS", 40, UPM315.RegisterAvailability.All, 0b0101000100),
            new Variable("var1", 41, UPM315.RegisterAvailability.All, 0b0100000110),
            new Variable("var2", 42, UPM315.RegisterAvailability.All, 0b0100000100),
            new Variable("var3", 43, UPM315.RegisterAvailability.All, 0b0100000000),
            new Variable("PFSYS", 16, UPM315.RegisterAvailability.All, 0b0101000100),
            new Variable("PF1", 17, UPM315.RegisterAvailability.All, 0b0100000110),
            new Variable("PF2", 18, UPM315.RegisterAvailability.All, 0b0100000100),
            new Variable("PF3", 19, UPM315.RegisterAvailability.All, 0b0100000000),
            new Variable("Hz", 52, UPM315.RegisterAvailability.All, 0b0101000110),
            new Variable("V1THD", 54, UPM315.RegisterAvailability.All, 0b0100000110),
            new Variable("V2THD", 55, UPM315.RegisterAvailability.All, 0b0100000100),
            new Variable("V3THD", 56, UPM315.RegisterAvailability.All, 0b0100000000),
            new Variable("A1THD", 12, UPM315.RegisterAvailability.All, 0b0101000110),
            new Variable("A2THD", 13, UPM315.RegisterAvailability.All, 0b0100000100),
            new Variable("A3THD", 14, UPM315.RegisterAvailability.All, 0b0101000000),
            new Variable("COS1", 21, UPM315.RegisterAvailability.All, 0b0100000110),
            new Variable("COS2", 22, UPM315.RegisterAvailability.All, 0b0100000100),
            new Variable("COS3", 23, UPM315.RegisterAvailability.All, 0b0100000000),
            new Variable("WSYSDMD", 57, UPM315.RegisterAvailability.All, 0b0101000110),
            new Variable("PH ORDER", 59, UPM315.RegisterAvailability.All, 0b0101000000),
            new Variable("Imported active energy", 48, UPM315.RegisterAvailability.All, 0b0101000110),
            new Variable("Imported apparent energy", 28, UPM315.RegisterAvailability.All, 0b0101000110),
            new Variable("Imported reactive lagging energy", 49, UPM315.RegisterAvailability.All, 0b0101000110),
            new Variable("Imported reactive leading energy", 51, UPM315.RegisterAvailability.All, 0b0101000110),
            new Variable("Exported active energy", 50, UPM315.RegisterAvailability.All, 0b0101000110),
            new Variable("Exported apparent energy", 29, UPM315.RegisterAvailability.All, 0b0101000110),
            new Variable("Exported reactive lagging energy", 46, UPM315.RegisterAvailability.All, 0b0101000110),
            new Variable("Exported reactive leading energy", 47, UPM315.RegisterAvailability.All, 0b0101000110)
        };

        public static readonly ModbusRegister[] MBRegistersStandard = new ModbusRegister[]
        {
            new ModbusRegister("VSYS"  , false, 4,0 , Message.FunctionCode.ReadHoldingRegister, true, "V", UPM315.RegisterAvailability.All),
            new ModbusRegister("V1N"   , false, 4,4 , Message.FunctionCode.ReadHoldingRegister, true, "V", UPM315.RegisterAvailability.All),
            new ModbusRegister("V2N"   , false, 4,8 , Message.FunctionCode.ReadHoldingRegister, true, "V", UPM315.RegisterAvailability.All),
            new ModbusRegister("V3N"   , false, 4,12 , Message.FunctionCode.ReadHoldingRegister, true, "V", UPM315.RegisterAvailability.All),
            new ModbusRegister("V12"   , false, 4,16 , Message.FunctionCode.ReadHoldingRegister, true, "V", UPM315.RegisterAvailability.All),
            new ModbusRegister("V23"   , false, 4,20 , Message.FunctionCode.ReadHoldingRegister, true, "V", UPM315.RegisterAvailability.All),
            new ModbusRegister("V31"   , false, 4,24 , Message.FunctionCode.ReadHoldingRegister, true, "V", UPM315.RegisterAvailability.All),
            new ModbusRegister("ASYS"   , true, 4,28 , Message.FunctionCode.ReadHoldingRegister, true, "A", UPM315.RegisterAvailability.All),
            new ModbusRegister("A1"   , true, 4, 32 , Message.FunctionCode.ReadHoldingRegister, true, "A", UPM315.RegisterAvailability.All),
            new ModbusRegister("A2"   , true, 4, 36 , Message.FunctionCode.ReadHoldingRegister, true, "A", UPM315.RegisterAvailability.All),
            new ModbusRegister("A3"   , true, 4, 40 , Message.FunctionCode.ReadHoldingRegister, true, "A", UPM315.RegisterAvailability.All),
            new ModbusRegister("PFSYS"   , true, 4, 44 , Message.FunctionCode.ReadHoldingRegister, true, "-", UPM315.RegisterAvailability.All),
            new ModbusRegister("PF1"   , true, 4, 48 , Message.FunctionCode.ReadHoldingRegister, true, "-", UPM315.RegisterAvailability.All),
            new ModbusRegister("PF2"   , true, 4, 52 , Message.FunctionCode.ReadHoldingRegister, true, "-", UPM315.RegisterAvailability.All),
            new ModbusRegister("PF3"   , true, 4, 56 , Message.FunctionCode.ReadHoldingRegister, true, "-", UPM315.RegisterAvailability.All),
            new ModbusRegister("PH ORDER"   , false, 4, 60 , Message.FunctionCode.ReadHoldingRegister, true, "", UPM315.RegisterAvailability.All),
            new ModbusRegister("PH1 COS"   , true, 4, 64 , Message.FunctionCode.ReadHoldingRegister, true, "-", UPM315.RegisterAvailability.All),
            new ModbusRegister("PH2 COS"   , true, 4, 68 , Message.FunctionCode.ReadHoldingRegister, true, "-", UPM315.RegisterAvailability.All),
            new ModbusRegister("PH3 COS"   , true, 4, 72 , Message.FunctionCode.ReadHoldingRegister, true, "-", UPM315.RegisterAvailability.All),
            new ModbusRegister("VASYS"   , true, 4, 76 , Message.FunctionCode.ReadHoldingRegister, true, "VA", UPM315.RegisterAvailability.All),
            new ModbusRegister("VA1"   , true, 4, 80 , Message.FunctionCode.ReadHoldingRegister, true, "VA", UPM315.RegisterAvailability.All),
            new ModbusRegister("VA2"   , true, 4, 84 , Message.FunctionCode.ReadHoldingRegister, true, "VA", UPM315.RegisterAvailability.All),
            new ModbusRegister("VA3"   , true, 4, 88 , Message.FunctionCode.ReadHoldingRegister, true, "VA", UPM315.RegisterAvailability.All),
            new ModbusRegister("WSYS"   , true, 4, 92 , Message.FunctionCode.ReadHoldingRegister, true, "W", UPM315.RegisterAvailability.All),
            new ModbusRegister("W1"   , true, 4, 96 , Message.FunctionCode.ReadHoldingRegister, true, "W", UPM315.RegisterAvailability.All),
            new ModbusRegister("W2"   , true, 4, 100 , Message.FunctionCode.ReadHoldingRegister, true, "W", UPM315.RegisterAvailability.All),
            new ModbusRegister("W3"   , true, 4, 104 , Message.FunctionCode.ReadHoldingRegister, true, "W", UPM315.RegisterAvailability.All),
            new ModbusRegister("varSYS"   , true, 4, 108 , Message.FunctionCode.ReadHoldingRegister, true, "var", UPM315.RegisterAvailability.All),
            new ModbusRegister("var1"   , true, 4, 112 , Message.FunctionCode.ReadHoldingRegister, true, "var", UPM315.RegisterAvailability.All),
            new ModbusRegister("var2"   , true, 4, 116 , Message.FunctionCode.ReadHoldingRegister, true, "var", UPM315.RegisterAvailability.All),
            new ModbusRegister("var3"   , true, 4, 120 , Message.FunctionCode.ReadHoldingRegister, true, "var", UPM315.RegisterAvailability.All),
            new ModbusRegister("+Wh"   , false, 4, 124 , Message.FunctionCode.ReadHoldingRegister, true, "Wh", UPM315.RegisterAvailability.All),
            new ModbusRegister("+varhl"   , false, 4, 128 , Message.FunctionCode.ReadHoldingRegister, true, "varh", UPM315.RegisterAvailability.All),
            new ModbusRegister("-Wh"   , false, 4, 132 , Message.FunctionCode.ReadHoldingRegister, true, "Wh", UPM315.RegisterAvailability.All),
            new ModbusRegister("-varhl"   , false, 4, 136 , Message.FunctionCode.ReadHoldingRegister, true, "varh", UPM315.RegisterAvailability.All),
            new ModbusRegister("F"   , false, 4, 140 , Message.FunctionCode.ReadHoldingRegister, true, "Hz", UPM315.RegisterAvailability.All),
            new ModbusRegister("V1THD"   , false, 4, 144 , Message.FunctionCode.ReadHoldingRegister, true, "%", UPM315.RegisterAvailability.All),
            new ModbusRegister("V2THD"   , false, 4, 148 , Message.FunctionCode.ReadHoldingRegister, true, "%", UPM315.RegisterAvailability.All),
            new ModbusRegister("V3THD"   , false, 4, 152 , Message.FunctionCode.ReadHoldingRegister, true, "%", UPM315.RegisterAvailability.All),
            new ModbusRegister("A1THD"   , false, 4, 156 , Message.FunctionCode.ReadHoldingRegister, true, "%", UPM315.RegisterAvailability.All),
            new ModbusRegister("A2THD"   , false, 4, 160 , Message.FunctionCode.ReadHoldingRegister, true, "%", UPM315.RegisterAvailability.All),
            new ModbusRegister("A3THD"   , false, 4, 164 , Message.FunctionCode.ReadHoldingRegister, true, "%", UPM315.RegisterAvailability.All),
            new ModbusRegister("+varhC"   , false, 4, 176 , Message.FunctionCode.ReadHoldingRegister, true, "varh", UPM315.RegisterAvailability.All),
            new ModbusRegister("-varhC"   , false, 4, 180 , Message.FunctionCode.ReadHoldingRegister, true, "varh", UPM315.RegisterAvailability.All),
            new ModbusRegister("+VAh"   , false, 4, 184 , Message.FunctionCode.ReadHoldingRegister, true, "VAh", UPM315.RegisterAvailability.All),
            new ModbusRegister("-VAh"   , false, 4, 188 , Message.FunctionCode.ReadHoldingRegister, true, "VAh", UPM315.RegisterAvailability.All),
            new ModbusRegister("A neutral"   , false, 4, 192 , Message.FunctionCode.ReadHoldingRegister, true, "A", UPM315.RegisterAvailability.All),
            new ModbusRegister("SN"   , false, 5,0xE000 , Message.FunctionCode.ReadHoldingRegister, true, ""),
            new ModbusRegister("FW(ver.)"   , false, 7,0xE005 , Message.FunctionCode.ReadHoldingRegister, true, ""),
            new ModbusRegister("INSTRUMENT TYPE"   , false, 1,0xE00C , Message.FunctionCode.ReadHoldingRegister, true, ""),
            new ModbusRegister("MEMORY(CPU1)"   , false, 1,0xE00D , Message.FunctionCode.ReadHoldingRegister, true, ""),
            new ModbusRegister("NO. OF DIGITAL OUTPUTS"   , false, 1,0xE00F , Message.FunctionCode.ReadHoldingRegister, true, ""),
            new ModbusRegister("NO. OF ANALOG OUTPUTS"   , false, 1,0xE010 , Message.FunctionCode.ReadHoldingRegister, true, ""),
            new ModbusRegister("NO. OF DIGITAL INPUTS"   , false, 1,0xE011 , Message.FunctionCode.ReadHoldingRegister, true, ""),
            new ModbusRegister("NO. OF ANALOG INPUTS"   , false, 1,0xE012 , Message.FunctionCode.ReadHoldingRegister, true, ""),
            new ModbusRegister("NO. OF EXTERNAL MODULES"   , false, 1,0xE013 , Message.FunctionCode.ReadHoldingRegister, true, "")
        };

        public static readonly ModbusRegister[] MBSetupRegistersStandard = new ModbusRegister[]
        {
            new ModbusRegister("LOGICAL NUMBER",false,0x1,0xe020,Message.FunctionCode.ReadHoldingRegister,false, "", "tabSetupGeneral"),
            new ModbusRegister("DATE",false,0x3,0xe021,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupGeneral"),
            new ModbusRegister("WEEKDAY",false,0x1,0xe024,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupGeneral"),
            new ModbusRegister("TIME",false,0x3,0xe025,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupGeneral"),
            new ModbusRegister("DATE FORMAT",false,0x1,0xe2a2,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupGeneral"),
            new ModbusRegister("TIME FORMAT",false,0x1,0xe2a3,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupGeneral"),
            new ModbusRegister("CT RATIO",false,0x1,0xe031,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupGeneral"),
            new ModbusRegister("CURRENT INPUT",false,0x1,0xe032,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupGeneral"),
            new ModbusRegister("WIRING MODE",false,0x1,0xe038,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupGeneral"),
            new ModbusRegister("DMD CALCULATION MODE",false,0x1,0xe2a0,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupGeneral"),
            new ModbusRegister("DMD INTEGRATION TIME",false,0x1,0xe03c,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupGeneral"),
            new ModbusRegister("SYNCHRONIZATION MODE",false,0x1,0xe03a,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupGeneral"),
            new ModbusRegister("SYNCHRONIZATION HZ",false,0x1,0xe03b,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupGeneral"),
            new ModbusRegister("BACKLIGHT ON TIME",false,0x1,0xe03d,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupGeneral"),
            new ModbusRegister("LANGUAGE",false,0x1,0xe03f,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupGeneral"),
            new ModbusRegister("DIGITAL OUTPUT1",false,0x5,0xe100,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupOutput"),
            new ModbusRegister("DIGITAL OUTPUT2",false,0x5,0xe108,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupOutput"),
            new ModbusRegister("DIGITAL OUTPUT3",false,0x5,0xe110,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupOutput"),
            new ModbusRegister("DIGITAL OUTPUT4",false,0x5,0xe118,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupOutput"),
            new ModbusRegister("DIGITAL OUTPUT5",false,0x5,0xe120,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupOutput"),
            new ModbusRegister("DIGITAL OUTPUT6",false,0x5,0xe128,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupOutput"),
            new ModbusRegister("DIGITAL INPUT1 MODE",false,0x1,0xe160,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupInput"),
            new ModbusRegister("DIGITAL INPUT1 PULSE COEFFICIENT",false,0x2,0xe161,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupInput"),
            new ModbusRegister("DIGITAL INPUT1 MULTIPLIER",false,0x1,0xe163,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupInput"),
            new ModbusRegister("DIGITAL INPUT2 MODE",false,0x1,0xe168,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupInput"),
            new ModbusRegister("DIGITAL INPUT2 PULSE COEFFICIENT",false,0x2,0xe169,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupInput"),
            new ModbusRegister("DIGITAL INPUT2 MULTIPLIER",false,0x1,0xe16b,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupInput"),
            new ModbusRegister("DIGITAL INPUT3 MODE",false,0x1,0xe170,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupInput"),
            new ModbusRegister("DIGITAL INPUT3 PULSE COEFFICIENT",false,0x2,0xe171,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupInput"),
            new ModbusRegister("DIGITAL INPUT3 MULTIPLIER",false,0x1,0xe173,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupInput"),
            new ModbusRegister("DIGITAL INPUT4 MODE",false,0x1,0xe178,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupInput"),
            new ModbusRegister("DIGITAL INPUT4 PULSE COEFFICIENT",false,0x2,0xe179,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupInput"),
            new ModbusRegister("DIGITAL INPUT4 MULTIPLIER",false,0x1,0xe17b,Message.FunctionCode.ReadHoldingRegister,true, "", "tabSetupInput"),
            new ModbusRegister("ENERGY COUNTER RESET",false,0x1,0xe0a0,Message.FunctionCode.ReadHoldingRegister,true,"")
        };
    }
}
