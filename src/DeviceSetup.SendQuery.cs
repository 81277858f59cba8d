/*
 * Sends the setup entered on the selected tab of the setup view to the device through
 * _ModbusThreadService.SetResetSetup. A first _GUIInvoke delegate checks whether tabReset is
 * selected. If it is, one call is made with a fresh ModbusRegister, a null array and Value 0, and
 * nothing else is sent. Otherwise a second delegate reads the selected tab's Name, a switch builds
 * a byte payload from that tab's combo box Tags, and the payload goes out with the same register
 * and Value 0.
 */
using System.Windows;
using System.Windows.Controls;
using WintoolNET209.Classes;

namespace WintoolNET209
{
    public partial class DeviceSetup : UserControl, IUserControlInvoke
    {
        public void WGCASendQuery()
        {
            bool sendQuery = true;

            // register keeps its default field values for both sends, since nothing here sets its
            // fields.
            ModbusRegister register = new ModbusRegister();
            byte[] Data = null;
            int Value = 0;

            object setup = new object();

            bool ActiveComPort = false;

            lock (setup)
            {
                if (sendQuery)
                {
            _GUIInvoke(() =>
            {
                // When the Reset tab is selected, the tab-based send is skipped.
                if (tabControlSetup.SelectedItem as TabItem == tabReset)
                {
                    // sendQuery is a captured local, so the test after the delegate sees this
                    // write once _GUIInvoke has run it.
                    sendQuery = false;
                }
            });

                    // On the Reset tab, a null Data array with Value 0 is sent instead.
                    if (!sendQuery)
                    {
                        _ModbusThreadService.SetResetSetup(register, Data, Value);
                    }
                }//if sendQuery

                if (sendQuery)
                {
                    // Fallback used when the selected tab cannot be read. For example,
                    // SelectedIndex -1 makes the Items lookup throw, and the general-tab payload
                    // is then built.
                    string TabName = "tabSetupGeneral";

            _GUIInvoke(() =>
            {
                try
                {
                    TabName = ((TabItem)tabControlSetup.Items[tabControlSetup.SelectedIndex]).Name.ToString();
                }
                catch
                {
                    TabName = "tabSetupGeneral";
                }
            });
                    switch (TabName)
                    {
                        case "tabResetGeneral":

                            // Seven bytes in the layout that GetResetSetup reads back: [0] energy
                            // counter, [1] max/DMD recording, [4] maximum resets, [5] minimum
                            // resets and [6] demand resets. Bytes [2] and [3] stay 0.
                            Data = new byte[7];
                            Data[0] = (byte)((ComboBoxItem)cbEnergyCounterReset.SelectedItem).Tag;
                            Data[1] = (byte)((ComboBoxItem)cbRecordingMaxDMDValuesReset.SelectedItem).Tag;
                            try
                            {
                                // Any exception here, such as no selected item, writes 0 for this
                                // byte; the same pattern covers Data[5] and Data[6] below.
                                Data[4] = (byte)((ComboBoxItem)cbMaxReset.SelectedItem).Tag;
                            }
                            catch
                            {
                                Data[4] = 0;
                            }

                            _GUIInvoke(() =>
                                {
                                    // Adds 0x04 to the maximum-reset byte, the bit GetResetSetup
                                    // tests to show the power-factor option; with None selected
                                    // the byte becomes 0x04. Only this checkbox read goes through
                                    // _GUIInvoke, while the combo reads around it do not.
                                    if (chbResetAveragePowerFactorRegister.IsChecked == true)
                                    {
                                        Data[4] += 0x04; //0x0800
                                    }
                                });

                            try
                            {
                                Data[5] = (byte)((ComboBoxItem)cbMinReset.SelectedItem).Tag;
                            }
                            catch
                            {
                                Data[5] = 0;
                            }

                            try
                            {
                                Data[6] = (byte)((ComboBoxItem)cbDMDReset.SelectedItem).Tag;
                            }
                            catch
                            {
                                Data[6] = 0;
                            }
                            break;
                        case "tabReset":
                        case "tabSetupGeneral":
                        case "tabResetSetup":
                            // Each later check replaces Data, so the last check that applies
                            // decides the payload. With AnalogOutputAvailable it is two bytes
                            // (output Tag, variable Tag). Otherwise, with
                            // AuxilaryAnalogInputAvailable, it is one byte from cbAnalogOutput;
                            // failing both, it is the demand-mode Tag.
                            Data = new byte[1];
                            Data[0] = (byte)((ComboBoxItem)cbDemandCalculationMode.SelectedItem).Tag;

                            if (CurrentDevice.AuxilaryAnalogInputAvailable)
                            {
                                Data = new byte[1];
                                Data[0] = (byte)((ComboBoxItem)cbAnalogOutput.SelectedItem).Tag;
                            }

                            if (CurrentDevice.AnalogOutputAvailable)
                            {
                                Data = new byte[2];
                                Data[0] = (byte)((ComboBoxItem)cbAnalogOutput.SelectedItem).Tag;
                                Data[1] = (byte)((ComboBoxItem)cbAnalogOutputVariable.SelectedItem).Tag;
                            }
                            break;
                        case "tabTimeOfUse":
                            // Data[0] packs the output choice and the impulse constant; Data[1]
                            // takes the schedule Tag.
                            Data = new byte[2];

                            if (CurrentDevice.options.AnalogPulseOutputAvailable)
        {
                                _GUIInvoke(() =>
                                {
                                    // A negative SelectedIndex would leave SelectedItem null for
                                    // the casts below, so both lists are forced to their first
                                    // entry.
                                    if (cbDigitalOutput.SelectedIndex < 0)
                                    {
                                        cbDigitalOutput.SelectedIndex = 0;
                                    }

                                    if (cbImpulseConstant.SelectedIndex < 0)
                                    {
                                        cbImpulseConstant.SelectedIndex = 0;
                                    }
                                });

                                // Energy output modes go in the upper four bits. For an enum,
                                // GetHashCode gives its numeric value, so a mode whose value is 2
                                // yields 0x20.
                                switch ((OutputMode)((ComboBoxItem)cbDigitalOutput.SelectedItem).Tag)
            {
                                    case OutputMode.None:
                                        Data[0] = 0x0;
                                        Data[1] = 0x0;
                                        break;
                                    case OutputMode.ActiveEnergyImport:
                                        Data[0] = (byte)(OutputMode.ActiveEnergyImport.GetHashCode() << 4);
                                        break;
                                    case OutputMode.ActiveEnergyExport:
                                        Data[0] = (byte)(OutputMode.ActiveEnergyExport.GetHashCode() << 4);
                                        break;
                                    case OutputMode.ApparentEnergyImport:
                                        Data[0] = (byte)(OutputMode.ApparentEnergyImport.GetHashCode() << 4);
                                        break;
                                    case OutputMode.ApparentEnergyExport:
                                        Data[0] = (byte)(OutputMode.ApparentEnergyExport.GetHashCode() << 4);
                                        break;
                                    case OutputMode.ReactiveEnergyImport:
                                        Data[0] = (byte)(OutputMode.ReactiveEnergyImport.GetHashCode() << 4);
                                        break;
                                    case OutputMode.ReactiveEnergyExport:
                                        Data[0] = (byte)(OutputMode.ReactiveEnergyExport.GetHashCode() << 4);
                                        break;
                                    case OutputMode.TimeOfUse:
                                        // TimeOfUse writes a tariff code from 2 to 6 in the low
                                        // bits instead of a shifted mode; a tariff not listed
                                        // leaves Data[0] at 0.
                                        switch ((TimeOfUseOutputTariff)((ComboBoxItem)cbTimeOfUseTariff.SelectedItem).Tag)
                                        {
                                            case TimeOfUseOutputTariff.Tariff1:
                                                Data[0] = 0x2;
                                                break;
                                            case TimeOfUseOutputTariff.Tariff2:
                                                Data[0] = 0x3;
                                                break;
                                            case TimeOfUseOutputTariff.Tariff3:
                                                Data[0] = 0x4;
                                                break;
                                            case TimeOfUseOutputTariff.Tariff4:
                                                Data[0] = 0x5;
                                                break;
                                            case TimeOfUseOutputTariff.Holiday:
                                                Data[0] = 0x6;
                                                break;
                                        }
                                        break;
                                }
                                // The impulse-constant Tag is added to whatever the switch
                                // produced; for example, a mode of value 2 (0x20) with Tag 3 gives
                                // 0x23.
                                Data[0] += (byte)((ComboBoxItem)cbImpulseConstant.SelectedItem).Tag.GetHashCode();
                            }
                            else
                            {
                                // Without the pulse option the byte is only on or off: 0 for None
                                // and 255 for any other mode. No impulse constant is added.
                                Data[0] = (byte)((OutputMode)((ComboBoxItem)cbDigitalOutput.SelectedItem).Tag == OutputMode.None ? 0 : 255);
        }

                            try
        {
                                Data[1] = (byte)((ComboBoxItem)cbTimeOfUseSchedule.SelectedItem).Tag;
                            }
                            catch
                            {
                                Data[1] = 0;
                            }
                            break;
                    }
                    // Every tab's payload is sent with Value 0; a tab name matching no case leaves
                    // Data null.
                    _ModbusThreadService.SetResetSetup(register, Data, Value);
                }//if sendQuery
            }//lock
        }
    }
}
