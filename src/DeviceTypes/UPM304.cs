/*
 * Holds the UPM304 meter's register map as static readonly tables and limit constants, with no
 * logic of its own. MBRegisters lists readable values by address and width, ModbusRegisterGroups
 * names four contiguous ranges whose bounds line up with positions in MBRegisters, and
 * MBSetupRegisters lists configuration registers, most tied to a setup tab name. VariableList
 * gives chart choices, using UPM315.RegisterAvailability for its first thirty-two entries while
 * the last four energy entries use Variable's two-argument constructor. Because readonly fixes
 * only the array references, entries and their public fields can still be changed, and every
 * reader then sees the change.
 */
using System.Linq;
using WintoolNET209.DeviceTypes;

namespace WintoolNET209.DeviceTypes
{
    /// <summary>
    /// In MBRegisters the measured entries are four words wide at addresses rising by 4, so
    /// neighbours abut (VSYS 0 to 3, V1N from 4) except at unlisted spans 60 to 75, 144 to 175, 196
    /// to 199 and 204 to 207; device entries start at 0xE000, where widths 5 and 7 put FW(ver.) at
    /// 0xE005 and MODEL at 0xE00C. Parameter names repeat (V1N at 4 and 208; A1 at 32, 232 and 268;
    /// A(neutral) at 192 and 256), so only the address tells such entries apart. Every entry uses
    /// ReadHoldingRegister, has ValidOnTCP true and supplies no Availability or TabName.
    /// </summary>
    internal class UPM304
    {
        /// <summary>
        /// Empty: every member is static and set by the type initializer, so no instance is needed
        /// to reach the tables.
        /// </summary>
        public UPM304() { }
        /// <summary>
        /// Static readonly rather than const, so callers read the value at run time instead of
        /// having it copied in when they compile. The limits come in read/write pairs per framing:
        /// ASCII 0x3F = 63 and 0xD = 13, RTU 0x7C = 124 and 0x1D = 29, TCP 1 and 1.
        /// </summary>
        public static readonly int MaxReadASCII = 0x3F;
        /// <summary>
        /// At 13 the ASCII write limit is about a fifth of the ASCII read limit of 63.
        /// </summary>
        public static readonly int MaxWriteASCII = 0xD;
        /// <summary>
        /// Just under double the ASCII read limit: 2 × 63 = 126, against 124 here.
        /// </summary>
        public static readonly int MaxReadRTU = 0x7C;
        /// <summary>
        /// More than double the ASCII write limit of 13, yet under a quarter of the RTU read limit
        /// of 124.
        /// </summary>
        public static readonly int MaxWriteRTU = 0x1D;
        /// <summary>
        /// Far below both serial framings for reads.
        /// </summary>
        public static readonly int MaxReadTCP = 0x1;
        /// <summary>
        /// Equal to MaxReadTCP, which makes TCP the only framing whose read and write limits match.
        /// </summary>
        public static readonly int MaxWriteTCP = 0x1;

        /// <summary>
        /// Each group's bounds match the first and last positions of a run of MBRegisters entries:
        /// 0x0 to 0x25 (0 to 37) covers VSYS through PH ORDER, 0x26 to 0x34 (38 to 52) the second
        /// V1N through VA(DMD), 0x35 to 0x39 (53 to 57) the last A1 through VA, and 0x3A to 0x3D
        /// (58 to 61) SN through NO. OF DIGITAL OUTPUTS, the final entry. The ranges are contiguous
        /// and span all 62 entries, so inserting or removing an MBRegisters entry puts every later
        /// group out of line unless these bounds move with it.
        /// </summary>
        public static readonly ModbusRegisterGroup[] ModbusRegisterGroups = new ModbusRegisterGroup[]

        {
            new ModbusRegisterGroup("Measured Values", 0x0, 0x25), 
            new ModbusRegisterGroup("Peak Values", 0x26, 0x34), 
            new ModbusRegisterGroup("Demand Values", 0x35, 0x39),
            new ModbusRegisterGroup("Device", 0x3A, 0x3D),
        };

