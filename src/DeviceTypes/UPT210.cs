/*
 * Static data describing one device type for Modbus access, with no methods: every member is a
 * static readonly field filled by its initializer. It sets how many words one request may read or
 * write over ASCII, RTU and TCP. TCP allows a single word both ways, against 124 and 29 for RTU.
 * It lists the measurement and device-information registers, and splits that list into four named
 * index ranges. It pairs a short list of energy variables with numeric codes. A second register
 * table holds setup values, most of them tagged with the tab they belong to.
 */
namespace WintoolNET209.DeviceTypes
{
    /// <summary>
    /// In MBRegisters and MBSetupRegisters, within a contiguous run each address equals the
    /// previous address plus the previous byte argument. VSYS at 0 with 4 is followed by V1N at 4,
    /// SN at 57344 with 5 by FW(ver.) at 57349, and FW(ver.) with 7 by MODEL at 57356. Gaps such as
    /// F at 140 then +varhC at 176 skip addresses. Names repeat at different addresses (V1N, A1,
    /// A(neutral), ASYS), and NO. OF DIGITAL OUTPUTS sits in both tables at 57359, so an entry is
    /// told apart by its position or address, not its name.
    /// </summary>
    class UPT210
    {
        #region Max read/write words for each connection type

        /// <summary>
        /// Max words number for ASCII mode reading
        /// </summary>
        public static readonly int MaxReadASCII = 63;

        /// <summary>
        /// Max words number for ASCII mode writing
        /// </summary>
        public static readonly int MaxWriteASCII = 13;

        /// <summary>
        /// Max words number for RTU  reading
        /// </summary>
        public static readonly int MaxReadRTU = 124;

        /// <summary>
        /// Max words number for RTU writing
        /// </summary>
        public static readonly int MaxWriteRTU = 29;

        /// <summary>
        /// Max words number for TCP reading
        /// </summary>
        public static readonly int MaxReadTCP = 1;

        /// <summary>
        /// Max words number for TCP writing
        /// </summary>
        public static readonly int MaxWriteTCP = 1;

        #endregion Max read/write words for each connection type


        #region Modbus Register Groups


        /// <summary>
        /// The two numbers of each group match inclusive positions in MBRegisters. 0 to 37 runs
        /// from VSYS through PH ORDER, 38 to 52 from the V1N at 208 through VA(DMD), and 53 to 58
        /// from the A1 at 268 through the ASYS at 288. 59 to 62 runs from SN through NO. OF DIGITAL
        /// OUTPUTS, the last of its 63 entries. The ranges are adjacent and cover the whole table,
        /// so inserting, removing or reordering a register there puts every later group out of line
        /// unless these bounds change too.
        /// </summary>
        public static readonly ModbusRegisterGroup[] ModbusRegisterGroups= new ModbusRegisterGroup[] {
                    new ModbusRegisterGroup("Measured Values", 0, 37),
                    new ModbusRegisterGroup("Peak Values", 38, 52),
                    new ModbusRegisterGroup("Demand Values", 53, 58),
                    new ModbusRegisterGroup("Device", 59, 62)

                };


        #endregion



        /// <summary>
        /// Pairs each label with an integer code; the no-selection entry comes first with 254.
        /// Imported and then exported energies follow, each in active, apparent, reactive lagging,
        /// reactive leading order. The codes are neither ascending nor tied to positions, so moving
        /// an entry leaves its code unchanged.
        /// </summary>
        public static readonly Variable[] VariableList = new Variable[] {
            new Variable("None variable selected", 254),
            new Variable("Imported active energy", 48),

            new Variable("Imported apparent energy", 28),
             new Variable("Imported reactive lagging energy", 49),
            new Variable("Imported reactive leading energy", 51),

              new Variable("Exported active energy", 50),
            new Variable("Exported apparent energy", 29),
            new Variable("Exported reactive lagging energy", 46),
            new Variable("Exported reactive leading energy", 47),
        };

        #region Modbus registers


