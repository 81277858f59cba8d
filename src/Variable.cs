/*
 * Plain data holders: Variable pairs a name with a numeric code plus an optional availability and
 * wiring mode, all fixed at construction through private setters, while ModbusRegisterGroup names
 * a span of registers from Start to End with an optional availability.
 */
using System;
using System.Xml.Serialization;
using static WintoolNET209.DeviceTypes.UPM315;

namespace WintoolNET209
{
    public class Variable
    {
        /// <summary>
        /// Leaves AvailableInStandard and WiringMode at their type defaults, so the enum holds its
        /// zero value and WiringMode is 0.
        /// </summary>
        public Variable(String _Name, int _Code)
        {
            Name = _Name;
            Code = _Code;
        }

        /// <summary>
        /// WiringMode stays 0 with this overload.
        /// </summary>
        public Variable(String _Name, int _Code, RegisterAvailability _AvailableInStandard)
        {
            Name = _Name;
            Code = _Code;
            AvailableInStandard = _AvailableInStandard;
        }

        public Variable(String _Name, int _Code, RegisterAvailability _AvailableInStandard, long _wiringMode)
        {
            Name = _Name;
            Code = _Code;
            AvailableInStandard = _AvailableInStandard;
            WiringMode = _wiringMode;
        }

        public int Code { get; private set; }
        public String Name { get; private set; }
        public RegisterAvailability AvailableInStandard { get; private set; }
        public long WiringMode { get; private set; }
    }
	
	public class ModbusRegisterGroup
    {
        /// <summary>
        /// These are public writable fields, unlike Variable's properties, so any holder can change
        /// a group after construction.
        /// </summary>
        public String Name;
        public int Start;
        public int End;
		public RegisterAvailability RegisterAvailability;
		
        /// <summary>
        /// RegisterAvailability keeps its default zero value here.
        /// </summary>
        public ModbusRegisterGroup(String _Name, int _Start, int _End)
        {
            Name = _Name;
            Start = _Start;
            End = _End;
        }
        public ModbusRegisterGroup(String _Name, int _Start, int _End, RegisterAvailability _RegisterAvailability)
        {
            Name = _Name;
            Start = _Start;
            End = _End;
            RegisterAvailability = _RegisterAvailability;
        }
    }
}