        /// <summary>
        /// Variable list that has description, address and group on chart.  
        /// </summary>
        public static readonly Variable[] VariableList = new Variable[]
        {   
            new Variable ("None variable selected", 0xFE, UPM315.RegisterAvailability.All, 0x1A0),
            new Variable ("V", 0x0, UPM315.RegisterAvailability.All, 0x180),
            new Variable ("V1N", 0x1, UPM315.RegisterAvailability.All, 0x100),
            new Variable ("V2N", 0x2, UPM315.RegisterAvailability.All, 0x100),
            new Variable ("V3N", 0x3, UPM315.RegisterAvailability.All, 0x100),
            new Variable ("V12", 0x4, UPM315.RegisterAvailability.All, 0x180),
            new Variable ("V23", 0x5, UPM315.RegisterAvailability.All, 0x180),
            new Variable ("V31", 0x6, UPM315.RegisterAvailability.All, 0x180),
            new Variable ("A", 0x8, UPM315.RegisterAvailability.All, 0x180),
            new Variable ("A1", 0x9, UPM315.RegisterAvailability.All, 0x180),
            new Variable ("A2", 0xA, UPM315.RegisterAvailability.All, 0x180),           
            new Variable ("A3", 0xB, UPM315.RegisterAvailability.All, 0x180),
            new Variable ("AN", 0xF, UPM315.RegisterAvailability.All, 0x100),
            new Variable ("WSYS", 0x20, UPM315.RegisterAvailability.All, 0x180),
            new Variable ("W1", 0x21, UPM315.RegisterAvailability.All, 0x100),
            new Variable ("W2", 0x22, UPM315.RegisterAvailability.All, 0x100),
            new Variable ("W3", 0x23, UPM315.RegisterAvailability.All, 0x100),
            new Variable ("varSYS", 0x28, UPM315.RegisterAvailability.All, 0x180),
            new Variable ("var1", 0x29, UPM315.RegisterAvailability.All, 0x100),
            new Variable ("var2", 0x2A, UPM315.RegisterAvailability.All, 0x100),
            new Variable ("var3", 0x2B, UPM315.RegisterAvailability.All, 0x100),           
            new Variable ("VASYS", 0x18, UPM315.RegisterAvailability.All, 0x180), 
            new Variable ("VA1", 0x19, UPM315.RegisterAvailability.All, 0x100),
            new Variable ("VA2", 0x1A, UPM315.RegisterAvailability.All, 0x100),
            new Variable ("VA3", 0x1B, UPM315.RegisterAvailability.All, 0x100),
            new Variable ("V1THD", 0x36, UPM315.RegisterAvailability.All, 0x100),
            new Variable ("V2THD", 0x37, UPM315.RegisterAvailability.All, 0x100),
            new Variable ("V3THD", 0x38, UPM315.RegisterAvailability.All, 0x100),
            new Variable ("A1THD", 0x0C, UPM315.RegisterAvailability.All, 0x180),
            new Variable ("A2THD", 0x0D, UPM315.RegisterAvailability.All, 0x180),
            new Variable ("A3THD", 0x0E, UPM315.RegisterAvailability.All, 0x180),
            new Variable ("PH ORDER", 0x3B, UPM315.RegisterAvailability.All, 0x180),
        
            new Variable("Imported active energy",0x30),
            new Variable("Imported apparent energy",0x1C),
            new Variable("Imported reactive lagging energy",0x31),
            new Variable("Imported reactive leading energy",0x33)
            
        };

