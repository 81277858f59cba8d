/*
 * Builds the digital-output, date/time and reset parts of the device setup page and writes the
 * chosen values to the connected device over Modbus. The digital-output handler rebuilds the mode,
 * variable and field states each time the user switches between pulse and threshold programming,
 * picking variables per CurrentDevice.Type. The button handlers set the static
 * MainWindow.WriteParameters flag, start a worker thread, and clear the flag when the thread is
 * done. Each worker thread marshals reads of controls and loading-overlay changes onto the UI
 * thread with Dispatcher.Invoke, and does the register lookup and write off the UI thread.
 * Date/time sync calls EnableSetupOperation before writing the RTC register.
 */
using MaskedTextBox.Control;
using Ookii.Dialogs.Wpf;
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Win32;
using WintoolNET209.DeviceTypes;

namespace WintoolNET209
{
    /// <summary>
    /// Device Setup
    /// </summary>
    public partial class DeviceSetup : UserControl, IUserControlInvoke
    {
        #region Events

        /// <summary>
        /// chk dig output prog set 
        /// </summary>
        private void rbDigitalOutputProgrammingSelected_Checked(object sender, RoutedEventArgs e)
        {
            // Marking the routed event handled stops it from bubbling to parent elements, so a
            // container listening for Checked does not react a second time.
            try
            {
                e.Handled = true;
            }
            catch
            {
            }
            
            // IsChecked is a nullable bool, so only an explicit true selects pulse; false or null
            // (indeterminate) falls through to the threshold branch.
            if (rbDigitalOutputPulseProgramming.IsChecked == true) // pulse
            {
                // The mode combo is cleared first so that switching back and forth between the two
                // radio buttons never leaves the threshold items behind.
                cbDigitalOutputMode.Items.Clear();
                    
                ComboBoxItem item = new ComboBoxItem();
                // SetResourceReference binds the item text to a resource key, so the shown text
                // follows the resource dictionary rather than being fixed at creation time.
                item.SetResourceReference(ContentControl.ContentProperty, "comboBoxItemPulse");
                // The item's Tag carries the enum value as an int, while the visible content comes
                // from the resource; both travel together with the item.
                item.Tag = (int)Device.DigitalOutputProgrammingMode.Pulse;
                cbDigitalOutputMode.Items.Add(item);

                // Pulse programming has exactly one mode, so that single item is selected and the
                // combo is locked to stop any other choice.
                cbDigitalOutputMode.SelectedIndex = 0;
                cbDigitalOutputMode.IsEnabled = false;

                // Delay and hysteresis apply only to threshold programming, so they are hidden
                // here; the threshold branch makes them visible again.
                cbDigitalOutputDelay.Visibility = Visibility.Hidden;
                lblPulseCoeff.SetResourceReference(Label.ContentProperty, "labelPulseWeight");
                lblHysteresis.Visibility = Visibility.Hidden;
                txtDigitalOutputHysteresis.Visibility = Visibility.Hidden;

                // Any exception in the per-device setup below is swallowed, which leaves the
                // common pulse settings above in place and still disables hysteresis afterwards.
                try
                {

                    // The device type string picks both the fixed pulse duration and which
                    // variable list fills the variable combo; types not named here reach the
                    // default case.
                    switch (CurrentDevice.Type)
                    {
                        case "UPT210":
                            txtDigitalOutputPulseDuration.IsEnabled = false;
                            break;

                        case "UPT2010":
                            // For this type the pulse duration is a fixed 150 shown in a disabled
                            // box, so the user sees the value but cannot change it.
                            txtDigitalOutputPulseDuration.Text = "150";
                            txtDigitalOutputPulseDuration.IsEnabled = false;
                            cbDigitalOutputVariable.Items.Clear();
                            // The list comes from the static variable table of the type, not from
                            // CurrentDevice.VariableList, and only variables whose names contain
                            // Imported, Exported or None are offered for pulse output.
                            foreach (Variable variable in DeviceTypes.UPT2010.VariableList)
                            {
                                if (variable.Name.Contains("Imported") || variable.Name.Contains("Exported") || variable.Name.Contains("None"))
                                {
                                    item = new ComboBoxItem();
                                    item.Content = variable.Name;
                                    item.Tag = variable.Code;
                                    cbDigitalOutputVariable.Items.Add(item);
                                }
                            }
                            break;


                        case "UPM304":
                            // Same pattern as the previous type: fixed 150 duration, disabled
                            // field, and only Imported, Exported or None variables from this
                            // type's own table.
                            txtDigitalOutputPulseDuration.Text = "150";
                            txtDigitalOutputPulseDuration.IsEnabled = false;
                            cbDigitalOutputVariable.Items.Clear();
                            foreach (Variable variable in DeviceTypes.UPM304.VariableList)
                            {
                                if (variable.Name.Contains("Imported") || variable.Name.Contains("Exported") || variable.Name.Contains("None"))
                                {
                                    item = new ComboBoxItem();
                                    item.Content = variable.Name;
                                    item.Tag = variable.Code;
                                    cbDigitalOutputVariable.Items.Add(item);
                                }
                            }
                            break;


                        case "UPM215":
                        // Both types share this case and therefore the UPM215 table; the duration
                        // box stays editable, and both text fields are reset to zero-filled
                        // defaults.
                        case "UPT2020":
                            txtDigitalOutputHysteresis.Text = "00";
                            txtDigitalOutputPulseDuration.Text = "000";
                            cbDigitalOutputVariable.Items.Clear();
                            foreach (Variable variable in DeviceTypes.UPM215.VariableList)
                            {
                                if (variable.Name.Contains("Imported") || variable.Name.Contains("Exported") || variable.Name.Contains("None"))
                                {

                                    // On top of the name filter, a code must be below 64 or
                                    // exactly 255; for example code 63 is listed, code 64 is
                                    // skipped, and code 255 is listed.
                                    if (variable.Code < 64 || variable.Code == 255)
                                    {

                                        item = new ComboBoxItem();
                                        item.Content = variable.Name;
                                        item.Tag = variable.Code;
                                        cbDigitalOutputVariable.Items.Add(item);
                                    }
                                }
                            }
                            break;


                        // Pulse duration is fixed at 150 and locked, with the name filter applied
                        // to this type's own table.
                        case "UPM307":
                            txtDigitalOutputPulseDuration.IsEnabled = false;
                            txtDigitalOutputPulseDuration.Text = "150";

                            cbDigitalOutputVariable.Items.Clear();
                            foreach (Variable variable in DeviceTypes.UPM307.VariableList)
                            {
                                if (variable.Name.Contains("Imported") || variable.Name.Contains("Exported") || variable.Name.Contains("None"))
                                {
                                    item = new ComboBoxItem();
                                    item.Content = variable.Name;
                                    item.Tag = variable.Code;
                                    cbDigitalOutputVariable.Items.Add(item);
                                }
                            }
                            break;

                        case "UPM315":
                        // Both types share the UPM315 variable table; the pulse duration is not
                        // touched here, so it keeps whatever value and enabled state it already
                        // had.
                        case "UPM3080":
                            txtDigitalOutputHysteresis.Text = "00";
                            cbDigitalOutputVariable.Items.Clear();
                            foreach (Variable variable in DeviceTypes.UPM315.VariableList)
                            {
                                // Availability filter: entries marked All always pass,
                                // EnhancedOnly entries pass only when IsEnhancedAvailable reports
                                // true for CurrentDevice.Flags, and StandardOnly entries pass only
                                // when it reports false.
                                if (variable.AvailableInStandard == DeviceTypes.UPM315.RegisterAvailability.All ||
                                    (DeviceTypes.UPM315.IsEnhancedAvailable(CurrentDevice.Flags) && variable.AvailableInStandard == DeviceTypes.UPM315.RegisterAvailability.EnhancedOnly) ||
                                    (!DeviceTypes.UPM315.IsEnhancedAvailable(CurrentDevice.Flags) && variable.AvailableInStandard == DeviceTypes.UPM315.RegisterAvailability.StandardOnly))
                                {
                                    if (variable.Name.Contains("Imported") || variable.Name.Contains("Exported") || variable.Name.Contains("None"))
                                    {

                                        // Only codes below 256 are listed, so a code of 255
                                        // appears and 256 is dropped even when its name and
                                        // availability qualify.
                                        if (variable.Code < 256)
                                        {

                                            item = new ComboBoxItem();
                                            item.Content = variable.Name;
                                            item.Tag = variable.Code;
                                            cbDigitalOutputVariable.Items.Add(item);
                                        }

                                    }
                                }
                            }

                            break;


                        case "UPM310":
                        // These types read the UPM310 table but still test availability with the
                        // UPM315 enum and IsEnhancedAvailable, so the same three-way rule applies.
                        case "UPM3060":
                            txtDigitalOutputHysteresis.Text = "00";
                            cbDigitalOutputVariable.Items.Clear();
                            foreach (Variable variable in DeviceTypes.UPM310.VariableList)
                            {
                                if (variable.AvailableInStandard == DeviceTypes.UPM315.RegisterAvailability.All ||
                                    (DeviceTypes.UPM315.IsEnhancedAvailable(CurrentDevice.Flags) && variable.AvailableInStandard == DeviceTypes.UPM315.RegisterAvailability.EnhancedOnly) ||
                                    (!DeviceTypes.UPM315.IsEnhancedAvailable(CurrentDevice.Flags) && variable.AvailableInStandard == DeviceTypes.UPM315.RegisterAvailability.StandardOnly))
                                {
                                    if (variable.Name.Contains("Imported") || variable.Name.Contains("Exported") || variable.Name.Contains("None"))
                                    {

                                        if (variable.Code < 256)
                                        {

                                            item = new ComboBoxItem();
                                            item.Content = variable.Name;
                                            item.Tag = variable.Code;
                                            cbDigitalOutputVariable.Items.Add(item);
                                        }

                                    }
                                }
                            }
                            break;

                        // These types share the UPM3100 table and use a locked pulse duration of
                        // 500 rather than 150.
                        case "UPM3100":
                        case "UPM6100":
                            txtDigitalOutputHysteresis.Text = "00";
                            txtDigitalOutputPulseDuration.IsEnabled = false;
                            txtDigitalOutputPulseDuration.Text = "500";
                            cbDigitalOutputVariable.Items.Clear();
                            foreach (Variable variable in DeviceTypes.UPM3100.VariableList)
                            {
                                if (variable.AvailableInStandard == DeviceTypes.UPM315.RegisterAvailability.All ||
                                    (DeviceTypes.UPM315.IsEnhancedAvailable(CurrentDevice.Flags) && variable.AvailableInStandard == DeviceTypes.UPM315.RegisterAvailability.EnhancedOnly) ||
                                    (!DeviceTypes.UPM315.IsEnhancedAvailable(CurrentDevice.Flags) && variable.AvailableInStandard == DeviceTypes.UPM315.RegisterAvailability.StandardOnly))
                                {
                                    if (variable.Name.Contains("Imported") || variable.Name.Contains("Exported") || variable.Name.Contains("None"))
                                    {

                                        // The same below-256 code limit applies here as for the
                                        // UPM315 and UPM310 groups.
                                        if (variable.Code < 256)
                                        {

                                            item = new ComboBoxItem();
                                            item.Content = variable.Name;
                                            item.Tag = variable.Code;
                                            cbDigitalOutputVariable.Items.Add(item);
                                        }

                                    }
                                }
                            }
                            break;

                        // This type builds its list from CurrentDevice.VariableList instead of a
                        // static table, and leaves the duration text as it was while locking the
                        // box.
                        case "UPM209":
                            txtDigitalOutputPulseDuration.IsEnabled = false;
                            cbDigitalOutputVariable.Items.Clear();

                            foreach (Variable variable in CurrentDevice.VariableList)
                            {
                                // A variable is offered when its code is between 122 and 173
                                // inclusive and ParamAvailable accepts its name for this device,
                                // or when its code is 0; for example 121 and 174 are skipped,
                                // while 122 and 173 pass if available.
                                if ((variable.Code >= 122 && variable.Code <= 173 && Classes.MeasurementParameter.ParamAvailable(variable.Name, CurrentDevice)) || variable.Code == 0)
                                {
                                    item = new ComboBoxItem();

                                    // Code 0 is shown through the none resource instead of its
                                    // stored name, so its text follows the resource dictionary.
                                    if (variable.Code == 0)
                                    {
                                        item.SetResourceReference(ContentControl.ContentProperty, "comboBoxItemNone");
                                    }
                                    else
                                    {
                                        item.Content = variable.Name;
                                        if (CurrentDevice.wiringMode == Device.WiringMode.Phase1)
                                        {
                                            // In single-phase wiring every occurrence of SYS in
                                            // the name is replaced by 1, so a name containing SYS
                                            // shows 1 in that place instead.
                                            item.Content = item.Content.ToString().Replace("SYS", "1");
                                        }
                                    }
                                    item.Tag = variable.Code;
                                    cbDigitalOutputVariable.Items.Add(item);
                                }

                            }
                            // The first entry built by the loop is selected, so the combo never
                            // starts empty when the list has any items.
                            cbDigitalOutputVariable.SelectedIndex = 0;

                            break;
                        default:
                            // Types without their own case get an empty, editable pulse duration,
                            // and their variable combo is left untouched.
                            txtDigitalOutputPulseDuration.IsEnabled = true;
                            txtDigitalOutputPulseDuration.Text = "";
                            break;

                    }




                }
                catch { }

                // Hysteresis is disabled after the switch as well as hidden, whichever case ran or
                // threw.
                txtDigitalOutputHysteresis.IsEnabled = false;





            }
            else // Threshold
            {
                // Threshold mode shows and enables the hysteresis field again and reuses the
                // coefficient field as the threshold value.
                txtDigitalOutputHysteresis.Visibility = Visibility.Visible;
                // Re-enabling is needed because the pulse branch disables this field, and it stays
                // disabled across switches until this point.
                txtDigitalOutputHysteresis.IsEnabled = true;
                txtDigitalOutputPulseCoefficient.Visibility = Visibility.Visible;
                lblHysteresis.Visibility = Visibility.Visible;

                // The coefficient box now takes a threshold value, so its input mask is replaced
                // here.
                txtDigitalOutputPulseCoefficient.InputMask = "9999999999";
                txtDigitalOutputHysteresis.InputMask = "50%";
                // The multiplier label is cleared because a threshold value carries no multiplier.
                lblDigitalOutputPulseCoefficientMultiplier.Content = "";


                // Clearing removes the single pulse item before the two threshold modes are added;
                // their order sets which index means which mode.
                cbDigitalOutputMode.Items.Clear();

                ComboBoxItem item = new ComboBoxItem();
                item.SetResourceReference(ContentControl.ContentProperty, "comboBoxItemThresholdWithUpperLimit");
                item.Tag = (int)Device.DigitalOutputProgrammingMode.ThresholdWithUpperLimit;
                cbDigitalOutputMode.Items.Add(item);

                // The lower-limit item goes in second, so index 1 refers to it in the device cases
                // below.
                item = new ComboBoxItem();
                item.SetResourceReference(ContentControl.ContentProperty, "comboBoxItemThresholdWithLowerLimit");
                item.Tag = (int)Device.DigitalOutputProgrammingMode.ThresholdWithLowerLimit;
                cbDigitalOutputMode.Items.Add(item);

                // Upper limit is the default selection and the combo is unlocked; device cases
                // below may override both.
                cbDigitalOutputMode.SelectedIndex = 0;
                cbDigitalOutputMode.IsEnabled = true;

                // Types without a case here keep the two-mode choice enabled and leave the
                // variable list and delay combo as they were.
                switch (CurrentDevice.Type)
                {
                    case "UPT2010":
                        cbDigitalOutputMode.IsEnabled = false;
                        // This type allows only the lower-limit threshold, so index 1 is forced
                        // and the combo locked.
                        cbDigitalOutputMode.SelectedIndex = 1;

                        // The delay combo is shown with its first entry selected, since threshold
                        // programming uses a delay for this type.
                        cbDigitalOutputDelay.Visibility = Visibility.Visible;
                        cbDigitalOutputDelay.SelectedIndex = 0;
                        cbDigitalOutputVariable.Items.Clear();
                        foreach (Variable variable in DeviceTypes.UPT2010.VariableList)
                        {
                            // Threshold output lists the opposite set to pulse: names without
                            // Imported or Exported whose wiring mask overlaps the current wiring
                            // mode, plus any None entry, which passes regardless of the mask.
                            if (((!variable.Name.Contains("Imported")) && (!variable.Name.Contains("Exported")) &&
                                ((variable.WiringMode & (long)CurrentDevice.wiringMode) != 0)) || variable.Name.Contains("None"))
                            {
                                item = new ComboBoxItem();
                                item.Content = variable.Name;
                                item.Tag = variable.Code;
                                cbDigitalOutputVariable.Items.Add(item);
                            }
                        }
                        break;


                    case "UPM304":
                        // Same as the previous type: lower-limit mode only, delay shown with its
                        // first entry, and the same name and wiring filter on its own table.
                        cbDigitalOutputMode.IsEnabled = false;
                        cbDigitalOutputMode.SelectedIndex = 1;

                        cbDigitalOutputDelay.Visibility = Visibility.Visible;
                        cbDigitalOutputDelay.SelectedIndex = 0;
                        cbDigitalOutputVariable.Items.Clear();
                        foreach (Variable variable in DeviceTypes.UPM304.VariableList)
                        {
                            if (((!variable.Name.Contains("Imported")) && (!variable.Name.Contains("Exported")) &&
                                ((variable.WiringMode & (long)CurrentDevice.wiringMode) != 0)) || variable.Name.Contains("None"))
                            {
                                item = new ComboBoxItem();
                                item.Content = variable.Name;
                                item.Tag = variable.Code;
                                cbDigitalOutputVariable.Items.Add(item);
                            }
                        }
                        break;


                    case "UPM215":
                        // Only UPM215 has a threshold case in this group, so a UPT2020 keeps its
                        // previous variable list in threshold mode.
                        cbDigitalOutputVariable.Items.Clear();
                        foreach (Variable variable in DeviceTypes.UPM215.VariableList)
                        {
                            // Only codes below 64 are allowed here, but because of the operator
                            // grouping a None entry is listed whatever its code.
                            if (((!variable.Name.Contains("Imported")) && (!variable.Name.Contains("Exported")) && variable.Code < 64 && 
                                ((variable.WiringMode & (long)CurrentDevice.wiringMode) != 0)) || variable.Name.Contains("None"))
                            {
                                item = new ComboBoxItem();
                                item.Content = variable.Name;
                                item.Tag = variable.Code;
                                cbDigitalOutputVariable.Items.Add(item);
                            }
                        }
                        break;


                    case "UPM307":
                        cbDigitalOutputVariable.Items.Clear();
                        foreach (Variable variable in DeviceTypes.UPM307.VariableList)
                        {
                            if (((!variable.Name.Contains("Imported")) && (!variable.Name.Contains("Exported")) &&
                                ((variable.WiringMode & (long)CurrentDevice.wiringMode) != 0)) || variable.Name.Contains("None"))
                            {
                                item = new ComboBoxItem();
                                item.Content = variable.Name;
                                item.Tag = variable.Code;
                                cbDigitalOutputVariable.Items.Add(item);
                            }
                        }

                        // The delay combo is shown after the list is built, with its first entry
                        // selected, and the two-mode combo stays enabled for this type.
                        cbDigitalOutputDelay.Visibility = Visibility.Visible;
                        cbDigitalOutputDelay.SelectedIndex = 0;

                        break;

                    case "UPM315":
                    case "UPM3080":
                        cbDigitalOutputVariable.Items.Clear();
                        foreach (Variable variable in DeviceTypes.UPM315.VariableList)
                        {
                            // Same three-way availability rule as in the pulse branch, based on
                            // CurrentDevice.Flags.
                            if (variable.AvailableInStandard == DeviceTypes.UPM315.RegisterAvailability.All ||
                                (DeviceTypes.UPM315.IsEnhancedAvailable(CurrentDevice.Flags) && variable.AvailableInStandard == DeviceTypes.UPM315.RegisterAvailability.EnhancedOnly) ||
                                 (!DeviceTypes.UPM315.IsEnhancedAvailable(CurrentDevice.Flags) && variable.AvailableInStandard == DeviceTypes.UPM315.RegisterAvailability.StandardOnly))
                            {
                                // Inside the availability filter, codes must be below 256 with
                                // matching wiring, while None entries bypass both the code limit
                                // and the wiring test.
                                if (((!variable.Name.Contains("Imported")) && (!variable.Name.Contains("Exported")) && variable.Code < 256 &&
                                ((variable.WiringMode & (long)CurrentDevice.wiringMode) != 0)) || variable.Name.Contains("None"))
                                {
                                    item = new ComboBoxItem();
                                    item.Content = variable.Name;
                                    item.Tag = variable.Code;
                                    cbDigitalOutputVariable.Items.Add(item);
                                }
                            }
                        }

                        break;


                    case "UPM310":
                    case "UPM3060":
                        cbDigitalOutputVariable.Items.Clear();
                        foreach (Variable variable in DeviceTypes.UPM310.VariableList)
                        {
                            if (variable.AvailableInStandard == DeviceTypes.UPM315.RegisterAvailability.All ||
                                (DeviceTypes.UPM315.IsEnhancedAvailable(CurrentDevice.Flags) && variable.AvailableInStandard == DeviceTypes.UPM315.RegisterAvailability.EnhancedOnly) ||
                                (!DeviceTypes.UPM315.IsEnhancedAvailable(CurrentDevice.Flags) && variable.AvailableInStandard == DeviceTypes.UPM315.RegisterAvailability.StandardOnly))
                            {
                                // Same rule as the UPM315 group: below 256, matching wiring, or a
                                // None entry.
                                if (((!variable.Name.Contains("Imported")) && (!variable.Name.Contains("Exported")) && variable.Code < 256 && 
                                     ((variable.WiringMode & (long)CurrentDevice.wiringMode) != 0)) || variable.Name.Contains("None"))
                                {
                                    item = new ComboBoxItem();
                                    item.Content = variable.Name;
                                    item.Tag = variable.Code;
                                    cbDigitalOutputVariable.Items.Add(item);
                                }
                            }
                        }
                        break;

                    case "UPM3100":
                    case "UPM6100":
                        cbDigitalOutputVariable.Items.Clear();
                        foreach (Variable variable in DeviceTypes.UPM3100.VariableList)
                        {
                            if (variable.AvailableInStandard == DeviceTypes.UPM315.RegisterAvailability.All ||
                                (DeviceTypes.UPM315.IsEnhancedAvailable(CurrentDevice.Flags) && variable.AvailableInStandard == DeviceTypes.UPM315.RegisterAvailability.EnhancedOnly) ||
                                (!DeviceTypes.UPM315.IsEnhancedAvailable(CurrentDevice.Flags) && variable.AvailableInStandard == DeviceTypes.UPM315.RegisterAvailability.StandardOnly))
                            {
                                // Unlike the two groups above, this group applies no code limit in
                                // threshold mode, only the name and wiring filter.
                                if (((!variable.Name.Contains("Imported")) && (!variable.Name.Contains("Exported")) && 
                                     ((variable.WiringMode & (long)CurrentDevice.wiringMode) != 0)) || variable.Name.Contains("None"))
                                {
                                    item = new ComboBoxItem();
                                    item.Content = variable.Name;
                                    item.Tag = variable.Code;
                                    cbDigitalOutputVariable.Items.Add(item);
                                }
                            }
                        }

                        break;


                    case "UPM209":
                        cbDigitalOutputVariable.Items.Clear();
                        cbDigitalOutputDelay.Visibility = Visibility.Visible;
                        // For this type the delay combo is shown but disabled, so its value is
                        // visible and cannot be edited.
                        cbDigitalOutputDelay.IsEnabled = false;

                        foreach (Variable variable in CurrentDevice.VariableList)
                        {
                            // Threshold mode lists codes below 122 or above 176 that
                            // ParamAvailable accepts, plus code 0; for example 121 and 177
                            // qualify, while 150 is skipped.
                            if (((variable.Code < 122 || variable.Code > 176) && Classes.MeasurementParameter.ParamAvailable(variable.Name, CurrentDevice)) || variable.Code == 0)
                            {
                                item = new ComboBoxItem();

                                if (variable.Code == 0)
                                {
                                    item.SetResourceReference(ContentControl.ContentProperty, "comboBoxItemNone");
                                }
                                else
                                {
                                    item.Content = variable.Name;
                                    if (CurrentDevice.wiringMode == Device.WiringMode.Phase1)
                                    {
                                        item.Content = item.Content.ToString().Replace("SYS", "1");
                                    }
                                }
                                item.Tag = variable.Code;
                                cbDigitalOutputVariable.Items.Add(item);
                            }

                        }
                        // The first entry is selected so that the variable combo has a selection
                        // after it is rebuilt.
                        cbDigitalOutputVariable.SelectedIndex = 0;

                        break;
                }




                // The signal value label is reset and hidden, because threshold mode does not show
                // it.
                lblDigitalOutputSignalValue.Content = "N/A";
                lblDigitalOutputSignalValue.Visibility = Visibility.Hidden;
                // The same label that reads as a weight in pulse mode is switched to the threshold
                // resource, to match the coefficient box now holding a threshold.
                lblPulseCoeff.SetResourceReference(Label.ContentProperty, "labelThreshold");
                lblPulseDuration.Content = "Delay";






            }



        }