        /// <summary>
        /// list of Holding registers about UPT210
        /// </summary>
        public static readonly ModbusRegister[] MBRegisters = new ModbusRegister[] {
            new ModbusRegister("VSYS", false, (byte)4, 0, Message.FunctionCode.ReadHoldingRegister, true, "V"),
            new ModbusRegister("V1N", false, (byte)4, 4, Message.FunctionCode.ReadHoldingRegister, true, "V"),
            new ModbusRegister("V2N", false, (byte)4, 8, Message.FunctionCode.ReadHoldingRegister, true, "V"),
            new ModbusRegister("V3N", false, (byte)4, 12, Message.FunctionCode.ReadHoldingRegister, true, "V"),
            new ModbusRegister("V12", false, (byte)4, 16, Message.FunctionCode.ReadHoldingRegister, true, "V"),
            new ModbusRegister("V23", false, (byte)4, 20, Message.FunctionCode.ReadHoldingRegister, true, "V"),
            new ModbusRegister("V31", false, (byte)4, 24, Message.FunctionCode.ReadHoldingRegister, true, "V"),
            new ModbusRegister("ASYS", true, (byte)4, 28, Message.FunctionCode.ReadHoldingRegister, true, "A"),
            new ModbusRegister("A1", true, (byte)4, 32, Message.FunctionCode.ReadHoldingRegister, true, "A"),
            new ModbusRegister("A2", true, (byte)4, 36, Message.FunctionCode.ReadHoldingRegister, true, "A"),
            new ModbusRegister("A3", true, (byte)4, 40, Message.FunctionCode.ReadHoldingRegister, true, "A"),
            new ModbusRegister("PFSYS", true, (byte)4, 44, Message.FunctionCode.ReadHoldingRegister, true, "-"),
            new ModbusRegister("PF1", true, (byte)4, 48, Message.FunctionCode.ReadHoldingRegister, true, "-"),
            new ModbusRegister("PF2", true, (byte)4, 52, Message.FunctionCode.ReadHoldingRegister, true, "-"),
            new ModbusRegister("PF3", true, (byte)4, 56, Message.FunctionCode.ReadHoldingRegister, true, "-"),
            new ModbusRegister("VASYS", true, (byte)4, 76, Message.FunctionCode.ReadHoldingRegister, true, "VA"),
            new ModbusRegister("VA1", true, (byte)4, 80, Message.FunctionCode.ReadHoldingRegister, true, "VA"),
            new ModbusRegister("VA2", true, (byte)4, 84, Message.FunctionCode.ReadHoldingRegister, true, "VA"),
            new ModbusRegister("VA3", true, (byte)4, 88, Message.FunctionCode.ReadHoldingRegister, true, "VA"),
            new ModbusRegister("WSYS", true, (byte)4, 92, Message.FunctionCode.ReadHoldingRegister, true, "W"),
            new ModbusRegister("W1", true, (byte)4, 96, Message.FunctionCode.ReadHoldingRegister, true, "W"),
            new ModbusRegister("W2", true, (byte)4, 100, Message.FunctionCode.ReadHoldingRegister, true, "W"),
            new ModbusRegister("W3", true, (byte)4, 104, Message.FunctionCode.ReadHoldingRegister, true, "W"),
            new ModbusRegister("varSYS", true, (byte)4, 108, Message.FunctionCode.ReadHoldingRegister, true, "var"),
            new ModbusRegister("var1", true, (byte)4, 112, Message.FunctionCode.ReadHoldingRegister, true, "var"),
            new ModbusRegister("var2", true, (byte)4, 116, Message.FunctionCode.ReadHoldingRegister, true, "var"),
            new ModbusRegister("var3", true, (byte)4, 120, Message.FunctionCode.ReadHoldingRegister, true, "var"),
            new ModbusRegister("+Wh", false, (byte)4, 124, Message.FunctionCode.ReadHoldingRegister, true, "Wh"),
            new ModbusRegister("+varhl", false, (byte)4, 128, Message.FunctionCode.ReadHoldingRegister, true, "varh"),
            new ModbusRegister("-Wh", false, (byte)4, 132, Message.FunctionCode.ReadHoldingRegister, true, "Wh"),
            new ModbusRegister("-varhl", false, (byte)4, 136, Message.FunctionCode.ReadHoldingRegister, true, "varh"),
            new ModbusRegister("F", false, (byte)4, 140, Message.FunctionCode.ReadHoldingRegister, true, "Hz"),
            new ModbusRegister("+varhC", false, (byte)4, 176, Message.FunctionCode.ReadHoldingRegister, true, "varh"),
            new ModbusRegister("-varhC", false, (byte)4, 180, Message.FunctionCode.ReadHoldingRegister, true, "varh"),
            new ModbusRegister("+VAh", false, (byte)4, 184, Message.FunctionCode.ReadHoldingRegister, true, "VAh"),
            new ModbusRegister("-VAh", false, (byte)4, 188, Message.FunctionCode.ReadHoldingRegister, true, "VAh"),
            new ModbusRegister("A(neutral)", false, (byte)4, 192, Message.FunctionCode.ReadHoldingRegister, true, "A"),
            new ModbusRegister("PH ORDER", false, (byte)4, 200, Message.FunctionCode.ReadHoldingRegister, true, ""),
            new ModbusRegister("V1N", false, (byte)4, 208, Message.FunctionCode.ReadHoldingRegister, true, "V"),
            new ModbusRegister("V2N", false, (byte)4, 212, Message.FunctionCode.ReadHoldingRegister, true, "V"),
            new ModbusRegister("V3N", false, (byte)4, 216, Message.FunctionCode.ReadHoldingRegister, true, "V"),
            new ModbusRegister("V12", false, (byte)4, 220, Message.FunctionCode.ReadHoldingRegister, true, "V"),
            new ModbusRegister("V23", false, (byte)4, 224, Message.FunctionCode.ReadHoldingRegister, true, "V"),
            new ModbusRegister("V31", false, (byte)4, 228, Message.FunctionCode.ReadHoldingRegister, true, "V"),
            new ModbusRegister("A1", true, (byte)4, 232, Message.FunctionCode.ReadHoldingRegister, true, "A"),
            new ModbusRegister("A2", true,  (byte)4, 236, Message.FunctionCode.ReadHoldingRegister, true, "A"),
            new ModbusRegister("A3", true,  (byte)4, 240, Message.FunctionCode.ReadHoldingRegister, true, "A"),
            new ModbusRegister("A1(DMD)", true, (byte)4, 244, Message.FunctionCode.ReadHoldingRegister, true, "A"),
            new ModbusRegister("A2(DMD)", true, (byte)4, 248, Message.FunctionCode.ReadHoldingRegister, true, "A"),
            new ModbusRegister("A3(DMD)", true, (byte)4, 252, Message.FunctionCode.ReadHoldingRegister, true, "A"),
            new ModbusRegister("A(neutral)", false, (byte)4, 256, Message.FunctionCode.ReadHoldingRegister, true, "A"),
            new ModbusRegister("W(DMD)", true, (byte)4, 260, Message.FunctionCode.ReadHoldingRegister, true, "W"),
            new ModbusRegister("VA(DMD)", true, (byte)4, 264, Message.FunctionCode.ReadHoldingRegister, true, "VA"),
            new ModbusRegister("A1", true, (byte)4, 268, Message.FunctionCode.ReadHoldingRegister, true, "A"),
            new ModbusRegister("A2", true,  (byte)4, 272, Message.FunctionCode.ReadHoldingRegister, true, "A"),
            new ModbusRegister("A3", true, (byte)4, 276, Message.FunctionCode.ReadHoldingRegister, true, "A"),
            new ModbusRegister("W", true,  (byte)4, 280, Message.FunctionCode.ReadHoldingRegister, true, "W"),
            new ModbusRegister("VA", true, (byte)4, 284, Message.FunctionCode.ReadHoldingRegister, true, "VA"),
            new ModbusRegister("ASYS", true,  (byte)4, 288, Message.FunctionCode.ReadHoldingRegister, true, "A"),


           new ModbusRegister("SN", false, (byte)5, 57344, Message.FunctionCode.ReadHoldingRegister, true, ""),
           new ModbusRegister("FW(ver.)", false, (byte)7, 57349, Message.FunctionCode.ReadHoldingRegister, true, ""),
           new ModbusRegister("MODEL", false, (byte)1, 57356, Message.FunctionCode.ReadHoldingRegister, true, ""),
           new ModbusRegister("NO. OF DIGITAL OUTPUTS", false, (byte)1, 57359, Message.FunctionCode.ReadHoldingRegister, true, ""),


        };