        /// <summary>
        /// UPM304 modbus registers 
        /// </summary>
        public static readonly ModbusRegister[] MBRegisters = new ModbusRegister[] 
      {
          new ModbusRegister ("VSYS", 						false, 	0x04, 	0, 	Message.FunctionCode.ReadHoldingRegister, true,"V"),
          new ModbusRegister ("V1N", 							false, 	0x04, 	4, 	Message.FunctionCode.ReadHoldingRegister, true,"V"),
          new ModbusRegister ("V2N", 							false, 	0x04, 	8, 	Message.FunctionCode.ReadHoldingRegister, true,"V"),
          new ModbusRegister ("V3N", 							false, 	0x04, 	12, Message.FunctionCode.ReadHoldingRegister, true,"V"),
          new ModbusRegister ("V12", 							false, 	0x04, 	16, Message.FunctionCode.ReadHoldingRegister, true,"V"),
          new ModbusRegister ("V23", 							false, 	0x04, 	20, Message.FunctionCode.ReadHoldingRegister, true,"V"),
          new ModbusRegister ("V31", 							false, 	0x04, 	24, Message.FunctionCode.ReadHoldingRegister, true,"V"),	
          
          new ModbusRegister ("ASYS", 						true,	0x04, 	28, Message.FunctionCode.ReadHoldingRegister, true,"A"),
          new ModbusRegister ("A1", 							true,	0x04, 	32, Message.FunctionCode.ReadHoldingRegister, true,"A"),
          new ModbusRegister ("A2", 							true,	0x04, 	36, Message.FunctionCode.ReadHoldingRegister, true,"A"),
          new ModbusRegister ("A3", 							true,	0x04, 	40, Message.FunctionCode.ReadHoldingRegister, true,"A"),
          
          new ModbusRegister ("PFSYS", 						true, 	0x04, 	44, Message.FunctionCode.ReadHoldingRegister, true,"-"),
          new ModbusRegister ("PF1", 							true, 	0x04, 	48, Message.FunctionCode.ReadHoldingRegister, true,"-"),
          new ModbusRegister ("PF2", 							true, 	0x04, 	52, Message.FunctionCode.ReadHoldingRegister, true,"-"),
          new ModbusRegister ("PF3", 							true, 	0x04, 	56, Message.FunctionCode.ReadHoldingRegister, true,"-"),
          
          new ModbusRegister ("VASYS", 						true, 	0x04, 	76, Message.FunctionCode.ReadHoldingRegister, true,"VA"),
          new ModbusRegister ("VA1", 							true, 	0x04, 	80, Message.FunctionCode.ReadHoldingRegister, true,"VA"),
          new ModbusRegister ("VA2", 							true, 	0x04, 	84, Message.FunctionCode.ReadHoldingRegister, true,"VA"),
          new ModbusRegister ("VA3", 							true, 	0x04, 	88, Message.FunctionCode.ReadHoldingRegister, true,"VA"),
          
          new ModbusRegister ("WSYS", 						true, 	0x04, 	92, Message.FunctionCode.ReadHoldingRegister, true,"W"),
          new ModbusRegister ("W1", 							true, 	0x04, 	96, Message.FunctionCode.ReadHoldingRegister, true,"W"),
          new ModbusRegister ("W2", 							true, 	0x04, 	100, Message.FunctionCode.ReadHoldingRegister, true,"W"),
          new ModbusRegister ("W3", 							true, 	0x04, 	104, Message.FunctionCode.ReadHoldingRegister, true,"W"),
          
          new ModbusRegister ("varSYS", 						true, 	0x04, 	108, Message.FunctionCode.ReadHoldingRegister, true,"var"),
          new ModbusRegister ("var1", 						true, 	0x04, 	112, Message.FunctionCode.ReadHoldingRegister, true,"var"),
          new ModbusRegister ("var2", 						true, 	0x04, 	116, Message.FunctionCode.ReadHoldingRegister, true,"var"),
          new ModbusRegister ("var3", 						true, 	0x04, 	120, Message.FunctionCode.ReadHoldingRegister, true,"var"),
          
          new ModbusRegister ("+Wh", 							false, 	0x04, 	124, Message.FunctionCode.ReadHoldingRegister, true,"Wh"),
          new ModbusRegister ("+varhl",						false,	0x04, 	128, Message.FunctionCode.ReadHoldingRegister, true,"varh"),
          new ModbusRegister ("-Wh",							false, 	0x04, 	132, Message.FunctionCode.ReadHoldingRegister, true,"Wh"),
          new ModbusRegister ("-varhl", 						false, 	0x04, 	136, Message.FunctionCode.ReadHoldingRegister, true,"varh"),
          
          new ModbusRegister ("F", 							false, 	0x04, 	140, Message.FunctionCode.ReadHoldingRegister, true,"Hz"),
          
          new ModbusRegister ("+varhC", 						false, 	0x04, 	176, Message.FunctionCode.ReadHoldingRegister, true,"varh"),
          new ModbusRegister ("-varhC", 						false, 	0x04, 	180, Message.FunctionCode.ReadHoldingRegister, true,"varh"),
          new ModbusRegister ("+VAh", 						false, 	0x04, 	184, Message.FunctionCode.ReadHoldingRegister, true,"VAh"),
          new ModbusRegister ("-VAh", 						false, 	0x04, 	188, Message.FunctionCode.ReadHoldingRegister, true,"VAh"),
          
          new ModbusRegister ("A(neutral)" , 					false, 	0x04, 	192, Message.FunctionCode.ReadHoldingRegister, true,"A"),
          
          new ModbusRegister ("PH ORDER" , 					false, 	0x04, 	200, Message.FunctionCode.ReadHoldingRegister, true,""),

          new ModbusRegister ("V1N" , 						false, 	0x04, 	208, Message.FunctionCode.ReadHoldingRegister, true,"V"),
          new ModbusRegister ("V2N" , 						false, 	0x04, 	212, Message.FunctionCode.ReadHoldingRegister, true,"V"),
          new ModbusRegister ("V3N" , 						false, 	0x04, 	216, Message.FunctionCode.ReadHoldingRegister, true,"V"),
          new ModbusRegister ("V12" , 						false, 	0x04, 	220, Message.FunctionCode.ReadHoldingRegister, true,"V"),
          new ModbusRegister ("V23" , 						false, 	0x04, 	224, Message.FunctionCode.ReadHoldingRegister, true,"V"),
          new ModbusRegister ("V31" , 						false, 	0x04, 	228, Message.FunctionCode.ReadHoldingRegister, true,"V"),
          
          new ModbusRegister ("A1" , 							true, 	0x04, 	232, Message.FunctionCode.ReadHoldingRegister, true,"A"),
          new ModbusRegister ("A2" , 							true, 	0x04, 	236, Message.FunctionCode.ReadHoldingRegister, true,"A"),
          new ModbusRegister ("A3" , 							true, 	0x04, 	240, Message.FunctionCode.ReadHoldingRegister, true,"A"),
          
          new ModbusRegister ("A1(DMD)" , 					true, 	0x04, 	244, Message.FunctionCode.ReadHoldingRegister, true,"A"),
          new ModbusRegister ("A2(DMD)" , 					true, 	0x04, 	248, Message.FunctionCode.ReadHoldingRegister, true,"A"),
          new ModbusRegister ("A3(DMD)" , 					true, 	0x04, 	252, Message.FunctionCode.ReadHoldingRegister, true,"A"),
          
          new ModbusRegister ("A(neutral)" , 					false, 	0x04, 	256, Message.FunctionCode.ReadHoldingRegister, true,"A"),
          
          new ModbusRegister ("W(DMD)" , 						true, 	0x04, 	260, Message.FunctionCode.ReadHoldingRegister, true,"W"),
          new ModbusRegister ("VA(DMD)" , 					true, 	0x04, 	264, Message.FunctionCode.ReadHoldingRegister, true,"VA"),
          
          new ModbusRegister ("A1" , 							true, 	0x04, 	268, Message.FunctionCode.ReadHoldingRegister, true,"A"),
          new ModbusRegister ("A2" , 							true, 	0x04, 	272, Message.FunctionCode.ReadHoldingRegister, true,"A"),
          new ModbusRegister ("A3" , 							true, 	0x04, 	276, Message.FunctionCode.ReadHoldingRegister, true,"A"),
          
          new ModbusRegister ("W" , 							true, 	0x04, 	280, Message.FunctionCode.ReadHoldingRegister, true,"W"),
          new ModbusRegister ("VA" , 							true, 	0x04, 	284, Message.FunctionCode.ReadHoldingRegister, true,"VA"),
          
          new ModbusRegister ("SN" , 							false, 	0x05, 	0x0E000, Message.FunctionCode.ReadHoldingRegister, true,""),
          new ModbusRegister ("FW(ver.)" , 					false, 	0x07, 	0x0E005, Message.FunctionCode.ReadHoldingRegister, true,""),
          new ModbusRegister ("MODEL" , 						false, 	0x01, 	0x0E00C, Message.FunctionCode.ReadHoldingRegister, true,""),
          new ModbusRegister ("NO. OF DIGITAL OUTPUTS" , 		false, 	0x01, 	0x0E00F, Message.FunctionCode.ReadHoldingRegister, true,"")
      };

