/*
 * Fills the reset-setup combo boxes of the device setup view, then shows the device's current
 * reset settings in them. A first delegate passed to _GUIInvoke rebuilds every list. Each item's
 * Tag holds the numeric code that the send and reset methods later cast to a byte and write. Which
 * entries appear depends on the device's version option, demand mode, model, firmware and wiring
 * mode. The device is then read through _ModbusThreadService.GetResetSetup, and a second delegate
 * turns the returned bytes into selections, so the lists must already exist when it runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WintoolNET209.Classes;

namespace WintoolNET209
{
    public partial class DeviceSetup : UserControl, IUserControlInvoke
    {
        /// <summary>
        /// Runs in three steps: rebuild the lists, read the device, select. The GetResetSetup call
        /// between the two delegates is made directly on the thread that called this method, not
        /// inside a delegate.
        /// </summary>
        public void WGCAGetResetSetup()
        {
            object setup = new object();

            // Data starts as two bytes but goes to GetResetSetup by ref, so the service can leave
            // a different array in it. The second delegate reads indices 0, 1, 4, 5 and 6, and
            // each read sits in a try whose catch selects the first entry.
            byte[] Data = new byte[2];
            // A single variable is reused for every entry; each block creates a fresh ComboBoxItem
            // before filling it, so no item object is added to two lists.
            ComboBoxItem cbItem = null;

            lock (setup)
            {
            _GUIInvoke(() =>
                {
                    // Clearing first lets the method run repeatedly without duplicating entries.
                    // In this list Tags 0–7 equal the positions, so the read-back can set
                    // SelectedIndex straight from the masked byte.
                    cbEnergyCounterReset.Items.Clear();

                    cbItem = new ComboBoxItem();
                    // SetResourceReference binds Content to a resource key rather than copying
                    // text, so the label follows the resource if the dictionary entry changes.
                    // Plain strings are used where no key is given.
                    cbItem.SetResourceReference(ContentProperty, "comboBoxItemNone");
                    cbItem.Tag = 0;
                    cbEnergyCounterReset.Items.Add(cbItem);

                    cbItem = new ComboBoxItem();
                    cbItem.SetResourceReference(ContentProperty, "comboBoxItemActiveIMP");
                    cbItem.Tag = 1;
                    cbEnergyCounterReset.Items.Add(cbItem);

                    cbItem = new ComboBoxItem();
                    cbItem.SetResourceReference(ContentProperty, "comboBoxItemActiveEXP");
                    cbItem.Tag = 2;
                    cbEnergyCounterReset.Items.Add(cbItem);

                    cbItem = new ComboBoxItem();
                    cbItem.SetResourceReference(ContentProperty, "comboBoxItemApparentIMP");
                    cbItem.Tag = 3;
                    cbEnergyCounterReset.Items.Add(cbItem);

                    cbItem = new ComboBoxItem();
                    cbItem.SetResourceReference(ContentProperty, "comboBoxItemApparentEXP");
                    cbItem.Tag = 4;
                    cbEnergyCounterReset.Items.Add(cbItem);

                    cbItem = new ComboBoxItem();
                    cbItem.SetResourceReference(ContentProperty, "comboBoxItemReactiveIMP");
                    cbItem.Tag = 5;
                    cbEnergyCounterReset.Items.Add(cbItem);

                    cbItem = new ComboBoxItem();
                    cbItem.SetResourceReference(ContentProperty, "comboBoxItemReactiveEXP");
                    cbItem.Tag = 6;
                    cbEnergyCounterReset.Items.Add(cbItem);

                    cbItem = new ComboBoxItem();
                    // Tag 7 is the All entry; the read-back maps a masked value of 7 to index 7.
                    cbItem.SetResourceReference(ContentProperty, "comboBoxItemAll");
                    cbItem.Tag = 7;
                    cbEnergyCounterReset.Items.Add(cbItem);

                    // Selecting None here leaves a defined choice in place if the device read or
                    // the second delegate fails before a selection is made.
                    cbEnergyCounterReset.SelectedIndex = 0;

                    // This list has five entries, with Tags 0–4 at indices 0–4 on every version.
                    // The read-back's firmware branch may later replace the item at index 1.
                    cbRecordingMaxDMDValuesReset.Items.Clear();

                    cbItem = new ComboBoxItem();
                    cbItem.SetResourceReference(ContentProperty, "comboBoxItemNone");
                    cbItem.Tag = 0;
                    cbRecordingMaxDMDValuesReset.Items.Add(cbItem);

                    cbItem = new ComboBoxItem();
                    // These labels are fixed strings, not resource references, so they do not
                    // follow a resource change. For two 3-phase models on firmware below 258, the
                    // label at index 1 is rewritten during the read-back.
                    cbItem.Content = "Reset All";
                    cbItem.Tag = 1;
                    cbRecordingMaxDMDValuesReset.Items.Add(cbItem);

                    cbItem = new ComboBoxItem();
                    cbItem.Content = "Reset MAX DMD power";
                    cbItem.Tag = 2;
                    cbRecordingMaxDMDValuesReset.Items.Add(cbItem);

                    cbItem = new ComboBoxItem();
                    cbItem.Content = "Reset MAX DMD current";
                    cbItem.Tag = 3;
                    cbRecordingMaxDMDValuesReset.Items.Add(cbItem);

                    cbItem = new ComboBoxItem();
                    cbItem.Content = "Reset MIN/MAX values";
                    cbItem.Tag = 4;
                    cbRecordingMaxDMDValuesReset.Items.Add(cbItem);

                    // Tags here are codes, not positions. Entries 3–15 and 18–19 exist only on the
                    // Enhanced version, so on other versions the list holds Tags 0, 1, 2, 16, 17,
                    // 20, 21 and 22 at indices 0–7. That is why the read-back selects this list by
                    // Tag.
                    cbMaxReset.Items.Clear();

                    cbItem = new ComboBoxItem();
                    cbItem.SetResourceReference(ContentProperty, "comboBoxItemNone");
                    cbItem.Tag = 0;
                    cbMaxReset.Items.Add(cbItem);

                    cbItem = new ComboBoxItem();
                    cbItem.Content = "V";
                    cbItem.Tag = 1;
                    cbMaxReset.Items.Add(cbItem);

                    cbItem = new ComboBoxItem();
                    cbItem.Content = "A";
                    cbItem.Tag = 2;
                    cbMaxReset.Items.Add(cbItem);

                    // Enhanced adds twelve entries with Tags 3–14, contiguous with V and A.
                    if (CurrentDevice.options.version == Options.Version.Enhanced)
                    {
                        cbItem = new ComboBoxItem();
                        cbItem.Content = "P+";
                        cbItem.Tag = 3;
                        cbMaxReset.Items.Add(cbItem);

                        cbItem = new ComboBoxItem();
                        cbItem.Content = "P-";
                        cbItem.Tag = 4;
                        cbMaxReset.Items.Add(cbItem);

                        cbItem = new ComboBoxItem();
                        cbItem.Content = "S+";
                        cbItem.Tag = 5;
                        cbMaxReset.Items.Add(cbItem);

                        cbItem = new ComboBoxItem();
                        cbItem.Content = "S-";
                        cbItem.Tag = 6;
                        cbMaxReset.Items.Add(cbItem);

                        cbItem = new ComboBoxItem();
                        cbItem.Content = "Q+";
                        cbItem.Tag = 7;
                        cbMaxReset.Items.Add(cbItem);

                        cbItem = new ComboBoxItem();
                        cbItem.Content = "Q-";
                        cbItem.Tag = 8;
                        cbMaxReset.Items.Add(cbItem);

                        cbItem = new ComboBoxItem();
                        cbItem.Content = "PF+";
                        cbItem.Tag = 9;
                        cbMaxReset.Items.Add(cbItem);

                        cbItem = new ComboBoxItem();
                        cbItem.Content = "PF-";
                        cbItem.Tag = 10;
                        cbMaxReset.Items.Add(cbItem);

                        cbItem = new ComboBoxItem();
                        cbItem.Content = "TAN+";
                        cbItem.Tag = 11;
                        cbMaxReset.Items.Add(cbItem);

                        cbItem = new ComboBoxItem();
                        cbItem.Content = "TAN-";
                        cbItem.Tag = 12;
                        cbMaxReset.Items.Add(cbItem);

                        cbItem = new ComboBoxItem();
                        cbItem.Content = "THDV";
                        cbItem.Tag = 13;
                        cbMaxReset.Items.Add(cbItem);

                        cbItem = new ComboBoxItem();
                        cbItem.Content = "THDA";
                        cbItem.Tag = 14;
                        cbMaxReset.Items.Add(cbItem);
                    }

                    // ADMD carries Tag 15 and is listed only on the Enhanced version.
                    if (CurrentDevice.options.version == Options.Version.Enhanced)
                    {
                        cbItem = new ComboBoxItem();
                        cbItem.Content = "ADMD";
                        cbItem.Tag = 15;
                        cbMaxReset.Items.Add(cbItem);
                    }
                    
                    // The PDMD entries (Tags 16, 17) and the QDMD entries (Tags 20, 21) appear on
                    // every version.
                    cbItem = new ComboBoxItem();
                    cbItem.Content = "PDMD+";
                    cbItem.Tag = 16;
                    cbMaxReset.Items.Add(cbItem);

                    cbItem = new ComboBoxItem();
                    cbItem.Content = "PDMD-";
                    cbItem.Tag = 17;
                    cbMaxReset.Items.Add(cbItem);

                    if (CurrentDevice.options.version == Options.Version.Enhanced)
                    {
                        cbItem = new ComboBoxItem();
                        cbItem.Content = "SDMD+";
                        cbItem.Tag = 18;
                        cbMaxReset.Items.Add(cbItem);

                        cbItem = new ComboBoxItem();
                        cbItem.Content = "SDMD-";
                        cbItem.Tag = 19;
                        cbMaxReset.Items.Add(cbItem);
                    }

                    cbItem = new ComboBoxItem();
                    cbItem.Content = "QDMD+";
                    cbItem.Tag = 20;
                    cbMaxReset.Items.Add(cbItem);

                    cbItem = new ComboBoxItem();
                    cbItem.Content = "QDMD-";
                    cbItem.Tag = 21;
                    cbMaxReset.Items.Add(cbItem);

                    // All uses Tag 22. The read-back treats a masked 0x0F as this entry instead of
                    // looking up Tag 15, which belongs to ADMD.
                    cbItem = new ComboBoxItem();
                    cbItem.SetResourceReference(ContentProperty, "comboBoxItemAll");
                    cbItem.Tag = 22;
                    cbMaxReset.Items.Add(cbItem);

                    cbMaxReset.SelectedIndex = 0;

                    // In the minimum list Tags 0–4 equal indices 0–4 on all versions, so the
                    // read-back sets SelectedIndex directly and maps a masked 7 to All at index 4.
                    cbMinReset.Items.Clear();

                    cbItem = new ComboBoxItem();
                    cbItem.SetResourceReference(ContentProperty, "comboBoxItemNone");
                    cbItem.Tag = 0;
                    cbMinReset.Items.Add(cbItem);

                    cbItem = new ComboBoxItem();
                    cbItem.Content = "P";
                    cbItem.Tag = 1;
                    cbMinReset.Items.Add(cbItem);

                    cbItem = new ComboBoxItem();
                    cbItem.Content = "S";
                    cbItem.Tag = 2;
                    cbMinReset.Items.Add(cbItem);

                    cbItem = new ComboBoxItem();
                    cbItem.Content = "Q";
                    cbItem.Tag = 3;
                    cbMinReset.Items.Add(cbItem);

                    cbItem = new ComboBoxItem();
                    cbItem.SetResourceReference(ContentProperty, "comboBoxItemAll");
                    cbItem.Tag = 4;
                    cbMinReset.Items.Add(cbItem);

                    cbMinReset.SelectedIndex = 0;

                    // Demand list Tags run 0–10. ADMD (1), SDMD± (4, 5) and PFDMD± (8, 9) appear
                    // only on Enhanced, so on other versions Tags 0, 2, 3, 6, 7 and 10 sit at
                    // indices 0–5, and this list is also selected by Tag.
                    cbDMDReset.Items.Clear();

                    cbItem = new ComboBoxItem();
                    cbItem.SetResourceReference(ContentProperty, "comboBoxItemNone");
                    cbItem.Tag = 0;
                    cbDMDReset.Items.Add(cbItem);

                    if (CurrentDevice.options.version == Options.Version.Enhanced)
                    {
                        cbItem = new ComboBoxItem();
                        cbItem.Content = "ADMD";
                        cbItem.Tag = 1;
                        cbDMDReset.Items.Add(cbItem);
                    }

                    cbItem = new ComboBoxItem();
                    cbItem.Content = "PDMD+";
                    cbItem.Tag = 2;
                    cbDMDReset.Items.Add(cbItem);

                    cbItem = new ComboBoxItem();
                    cbItem.Content = "PDMD-";
                    cbItem.Tag = 3;
                    cbDMDReset.Items.Add(cbItem);

                    if (CurrentDevice.options.version == Options.Version.Enhanced)
                    {
                        cbItem = new ComboBoxItem();
                        cbItem.Content = "SDMD+";
                        cbItem.Tag = 4;
                        cbDMDReset.Items.Add(cbItem);

                        cbItem = new ComboBoxItem();

                        cbItem.Content = "SDMD-";
                        cbItem.Tag = 5;
                        cbDMDReset.Items.Add(cbItem);
                    }

                    cbItem = new ComboBoxItem();
                    cbItem.Content = "QDMD+";
                    cbItem.Tag = 6;
                    cbDMDReset.Items.Add(cbItem);

                    cbItem = new ComboBoxItem();
                    cbItem.Content = "QDMD-";
                    cbItem.Tag = 7;
                    cbDMDReset.Items.Add(cbItem);

                    if (CurrentDevice.options.version == Options.Version.Enhanced)
                    {
                        cbItem = new ComboBoxItem();
                        cbItem.Content = "PFDMD+";
                        cbItem.Tag = 8;
                        cbDMDReset.Items.Add(cbItem);

                        cbItem = new ComboBoxItem();
                        cbItem.Content = "PFDMD-";
                        cbItem.Tag = 9;
                        cbDMDReset.Items.Add(cbItem);
                    }

                    cbItem = new ComboBoxItem();
                    cbItem.SetResourceReference(ContentProperty, "comboBoxItemAll");
                    cbItem.Tag = 10;
                    cbDMDReset.Items.Add(cbItem);

                    cbDMDReset.SelectedIndex = 0;

                    // The demand calculation list is rebuilt only for the four listed modes; any
                    // other mode leaves its current items. Tags keep fixed codes (Fixed 0, Slide
                    // 1, DISync 2), so in FixedDISync the DISync entry sits at index 1 with Tag 2.
                    switch (CurrentDevice.options.demandMode)
                    {
                        case Options.DemandMode.Fixed:
                            cbDemandCalculationMode.Items.Clear();

                            cbItem = new ComboBoxItem();
                            cbItem.SetResourceReference(ContentProperty, "comboBoxItemFixed");
                            cbItem.Tag = 0;
                            cbDemandCalculationMode.Items.Add(cbItem);
                            break;
                        case Options.DemandMode.FixedSlide:
                            cbDemandCalculationMode.Items.Clear();

                            cbItem = new ComboBoxItem();
                            cbItem.SetResourceReference(ContentProperty, "comboBoxItemFixed");
                            cbItem.Tag = 0;
                            cbDemandCalculationMode.Items.Add(cbItem);

                            cbItem = new ComboBoxItem();
                            cbItem.SetResourceReference(ContentProperty, "comboBoxItemSlide");
                            cbItem.Tag = 1;
                            cbDemandCalculationMode.Items.Add(cbItem);
                            break;
                        case Options.DemandMode.FixedSlideDISync:
                            cbDemandCalculationMode.Items.Clear();

                            cbItem = new ComboBoxItem();
                            cbItem.SetResourceReference(ContentProperty, "comboBoxItemFixed");
                            cbItem.Tag = 0;
                            cbDemandCalculationMode.Items.Add(cbItem);

                            cbItem = new ComboBoxItem();
                            cbItem.SetResourceReference(ContentProperty, "comboBoxItemSlide");
                            cbItem.Tag = 1;
                            cbDemandCalculationMode.Items.Add(cbItem);

                            cbItem = new ComboBoxItem();
                            cbItem.Content = "DISync";
                            cbItem.Tag = 2;
                            cbDemandCalculationMode.Items.Add(cbItem);
                            break;
                        case Options.DemandMode.FixedDISync:
                            cbDemandCalculationMode.Items.Clear();

                            cbItem = new ComboBoxItem();
                            cbItem.SetResourceReference(ContentProperty, "comboBoxItemFixed");
                            cbItem.Tag = 0;
                            cbDemandCalculationMode.Items.Add(cbItem);

                            cbItem = new ComboBoxItem();
                            cbItem.Content = "DISync";
                            cbItem.Tag = 2;
                            cbDemandCalculationMode.Items.Add(cbItem);
                            break;
                    }
                    // RecordingModeShow is called from inside this delegate, after the demand
                    // calculation list is built and before the model-specific lists.
                    _gui.RecordingModeShow();

                    // cbFSAValue is rebuilt only for this model, and firmware 220 splits the
                    // choices. Below 220 they are 500, 3000 and 25000; from 220 up they are 500,
                    // 4000 and 20000. Content shows the number and Tag holds it as an int. Other
                    // models leave the list as it was.
                    if (CurrentDevice.Model == Device.DeviceModel.Multipoint1Phase10mA2P)
                    {
                        if (CurrentDevice.fw_ver < 220) // Only for available old firmware
                        {
                            cbFSAValue.Items.Clear();
                            cbItem = new ComboBoxItem();
                            cbItem.Content = "500";
                            cbItem.Tag = 500;
                            cbFSAValue.Items.Add(cbItem);

                            cbItem = new ComboBoxItem();
                            cbItem.Content = "3000";
                            cbItem.Tag = 3000;
                            cbFSAValue.Items.Add(cbItem);

                            cbItem = new ComboBoxItem();
                            cbItem.Content = "25000";
                            cbItem.Tag = 25000;
                            cbFSAValue.Items.Add(cbItem);
                        }
                        else
                        {
                            cbFSAValue.Items.Clear();
                            cbItem = new ComboBoxItem();
                            cbItem.Content = "500";
                            cbItem.Tag = 500;
                            cbFSAValue.Items.Add(cbItem);

                            cbItem = new ComboBoxItem();
                            cbItem.Content = "4000";
                            cbItem.Tag = 4000;
                            cbFSAValue.Items.Add(cbItem);

                            cbItem = new ComboBoxItem();
                            cbItem.Content = "20000";
                            cbItem.Tag = 20000;
                            cbFSAValue.Items.Add(cbItem);
                        }
                    }

                    // cbAnalogOutput is not rebuilt here; only its selection is reset to the first
                    // entry.
                    cbAnalogOutput.SelectedIndex = 0;

                    cbAnalogOutputVariable.Items.Clear();

                    // Entries follow VariableList order, so None appears wherever the Code 0
                    // variable sits in that list. SelectedIndex 0 below picks the first listed
                    // entry, whatever it is.
                    foreach (Variable variable in CurrentDevice.VariableList)
                    {
                        // && binds tighter than ||, so a variable is listed when its Code is not
                        // 0x2F, is below 0x67 and passes ParamAvailable, or when its Code is 0.
                        // Code 0 bypasses the availability check and becomes the None entry; Code
                        // 0x67 and above is never listed.
                        if (variable.Code != 0x2F &&
                            variable.Code < 0x67 && MeasurementParameter.ParamAvailable(variable.Name, CurrentDevice) ||
                            variable.Code == 0)
                        {
                            cbItem = new ComboBoxItem();
                            if (variable.Code == 0)
                            {
                                cbItem.SetResourceReference(ContentProperty, "comboBoxItemNone");
                            }
                            else
                            {
                                cbItem.Content = variable.Name;
                                if (CurrentDevice.wiringMode == Device.WiringMode.Phase1)
                                {
                                    // In single-phase wiring, "SYS" in a name is shown as "1", so
                                    // a name "PSYS" would read "P1". Only the label changes; the
                                    // Tag keeps the variable code.
                                    cbItem.Content = cbItem.Content.ToString().Replace("SYS", "1");
                                }
                            }
                            cbItem.Tag = variable.Code;
                            cbAnalogOutputVariable.Items.Add(cbItem);
                        }
                    }
                    cbAnalogOutputVariable.SelectedIndex = 0;
                });//_GUIInvoke

           
                // The read happens after the first delegate has built the lists. Because Data is
                // passed by ref, the bytes indexed below belong to whatever array the service
                // leaves in Data.
                _ModbusThreadService.GetResetSetup(ref Data);

                _GUIInvoke(() =>
                    {
                        // Layout read below: Data[0] is the energy counter (0x11) and Data[1] the
                        // max/DMD recording (0x15). Data[4] holds the maximum resets plus the 0x04
                        // power-factor bit, Data[5] the minimum resets and Data[6] the demand
                        // resets.
                        int bitmask;

                        // 0x11 - reset of energy counter
                        bitmask = 7;
                        try
                        {

                            // Only the low three bits count. For example, Data[0] = 0x0B masks to
                            // 3 and selects the Tag 3 entry, and a masked 7 selects All at index
                            // 7.
                            if ((Data[0] & bitmask) == 7)
                            {
                                cbEnergyCounterReset.SelectedIndex = 7;
                            }
                            else
                            {
                                cbEnergyCounterReset.SelectedIndex = Data[0] & bitmask;
                            }
                        }
                        catch
                        {
                            // Any exception while selecting, including an index past the end of
                            // Data, falls back to None.
                            cbEnergyCounterReset.SelectedIndex = 0;
                        }

                        // 0x15 - reset of recording of maximum and DMD values
                        bitmask = 7;
                        try
                        {
                            // This list has only five entries, so a masked 7 maps to All at index
                            // 4; masked values 1–4 select the entry at that index directly.
                            if ((Data[1] & bitmask) == 7)
                            {
                                cbRecordingMaxDMDValuesReset.SelectedIndex = 4;
                            }
                            else
                            {
                                cbRecordingMaxDMDValuesReset.SelectedIndex = Data[1] & bitmask;
                            }

                            // Below firmware 258 the selection is made again from bits 3–5 of
                            // Data[1] (shifted right by 3), replacing the choice just made from
                            // the low bits.
                            if (CurrentDevice.fw_ver < 258)
                            {
                                // For these two 3-phase models, a shifted value of 3 rather than 7
                                // selects index 4. For example, Data[1] = 0x18 shifts to 3 and
                                // selects index 4, while 0x10 shifts to 2 and selects index 2.
                                if (CurrentDevice.Model == Device.DeviceModel.Multipoint3Phase3P ||
                                    CurrentDevice.Model == Device.DeviceModel.Multipoint3Phase4P)
                                {
                                    try
                                    {
                                        // RemoveAt followed by Insert at position 1 swaps the
                                        // label text in place, keeping Tag 1 and the positions of
                                        // all other entries.
                                        cbRecordingMaxDMDValuesReset.Items.RemoveAt(1);
                                        Message = recordingMaxDMDValuesReset("Reset All");

                                        cbItem = new ComboBoxItem();
                                        cbItem.Content = Message;
                                        cbItem.Tag = 1;
                                        cbRecordingMaxDMDValuesReset.Items.Insert(1, cbItem);

                                        if (((Data[1] >> 3) & bitmask) == 3)
                                        {
                                            cbRecordingMaxDMDValuesReset.SelectedIndex = 4;
                                        }
                                        else
                                        {
                                            cbRecordingMaxDMDValuesReset.SelectedIndex = (Data[1] >> 3) & bitmask;
                                        }
                                    }
                                    catch
                                    {
                                        cbRecordingMaxDMDValuesReset.SelectedIndex = 0;
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        // Other models keep 7 as the code for index 4; for
                                        // example, Data[1] = 0x38 shifts to 7 and selects index 4.
                                        if (((Data[1] >> 3) & bitmask) == 7)
                                        {
                                            cbRecordingMaxDMDValuesReset.SelectedIndex = 4;
                                        }
                                        else
                                        {
                                            cbRecordingMaxDMDValuesReset.SelectedIndex = (Data[1] >> 3) & bitmask;
                                        }
                                    }
                                    catch
                                    {
                                        cbRecordingMaxDMDValuesReset.SelectedIndex = 0;
                                    }
                                }
                            }
                        }
                        catch
                        {
                            // Catches failures of the low-bit selection and anything the firmware
                            // branch did not catch itself, again falling back to None.
                            cbRecordingMaxDMDValuesReset.SelectedIndex = 0;
                        }

                        // 0x0800/0x0900 - reset of recording of maximum and DMD values

                        // 0x0800
                        bitmask = 0x0F;
                        try
                        {
                            // None is selected first, so whatever ComboBoxSelectTag leaves
                            // unchanged stays at None.
                            cbMaxReset.SelectedIndex = 0;
                            // Four bits are used here; 0x0F selects the "All" entry (Tag 22).
                            if ((Data[4] & bitmask) == 0x0F)
                            {
                                ComboBoxSelectTag(cbMaxReset, 22);
                            }
                            else
                            {
                                // Lookup is by Tag because positions shift between versions. For
                                // example, Data[4] = 0x12 masks to 2 and selects A, while 0x10
                                // masks to 0 and stays at None.
                                ComboBoxSelectTag(cbMaxReset, Data[4] & bitmask);
                            }
                        }
                        catch
                        {
                            cbMaxReset.SelectedIndex = 0;
                        }

                        // 0x0900
                        bitmask = 7;
                        try
                        {
                            // Minimum Tags equal indices, so the masked byte is used as
                            // SelectedIndex; Data[5] = 3 selects Q.
                            if ((Data[5] & bitmask) == 7)
                            {
                                cbMinReset.SelectedIndex = 4;
                            }
                            else
                            {
                                cbMinReset.SelectedIndex = Data[5] & bitmask;
                            }
                        }
                        catch
                        {
                            cbMinReset.SelectedIndex = 0;
                        }

                        // 0x0802 - reset of average power factor register
                        bitmask = 0x04;
                        try
                        {
                            // Bit 0x04 of Data[4] overlaps the maximum-reset bits read above. For
                            // example, Data[4] = 0x05 both selects the Tag 5 entry and shows and
                            // ticks the power-factor option. When the bit is clear only the grid
                            // is collapsed, and the checkbox keeps its state.
                            if ((Data[4] & bitmask) == 0x04)
                            {
                                gridResetAveragePowerFactorRegister.Visibility = Visibility.Visible;

                                chbResetAveragePowerFactorRegister.IsChecked = true;

                                // The display helper is called after the box is ticked, so it sees
                                // IsChecked already true.
                                chbResetAveragePowerFactorRegister_Display();
                            }
                            else
                            {
                                gridResetAveragePowerFactorRegister.Visibility = Visibility.Collapsed;
                            }
                        }
                        catch
                        {
                            // On an exception the checkbox is cleared, but the grid's visibility
                            // is not touched.
                            chbResetAveragePowerFactorRegister.IsChecked = false;
                        }

                        // 0x0905 - reset of demand values
                        bitmask = 15;
                        try
                        {
                            // There is no "All" check here; the masked value is matched against
                            // the item Tags, and a value with no matching Tag selects "None".
                            cbDMDReset.SelectedIndex = 0;
                            // For example, Data[6] = 0x1A masks to 10 and selects All, and 0x02
                            // selects PDMD+.
                            ComboBoxSelectTag(cbDMDReset, Data[6] & bitmask);
                        }
                        catch
                        {
                            cbDMDReset.SelectedIndex = 0;
                        }
                    }//_GUIInvoke;
                );
            }//lock
        }
    }
}
