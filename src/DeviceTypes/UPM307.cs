/*
 * Holds, as static tables, the Modbus description of one meter type: per-transport read and write
 * size limits, a list of selectable variables, a catalog of readable registers split into named
 * groups, and a list of setup registers tagged with a tab name. The group table and the register
 * catalog are coupled by position, so they must be edited together. Every entry in both register
 * arrays uses the holding-register read function code, and the third constructor argument equals
 * the address step to the next entry wherever entries are contiguous: SN at 0xE000 with 5 is
 * followed by FW(ver.) at 0xE005, and that entry with 7 by INSTRUMENT TYPE at 0xE00C. Each
 * harmonics channel starts 0xC8 registers after the previous one (0x0300, 0x03C8, 0x0490, 0x0558,
 * 0x0620, 0x06E8), and only 15 four-register orders, 0x3C registers, of each are listed. The class
 * has no methods and keeps no state beyond these fields, so nothing depends on call order.
 */
using System.Linq;
using Ookii.Dialogs.Wpf;

using System.Windows;



using System.Windows.Controls;


namespace WintoolNET209.DeviceTypes
{
    /// <summary>
    /// Only static fields are declared, so everything is reached through the type name. The
    /// readonly modifier fixes each array reference, not its elements, so any code that writes into
    /// one of these arrays changes it for the whole program. The variable table uses
    /// UPM315.RegisterAvailability, so that enum is shared with the UPM315 class and a change there
    /// reaches this table too.
    /// </summary>
    internal class UPM307
    {
        #region | MAX array parameter of Message class
        // if the Read value has change, the Org  Message Class value will be different
        // please check it
        public static readonly int MaxReadASCII = 60;
        /// <summary>
        /// The write limits sit well below the read limits on the same transport: 13 against 60 for
        /// ASCII and 29 against 124 for RTU. At 60, a read starting at 0x0000 covers exactly 15 of
        /// the four-register measured values, VSYS at 0x0000 through PF3 at 0x0038, and ends at
        /// 0x003B.
        /// </summary>
        public static readonly int MaxWriteASCII = 13; // Org value is 60 but in DPM , it set to 13
        /// <summary>
        /// Same value as MaxReadTCP. For a read starting at 0x0000, 124 registers are 31
        /// four-register steps, 0x0000 to 0x007B. That span reaches var3 at 0x0078 and leaves +Wh
        /// at 0x007C for a second read. It also passes over 0x003C to 0x003F, which no entry names
        /// because PH1 COS starts at 0x0040.
        /// </summary>
        public static readonly int MaxReadRTU = 124;
        /// <summary>
        /// Both write limits, 13 and 29, are at least as large as the five registers declared for
        /// SN and for each DIGITAL OUTPUT setup entry, and as the seven declared for FW(ver.).
        /// </summary>
        public static readonly int MaxWriteRTU = 29; // Org value is 124 but in DPM , it set to 29
        /// <summary>
        /// At 124 registers, one TCP read stays under the Modbus limit of 125 registers per read
        /// request and covers 31 of the 4-register measured values.
        /// </summary>
        public static readonly int MaxReadTCP = 124;
        /// <summary>
        /// At 1, the TCP write limit equals the size of the single-register setup entries, such as
        /// CT RATIO at 0xE031 or LANGUAGE at 0xE03F. It is smaller than every entry declared with
        /// more than one register, for example the 5-register DIGITAL OUTPUT1 at 0xE100.
        /// </summary>
        public static readonly int MaxWriteTCP = 1; // Org value is 256 but in DPM , it set to 1
        #endregion