        /// <summary>
        /// LOGICAL NUMBER, BAUDRATE, PARITY and DATA BITS are the only entries in either table with
        /// ValidOnTCP false. The output blocks repeat at an offset of 8: output 1 at 0xE100 is five
        /// words wide, so its decimal point sits at 0xE105 and multiplier at 0xE106, and output 2
        /// follows at 0xE108, 0xE10D and 0xE10E. NO. OF DIGITAL OUTPUTS repeats the MBRegisters
        /// entry at 0xE00F but adds a tab. The two reset entries use the seven-argument
        /// constructor, so unlike all other setup entries their TabName stays null.
        /// </summary>
        public static readonly ModbusRegister[] MBSetupRegisters = new ModbusRegister[] 
      {
          new ModbusRegister("LOGICAL NUMBER", false, 0x01, 0x0E020, Message.FunctionCode.ReadHoldingRegister, false,"", "tabSetupGeneral"),
          new ModbusRegister("BAUDRATE", false, 0x01, 0x0E028, Message.FunctionCode.ReadHoldingRegister, false,"", "tabSetupGeneral"),
          new ModbusRegister("PARITY", false, 0x01, 0x0E029, Message.FunctionCode.ReadHoldingRegister, false,"", "tabSetupGeneral"),
          new ModbusRegister("DATA BITS", false, 0x01, 0x0E02A, Message.FunctionCode.ReadHoldingRegister, false,"", "tabSetupGeneral"),
          new ModbusRegister("CT RATIO", false, 0x01, 0x0E031, Message.FunctionCode.ReadHoldingRegister, true,"", "tabSetupGeneral"),
          new ModbusRegister("PT RATIO", false, 0x01, 0x0E034, Message.FunctionCode.ReadHoldingRegister, true,"", "tabSetupGeneral"),
          new ModbusRegister("WIRING MODE", false, 0x01, 0x0E038, Message.FunctionCode.ReadHoldingRegister, true,"", "tabSetupGeneral"),
          new ModbusRegister("DMD INTEGRATION TIME" , 		false, 	0x01, 	0x0E03C, Message.FunctionCode.ReadHoldingRegister, true,"min", "tabSetupGeneral"),
          
          new ModbusRegister("NO. OF DIGITAL OUTPUTS" , 		false, 	0x01, 	0x0E00F, Message.FunctionCode.ReadHoldingRegister, true,"", "tabSetupOutput"),
          new ModbusRegister("DIGITAL OUTPUT1", false, 0x05, 0x0E100, Message.FunctionCode.ReadHoldingRegister, true, "", "tabSetupOutput"),
          new ModbusRegister("DECIMAL POINT POS1", false, 0x01, 0x0E105, Message.FunctionCode.ReadHoldingRegister, true, "", "tabSetupOutput"),
          new ModbusRegister("MULTIPLIER1", false, 0x01, 0x0E106, Message.FunctionCode.ReadHoldingRegister, true, "", "tabSetupOutput"),
          new ModbusRegister("DIGITAL OUTPUT2", false, 0x05, 0x0E108, Message.FunctionCode.ReadHoldingRegister, true, "", "tabSetupOutput"),
          new ModbusRegister("DECIMAL POINT POS2", false, 0x01, 0x0E10D, Message.FunctionCode.ReadHoldingRegister, true, "", "tabSetupOutput"),
          new ModbusRegister("MULTIPLIER2", false, 0x01, 0x0E10E, Message.FunctionCode.ReadHoldingRegister, true, "", "tabSetupOutput"),
          new ModbusRegister("ENERGY COUNTER RESET",false,0x01,0x0E0A0, Message.FunctionCode.ReadHoldingRegister, true,""),
          new ModbusRegister("VALUES RESET",false,0x01,0x0E0A1, Message.FunctionCode.ReadHoldingRegister, true,"")
      };

    }

}