        /// <summary>
        /// Writes the changed General-tab settings (ParametersFC) on a worker thread; ParametersFC
        /// makes the setup-enable write after the user confirms, and clears WriteParameters when
        /// it has finished.
        /// </summary>
        private void btnGeneralUpdate_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.WriteParameters = true;
            Thread thread = new Thread(ParametersFC);
            thread.Start();
        }

        /// <summary>
        /// For UPM309 devices only, writes a fixed eight-byte sequence as four registers starting
        /// at 0x4000; for every other type it does nothing. btnSyncDateTime_Click calls it on its
        /// worker thread before the RTC write.
        /// </summary>
        private void EnableSetupOperation()
        {
            if (CurrentDevice.upmType == Device.UPMType.UPM309)
            {
                byte[] d = new byte[8] { 0xFE, 0xDC, 0xBA, 0x98, 0x76, 0x54, 0x32, 0x10 };
                ParentMainWindow.WriteRegisters(CurrentDevice, 0x4000, 4, d);
            }
        }

        private void btnSyncDateTime_Click(object sender, RoutedEventArgs e)
        {
            DateTime TimeStamp = DateTime.Now;
            // The date is put together from separate dd, MM and yy parts joined with a literal
            // slash, so the text is dd/MM/yy no matter which date separator the culture uses.
            txtGeneralDate.Text = TimeStamp.ToString("dd") + "/" + TimeStamp.ToString("MM") + "/" + TimeStamp.ToString("yy");

            // The invariant culture keeps colons as separators, which the parser below splits on.
            txtGeneralTime.Text = TimeStamp.ToString("HH:mm:ss", CultureInfo.InvariantCulture);

            MainWindow.WriteParameters = true;
            // Ten bytes are allocated, but only the first four get the timestamp; the rest stay
            // zero.
            byte[] Data = new byte[10];
            ModbusRegister Register = null;
            Thread thread = new Thread(() =>
            {
                // Invoke runs synchronously on the UI thread, so the overlay is shown and the
                // controls are disabled before the worker goes on to any device traffic.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    LoadingControl.Visibility = Visibility.Visible;
                    stackPanelControls.IsEnabled = false;
                    ParentMainWindow.mainStackPanel.IsEnabled = false;
                }));

