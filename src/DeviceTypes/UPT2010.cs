/*
 * Static register map for one Modbus device type, with no behaviour of its own. Other code reads
 * these public readonly ints and arrays: per-transport limits, group ranges, a selectable variable
 * list, the measurement and device registers, and the setup registers. The group bounds line up
 * with positions in MBRegisters, and some entries repeat within or across arrays, so an edit in
 * one table often needs a matching edit in another. The readonly modifier fixes only the array
 * references; their elements can still be replaced.
 */
using System.Linq;

namespace WintoolNET209.DeviceTypes
{
    /// <summary>
    /// VariableList takes its availability values from UPM315.RegisterAvailability, so changes to
    /// that enum also affect this table.
    /// </summary>
    class UPT2010
    {
        /// <summary>
        /// Limits are kept per transport for ASCII, RTU and TCP. They are static readonly rather
        /// than const, so they are read at run time and callers in other assemblies see changes
        /// without recompiling. Read limits are higher than write limits for ASCII and RTU, and TCP
        /// allows 1 of each.
        /// </summary>
        public static readonly int MaxReadASCII = 63;
        public static readonly int MaxWriteASCII = 13;
        public static readonly int MaxReadRTU = 124;
        public static readonly int MaxWriteRTU = 29;
        public static readonly int MaxReadTCP = 1;
        public static readonly int MaxWriteTCP = 1;
        /// <summary>
        /// Each group is a name plus two bounds that match 0-based, inclusive positions in
        /// MBRegisters. 0..37 runs from VSYS to PH ORDER, 38..52 from the second V1N (0xD0) to
        /// VA(DMD), and 53..57 from the A1 at 0x10C to VA. 58..61 are SN, FW(ver.), MODEL and NO.
        /// OF DIGITAL OUTPUTS. The ranges are contiguous and end at 61, the last of 62 entries, so
        /// inserting or removing a register shifts every later group unless these bounds are
        /// updated.
        /// </summary>
        public static readonly ModbusRegisterGroup[] ModbusRegisterGroups =
        {
            new ModbusRegisterGroup ( "Measured Values", 0, 37 ),
            new ModbusRegisterGroup ( "Peak Values", 38, 52 ),
            new ModbusRegisterGroup ( "Demand Values", 53, 57 ),
            new ModbusRegisterGroup ( "Device", 58, 61 )
        };

        /// <summary>
        /// Selectable variables, each with a display name and a number. The numbers are unique but
        /// not in list order; VASYS (24) follows varSYS (40). The first entry, the one named for no
        /// selection, is numbered 254. Most entries pass an availability and a long value of 0x180L
        /// or 0x100L. The last four use the two-argument constructor, so they take whatever
        /// defaults Variable supplies.
        /// </summary>
        public static readonly Variable[] VariableList =
        {
            new Variable("None variable selected", 254, UPM315.RegisterAvailability.All, 0x180L),
            new Variable("V", 0, UPM315.RegisterAvailability.All, 0x180L),
            new Variable("V1N", 1, UPM315.RegisterAvailability.All, 0x100L),
            new Variable("V2N", 2, UPM315.RegisterAvailability.All, 0x100L),
            new Variable("V3N", 3, UPM315.RegisterAvailability.All, 0x100L),
            new Variable("V12", 4, UPM315.RegisterAvailability.All, 0x180L),
            new Variable("V23", 5, UPM315.RegisterAvailability.All, 0x180L),
            new Variable("V31", 6, UPM315.RegisterAvailability.All, 0x180L),

            new Variable("A", 8, UPM315.RegisterAvailability.All, 0x180L),
            new Variable("A1", 9, UPM315.RegisterAvailability.All, 0x180L),
            new Variable("A2", 10, UPM315.RegisterAvailability.All, 0x180L),
            new Variable("A3", 11, UPM315.RegisterAvailability.All, 0x180L),
            new Variable("AN", 15, UPM315.RegisterAvailability.All, 0x100L),

            new Variable("WSYS", 32, UPM315.RegisterAvailability.All, 0x180L),
            new Variable("W1", 33, UPM315.RegisterAvailability.All, 0x100L),
            new Variable("W2", 34, UPM315.RegisterAvailability.All, 0x100L),
            new Variable("W3", 35, UPM315.RegisterAvailability.All, 0x100L),

            new Variable("varSYS", 40, UPM315.RegisterAvailability.All, 0x180L),
            new Variable("var1", 41, UPM315.RegisterAvailability.All, 0x100L),
            new Variable("var2", 42, UPM315.RegisterAvailability.All, 0x100L),
            new Variable("var3", 43, UPM315.RegisterAvailability.All, 0x100L),

            new Variable("VASYS", 24, UPM315.RegisterAvailability.All, 0x180L),
            new Variable("VA1", 25, UPM315.RegisterAvailability.All, 0x100L),
            new Variable("VA2", 26, UPM315.RegisterAvailability.All, 0x100L),
            new Variable("VA3", 27, UPM315.RegisterAvailability.All, 0x100L),

            new Variable("PH ORDER", 59, UPM315.RegisterAvailability.All, 0x180L),

            new Variable("Imported active energy", 48),
            new Variable("Imported apparent energy", 28),
            new Variable("Imported reactive lagging energy", 49),
            new Variable("Imported reactive leading energy", 51),
        };

