/*
 * Describes one device type's Modbus map as static tables and has no behavior of its own.
 * MBRegisters lists each readable value with its word count, start address, function code and unit
 * string. ModbusRegisterGroups slices that array into named runs by position. MBSetupRegisters
 * holds the configuration words, PartialCounters names the partial counters in order, and CoilBits
 * labels the coils read in one block. Within each block of MBRegisters the addresses are
 * contiguous, each start being the previous start plus the previous word count (P1 at 28 with 3
 * words puts P2 at 31), and blocks begin at 0, 256, 512, 768, 1024 and 1280.
 */
using WintoolNET209;

namespace WintoolNET209.DeviceTypes
{
    /// <summary>
    /// Has no access modifier, so it is internal to its assembly, and every data member is static,
    /// so callers reach the tables without an instance. The two numbers of each ModbusRegisterGroup
    /// match the first and last positions, both inclusive, of its entries in MBRegisters. Measured
    /// values covers positions 0 to 29 (V1N to PH ORDER, 30 entries), each counter block 40
    /// entries, Partial 10, Balance 5, Device 14, COM Module 6, and Coils only the last entry at
    /// 185. Inserting or removing an MBRegisters entry means moving the bounds of its group and of
    /// every later group to keep them matching.
    /// </summary>
    class EC
    {
        /// <summary>
        /// Empty and sets nothing; all tables are static and filled by the type initializer, so an
        /// EC instance carries no state and is not needed to read them.
        /// </summary>
        public EC()
        {
        }

        /// Curent connection related infromations
        public static readonly int MaxReadASCII = 63; //exported for Modbus device class
        /// <summary>
        /// Write limit for ASCII framing, 13, the smallest of the four serial limits; nothing in
        /// this class checks it against MaxReadASCII or against any register count in the tables
        /// below.
        /// </summary>
        public static readonly int MaxWriteASCII = 13; //exported for Modbus device class
        /// <summary>
        /// Read limit for RTU framing, 127, the largest limit in the class and about twice its
        /// ASCII counterpart.
        /// </summary>
        public static readonly int MaxReadRTU = 127; //exported for Modbus device class
        /// <summary>
        /// Write limit for RTU framing, 29; as with ASCII, the write limit stays far below the read
        /// limit of the same framing.
        /// </summary>
        public static readonly int MaxWriteRTU = 29; //exported for Modbus device class

        /// <summary>
        /// TCP limits are 1 for reads and writes alike, far below every serial limit, and unlike
        /// the serial four they carry no note about being exported.
        /// </summary>
        public static readonly int MaxReadTCP = 1;
        /// <summary>
        /// Kept equal to MaxReadTCP; changing one of the pair does not change the other.
        /// </summary>
        public static readonly int MaxWriteTCP = 1;

        /// Groups each containing alot of modbus registers
        public static readonly ModbusRegisterGroup[] ModbusRegisterGroups =
        {
            new ModbusRegisterGroup("Measured values", 0, 29),
            new ModbusRegisterGroup("Total Counters", 30, 69),
            new ModbusRegisterGroup("Tariff 1", 70, 109),
            new ModbusRegisterGroup("Tariff 2", 110, 149),
            new ModbusRegisterGroup("Partial", 150, 159),
            new ModbusRegisterGroup("Balance", 160, 164),
            new ModbusRegisterGroup("Device", 165, 178),
            new ModbusRegisterGroup("COM Module", 179, 184),
            new ModbusRegisterGroup("Coils", 185, 185),
        };