        #region | ModBustRegister
        /// <summary>
        /// The two numbers of each group match the first and last index of its entries in
        /// MBRegisters, counted inclusively. Measured Values 0 to 48 is VSYS through HOURS COUNTER,
        /// 49 entries. Peak Values 49 to 63 starts at the second V1N (0x00D0) and ends at VA(DMD).
        /// Demand Values 64 to 69 is A1 at 0x010C through ASYS at 0x0120. Harmonics 70 to 159 is 90
        /// entries, six channels of 15 orders. Device 160 to 164 ends at the last array entry. The
        /// groups neither overlap nor leave gaps, so inserting or removing one register shifts
        /// every later bound by one.
        /// </summary>
        public static readonly ModbusRegisterGroup[] ModbusRegisterGroups = new ModbusRegisterGroup[] {
        new ModbusRegisterGroup("Measured Values",          0, 48),
        new ModbusRegisterGroup("Peak Values",              49, 63),
        new ModbusRegisterGroup("Demand Values",            64, 69),
        new ModbusRegisterGroup("Harmonics",                70, 159),
        new ModbusRegisterGroup("Device",                   160, 164) };
        #endregion



        #region | variable
        /// <summary>
        /// The second numbers are unique but do not follow list order, so an entry's position and
        /// its number are different things. VASYS, for example, is at index 21 and carries 24. The
        /// first entry, "None variable selected", carries 254 and has the same hex value as "V".
        /// Every entry passes UPM315.RegisterAvailability.All. The hex fourth argument is given on
        /// all entries except the eight energy entries at the end, which use the shorter
        /// constructor form. Names here do not match the MBRegisters names in every case, for
        /// example "A" and "Hz" here against ASYS and F there.
        /// </summary>
        public static readonly Variable[] VariableList = new Variable[] {
        new Variable("None variable selected"       , 254              , UPM315.RegisterAvailability.All, 0x01B2),
        new Variable("V"                            , 0                , UPM315.RegisterAvailability.All, 0x01B2),
        new Variable("V1N"                          , 1                , UPM315.RegisterAvailability.All, 0x0100),
        new Variable("V2N"                          , 2                , UPM315.RegisterAvailability.All, 0x0100),
        new Variable("V3N"                          , 3                , UPM315.RegisterAvailability.All, 0x0100),
        new Variable("V12"                          , 4                , UPM315.RegisterAvailability.All, 0x01B0),
        new Variable("V23"                          , 5                , UPM315.RegisterAvailability.All, 0x01A0),
        new Variable("V31"                          , 6                , UPM315.RegisterAvailability.All, 0x01A0),
        new Variable("A"                            , 8                , UPM315.RegisterAvailability.All, 0x01B2),
        new Variable("A1"                           , 9                , UPM315.RegisterAvailability.All, 0x01B0),
        new Variable("A2"                           , 10               , UPM315.RegisterAvailability.All, 0x0180),
        new Variable("A3"                           , 11               , UPM315.RegisterAvailability.All, 0x0180),
        new Variable("AN"                           , 15               , UPM315.RegisterAvailability.All, 0x0100),
        new Variable("WSYS"                         , 32               , UPM315.RegisterAvailability.All, 0x01B2),
        new Variable("W1"                           , 33               , UPM315.RegisterAvailability.All, 0x0100),
        new Variable("W2"                           , 34               , UPM315.RegisterAvailability.All, 0x0100),
        new Variable("W3"                           , 35               , UPM315.RegisterAvailability.All, 0x0100),
        new Variable("varSYS"                       , 40               , UPM315.RegisterAvailability.All, 0x01B2),
        new Variable("var1"                         , 41               , UPM315.RegisterAvailability.All, 0x0100),
        new Variable("var2"                         , 42               , UPM315.RegisterAvailability.All, 0x0100),
        new Variable("var3"                         , 43               , UPM315.RegisterAvailability.All, 0x0100),
        new Variable("VASYS"                        , 24               , UPM315.RegisterAvailability.All, 0x01B2),
        new Variable("VA1"                          , 25               , UPM315.RegisterAvailability.All, 0x0100),
        new Variable("VA2"                          , 26               , UPM315.RegisterAvailability.All, 0x0100),
        new Variable("VA3"                          , 27               , UPM315.RegisterAvailability.All, 0x0100),
        new Variable("PFSYS"                        , 16               , UPM315.RegisterAvailability.All, 0x01B2),
        new Variable("PF1"                          , 17               , UPM315.RegisterAvailability.All, 0x0100),
        new Variable("PF2"                          , 18               , UPM315.RegisterAvailability.All, 0x0100),
        new Variable("PF3"                          , 19               , UPM315.RegisterAvailability.All, 0x0100),
        new Variable("COS1"                         , 21               , UPM315.RegisterAvailability.All, 0x0102),
        new Variable("COS2"                         , 22               , UPM315.RegisterAvailability.All, 0x0100),
        new Variable("COS3"                         , 23               , UPM315.RegisterAvailability.All, 0x0100),
        new Variable("V1THD"                        , 54               , UPM315.RegisterAvailability.All, 0x0102),
        new Variable("V2THD"                        , 55               , UPM315.RegisterAvailability.All, 0x0100),
        new Variable("V3THD"                        , 56               , UPM315.RegisterAvailability.All, 0x0100),
        new Variable("A1THD"                        , 12               , UPM315.RegisterAvailability.All, 0x01B2),
        new Variable("A2THD"                        , 13               , UPM315.RegisterAvailability.All, 0x0180),
        new Variable("A3THD"                        , 14               , UPM315.RegisterAvailability.All, 0x0180),
        new Variable("Hz"                           , 52               , UPM315.RegisterAvailability.All, 0x01B2),
        new Variable("PH ORDER"                     , 59               , UPM315.RegisterAvailability.All, 0x01A0),
        new Variable("WSYSDMD"                      , 57               , UPM315.RegisterAvailability.All, 0x01B2),
        new Variable("VASYSDMD"                     , 53               , UPM315.RegisterAvailability.All, 0x01B2),
        new Variable("A1DMD"                        , 82               , UPM315.RegisterAvailability.All, 0x01B0),
        new Variable("A2DMD"                        , 83               , UPM315.RegisterAvailability.All, 0x0180),
        new Variable("A3DMD"                        , 84               , UPM315.RegisterAvailability.All, 0x0180),
        new Variable("ASYSDMD"                      , 58               , UPM315.RegisterAvailability.All, 0x01B2),
        new Variable("Imported active energy"       , 48               , UPM315.RegisterAvailability.All),
        new Variable("Imported apparent energy"     , 28               , UPM315.RegisterAvailability.All),
        new Variable("Imported reactive lagging energy", 49            , UPM315.RegisterAvailability.All),
        new Variable("Imported reactive leading energy", 51            , UPM315.RegisterAvailability.All),
        new Variable("Exported active energy"       , 50               , UPM315.RegisterAvailability.All),
        new Variable("Exported apparent energy"     , 29               , UPM315.RegisterAvailability.All),
        new Variable("Exported reactive lagging energy", 46            , UPM315.RegisterAvailability.All),
        new Variable("Exported reactive leading energy", 47            , UPM315.RegisterAvailability.All),
      };
        #endregion