        /// <summary>
        /// Measurement and identification registers, all read with ReadHoldingRegister. In the
        /// measurement entries the third argument is 4, and each address equals the previous
        /// address plus that argument: VSYS 0x0, V1N 0x4, V2N 0x8. There are gaps, such as PF3 at
        /// 0x38 to VASYS at 0x4C and F at 0x8C to +varhC at 0xB0. The device block follows the same
        /// rule with varying sizes: SN 5 at 0xE000, FW(ver.) 7 at 0xE005, MODEL at 0xE00C. Names
        /// repeat at other addresses (V1N at 0x4 and 0xD0; A1 at 0x20, 0xE8 and 0x10C), so a name
        /// alone does not identify an entry.
        /// </summary>
        public static readonly ModbusRegister[] MBRegisters =
        {
            new ModbusRegister ( "VSYS",		false, 4,			0,		Message.FunctionCode.ReadHoldingRegister,  true, "V"),
            new ModbusRegister ( "V1N",			false, 4,			4,		Message.FunctionCode.ReadHoldingRegister,  true, "V"),
            new ModbusRegister ( "V2N",			false, 4,			8,		Message.FunctionCode.ReadHoldingRegister,  true, "V"),
            new ModbusRegister ( "V3N",			false, 4,			0xC,	Message.FunctionCode.ReadHoldingRegister,  true, "V"),
            new ModbusRegister ( "V12",			false, 4,			0x10,	Message.FunctionCode.ReadHoldingRegister,  true, "V"),
            new ModbusRegister ( "V23",			false, 4,			0x14,	Message.FunctionCode.ReadHoldingRegister,  true, "V"),
            new ModbusRegister ( "V31",			false, 4,			0x18,	Message.FunctionCode.ReadHoldingRegister,  true, "V"),
            new ModbusRegister ( "ASYS",		true, 4,			0x1C,	Message.FunctionCode.ReadHoldingRegister,  true, "A"),
            new ModbusRegister ( "A1",			true, 4,			0x20,	Message.FunctionCode.ReadHoldingRegister,  true, "A"),
            new ModbusRegister ( "A2",			true, 4,			0x24,	Message.FunctionCode.ReadHoldingRegister,  true, "A"),
            new ModbusRegister ( "A3",			true, 4,			0x28,	Message.FunctionCode.ReadHoldingRegister,  true, "A"),
            new ModbusRegister ( "PFSYS",		true, 4,			0x2C,	Message.FunctionCode.ReadHoldingRegister,  true, "-"),
            new ModbusRegister ( "PF1",			true, 4,			0x30,	Message.FunctionCode.ReadHoldingRegister,  true, "-"),
            new ModbusRegister ( "PF2",			true, 4,			0x34,	Message.FunctionCode.ReadHoldingRegister,  true, "-"),
            new ModbusRegister ( "PF3",			true, 4,			0x38,	Message.FunctionCode.ReadHoldingRegister,  true, "-"),
            new ModbusRegister ( "VASYS",		true, 4,			0x4C,	Message.FunctionCode.ReadHoldingRegister,  true, "VA"),
            new ModbusRegister ( "VA1",			true, 4,			0x50,	Message.FunctionCode.ReadHoldingRegister,  true, "VA"),
            new ModbusRegister ( "VA2",			true, 4,			0x54,	Message.FunctionCode.ReadHoldingRegister,  true, "VA"),
            new ModbusRegister ( "VA3",			true, 4,			0x58,	Message.FunctionCode.ReadHoldingRegister,  true, "VA"),
            new ModbusRegister ( "WSYS",		true, 4,			0x5C,	Message.FunctionCode.ReadHoldingRegister,  true, "W"),
            new ModbusRegister ( "W1",			true, 4,			0x60,	Message.FunctionCode.ReadHoldingRegister,  true, "W"),
            new ModbusRegister ( "W2",			true, 4,			0x64,	Message.FunctionCode.ReadHoldingRegister,  true, "W"),
            new ModbusRegister ( "W3",			true, 4,			0x68,	Message.FunctionCode.ReadHoldingRegister,  true, "W"),
            new ModbusRegister ( "varSYS",		true, 4,			0x6C,	Message.FunctionCode.ReadHoldingRegister,  true, "var"),
            new ModbusRegister ( "var1",		true, 4,			0x70,	Message.FunctionCode.ReadHoldingRegister,  true, "var"),
            new ModbusRegister ( "var2",		true, 4,			0x74,	Message.FunctionCode.ReadHoldingRegister,  true, "var"),
            new ModbusRegister ( "var3",		true, 4,			0x78,	Message.FunctionCode.ReadHoldingRegister,  true, "var"),
            new ModbusRegister ( "+Wh",			false, 4,			0x7C,	Message.FunctionCode.ReadHoldingRegister,  true, "Wh"),
            new ModbusRegister ( "+varhl",		false, 4,			0x80,	Message.FunctionCode.ReadHoldingRegister,  true, "varh"),
            new ModbusRegister ( "-Wh",			false, 4,			0x84,	Message.FunctionCode.ReadHoldingRegister,  true, "Wh"),
            new ModbusRegister ( "-varhl",		false, 4,			0x88,	Message.FunctionCode.ReadHoldingRegister,  true, "varh"),
            new ModbusRegister ( "F",			false, 4,			0x8C,	Message.FunctionCode.ReadHoldingRegister,  true, "Hz"),
            new ModbusRegister ( "+varhC",		false, 4,			0xB0,	Message.FunctionCode.ReadHoldingRegister,  true, "varh"),
            new ModbusRegister ( "-varhC",		false, 4,			0xB4,	Message.FunctionCode.ReadHoldingRegister,  true, "varh"),
            new ModbusRegister ( "+VAh",		false, 4,			0xB8,	Message.FunctionCode.ReadHoldingRegister,  true, "VAh"),
            new ModbusRegister ( "-VAh",		false, 4,			0xBC,	Message.FunctionCode.ReadHoldingRegister,  true, "VAh"),
            new ModbusRegister ( "A(neutral)",  false, 4,			0xC0,	Message.FunctionCode.ReadHoldingRegister,  true, "A"),
            new ModbusRegister ( "PH ORDER",	false, 4,			0xC8,	Message.FunctionCode.ReadHoldingRegister,  true, ""),
            new ModbusRegister ( "V1N",			false, 4,			0xD0,	Message.FunctionCode.ReadHoldingRegister,  true, "V"),
            new ModbusRegister ( "V2N",			false, 4,			0xD4,	Message.FunctionCode.ReadHoldingRegister,  true, "V"),
            new ModbusRegister ( "V3N",			false, 4,			0xD8,	Message.FunctionCode.ReadHoldingRegister,  true, "V"),
            new ModbusRegister ( "V12",			false, 4,			0xDC,	Message.FunctionCode.ReadHoldingRegister,  true, "V"),
            new ModbusRegister ( "V23",			false, 4,			0xE0,	Message.FunctionCode.ReadHoldingRegister,  true, "V"),
            new ModbusRegister ( "V31",			false, 4,			0xE4,	Message.FunctionCode.ReadHoldingRegister,  true, "V"),
            new ModbusRegister ( "A1",			true, 4,			0xE8,	Message.FunctionCode.ReadHoldingRegister,  true, "A"),
            new ModbusRegister ( "A2",			true, 4,			0xEC,	Message.FunctionCode.ReadHoldingRegister,  true, "A"),
            new ModbusRegister ( "A3",			true, 4,			0xF0,	Message.FunctionCode.ReadHoldingRegister,  true, "A"),
            new ModbusRegister ( "A1(DMD)",		true, 4,			0xF4,	Message.FunctionCode.ReadHoldingRegister,  true, "A"),
            new ModbusRegister ( "A2(DMD)",		true, 4,			0xF8,	Message.FunctionCode.ReadHoldingRegister,  true, "A"),
            new ModbusRegister ( "A3(DMD)",		true, 4,			0xFC,	Message.FunctionCode.ReadHoldingRegister,  true, "A"),
            new ModbusRegister ( "A(neutral)",  false, 4,			0x100,	Message.FunctionCode.ReadHoldingRegister,  true, "A"),
            new ModbusRegister ( "W(DMD)",		true, 4,			0x104,	Message.FunctionCode.ReadHoldingRegister,  true, "W"),
            new ModbusRegister ( "VA(DMD)",		true, 4,			0x108,	Message.FunctionCode.ReadHoldingRegister,  true, "VA"),
            new ModbusRegister ( "A1",			true, 4,			0x10C,	Message.FunctionCode.ReadHoldingRegister,  true, "A"),
            new ModbusRegister ( "A2",			true, 4,			0x110,	Message.FunctionCode.ReadHoldingRegister,  true, "A"),
            new ModbusRegister ( "A3",			true, 4,			0x114,	Message.FunctionCode.ReadHoldingRegister,  true, "A"),
            new ModbusRegister ( "W",			true, 4,			0x118,	Message.FunctionCode.ReadHoldingRegister,  true, "W"),
            new ModbusRegister ( "VA",			true, 4,			0x11C,	Message.FunctionCode.ReadHoldingRegister,  true, "VA"),
            new ModbusRegister ( "SN",			false, 5,			0xE000,	Message.FunctionCode.ReadHoldingRegister,  true, ""),
            new ModbusRegister ( "FW(ver.)",	false, 7,			0xE005,	Message.FunctionCode.ReadHoldingRegister,  true, ""),
            new ModbusRegister ( "MODEL",		false, 1,			0xE00C,	Message.FunctionCode.ReadHoldingRegister,  true, ""),
            new ModbusRegister ( "NO. OF DIGITAL OUTPUTS",	false, 1,	0xE00F,	Message.FunctionCode.ReadHoldingRegister,  true, "")
        };

