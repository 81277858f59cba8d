/*
 * Checks each device model's Modbus register tables, UPM315's flag helpers and one scaled signal
 * value. Each test builds a Device without its constructor through NewDevice, then either loads a
 * model's tables with SetModbusRegisters or sets fields by hand. AssertGroupsFit is the shared
 * check that a model has at least one register group and that every group's range indexes into its
 * register array.
 */
using System;
using System.Runtime.Serialization;
using WintoolNET209.Classes;
using WintoolNET209.DeviceTypes;
using Xunit;

namespace WintoolNET209.Tests
{
    public class DeviceModelTests
    {
        // Device's constructor scans MainWindow.DeviceList (a window type), so the tests take an
        // instance without running it.
        static Device NewDevice()
        {
            // GetUninitializedObject runs no constructor or field initializer, so every field
            // starts at null or zero; options is set here so the methods under test find it.
            Device dev = (Device)FormatterServices.GetUninitializedObject(typeof(Device));
            dev.options = new Options();
            return dev;
        }

        static void AssertGroupsFit(ModbusRegisterGroup[] groups, ModbusRegister[] registers)
        {
            Assert.NotEmpty(groups);
            // End is inclusive: a group may end on the last register, index registers.Length - 1,
            // but not past it; g.Name labels any failure.
            Assert.All(groups, g => { Assert.True(g.Start >= 0, g.Name); Assert.True(g.Start <= g.End && g.End < registers.Length, g.Name); });
        }

        [Theory]
        [InlineData("EnergyCounter")]
        [InlineData("UPT210")]
        [InlineData("UPM215")]
        [InlineData("UPM209")]
        [InlineData("UPM307")]
        [InlineData("UPM315")]
        [InlineData("UPM310")]
        [InlineData("UPM3100")]
        [InlineData("UPT2010")]
        [InlineData("UPT2020")]
        [InlineData("UPM304")]
        public void EveryGroupOfAModelLiesInsideItsRegisterTable(string type)
        {
            Device dev = NewDevice();
            dev.SetModbusRegisters(type);
            AssertGroupsFit(dev.ModbusRegisterGroups, dev.MBRegisters);
            // Modbus reads at most 125 registers a request, on TCP as on RTU.
            Assert.InRange(dev.MaxReadTCP, 1, 125);
        }

        [Fact]
        public void Upm209SeparateLcGroupsLieInsideTheLcTable()
        {
            // The table QueryMeasure swaps in when the meter reports separate L/C counters.
            AssertGroupsFit(UPM209.ModbusRegisterGroupsLC, UPM209.MBRegistersLC);
        }

        [Fact]
        public void Upm315OldTariffFlagSelectsTheOldTableWhichTheGroupsFit()
        {
            Device dev = NewDevice();
            // The test expects this flag value alone to make SetModbusRegisters pick
            // MBRegistersOld instead of the default UPM315 table.
            dev.Flags = 0x40000;
            dev.SetModbusRegisters("UPM315");
            Assert.Same(UPM315.MBRegistersOld, dev.MBRegisters);
            AssertGroupsFit(dev.ModbusRegisterGroups, dev.MBRegisters);
        }

        [Fact]
        public void SignalValueOfADirectInputUpm3100ScalesHarmonicCurrentByCtAndKeepsItsPtAndCt()
        {
            Device dev = NewDevice();
            dev.Type = "UPM3100";
            dev.VoltageInput = "direct";
            dev.PT_Prim = 100;
            dev.CT_Value = 500;
            dev.FSA = 5;
            dev.wiringMode = Device.WiringMode.Phase3_Wires4_CT3;

            // With CT_Value 500 the expected text is 500 / √2 ≈ 353.553, formatted "000.00" as
            // "353.55A".
            Assert.Equal((500 / Math.Sqrt(2)).ToString("000.00") + "A", dev.GetSignalValue("A1T", 100));
            // Confirms that computing the signal value leaves PT_Prim and CT_Value unchanged.
            Assert.Equal(100, dev.PT_Prim);
            Assert.Equal(500, dev.CT_Value);
        }

        [Fact]
        public void GetIndexOfANameNoLayoutHoldsIsMinusOne()
        {
            string name = "PH1 COS";
            // GetIndex takes the name by ref, and a fresh Device has no layout holding "PH1 COS",
            // so -1 is expected.
            Assert.Equal(-1, MeasurementParameter.GetIndex(ref name, NewDevice(), "Measured Values"));
        }

        [Theory]
        [InlineData(0L, 0, UPM315.TypeOfTOU.New, false)]
        [InlineData(0x30002L, 3, UPM315.TypeOfTOU.New, true)]
        [InlineData(0x50000L, 1, UPM315.TypeOfTOU.Old, false)]
        public void Upm315FlagHelpersReadTheirBits(long flags, int tou, UPM315.TypeOfTOU type, bool enhanced)
        {
            // Per row: 0x30002 should give 3 TOU, the New type and enhanced true; 0x50000 should
            // give 1 TOU and the Old type.
            Assert.Equal(tou, UPM315.GetNumberOfTOU(flags));
            Assert.Equal(type, UPM315.GetTypeOfTOU(flags));
            Assert.Equal(enhanced, UPM315.IsEnhancedAvailable(flags));
        }
    }
}
