/*
 * Keeps a device setup form in step with the device's setup registers. Event handlers rebuild
 * dependent combo boxes and sliders when the wiring mode, demand calculation mode, analog output
 * variable or pulse coefficient changes. InterpretAnswer unpacks a register reply, big-endian,
 * either into one long Value or into a word array, depending on the register's parameter name. It
 * then writes the result into the matching controls on the UI thread, finding each control by name
 * in the visual tree. Writes go the other way: WriteRegister finds a register by parameter name in
 * CurrentDevice.MBSetupRegisters and hands its address, size and bytes to the main window.
 * CurrentDevice.wiringMode is shared state, set both here and by a WIRING MODE reply, and it
 * filters every variable list built below.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using static WintoolNET209.Classes.TreeHelper;


namespace WintoolNET209
{
    /// <summary>
    /// Logique d'interaction pour DeviceSetup.xaml
    /// </summary>
    public partial class DeviceSetup : UserControl, IUserControlInvoke
    {
        #region "Events" 
        /// <summary>
        /// Rebuilds the variable lists that depend on wiring mode and device type. It first maps
        /// the combo text to CurrentDevice.wiringMode, then picks the device's variable table and
        /// refills every recording, analog output and set point combo from it. Any exception is
        /// swallowed, so a failure part-way leaves the combos already cleared or refilled as they
        /// are.
        /// </summary>
        private void cbWiringMode_TextChanged(object sender, EventArgs e)
        {
            try
            {
                Variable[] VarList = null;
                // Text that matches none of these cases leaves CurrentDevice.wiringMode at its
                // previous value, so the lists below are filtered by the old mode.
                switch (cbWiringMode.Text)
                {
                    case "1-phase":
                        CurrentDevice.wiringMode = Device.WiringMode.Phase1;
                        break;
                    case "1-phase 3Wire/2CT":
                        CurrentDevice.wiringMode = Device.WiringMode.Phase1_Wires3_CT2;
                        break;
                    case "3-phase 2Wire/1CT":
                        CurrentDevice.wiringMode = Device.WiringMode.Phase3_Wires2_CT1;
                        break;
                    case "3-phase 1Volt/3CT":
                        CurrentDevice.wiringMode = Device.WiringMode.Phase3_Volt1_CT3;
                        break;
                    case "3-phase 3Wire/1CT":
                        CurrentDevice.wiringMode = Device.WiringMode.Phase3_Wires3_CT1;
                        break;
                    case "3-phase 3Wire/2CT":
                        CurrentDevice.wiringMode = Device.WiringMode.Phase3_Wires3_CT2;
                        break;
                    case "3-phase 3Wire/3CT":
                        CurrentDevice.wiringMode = Device.WiringMode.Phase3_Wires3_CT3;
                        break;
                    case "3-phase 4Wire/3CT":
                        CurrentDevice.wiringMode = Device.WiringMode.Phase3_Wires4_CT3;
                        break;
                }
                // Pairs of types share one table: UPM310 and UPM3060 use the UPM310 list, and
                // UPM3100 and UPM6100 use the UPM3100 list. A type not listed here leaves VarList
                // null, and nothing further is rebuilt.
                switch (CurrentDevice.Type)
                {
                    case "UPM215":
                        VarList = DeviceTypes.UPM215.VariableList;
                        break;
                    case "UPM310":
                    case "UPM3060":
                        VarList = DeviceTypes.UPM310.VariableList;
                        break;
                    case "UPM315":
                        VarList = DeviceTypes.UPM315.VariableList;
                        break;
                    case "UPM3100":
                    case "UPM6100":
                        VarList = DeviceTypes.UPM3100.VariableList;
                        break;
                    case "UPM307":
                        VarList = DeviceTypes.UPM307.VariableList;
                        break;
                    case "UPM304":
                        VarList = DeviceTypes.UPM304.VariableList;
                        break;
                    case "UPT2010":
                        VarList = DeviceTypes.UPT2010.VariableList;
                        break;
                    case "UPT2020":
                        VarList = DeviceTypes.UPT2020.VariableList;
                        break;
                    
                    // UPM209 takes a separate path: it only refills cbFSAIndex and leaves VarList
                    // null, so its recording, analog output and set point combos are not touched
                    // here.
                    case "UPM209":
                        cbFSAIndex.Items.Clear();
                        // The choice depends on the mode just set above. Single phase offers only
                        // "1", 3-wire/2CT offers "1" and "3", and every other mode offers "1" to
                        // "3". These items get no Tag, unlike most combos filled in this file.
                        switch (CurrentDevice.wiringMode)
                        {
                            case Device.WiringMode.Phase1:
                                {
                                    ComboBoxItem item1 = new ComboBoxItem();
                                    item1.Content = "1";
                                    cbFSAIndex.Items.Add(item1);
                                    break;
                                }
                            case Device.WiringMode.Phase3_Wires3_CT2:
                                {
                                    ComboBoxItem item1 = new ComboBoxItem();
                                    item1.Content = "1";
                                    cbFSAIndex.Items.Add(item1);
                                    ComboBoxItem item3 = new ComboBoxItem();
                                    item3.Content = "3";
                                    cbFSAIndex.Items.Add(item3);
                                    break;
                                }
                            default:
                                {
                                    ComboBoxItem item1 = new ComboBoxItem();
                                    item1.Content = "1";
                                    cbFSAIndex.Items.Add(item1);
                                    ComboBoxItem item2 = new ComboBoxItem();
                                    item2.Content = "2";
                                    cbFSAIndex.Items.Add(item2);
                                    ComboBoxItem item3 = new ComboBoxItem();
                                    item3.Content = "3";
                                    cbFSAIndex.Items.Add(item3);
                                    break;
                                }
                        }
                        // Selecting index 0 means the first index is always chosen after a wiring
                        // change, so an earlier choice is lost.
                        cbFSAIndex.SelectedIndex = 0;
                        break;
                }
                // The eight recording combos below are filled by the same filter, each from a
                // fresh loop over VarList.
                if (VarList != null)
                {
                    
                    // Clearing before each loop keeps the items from piling up over repeated
                    // wiring changes.
                    cbRecordingVariable1.Items.Clear();
                    foreach (Variable Var in VarList)
                    {
                        // Var.WiringMode is a bit mask of the modes the variable applies to, and
                        // ANDing it with the current mode keeps only matching variables. Names
                        // containing lowercase "energy", as well as WSYSDMD and PH ORDER, are left
                        // out. The Contains test is case-sensitive, so a name with "Energy" still
                        // passes. Each item shows the name and keeps the variable code in Tag,
                        // which ComboBoxSelectTag later matches against register values.
                        if ((Var.WiringMode & (long)(CurrentDevice.wiringMode)) != 0x0 &&
                            !Var.Name.Contains("energy") && 
                            Var.Name != "WSYSDMD" && 
                            Var.Name != "PH ORDER")
                        {
                            ComboBoxItem item = new ComboBoxItem();
                            item.Content = Var.Name;
                            item.Tag = Var.Code;
                            cbRecordingVariable1.Items.Add(item);
                        }
                    }
                    cbRecordingVariable2.Items.Clear();
                    foreach (Variable Var in VarList)
                    {
                        if ((Var.WiringMode & (long)(CurrentDevice.wiringMode)) != 0x0 &&
                            !Var.Name.Contains("energy") &&
                            Var.Name != "WSYSDMD" &&
                            Var.Name != "PH ORDER")
                        {
                            ComboBoxItem item = new ComboBoxItem();
                            item.Content = Var.Name;
                            item.Tag = Var.Code;
                            cbRecordingVariable2.Items.Add(item);
                        }
                    }
                    cbRecordingVariable3.Items.Clear();
                    foreach (Variable Var in VarList)
                    {
                        if ((Var.WiringMode & (long)(CurrentDevice.wiringMode)) != 0x0 &&
                            !Var.Name.Contains("energy") &&
                            Var.Name != "WSYSDMD" &&
                            Var.Name != "PH ORDER")
                        {
                            ComboBoxItem item = new ComboBoxItem();
                            item.Content = Var.Name;
                            item.Tag = Var.Code;
                            cbRecordingVariable3.Items.Add(item);
                        }
                    }
                    cbRecordingVariable4.Items.Clear();
                    foreach (Variable Var in VarList)
                    {
                        if ((Var.WiringMode & (long)(CurrentDevice.wiringMode)) != 0x0 &&
                            !Var.Name.Contains("energy") &&
                            Var.Name != "WSYSDMD" &&
                            Var.Name != "PH ORDER")
                        {
                            ComboBoxItem item = new ComboBoxItem();
                            item.Content = Var.Name;
                            item.Tag = Var.Code;
                            cbRecordingVariable4.Items.Add(item);
                        }
                    }
                    cbRecordingVariable5.Items.Clear();
                    foreach (Variable Var in VarList)
                    {
                        if ((Var.WiringMode & (long)(CurrentDevice.wiringMode)) != 0x0 &&
                            !Var.Name.Contains("energy") &&
                            Var.Name != "WSYSDMD" &&
                            Var.Name != "PH ORDER")
                        {
                            ComboBoxItem item = new ComboBoxItem();
                            item.Content = Var.Name;
                            item.Tag = Var.Code;
                            cbRecordingVariable5.Items.Add(item);
                        }
                    }
                    cbRecordingVariable6.Items.Clear();
                    foreach (Variable Var in VarList)
                    {
                        if ((Var.WiringMode & (long)(CurrentDevice.wiringMode)) != 0x0 &&
                            !Var.Name.Contains("energy") &&
                            Var.Name != "WSYSDMD" &&
                            Var.Name != "PH ORDER")
                        {
                            ComboBoxItem item = new ComboBoxItem();
                            item.Content = Var.Name;
                            item.Tag = Var.Code;
                            cbRecordingVariable6.Items.Add(item);
                        }
                    }
                    cbRecordingVariable7.Items.Clear();
                    foreach (Variable Var in VarList)
                    {
                        if ((Var.WiringMode & (long)(CurrentDevice.wiringMode)) != 0x0 &&
                            !Var.Name.Contains("energy") &&
                            Var.Name != "WSYSDMD" &&
                            Var.Name != "PH ORDER")
                        {
                            ComboBoxItem item = new ComboBoxItem();
                            item.Content = Var.Name;
                            item.Tag = Var.Code;
                            cbRecordingVariable7.Items.Add(item);
                        }
                    }
                    cbRecordingVariable8.Items.Clear();
                    foreach (Variable Var in VarList)
                    {
                        if ((Var.WiringMode & (long)(CurrentDevice.wiringMode)) != 0x0 &&
                            !Var.Name.Contains("energy") &&
                            Var.Name != "WSYSDMD" &&
                            Var.Name != "PH ORDER")
                        {
                            ComboBoxItem item = new ComboBoxItem();
                            item.Content = Var.Name;
                            item.Tag = Var.Code;
                            cbRecordingVariable8.Items.Add(item);
                        }
                    }
                    // The analog output, set point and external module lists share a stricter
                    // filter: register availability first, then name, code and wiring tests.
                    cbAnalogOutputVariable.Items.Clear();
                    foreach (Variable Var in VarList)
                    {
                        // A variable passes when it is available in all builds, or only in
                        // enhanced builds while the device flags report enhanced, or only in
                        // standard builds while they do not. The UPM315 availability helpers are
                        // used for every device type.
                        if (Var.AvailableInStandard == DeviceTypes.UPM315.RegisterAvailability.All ||
                            (DeviceTypes.UPM315.IsEnhancedAvailable(CurrentDevice.Flags) && Var.AvailableInStandard == DeviceTypes.UPM315.RegisterAvailability.EnhancedOnly) ||
                            (!DeviceTypes.UPM315.IsEnhancedAvailable(CurrentDevice.Flags) && Var.AvailableInStandard == DeviceTypes.UPM315.RegisterAvailability.StandardOnly))
                        {
                            // Because && binds tighter than ||, any name containing "None" passes
                            // regardless of the other tests, as long as the availability test
                            // above passed. All other variables need no "Imported" or "Exported"
                            // in the name, a code below 0x100, a name other than PH ORDER, and a
                            // matching wiring bit.
                            if ((!Var.Name.Contains("Imported") && !Var.Name.Contains("Exported")) &&
                                Var.Code < 0x100 &&
                                Var.Name != "PH ORDER" &&
                                (Var.WiringMode & (long)(CurrentDevice.wiringMode)) != 0x0 ||
                                Var.Name.Contains("None"))
                            {
                                ComboBoxItem item = new ComboBoxItem();
                                item.Content = Var.Name;
                                item.Tag = Var.Code;
                                cbAnalogOutputVariable.Items.Add(item);
                            }
                        }
                    }
                    // The same rule as the analog output list, except that PH ORDER is not
                    // excluded here.
                    cbSetPointVariable.Items.Clear();
                    foreach (Variable Var in VarList)
                    {
                        if (Var.AvailableInStandard == DeviceTypes.UPM315.RegisterAvailability.All ||
                            (DeviceTypes.UPM315.IsEnhancedAvailable(CurrentDevice.Flags) && Var.AvailableInStandard == DeviceTypes.UPM315.RegisterAvailability.EnhancedOnly) ||
                            (!DeviceTypes.UPM315.IsEnhancedAvailable(CurrentDevice.Flags) && Var.AvailableInStandard == DeviceTypes.UPM315.RegisterAvailability.StandardOnly))
                        {
                            // As above, the "None" entry bypasses the code and wiring tests
                            // through operator precedence.
                            if ((!Var.Name.Contains("Imported") && !Var.Name.Contains("Exported")) &&
                                Var.Code < 0x100 &&
                                 (Var.WiringMode & (long)(CurrentDevice.wiringMode)) != 0x0 ||
                                 Var.Name.Contains("None"))
                            {
                                ComboBoxItem item = new ComboBoxItem();
                                item.Content = Var.Name;
                                item.Tag = Var.Code;
                                cbSetPointVariable.Items.Add(item);
                            }
                        }
                    }
                    // The external module list exists only for the two types that share the
                    // UPM3100 table, and it always reads that table whatever VarList holds.
                    if (CurrentDevice.Type == "UPM3100" || CurrentDevice.Type == "UPM6100")
                    {
                        cbExternalModuleVariable.Items.Clear();
                        // Same availability and name filter as the set point list.
                        foreach (Variable Var in DeviceTypes.UPM3100.VariableList)
                        {
                            if (Var.AvailableInStandard == DeviceTypes.UPM315.RegisterAvailability.All ||
                                (DeviceTypes.UPM315.IsEnhancedAvailable(CurrentDevice.Flags) && Var.AvailableInStandard == DeviceTypes.UPM315.RegisterAvailability.EnhancedOnly) ||
                                (!DeviceTypes.UPM315.IsEnhancedAvailable(CurrentDevice.Flags) && Var.AvailableInStandard == DeviceTypes.UPM315.RegisterAvailability.StandardOnly))
                            {
                                if ((!Var.Name.Contains("Imported") && !Var.Name.Contains("Exported")) &&
                                    Var.Code < 0x100 &&
                                    (Var.WiringMode & (long)(CurrentDevice.wiringMode)) != 0x0 ||
                                    Var.Name.Contains("None"))
                                {
                                    ComboBoxItem item = new ComboBoxItem();
                                    item.Content = Var.Name;
                                    item.Tag = Var.Code;
                                    cbExternalModuleVariable.Items.Add(item);
                                }
                            }
                        }
                    }
                }
            }
            catch { /* What to do if device don't support this variable: do nothing */ }
        }
        /// <summary>
        /// Refills the integration time combo to suit the chosen demand calculation mode, then
        /// selects its first entry. The mode comes from the Tag of the selected item, parsed as an
        /// int.
        /// </summary>
        private void cbDemandCalculationMode_TextChanged(object sender, EventArgs e)
        {
            ComboBox CB = (ComboBox)sender;
            // The name check and the Items.Count guard skip the work when the combo is another one
            // wired to this handler, or when it is still empty.
            if (CB.Name == "cbDemandCalculationMode" && CB.Items.Count > 0)
            {
                // The Tag is read through ToString and int.Parse, so it may be stored either as a
                // number or as numeric text.
                switch (int.Parse((CB.SelectedItem as ComboBoxItem).Tag.ToString()))
                {
                    // Tags 0 and 2 allow 5, 10, 15, 30, 45 and 60 minutes; each item's Tag holds
                    // the minute count that is later matched against the device value.
                    case 0: // Block
                    case 2: // Forced Synch Block
                        {
                            cbDemandIntegrationTime.Items.Clear();
                            ComboBoxItem item = new ComboBoxItem();
                            item.Content = "5 min";
                            item.Tag = 5;
                            cbDemandIntegrationTime.Items.Add(item);
                            item = new ComboBoxItem();
                            item.Content = "10 min";
                            item.Tag = 10;
                            cbDemandIntegrationTime.Items.Add(item);
                            item = new ComboBoxItem();
                            item.Content = "15 min";
                            item.Tag = 15;
                            cbDemandIntegrationTime.Items.Add(item);
                            item = new ComboBoxItem();
                            item.Content = "30 min";
                            item.Tag = 30;
                            cbDemandIntegrationTime.Items.Add(item);
                            item = new ComboBoxItem();
                            item.Content = "45 min";
                            item.Tag = 45;
                            cbDemandIntegrationTime.Items.Add(item);
                            item = new ComboBoxItem();
                            item.Content = "60 min";
                            item.Tag = 60;
                            cbDemandIntegrationTime.Items.Add(item);
                            cbDemandIntegrationTime.SelectedIndex = 0;
                            break;
                        }
                    // Tag 1 offers only the four shortest times, 5 to 30 minutes.
                    case 1: // Sliding
                        {
                            cbDemandIntegrationTime.Items.Clear();
                            ComboBoxItem item = new ComboBoxItem();
                            item.Content = "5 min";
                            item.Tag = 5;
                            cbDemandIntegrationTime.Items.Add(item);
                            item = new ComboBoxItem();
                            item.Content = "10 min";
                            item.Tag = 10;
                            cbDemandIntegrationTime.Items.Add(item);
                            item = new ComboBoxItem();
                            item.Content = "15 min";
                            item.Tag = 15;
                            cbDemandIntegrationTime.Items.Add(item);
                            item = new ComboBoxItem();
                            item.Content = "30 min";
                            item.Tag = 30;
                            cbDemandIntegrationTime.Items.Add(item);
                            cbDemandIntegrationTime.SelectedIndex = 0;
                            break;
                        }
                    // Any other tag leaves a single "EXT" entry whose Tag is 61, one above the
                    // largest minute value.
                    default: // EXT
                        {
                            cbDemandIntegrationTime.Items.Clear();
                            ComboBoxItem item = new ComboBoxItem();
                            item.Content = "EXT";
                            item.Tag = 61;
                            cbDemandIntegrationTime.Items.Add(item);
                            cbDemandIntegrationTime.SelectedIndex = 0;
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// Shows the signal value that matches the typed coefficient while threshold programming is
        /// chosen; otherwise it hides that value label.
        /// </summary>
        private void txtDigitalOutputPulseCoefficient_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Both tests read the same radio button, and together they require IsChecked to be
            // exactly true, not false or null.
            if (rbDigitalOutputThresholdProgramming.IsChecked == true && (bool)rbDigitalOutputThresholdProgramming.IsChecked)
            {
                try
                {
                    // The percent sign is swapped for a null character rather than removed; the
                    // result is then split at the first '.'.
                    string CoefficientString = ((TextBox)txtDigitalOutputPulseCoefficient).Text.Replace('%', '\0');
                    // The whole part is the text before the first '.'. With no '.', IndexOf gives
                    // -1 and Substring throws, the catch swallows it, and the label keeps its old
                    // content.
                    double Coefficient = double.Parse(CoefficientString.Substring(0, CoefficientString.IndexOf('.')));
                    CoefficientString = CoefficientString.Substring(CoefficientString.IndexOf('.') + 1);
                    // The digits after the point are scaled by ten to their count. For "12.05", 12
                    // is added to 5 / 10^2 = 0.05, giving 12.05.
                    Coefficient += double.Parse(CoefficientString) / Math.Pow(10, CoefficientString.Length);
                    // CurrentDevice.GetSignalValue turns the variable name and coefficient into
                    // the label text.
                    lblDigitalOutputSignalValue.Content = CurrentDevice.GetSignalValue(cbDigitalOutputVariable.Text, Coefficient);
                }
                catch { }
            }
            else
            {
                // The label is only hidden here. Nothing in this handler shows it again; a DIGITAL
                // OUTPUT reply in threshold mode makes it visible.
                lblDigitalOutputSignalValue.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// Sets up the minimum and maximum analog output sliders for the chosen variable: their
        /// range, step and start values. It then enables them and shows the range label. Index 0 is
        /// treated as "None" and resets both sliders to a disabled 0 to 1 range.
        /// </summary>
        private void cbAnalogOutputVariable_TextChanged(object sender, EventArgs e)
        {
            if (cbAnalogOutputVariable.SelectedIndex > 0) // not "None"
            {
                string VarName = cbAnalogOutputVariable.Text;
                double FullScaleValue = 0;
                // Power factor variables (names containing TPF or DPF) get a fixed 1 to 1999 range
                // with step 1, and names containing TAN get ±99999 with step 10. These fixed
                // ranges are not scaled by 1000 like the measured variables below.
                if (VarName.Contains("TPF") || VarName.Contains("DPF"))
                {
                    sliderAOMinValue.Minimum = 1;
                    sliderAOMinValue.Maximum = 1999;
                    sliderAOMinValue.Value = 1;
                    sliderAOMinValue.SmallChange = 1;
                }
                else if (VarName.Contains("TAN"))
                {
                    // The TAN range is symmetric, and the minimum slider starts at its lowest
                    // value.
                    sliderAOMinValue.Minimum = -99999;
                    sliderAOMinValue.Maximum = 99999;
                    sliderAOMinValue.Value = -99999;
                    sliderAOMinValue.SmallChange = 10;
                }
                else
                {
                    // Set slider Min Value
                    FullScaleValue = WintoolNET209.Measure.GetFullScale(CurrentDevice, ((ComboBoxItem)cbAnalogOutputVariable.SelectedItem).Content.ToString());
                    // Rounds the full scale half up to a whole number: 99.6 gives 100 and 99.4
                    // gives 99.
                    if (FullScaleValue - (long)FullScaleValue >= 0.5)
                        FullScaleValue = (long)FullScaleValue + 1;
                    else
                        FullScaleValue = (long)FullScaleValue;
                    // Formats a zero value for this variable and drops the first character; the
                    // rest is used below to work out the slider step from its decimal places.
                    string SmallChangeString = WintoolNET209.Measure.FormatString(CurrentDevice, ((ComboBoxItem)cbAnalogOutputVariable.SelectedItem).Content.ToString(), (double)0, "-");
                    // Substring(1) throws on an empty string; that happens outside the try, so the
                    // exception leaves this handler.
                    SmallChangeString = SmallChangeString.Substring(1);
                    try
                    {
                        sliderAOMinValue.Minimum = WintoolNET209.Measure.GetLowLimit(CurrentDevice, ((ComboBoxItem)cbAnalogOutputVariable.SelectedItem).Content.ToString(), FullScaleValue) * 1000;
                        sliderAOMinValue.Maximum = FullScaleValue * 1000;
                        // Slider values are in thousandths. Value starts at Minimum.
                        sliderAOMinValue.Value = sliderAOMinValue.Minimum;
                        // Copies leading digits and points. At the first other character it
                        // replaces the last copied digit with 1, which turns the format's zero
                        // into one unit of its last decimal. For "0.00 A" this gives "0.01", and a
                        // step of 10 thousandths.
                        string s = "";
                        for (int i = 0; i < SmallChangeString.Length; i++)
                        {
                            if (Char.IsDigit(SmallChangeString[i]) || SmallChangeString[i] == '.')
                            {
                                s += SmallChangeString[i];
                            }
                            else
                            {
                                // If the very first character is not a digit or point, s is empty,
                                // Substring(0, -1) throws, and the catch below applies the 0 to 1
                                // fallback range.
                                s = s.Substring(0, s.Length - 1) + '1';
                                break;
                            }
                        }
                        // A string made only of digits and points never reaches the replacement
                        // above, so the step becomes the whole formatted zero times 1000; for
                        // "0.00" that is 0.
                        sliderAOMinValue.SmallChange = double.Parse(s) * 1000;
                    }
                    catch
                    {
                        // Fallback when a limit, the full scale or the step cannot be worked out:
                        // a 0 to 1 range with step 1.
                        sliderAOMinValue.Minimum = 0;
                        sliderAOMinValue.Maximum = 1;
                        sliderAOMinValue.Value = 0;
                        sliderAOMinValue.SmallChange = 1;
                    }
                }
                // The maximum slider copies the minimum slider's range and step, and ticks once
                // per step. It starts at the top of the range, while the minimum slider starts at
                // the bottom.
                sliderAOMaxValue.Minimum = sliderAOMinValue.Minimum; 
                sliderAOMaxValue.Maximum = sliderAOMinValue.Maximum;
                sliderAOMaxValue.SmallChange = sliderAOMinValue.SmallChange;
                sliderAOMaxValue.TickFrequency = sliderAOMaxValue.SmallChange;
                // Both sliders are then enabled and the range label shown. ShowAOLimits runs last,
                // after both ranges and values are set.
                sliderAOMaxValue.Value = sliderAOMaxValue.Maximum;

                sliderAOMinValue.IsEnabled = true;
                sliderAOMaxValue.IsEnabled = true;
                lblAORange.Visibility = Visibility.Visible;
                ShowAOLimits();
            }
            else // None
            {
                // For "None" both sliders collapse to a 0 to 1 range at 0, are disabled, and the
                // range label is hidden.
                sliderAOMinValue.Minimum = 0;
                sliderAOMinValue.Maximum = 1;
                sliderAOMinValue.Value = 0;
                sliderAOMinValue.SmallChange = 1;

                sliderAOMaxValue.Minimum = 0;
                sliderAOMaxValue.Maximum = 1;
                sliderAOMaxValue.Value = 0;
                sliderAOMaxValue.SmallChange = 1;

                sliderAOMinValue.IsEnabled = false;
                sliderAOMaxValue.IsEnabled = false;

                lblAORange.Visibility = Visibility.Hidden;
            }
        }
        #endregion
        #region "Functions & Subs" 

        /// <summary>
        /// Decodes one Modbus reply into the form. Bit 7 of the function-code byte marks an
        /// exception reply; such replies skip decoding. The caller (run) holds InvokeControlMutex
        /// around this call and releases it.
        /// </summary>
        private void InterpretAnswer(byte[] DataArray, ModbusRegister QueryModbusRegister, int RegisterIndex)
        {
            // DataArray[1] is the function code byte of the reply. When its high bit is set the
            // whole method does nothing, and no control changes.
            if (((byte)DataArray[1] & (byte)0x80) == 0)
            {
                ModbusRegister qmr = QueryModbusRegister;
                // No register table gives a member type; the register's address stands in for it
                // in the scaling choices below.
                int MemberType = qmr.Address;
                // Word buffer for the multi-word registers listed below: each entry takes two
                // reply bytes, so replies up to 150 words fit. A longer register of those kinds
                // would index past the end and throw.
                int[] tmpArray = new int[150];
                // Counts bytes stored into tmpArray; dividing by 2 gives the word being filled.
                int CheckBoxCounting = 0;
                DataArray = (byte[])DataArray;
                long Value = 0;
                string StringValue = "";
                int i = 0;
                bool sign = false;
                // Index 3 is the first data byte, after the address, function code and byte count
                // bytes of a Modbus reply.
                int k = 3;
                // Signed registers use the high bit of the first data byte as a sign flag over a
                // magnitude, not two's complement. If it is set, the low 7 bits start Value and
                // that byte counts as already read. For a one-word reply 0x80 0x05, Value becomes
                // 5 and is negated to -5 after the loop.
                if (qmr.Sign)
                {
                    if ((DataArray[k] & 0x80) > 0)
                    {
                        Value = (DataArray[k] & (byte)0x7f);
                        sign = true;
                        k++;
                        i++;
                    }
                }
                // Reads SizeInWords * 2 bytes. When the sign byte was consumed above, i and k both
                // start one further on, so the byte count stays the same.
                for (; i < qmr.SizeInWords * 2; i++)
                {
                    switch (qmr.Parameter)
                    {
                        // Serial numbers keep only bytes from 0x30 to 0x7F as characters; spaces,
                        // nulls and other bytes are dropped, not replaced.
                        case "SN":
                            {
                                if ((DataArray[k] < 0x80) && (DataArray[k] >= 0x30)) // Check of the ASCII validity
                                    StringValue += (char)DataArray[k];
                                break;
                            }
                        // These parameters carry several fields, so the reply is split into 16-bit
                        // words in tmpArray, which the display code below reads by index.
                        case "REC VARIABLES":
                        case "DIGITAL OUTPUT1":
                        case "DIGITAL OUTPUT2":
                        case "DIGITAL OUTPUT3":
                        case "DIGITAL OUTPUT4":
                        case "DIGITAL OUTPUT5":
                        case "DIGITAL OUTPUT6":
                        case "ANALOG OUTPUT1":
                        case "ANALOG OUTPUT2":
                        case "ANALOG OUTPUT3":
                        case "ANALOG OUTPUT4":
                        case "REC START DATE/TIME":
                        case "REC STOP DATE/TIME":
                        case "SET POINT1":
                        case "SET POINT2":
                        case "SET POINT3":
                        case "SET POINT4":
                        case "SET POINT5":
                        case "SET POINT6":
                        case "SET POINT7":
                        case "SET POINT8":
                        case "START DATE":
                        case "PERIOD1":
                        case "PERIOD2":
                        case "PERIOD3":
                        case "PERIOD4":
                        case "PERIOD5":
                        case "PERIOD6":
                        case "PERIOD7":
                        case "PERIOD8":
                        case "PERIOD9":
                        case "PERIOD10":
                        case "PERIOD11":
                        case "PERIOD12":
                        case "PERIOD13":
                        case "PERIOD14":
                        case "PERIOD15":
                        case "MONDAY SCHEDULE":
                        case "TUESDAY SCHEDULE":
                        case "WEDNESDAY SCHEDULE":
                        case "THURSDAY SCHEDULE":
                        case "FRIDAY SCHEDULE":
                        case "SATURDAY SCHEDULE":
                        case "SUNDAY SCHEDULE":
                        case "HOLIDAY1":
                        case "HOLIDAY2":
                        case "HOLIDAY3":
                        case "HOLIDAY4":
                        case "HOLIDAYS":
                            {
                                // Each word is built high byte first: bytes 0x12 then 0x34 give
                                // tmpArray[0] = 0x1234.
                                tmpArray[CheckBoxCounting / 2] = (tmpArray[CheckBoxCounting / 2] << 8) + DataArray[k];
                                CheckBoxCounting++;
                                break;
                            }
                        default:
                            {
                                // Every other register folds all its bytes into one big-endian
                                // number: bytes 00 01 86 A0 give 100000. Value is a long, so only
                                // up to eight bytes fit before the high ones shift out.
                                Value = (Value << 8) + DataArray[k];
                                break;
                            }
                    }
                    k++;
                }
                // The sign flagged from the first byte is applied only after all bytes are folded
                // in.
                if (qmr.Sign)
                {
                    if (sign)
                        Value = -Value;
                }
                // All control updates run on the UI thread through Dispatcher.Invoke, and the call
                // blocks until they finish. Value, StringValue and tmpArray are captured by the
                // lambda, so changes made inside it, such as the division for the timing
                // registers, affect only this reply.
                this.Dispatcher.Invoke((Action)(() =>
                {
                    // Cases that only break are decoded above but change nothing on the form.
                    switch (QueryModbusRegister.Parameter)
                    {
                        // Setup Registers
                        case "SI_ON_TIME":
                            {
                                // In Device 10ms
                                // In Software 1s
                                Value /= 100;
                                ( from ctrl in GetChildControls<MaskedTextBox.Control.MaskedTextBox>(this) where ctrl.Name == "SI_ON_TIME" select ctrl).ElementAt(0).Text = Value.ToString();
                                // The division is integer division on a long, so 250 hundredths
                                // becomes 2, not 2.5.
                                break;
                            }
                        // Same handling as SI_ON_TIME above, for the off time box.
                        case "SI_OFF_TIME":
                            {
                                // In Device 10ms
                                // In Software 1s
                                Value /= 100;
                                ( from ctrl in GetChildControls<MaskedTextBox.Control.MaskedTextBox>(this) where ctrl.Name == "SI_OFF_TIME" select ctrl).ElementAt(0).Text = Value.ToString();
                                break;
                            }
                        // The serial number goes onto the device object, not onto a form control.
                        case "SN":
                            {
                                CurrentDevice.SerialNumber = StringValue;
                                break;
                            }
                        case "RS485_ID":
                            {
                                // Setup controls are found by a LINQ search over the visual tree,
                                // and ElementAt(0) throws if no match exists. Here the match is
                                // made on the box's Name.
                                MaskedTextBox.Control.MaskedTextBox txt = (from ctrl in GetChildControls<MaskedTextBox.Control.MaskedTextBox>(this) where ctrl.Name == "RS485_ID" select ctrl).ElementAt(0);
                                txt.Text = Value.ToString();
                                break;
                            }
                        // ComboBoxSelectTag picks the item whose Tag equals the register value. If
                        // none matches, the selection is left as it was.
                        case "RS485_BPS":
                            ComboBoxSelectTag((from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "RS485_BPS" select ctrl).ElementAt(0), (int)Value);
                            break;
                        case "RS485_PARITY":
                            ComboBoxSelectTag((from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "RS485_PARITY" select ctrl).ElementAt(0), (int)Value);
                            break;
                        // The return leaves only the lambda, not InterpretAnswer, so it has the
                        // same effect as the empty cases that follow.
                        case "TCP_EN":
                            return;
                        case "TCP_IP_ADDRESS":
                            break;
                        case "TCP_GATEWAY_IP_ADDRESS":
                            break;
                        case "TCP_NETMASK":
                            break;
                        case "TCPSE_EN":
                            break;
                        case "TCPSE_IP_ADDRESS":
                            break;
                        case "TCPSE_NETMASK":
                            break;
                        case "TCPSE_GATEWAY_IP_ADDRESS":
                            break;

                        // Both parameter names fill the same wiring combo. The enum is then set
                        // from the combo's text, with the same mapping as
                        // cbWiringMode_TextChanged; if no item matched the value, the mapping uses
                        // the text of the previous selection.
                        case "WSYSTYP": // Single or 3-phase
                        case "WIRING MODE":
                            ComboBoxSelectTag((from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbWiringMode" select ctrl).ElementAt(0), (int)Value);
                            // The combo is looked up again by name rather than kept from the line
                            // above; both lookups find the first match, so they reach the same
                            // control.
                            switch ((from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbWiringMode" select ctrl).ElementAt(0).Text)
                            {
                                case "1-phase":
                                    CurrentDevice.wiringMode = Device.WiringMode.Phase1;
                                    break;
                                case "1-phase 3Wire/2CT":
                                    CurrentDevice.wiringMode = Device.WiringMode.Phase1_Wires3_CT2;
                                    break;
                                case "3-phase 2Wire/1CT":
                                    CurrentDevice.wiringMode = Device.WiringMode.Phase3_Wires2_CT1;
                                    break;
                                case "3-phase 1Volt/3CT":
                                    CurrentDevice.wiringMode = Device.WiringMode.Phase3_Volt1_CT3;
                                    break;
                                case "3-phase 3Wire/1CT":
                                    CurrentDevice.wiringMode = Device.WiringMode.Phase3_Wires3_CT1;
                                    break;
                                case "3-phase 3Wire/2CT":
                                    CurrentDevice.wiringMode = Device.WiringMode.Phase3_Wires3_CT2;
                                    break;
                                case "3-phase 3Wire/3CT":
                                    CurrentDevice.wiringMode = Device.WiringMode.Phase3_Wires3_CT3;
                                    break;
                                case "3-phase 4Wire/3CT":
                                    CurrentDevice.wiringMode = Device.WiringMode.Phase3_Wires4_CT3;
                                    break;
                            }
                            break;
                        // These registers need no display here, so their cases end at once.
                        case "PH ORDER":
                            break;
                        case "WPRIMCT":
                            break;
                        case "WSECONCT":
                            break;
                        case "WPT":
                            break;
                        case "WPTSIGN":
                            break;
                        case "WSELCRE1":
                            break;
                        case "WSELCRE2":
                            break;
                        case "WSELCRE3":
                            break;
                        case "WSELCRE4":
                            break;
                        case "WSELCRE5":
                            break;
                        case "WSELCRE6":
                            break;
                        case "WSELCRE7":
                            break;
                        case "WSELCRE8":
                            break;
                        case "WGAINCT":
                            break;
                        case "WRECMODE":
                            break;
                        case "REC START DATE/TIME":
                            break;
                        case "REC STOP DATE/TIME":
                            break;
                        case "REC DATA PERIOD":
                            break;
                        case "PERIOD3F LATCH":
                            break;
                        // Either name puts the minute value into the integration time combo. Its
                        // items must already fit the demand mode, since
                        // cbDemandCalculationMode_TextChanged is what fills them.
                        case "WDEMTIM":
                        case "DMD INTEGRATION TIME":
                            ComboBoxSelectTag((from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbDemandIntegrationTime" select ctrl).ElementAt(0), (int)Value);
                            break;
                        // Three parameter names share the demand calculation mode combo, whose
                        // tags are 0, 1, 2 or the EXT case.
                        case "WMDICAL":
                        case "DMD MODE":
                        case "DMD CALCULATION MODE":
                            ComboBoxSelectTag((from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbDemandCalculationMode" select ctrl).ElementAt(0), (int)Value);
                            break;
                        // Selects the FSA index item by Tag, comparing each item's Tag, unboxed as
                        // an int, with the register value.
                        case "WFIRSTIDX":
                            ComboBoxSelectTag((from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbFSAIndex" select ctrl).ElementAt(0), (int)Value);
                            break;

                        // Recording variables
                        case "REC VARIABLES":
                            // The eight words of REC VARIABLES map in order onto
                            // cbRecordingVariable1 to cbRecordingVariable8; word cb goes to the
                            // combo named with cb + 1.
                            for (int cb = 0; cb < 8; cb++)
                                ComboBoxSelectTag((from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbRecordingVariable" + (cb + 1) select ctrl).ElementAt(0), tmpArray[cb]);
                            break;
                        // Recordings: the record counts, and the first and last record times in
                        // seconds from 1970-01-01, 0 standing for 2000-01-01 as in the download.
                        case "RECORDS":
                        // The box name is chosen from the parameter: RECORDS fills
                        // txtBoxSetupRecordingsNumberOfRecords, the other name the box ending in
                        // "EC".
                        case "EC RECORDS IN MEM":
                            (from ctrl in GetChildControls<MaskedTextBox.Control.MaskedTextBox>(this) where ctrl.Name == ((QueryModbusRegister.Parameter == "RECORDS") ? "txtBoxSetupRecordingsNumberOfRecords" : "txtBoxSetupRecordingsNumberOfRecordsEC") select ctrl).ElementAt(0).Text = Value.ToString();
                            break;
                        // The box name is built from the parameter. OLDEST TIMESTAMP fills
                        // txtBoxSetupRecordingsOldestRecord, while NEWEST EC RECORD contains " EC
                        // " and no "OLDEST" prefix, so it fills txtBoxSetupRecordingsLastRecordEC.
                        // The date is written day first with a 24-hour clock in the invariant
                        // culture.
                        case "OLDEST TIMESTAMP":
                        case "LAST TIMESTAMP":
                        case "OLDEST EC RECORD":
                        case "NEWEST EC RECORD":
                            (from ctrl in GetChildControls<MaskedTextBox.Control.MaskedTextBox>(this) where ctrl.Name == "txtBoxSetupRecordings" + (QueryModbusRegister.Parameter.StartsWith("OLDEST") ? "OldestRecord" : "LastRecord") + (QueryModbusRegister.Parameter.Contains(" EC ") ? "EC" : "") select ctrl).ElementAt(0).Text = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds((Value == 0) ? 946684800 : Value).ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                            break;
                        // Digital Output
                        case "DIGITAL OUTPUT1":
                        // Word 0 is the output variable code, word 1 the mode, word 2 the pulse
                        // coefficient and word 3 a set of flag bits.
                        case "DIGITAL OUTPUT2":
                        case "DIGITAL OUTPUT3":
                        case "DIGITAL OUTPUT4":
                        case "DIGITAL OUTPUT5":
                        case "DIGITAL OUTPUT6":
                            // Every output register is decoded, but only the one named "DIGITAL OUTPUT"
                            // plus the text chosen in cbDigitalOutput reaches the form.
                            if (QueryModbusRegister.Parameter == "DIGITAL OUTPUT" + (from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbDigitalOutput" select ctrl).ElementAt(0).Text)
                            {
                                // The variable is selected first, before the mode-specific
                                // controls below.
                                ComboBoxSelectTag((from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbDigitalOutputVariable" select ctrl).ElementAt(0), tmpArray[0]);
                                // Word 1 below 0x8000 means threshold (signal) mode, and its value
                                // minus 1 becomes the signal type index. From 0x8000 up it means
                                // pulse mode, and the value minus 0x8000 becomes the deviation
                                // sign index. For 0x8002 that index is 2.
                                if (tmpArray[1] < 0x8000)
                                {
                                    (from ctrl in GetChildControls<RadioButton>(this) where ctrl.Name == "rbDigitalOutputThresholdProgramming" select ctrl).ElementAt(0).IsChecked = true;
                                    (from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbDigitalOutputTypeSignal" select ctrl).ElementAt(0).Visibility = Visibility.Visible;
                                    (from ctrl in GetChildControls<MaskedTextBox.Control.MaskedTextBox>(this) where ctrl.Name == "txtDigitalOutputPulseCoefficient" select ctrl).ElementAt(0).Visibility = Visibility.Hidden;
                                    (from ctrl in GetChildControls<TextBlock>(this) where ctrl.Name == "blockDigitalOutputPulseCoefficient" select ctrl).ElementAt(0).Visibility = Visibility.Hidden;
                                    (from ctrl in GetChildControls<Label>(this) where ctrl.Name == "lblDigitalOutputSignalValue" select ctrl).ElementAt(0).Visibility = Visibility.Visible;
                                    (from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbDigitalOutputDeviationSign" select ctrl).ElementAt(0).Visibility = Visibility.Hidden;
                                    (from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbDigitalOutputTypeSignal" select ctrl).ElementAt(0).SelectedIndex = tmpArray[1] - 1;
                                    // This condition assigns IsChecked from flag bit 0x10 and then
                                    // tests what it assigned. When the bit is set, the signal type
                                    // index is moved up by 10, so the combo is expected to hold a
                                    // second block of ten entries for inverted polarity.
                                    if (((from ctrl in GetChildControls<CheckBox>(this) where ctrl.Name == "cbDigitalOutputInvertOutputPolarity" select ctrl).ElementAt(0).IsChecked = (tmpArray[3] & 0x10) != 0) == true)
                                    {
                                        (from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbDigitalOutputTypeSignal" select ctrl).ElementAt(0).SelectedIndex += 10;
                                    }
                                }
                                else
                                {
                                    (from ctrl in GetChildControls<RadioButton>(this) where ctrl.Name == "rbDigitalOutputPulseProgramming" select ctrl).ElementAt(0).IsChecked = true;
                                    (from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbDigitalOutputTypeSignal" select ctrl).ElementAt(0).Visibility = Visibility.Visible;
                                    (from ctrl in GetChildControls<MaskedTextBox.Control.MaskedTextBox>(this) where ctrl.Name == "txtDigitalOutputPulseCoefficient" select ctrl).ElementAt(0).Visibility = Visibility.Visible;
                                    (from ctrl in GetChildControls<TextBlock>(this) where ctrl.Name == "blockDigitalOutputPulseCoefficient" select ctrl).ElementAt(0).Visibility = Visibility.Visible;
                                    (from ctrl in GetChildControls<Label>(this) where ctrl.Name == "lblDigitalOutputSignalValue" select ctrl).ElementAt(0).Visibility = Visibility.Hidden;
                                    (from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbDigitalOutputDeviationSign" select ctrl).ElementAt(0).Visibility = Visibility.Visible;
                                    (from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbDigitalOutputDeviationSign" select ctrl).ElementAt(0).SelectedIndex = tmpArray[1] - 0x8000;
                                    (from ctrl in GetChildControls<MaskedTextBox.Control.MaskedTextBox>(this) where ctrl.Name == "txtDigitalOutputPulseCoefficient" select ctrl).ElementAt(0).Text = ((QueryModbusRegister.Parameter != "DIGITAL OUTPUT6") ? tmpArray[2] : (int)(tmpArray[2] * 0.1)).ToString();
                                    // In pulse mode the coefficient is shown raw, except for
                                    // DIGITAL OUTPUT6, where it is scaled by 0.1 and truncated:
                                    // 125 shows as 12. Bit 0x10 here moves the deviation sign
                                    // index up by 10.
                                    if (((from ctrl in GetChildControls<CheckBox>(this) where ctrl.Name == "cbDigitalOutputInvertOutputPolarity" select ctrl).ElementAt(0).IsChecked = (tmpArray[3] & 0x10) != 0) == true)
                                    {
                                        (from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbDigitalOutputDeviationSign" select ctrl).ElementAt(0).SelectedIndex += 10;
                                    }
                                }
                                // Report inactive state is checked when bit 0x10 or 0x20 is set.
                                // It then sets inverted output from 0x20 and the high and low
                                // alarm disables from 0x1 and 0x2, locks the coefficient box and
                                // resets the deviation sign to 0. Trace for words 0x8001 and 0x10:
                                // deviation index 1 becomes 11 above, then the type signal index
                                // gains 10 and the deviation index ends at 0.
                                if (((from ctrl in GetChildControls<CheckBox>(this) where ctrl.Name == "cbDigitalOutputReportInactiveState" select ctrl).ElementAt(0).IsChecked = (tmpArray[3] & 0x30) != 0) == true)
                                {
                                    (from ctrl in GetChildControls<CheckBox>(this) where ctrl.Name == "cbDigitalOutputInvertedOutput" select ctrl).ElementAt(0).IsChecked = (tmpArray[3] & 0x20) != 0;
                                    (from ctrl in GetChildControls<CheckBox>(this) where ctrl.Name == "cbDigitalOutputDisableHighLimitAlarm" select ctrl).ElementAt(0).IsChecked = (tmpArray[3] & 0x1) != 0;
                                    (from ctrl in GetChildControls<CheckBox>(this) where ctrl.Name == "cbDigitalOutputDisableLowLimitAlarm" select ctrl).ElementAt(0).IsChecked = (tmpArray[3] & 0x2) != 0;
                                    (from ctrl in GetChildControls<MaskedTextBox.Control.MaskedTextBox>(this) where ctrl.Name == "txtDigitalOutputPulseCoefficient" select ctrl).ElementAt(0).IsEnabled = false;
                                    // In signal mode bit 0x10 was already applied to SelectedIndex
                                    // above, so only pulse mode adds the offset of 10 here.
                                    if ((tmpArray[3] & 0x10) != 0 && tmpArray[1] >= 0x8000)
                                    {
                                        (from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbDigitalOutputTypeSignal" select ctrl).ElementAt(0).SelectedIndex += 10;
                                    }
                                    (from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbDigitalOutputDeviationSign" select ctrl).ElementAt(0).SelectedIndex = 0;
                                }
                                else
                                {
                                    (from ctrl in GetChildControls<CheckBox>(this) where ctrl.Name == "cbDigitalOutputInvertedOutput" select ctrl).ElementAt(0).IsChecked = false;
                                    (from ctrl in GetChildControls<CheckBox>(this) where ctrl.Name == "cbDigitalOutputDisableHighLimitAlarm" select ctrl).ElementAt(0).IsChecked = false;
                                    (from ctrl in GetChildControls<CheckBox>(this) where ctrl.Name == "cbDigitalOutputDisableLowLimitAlarm" select ctrl).ElementAt(0).IsChecked = false;
                                    (from ctrl in GetChildControls<MaskedTextBox.Control.MaskedTextBox>(this) where ctrl.Name == "txtDigitalOutputPulseCoefficient" select ctrl).ElementAt(0).IsEnabled = true;
                                }
                            }
                            // Without either bit, the three option boxes are cleared and the
                            // coefficient box stays editable.
                            break;
                        // Analog Output
                        case "ANALOG OUTPUT1":
                        // Word 0 is the variable code, words 1 and 2 are the minimum and maximum,
                        // and the top two bits of word 3 give the threshold type.
                        case "ANALOG OUTPUT2":
                        case "ANALOG OUTPUT3":
                        case "ANALOG OUTPUT4":
                            {
                                // Only the output chosen in cbAnalogOutput is shown on the
                                // form.
                                if (QueryModbusRegister.Parameter == "ANALOG OUTPUT" + (from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbAnalogOutput" select ctrl).ElementAt(0).Text)
                                {
                                    // The variable is selected first. That can fire
                                    // cbAnalogOutputVariable_TextChanged, which resets both slider
                                    // ranges, so the slider values must be set after it, as they
                                    // are here.
                                    ComboBoxSelectTag((from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbAnalogOutputVariable" select ctrl).ElementAt(0), tmpArray[0]);
                                    (from ctrl in GetChildControls<Slider>(this) where ctrl.Name == "sliderAOMinValue" select ctrl).ElementAt(0).Value = (int)((MemberType == 0x483) ? tmpArray[1] : tmpArray[1] / 1000);
                                    (from ctrl in GetChildControls<Slider>(this) where ctrl.Name == "sliderAOMaxValue" select ctrl).ElementAt(0).Value = (int)((MemberType == 0x483) ? tmpArray[2] : tmpArray[2] / 1000);
                                    (from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbAnalogOutputPulseInterval" select ctrl).ElementAt(0).SelectedIndex = 0;
                                    (from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbAnalogOutputThresholdType" select ctrl).ElementAt(0).SelectedIndex = (tmpArray[3] >> 14) & 0x3;
                                }
                                // Only the register at address 0x483 gives the limits as raw
                                // slider values; any other address has them divided by 1000 with
                                // integer division, so 5000 becomes 5 and 999 becomes 0. The pulse
                                // interval is always reset to its first entry.
                                break;
                            }
                        // PULSE_WIDTH picks its scaling from the register address; the divisor D
                        // is 10000 when cbAnalogOutputNumber reads "1" and 10 otherwise.
                        case "PULSE_WIDTH":
                            {
                                // Address 0x5C9 keeps Value as it is. Address 0x5C8 takes Value *
                                // 10, capped at D. Any other address keeps Value. Trace for 0x5C8
                                // with D = 10: Value 3 gives 30, which is over 10, so it is capped
                                // to 10; Value 1 gives exactly 10 and is kept.
                                int modbusValue = ((MemberType == 0x5C9) ? (int)Value : (int)((MemberType == 0x5C8) ? (((Value * 10) > (((from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbAnalogOutputNumber" select ctrl).ElementAt(0).Text == "1") ? 10000 : 10)) ? ((Value == 0) ? 0 : ((from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbAnalogOutputNumber" select ctrl).ElementAt(0).Text == "1") ? 10000 : 10) : (Value * 10)) : Value));
                                (from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbPulseWidth" select ctrl).ElementAt(0).Text = ((modbusValue / ((float)(((from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbAnalogOutputNumber" select ctrl).ElementAt(0).Text == "1") ? 10000f : 10f)))).ToString();
                                break;
                            }
                        // Word 0 is the variable, word 1 the input action (0 for output mode),
                        // word 2 the comparison mode with flag bits, word 3 the threshold, and
                        // words 4 to 7 hysteresis, parasitism, pulse interval and delay.
                        case "SET POINT1":
                        case "SET POINT2":
                        case "SET POINT3":
                        case "SET POINT4":
                        case "SET POINT5":
                        case "SET POINT6":
                        case "SET POINT7":
                        case "SET POINT8":
                            // Only the set point whose number is shown in cbSetPoint is displayed;
                            // replies for the others are decoded and dropped.
                            if (QueryModbusRegister.Parameter == "SET POINT" + (from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbSetPoint" select ctrl).ElementAt(0).Text)
                            {
                                // The variable is selected before the threshold is formatted,
                                // because the formatting below reads this combo's selected item.
                                ComboBoxSelectTag((from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbSetPointVariable" select ctrl).ElementAt(0), tmpArray[0]);
                                // A zero action word means output mode. Output mode disables the
                                // input action type and enables the ignore alarm box, and input
                                // mode does the reverse.
                                if (tmpArray[1] == 0)
                                {
                                    (from ctrl in GetChildControls<RadioButton>(this) where ctrl.Name == "rbOutputMode" select ctrl).ElementAt(0).IsChecked = true;
                                    (from ctrl in GetChildControls<RadioButton>(this) where ctrl.Name == "rbInputMode" select ctrl).ElementAt(0).IsChecked = false;
                                    (from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbInputModeActionType" select ctrl).ElementAt(0).IsEnabled = false;
                                    (from ctrl in GetChildControls<CheckBox>(this) where ctrl.Name == "cbIgnoreAlarm" select ctrl).ElementAt(0).IsEnabled = true;
                                }
                                else
                                {
                                    (from ctrl in GetChildControls<RadioButton>(this) where ctrl.Name == "rbOutputMode" select ctrl).ElementAt(0).IsChecked = false;
                                    (from ctrl in GetChildControls<RadioButton>(this) where ctrl.Name == "rbInputMode" select ctrl).ElementAt(0).IsChecked = true;
                                    (from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbInputModeActionType" select ctrl).ElementAt(0).IsEnabled = true;
                                    (from ctrl in GetChildControls<CheckBox>(this) where ctrl.Name == "cbIgnoreAlarm" select ctrl).ElementAt(0).IsEnabled = false;
                                }
                                // Bit 0x800 sets ignore alarm and bit 0x400 sets inverted
                                // polarity. Each bit is cleared from word 2 once applied, so what
                                // is left is the comparison mode index. Word 0x0C01 checks both
                                // boxes and selects mode 1.
                                if (((from ctrl in GetChildControls<CheckBox>(this) where ctrl.Name == "cbIgnoreAlarm" select ctrl).ElementAt(0).IsChecked = ((tmpArray[2] & 0x800) != 0)) == true)
                                    tmpArray[2] &= ~(int)0x800;
                                // Like the line above, this assigns IsChecked and tests the value
                                // it assigned.
                                if (((from ctrl in GetChildControls<CheckBox>(this) where ctrl.Name == "cbInvertedPolarity" select ctrl).ElementAt(0).IsChecked = ((tmpArray[2] & 0x400) != 0)) == true)
                                    tmpArray[2] &= ~(int)0x400;
                                (from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbSetPointComparisonMode" select ctrl).ElementAt(0).SelectedIndex = tmpArray[2];
                                // The action type selection is cleared to -1 first, so a word 1
                                // that matches no item's Tag leaves nothing selected.
                                string thd = null;
                                (from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbInputModeActionType" select ctrl).ElementAt(0).SelectedIndex = -1;
                                // The tags of cbInputModeActionType must be boxed ints, or the
                                // unboxing cast in the loop throws.
                                var d = from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbInputModeActionType" select ctrl;
                                foreach (var c in d.ElementAt(0).Items)
                                {
                                    if ((int)((ComboBoxItem)c).Tag == tmpArray[1])
                                        (from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbInputModeActionType" select ctrl).ElementAt(0).SelectedItem = (ComboBoxItem)c;
                                }
                                // This switch unboxes the comparison mode tag as a byte, so those
                                // tags must be stored as bytes. The mode then decides how the
                                // threshold word is turned into text.
                                switch ((byte)((ComboBoxItem)(from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbSetPointComparisonMode" select ctrl).ElementAt(0).SelectedItem).Tag)
                                {
                                    // Mode 0 passes the raw threshold to GetSignalValue and drops
                                    // the last two characters of the text it returns.
                                    case 0:
                                        thd = CurrentDevice.GetSignalValue(((ComboBoxItem)((ComboBox)(from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbSetPointVariable" select ctrl).ElementAt(0)).SelectedItem).Content.ToString(), ((double)tmpArray[3]));
                                        (from ctrl in GetChildControls<TextBox>(this) where ctrl.Name == "txtSetPointThreshold" select ctrl).ElementAt(0).Text = thd.Substring(0, thd.Length - 2);
                                        break;
                                    // Mode 2 shows the threshold in tenths: 125 becomes "12.5".
                                    case 2:
                                        (from ctrl in GetChildControls<TextBox>(this) where ctrl.Name == "txtSetPointThreshold" select ctrl).ElementAt(0).Text = (((double)tmpArray[3]) / 10).ToString();
                                        break;
                                    // Modes 1 and 3 scale the threshold by 1000 before formatting,
                                    // then keep the text up to the first space, or all of it if it
                                    // has no space.
                                    case 1:
                                    case 3:
                                        {
                                            thd = CurrentDevice.GetSignalValue(((ComboBoxItem)((ComboBox)(from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbSetPointVariable" select ctrl).ElementAt(0)).SelectedItem).Content.ToString(), ((double)tmpArray[3]) * 1000);
                                            int j;
                                            for (j = 0; j < thd.Length && thd[j] != ' '; j++) { }
                                            (from ctrl in GetChildControls<TextBox>(this) where ctrl.Name == "txtSetPointThreshold" select ctrl).ElementAt(0).Text = thd.Substring(0, j);
                                            break;
                                        }
                                }
                                (from ctrl in GetChildControls<TextBox>(this) where ctrl.Name == "txtSetPointHysteresis" select ctrl).ElementAt(0).Text = tmpArray[4].ToString();
                                (from ctrl in GetChildControls<TextBox>(this) where ctrl.Name == "txtSetPointParasitism" select ctrl).ElementAt(0).Text = tmpArray[5].ToString();
                                (from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbSetPointPulseInterval" select ctrl).ElementAt(0).SelectedIndex = tmpArray[6];
                                (from ctrl in GetChildControls<TextBox>(this) where ctrl.Name == "txtSetPointDelay" select ctrl).ElementAt(0).Text = tmpArray[7].ToString();
                            }
                            // Words 4 to 7 are shown as plain numbers or combo indexes without
                            // scaling.
                            break;
                        // SET POINT packs an interval N in the high byte and a repetition count R
                        // in the low byte. Both halves of the ID text work out to N * (R + 1):
                        // Value 0x0A03 gives N = 10, R = 3 and the text "40 - 40".
                        case "SET POINT":
                            {
                                (from ctrl in GetChildControls<TextBox>(this) where ctrl.Name == "txtSetPointID" select ctrl).ElementAt(0).Text = (Value >> 8) * ((Value & 0xff) + 1) + " - " + ((Value >> 8) * (Value & 0xff) + (Value >> 8));
                                // The ID turns red when N * (R + 1) exceeds 50, and dark blue
                                // otherwise.
                                if (((Value >> 8) * (Value & 0xff) + (Value >> 8)) > 50)
                                    (from ctrl in GetChildControls<TextBox>(this) where ctrl.Name == "txtSetPointID" select ctrl).ElementAt(0).Foreground = new SolidColorBrush(Colors.Red);
                                else
                                    (from ctrl in GetChildControls<TextBox>(this) where ctrl.Name == "txtSetPointID" select ctrl).ElementAt(0).Foreground = new SolidColorBrush(Colors.DarkBlue);
                                // The interval box turns red above 1000, and the repetition box
                                // turns red from 100 up. Each check colours its own box; none
                                // changes a value.
                                if (Value >> 8 > 1000)
                                    (from ctrl in GetChildControls<TextBox>(this) where ctrl.Name == "txtSetPointInterval" select ctrl).ElementAt(0).Foreground = new SolidColorBrush(Colors.Red);
                                else
                                    (from ctrl in GetChildControls<TextBox>(this) where ctrl.Name == "txtSetPointInterval" select ctrl).ElementAt(0).Foreground = new SolidColorBrush(Colors.DarkBlue);
                                if ((Value & 0xff) >= 100)
                                    (from ctrl in GetChildControls<TextBox>(this) where ctrl.Name == "txtSetPointRepetition" select ctrl).ElementAt(0).Foreground = new SolidColorBrush(Colors.Red);
                                else
                                    (from ctrl in GetChildControls<TextBox>(this) where ctrl.Name == "txtSetPointRepetition" select ctrl).ElementAt(0).Foreground = new SolidColorBrush(Colors.DarkBlue);
                                break;
                            }
                        // Selects the set point ID in the analog output section by matching tags.
                        case "SET POINT SOURCE":
                            ComboBoxSelectTag((from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbAnalogOutputSetPointID" select ctrl).ElementAt(0), (int)Value);
                            break;
                        // Scheduling
                        case "START DATE":
                            (from ctrl in GetChildControls<MaskedTextBox.Control.MaskedTextBox>(this) where ctrl.Name == "txtStartDate" select ctrl).ElementAt(0).Text = String.Format("{0:X2}", tmpArray[0]) + String.Format("{0:X2}", tmpArray[1]) + String.Format("{0:X2}", tmpArray[2]) + String.Format("{0:X2}", tmpArray[3]);
                            // START DATE, above, prints each of the four words as at least two hex
                            // digits; words 0x01, 0x02, 0x03 and 0x04 give "01020304". A word
                            // above 0xFF prints more digits and lengthens the text.
                            break;
                        case "PERIOD1":
                        case "PERIOD2":
                        case "PERIOD3":
                        case "PERIOD4":
                        case "PERIOD5":
                        case "PERIOD6":
                        case "PERIOD7":
                        case "PERIOD8":
                        case "PERIOD9":
                        case "PERIOD10":
                        case "PERIOD11":
                        case "PERIOD12":
                        case "PERIOD13":
                        case "PERIOD14":
                        case "PERIOD15":
                            // Only the period chosen in cbPeriodNumber is shown. Word 0 gives DCR
                            // from its low 5 bits and the tolerance index from its high byte, and
                            // word 1 gives DDR from its low byte and the type index from its high
                            // byte. Words 2 and 3 give the start time as four bytes in hex, so
                            // 0x0830 and 0x0000 show as "08300000".
                            if (QueryModbusRegister.Parameter == "PERIOD" + (from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbPeriodNumber" select ctrl).ElementAt(0).Text)
                            {
                                (from ctrl in GetChildControls<MaskedTextBox.Control.MaskedTextBox>(this) where ctrl.Name == "txtPeriodDCR" select ctrl).ElementAt(0).Text = (tmpArray[0] & 31).ToString();
                                (from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbPeriodTolerance" select ctrl).ElementAt(0).SelectedIndex = tmpArray[0] >> 8;
                                (from ctrl in GetChildControls<MaskedTextBox.Control.MaskedTextBox>(this) where ctrl.Name == "txtPeriodDDR" select ctrl).ElementAt(0).Text = (tmpArray[1] & 0xff).ToString();
                                (from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbPeriodType" select ctrl).ElementAt(0).SelectedIndex = tmpArray[1] >> 8;
                                (from ctrl in GetChildControls<MaskedTextBox.Control.MaskedTextBox>(this) where ctrl.Name == "txtPeriodStartTime" select ctrl).ElementAt(0).Text = String.Format("{0:X2}", tmpArray[2] >> 8) + String.Format("{0:X2}", tmpArray[2] & 0xff) + String.Format("{0:X2}", tmpArray[3] >> 8) + String.Format("{0:X2}", tmpArray[3] & 0xff);
                            }
                            break;
                        // The seven day schedules share one set of 32 checkboxes.
                        case "MONDAY SCHEDULE":
                        case "TUESDAY SCHEDULE":
                        case "WEDNESDAY SCHEDULE":
                        case "THURSDAY SCHEDULE":
                        case "FRIDAY SCHEDULE":
                        case "SATURDAY SCHEDULE":
                        case "SUNDAY SCHEDULE":
                            // The second space-separated word of the cbDay text, plus " SCHEDULE",
                            // must equal the parameter: "1 MONDAY" matches MONDAY SCHEDULE. Text
                            // with no space makes the [1] index throw. Checkbox cb takes bit cb %
                            // 16 of word cb / 16, so cb0 is bit 0 of word 0 and cb17 is bit 1 of
                            // word 1.
                            if (QueryModbusRegister.Parameter == (from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbDay" select ctrl).ElementAt(0).Text.Split(new char[] { ' ' })[1] + " SCHEDULE")
                                for (int cb = 0; cb < 32; cb++)
                                    (from ctrl in GetChildControls<CheckBox>(this) where ctrl.Name == "cb" + cb select ctrl).ElementAt(0).IsChecked = (((tmpArray[cb / 16] & (1 << (cb % 16))) != 0)) ? true : false;
                            break;
                        // HOLIDAYS fills the same 32 checkboxes, with the same bit layout but no
                        // day check, so it overwrites whatever a day schedule put there.
                        case "HOLIDAYS":
                            for (int cb = 0; cb < 32; cb++)
                                (from ctrl in GetChildControls<CheckBox>(this) where ctrl.Name == "cb" + cb select ctrl).ElementAt(0).IsChecked = (((tmpArray[cb / 16] & (1 << (cb % 16))) != 0)) ? true : false;
                            break;
                        case "HOLIDAY1":
                            (from ctrl in GetChildControls<MaskedTextBox.Control.MaskedTextBox>(this) where ctrl.Name == "txtHoliday1" select ctrl).ElementAt(0).Text = String.Format("{0:X2}", tmpArray[0] >> 8) + String.Format("{0:X2}", tmpArray[0] & 0xff) + "/" + (((tmpArray[1] & 0xff) == 0xff) ? "** " : String.Format("{0:X2}", tmpArray[1] >> 8) + String.Format("{0:X2}", tmpArray[1] & 0xff) + "/") + (((tmpArray[2] & 0xff) == 0xff) ? "**" : String.Format("{0:X2}", tmpArray[2] >> 8) + String.Format("{0:X2}", tmpArray[2] & 0xff));
                            break;
                        case "HOLIDAY2":
                            (from ctrl in GetChildControls<MaskedTextBox.Control.MaskedTextBox>(this) where ctrl.Name == "txtHoliday2" select ctrl).ElementAt(0).Text = String.Format("{0:X2}", tmpArray[0] >> 8) + String.Format("{0:X2}", tmpArray[0] & 0xff) + "/" + (((tmpArray[1] & 0xff) == 0xff) ? "** " : String.Format("{0:X2}", tmpArray[1] >> 8) + String.Format("{0:X2}", tmpArray[1] & 0xff) + "/") + (((tmpArray[2] & 0xff) == 0xff) ? "**" : String.Format("{0:X2}", tmpArray[2] >> 8) + String.Format("{0:X2}", tmpArray[2] & 0xff));
                            break;
                        case "HOLIDAY3":
                            (from ctrl in GetChildControls<MaskedTextBox.Control.MaskedTextBox>(this) where ctrl.Name == "txtHoliday3" select ctrl).ElementAt(0).Text = String.Format("{0:X2}", tmpArray[0] >> 8) + String.Format("{0:X2}", tmpArray[0] & 0xff) + "/" + (((tmpArray[1] & 0xff) == 0xff) ? "** " : String.Format("{0:X2}", tmpArray[1] >> 8) + String.Format("{0:X2}", tmpArray[1] & 0xff) + "/") + (((tmpArray[2] & 0xff) == 0xff) ? "**" : String.Format("{0:X2}", tmpArray[2] >> 8) + String.Format("{0:X2}", tmpArray[2] & 0xff));
                            break;
                        case "HOLIDAY4":
                            (from ctrl in GetChildControls<MaskedTextBox.Control.MaskedTextBox>(this) where ctrl.Name == "txtHoliday4" select ctrl).ElementAt(0).Text = String.Format("{0:X2}", tmpArray[0] >> 8) + String.Format("{0:X2}", tmpArray[0] & 0xff) + "/" + (((tmpArray[1] & 0xff) == 0xff) ? "** " : String.Format("{0:X2}", tmpArray[1] >> 8) + String.Format("{0:X2}", tmpArray[1] & 0xff) + "/") + (((tmpArray[2] & 0xff) == 0xff) ? "**" : String.Format("{0:X2}", tmpArray[2] >> 8) + String.Format("{0:X2}", tmpArray[2] & 0xff));
                            break;
                        // File Transfers
                        case "SETUP FILE TARGET":
                            // The file transfer settings each select a combo item by Tag, in the
                            // same way.
                            ComboBoxSelectTag((from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbFileTarget" select ctrl).ElementAt(0), (int)Value);
                            break;
                        case "SETUP FILE TRANSFER TYPE":
                            ComboBoxSelectTag((from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbTransferType" select ctrl).ElementAt(0), (int)Value);
                            break;
                        case "SETUP FILE FORMAT":
                            ComboBoxSelectTag((from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbFileType" select ctrl).ElementAt(0), (int)Value);
                            break;
                        case "SETUP FILE DECIMAL POINT":
                            ComboBoxSelectTag((from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbDecimalPointChar" select ctrl).ElementAt(0), (int)Value);
                            break;
                        case "SETUP FILE VARIABLE SEPARATOR":
                            ComboBoxSelectTag((from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbVariableSeparatorChar" select ctrl).ElementAt(0), (int)Value);
                            break;
                        case "SETUP FILE DATE/TIME FORMAT":
                            ComboBoxSelectTag((from ctrl in GetChildControls<ComboBox>(this) where ctrl.Name == "cbDateTimeDisplay" select ctrl).ElementAt(0), (int)Value);
                            break;

                        ///////////////////////////////////////////
                        // Screen Recording
                        ///////////////////////////////////////////
                        case "SCREEN RECORDING STATE":
                            (from ctrl in GetChildControls<CheckBox>(this) where ctrl.Name == "cbScreenRecord" select ctrl).ElementAt(0).IsChecked = (Value == 1 || Value == 3) ? true : false;
                            // The screen record box above is checked only for state values 1 and
                            // 3; 0, 2 and every other value clear it.
                            break;
                        case "SCREEN RECORDING TIME":
                            (from ctrl in GetChildControls<MaskedTextBox.Control.MaskedTextBox>(this) where ctrl.Name == "txtScreenRecordTime" select ctrl).ElementAt(0).Text = Value.ToString();
                            break;

                        // Serial Number2
                        case "SN2":
                            // SN2 fills the same serial number as SN, so whichever reply is
                            // decoded last wins.
                            CurrentDevice.SerialNumber = StringValue;
                            break;
                    }
                }));
            }
            // The same early return holds for exception replies: they reach this point without any
            // update.
            return;
        }
        #region Specific subs
        /// <summary>
        /// Selects the first item whose Tag equals the given value. Every item's Tag must be a
        /// boxed int, since a null or other type makes the unboxing cast throw. When no item
        /// matches, the selection is left unchanged.
        /// </summary>
        private void ComboBoxSelectTag(ComboBox cb, int Tag)
        {
            foreach (ComboBoxItem cbi in cb.Items)
            {
                // The loop stops at the first match, so with duplicate tags the earliest item
                // wins.
                if ((int)cbi.Tag == Tag)
                {
                    cb.SelectedItem = cbi;
                    break;
                }
            }
        }
        /// <summary>
        /// Writes the selected item's Tag of a combo to the setup register with the given parameter
        /// name.
        /// </summary>
        private void WriteRegister(ComboBox cb, string register)
        {
            byte[] DataBytes = new byte[10];
            int Value = 0;
            ModbusRegister Register = null;
            // The combo and the register table are read on the UI thread. If nothing is selected
            // or the lookup throws, Register becomes null, and the write below is skipped.
            this.Dispatcher.Invoke((Action)(() =>
            {
                try
                {
                    Value = (int)((ComboBoxItem)cb.SelectedItem).Tag;
                    Register = SearchParameter(register, CurrentDevice.MBSetupRegisters);
                }
                catch
                {
                    Register = null;
                }
            }));
            // Packs the value big-endian into the first four of ten bytes, and the other six stay
            // zero. Tag 9600 gives 00 00 25 80.
            DataBytes[0] = (byte)((((int)Value >> 24)) & 0xff);
            DataBytes[1] = (byte)((((int)Value >> 16)) & 0xff);
            DataBytes[2] = (byte)((((int)Value >> 8)) & 0xff);
            DataBytes[3] = (byte)(((int)Value & 0xff));
            // A name missing from MBSetupRegisters also yields null, so nothing is sent.
            if (Register != null)
            {
                UpdateModbusRegister(Register, DataBytes);
            }
        }
        /// <summary>
        /// Writes caller-supplied bytes to the named register, unchanged. It does not go through
        /// the dispatcher, so it runs on the calling thread.
        /// </summary>
        private void WriteRegister(byte[] Data, string parameter)
        {
            ModbusRegister Register = SearchParameter(parameter, CurrentDevice.MBSetupRegisters);
            if (Register != null)
            {
                UpdateModbusRegister(Register, Data);
            }
        }
        /// <summary>
        /// Passes the device, the register's address and its word count, with the data, to
        /// ParentMainWindow.WriteRegisters.
        /// </summary>
        private void UpdateModbusRegister(ModbusRegister Register, byte[] Data)
        {
            ParentMainWindow.WriteRegisters(CurrentDevice, Register.Address, Register.SizeInWords, Data);
        }
        #endregion
        /// <summary>
        /// Linear search by parameter name. It returns the first register with that name, or null
        /// when there is none, and a null array throws.
        /// </summary>
        public static ModbusRegister SearchParameter(string Parameter, ModbusRegister[] MBRegister)
        {
            // Names are compared with ordinal, case-sensitive string equality.
            for (int i = 0; i < MBRegister.Length; i++)
            {
                if (MBRegister[i].Parameter == Parameter)
                {
                    return MBRegister[i];
                }
            }
            return null;
        }
        /// <summary>
        /// The same search, keyed on the register address instead of the name; with duplicate
        /// addresses the first wins.
        /// </summary>
        public static ModbusRegister SearchParameter(int Address, ModbusRegister[] MBRegister)
        {
            for (int i = 0; i < MBRegister.Length; i++)
            {
                if (MBRegister[i].Address == Address)
                {
                    return MBRegister[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Registers every ComboBox and MaskedTextBox found one level inside each GroupBox on the
        /// general setup tab with ControlChangedState, marked as unchanged.
        /// </summary>
        private void FillControlChangedHashTable()
        {
            // The tab's content must be a Panel, or the cast throws out of this method, since the
            // cast sits outside any try.
            foreach (var item in ((Panel)tabSetupGeneral.Content).Children)
            {
                try
                {
                    // Children that are not GroupBoxes, or whose content is not a Panel, fail a
                    // cast and are skipped by the outer catch. Controls nested deeper than one
                    // panel are never registered.
                    GroupBox gb = (GroupBox)item;
                    foreach (var children in ((Panel)gb.Content).Children)
                    {
                        // Each child is tried as a ComboBox and then as a MaskedTextBox. The
                        // failing cast is caught, so each control is registered at most once,
                        // under its Name.
                        try
                        {
                            ComboBox cb = (ComboBox)children;
                            ControlChangedState.AddControl(cb.Name, false);
                        }
                        catch { }
                        // ComboBoxes fail this cast and MaskedTextBoxes fail the one above, so
                        // each is registered only under its own type.
                        try
                        {
                            MaskedTextBox.Control.MaskedTextBox mtxb = (MaskedTextBox.Control.MaskedTextBox)children;
                            ControlChangedState.AddControl(mtxb.Name, false);
                        }
                        catch { }
                    }

                }
                catch { }
            }
            // The return is only reached after every group has been tried; failures inside a group
            // only skip that child or group.
            return;
        }
        #endregion

    }
}
