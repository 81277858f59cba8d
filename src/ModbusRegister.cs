/*
 * Plain data holder for one Modbus register description, built only through its three
 * constructors, which all set the same seven fields from their arguments. The second also sets
 * Availability and the third TabName; none sets both, so at most one is supplied and the other
 * keeps its default.
 */
using System;
using WintoolNET209.DeviceTypes;

namespace WintoolNET209
{
    public class ModbusRegister
    {
        public String Parameter;
        public bool Sign;
        public byte SizeInWords;
        public int Address;
        public Message.FunctionCode functionCode;
        public bool ValidOnTCP;
        public String MeasureUnit;
        /// <summary>
        /// When not supplied it stays at the enum default of 0, which is All, its first member;
        /// UPM304's tables never supply it.
        /// </summary>
        public UPM315.RegisterAvailability Availability;
        /// <summary>
        /// Null unless the third constructor is used; in UPM304 every setup entry except the two
        /// reset entries sets it.
        /// </summary>
        public String TabName;

        public ModbusRegister(String _Parameter, bool _Sign, byte _SizeInWords, int _Address, Message.FunctionCode _functionCode, bool _ValidOnTCP, String _MeasureUnit)
        {
            Parameter = _Parameter;
            Sign = _Sign;
            SizeInWords = _SizeInWords;
            Address = _Address;
            functionCode = _functionCode;
            ValidOnTCP = _ValidOnTCP;
            MeasureUnit = _MeasureUnit;
        }

        public ModbusRegister(String _Parameter, bool _Sign, byte _SizeInWords, int _Address, Message.FunctionCode _functionCode, bool _ValidOnTCP, String _MeasureUnit, UPM315.RegisterAvailability _Availability)
        {
            Parameter = _Parameter;
            Sign = _Sign;
            SizeInWords = _SizeInWords;
            Address = _Address;
            functionCode = _functionCode;
            ValidOnTCP = _ValidOnTCP;
            MeasureUnit = _MeasureUnit;
            Availability = _Availability;
        }

        public ModbusRegister(String _Parameter, bool _Sign, byte _SizeInWords, int _Address, Message.FunctionCode _functionCode, bool _ValidOnTCP, String _MeasureUnit, String _TabName)
        {
            Parameter = _Parameter;
            Sign = _Sign;
            SizeInWords = _SizeInWords;
            Address = _Address;
            functionCode = _functionCode;
            ValidOnTCP = _ValidOnTCP;
            MeasureUnit = _MeasureUnit;
            TabName = _TabName;
        }
    }
}