                try
                {
                    // The enable sequence must come before the RTC write; the call returns with no
                    // effect for devices other than UPM309.
                    EnableSetupOperation();
                    // The text boxes are read inside Dispatcher.Invoke because WPF controls may
                    // only be accessed from the UI thread that owns them.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            int year, month, day, hour, minute, second;
                            string datetime = txtGeneralDate.Text;

                            datetime = datetime.Replace('_', '\0');
                            // The day is the text before the first slash; the rest is then cut
                            // down to what follows it, and the same step yields the month.
                            day = int.Parse(datetime.Substring(0, datetime.IndexOf('/')));
                            datetime = datetime.Substring(datetime.IndexOf('/') + 1);
                            month = int.Parse(datetime.Substring(0, datetime.IndexOf('/')));
                            datetime = datetime.Substring(datetime.IndexOf('/') + 1);
                            // The two remaining digits are read as a year in the 2000 to 2099
                            // range by adding 2000.
                            year = int.Parse(datetime) + 2000;

                            datetime = txtGeneralTime.Text;
                            datetime = datetime.Replace('_', '\0');
                            // The time is split on colons in the same way as the date, giving
                            // hour, minute and second.
                            hour = int.Parse(datetime.Substring(0, datetime.IndexOf(':')));
                            datetime = datetime.Substring(datetime.IndexOf(':') + 1);
                            minute = int.Parse(datetime.Substring(0, datetime.IndexOf(':')));
                            datetime = datetime.Substring(datetime.IndexOf(':') + 1);
                            second = int.Parse(datetime);

                            // An out-of-range part, such as month 13, makes the DateTime
                            // constructor throw, and the catch below leaves Data unchanged.
                            TimeStamp = new DateTime(year, month, day, hour, minute, second);
                            // The timestamp is the whole number of seconds between the entered
                            // local time and the fixed 1970 base in the subtraction, with no
                            // time-zone conversion.
                            UInt64 ts = Convert.ToUInt64((TimeStamp-new DateTime(1970,1,1,0,0,0)).TotalSeconds);
                            // The low 32 bits are stored most significant byte first; for example
                            // ts = 86400 = 0x00015180 gives bytes 00, 01, 51, 80.
                            Data[0] = (byte)((ts & 0xFF000000) >> 24);
                            Data[1] = (byte)((ts & 0x00FF0000) >> 16);
                            Data[2] = (byte)((ts & 0x0000FF00) >> 8);
                            Data[3] = (byte)((ts & 0x000000FF));
                        }
                        catch { }
                    }));

                    // The RTC register is looked up by name in the device's setup register list;
                    // when it is not found, nothing is written.
                    Register = SearchParameter("RTC", CurrentDevice.MBSetupRegisters);
                    if (Register != null)
                    {
                        UpdateModbusRegister(Register, Data);
                    }
                }
                catch { }
                // The overlay and controls are restored after the try/catch, so the UI is unlocked
                // even when parsing or the write fails.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    LoadingControl.Visibility = Visibility.Hidden;
                    stackPanelControls.IsEnabled = true;
                    ParentMainWindow.mainStackPanel.IsEnabled = true;
                }));


                // The flag is cleared only after the UI has been restored, at the very end of the
                // worker.
                MainWindow.WriteParameters = false;
            });
            thread.Start();
        }

        /// <summary>
        /// Writes the reset choices of the reset tab (AsyncWriteSetup) on a worker thread.
        /// AsyncWriteSetup clears WriteParameters when it has finished.
        /// </summary>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.WriteParameters = true;
            Thread thread = new Thread(AsyncWriteSetup);
            thread.Start();
        }

        /// <summary>
        /// Resets the stored maximum demand values when the user has picked a reset choice. The
        /// worker shows the loading overlay, reads the selection on the UI thread, writes it to the
        /// MAX DMD VALUES RESET register for the supported types, then restores the UI and clears
        /// WriteParameters.
        /// </summary>
        private void btnRecordingReset_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.WriteParameters = true;
            byte[] Data = new byte[10];
            int Value = 0;

            Thread thread = new Thread(() =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    LoadingControl.Visibility = Visibility.Visible;
                    stackPanelControls.IsEnabled = false;
                    ParentMainWindow.mainStackPanel.IsEnabled = false;
                }));
                // Only the six listed types perform a write; any other type just shows and hides
                // the overlay.
                switch (CurrentDevice.Type)
                {
                    case "UPM215":
                    case "UPM315":
                    case "UPM3080":
                    case "UPM310":
                    case "UPM3060":
                    case "UPT2020":
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            try
                            {
                                // The selected item's Tag must hold a boxed int; a missing
                                // selection or a Tag of another type throws, and Value falls back
                                // to 0.
                                Value = (int)((ComboBoxItem)cbRecordingMaxDMDValuesReset.SelectedItem).Tag;
                            }
                            catch
                            {
                                Value = 0;
                            }
                        }));

                        ModbusRegister Register = SearchParameter("MAX DMD VALUES RESET", CurrentDevice.MBSetupRegisters);
                        // Value is sent as one big-endian 16-bit word; for example 3 gives bytes
                        // 0x00 and 0x03, and 0x0102 gives 0x01 and 0x02.
                        Data[0] = (byte)((Value & 0xFF00) >> 8);
                        Data[1] = (byte)(Value & 0xFF);
                        // A value of 0 means no reset was chosen, so the register is written only
                        // for positive values, and only when the lookup found it.
                        if (Value > 0 && Register != null)
                        {
                            UpdateModbusRegister(Register, Data);
                        }
                        break;

                   
                }

                // The overlay and controls are restored after the switch whatever the device type,
                // then WriteParameters is cleared.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    LoadingControl.Visibility = Visibility.Hidden;
                    stackPanelControls.IsEnabled = true;
                    ParentMainWindow.mainStackPanel.IsEnabled = true;
                }));

                MainWindow.WriteParameters = false;
                
            });
            thread.Start();
        }

   

        #endregion

     
            
      
    }
}