        /// <summary>
        /// list of Holding registers about UPT210 for setup
        /// </summary>
        public static readonly ModbusRegister[] MBSetupRegisters = new ModbusRegister[] {
           new ModbusRegister("LOGICAL NUMBER", false, (byte)1, 57376, Message.FunctionCode.ReadHoldingRegister, false, "", "tabSetupGeneral"),
           new ModbusRegister("BAUDRATE(COM1)", false, (byte)1, 57384, Message.FunctionCode.ReadHoldingRegister, false, "", "tabSetupGeneral"),
           new ModbusRegister("PARITY(COM1)", false, (byte)1, 57385, Message.FunctionCode.ReadHoldingRegister, false, "", "tabSetupGeneral"),
           new ModbusRegister("DATA BITS(COM1)", false, (byte)1, 57386, Message.FunctionCode.ReadHoldingRegister, false, "", "tabSetupGeneral"),
           new ModbusRegister("CT RATIO", false, (byte)1, 57393, Message.FunctionCode.ReadHoldingRegister, true, "", "tabSetupGeneral"),
           new ModbusRegister("PT RATIO", false, (byte)1, 57396, Message.FunctionCode.ReadHoldingRegister, true, "", "tabSetupGeneral"),
           new ModbusRegister("WIRING MODE", false, (byte)1, 57400, Message.FunctionCode.ReadHoldingRegister, true, "", "tabSetupGeneral"),
           new ModbusRegister("DMD INTEGRATION TIME", false, (byte)1, 57404, Message.FunctionCode.ReadHoldingRegister, true, "min", "tabSetupGeneral"),
           new ModbusRegister("NO. OF DIGITAL OUTPUTS", false, (byte)1, 57359, Message.FunctionCode.ReadHoldingRegister, true, "", "tabSetupOutput"),
           new ModbusRegister("DIGITAL OUTPUT1", false, (byte)5, 57600, Message.FunctionCode.ReadHoldingRegister, true, "", "tabSetupOutput"),
           new ModbusRegister("DECIMAL POINT POS1", false, (byte)1, 57605, Message.FunctionCode.ReadHoldingRegister, true, "", "tabSetupOutput"),
           new ModbusRegister("MULTIPLIER1", false, (byte)1, 57606, Message.FunctionCode.ReadHoldingRegister, true, "", "tabSetupOutput"),
           new ModbusRegister("DIGITAL OUTPUT2", false, (byte)5, 57608, Message.FunctionCode.ReadHoldingRegister, true, "", "tabSetupOutput"),
           new ModbusRegister("DECIMAL POINT POS2", false, (byte)1, 57613, Message.FunctionCode.ReadHoldingRegister, true, "", "tabSetupOutput"),
           new ModbusRegister("MULTIPLIER2", false, (byte)1, 57614, Message.FunctionCode.ReadHoldingRegister, true, "", "tabSetupOutput"),
           new ModbusRegister("ENERGY COUNTER RESET", false, (byte)1, 57504, Message.FunctionCode.ReadHoldingRegister, true, ""),
           new ModbusRegister("VALUES RESET", false, (byte)1, 57505, Message.FunctionCode.ReadHoldingRegister, true, "")

        };


        #endregion Modbus registers

    }
}
