/*
 * Describes one device model as static Modbus lookup data, with no logic of its own. It holds
 * per-message register limits for the ASCII, RTU and TCP transports, two named ranges over the
 * measured-value table, and a list of selectable variables with numeric codes. It also holds the
 * measured and device-information register map, and a setup register map tagged with tab names.
 * Every member is a static readonly field, filled once when the type is initialized, so any code
 * that reads one gets the same array instance. The readonly keyword stops a field from being
 * reassigned but does not stop its elements from being replaced. Several tables must stay in step,
 * most directly the group bounds with row positions in MBRegisters, so an edit to one table can
 * call for a matching edit in another.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Schema;
using Ookii.Dialogs.Wpf;


namespace WintoolNET209.DeviceTypes
{
    /// <summary>
    /// Declared without an access modifier, so the class is internal to its assembly even though
    /// its members are public. It has no instance state. C# runs static field initializers in
    /// textual order before first use, but none of these initializers reads another field of this
    /// class, so moving the tables around does not change their contents. Every row is built
    /// through the constructors of Variable, ModbusRegister and ModbusRegisterGroup and uses
    /// UPM315.RegisterAvailability and Message.FunctionCode. These are defined elsewhere, so a
    /// change to any of those signatures or member names touches every row below.
    /// </summary>
    class UPM215
    {
        
        #region Constants
       /// <summary>
       /// Does nothing, and is not needed to reach any table, because every field is static and is
       /// read through the class name. Without it, the compiler would supply the same public
       /// parameterless constructor for a class with no other constructors, so instances could
       /// still be created either way.
       /// </summary>
       public UPM215()
	    {
	    }
        /// <summary>
        /// Declared static readonly rather than const, so code in other assemblies reads the
        /// current value at run time instead of a copy fixed when that code was compiled. As a
        /// worked case, take the measured-value rows, which cover addresses 0 to 231 (the last row
        /// starts at 228 and is 4 wide), a span of 232 registers. Split at this limit, that span
        /// takes four ASCII messages of 63, 63, 63 and 43 registers. The span includes the eight
        /// addresses 168 to 175 that no row lists.
        /// </summary>
        public static readonly int MaxReadASCII = 63;                // Maximum number of registers to read by one ASCII message
        /// <summary>
        /// The write limits are far below the read limits. The widest setup row, REC VARIABLES, is
        /// 8 registers, so any single setup row fits in one ASCII write of 13. DATE, WEEKDAY and
        /// TIME together cover 57377 to 57383, which is 7 registers and also fits in one write. The
        /// whole General block, from 57376 to 57407, is 32 registers and would need three writes of
        /// 13, 13 and 6.
        /// </summary>
        public static readonly int MaxWriteASCII = 13;                // Maximum number of registers to write by one ASCII message
        /// <summary>
        /// 127 is just over twice the ASCII read limit. Split at this value, the same 232-register
        /// measured span takes two RTU reads of 127 and 105 instead of four. The device-information
        /// rows, from SN at 57344 to NO. OF HARMONICS at 57365, span 22 registers, so they fit in a
        /// single read under either serial limit.
        /// </summary>
        public static readonly int MaxReadRTU = 127;                // Maximum number of registers to read by one RTU message
        /// <summary>
        /// With 29 registers per write, the recording block from REC VARIABLES at 57424 to the end
        /// of REC SECOND PERIOD STOP TIME at 57441 is 18 registers. That fits in one RTU write,
        /// whereas split at the ASCII limit of 13 it takes two writes of 13 and 5.
        /// </summary>
        public static readonly int MaxWriteRTU = 29;                // Maximum number of registers to write by one RTU message
        /// <summary>
        /// A limit of 1 means each read message carries a single register. A 4-wide measured value
        /// therefore takes four messages, and the 232-register measured span would take 232
        /// messages if split at this value. A 7-wide row such as FW(ver.) takes seven.
        /// </summary>
        public static readonly int MaxReadTCP = 1;                // Maximum number of registers to read by one TCP message
        /// <summary>
        /// Each TCP write likewise carries one register. A 5-wide DIGITAL OUTPUT row in the setup
        /// table becomes five messages, one per address, starting at the row's first address. For
        /// example, DIGITAL OUTPUT1 would take 57600, 57601, 57602, 57603 and 57604 in turn.
        /// </summary>
        public static readonly int MaxWriteTCP = 1;                // Maximum number of registers to write by one TCP message
        #endregion
        #region Modbus Register Groups
        /// <summary>
        /// The bounds here match row positions in MBRegisters, not Modbus addresses, which run from
        /// 0 to 228 and from 57344 upward. Positions 0 to 55 are the 56 rows of its Measured Values
        /// region, VSYS through VASYSMAX(DMD). Positions 56 to 61 are the six rows of its Device
        /// region, SN through NO. OF HARMONICS, with both ends included. Adding, removing or
        /// reordering a row in MBRegisters shifts these positions, so these bounds would no longer
        /// line up with the regions unless they change too.
        /// </summary>
        public static readonly ModbusRegisterGroup[] ModbusRegisterGroups = 
        {
            new ModbusRegisterGroup("Measured Values", 0, 55),
            new ModbusRegisterGroup("Device", 56, 61)
        };
        #endregion
        #region Variables
        /// <summary>
        /// Each entry pairs a label with a numeric code and a long value; every entry passes
        /// UPM315.RegisterAvailability.All, taken from another device class. The first entry, code
        /// 255, is labelled as the no-selection choice. Array order does not follow the codes: WSYS
        /// (32) precedes VASYS (24), and codes such as 7 and 20 never appear. Harmonic entries fill
        /// codes 64 to 249 in six runs of 31: V1H 64–94, V2H 95–125, V3H 126–156, A1H 157–187, A2H
        /// 188–218, A3H 219–249. Each run repeats one long value, matching V1N, A1, A2THD and A3
        /// respectively.
        /// </summary>
        public static readonly Variable[] VariableList = 
        {
            new Variable("None variable selected", 255, UPM315.RegisterAvailability.All, 450L),   

            new Variable("V", 0, UPM315.RegisterAvailability.All, 448L),              
            new Variable("V1N", 1, UPM315.RegisterAvailability.All, 258L),            
            new Variable("V2N", 2, UPM315.RegisterAvailability.All, 256L),            
            new Variable("V3N", 3, UPM315.RegisterAvailability.All, 256L),            
            new Variable("V12", 4, UPM315.RegisterAvailability.All, 450L),            
            new Variable("V23", 5, UPM315.RegisterAvailability.All, 450L),            
            new Variable("V31", 6, UPM315.RegisterAvailability.All, 450L),            
            new Variable("A", 8, UPM315.RegisterAvailability.All, 448L),              
            new Variable("A1", 9, UPM315.RegisterAvailability.All, 450L),             
            new Variable("A2", 10, UPM315.RegisterAvailability.All, 448L),             
            new Variable("A3", 11, UPM315.RegisterAvailability.All, 448L),            
            new Variable("AN", 15, UPM315.RegisterAvailability.All, 256L),            
            new Variable("WSYS", 32, UPM315.RegisterAvailability.All, 448L),            
            new Variable("W1", 33, UPM315.RegisterAvailability.All, 258L),
            new Variable("W2", 34, UPM315.RegisterAvailability.All, 256L),            
            new Variable("W3", 35, UPM315.RegisterAvailability.All, 256L),   
            new Variable("VASYS", 24, UPM315.RegisterAvailability.All, 448L),              
            new Variable("VA1", 25, UPM315.RegisterAvailability.All, 258L),            
            new Variable("VA2", 26, UPM315.RegisterAvailability.All, 256L),            
            new Variable("VA3", 27, UPM315.RegisterAvailability.All, 256L), 
            new Variable("varSYS", 40, UPM315.RegisterAvailability.All, 448L),               
            new Variable("var1", 41, UPM315.RegisterAvailability.All, 258L),           
            new Variable("var2", 42, UPM315.RegisterAvailability.All, 256L),             
            new Variable("var3", 43, UPM315.RegisterAvailability.All, 256L),           
            new Variable("PFSYS", 16, UPM315.RegisterAvailability.All, 448L),               
            new Variable("PF1", 17, UPM315.RegisterAvailability.All, 258L),            
            new Variable("PF2", 18, UPM315.RegisterAvailability.All, 256L),             
            new Variable("PF3", 19, UPM315.RegisterAvailability.All, 256L),            
            new Variable("V1THD", 54, UPM315.RegisterAvailability.All, 258L),            
            new Variable("V2THD", 55, UPM315.RegisterAvailability.All, 256L),             
            new Variable("V3THD", 56, UPM315.RegisterAvailability.All, 256L),             
            new Variable("A1THD", 12, UPM315.RegisterAvailability.All, 450L),            
            new Variable("A2THD", 13, UPM315.RegisterAvailability.All, 384L),             
            new Variable("A3THD", 14, UPM315.RegisterAvailability.All, 448L),              
            new Variable("COS1", 21, UPM315.RegisterAvailability.All, 258L),            
            new Variable("COS2", 22, UPM315.RegisterAvailability.All, 256L),           
            new Variable("COS3", 23, UPM315.RegisterAvailability.All, 256L),             
            new Variable("Hz", 52, UPM315.RegisterAvailability.All, 450L),              
            new Variable("WSYSDMD", 57, UPM315.RegisterAvailability.All, 450L),              
            new Variable("PH ORDER", 59, UPM315.RegisterAvailability.All, 448L),               
               
            new Variable("V1H1", 64, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H2", 65, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H3", 66, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H4", 67, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H5", 68, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H6", 69, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H7", 70, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H8", 71, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H9", 72, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H10", 73, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H11", 74, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H12", 75, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H13", 76, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H14", 77, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H15", 78, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H16", 79, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H17", 80, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H18", 81, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H19", 82, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H20", 83, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H21", 84, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H22", 85, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H23", 86, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H24", 87, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H25", 88, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H26", 89, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H27", 90, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H28", 91, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H29", 92, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H30", 93, UPM315.RegisterAvailability.All, 258L),
            new Variable("V1H31", 94, UPM315.RegisterAvailability.All, 258L),

            new Variable("V2H1", 95, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H2", 96, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H3", 97, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H4", 98, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H5", 99, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H6", 100, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H7", 101, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H8", 102, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H9", 103, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H10", 104, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H11", 105, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H12", 106, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H13", 107, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H14", 108, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H15", 109, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H16", 110, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H17", 111, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H18", 112, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H19", 113, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H20", 114, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H21", 115, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H22", 116, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H23", 117, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H24", 118, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H25", 119, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H26", 120, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H27", 121, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H28", 122, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H29", 123, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H30", 124, UPM315.RegisterAvailability.All, 256L),
            new Variable("V2H31", 125, UPM315.RegisterAvailability.All, 256L),

            new Variable("V3H1", 126, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H2", 127, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H3", 128, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H4", 129, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H5", 130, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H6", 131, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H7", 132, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H8", 133, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H9", 134, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H10", 135, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H11", 136, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H12", 137, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H13", 138, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H14", 139, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H15", 140, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H16", 141, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H17", 142, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H18", 143, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H19", 144, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H20", 145, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H21", 146, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H22", 147, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H23", 148, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H24", 149, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H25", 150, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H26", 151, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H27", 152, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H28", 153, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H29", 154, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H30", 155, UPM315.RegisterAvailability.All, 256L),
            new Variable("V3H31", 156, UPM315.RegisterAvailability.All, 256L),

            new Variable("A1H1", 157, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H2", 158, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H3", 159, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H4", 160, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H5", 161, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H6", 162, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H7", 163, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H8", 164, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H9", 165, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H10", 166, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H11", 167, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H12", 168, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H13", 169, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H14", 170, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H15", 171, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H16", 172, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H17", 173, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H18", 174, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H19", 175, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H20", 176, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H21", 177, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H22", 178, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H23", 179, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H24", 180, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H25", 181, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H26", 182, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H27", 183, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H28", 184, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H29", 185, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H30", 186, UPM315.RegisterAvailability.All, 450L),
            new Variable("A1H31", 187, UPM315.RegisterAvailability.All, 450L),

            new Variable("A2H1", 188, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H2", 189, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H3", 190, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H4", 191, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H5", 192, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H6", 193, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H7", 194, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H8", 195, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H9", 196, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H10", 197, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H11", 198, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H12", 199, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H13", 200, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H14", 201, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H15", 202, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H16", 203, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H17", 204, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H18", 205, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H19", 206, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H20", 207, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H21", 208, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H22", 209, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H23", 210, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H24", 211, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H25", 212, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H26", 213, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H27", 214, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H28", 215, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H29", 216, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H30", 217, UPM315.RegisterAvailability.All, 384L),
            new Variable("A2H31", 218, UPM315.RegisterAvailability.All, 384L),

            new Variable("A3H1", 219, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H2", 220, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H3", 221, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H4", 222, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H5", 223, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H6", 224, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H7", 225, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H8", 226, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H9", 227, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H10", 228, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H11", 229, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H12", 230, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H13", 231, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H14", 232, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H15", 233, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H16", 234, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H17", 235, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H18", 236, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H19", 237, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H20", 238, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H21", 239, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H22", 240, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H23", 241, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H24", 242, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H25", 243, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H26", 244, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H27", 245, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H28", 246, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H29",247, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H30", 248, UPM315.RegisterAvailability.All, 448L),
            new Variable("A3H31", 249, UPM315.RegisterAvailability.All, 448L),

            new Variable("Imported active energy", 48, UPM315.RegisterAvailability.All, 450L),
            new Variable("Imported apparent energy", 28, UPM315.RegisterAvailability.All, 450L),
            new Variable("Imported reactive lagging energy", 49, UPM315.RegisterAvailability.All, 450L),
            new Variable("Imported reactive leading energy", 51, UPM315.RegisterAvailability.All, 450L),
            new Variable("Exported active energy", 50, UPM315.RegisterAvailability.All, 450L),
            new Variable("Exported apparent energy", 29, UPM315.RegisterAvailability.All, 450L),
            new Variable("Exported reactive lagging energy", 46, UPM315.RegisterAvailability.All, 450L),
            new Variable("Exported reactive leading energy", 47, UPM315.RegisterAvailability.All, 450L)
        };

        /// <summary>
        /// Every row uses ReadHoldingRegister, and the sixth argument is true throughout. In
        /// Measured Values each row is 4 wide and the addresses step by 4 (VSYS 0, V1N 4, V2N 8).
        /// No row lists 168 to 175, between A3THD at 164 and +varhC at 176. The second argument is
        /// true on current, power-factor, COS, power and demand rows, and false on the voltage, PH
        /// ORDER, energy, frequency, THD and A(neutral) rows. Device rows are packed by width from
        /// 57344: SN, 5 wide, is followed by FW(ver.) at 57349, which is 7 wide and is followed by
        /// INSTRUMENT TYPE at 57356. NO. OF DIGITAL OUTPUTS (57359) reappears in MBSetupRegisters.
        /// </summary>
        public static readonly ModbusRegister[] MBRegisters =
        {
            #region Measured Values

            // Single precision        
            new ModbusRegister("VSYS", false, 4,0,Message.FunctionCode.ReadHoldingRegister, true,"V"),
            new ModbusRegister("V1N", false, 4,4,Message.FunctionCode.ReadHoldingRegister, true,"V"),
            new ModbusRegister("V2N", false, 4,8,Message.FunctionCode.ReadHoldingRegister, true,"V"),        
            new ModbusRegister("V3N", false, 4, 12,Message.FunctionCode.ReadHoldingRegister, true,"V"),        
            new ModbusRegister("V12", false, 4, 16,Message.FunctionCode.ReadHoldingRegister, true,"V"),        
            new ModbusRegister("V23", false, 4, 20,Message.FunctionCode.ReadHoldingRegister, true,"V"),        
            new ModbusRegister("V31", false, 4, 24,Message.FunctionCode.ReadHoldingRegister, true,"V"),            
            new ModbusRegister("ASYS", true, 4, 28,Message.FunctionCode.ReadHoldingRegister, true,"A"),
            new ModbusRegister("A1", true, 4, 32,Message.FunctionCode.ReadHoldingRegister, true,"A"),
            new ModbusRegister("A2", true, 4, 36,Message.FunctionCode.ReadHoldingRegister, true,"A"),        
            new ModbusRegister("A3", true, 4, 40,Message.FunctionCode.ReadHoldingRegister, true,"A"),        
            new ModbusRegister("PFSYS", true, 4, 44,Message.FunctionCode.ReadHoldingRegister, true,"-"),        
            new ModbusRegister("PF1", true, 4, 48,Message.FunctionCode.ReadHoldingRegister, true,"-"),        
            new ModbusRegister("PF2", true, 4, 52,Message.FunctionCode.ReadHoldingRegister, true,"-"),        
            new ModbusRegister("PF3", true, 4, 56,Message.FunctionCode.ReadHoldingRegister, true,"-"),            
            new ModbusRegister("PH ORDER", false, 4, 60,Message.FunctionCode.ReadHoldingRegister, true,""),        
            new ModbusRegister("PH1 COS", true, 4, 64,Message.FunctionCode.ReadHoldingRegister, true,"-"),        
            new ModbusRegister("PH2 COS", true, 4, 68,Message.FunctionCode.ReadHoldingRegister, true,"-"),        
            new ModbusRegister("PH3 COS", true, 4, 72,Message.FunctionCode.ReadHoldingRegister, true,"-"),            
            new ModbusRegister("VASYS", true, 4, 76,Message.FunctionCode.ReadHoldingRegister, true,"VA"),
            new ModbusRegister("VA1", true, 4, 80,Message.FunctionCode.ReadHoldingRegister, true,"VA"),
            new ModbusRegister("VA2", true, 4,84,Message.FunctionCode.ReadHoldingRegister, true,"VA"),        
            new ModbusRegister("VA3", true, 4, 88,Message.FunctionCode.ReadHoldingRegister, true,"VA"),                    
            new ModbusRegister("WSYS", true, 4, 92,Message.FunctionCode.ReadHoldingRegister, true,"W"),
            new ModbusRegister("W1", true, 4, 96,Message.FunctionCode.ReadHoldingRegister, true,"W"),
            new ModbusRegister("W2", true, 4,100,Message.FunctionCode.ReadHoldingRegister, true,"W"),        
            new ModbusRegister("W3", true, 4, 104,Message.FunctionCode.ReadHoldingRegister, true,"W"),        
            new ModbusRegister("varSYS", true, 4, 108,Message.FunctionCode.ReadHoldingRegister, true,"var"),
            new ModbusRegister("var1", true, 4, 112,Message.FunctionCode.ReadHoldingRegister, true,"var"),
            new ModbusRegister("var2", true, 4, 116,Message.FunctionCode.ReadHoldingRegister, true,"var"),        
            new ModbusRegister("var3", true, 4, 120,Message.FunctionCode.ReadHoldingRegister, true,"var"),        
            new ModbusRegister("+Wh", false, 4, 124,Message.FunctionCode.ReadHoldingRegister, true,"Wh"),        
            new ModbusRegister("+varhl", false, 4, 128,Message.FunctionCode.ReadHoldingRegister, true,"varh"),        
            new ModbusRegister("-Wh", false, 4, 132,Message.FunctionCode.ReadHoldingRegister, true,"Wh"),        
            new ModbusRegister("-varhl", false, 4, 136,Message.FunctionCode.ReadHoldingRegister, true,"varh"),        
            new ModbusRegister("F", false, 4, 140,Message.FunctionCode.ReadHoldingRegister, true,"Hz"),        
            new ModbusRegister("V1THD", false, 4, 144,Message.FunctionCode.ReadHoldingRegister, true,"%"),
            new ModbusRegister("V2THD", false, 4, 148,Message.FunctionCode.ReadHoldingRegister, true,"%"),
            new ModbusRegister("V3THD", false, 4, 152,Message.FunctionCode.ReadHoldingRegister, true,"%"),      
            new ModbusRegister("A1THD", false, 4, 156,Message.FunctionCode.ReadHoldingRegister, true,"%"),        
            new ModbusRegister("A2THD", false, 4, 160,Message.FunctionCode.ReadHoldingRegister, true,"%"),        
            new ModbusRegister("A3THD", false, 4, 164,Message.FunctionCode.ReadHoldingRegister, true,"%"),       
            new ModbusRegister("+varhC", false, 4, 176,Message.FunctionCode.ReadHoldingRegister, true,"varh"),        
            new ModbusRegister("-varhC", false, 4, 180,Message.FunctionCode.ReadHoldingRegister, true,"varh"),        
            new ModbusRegister("+VAh", false, 4, 184,Message.FunctionCode.ReadHoldingRegister, true,"VAh"),        
            new ModbusRegister("-VAh", false, 4, 188,Message.FunctionCode.ReadHoldingRegister, true,"VAh"),        
            new ModbusRegister("A(neutral)", false, 4, 192,Message.FunctionCode.ReadHoldingRegister, true,"A"),        
            new ModbusRegister("ASYS(DMD)", true, 4, 196,Message.FunctionCode.ReadHoldingRegister, true,"A"),
            new ModbusRegister("WSYS(DMD)", true, 4, 200,Message.FunctionCode.ReadHoldingRegister, true,"W"),        
            new ModbusRegister("VASYS(DMD)", true, 4, 204,Message.FunctionCode.ReadHoldingRegister, true,"VA"),        
            new ModbusRegister("A1MAX(DMD)", true, 4, 208,Message.FunctionCode.ReadHoldingRegister, true,"A"),
            new ModbusRegister("A2MAX(DMD)", true, 4, 212,Message.FunctionCode.ReadHoldingRegister, true,"A"),
            new ModbusRegister("A3MAX(DMD)", true, 4, 216,Message.FunctionCode.ReadHoldingRegister, true,"A"),        
            new ModbusRegister("ASYSMAX(DMD)", true, 4, 220,Message.FunctionCode.ReadHoldingRegister, true,"A"),        
            new ModbusRegister("WSYSMAX(DMD)", true, 4, 224,Message.FunctionCode.ReadHoldingRegister, true,"W"),        
            new ModbusRegister("VASYSMAX(DMD)", true, 4, 228,Message.FunctionCode.ReadHoldingRegister, true,"VA"),                    
            #endregion
            #region Device
            new ModbusRegister("SN", false, 5, 57344,Message.FunctionCode.ReadHoldingRegister, true,""),
            new ModbusRegister("FW(ver.)", false, 7, 57349,Message.FunctionCode.ReadHoldingRegister, true,""),
            new ModbusRegister("INSTRUMENT TYPE", false, 1, 57356,Message.FunctionCode.ReadHoldingRegister, true,""),
            new ModbusRegister("MEMORY", false, 1, 57357,Message.FunctionCode.ReadHoldingRegister, true,""),
            new ModbusRegister("NO. OF DIGITAL OUTPUTS", false, 1, 57359, Message.FunctionCode.ReadHoldingRegister, true,""),
            new ModbusRegister("NO. OF HARMONICS", false, 1, 57365, Message.FunctionCode.ReadHoldingRegister, true,"")
            #endregion
        };

        /// <summary>
        /// The last argument names a tab: tabSetupGeneral, tabSetupMinAvgMaxRecording or
        /// tabSetupOutput. The two reset rows at the end omit it and use a shorter constructor
        /// form. Each row passes false as its second argument and uses ReadHoldingRegister. The
        /// sixth argument is false only for LOGICAL NUMBER, the COM1 and COM2 settings and the
        /// first VOID row. Each digital output takes an 8-address block: output 3 spans
        /// 57616–57620, DECIMAL POINT POS3 is at 57621 and MULTIPLIER3 at 57622, and output 4
        /// begins at 57624. The #endregion before the closing brace ends the Variables region, so
        /// all three tables sit inside it.
        /// </summary>
        public static readonly ModbusRegister[] MBSetupRegisters =
        {
            // General
            new ModbusRegister("LOGICAL NUMBER", false, 1, 57376,Message.FunctionCode.ReadHoldingRegister, false,"","tabSetupGeneral"),        
            new ModbusRegister("DATE", false, 3, 57377,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupGeneral"),        
            new ModbusRegister("WEEKDAY", false, 1, 57380,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupGeneral"),        
            new ModbusRegister("TIME", false, 3, 57381,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupGeneral"),        

            new ModbusRegister("BAUDRATE(COM1)", false, 1, 57384,Message.FunctionCode.ReadHoldingRegister, false,"","tabSetupGeneral"),        
            new ModbusRegister("PARITY(COM1)", false, 1, 57385,Message.FunctionCode.ReadHoldingRegister, false,"","tabSetupGeneral"),        
            new ModbusRegister("DATA BITS(COM1)", false, 1, 57386, Message.FunctionCode.ReadHoldingRegister, false,"","tabSetupGeneral"),        
            new ModbusRegister("VOID", false, 1, 168, Message.FunctionCode.ReadHoldingRegister, false,"","tabSetupGeneral"),        
            new ModbusRegister("BAUDRATE(COM2)", false, 1, 57387, Message.FunctionCode.ReadHoldingRegister, false,"","tabSetupGeneral"),        
            new ModbusRegister("PARITY(COM2)", false, 1, 57388, Message.FunctionCode.ReadHoldingRegister, false,"","tabSetupGeneral"),        
            new ModbusRegister("DATA BITS(COM2)", false, 1, 57389, Message.FunctionCode.ReadHoldingRegister, false,"","tabSetupGeneral"),        
            new ModbusRegister("VOID", false, 1, 168, Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupGeneral"),        

            new ModbusRegister("CT RATIO", false, 1, 57393,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupGeneral"),        
            new ModbusRegister("CURRENT INPUT", false, 1, 57394,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupGeneral"),        
            new ModbusRegister("PT RATIO", false, 2, 57396,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupGeneral"),        
            new ModbusRegister("WIRING MODE", false, 1, 57400,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupGeneral"),        

            new ModbusRegister("DMD INTEGRATION TIME", false, 1, 57404,Message.FunctionCode.ReadHoldingRegister, true,"min","tabSetupGeneral"),
            new ModbusRegister("BACKLIGHT ON TIME", false, 1, 57405, Message.FunctionCode.ReadHoldingRegister, true, "sec", "tabSetupGeneral"),        
            new ModbusRegister("LANGUAGE", false, 1, 57407,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupGeneral"),
        
            //Avg,Min,Max recording
            new ModbusRegister("REC VARIABLES", false, 8, 57424,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupMinAvgMaxRecording"),        
            new ModbusRegister("REC MODE", false, 1, 57432,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupMinAvgMaxRecording"),        
            new ModbusRegister("REC AVG INTEGRATION TIME", false, 1, 57433,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupMinAvgMaxRecording"),        
            new ModbusRegister("REC FIRST PERIOD START TIME", false, 2, 57434,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupMinAvgMaxRecording"),        
            new ModbusRegister("REC FIRST PERIOD STOP TIME", false, 2, 57436,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupMinAvgMaxRecording"),        
            new ModbusRegister("REC SECOND PERIOD START TIME", false, 2, 57438,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupMinAvgMaxRecording"),        
            new ModbusRegister("REC SECOND PERIOD STOP TIME", false, 2, 57440,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupMinAvgMaxRecording"),        

            //Digital outputs
            new ModbusRegister("NO. OF DIGITAL OUTPUTS", false, 1, 57359,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupOutput"),        

            new ModbusRegister("DIGITAL OUTPUT1", false, 5, 57600,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupOutput"),        
            new ModbusRegister("DECIMAL POINT POS1", false, 1, 57605,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupOutput"),        
            new ModbusRegister("MULTIPLIER1", false, 1, 57606,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupOutput"),        

            new ModbusRegister("DIGITAL OUTPUT2", false, 5, 57608,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupOutput"),        
            new ModbusRegister("DECIMAL POINT POS2", false, 1, 57613,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupOutput"),        
            new ModbusRegister("MULTIPLIER2", false, 1, 57614,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupOutput"),        

            new ModbusRegister("DIGITAL OUTPUT3", false, 5, 57616,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupOutput"),
            new ModbusRegister("DECIMAL POINT POS3", false, 1, 57621, Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupOutput"),        
            new ModbusRegister("MULTIPLIER3", false, 1, 57622,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupOutput"),        

            new ModbusRegister("DIGITAL OUTPUT4", false, 5, 57624,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupOutput"),        
            new ModbusRegister("DECIMAL POINT POS4", false, 1, 57629,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupOutput"),        
            new ModbusRegister("MULTIPLIER4", false, 1, 57630,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupOutput"),        

            new ModbusRegister("DIGITAL OUTPUT5", false, 5, 57632,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupOutput"),        
            new ModbusRegister("DECIMAL POINT POS5", false, 1, 57637,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupOutput"),        
            new ModbusRegister("MULTIPLIER5", false, 1, 57638,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupOutput"),        

            new ModbusRegister("DIGITAL OUTPUT6", false, 5, 57640,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupOutput"),        
            new ModbusRegister("DECIMAL POINT POS6", false, 1, 57645,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupOutput"),        
            new ModbusRegister("MULTIPLIER6", false, 1, 57646,Message.FunctionCode.ReadHoldingRegister, true,"","tabSetupOutput"),

            new ModbusRegister("ENERGY COUNTER RESET", false, 1, 57504, Message.FunctionCode.ReadHoldingRegister, true,""),
            new ModbusRegister("MAX DMD VALUES RESET", false, 1, 57505, Message.FunctionCode.ReadHoldingRegister, true,"")
        #endregion
        };

    }
}