        /// Array containing all possible measurement modbus registers
        public static readonly ModbusRegister[] MBRegisters =
        {
            /// ------ MEASURED VALUES ------
            new ModbusRegister("V1N", false, 2, 0, Message.FunctionCode.ReadInputRegister, true, "V"),
            new ModbusRegister("V2N", false, 2, 2, Message.FunctionCode.ReadInputRegister, true, "V"),
            new ModbusRegister("V3N", false, 2, 4, Message.FunctionCode.ReadInputRegister, true, "V"),
            new ModbusRegister("V12", false, 2, 6, Message.FunctionCode.ReadInputRegister, true, "V"),
            new ModbusRegister("V23", false, 2, 8, Message.FunctionCode.ReadInputRegister, true, "V"),
            new ModbusRegister("V31", false, 2, 10, Message.FunctionCode.ReadInputRegister, true, "V"),
            new ModbusRegister("VSYS", false, 2, 12, Message.FunctionCode.ReadInputRegister, true, "V"),
            new ModbusRegister("A1", true, 2, 14, Message.FunctionCode.ReadInputRegister, true, "A"),
            new ModbusRegister("A2", true, 2, 16, Message.FunctionCode.ReadInputRegister, true, "A"),
            new ModbusRegister("A3", true, 2, 18, Message.FunctionCode.ReadInputRegister, true, "A"),
            new ModbusRegister("AN", true, 2, 20, Message.FunctionCode.ReadInputRegister, true, "A"),
            new ModbusRegister("ASYS", true, 2, 22, Message.FunctionCode.ReadInputRegister, true, "A"),
            new ModbusRegister("PF1", true, 1, 24, Message.FunctionCode.ReadInputRegister, true, "-"),
            new ModbusRegister("PF2", true, 1, 25, Message.FunctionCode.ReadInputRegister, true, "-"),
            new ModbusRegister("PF3", true, 1, 26, Message.FunctionCode.ReadInputRegister, true, "-"),
            new ModbusRegister("PFSYS", true, 1, 27, Message.FunctionCode.ReadInputRegister, true, "-"),
            new ModbusRegister("P1", true, 3, 28, Message.FunctionCode.ReadInputRegister, true, "W"),
            new ModbusRegister("P2", true, 3, 31, Message.FunctionCode.ReadInputRegister, true, "W"),
            new ModbusRegister("P3", true, 3, 34, Message.FunctionCode.ReadInputRegister, true, "W"),
            new ModbusRegister("PSYS", true, 3, 37, Message.FunctionCode.ReadInputRegister, true, "W"),
            new ModbusRegister("S1", true, 3, 40, Message.FunctionCode.ReadInputRegister, true, "VA"),
            new ModbusRegister("S2", true, 3, 43, Message.FunctionCode.ReadInputRegister, true, "VA"),
            new ModbusRegister("S3", true, 3, 46, Message.FunctionCode.ReadInputRegister, true, "VA"),
            new ModbusRegister("SSYS", true, 3, 49, Message.FunctionCode.ReadInputRegister, true, "VA"),
            new ModbusRegister("Q1", true, 3, 52, Message.FunctionCode.ReadInputRegister, true, "var"),
            new ModbusRegister("Q2", true, 3, 55, Message.FunctionCode.ReadInputRegister, true, "var"),
            new ModbusRegister("Q3", true, 3, 58, Message.FunctionCode.ReadInputRegister, true, "var"),
            new ModbusRegister("QSYS", true, 3, 61, Message.FunctionCode.ReadInputRegister, true, "var"),
            new ModbusRegister("F", false, 1, 64, Message.FunctionCode.ReadInputRegister, true, "Hz"),
            new ModbusRegister("PH ORDER", false, 1, 65, Message.FunctionCode.ReadInputRegister, true, ""),

            /// ------ CONTERS ------
            new ModbusRegister("+kWh1", false, 3, 256, Message.FunctionCode.ReadInputRegister, true, "0.1Wh"),
            new ModbusRegister("+kWh2", false, 3, 259, Message.FunctionCode.ReadInputRegister, true, "0.1Wh"),
            new ModbusRegister("+kWh3", false, 3, 262, Message.FunctionCode.ReadInputRegister, true, "0.1Wh"),
            new ModbusRegister("+kWhSYS", false, 3, 265, Message.FunctionCode.ReadInputRegister, true, "0.1Wh"),
            new ModbusRegister("-kWh1", false, 3, 268, Message.FunctionCode.ReadInputRegister, true, "0.1Wh"),
            new ModbusRegister("-kWh2", false, 3, 271, Message.FunctionCode.ReadInputRegister, true, "0.1Wh"),
            new ModbusRegister("-kWh3", false, 3, 274, Message.FunctionCode.ReadInputRegister, true, "0.1Wh"),
            new ModbusRegister("-kWhSYS", false, 3, 277, Message.FunctionCode.ReadInputRegister, true, "0.1Wh"),
            new ModbusRegister("+kVAh1-L", false, 3, 280, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("+kVAh2-L", false, 3, 283, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("+kVAh3-L", false, 3, 286, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("+kVAhSYS-L", false, 3, 289, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("-kVAh1-L", false, 3, 292, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("-kVAh2-L", false, 3, 295, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("-kVAh3-L", false, 3, 298, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("-kVAhSYS-L", false, 3, 301, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("+kVAh1-C", false, 3, 304, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("+kVAh2-C", false, 3, 307, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("+kVAh3-C", false, 3, 310, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("+kVAhSYS-C", false, 3, 313, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("-kVAh1-C", false, 3, 316, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("-kVAh2-C", false, 3, 319, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("-kVAh3-C", false, 3, 322, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("-kVAhSYS-C", false, 3, 325, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("+kvarh1-L", false, 3, 328, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("+kvarh2-L", false, 3, 331, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("+kvarh3-L", false, 3, 334, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("+kvarhSYS-L", false, 3, 337, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("-kvarh1-L", false, 3, 340, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("-kvarh2-L", false, 3, 343, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("-kvarh3-L", false, 3, 346, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("-kvarhSYS-L", false, 3, 349, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("+kvarh1-C", false, 3, 352, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("+kvarh2-C", false, 3, 355, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("+kvarh3-C", false, 3, 358, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("+kvarhSYS-C", false, 3, 361, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("-kvarh1-C", false, 3, 364, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("-kvarh2-C", false, 3, 367, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("-kvarh3-C", false, 3, 370, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("-kvarhSYS-C", false, 3, 373, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),

            new ModbusRegister("+kWh1-T1", false, 3, 512, Message.FunctionCode.ReadInputRegister, true, "0.1Wh"),
            new ModbusRegister("+kWh2-T1", false, 3, 515, Message.FunctionCode.ReadInputRegister, true, "0.1Wh"),
            new ModbusRegister("+kWh3-T1", false, 3, 518, Message.FunctionCode.ReadInputRegister, true, "0.1Wh"),
            new ModbusRegister("+kWhSYS-T1", false, 3, 521, Message.FunctionCode.ReadInputRegister, true, "0.1Wh"),
            new ModbusRegister("-kWh1-T1", false, 3, 524, Message.FunctionCode.ReadInputRegister, true, "0.1Wh"),
            new ModbusRegister("-kWh2-T1", false, 3, 527, Message.FunctionCode.ReadInputRegister, true, "0.1Wh"),
            new ModbusRegister("-kWh3-T1", false, 3, 530, Message.FunctionCode.ReadInputRegister, true, "0.1Wh"),
            new ModbusRegister("-kWhSYS-T1", false, 3, 533, Message.FunctionCode.ReadInputRegister, true, "0.1Wh"),
            new ModbusRegister("+kVAh1-L-T1", false, 3, 536, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("+kVAh2-L-T1", false, 3, 539, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("+kVAh3-L-T1", false, 3, 542, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("+kVAhSYS-L-T1", false, 3, 545, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("-kVAh1-L-T1", false, 3, 548, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("-kVAh2-L-T1", false, 3, 551, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("-kVAh3-L-T1", false, 3, 554, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("-kVAhSYS-L-T1", false, 3, 557, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("+kVAh1-C-T1", false, 3, 560, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("+kVAh2-C-T1", false, 3, 563, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("+kVAh3-C-T1", false, 3, 566, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("+kVAhSYS-C-T1", false, 3, 569, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("-kVAh1-C-T1", false, 3, 572, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("-kVAh2-C-T1", false, 3, 575, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("-kVAh3-C-T1", false, 3, 578, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("-kVAhSYS-C-T1", false, 3, 581, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("+kvarh1-L-T1", false, 3, 584, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("+kvarh2-L-T1", false, 3, 587, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("+kvarh3-L-T1", false, 3, 590, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("+kvarhSYS-L-T1", false, 3, 593, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("-kvarh1-L-T1", false, 3, 596, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("-kvarh2-L-T1", false, 3, 599, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("-kvarh3-L-T1", false, 3, 602, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("-kvarhSYS-L-T1", false, 3, 605, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("+kvarh1-C-T1", false, 3, 608, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("+kvarh2-C-T1", false, 3, 611, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("+kvarh3-C-T1", false, 3, 614, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("+kvarhSYS-C-T1", false, 3, 617, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("-kvarh1-C-T1", false, 3, 620, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("-kvarh2-C-T1", false, 3, 623, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("-kvarh3-C-T1", false, 3, 626, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("-kvarhSYS-C-T1", false, 3, 629, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),

            new ModbusRegister("+kWh1-T2", false, 3, 768, Message.FunctionCode.ReadInputRegister, true, "0.1Wh"),
            new ModbusRegister("+kWh2-T2", false, 3, 771, Message.FunctionCode.ReadInputRegister, true, "0.1Wh"),
            new ModbusRegister("+kWh3-T2", false, 3, 774, Message.FunctionCode.ReadInputRegister, true, "0.1Wh"),
            new ModbusRegister("+kWhSYS-T2", false, 3, 777, Message.FunctionCode.ReadInputRegister, true, "0.1Wh"),
            new ModbusRegister("-kWh1-T2", false, 3, 780, Message.FunctionCode.ReadInputRegister, true, "0.1Wh"),
            new ModbusRegister("-kWh2-T2", false, 3, 783, Message.FunctionCode.ReadInputRegister, true, "0.1Wh"),
            new ModbusRegister("-kWh3-T2", false, 3, 786, Message.FunctionCode.ReadInputRegister, true, "0.1Wh"),
            new ModbusRegister("-kWhSYS-T2", false, 3, 789, Message.FunctionCode.ReadInputRegister, true, "0.1Wh"),
            new ModbusRegister("+kVAh1-L-T2", false, 3, 792, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("+kVAh2-L-T2", false, 3, 795, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("+kVAh3-L-T2", false, 3, 798, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("+kVAhSYS-L-T2", false, 3, 801, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("-kVAh1-L-T2", false, 3, 804, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("-kVAh2-L-T2", false, 3, 807, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("-kVAh3-L-T2", false, 3, 810, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("-kVAhSYS-L-T2", false, 3, 813, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("+kVAh1-C-T2", false, 3, 816, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("+kVAh2-C-T2", false, 3, 819, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("+kVAh3-C-T2", false, 3, 822, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("+kVAhSYS-C-T2", false, 3, 825, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("-kVAh1-C-T2", false, 3, 828, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("-kVAh2-C-T2", false, 3, 831, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("-kVAh3-C-T2", false, 3, 834, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("-kVAhSYS-C-T2", false, 3, 837, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("+kvarh1-L-T2", false, 3, 840, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("+kvarh2-L-T2", false, 3, 843, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("+kvarh3-L-T2", false, 3, 846, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("+kvarhSYS-L-T2", false, 3, 849, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("-kvarh1-L-T2", false, 3, 852, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("-kvarh2-L-T2", false, 3, 855, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("-kvarh3-L-T2", false, 3, 858, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("-kvarhSYS-L-T2", false, 3, 861, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("+kvarh1-C-T2", false, 3, 864, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("+kvarh2-C-T2", false, 3, 867, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("+kvarh3-C-T2", false, 3, 870, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("+kvarhSYS-C-T2", false, 3, 873, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("-kvarh1-C-T2", false, 3, 876, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("-kvarh2-C-T2", false, 3, 879, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("-kvarh3-C-T2", false, 3, 882, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("-kvarhSYS-C-T2", false, 3, 885, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),

            new ModbusRegister("+kWhSYS-PAR", false, 3, 1024, Message.FunctionCode.ReadInputRegister, true, "0.1Wh"),
            new ModbusRegister("-kWhSYS-PAR", false, 3, 1027, Message.FunctionCode.ReadInputRegister, true, "0.1Wh"),
            new ModbusRegister("+kVAhSYS-L-PAR", false, 3, 1030, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("-kVAhSYS-L-PAR", false, 3, 1033, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("+kVAhSYS-C-PAR", false, 3, 1036, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("-kVAhSYS-C-PAR", false, 3, 1039, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("+kvarhSYS-L-PAR", false, 3, 1042, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("-kvarhSYS-L-PAR", false, 3, 1045, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("+kvarhSYS-C-PAR", false, 3, 1048, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("-kvarhSYS-C-PAR", false, 3, 1051, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),

            new ModbusRegister("kWhSYS-BIL", true, 3, 1054, Message.FunctionCode.ReadInputRegister, true, "0.1Wh"),
            new ModbusRegister("kVAhSYS-L-BIL", true, 3, 1057, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("kVAhSYS-C-BIL", true, 3, 1060, Message.FunctionCode.ReadInputRegister, true, "0.1VAh"),
            new ModbusRegister("kvarhSYS-L-BIL", true, 3, 1063, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),
            new ModbusRegister("kvarhSYS-C-BIL", true, 3, 1066, Message.FunctionCode.ReadInputRegister, true, "0.1varh"),

            /// ------ DEVICE ------
            new ModbusRegister("SN(EC)", false, 5, 1280, Message.FunctionCode.ReadInputRegister, true, ""),
            new ModbusRegister("MODEL(EC)", false, 1, 1285, Message.FunctionCode.ReadInputRegister, true, ""),
            new ModbusRegister("TYPE(EC)", false, 1, 1286, Message.FunctionCode.ReadInputRegister, true, ""),
            new ModbusRegister("FW REL(EC)", false, 1, 1287, Message.FunctionCode.ReadInputRegister, true, ""),
            new ModbusRegister("HW VER(EC)", false, 1, 1288, Message.FunctionCode.ReadInputRegister, true, ""),
            new ModbusRegister("OEM(EC)", false, 2, 1289, Message.FunctionCode.ReadInputRegister, true, ""),
            new ModbusRegister("ACTUAL TARIFF(EC)", false, 1, 1291, Message.FunctionCode.ReadInputRegister, true, ""),
            new ModbusRegister("PRI/SEC VALUE(EC)", false, 1, 1292, Message.FunctionCode.ReadInputRegister, true, ""),
            new ModbusRegister("ERROR CODE", false, 1, 1293, Message.FunctionCode.ReadInputRegister, true, ""),
            new ModbusRegister("CT VALUE(EC)", false, 1, 1294, Message.FunctionCode.ReadInputRegister, true, ""),
            new ModbusRegister("PT VALUE(EC)", false, 2, 1295, Message.FunctionCode.ReadInputRegister, true, ""),
            new ModbusRegister("FSA VALUE", false, 1, 1297, Message.FunctionCode.ReadInputRegister, true, ""),
            new ModbusRegister("WIRING MODE", false, 1, 1298, Message.FunctionCode.ReadHoldingRegister, true, ""),
            new ModbusRegister("PARTIAL EC", false, 1, 1303, Message.FunctionCode.ReadHoldingRegister, true, ""),

            /// ------ COM DEVICE ------
            new ModbusRegister("SN(COM)", false, 5, 1304, Message.FunctionCode.ReadInputRegister, true, ""),
            new ModbusRegister("MODEL(COM)", false, 1, 1309, Message.FunctionCode.ReadInputRegister, true, ""),
            new ModbusRegister("TYPE(COM)", false, 1, 1310, Message.FunctionCode.ReadInputRegister, true, ""),
            new ModbusRegister("FW REL(COM)", false, 1, 1311, Message.FunctionCode.ReadInputRegister, true, ""),
            new ModbusRegister("HW VER(COM)", false, 1, 1312, Message.FunctionCode.ReadInputRegister, true, ""),
            new ModbusRegister("OEM(COM)", false, 2, 1313, Message.FunctionCode.ReadInputRegister, true, ""),

            /// ------ Coils ------
            new ModbusRegister("OUT OF RANGE", false, 40, 0, Message.FunctionCode.ReadCoil, true, ""),
        };

        /// <summary>
        /// Configuration words at one-word addresses 1299 to 1303; the first four fill the gap
        /// between WIRING MODE at 1298 and PARTIAL EC at 1303 in MBRegisters. Only the first three
        /// pass an eighth argument, the tab name tabSetupGeneral. The sixth argument is false for
        /// LOGICAL NUMBER and BAUDRATE, while every MBRegisters entry passes true. ENERGY COUNTER
        /// RESET is the only entry in either table with PresetMultipleRegisters as its function
        /// code. PARTIAL EC appears here and in MBRegisters with identical arguments, so keep the
        /// two copies equal when changing either.
        /// </summary>
        public static readonly ModbusRegister[] MBSetupRegisters =
        {
            new ModbusRegister("LOGICAL NUMBER", false, 1, 1299, Message.FunctionCode.ReadHoldingRegister, false, "", "tabSetupGeneral"),
            new ModbusRegister("MODBUS MODE", false, 1, 1300, Message.FunctionCode.ReadHoldingRegister, true, "", "tabSetupGeneral"),
            new ModbusRegister("BAUDRATE", false, 1, 1301, Message.FunctionCode.ReadHoldingRegister, false, "", "tabSetupGeneral"),
            new ModbusRegister("ENERGY COUNTER RESET", false, 1, 1302, Message.FunctionCode.PresetMultipleRegisters, true, ""),
            new ModbusRegister("PARTIAL EC", false, 1, 1303, Message.FunctionCode.ReadHoldingRegister, true, "")
        };

        /// <summary>
        /// Ten names, one for each entry of the Partial group (MBRegisters positions 150 to 159)
        /// and in the same order: the plus then minus entry for kWh, then the L and C pairs for
        /// VAh, then the L and C pairs for varh.
        /// </summary>
        public static string[] PartialCounters =
        {
            "+kWhSYS-PAR",
            "-kWhSYS-PAR",
            "+kVAhLSYS-PAR",
            "-kVAhLSYS-PAR",
            "+kVAhCSYS-PAR",
            "-kVAhCSYS-PAR",
            "+kvarhLSYS-PAR",
            "-kvarhLSYS-PAR",
            "+kvarhCSYS-PAR",
            "-kvarhCSYS-PAR"
        };

        /// <summary>
        /// Forty labels, the same count as the OUT OF RANGE entry of MBRegisters, which reads 40
        /// coils from address 0, so the list holds exactly one label per coil of that read; keep
        /// the two counts equal. Res occurs 14 times, so labels are not unique and a Res bit is
        /// told apart from the others only by its position. The order runs LOR then HOR voltage
        /// groups, COMM, a Res, the line-to-line LOR and HOR groups, six Res, the LOR and HOR
        /// current groups, seven Res, and FF last at position 39.
        /// </summary>
        public static string[] CoilBits =
        {
            "LORV3N",
            "LORV2N",
            "LORV1N",
            "LORVSYS",
            "HORV3N",
            "HORV2N",
            "HORV1N",
            "HORVSYS",
            "COMM",
            "Res",
            "LORVL23",
            "LORVL13",
            "LORVL12",
            "HORVL23",
            "HORVL13",
            "HORVL12",
            "Res",
            "Res",
            "Res",
            "Res",
            "Res",
            "Res",
            "LORIN",
            "LORI3",
            "LORI2",
            "LORI1",
            "LORISYS",
            "HORIN",
            "HORI3",
            "HORI2",
            "HORI1",
            "HORISYS",
            "Res",
            "Res",
            "Res",
            "Res",
            "Res",
            "Res",
            "Res",
            "FF"
        };
    }
}