        #region | ModBus Registers

        /// <summary>
        /// Modbus registers to be read from the UPM307 meter.
        /// </summary>
        public static readonly ModbusRegister[] MBRegisters = new ModbusRegister[] {
        new ModbusRegister("VSYS"                , false , 0x04, 0x0000, Message.FunctionCode.ReadHoldingRegister, true                   , "V"  ),
        new ModbusRegister("V1N"                 , false , 0x04, 0x0004, Message.FunctionCode.ReadHoldingRegister, true                   , "V"  ),
        new ModbusRegister("V2N"                 , false , 0x04, 0x0008, Message.FunctionCode.ReadHoldingRegister, true                   , "V"  ),
        new ModbusRegister("V3N"                 , false , 0x04, 0x000C, Message.FunctionCode.ReadHoldingRegister, true                   , "V"  ),
        new ModbusRegister("V12"                 , false , 0x04, 0x0010, Message.FunctionCode.ReadHoldingRegister, true                   , "V"  ),
        new ModbusRegister("V23"                 , false , 0x04, 0x0014, Message.FunctionCode.ReadHoldingRegister, true                   , "V"  ),
        new ModbusRegister("V31"                 , false , 0x04, 0x0018, Message.FunctionCode.ReadHoldingRegister, true                   , "V"  ),
        new ModbusRegister("ASYS"                , true  , 0x04, 0x001C, Message.FunctionCode.ReadHoldingRegister, true                   , "A"  ),
        new ModbusRegister("A1"                  , true  , 0x04, 0x0020, Message.FunctionCode.ReadHoldingRegister, true                   , "A"  ),
        new ModbusRegister("A2"                  , true  , 0x04, 0x0024, Message.FunctionCode.ReadHoldingRegister, true                   , "A"  ),
        new ModbusRegister("A3"                  , true  , 0x04, 0x0028, Message.FunctionCode.ReadHoldingRegister, true                   , "A"  ),
        new ModbusRegister("PFSYS"               , true  , 0x04, 0x002C, Message.FunctionCode.ReadHoldingRegister, true                   , "-"  ),
        new ModbusRegister("PF1"                 , true  , 0x04, 0x0030, Message.FunctionCode.ReadHoldingRegister, true                   , "-"  ),
        new ModbusRegister("PF2"                 , true  , 0x04, 0x0034, Message.FunctionCode.ReadHoldingRegister, true                   , "-"  ),
        new ModbusRegister("PF3"                 , true  , 0x04, 0x0038, Message.FunctionCode.ReadHoldingRegister, true                   , "-"  ),
        new ModbusRegister("PH1 COS"             , true  , 0x04, 0x0040, Message.FunctionCode.ReadHoldingRegister, true                   , "-"  ),
        new ModbusRegister("PH2 COS"             , true  , 0x04, 0x0044, Message.FunctionCode.ReadHoldingRegister, true                   , "-"  ),
        new ModbusRegister("PH3 COS"             , true  , 0x04, 0x0048, Message.FunctionCode.ReadHoldingRegister, true                   , "-"  ),
        new ModbusRegister("VASYS"               , true  , 0x04, 0x004C, Message.FunctionCode.ReadHoldingRegister, true                   , "VA" ),
        new ModbusRegister("VA1"                 , true  , 0x04, 0x0050, Message.FunctionCode.ReadHoldingRegister, true                   , "VA" ),
        new ModbusRegister("VA2"                 , true  , 0x04, 0x0054, Message.FunctionCode.ReadHoldingRegister, true                   , "VA" ),
        new ModbusRegister("VA3"                 , true  , 0x04, 0x0058, Message.FunctionCode.ReadHoldingRegister, true                   , "VA" ),
        new ModbusRegister("WSYS"                , true  , 0x04, 0x005C, Message.FunctionCode.ReadHoldingRegister, true                   , "W"  ),
        new ModbusRegister("W1"                  , true  , 0x04, 0x0060, Message.FunctionCode.ReadHoldingRegister, true                   , "W"  ),
        new ModbusRegister("W2"                  , true  , 0x04, 0x0064, Message.FunctionCode.ReadHoldingRegister, true                   , "W"  ),
        new ModbusRegister("W3"                  , true  , 0x04, 0x0068, Message.FunctionCode.ReadHoldingRegister, true                   , "W"  ),
        new ModbusRegister("varSYS"              , true  , 0x04, 0x006C, Message.FunctionCode.ReadHoldingRegister, true                   , "var"),
        new ModbusRegister("var1"                , true  , 0x04, 0x0070, Message.FunctionCode.ReadHoldingRegister, true                   , "var"),
        new ModbusRegister("var2"                , true  , 0x04, 0x0074, Message.FunctionCode.ReadHoldingRegister, true                   , "var"),
        new ModbusRegister("var3"                , true  , 0x04, 0x0078, Message.FunctionCode.ReadHoldingRegister, true                   , "var"),
        new ModbusRegister("+Wh"                 , false , 0x04, 0x007C, Message.FunctionCode.ReadHoldingRegister, true                   , "Wh" ),
        new ModbusRegister("+varhl"              , false , 0x04, 0x0080, Message.FunctionCode.ReadHoldingRegister, true                   , "varh"),
        new ModbusRegister("-Wh"                 , false , 0x04, 0x0084, Message.FunctionCode.ReadHoldingRegister, true                   , "Wh" ),
        new ModbusRegister("-varhl"              , false , 0x04, 0x0088, Message.FunctionCode.ReadHoldingRegister, true                   , "varh"),
        new ModbusRegister("F"                   , false , 0x04, 0x008C, Message.FunctionCode.ReadHoldingRegister, true                   , "Hz" ),
        new ModbusRegister("V1THD"               , false , 0x04, 0x0090, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("V2THD"               , false , 0x04, 0x0094, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("V3THD"               , false , 0x04, 0x0098, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("A1THD"               , false , 0x04, 0x009C, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("A2THD"               , false , 0x04, 0x00A0, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("A3THD"               , false , 0x04, 0x00A4, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("+varhC"              , false , 0x04, 0x00B0, Message.FunctionCode.ReadHoldingRegister, true                   , "varh"),
        new ModbusRegister("-varhC"              , false , 0x04, 0x00B4, Message.FunctionCode.ReadHoldingRegister, true                   , "varh"),
        new ModbusRegister("+VAh"                , false , 0x04, 0x00B8, Message.FunctionCode.ReadHoldingRegister, true                   , "VAh"),
        new ModbusRegister("-VAh"                , false , 0x04, 0x00BC, Message.FunctionCode.ReadHoldingRegister, true                   , "VAh"),
        new ModbusRegister("A(neutral)"          , false , 0x04, 0x00C0, Message.FunctionCode.ReadHoldingRegister, true                   , "A"  ),
        new ModbusRegister("Temperature"         , false , 0x04, 0x00C4, Message.FunctionCode.ReadHoldingRegister, true                   , "Celsius"),
        new ModbusRegister("PH ORDER"            , false , 0x04, 0x00C8, Message.FunctionCode.ReadHoldingRegister, true                   , ""   ),
        new ModbusRegister("HOURS COUNTER"       , false , 0x04, 0x00CC, Message.FunctionCode.ReadHoldingRegister, true                   , ""   ),
        new ModbusRegister("V1N"                 , false , 0x04, 0x00D0, Message.FunctionCode.ReadHoldingRegister, true                   , "V"  ),
        new ModbusRegister("V2N"                 , false , 0x04, 0x00D4, Message.FunctionCode.ReadHoldingRegister, true                   , "V"  ),
        new ModbusRegister("V3N"                 , false , 0x04, 0x00D8, Message.FunctionCode.ReadHoldingRegister, true                   , "V"  ),
        new ModbusRegister("V12"                 , false , 0x04, 0x00DC, Message.FunctionCode.ReadHoldingRegister, true                   , "V"  ),
        new ModbusRegister("V23"                 , false , 0x04, 0x00E0, Message.FunctionCode.ReadHoldingRegister, true                   , "V"  ),
        new ModbusRegister("V31"                 , false , 0x04, 0x00E4, Message.FunctionCode.ReadHoldingRegister, true                   , "V"  ),
        new ModbusRegister("A1"                  , true  , 0x04, 0x00E8, Message.FunctionCode.ReadHoldingRegister, true                   , "A"  ),
        new ModbusRegister("A2"                  , true  , 0x04, 0x00EC, Message.FunctionCode.ReadHoldingRegister, true                   , "A"  ),
        new ModbusRegister("A3"                  , true  , 0x04, 0x00F0, Message.FunctionCode.ReadHoldingRegister, true                   , "A"  ),
        new ModbusRegister("A1(DMD)"             , true  , 0x04, 0x00F4, Message.FunctionCode.ReadHoldingRegister, true                   , "A"  ),
        new ModbusRegister("A2(DMD)"             , true  , 0x04, 0x00F8, Message.FunctionCode.ReadHoldingRegister, true                   , "A"  ),
        new ModbusRegister("A3(DMD)"             , true  , 0x04, 0x00FC, Message.FunctionCode.ReadHoldingRegister, true                   , "A"  ),
        new ModbusRegister("A(neutral)"          , false , 0x04, 0x0100, Message.FunctionCode.ReadHoldingRegister, true                   , "A"  ),
        new ModbusRegister("W(DMD)"              , true  , 0x04, 0x0104, Message.FunctionCode.ReadHoldingRegister, true                   , "W"  ),
        new ModbusRegister("VA(DMD)"             , true  , 0x04, 0x0108, Message.FunctionCode.ReadHoldingRegister, true                   , "VA" ),
        new ModbusRegister("A1"                  , true  , 0x04, 0x010C, Message.FunctionCode.ReadHoldingRegister, true                   , "A"  ),
        new ModbusRegister("A2"                  , true  , 0x04, 0x0110, Message.FunctionCode.ReadHoldingRegister, true                   , "A"  ),
        new ModbusRegister("A3"                  , true  , 0x04, 0x0114, Message.FunctionCode.ReadHoldingRegister, true                   , "A"  ),
        new ModbusRegister("W"                   , true  , 0x04, 0x0118, Message.FunctionCode.ReadHoldingRegister, true                   , "W"  ),
        new ModbusRegister("VA"                  , true  , 0x04, 0x011C, Message.FunctionCode.ReadHoldingRegister, true                   , "VA" ),
        new ModbusRegister("ASYS"                , true  , 0x04, 0x0120, Message.FunctionCode.ReadHoldingRegister, true                   , "A"  ),
        new ModbusRegister("1st - V1N"           , false , 0x04, 0x0300, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("2nd - V1N"           , false , 0x04, 0x0304, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("3rd - V1N"           , false , 0x04, 0x0308, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("4th - V1N"           , false , 0x04, 0x030C, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("5th - V1N"           , false , 0x04, 0x0310, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("6th - V1N"           , false , 0x04, 0x0314, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("7th - V1N"           , false , 0x04, 0x0318, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("8th - V1N"           , false , 0x04, 0x031C, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("9th - V1N"           , false , 0x04, 0x0320, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("10th - V1N"          , false , 0x04, 0x0324, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("11th - V1N"          , false , 0x04, 0x0328, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("12th - V1N"          , false , 0x04, 0x032C, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("13th - V1N"          , false , 0x04, 0x0330, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("14th - V1N"          , false , 0x04, 0x0334, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("15th - V1N"          , false , 0x04, 0x0338, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("1st - V2N"           , false , 0x04, 0x03C8, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("2nd - V2N"           , false , 0x04, 0x03CC, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("3rd - V2N"           , false , 0x04, 0x03D0, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("4th - V2N"           , false , 0x04, 0x03D4, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("5th - V2N"           , false , 0x04, 0x03D8, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("6th - V2N"           , false , 0x04, 0x03DC, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("7th - V2N"           , false , 0x04, 0x03E0, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("8th - V2N"           , false , 0x04, 0x03E4, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("9th - V2N"           , false , 0x04, 0x03E8, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("10th - V2N"          , false , 0x04, 0x03EC, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("11th - V2N"          , false , 0x04, 0x03F0, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("12th - V2N"          , false , 0x04, 0x03F4, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("13th - V2N"          , false , 0x04, 0x03F8, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("14th - V2N"          , false , 0x04, 0x03FC, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("15th - V2N"          , false , 0x04, 0x0400, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("1st - V3N"           , false , 0x04, 0x0490, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("2nd - V3N"           , false , 0x04, 0x0494, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("3rd - V3N"           , false , 0x04, 0x0498, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("4th - V3N"           , false , 0x04, 0x049C, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("5th - V3N"           , false , 0x04, 0x04A0, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("6th - V3N"           , false , 0x04, 0x04A4, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("7th - V3N"           , false , 0x04, 0x04A8, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("8th - V3N"           , false , 0x04, 0x04AC, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("9th - V3N"           , false , 0x04, 0x04B0, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("10th - V3N"          , false , 0x04, 0x04B4, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("11th - V3N"          , false , 0x04, 0x04B8, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("12th - V3N"          , false , 0x04, 0x04BC, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("13th - V3N"          , false , 0x04, 0x04C0, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("14th - V3N"          , false , 0x04, 0x04C4, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("15th - V3N"          , false , 0x04, 0x04C8, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("1st - A1"            , false , 0x04, 0x0558, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("2nd - A1"            , false , 0x04, 0x055C, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("3rd - A1"            , false , 0x04, 0x0560, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("4th - A1"            , false , 0x04, 0x0564, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("5th - A1"            , false , 0x04, 0x0568, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("6th - A1"            , false , 0x04, 0x056C, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("7th - A1"            , false , 0x04, 0x0570, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("8th - A1"            , false , 0x04, 0x0574, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("9th - A1"            , false , 0x04, 0x0578, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("10th - A1"           , false , 0x04, 0x057C, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("11th - A1"           , false , 0x04, 0x0580, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("12th - A1"           , false , 0x04, 0x0584, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("13th - A1"           , false , 0x04, 0x0588, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("14th - A1"           , false , 0x04, 0x058C, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("15th - A1"           , false , 0x04, 0x0590, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("1st - A2"            , false , 0x04, 0x0620, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("2nd - A2"            , false , 0x04, 0x0624, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("3rd - A2"            , false , 0x04, 0x0628, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("4th - A2"            , false , 0x04, 0x062C, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("5th - A2"            , false , 0x04, 0x0630, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("6th - A2"            , false , 0x04, 0x0634, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("7th - A2"            , false , 0x04, 0x0638, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("8th - A2"            , false , 0x04, 0x063C, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("9th - A2"            , false , 0x04, 0x0640, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("10th - A2"           , false , 0x04, 0x0644, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("11th - A2"           , false , 0x04, 0x0648, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("12th - A2"           , false , 0x04, 0x064C, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("13th - A2"           , false , 0x04, 0x0650, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("14th - A2"           , false , 0x04, 0x0654, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("15th - A2"           , false , 0x04, 0x0658, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("1st - A3"            , false , 0x04, 0x06E8, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("2nd - A3"            , false , 0x04, 0x06EC, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("3rd - A3"            , false , 0x04, 0x06F0, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("4th - A3"            , false , 0x04, 0x06F4, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("5th - A3"            , false , 0x04, 0x06F8, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("6th - A3"            , false , 0x04, 0x06FC, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("7th - A3"            , false , 0x04, 0x0700, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("8th - A3"            , false , 0x04, 0x0704, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("9th - A3"            , false , 0x04, 0x0708, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("10th - A3"           , false , 0x04, 0x070C, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("11th - A3"           , false , 0x04, 0x0710, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("12th - A3"           , false , 0x04, 0x0714, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("13th - A3"           , false , 0x04, 0x0718, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("14th - A3"           , false , 0x04, 0x071C, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("15th - A3"           , false , 0x04, 0x0720, Message.FunctionCode.ReadHoldingRegister, true                   , "%"  ),
        new ModbusRegister("SN"                  , false , 0x05, 0xE000, Message.FunctionCode.ReadHoldingRegister, true                   , ""   ),
        new ModbusRegister("FW(ver.)"            , false , 0x07, 0xE005, Message.FunctionCode.ReadHoldingRegister, true                   , ""   ),
        new ModbusRegister("INSTRUMENT TYPE"     , false , 0x01, 0xE00C, Message.FunctionCode.ReadHoldingRegister, true                   , ""   ),
        new ModbusRegister("NO. OF DIGITAL OUTPUTS",false , 0x01, 0xE00F, Message.FunctionCode.ReadHoldingRegister, true                   , ""   ),
        new ModbusRegister("NO. OF DIGITAL INPUTS", false , 0x01, 0xE011, Message.FunctionCode.ReadHoldingRegister, true                   , ""   ),
        
     };
        #endregion

        #region "Setup Registers"

        /// <summary>
        /// Kept apart from MBRegisters and from ModbusRegisterGroups, so the group indices do not
        /// count these entries. The eighth argument is "tabSetupGeneral" on the first ten entries
        /// and "tabSetupOutput" on the next seven. The two reset entries pass no tab name. The
        /// sixth argument is false only on the first four entries (logical number and the three
        /// COM1 settings). The two output blocks share one layout 8 registers apart: a 5-register
        /// output at 0xE100 or 0xE108, then the decimal point 5 registers later and the multiplier
        /// 6 registers later. NO. OF DIGITAL OUTPUTS at 0xE00F also appears in the Device group of
        /// MBRegisters. Addresses are not sorted: the reset entries at 0xE0A0 and 0xE0A1 come after
        /// 0xE10E.
        /// </summary>
        public static readonly ModbusRegister[] MBSetupRegisters = new ModbusRegister[] {
        new ModbusRegister("LOGICAL NUMBER"      , false , 0x01, 0xE020, Message.FunctionCode.ReadHoldingRegister, false                  , ""   , "tabSetupGeneral"),
        new ModbusRegister("BAUDRATE(COM1)"      , false , 0x01, 0xE028, Message.FunctionCode.ReadHoldingRegister, false                  , ""   , "tabSetupGeneral"),
        new ModbusRegister("PARITY(COM1)"        , false , 0x01, 0xE029, Message.FunctionCode.ReadHoldingRegister, false                  , ""   , "tabSetupGeneral"),
        new ModbusRegister("DATA BITS(COM1)"     , false , 0x01, 0xE02A, Message.FunctionCode.ReadHoldingRegister, false                  , ""   , "tabSetupGeneral"),
        new ModbusRegister("CT RATIO"            , false , 0x01, 0xE031, Message.FunctionCode.ReadHoldingRegister, true                   , ""   , "tabSetupGeneral"),
        new ModbusRegister("PT RATIO"            , false , 0x01, 0xE034, Message.FunctionCode.ReadHoldingRegister, true                   , ""   , "tabSetupGeneral"),
        new ModbusRegister("WIRING MODE"         , false , 0x01, 0xE038, Message.FunctionCode.ReadHoldingRegister, true                   , ""   , "tabSetupGeneral"),
        new ModbusRegister("DMD INTEGRATION TIME", false , 0x01, 0xE03C, Message.FunctionCode.ReadHoldingRegister, true                   , "min", "tabSetupGeneral"),
        new ModbusRegister("BACKLIGHT ON TIME"   , false , 0x01, 0xE03D, Message.FunctionCode.ReadHoldingRegister, true                   , "sec", "tabSetupGeneral"),
        new ModbusRegister("LANGUAGE"            , false , 0x01, 0xE03F, Message.FunctionCode.ReadHoldingRegister, true                   , ""   , "tabSetupGeneral"),
        new ModbusRegister("NO. OF DIGITAL OUTPUTS",false , 0x01, 0xE00F, Message.FunctionCode.ReadHoldingRegister, true                   , ""   , "tabSetupOutput"),
        new ModbusRegister("DIGITAL OUTPUT1"     , false , 0x05, 0xE100, Message.FunctionCode.ReadHoldingRegister, true                   , ""   , "tabSetupOutput"),
        new ModbusRegister("DECIMAL POINT POS1"  , false , 0x01, 0xE105, Message.FunctionCode.ReadHoldingRegister, true                   , ""   , "tabSetupOutput"),
        new ModbusRegister("MULTIPLIER1"         , false , 0x01, 0xE106, Message.FunctionCode.ReadHoldingRegister, true                   , ""   , "tabSetupOutput"),
        new ModbusRegister("DIGITAL OUTPUT2"     , false , 0x05, 0xE108, Message.FunctionCode.ReadHoldingRegister, true                   , ""   , "tabSetupOutput"),
        new ModbusRegister("DECIMAL POINT POS2"  , false , 0x01, 0xE10D, Message.FunctionCode.ReadHoldingRegister, true                   , ""   , "tabSetupOutput"),
        new ModbusRegister("MULTIPLIER2"         , false , 0x01, 0xE10E, Message.FunctionCode.ReadHoldingRegister, true                   , ""   , "tabSetupOutput"),
        new ModbusRegister("ENERGY COUNTER RESET", false , 0x01, 0xE0A0, Message.FunctionCode.ReadHoldingRegister, true                   , ""   ),
        new ModbusRegister("PEAK RESET"          , false , 0x01, 0xE0A1, Message.FunctionCode.ReadHoldingRegister, true                   , ""   ),
        
       };
        #endregion
    }
}