		/// <summary>
		/// Setup registers, also listed with ReadHoldingRegister. Most entries carry a ninth
		/// argument naming tabSetupGeneral or tabSetupOutput, but the two reset entries at 0xE0A0
		/// and 0xE0A1 omit it. The sixth argument is false only for the first four, LOGICAL NUMBER
		/// through DATA BITS. NO. OF DIGITAL OUTPUTS at 0xE00F also ends MBRegisters. Output 1 has
		/// size 5 at 0xE100, with its decimal point at 0xE105 and multiplier at 0xE106; output 2
		/// repeats this layout 8 addresses higher, from 0xE108.
		/// </summary>
		public static readonly ModbusRegister[] MBSetupRegisters =
		{
			new ModbusRegister ( "LOGICAL NUMBER",			false, 1,	0xE020,	Message.FunctionCode.ReadHoldingRegister,  false,	"",		"tabSetupGeneral" ),
			new ModbusRegister ( "BAUDRATE",				false, 1,	0xE028,	Message.FunctionCode.ReadHoldingRegister,  false,	"",		"tabSetupGeneral" ),
			new ModbusRegister ( "PARITY",					false, 1,	0xE029,	Message.FunctionCode.ReadHoldingRegister,  false,	"",		"tabSetupGeneral" ),
			new ModbusRegister ( "DATA BITS",				false, 1,	0xE02A,	Message.FunctionCode.ReadHoldingRegister,  false,	"",		"tabSetupGeneral" ),
			new ModbusRegister ( "CT RATIO",				false, 1,	0xE031,	Message.FunctionCode.ReadHoldingRegister,  true,	"",		"tabSetupGeneral" ),
			new ModbusRegister ( "PT RATIO",				false, 1,	0xE034,	Message.FunctionCode.ReadHoldingRegister,  true,	"",		"tabSetupGeneral" ),
			new ModbusRegister ( "WIRING MODE",				false, 1,	0xE038,	Message.FunctionCode.ReadHoldingRegister,  true,	"",		"tabSetupGeneral" ),
			new ModbusRegister ( "DMD INTEGRATION TIME",	false, 1,	0xE03C,	Message.FunctionCode.ReadHoldingRegister,  true,	"min",	"tabSetupGeneral" ),
			new ModbusRegister ( "NO. OF DIGITAL OUTPUTS",	false, 1,	0xE00F, Message.FunctionCode.ReadHoldingRegister,  true,	"",		"tabSetupOutput" ),
			new ModbusRegister ( "DIGITAL OUTPUT1",			false, 5,	0xE100, Message.FunctionCode.ReadHoldingRegister,  true,	"",		"tabSetupOutput" ),
			new ModbusRegister ( "DECIMAL POINT POS1",		false, 1,	0xE105, Message.FunctionCode.ReadHoldingRegister,  true,	"",		"tabSetupOutput" ),
			new ModbusRegister ( "MULTIPLIER1",				false, 1,	0xE106, Message.FunctionCode.ReadHoldingRegister,  true,	"",		"tabSetupOutput" ),
			new ModbusRegister ( "DIGITAL OUTPUT2",			false, 5,	0xE108, Message.FunctionCode.ReadHoldingRegister,  true,	"",		"tabSetupOutput" ),
			new ModbusRegister ( "DECIMAL POINT POS2",		false, 1,	0xE10D, Message.FunctionCode.ReadHoldingRegister,  true,	"",		"tabSetupOutput" ),
			new ModbusRegister ( "MULTIPLIER2",				false, 1,	0xE10E, Message.FunctionCode.ReadHoldingRegister,  true,	"",		"tabSetupOutput" ),
            new ModbusRegister ( "ENERGY COUNTER RESET",	false, 1,	0xE0A0, Message.FunctionCode.ReadHoldingRegister,  true,	"" ),
			new ModbusRegister ( "VALUES RESET",			false, 1,	0xE0A1, Message.FunctionCode.ReadHoldingRegister,  true,	"" )
		};
    }
}
