/*
 * Configures the device setup panel for the connected device type. On the UI thread it first puts
 * every control into a common base state, then switches on CurrentDevice.Type to enable, hide and
 * fill the controls that type supports. Combo box items carry display text in Content and a
 * numeric code in Tag, and the same label can carry different Tag numbers on different types.
 * Selection handlers are detached at the start and attached again at the end, so the rebuilding
 * does not raise them. Some cases pass further setup to DoTouPBoxCalendar_old, DoTouPBoxItems or
 * DrawRTmAMComboBoxes; an unknown type keeps the base state.
 */
using System;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;


namespace WintoolNET209
{
    /// <summary>
    /// Interaction logic for DeviceSetup: DrawControls
    /// </summary>
    public partial class DeviceSetup : UserControl, IUserControlInvoke
    {
        /// <summary>
        /// Rebuilds the panel for the current CurrentDevice.Type and can run again whenever the
        /// device changes. Each list it fills is cleared first, and the eight UPM209 recording rows
        /// are built once and reused after that. CurrentDevice.Type, and for UPM209 also
        /// CurrentDevice.fw_ver, are read inside the delegate, so both must hold the new device's
        /// values before the call.
        /// </summary>
        public void DrawControls()
        {
            // Dispatcher.Invoke runs the delegate synchronously on the thread that owns this
            // control, and the calling thread waits until it finishes. WPF controls may only be
            // touched from their owning thread, so this lets a background thread call DrawControls
            // directly. An exception thrown inside the delegate comes back to the caller of
            // Invoke, and any controls changed before the throw stay changed.
            this.Dispatcher.Invoke(new Action(delegate()
            {
                this.cbChangeBaudRate.SelectedIndex = 0;

                //Disable all unsupported fields
                this.tabSetupMinAvgMaxRecording.IsEnabled = false;
                this.tabSetupInput.IsEnabled = false;
                // Emptying Text along with disabling the box stops a value left by an earlier
                // call, or by an earlier device, from showing in a field the new type cannot use.
                // The same pairing is used below for the date, time, synchronization, PT ratio and
                // VT fields.
                this.txtBackLightOnTime.IsEnabled = false;
                this.txtBackLightOnTime.Text = "";
                this.cbCurrentInput.IsEnabled = false;
                // Day of week, date and time start disabled here. UPM209 enables only date and
                // time. UPT2020/UPM215, UPM315/UPM3080, UPM310/UPM3060 and UPM3100/UPM6100 enable
                // all three.
                this.cbGeneralDayOfWeek.IsEnabled = false;
                this.txtGeneralDate.IsEnabled = false;
                this.txtGeneralDate.Text = "";
                this.txtGeneralTime.IsEnabled = false;
                this.txtGeneralTime.Text = "";
                // Both programming radio buttons start disabled. Most cases turn them back on;
                // UPT210 leaves them disabled and instead checks the pulse button, so its choice
                // cannot be changed there.
                this.rbDigitalOutputPulseProgramming.IsEnabled = false;
                this.rbDigitalOutputThresholdProgramming.IsEnabled = false;
                // cbLanguage stays disabled unless a case fills and enables its list.
                // UPT2020/UPM215, UPM307, UPM315/UPM3080 and UPM3100/UPM6100 do this; UPM209 sets
                // it disabled again explicitly.
                this.cbLanguage.IsEnabled = false;

                // Of these six controls, UPM315/UPM3080 enables date format, time format, demand
                // calculation, synchronization mode and frequency, and UPM3100/UPM6100 enables the
                // same five. UPM209 enables demand calculation only. cbRecordingStartStopMode is
                // enabled in the UPM315/UPM3080 and UPM310/UPM3060 cases.
                this.cbDateFormat.IsEnabled = false;
                this.cbTimeFormat.IsEnabled = false;
                this.cbDemandCalculationMode.IsEnabled = false;
                this.cbSynchronizationMode.IsEnabled = false;
                this.txtSynchronizationHz.IsEnabled = false;
                this.txtSynchronizationHz.Text = "";
                this.cbRecordingStartStopMode.IsEnabled = false;

                // gbSetPoint is enabled again by UPM315/UPM3080 and UPM310/UPM3060, and
                // tabWaveformCaptureRecording by UPM315/UPM3080. tabSetupRecordings is turned on
                // only in the UPM209 case. tabTimeOfUse, tabTimeOfUseHolidays and tabSetPoint are
                // not set true anywhere in this method.
                this.gbSetPoint.IsEnabled = false;
                this.tabSetupRecordings.IsEnabled = false;
                this.tabTimeOfUse.IsEnabled = false;
                this.tabTimeOfUseHolidays.IsEnabled = false;
                this.tabSetPoint.IsEnabled = false;
                this.tabWaveformCaptureRecording.IsEnabled = false;

                // Every call makes these six tabs visible again before the switch, and only the
                // UPM209 case collapses them. So after a UPM209 session, drawing any other type
                // brings the tabs back. Being visible does not make them usable; their IsEnabled
                // values were set just above.
                this.tabSetupInput.Visibility = System.Windows.Visibility.Visible;
                this.tabSetupMinAvgMaxRecording.Visibility = System.Windows.Visibility.Visible;
                this.tabWaveformCaptureRecording.Visibility = System.Windows.Visibility.Visible;
                this.tabSetPoint.Visibility = System.Windows.Visibility.Visible;
                this.tabTimeOfUse.Visibility = System.Windows.Visibility.Visible;
                this.tabTimeOfUseHolidays.Visibility = System.Windows.Visibility.Visible;

                // These four start enabled for every type. The EnergyCounter case disables all of
                // them again, and UPM3100/UPM6100 disables txtPTRatio.
                this.tabSetupOutput.IsEnabled = true;
                this.txtCTRatio.IsEnabled = true;
                this.cbWiringMode.IsEnabled = true;
                this.cbDemandIntegrationTime.IsEnabled = true;

                // The PT ratio mask starts empty and its text is cleared. Each named case except
                // EnergyCounter sets its own mask: "999999" for UPM209, "9999" for UPT210,
                // UPT2010/UPM304 and UPM307, and "9999.999" for the rest. EnergyCounter and
                // unknown types keep the empty mask.
                this.txtPTRatio.IsEnabled = true;
                this.txtPTRatio.InputMask = "";
                // Every type gets this pulse coefficient mask except UPM3100/UPM6100, whose case
                // replaces it with "999.999%".
                this.txtDigitalInputPulseCoefficient.InputMask = "99.99%";
                this.txtPTRatio.Text = "";
                // The voltage input, VT primary and secondary values and VT multiplier are enabled
                // only by UPM3100/UPM6100, which also fills the voltage input and multiplier
                // lists. Clearing the two VT texts keeps values from an earlier device out of view
                // while the fields are disabled.
                this.cbVoltageInput.IsEnabled = false;
                this.txtVTPrimaryValue.IsEnabled = false;
                this.txtVTPrimaryValue.Text = "";
                this.txtVTSecondaryValue.IsEnabled = false;
                this.txtVTSecondaryValue.Text = "";
                this.cbVTMultiplier.IsEnabled = false;
                // cbEnergyCountersSpeed and gbExternalModule are turned back on only in the
                // UPM3100/UPM6100 case, which also fills the speed list and the external module
                // lists.
                this.cbEnergyCountersSpeed.IsEnabled = false;
                // The multiplier starts enabled. UPM315/UPM3080 keeps it enabled, while
                // UPM310/UPM3060 and UPM3100/UPM6100 disable it in their cases.
                this.cbDigitalInputMultiplier.IsEnabled = true;
                this.gbExternalModule.IsEnabled = false;
                // Both partial counter combos are enabled only in the EnergyCounter case, which
                // also fills them. For every other type they stay disabled with no selection.
                this.cbPartialECSelection.IsEnabled = false;
                this.cbPartialECSet.IsEnabled = false;
                // The raw serial settings write (registers 1299-1301) is the energy counter's.
                this.btnApplyChanges.Visibility = Visibility.Collapsed;
                // The schedule list is emptied here; DoTouPBoxCalendar_old refills it and attaches
                // its handler again, so the handler is detached first and Clear does not fire it.
                this.cbTimeOfUseSchedule.SelectionChanged -= cbDigitalOutput_SelectionChanged;
                this.cbTimeOfUseSchedule.Items.Clear();

                // These four combos share cbDigitalOutput_SelectionChanged. Detaching it here
                // means the Items.Clear and SelectedIndex = 0 steps below do not run the handler
                // against half-built lists. The matching += at the end of the delegate attaches it
                // once more. Because each -= comes before each +=, repeated calls leave one
                // subscription per combo instead of adding another each time.
                this.cbDigitalOutput.SelectionChanged -= cbDigitalOutput_SelectionChanged;
                this.cbAnalogOutput.SelectionChanged -= cbDigitalOutput_SelectionChanged;
                this.cbDigitalInput.SelectionChanged -= cbDigitalOutput_SelectionChanged;
                this.cbSetPoint.SelectionChanged -= cbDigitalOutput_SelectionChanged;

                // A ComboBoxItem is an element that can belong to only one items collection. For
                // that reason a new one is created before every Add, and this variable only holds
                // the item currently being filled.
                ComboBoxItem itemTmp;

                // This base wiring list stays in use for UPT210, EnergyCounter and unknown types,
                // because only those cases do not rebuild it. Tag follows the label: "1-phase"
                // carries 1, "3-phase 3Wire/3CT" carries 3 and "3-phase 4Wire/3CT" carries 4.
                // Other cases number the same labels differently.
                this.cbWiringMode.Items.Clear();
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "1-phase";
                itemTmp.Tag = 1;
                this.cbWiringMode.Items.Add(itemTmp);
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "3-phase 3Wire/3CT";
                itemTmp.Tag = 3;
                this.cbWiringMode.Items.Add(itemTmp);
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "3-phase 4Wire/3CT";
                itemTmp.Tag = 4;
                this.cbWiringMode.Items.Add(itemTmp);

                // MaxLength limits how many characters can be typed into each ratio box, whatever
                // mask a case sets below. No case changes these two limits.
                this.txtCTRatio.MaxLength = 4;
                this.txtPTRatio.MaxLength = 4;

                // Tag holds the integration time as a plain number while Content shows it
                // zero-padded, so "05" carries 5 and "60" carries 60. Only the UPM209 case
                // replaces this list; its list runs from 5 to 60, includes 45, and has no 1 or 3.
                this.cbDemandIntegrationTime.Items.Clear();
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "01";
                itemTmp.Tag = 1;
                this.cbDemandIntegrationTime.Items.Add(itemTmp);
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "03";
                itemTmp.Tag = 3;
                this.cbDemandIntegrationTime.Items.Add(itemTmp);
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "05";
                itemTmp.Tag = 5;
                this.cbDemandIntegrationTime.Items.Add(itemTmp);
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "10";
                itemTmp.Tag = 10;
                this.cbDemandIntegrationTime.Items.Add(itemTmp);
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "15";
                itemTmp.Tag = 15;
                this.cbDemandIntegrationTime.Items.Add(itemTmp);
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "30";
                itemTmp.Tag = 30;
                this.cbDemandIntegrationTime.Items.Add(itemTmp);
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "60";
                itemTmp.Tag = 60;
                this.cbDemandIntegrationTime.Items.Add(itemTmp);

                // Base energy reset list with a "none" entry (Tag 0) and a single reset (Tag 1).
                // UPT2010/UPM304, UPT2020/UPM215, UPM307 and UPM3100/UPM6100 replace it. UPM209,
                // UPT210, EnergyCounter, UPM315/UPM3080 and UPM310/UPM3060 keep it.
                this.cbEnergyCounterReset.Items.Clear();
                itemTmp = new ComboBoxItem();
                // SetResourceReference binds Content to the resource key dynamically. The text is
                // looked up in the resource dictionaries and follows later changes to that
                // resource, for example when a dictionary is swapped. A missing key leaves the
                // item blank instead of throwing.
                itemTmp.SetResourceReference(ComboBoxItem.ContentProperty, "comboBoxItemNone");
                itemTmp.Tag = 0;
                this.cbEnergyCounterReset.Items.Add(itemTmp);
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "Reset Energy Counter";
                itemTmp.Tag = 1;
                this.cbEnergyCounterReset.Items.Add(itemTmp);

                // Base reset list with Tags 0 to 4 in display order. UPT2010/UPM304 and UPM307
                // shrink it to "None" and "Reset all", and UPM3100/UPM6100 replaces it with six
                // DMD and MIN/MAX entries numbered 0 to 5.
                this.cbValuesReset.Items.Clear();
                itemTmp = new ComboBoxItem();
                itemTmp.SetResourceReference(ComboBoxItem.ContentProperty, "comboBoxItemNone");
                itemTmp.Tag = 0;
                this.cbValuesReset.Items.Add(itemTmp);
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "Reset Only Peak Values";
                itemTmp.Tag = 1;
                this.cbValuesReset.Items.Add(itemTmp);
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "Reset DMD Peak Values";
                itemTmp.Tag = 2;
                this.cbValuesReset.Items.Add(itemTmp);
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "Reset DMD Values";
                itemTmp.Tag = 3;
                this.cbValuesReset.Items.Add(itemTmp);
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "Reset all Peak and DMD Peak Values";
                itemTmp.Tag = 4;
                this.cbValuesReset.Items.Add(itemTmp);

                // The base output mode list has one pulse entry with Tag 3. It stays disabled
                // together with the pulse duration field until a case enables them. UPM209,
                // UPT2020/UPM215, UPM307, UPM315/UPM3080 and UPM310/UPM3060 replace it with two
                // threshold entries. Types whose case does not rebuild it keep this one-entry
                // list.
                this.cbDigitalOutputMode.Items.Clear();
                itemTmp = new ComboBoxItem();
                itemTmp.SetResourceReference(ComboBoxItem.ContentProperty, "comboBoxItemPulse");
                itemTmp.Tag = 3;
                this.cbDigitalOutputMode.Items.Add(itemTmp);
                this.cbDigitalOutputMode.IsEnabled = false;
                this.txtDigitalOutputPulseDuration.IsEnabled = false;

                // Every device type gets its output variable list from
                // DeviceTypes.UPT210.VariableList, because no case refills this combo. Each entry
                // shows var.Name and keeps var.Code in Tag, so the Tag is the variable's code, not
                // its position.
                this.cbDigitalOutputVariable.Items.Clear();
                foreach (Variable var in DeviceTypes.UPT210.VariableList)
                {
                    itemTmp = new ComboBoxItem();
                    itemTmp.Content = var.Name;
                    itemTmp.Tag = var.Code;
                    this.cbDigitalOutputVariable.Items.Add(itemTmp);
                }

                // Tag here is the position, 0 for "1A" and 1 for "5A". In the UPM209 case,
                // cbCTRatioSec gives the same labels Tags 1 and 5, equal to the amperes shown.
                this.cbCurrentInput.Items.Clear();
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "1A";
                itemTmp.Tag = 0;
                this.cbCurrentInput.Items.Add(itemTmp);
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "5A";
                itemTmp.Tag = 1;
                this.cbCurrentInput.Items.Add(itemTmp);

                // Days run Monday = 1 through Sunday = 7. A DateTime.DayOfWeek value therefore
                // cannot be used as the Tag directly: there Sunday is 0, here it is 7.
                this.cbGeneralDayOfWeek.Items.Clear();
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "Monday";
                itemTmp.Tag = 1;
                this.cbGeneralDayOfWeek.Items.Add(itemTmp);
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "Tuesday";
                itemTmp.Tag = 2;
                this.cbGeneralDayOfWeek.Items.Add(itemTmp);
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "Wednesday";
                itemTmp.Tag = 3;
                this.cbGeneralDayOfWeek.Items.Add(itemTmp);
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "Thursday";
                itemTmp.Tag = 4;
                this.cbGeneralDayOfWeek.Items.Add(itemTmp);
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "Friday";
                itemTmp.Tag = 5;
                this.cbGeneralDayOfWeek.Items.Add(itemTmp);
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "Saturday";
                itemTmp.Tag = 6;
                this.cbGeneralDayOfWeek.Items.Add(itemTmp);
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "Sunday";
                itemTmp.Tag = 7;
                this.cbGeneralDayOfWeek.Items.Add(itemTmp);

                // The base baud list is numbered from zero: 300 carries 0, 9600 carries 5 and
                // 57600 carries 8. UPM209 and EnergyCounter replace it with a list numbered from
                // 1, where 9600 carries 6.
                this.cbChangeBaudRate.Items.Clear();
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "300";
                itemTmp.Tag = 0;
                this.cbChangeBaudRate.Items.Add(itemTmp);
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "600";
                itemTmp.Tag = 1;
                this.cbChangeBaudRate.Items.Add(itemTmp);
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "1200";
                itemTmp.Tag = 2;
                this.cbChangeBaudRate.Items.Add(itemTmp);
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "2400";
                itemTmp.Tag = 3;
                this.cbChangeBaudRate.Items.Add(itemTmp);
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "4800";
                itemTmp.Tag = 4;
                this.cbChangeBaudRate.Items.Add(itemTmp);
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "9600";
                itemTmp.Tag = 5;
                this.cbChangeBaudRate.Items.Add(itemTmp);
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "19200";
                itemTmp.Tag = 6;
                this.cbChangeBaudRate.Items.Add(itemTmp);
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "38400";
                itemTmp.Tag = 7;
                this.cbChangeBaudRate.Items.Add(itemTmp);
                itemTmp = new ComboBoxItem();
                itemTmp.Content = "57600";
                itemTmp.Tag = 8;
                this.cbChangeBaudRate.Items.Add(itemTmp);


                // default selected items for partial counters
                this.cbPartialECSelection.SelectedIndex = -1;
                this.cbPartialECSet.SelectedIndex = -1;

                // Tab Device Setup - Energy set
                this.lblValuesReset.Content = "Values reset:";


                // The match is an exact, case-sensitive string comparison on CurrentDevice.Type. A
                // type string not listed below falls to the default branch and keeps the base
                // state set up above.
                switch (CurrentDevice.Type)
                {
                    // UPM209 hides the input, min/avg/max, waveform, set point and time-of-use
                    // tabs. It enables recordings and output, fills its own recording, ratio,
                    // baud, output and wiring lists, and builds the energy recording rows. It is
                    // also the only case that fills the full-scale and CT secondary lists and
                    // enables the min, max and DMD reset controls.
                    case "UPM209":
                        // Collapsed removes a tab header from layout entirely, unlike Hidden,
                        // which keeps its space. The base block above sets these tabs back to
                        // Visible on the next call.
                        this.tabSetupInput.Visibility = System.Windows.Visibility.Collapsed;
                        this.tabSetupMinAvgMaxRecording.Visibility = System.Windows.Visibility.Collapsed;
                        this.tabWaveformCaptureRecording.Visibility = System.Windows.Visibility.Collapsed;
                        this.tabSetPoint.Visibility = Visibility.Collapsed;
                        this.tabTimeOfUse.Visibility = System.Windows.Visibility.Collapsed;
                        this.tabTimeOfUseHolidays.Visibility = System.Windows.Visibility.Collapsed;

                        // This is the only place where tabSetupRecordings is enabled; every other
                        // type keeps the disabled state set in the base block.
                        this.tabSetupRecordings.IsEnabled = true;
                        this.tabSetupInput.IsEnabled = false;
                        this.tabTimeOfUse.IsEnabled = false;
                        this.tabTimeOfUseHolidays.IsEnabled = false;
                        this.tabWaveformCaptureRecording.IsEnabled = false;
                        this.tabSetupMinAvgMaxRecording.IsEnabled = false;
                        this.tabSetupInput.IsEnabled = false;
                        this.tabSetupOutput.IsEnabled = true;

                        this.txtBackLightOnTime.IsEnabled = false;
                        this.cbCurrentInput.IsEnabled = false;
                        this.cbGeneralDayOfWeek.IsEnabled = false;
                        this.txtGeneralDate.IsEnabled = true;
                        this.txtGeneralTime.IsEnabled = true;
                        // Output mode, pulse duration and both programming radios are enabled. The
                        // mode list itself is replaced further down with the two threshold
                        // entries.
                        this.cbDigitalOutputMode.IsEnabled = true;
                        this.txtDigitalOutputPulseDuration.IsEnabled = true;
                        this.rbDigitalOutputPulseProgramming.IsEnabled = true;
                        this.rbDigitalOutputThresholdProgramming.IsEnabled = true;
                        this.cbValuesReset.IsEnabled = false;

                        // The recordings mode list has Fill (Tag 1) and Ring (Tag 2) and no "none"
                        // entry. cbRecordingMode, filled later in this case, also offers none with
                        // Tag 0.
                        this.cbSetupRecordingsMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.SetResourceReference(ComboBoxItem.ContentProperty, "comboBoxItemFill");
                        itemTmp.Tag = 1;
                        this.cbSetupRecordingsMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.SetResourceReference(ComboBoxItem.ContentProperty, "comboBoxItemRing");
                        itemTmp.Tag = 2;
                        this.cbSetupRecordingsMode.Items.Add(itemTmp);

                        // The Extended recording writes its power checkboxes to the register of the
                        // powers chosen here.
                        this.cbRecordingPowerSelect.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.SetResourceReference(ComboBoxItem.ContentProperty, "comboBoxItemActivePowers");
                        itemTmp.Tag = 0;
                        this.cbRecordingPowerSelect.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.SetResourceReference(ComboBoxItem.ContentProperty, "comboBoxItemApparentPowers");
                        itemTmp.Tag = 1;
                        this.cbRecordingPowerSelect.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.SetResourceReference(ComboBoxItem.ContentProperty, "comboBoxItemReactivePowers");
                        itemTmp.Tag = 2;
                        this.cbRecordingPowerSelect.Items.Add(itemTmp);
                        // Index 0 is selected right after the three entries exist. The combo
                        // therefore always starts on active powers, and the recording rows below
                        // are read against that choice.
                        this.cbRecordingPowerSelect.SelectedIndex = 0;

                        // The energy recording rate list starts with a stopped entry carrying Tag
                        // 0. ComboBoxAddItem is then called with each count from 1 to 60 and the
                        // "{0} min" format; the loop stops before 61.
                        this.cbSetupRecordingsRateEC.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.SetResourceReference(ComboBoxItem.ContentProperty, "comboBoxItemStopped");
                        itemTmp.Tag = 0;
                        this.cbSetupRecordingsRateEC.Items.Add(itemTmp);
                        string cnt_text = "{0} min";
                        for (int cnt = 1; cnt < 61; cnt++)
                        {
                            ComboBoxAddItem(cnt, cnt_text, ref cbSetupRecordingsRateEC);
                        }

                        // UPM209 is the only case that enables the min, max and DMD reset combos.
                        // Every other named case disables them, and the base block does not touch
                        // them, so the default branch leaves them as the previous call set them.
                        this.cbMaxReset.IsEnabled = true;
                        this.cbMinReset.IsEnabled = true;
                        this.cbDMDReset.IsEnabled = true;

                        // The six-digit PT mask is used only for UPM209; the other cases use
                        // "9999" or "9999.999".
                        this.txtPTRatio.InputMask = "999999";

                        // The three full-scale index items have Content only and no Tag, so
                        // reading their Tag gives null. The selection here is identified by index
                        // or text; index 0 is preselected.
                        this.cbFSAIndex.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "1";
                        this.cbFSAIndex.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "2";
                        this.cbFSAIndex.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "3";
                        this.cbFSAIndex.Items.Add(itemTmp);
                        this.cbFSAIndex.SelectedIndex = 0;
                        // Here Tag equals the ampere value shown: "1A" carries 1 and "5A" carries
                        // 5. UPM209 is the only case that fills and enables this combo; every
                        // other named case clears and disables it.
                        this.cbCTRatioSec.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "1A";
                        itemTmp.Tag = 1;
                        this.cbCTRatioSec.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "5A";
                        itemTmp.Tag = 5;
                        this.cbCTRatioSec.Items.Add(itemTmp);
                        // The five-digit CT mask applies only to UPM209; the other named cases use
                        // "9999".
                        this.txtCTRatio.InputMask = "99999";
                        this.cbCTRatioSec.IsEnabled = true;
                        this.cbFSAIndex.IsEnabled = true;
                        this.txtPTRatioSec.IsEnabled = true;

                        // The full-scale values depend on CurrentDevice.fw_ver. A value of 219
                        // gives 500, 3000 and 25000, while 220 or more gives 500, 4000 and 20000.
                        // Each entry's Tag equals its displayed number.
                        if (CurrentDevice.fw_ver < 220)
                        {
                            this.cbFSAValue.Items.Clear();
                            itemTmp = new ComboBoxItem();
                            itemTmp.Content = "500";
                            itemTmp.Tag = 500;
                            this.cbFSAValue.Items.Add(itemTmp);
                            itemTmp = new ComboBoxItem();
                            itemTmp.Content = "3000";
                            itemTmp.Tag = 3000;
                            this.cbFSAValue.Items.Add(itemTmp);
                            itemTmp = new ComboBoxItem();
                            itemTmp.Content = "25000";
                            itemTmp.Tag = 25000;
                            this.cbFSAValue.Items.Add(itemTmp);
                        }
                        else
                        {
                            this.cbFSAValue.Items.Clear();
                            itemTmp = new ComboBoxItem();
                            itemTmp.Content = "500";
                            itemTmp.Tag = 500;
                            this.cbFSAValue.Items.Add(itemTmp);
                            itemTmp = new ComboBoxItem();
                            itemTmp.Content = "4000";
                            itemTmp.Tag = 4000;
                            this.cbFSAValue.Items.Add(itemTmp);
                            itemTmp = new ComboBoxItem();
                            itemTmp.Content = "20000";
                            itemTmp.Tag = 20000;
                            this.cbFSAValue.Items.Add(itemTmp);
                        }

                        // Recording period masks, second period visibility and first period
                        // captions are set only in the cases that set them. That is UPM209 and
                        // UPT2020/UPM215 with the hh:mm form, and the UPM315, UPM310 and UPM3100
                        // families with the date-time form. The block before the switch does not
                        // touch them.
                        this.txtRecordingFirstPeriodStart.InputMask = "tt:tt";
                        this.txtRecordingFirstPeriodStop.InputMask = "tt:tt";
                        this.txtRecordingSecondPeriodStart.Visibility = System.Windows.Visibility.Visible;
                        this.txtRecordingSecondPeriodStop.Visibility = System.Windows.Visibility.Visible;
                        this.lblRecordingSecondPeriodStart.Visibility = System.Windows.Visibility.Visible;
                        this.lblRecordingSecondPeriodStop.Visibility = System.Windows.Visibility.Visible;
                        this.lblRecordingFirstPeriodStart.Content = "First period - start time(hh:mm):";
                        this.lblRecordingFirstPeriodStop.Content = "First period - stop time(hh:mm):";

                        //Tab Device Setup - Communication
                        this.cbChangeBaudRate.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "300";
                        itemTmp.Tag = 1;
                        this.cbChangeBaudRate.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "600";
                        itemTmp.Tag = 2;
                        this.cbChangeBaudRate.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "1200";
                        itemTmp.Tag = 3;
                        this.cbChangeBaudRate.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "2400";
                        itemTmp.Tag = 4;
                        this.cbChangeBaudRate.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "4800";
                        itemTmp.Tag = 5;
                        this.cbChangeBaudRate.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "9600";
                        itemTmp.Tag = 6;
                        this.cbChangeBaudRate.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "19200";
                        itemTmp.Tag = 7;
                        this.cbChangeBaudRate.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "38400";
                        itemTmp.Tag = 8;
                        this.cbChangeBaudRate.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "57600";
                        itemTmp.Tag = 9;
                        this.cbChangeBaudRate.Items.Add(itemTmp);

                        // The two output entries take their text from resources through dynamic
                        // references. Index 0 is selected while cbDigitalOutput_SelectionChanged
                        // is still detached, so this selection does not run the handler.
                        this.cbDigitalOutput.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.SetResourceReference(ComboBoxItem.ContentProperty, "comboBoxItemDigitalOutput1");
                        itemTmp.Tag = 1;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.SetResourceReference(ComboBoxItem.ContentProperty, "comboBoxItemDigitalOutput2");
                        itemTmp.Tag = 2;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        this.cbDigitalOutput.SelectedIndex = 0;

                        // In UPM209 the upper limit threshold carries Tag 1 and the lower limit
                        // Tag 2. UPT2020/UPM215, UPM307, UPM315/UPM3080 and UPM310/UPM3060 use the
                        // opposite numbering, lower 1 and upper 2.
                        this.cbDigitalOutputMode.Items.Clear();

                        itemTmp = new ComboBoxItem();
                        itemTmp.SetResourceReference(ComboBoxItem.ContentProperty, "comboBoxItemThresholdWithUpperLimit");
                        itemTmp.Tag = 1;
                        this.cbDigitalOutputMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.SetResourceReference(ComboBoxItem.ContentProperty, "comboBoxItemThresholdWithLowerLimit");
                        itemTmp.Tag = 2;
                        this.cbDigitalOutputMode.Items.Add(itemTmp);


                        // UPM209 numbers its wiring modes in list order: "3-phase 4Wire/3CT"
                        // carries 1, "3-phase 3Wire/2CT" carries 2 and "1-phase" carries 3. In the
                        // base list, by contrast, "1-phase" is 1 and the 4-wire mode is 4.
                        this.cbWiringMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "3-phase 4Wire/3CT";
                        itemTmp.Tag = 1;
                        this.cbWiringMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "3-phase 3Wire/2CT";
                        itemTmp.Tag = 2;
                        this.cbWiringMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "1-phase";
                        itemTmp.Tag = 3;
                        this.cbWiringMode.Items.Add(itemTmp);

                        this.cbWiringMode.IsEnabled = true;

                        // Recording mode offers None, Fill and Ring with Tags 0, 1 and 2. The same
                        // codes are used by every case that fills this combo.
                        this.cbRecordingMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.SetResourceReference(ComboBoxItem.ContentProperty, "comboBoxItemNone");
                        itemTmp.Tag = 0;
                        this.cbRecordingMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.SetResourceReference(ComboBoxItem.ContentProperty, "comboBoxItemFill");
                        itemTmp.Tag = 1;
                        this.cbRecordingMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.SetResourceReference(ComboBoxItem.ContentProperty, "comboBoxItemRing");
                        itemTmp.Tag = 2;
                        this.cbRecordingMode.Items.Add(itemTmp);

                        // Tab Device setup - input
                        this.cbDemandIntegrationTime.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "5 min";
                        itemTmp.Tag = 5;
                        this.cbDemandIntegrationTime.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "10 min";
                        itemTmp.Tag = 10;
                        this.cbDemandIntegrationTime.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "15 min";
                        itemTmp.Tag = 15;
                        this.cbDemandIntegrationTime.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "30 min";
                        itemTmp.Tag = 30;
                        this.cbDemandIntegrationTime.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "45 min";
                        itemTmp.Tag = 45;
                        this.cbDemandIntegrationTime.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "60 min";
                        itemTmp.Tag = 60;
                        this.cbDemandIntegrationTime.Items.Add(itemTmp);

                        this.cbLanguage.IsEnabled = false;
                        this.cbDemandCalculationMode.IsEnabled = true;

                        // Demand calculation offers two modes, fixed with Tag 0 and sliding with
                        // Tag 1, both with resource-based text. UPM315/UPM3080 and UPM3100/UPM6100
                        // extend the same numbering with COM and DI1 to DI4.
                        this.cbDemandCalculationMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.SetResourceReference(ComboBoxItem.ContentProperty, "comboBoxItemFixed");
                        itemTmp.Tag = 0;
                        this.cbDemandCalculationMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.SetResourceReference(ComboBoxItem.ContentProperty, "comboBoxItemSlide");
                        itemTmp.Tag = 1;
                        this.cbDemandCalculationMode.Items.Add(itemTmp);

                        // Tabs Device setup - Energy setup
                        // Energy set recordings parameters
                        for (int i = 0; i < 8; i++)
                        {
                            // A null label means the row has never been built, so the checkbox,
                            // label and row panel are created and added to the parent panel. On
                            // later calls the same controls are reused. This stops repeated UPM209
                            // draws from adding duplicate rows.
                            if (LabelRecordings[i] == null)
                            {
                                // The checkbox and its row are created together with the label.
                                // That is why the else branch can rely on CheckBoxRecordings[i]
                                // existing whenever LabelRecordings[i] does.
                                CheckBoxRecordings[i] = new CheckBox();
                                CheckBoxRecordings[i].Margin = new Thickness(0, 5, 0, 0);

                                LabelRecordings[i] = new Label();
                                // A fixed label width of 150 lines the checkboxes up in one
                                // column, whatever the label text length.
                                LabelRecordings[i].Width = 150;
                                // Rows 0 to 3 get a "+" prefix and rows 4 to 7 get "- ", including
                                // the trailing space.
                                if (i < 4)
                                    LabelRecordings[i].Content = "+";
                                else
                                    LabelRecordings[i].Content = "- ";
                                // Content is typed as object. The += on a string therefore
                                // concatenates onto the text already set, giving for example "+"
                                // followed by "P" as "+P".
                                LabelRecordings[i].Content += "P";
                                // Rows 3 and 7 end in "SYS"; every other row ends in its position
                                // within its group of four plus one. Worked examples: i = 0 gives
                                // "+P1", i = 2 gives "+P3", i = 3 gives "+PSYS", i = 5 gives "-
                                // P2" and i = 7 gives "- PSYS".
                                if ((i == 3) || (i == 7))
                                    LabelRecordings[i].Content += "SYS";
                                else
                                    LabelRecordings[i].Content += ((i % 4) + 1).ToString();

                                // Each row is a horizontal StackPanel stretched across its parent.
                                // The row is added to stackPanelRecordingsParameters first, and
                                // then the label and the checkbox are added to the row, so the
                                // label comes first and the checkbox follows it to the right.
                                stackPanelRecordings[i] = new StackPanel();
                                stackPanelRecordings[i].Orientation = Orientation.Horizontal;
                                stackPanelRecordings[i].HorizontalAlignment = HorizontalAlignment.Stretch;
                                this.stackPanelRecordingsParameters.Children.Add(stackPanelRecordings[i]);
                                stackPanelRecordings[i].Children.Add(LabelRecordings[i]);
                                stackPanelRecordings[i].Children.Add(CheckBoxRecordings[i]);
                            }
                            else
                            {
                                // On a redraw the label text is rebuilt with the same rules as in
                                // the first branch, so the text comes out the same either way.
                                if (i < 4)
                                    LabelRecordings[i].Content = "+";
                                else
                                    LabelRecordings[i].Content = "- ";
                                LabelRecordings[i].Content += "P";
                                if ((i == 3) || (i == 7))
                                    LabelRecordings[i].Content += "SYS";
                                else
                                    LabelRecordings[i].Content += ((i % 4) + 1).ToString();
                                // Every redraw clears the checkboxes, so ticks set for an earlier
                                // device do not carry into the new one.
                                CheckBoxRecordings[i].IsChecked = false;
                            }
                        }


                        // Waveform capture and recording - analog output
                        this.cbAnalogOutputMode.Items.Clear();

                        // UPM209 analog modes are None (Tag 0), 0-20 mA (Tag 1) and 4-20 mA (Tag
                        // 2). The other types with analog outputs use Tags 0 to 3 for
                        // monodirectional and bidirectional ranges, and have no none entry.
                        itemTmp = new ComboBoxItem();
                        itemTmp.Tag = 0;
                        // FindResource resolves the text once, at this moment, and throws if the
                        // key is not found. Unlike SetResourceReference used elsewhere, this
                        // item's text does not follow later changes to the resource.
                        itemTmp.Content = this.FindResource("comboBoxItemNone").ToString();
                        this.cbAnalogOutputMode.Items.Add(itemTmp);

                        itemTmp = new ComboBoxItem();
                        itemTmp.Tag = 1;
                        itemTmp.Content = "0 - 20 mA";
                        this.cbAnalogOutputMode.Items.Add(itemTmp);

                        itemTmp = new ComboBoxItem();
                        itemTmp.Tag = 2;
                        itemTmp.Content = "4 - 20 mA";
                        this.cbAnalogOutputMode.Items.Add(itemTmp);
                        this.cbAnalogOutputMode.SelectedIndex = 0;

                        // UPM209 lists a single analog output with Tag 1, and no index is selected
                        // for it here.
                        this.cbAnalogOutput.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Tag = 1;
                        itemTmp.Content = "Analog Output 1";
                        this.cbAnalogOutput.Items.Add(itemTmp);

                        // DrawRTmAMComboBoxes runs last in this case, after the analog output,
                        // mode and other UPM209 lists above have been filled.
                        this.DrawRTmAMComboBoxes();
                        break;

                    // EnergyCounter turns off output, ratio, wiring and demand controls and the
                    // value reset combos. It enables and fills the partial counter combos, shows
                    // btnApplyChanges, and uses a baud list that goes up to 115200.
                    case "EnergyCounter":
                        this.tabSetupOutput.IsEnabled = false;
                        this.txtCTRatio.IsEnabled = false;
                        this.txtPTRatio.IsEnabled = false;
                        this.cbWiringMode.IsEnabled = false;
                        this.cbDemandIntegrationTime.IsEnabled = false;
                        this.cbPartialECSelection.IsEnabled = true;
                        this.cbPartialECSet.IsEnabled = true;
                        this.btnApplyChanges.Visibility = Visibility.Visible;
                        this.cbValuesReset.IsEnabled = false;
                        this.cbMaxReset.IsEnabled = false;
                        this.cbMinReset.IsEnabled = false;
                        this.cbDMDReset.IsEnabled = false;

                        // Partial counters get consecutive Tags starting at 0, in the order of
                        // DeviceTypes.EC.PartialCounters. After the loop, id_counter equals the
                        // number of counters.
                        int id_counter = 0;
                        this.cbPartialECSelection.Items.Clear();
                        foreach (String counter in DeviceTypes.EC.PartialCounters)
                        {
                            ComboBoxItem item = new ComboBoxItem();
                            item.Content = counter;
                            item.Tag = id_counter++;
                            this.cbPartialECSelection.Items.Add(item);
                        }
                        // "All" takes the next free Tag, one past the last counter. With three
                        // counters the Tags are 0, 1 and 2, and "All" gets 3. With an empty list,
                        // "All" is the only entry and carries 0.
                        ComboBoxItem item_all = new ComboBoxItem();
                        item_all.Content = "All";
                        item_all.Tag = id_counter;
                        this.cbPartialECSelection.Items.Add(item_all);

                        // The action list is none, start, stop and reset with Tags 0 to 3. No item
                        // is selected, because the base block set the index to -1 and Clear
                        // removes any selection.
                        this.cbPartialECSet.Items.Clear();
                        ComboBoxItem item_none = new ComboBoxItem();
                        item_none.SetResourceReference(ComboBoxItem.ContentProperty, "comboBoxItemNone");
                        item_none.Tag = 0;
                        this.cbPartialECSet.Items.Add(item_none);
                        ComboBoxItem item_start = new ComboBoxItem();
                        item_start.Content = "Start";
                        item_start.Tag = 1;
                        this.cbPartialECSet.Items.Add(item_start);
                        ComboBoxItem item_stop = new ComboBoxItem();
                        item_stop.Content = "Stop";
                        item_stop.Tag = 2;
                        this.cbPartialECSet.Items.Add(item_stop);
                        ComboBoxItem item_reset = new ComboBoxItem();
                        item_reset.Content = "Reset";
                        item_reset.Tag = 3;
                        this.cbPartialECSet.Items.Add(item_reset);

                        // Tab Device Setup - Communication
                        this.cbChangeBaudRate.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "300";
                        itemTmp.Tag = 1;
                        this.cbChangeBaudRate.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "600";
                        itemTmp.Tag = 2;
                        this.cbChangeBaudRate.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "1200";
                        itemTmp.Tag = 3;
                        this.cbChangeBaudRate.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "2400";
                        itemTmp.Tag = 4;
                        this.cbChangeBaudRate.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "4800";
                        itemTmp.Tag = 5;
                        this.cbChangeBaudRate.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "9600";
                        itemTmp.Tag = 6;
                        this.cbChangeBaudRate.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "19200";
                        itemTmp.Tag = 7;
                        this.cbChangeBaudRate.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "38400";
                        itemTmp.Tag = 8;
                        this.cbChangeBaudRate.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "57600";
                        itemTmp.Tag = 9;
                        this.cbChangeBaudRate.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "115200";
                        itemTmp.Tag = 10;
                        this.cbChangeBaudRate.Items.Add(itemTmp);

                        // Full-scale index and CT secondary lists are emptied and disabled, the CT
                        // mask is set to four digits and the PT secondary box is disabled. The
                        // same block appears in every named case except UPM209, which fills these
                        // controls instead.
                        this.cbFSAIndex.Items.Clear();
                        this.cbFSAIndex.IsEnabled = false;
                        this.cbCTRatioSec.Items.Clear();
                        this.cbCTRatioSec.IsEnabled = false;
                        this.txtCTRatio.InputMask = "9999";
                        this.cbCTRatioSec.IsEnabled = false;
                        this.txtPTRatioSec.IsEnabled = false;

                        break;

                    // UPT210 keeps the base wiring, integration, reset and output mode lists,
                    // disables the min, max and DMD resets, and fixes output programming on pulse.
                    // Its own list is two digital outputs.
                    case "UPT210":
                        this.cbMaxReset.IsEnabled = false;
                        this.cbMinReset.IsEnabled = false;
                        this.cbDMDReset.IsEnabled = false;
                        // The radio buttons stay disabled from the base block, because this case
                        // does not enable them. Checking the pulse button therefore sets a choice
                        // the user cannot change here.
                        this.rbDigitalOutputPulseProgramming.IsChecked = true;
                        this.txtPTRatio.InputMask = "9999";
                        this.cbDigitalOutput.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 1";
                        itemTmp.Tag = 1;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 2";
                        itemTmp.Tag = 2;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        // The first output is selected while the shared selection handler is
                        // detached, so the handler does not run for this preselection.
                        this.cbDigitalOutput.SelectedIndex = 0;

                        this.cbFSAIndex.Items.Clear();
                        this.cbFSAIndex.IsEnabled = false;
                        this.cbCTRatioSec.Items.Clear();
                        this.cbCTRatioSec.IsEnabled = false;
                        this.txtCTRatio.InputMask = "9999";
                        this.cbCTRatioSec.IsEnabled = false;
                        this.txtPTRatioSec.IsEnabled = false;

                        break;

                    // UPT2010 and UPM304 share one setup: two digital outputs, a delay list, two
                    // wiring modes, and their own energy and value reset lists.
                    case "UPT2010":
                    case "UPM304":
                        this.cbMaxReset.IsEnabled = false;
                        this.cbMinReset.IsEnabled = false;
                        this.cbDMDReset.IsEnabled = false;
                        this.rbDigitalOutputPulseProgramming.IsEnabled = true;
                        this.rbDigitalOutputThresholdProgramming.IsEnabled = true;
                        this.txtPTRatio.InputMask = "9999";
                        this.cbDigitalOutput.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 1";
                        itemTmp.Tag = 1;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 2";
                        itemTmp.Tag = 2;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        this.cbDigitalOutput.SelectedIndex = 0;

                        // The delay Tag is the position in the list, not the number shown: "0"
                        // carries 0, "0.3" carries 2 and "100" carries 7. UPM307 fills the same
                        // eight entries.
                        this.cbDigitalOutputDelay.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "0";
                        itemTmp.Tag = 0;
                        this.cbDigitalOutputDelay.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "0.03";
                        itemTmp.Tag = 1;
                        this.cbDigitalOutputDelay.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "0.3";
                        itemTmp.Tag = 2;
                        this.cbDigitalOutputDelay.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "1";
                        itemTmp.Tag = 3;
                        this.cbDigitalOutputDelay.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "3";
                        itemTmp.Tag = 4;
                        this.cbDigitalOutputDelay.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "10";
                        itemTmp.Tag = 5;
                        this.cbDigitalOutputDelay.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "30";
                        itemTmp.Tag = 6;
                        this.cbDigitalOutputDelay.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "100";
                        itemTmp.Tag = 7;
                        this.cbDigitalOutputDelay.Items.Add(itemTmp);

                        // Only the two 3-phase modes are offered, keeping the base Tags 3 and 4
                        // for those labels; "1-phase" is not in this list.
                        this.cbWiringMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "3-phase 3Wire/3CT";
                        itemTmp.Tag = 3;
                        this.cbWiringMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "3-phase 4Wire/3CT";
                        itemTmp.Tag = 4;
                        this.cbWiringMode.Items.Add(itemTmp);

                        this.cbEnergyCounterReset.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.SetResourceReference(ComboBoxItem.ContentProperty, "comboBoxItemNone");
                        itemTmp.Tag = 0;
                        this.cbEnergyCounterReset.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Reset Energy Counter";
                        itemTmp.Tag = 1;
                        this.cbEnergyCounterReset.Items.Add(itemTmp);

                        // Values reset is reduced to none (Tag 0) and "Reset all" (Tag 1). Unlike
                        // the energy list above, this combo's IsEnabled is not changed in this
                        // case.
                        this.cbValuesReset.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.SetResourceReference(ComboBoxItem.ContentProperty, "comboBoxItemNone");
                        itemTmp.Tag = 0;
                        this.cbValuesReset.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Reset all";
                        itemTmp.Tag = 1;
                        this.cbValuesReset.Items.Add(itemTmp);


                        this.cbFSAIndex.Items.Clear();
                        this.cbFSAIndex.IsEnabled = false;
                        this.cbCTRatioSec.Items.Clear();
                        this.cbCTRatioSec.IsEnabled = false;
                        this.txtCTRatio.InputMask = "9999";
                        this.cbCTRatioSec.IsEnabled = false;
                        this.txtPTRatioSec.IsEnabled = false;

                        break;



                    // UPT2020 and UPM215 share one setup with six digital outputs, two analog
                    // outputs, their own wiring, recording, reset and language lists, and the
                    // min/avg/max tab enabled. One wiring entry is added only for UPM215.
                    case "UPT2020":
                    case "UPM215":
                        this.cbMaxReset.IsEnabled = false;
                        this.cbMinReset.IsEnabled = false;
                        this.cbDMDReset.IsEnabled = false;
                        this.tabSetupMinAvgMaxRecording.IsEnabled = true;
                        this.tabSetupInput.IsEnabled = false;
                        this.txtBackLightOnTime.IsEnabled = true;
                        this.cbCurrentInput.IsEnabled = true;
                        this.cbGeneralDayOfWeek.IsEnabled = true;
                        this.txtGeneralDate.IsEnabled = true;
                        this.txtGeneralTime.IsEnabled = true;
                        this.cbDigitalOutputMode.IsEnabled = true;
                        this.txtDigitalOutputPulseDuration.IsEnabled = true;
                        this.gbAnalogOutput.IsEnabled = false;
                        this.rbDigitalOutputPulseProgramming.IsEnabled = true;
                        this.rbDigitalOutputThresholdProgramming.IsEnabled = true;
                        this.cbValuesReset.IsEnabled = false;

                        // The PT mask gets three decimal places here, as in the UPM315, UPM310 and
                        // UPM3100 families.
                        this.txtPTRatio.InputMask = "9999.999";

                        this.txtRecordingFirstPeriodStart.InputMask = "tt:tt";
                        this.txtRecordingFirstPeriodStop.InputMask = "tt:tt";
                        this.txtRecordingSecondPeriodStart.Visibility = System.Windows.Visibility.Visible;
                        this.txtRecordingSecondPeriodStop.Visibility = System.Windows.Visibility.Visible;
                        this.lblRecordingSecondPeriodStart.Visibility = System.Windows.Visibility.Visible;
                        this.lblRecordingSecondPeriodStop.Visibility = System.Windows.Visibility.Visible;
                        this.lblRecordingFirstPeriodStart.Content = "First period - start time(hh:mm):";
                        this.lblRecordingFirstPeriodStop.Content = "First period - stop time(hh:mm):";


                        // Six outputs with Tags 1 to 6, matching the number shown. Index 0 is
                        // preselected while the handler is detached.
                        this.cbDigitalOutput.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 1";
                        itemTmp.Tag = 1;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 2";
                        itemTmp.Tag = 2;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 3";
                        itemTmp.Tag = 3;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 4";
                        itemTmp.Tag = 4;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 5";
                        itemTmp.Tag = 5;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 6";
                        itemTmp.Tag = 6;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        this.cbDigitalOutput.SelectedIndex = 0;

                        // Two analog outputs, with the first selected. No events fire for this,
                        // because the shared handler is still detached.
                        this.cbAnalogOutput.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Analog Output 1";
                        itemTmp.Tag = 1;
                        this.cbAnalogOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Analog Output 2";
                        itemTmp.Tag = 2;
                        this.cbAnalogOutput.Items.Add(itemTmp);
                        this.cbAnalogOutput.SelectedIndex = 0;

                        // Both types in this case take their analog variables from
                        // DeviceTypes.UPM215.VariableList. Each entry shows var.Name and keeps
                        // var.Code as Tag.
                        this.cbAnalogOutputVariable.Items.Clear();
                        Variable[] variableListUPM215 = DeviceTypes.UPM215.VariableList;
                        foreach (Variable var in variableListUPM215)
                        {
                            itemTmp = new ComboBoxItem();
                            itemTmp.Content = var.Name;
                            itemTmp.Tag = var.Code;
                            this.cbAnalogOutputVariable.Items.Add(itemTmp);
                        }

                        // Lower limit is 1 and upper limit is 2 here, the reverse of the UPM209
                        // numbering.
                        this.cbDigitalOutputMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Threshold with lower limit";
                        itemTmp.Tag = 1;
                        this.cbDigitalOutputMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Threshold with upper limit";
                        itemTmp.Tag = 2;
                        this.cbDigitalOutputMode.Items.Add(itemTmp);

                        // The four analog modes carry Tags 0 to 3 in display order. The same list
                        // appears for UPM315, UPM310 and UPM3100 families and for the external
                        // module modes.
                        this.cbAnalogOutputMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "0-20mA monodir";
                        itemTmp.Tag = 0;
                        this.cbAnalogOutputMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "4-20mA monodir";
                        itemTmp.Tag = 1;
                        this.cbAnalogOutputMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "0-20mA bidir";
                        itemTmp.Tag = 2;
                        this.cbAnalogOutputMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "4-20mA bidir";
                        itemTmp.Tag = 3;
                        this.cbAnalogOutputMode.Items.Add(itemTmp);

                        // Position and Tag differ in this list. For UPM215 the Tags in list order
                        // are 1, 3, 2, 4. For UPT2020 the Tag 2 entry is left out, giving 1, 3, 4.
                        // So "3-phase 4Wire/3CT" sits at index 3 on UPM215 and index 2 on UPT2020,
                        // and only its Tag 4 means the same on both.
                        this.cbWiringMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "1-phase";
                        itemTmp.Tag = 1;
                        this.cbWiringMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "3-phase 3Wire/2CT";
                        itemTmp.Tag = 3;
                        this.cbWiringMode.Items.Add(itemTmp);
                        // CurrentDevice.Type is read again inside the shared case to tell the two
                        // types apart. A UPT2020 never gets the Tag 2 wiring entry.
                        if (CurrentDevice.Type == "UPM215")
                        {
                            itemTmp = new ComboBoxItem();
                            itemTmp.Content = "3-phase 3Wr/3CT";
                            itemTmp.Tag = 2;
                            this.cbWiringMode.Items.Add(itemTmp);
                        }
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "3-phase 4Wire/3CT";
                        itemTmp.Tag = 4;
                        this.cbWiringMode.Items.Add(itemTmp);

                        // None comes from a resource reference, while Fill and Ring are fixed
                        // English text; the Tags are 0, 1 and 2.
                        this.cbRecordingMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.SetResourceReference(ComboBoxItem.ContentProperty, "comboBoxItemNone");
                        itemTmp.Tag = 0;
                        this.cbRecordingMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Fill";
                        itemTmp.Tag = 1;
                        this.cbRecordingMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Ring";
                        itemTmp.Tag = 2;
                        this.cbRecordingMode.Items.Add(itemTmp);

                        // Average integration Tags equal the minutes shown: "15 min" carries 15.
                        // UPM307, UPM315/UPM3080 and UPM310/UPM3060 fill the same six entries.
                        this.cbRecordingAvgIntegrationTime.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "1 min";
                        itemTmp.Tag = 1;
                        this.cbRecordingAvgIntegrationTime.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "5 min";
                        itemTmp.Tag = 5;
                        this.cbRecordingAvgIntegrationTime.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "10 min";
                        itemTmp.Tag = 10;
                        this.cbRecordingAvgIntegrationTime.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "15 min";
                        itemTmp.Tag = 15;
                        this.cbRecordingAvgIntegrationTime.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "30 min";
                        itemTmp.Tag = 30;
                        this.cbRecordingAvgIntegrationTime.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "60 min";
                        itemTmp.Tag = 60;
                        this.cbRecordingAvgIntegrationTime.Items.Add(itemTmp);

                        // Tags are 0, 1, 3 and 4, so no entry in this family carries 2. The
                        // UPM3100/UPM6100 list uses 2 for its time-of-use counter reset.
                        this.cbEnergyCounterReset.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.SetResourceReference(ComboBoxItem.ContentProperty, "comboBoxItemNone");
                        itemTmp.Tag = 0;
                        this.cbEnergyCounterReset.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Reset Energy Counters";
                        itemTmp.Tag = 1;
                        this.cbEnergyCounterReset.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Reset Digital Input Counters";
                        itemTmp.Tag = 3;
                        this.cbEnergyCounterReset.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Reset All Counters";
                        itemTmp.Tag = 4;
                        this.cbEnergyCounterReset.Items.Add(itemTmp);

                        // Max DMD reset Tags run 0 to 3 in display order: none, all, power and
                        // current.
                        this.cbRecordingMaxDMDValuesReset.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.SetResourceReference(ComboBoxItem.ContentProperty, "comboBoxItemNone");
                        itemTmp.Tag = 0;
                        this.cbRecordingMaxDMDValuesReset.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Reset All";
                        itemTmp.Tag = 1;
                        this.cbRecordingMaxDMDValuesReset.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Reset MAX DMD power";
                        itemTmp.Tag = 2;
                        this.cbRecordingMaxDMDValuesReset.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Reset MAX DMD current";
                        itemTmp.Tag = 3;
                        this.cbRecordingMaxDMDValuesReset.Items.Add(itemTmp);

                        // Languages here carry Tags 0 to 4 with Italiano as 3. UPM307 lists only
                        // three languages and gives Italiano 2, so a language Tag is only
                        // meaningful together with the device type.
                        this.cbLanguage.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "English";
                        itemTmp.Tag = 0;
                        this.cbLanguage.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Deutsch";
                        itemTmp.Tag = 1;
                        this.cbLanguage.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Francais";
                        itemTmp.Tag = 2;
                        this.cbLanguage.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Italiano";
                        itemTmp.Tag = 3;
                        this.cbLanguage.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Espanol";
                        itemTmp.Tag = 4;
                        this.cbLanguage.Items.Add(itemTmp);
                        this.cbLanguage.IsEnabled = true;

                        this.cbFSAIndex.Items.Clear();
                        this.cbFSAIndex.IsEnabled = false;
                        this.cbCTRatioSec.Items.Clear();
                        this.cbCTRatioSec.IsEnabled = false;
                        this.txtCTRatio.InputMask = "9999";
                        this.cbCTRatioSec.IsEnabled = false;
                        this.txtPTRatioSec.IsEnabled = false;

                        break;

                    // UPM307 disables the min, max and DMD resets, enables output programming and
                    // value reset, relabels the reset caption, and fills its own output, wiring,
                    // reset, integration, language and delay lists.
                    case "UPM307":
                        this.cbMaxReset.IsEnabled = false;
                        this.cbMinReset.IsEnabled = false;
                        this.cbDMDReset.IsEnabled = false;

                        this.txtBackLightOnTime.IsEnabled = true;
                        this.cbDigitalOutputMode.IsEnabled = true;
                        this.txtDigitalOutputPulseDuration.IsEnabled = true;
                        this.rbDigitalOutputPulseProgramming.IsEnabled = true;
                        this.rbDigitalOutputThresholdProgramming.IsEnabled = true;
                        this.cbValuesReset.IsEnabled = true;
                        this.txtPTRatio.InputMask = "9999";

                        this.cbFSAIndex.Items.Clear();
                        this.cbFSAIndex.IsEnabled = false;
                        this.cbCTRatioSec.Items.Clear();
                        this.cbCTRatioSec.IsEnabled = false;
                        this.txtCTRatio.InputMask = "9999";
                        this.cbCTRatioSec.IsEnabled = false;
                        this.txtPTRatioSec.IsEnabled = false;
                        // Only this case changes the caption; the base block puts back "Values
                        // reset:" on the next call.
                        this.lblValuesReset.Content = "Peak reset:";

                        // Two digital outputs with Tags 1 and 2; this case does not set a selected
                        // index for them.
                        this.cbDigitalOutput.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 1";
                        itemTmp.Tag = 1;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 2";
                        itemTmp.Tag = 2;
                        this.cbDigitalOutput.Items.Add(itemTmp);

                        this.cbDigitalOutputMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Threshold with lower limit";
                        itemTmp.Tag = 1;
                        this.cbDigitalOutputMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Threshold with upper limit";
                        itemTmp.Tag = 2;
                        this.cbDigitalOutputMode.Items.Add(itemTmp);

                        // Tags do not follow list order here. In display order they are 1, 6, 5, 3
                        // and 4, so "3-phase 2Wire/1CT" at index 1 carries 6.
                        this.cbWiringMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "1-phase";
                        itemTmp.Tag = 1;
                        this.cbWiringMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "3-phase 2Wire/1CT";
                        itemTmp.Tag = 6;
                        this.cbWiringMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "3-phase 3Wire/1CT";
                        itemTmp.Tag = 5;
                        this.cbWiringMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "3-phase 3Wire/3CT";
                        itemTmp.Tag = 3;
                        this.cbWiringMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "3-phase 4Wire/3CT";
                        itemTmp.Tag = 4;
                        this.cbWiringMode.Items.Add(itemTmp);

                        // The Tags skip values: none is 0, energy counter reset is 1 and hours
                        // counter reset is 5. The none text is fixed here rather than taken from a
                        // resource.
                        this.cbEnergyCounterReset.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "none";
                        itemTmp.Tag = 0;
                        this.cbEnergyCounterReset.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Reset Energy Counter";
                        itemTmp.Tag = 1;
                        this.cbEnergyCounterReset.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Reset Hours Counters";
                        itemTmp.Tag = 5;
                        this.cbEnergyCounterReset.Items.Add(itemTmp);

                        this.cbValuesReset.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "None";
                        itemTmp.Tag = 0;
                        this.cbValuesReset.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Reset all";
                        itemTmp.Tag = 1;
                        this.cbValuesReset.Items.Add(itemTmp);

                        this.cbRecordingAvgIntegrationTime.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "1 min";
                        itemTmp.Tag = 1;
                        this.cbRecordingAvgIntegrationTime.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "5 min";
                        itemTmp.Tag = 5;
                        this.cbRecordingAvgIntegrationTime.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "10 min";
                        itemTmp.Tag = 10;
                        this.cbRecordingAvgIntegrationTime.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "15 min";
                        itemTmp.Tag = 15;
                        this.cbRecordingAvgIntegrationTime.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "30 min";
                        itemTmp.Tag = 30;
                        this.cbRecordingAvgIntegrationTime.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "60 min";
                        itemTmp.Tag = 60;
                        this.cbRecordingAvgIntegrationTime.Items.Add(itemTmp);

                        // Three languages with Tags 0 to 2, so Italiano carries 2 here, against 3
                        // in the other language lists in this method.
                        this.cbLanguage.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "English";
                        itemTmp.Tag = 0;
                        this.cbLanguage.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Deutsch";
                        itemTmp.Tag = 1;
                        this.cbLanguage.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Italiano";
                        itemTmp.Tag = 2;
                        this.cbLanguage.Items.Add(itemTmp);
                        this.cbLanguage.IsEnabled = true;

                        //Digital Output Delay Time
                        this.cbDigitalOutputDelay.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "0";
                        itemTmp.Tag = 0;
                        this.cbDigitalOutputDelay.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "0.03";
                        itemTmp.Tag = 1;
                        this.cbDigitalOutputDelay.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "0.3";
                        itemTmp.Tag = 2;
                        this.cbDigitalOutputDelay.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "1";
                        itemTmp.Tag = 3;
                        this.cbDigitalOutputDelay.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "3";
                        itemTmp.Tag = 4;
                        this.cbDigitalOutputDelay.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "10";
                        itemTmp.Tag = 5;
                        this.cbDigitalOutputDelay.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "30";
                        itemTmp.Tag = 6;
                        this.cbDigitalOutputDelay.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "100";
                        itemTmp.Tag = 7;
                        this.cbDigitalOutputDelay.Items.Add(itemTmp);

                        break;


                    // UPM315 and UPM3080 enable the widest set of controls: inputs, analog
                    // outputs, set points, waveform capture, date/time formats, synchronization
                    // and demand modes. They use date-time recording periods, and they rebuild the
                    // holiday month combos before handing time-of-use setup to
                    // DoTouPBoxCalendar_old.
                    case "UPM315":
                    case "UPM3080":
                        this.cbMaxReset.IsEnabled = false;
                        this.cbMinReset.IsEnabled = false;
                        this.cbDMDReset.IsEnabled = false;
                        this.tabSetupMinAvgMaxRecording.IsEnabled = true;
                        this.tabSetupInput.IsEnabled = true;
                        this.txtBackLightOnTime.IsEnabled = true;
                        this.cbCurrentInput.IsEnabled = true;
                        this.cbGeneralDayOfWeek.IsEnabled = true;
                        this.txtGeneralDate.IsEnabled = true;
                        this.txtGeneralTime.IsEnabled = true;
                        this.cbDigitalOutputMode.IsEnabled = true;
                        this.txtDigitalOutputPulseDuration.IsEnabled = true;
                        this.gbAnalogOutput.IsEnabled = true;
                        this.rbDigitalOutputPulseProgramming.IsEnabled = true;
                        this.rbDigitalOutputThresholdProgramming.IsEnabled = true;
                        this.cbValuesReset.IsEnabled = false;

                        this.cbDateFormat.IsEnabled = true;
                        this.cbTimeFormat.IsEnabled = true;
                        this.cbDemandCalculationMode.IsEnabled = true;
                        this.cbSynchronizationMode.IsEnabled = true;
                        this.txtSynchronizationHz.IsEnabled = true;

                        this.txtPTRatio.InputMask = "9999.999";

                        this.gbSetPoint.IsEnabled = true;
                        this.tabWaveformCaptureRecording.IsEnabled = true;

                        this.cbDigitalInputMultiplier.IsEnabled = true;

                        this.cbFSAIndex.Items.Clear();
                        this.cbFSAIndex.IsEnabled = false;
                        this.cbCTRatioSec.Items.Clear();
                        this.cbCTRatioSec.IsEnabled = false;
                        this.txtCTRatio.InputMask = "9999";
                        this.cbCTRatioSec.IsEnabled = false;
                        this.txtPTRatioSec.IsEnabled = false;

                        // Recording periods use a date-time mask, and the captions show the
                        // DD/MM/YY,hh:mm:ss form the mask accepts. The second-period fields are
                        // Hidden, not Collapsed, so they keep their layout space.
                        this.txtRecordingFirstPeriodStart.InputMask = "KK/KK/KK,KK:KK:KK";
                        this.txtRecordingFirstPeriodStop.InputMask = "KK/KK/KK,KK:KK:KK";
                        this.txtRecordingSecondPeriodStart.Visibility = System.Windows.Visibility.Hidden;
                        this.txtRecordingSecondPeriodStop.Visibility = System.Windows.Visibility.Hidden;
                        this.lblRecordingSecondPeriodStart.Visibility = System.Windows.Visibility.Hidden;
                        this.lblRecordingSecondPeriodStop.Visibility = System.Windows.Visibility.Hidden;
                        this.lblRecordingFirstPeriodStart.Content = "Start(DD/MM/YY,hh:mm:ss):";
                        this.lblRecordingFirstPeriodStop.Content = "Stop(DD/MM/YY,hh:mm:ss):";

                        this.cbLanguage.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "English";
                        itemTmp.Tag = 0;
                        this.cbLanguage.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Deutsch";
                        itemTmp.Tag = 1;
                        this.cbLanguage.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Francais";
                        itemTmp.Tag = 2;
                        this.cbLanguage.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Italiano";
                        itemTmp.Tag = 3;
                        this.cbLanguage.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Espanol";
                        itemTmp.Tag = 4;
                        this.cbLanguage.Items.Add(itemTmp);
                        this.cbLanguage.IsEnabled = true;

                        // Seven demand modes with Tags 0 to 6 in display order. Fixed uses a
                        // resource reference, then Slide 1, COM 2, and DI1 to DI4 as 3 to 6, so
                        // DI1 carries 3.
                        this.cbDemandCalculationMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.SetResourceReference(ComboBoxItem.ContentProperty, "comboBoxItemFixed");
                        itemTmp.Tag = 0;
                        this.cbDemandCalculationMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Slide";
                        itemTmp.Tag = 1;
                        this.cbDemandCalculationMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "COM";
                        itemTmp.Tag = 2;
                        this.cbDemandCalculationMode.Items.Add(itemTmp);

                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "DI1";
                        itemTmp.Tag = 3;
                        this.cbDemandCalculationMode.Items.Add(itemTmp);

                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "DI2";
                        itemTmp.Tag = 4;
                        this.cbDemandCalculationMode.Items.Add(itemTmp);

                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "DI3";
                        itemTmp.Tag = 5;
                        this.cbDemandCalculationMode.Items.Add(itemTmp);

                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "DI4";
                        itemTmp.Tag = 6;
                        this.cbDemandCalculationMode.Items.Add(itemTmp);

                        // Synchronization offers Fixed with Tag 0 and Auto with Tag 1. The
                        // frequency box is enabled alongside it above.
                        this.cbSynchronizationMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Fixed";
                        itemTmp.Tag = 0;
                        this.cbSynchronizationMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Auto";
                        itemTmp.Tag = 1;
                        this.cbSynchronizationMode.Items.Add(itemTmp);

                        // Date formats are numbered 0 to 2 in display order: YYMMDD 0, MMDDYY 1,
                        // DDMMYY 2.
                        this.cbDateFormat.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "YYMMDD";
                        itemTmp.Tag = 0;
                        this.cbDateFormat.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "MMDDYY";
                        itemTmp.Tag = 1;
                        this.cbDateFormat.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "DDMMYY";
                        itemTmp.Tag = 2;
                        this.cbDateFormat.Items.Add(itemTmp);

                        // Time format 24h carries 0 and 12h carries 1.
                        this.cbTimeFormat.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "24h";
                        itemTmp.Tag = 0;
                        this.cbTimeFormat.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "12h(AM/PM)";
                        itemTmp.Tag = 1;
                        this.cbTimeFormat.Items.Add(itemTmp);

                        this.cbDigitalOutput.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 1";
                        itemTmp.Tag = 1;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 2";
                        itemTmp.Tag = 2;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 3";
                        itemTmp.Tag = 3;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 4";
                        itemTmp.Tag = 4;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 5";
                        itemTmp.Tag = 5;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 6";
                        itemTmp.Tag = 6;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        this.cbDigitalOutput.SelectedIndex = 0;

                        this.cbAnalogOutput.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Analog Output 1";
                        itemTmp.Tag = 1;
                        this.cbAnalogOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Analog Output 2";
                        itemTmp.Tag = 2;
                        this.cbAnalogOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Analog Output 3";
                        itemTmp.Tag = 3;
                        this.cbAnalogOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Analog Output 4";
                        itemTmp.Tag = 4;
                        this.cbAnalogOutput.Items.Add(itemTmp);
                        this.cbAnalogOutput.SelectedIndex = 0;

                        // Four digital inputs with Tags 1 to 4, first one selected while the
                        // shared handler is detached.
                        this.cbDigitalInput.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Input 1";
                        itemTmp.Tag = 1;
                        this.cbDigitalInput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Input 2";
                        itemTmp.Tag = 2;
                        this.cbDigitalInput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Input 3";
                        itemTmp.Tag = 3;
                        this.cbDigitalInput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Input 4";
                        itemTmp.Tag = 4;
                        this.cbDigitalInput.Items.Add(itemTmp);
                        this.cbDigitalInput.SelectedIndex = 0;

                        this.cbDigitalOutputMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Threshold with lower limit";
                        itemTmp.Tag = 1;
                        this.cbDigitalOutputMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Threshold with upper limit";
                        itemTmp.Tag = 2;
                        this.cbDigitalOutputMode.Items.Add(itemTmp);

                        this.cbAnalogOutputMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "0-20mA monodir";
                        itemTmp.Tag = 0;
                        this.cbAnalogOutputMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "4-20mA monodir";
                        itemTmp.Tag = 1;
                        this.cbAnalogOutputMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "0-20mA bidir";
                        itemTmp.Tag = 2;
                        this.cbAnalogOutputMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "4-20mA bidir";
                        itemTmp.Tag = 3;
                        this.cbAnalogOutputMode.Items.Add(itemTmp);

                        // In display order the Tags are 1, 3, 2 and 4. "3-phase 3Wire/3CT" carries
                        // 2 while sitting at index 2, and "3-phase 3Wire/2CT" carries 3 at index
                        // 1.
                        this.cbWiringMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "1-phase";
                        itemTmp.Tag = 1;
                        this.cbWiringMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "3-phase 3Wire/2CT";
                        itemTmp.Tag = 3;
                        this.cbWiringMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "3-phase 3Wire/3CT";
                        itemTmp.Tag = 2;
                        this.cbWiringMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "3-phase 4Wire/3CT";
                        itemTmp.Tag = 4;
                        this.cbWiringMode.Items.Add(itemTmp);

                        this.cbRecordingMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "None";
                        itemTmp.Tag = 0;
                        this.cbRecordingMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Fill";
                        itemTmp.Tag = 1;
                        this.cbRecordingMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Ring";
                        itemTmp.Tag = 2;
                        this.cbRecordingMode.Items.Add(itemTmp);

                        this.cbRecordingAvgIntegrationTime.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "1 min";
                        itemTmp.Tag = 1;
                        this.cbRecordingAvgIntegrationTime.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "5 min";
                        itemTmp.Tag = 5;
                        this.cbRecordingAvgIntegrationTime.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "10 min";
                        itemTmp.Tag = 10;
                        this.cbRecordingAvgIntegrationTime.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "15 min";
                        itemTmp.Tag = 15;
                        this.cbRecordingAvgIntegrationTime.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "30 min";
                        itemTmp.Tag = 30;
                        this.cbRecordingAvgIntegrationTime.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "60 min";
                        itemTmp.Tag = 60;
                        this.cbRecordingAvgIntegrationTime.Items.Add(itemTmp);

                        // Recording start/stop is a yes/no choice with No 0 and Yes 1. This case
                        // and UPM310/UPM3060 are the only ones that enable it.
                        this.cbRecordingStartStopMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "No";
                        itemTmp.Tag = 0;
                        this.cbRecordingStartStopMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Yes";
                        itemTmp.Tag = 1;
                        this.cbRecordingStartStopMode.Items.Add(itemTmp);
                        this.cbRecordingStartStopMode.IsEnabled = true;

                        this.cbDigitalInput.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Input 1";
                        itemTmp.Tag = 1;
                        this.cbDigitalInput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Input 2";
                        itemTmp.Tag = 2;
                        this.cbDigitalInput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Input 3";
                        itemTmp.Tag = 3;
                        this.cbDigitalInput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Input 4";
                        itemTmp.Tag = 4;
                        this.cbDigitalInput.Items.Add(itemTmp);
                        this.cbDigitalInput.SelectedIndex = 0;

                        // Multiplier units carry Tags 0 to 17 in display order, from none (0) to
                        // "oz" (17); for example "m3" carries 10. The UPM310/UPM3060 and
                        // UPM3100/UPM6100 cases fill the identical list.
                        this.cbDigitalInputMultiplier.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "None";
                        itemTmp.Tag = 0;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);

                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "kWh";
                        itemTmp.Tag = 1;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);

                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "kVAh";
                        itemTmp.Tag = 2;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);

                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "kvarh";
                        itemTmp.Tag = 3;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);

                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Wh";
                        itemTmp.Tag = 4;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);

                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "VAh";
                        itemTmp.Tag = 5;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);

                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "varh";
                        itemTmp.Tag = 6;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);

                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "GWh";
                        itemTmp.Tag = 7;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);

                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "GVAh";
                        itemTmp.Tag = 8;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);

                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Gvarh";
                        itemTmp.Tag = 9;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);

                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "m3";
                        itemTmp.Tag = 10;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);

                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "I";
                        itemTmp.Tag = 11;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);

                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "N(degrees)";
                        itemTmp.Tag = 12;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);

                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "yd3";
                        itemTmp.Tag = 13;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);

                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "ft3";
                        itemTmp.Tag = 14;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);

                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "in3";
                        itemTmp.Tag = 15;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);

                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "gal";
                        itemTmp.Tag = 16;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);

                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "oz";
                        itemTmp.Tag = 17;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);

                        // Input mode has only the pulse entry, Tag 1. The combo is disabled, so
                        // that value is shown but cannot be changed.
                        this.cbDigitalInputMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Pulse";
                        itemTmp.Tag = 1;
                        this.cbDigitalInputMode.Items.Add(itemTmp);
                        this.cbDigitalInputMode.IsEnabled = false;

                        // Tag equals the samples per period shown: "64samples/period" carries 64,
                        // and the five values double from 8 to 128.
                        this.cbNumberOfSamples.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "8samples/period";
                        itemTmp.Tag = 8;
                        this.cbNumberOfSamples.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "16samples/period";
                        itemTmp.Tag = 16;
                        this.cbNumberOfSamples.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "32samples/period";
                        itemTmp.Tag = 32;
                        this.cbNumberOfSamples.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "64samples/period";
                        itemTmp.Tag = 64;
                        this.cbNumberOfSamples.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "128samples/period";
                        itemTmp.Tag = 128;
                        this.cbNumberOfSamples.Items.Add(itemTmp);

                        // Resolution Tags are positions, not bit counts: "8bit resolution" carries
                        // 0 and "10bit resolution" carries 1.
                        this.cbBitResolution.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "8bit resolution";
                        itemTmp.Tag = 0;
                        this.cbBitResolution.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "10bit resolution";
                        itemTmp.Tag = 1;
                        this.cbBitResolution.Items.Add(itemTmp);

                        // Trigger types carry Tags 0 to 3 in display order.
                        this.cbTriggerTypeFirst.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Manual";
                        itemTmp.Tag = 0;
                        this.cbTriggerTypeFirst.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "tabSetPoint";
                        itemTmp.Tag = 1;
                        this.cbTriggerTypeFirst.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital output";
                        itemTmp.Tag = 2;
                        this.cbTriggerTypeFirst.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital input";
                        itemTmp.Tag = 3;
                        this.cbTriggerTypeFirst.Items.Add(itemTmp);

                        // Eight set points with Tags 1 to 8; UPM310/UPM3060 offers four. The first
                        // is preselected while the shared handler is detached.
                        this.cbSetPoint.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Set Point 1";
                        itemTmp.Tag = 1;
                        this.cbSetPoint.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Set Point 2";
                        itemTmp.Tag = 2;
                        this.cbSetPoint.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Set Point 3";
                        itemTmp.Tag = 3;
                        this.cbSetPoint.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Set Point 4";
                        itemTmp.Tag = 4;
                        this.cbSetPoint.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Set Point 5";
                        itemTmp.Tag = 5;
                        this.cbSetPoint.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Set Point 6";
                        itemTmp.Tag = 6;
                        this.cbSetPoint.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Set Point 7";
                        itemTmp.Tag = 7;
                        this.cbSetPoint.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Set Point 8";
                        itemTmp.Tag = 8;
                        this.cbSetPoint.Items.Add(itemTmp);
                        this.cbSetPoint.SelectedIndex = 0;

                        // Entry 0 means no schedule is assigned to holidays. It is followed by ten
                        // schedule entries, 11 items in all, and index 0 is preselected.
                        this.cbTimeOfUseHolidaysSchedule.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "No period assigned";
                        itemTmp.Tag = 0;
                        this.cbTimeOfUseHolidaysSchedule.Items.Add(itemTmp);

                        // Each entry's Tag matches the number in its text: cnt = 3 gives "Schedule
                        // 3" with Tag 3, and the loop runs 1 through 10 inclusive.
                        for (int cnt = 1; cnt <= 10; cnt++)
                        {
                            itemTmp = new ComboBoxItem();
                            itemTmp.Content = "Schedule " + cnt;
                            itemTmp.Tag = cnt;
                            this.cbTimeOfUseHolidaysSchedule.Items.Add(itemTmp);
                        }
                        this.cbTimeOfUseHolidaysSchedule.SelectedIndex = 0;

                        // Walks every child of the holidays grid and looks only at combo boxes.
                        // Month combos are refilled and rewired, and the holiday lookup table is
                        // filled once at least one month combo exists.
                        foreach (UIElement cntrl in this.gridTimeOfUseHolidays.Children)
                        {
                            try
                            {
                                // Children that are not ComboBox fail this cast with
                                // InvalidCastException. The empty catch then moves on to the next
                                // child, so labels and other elements in the grid are skipped.
                                ComboBox cb = (ComboBox)cntrl;
                                // The month handler is detached from every combo in the grid, day
                                // combos included. Removing a handler that is not attached does
                                // nothing, and detaching before the refill keeps Clear and the
                                // index change below from raising it.
                                cb.SelectionChanged -= cbTimeOfUseHolidaysHolidayMonth_SelectionChanged;

                                // Only combos whose Name contains "Month" are refilled. Day combos
                                // keep their items here, and after the detach above they no longer
                                // have the month handler.
                                if (cb.Name.Contains("Month"))
                                {
                                    // Entry 0 is a blank placeholder and January to December carry
                                    // Tags 1 to 12, so a month's Tag equals its calendar number.
                                    cb.Items.Clear();
                                    itemTmp = new ComboBoxItem();
                                    itemTmp.Content = "-------";
                                    itemTmp.Tag = 0;
                                    cb.Items.Add(itemTmp);
                                    itemTmp = new ComboBoxItem();
                                    itemTmp.Content = "January";
                                    itemTmp.Tag = 1;
                                    cb.Items.Add(itemTmp);
                                    itemTmp = new ComboBoxItem();
                                    itemTmp.Content = "February";
                                    itemTmp.Tag = 2;
                                    cb.Items.Add(itemTmp);
                                    itemTmp = new ComboBoxItem();
                                    itemTmp.Content = "March";
                                    itemTmp.Tag = 3;
                                    cb.Items.Add(itemTmp);
                                    itemTmp = new ComboBoxItem();
                                    itemTmp.Content = "April";
                                    itemTmp.Tag = 4;
                                    cb.Items.Add(itemTmp);
                                    itemTmp = new ComboBoxItem();
                                    itemTmp.Content = "May";
                                    itemTmp.Tag = 5;
                                    cb.Items.Add(itemTmp);
                                    itemTmp = new ComboBoxItem();
                                    itemTmp.Content = "June";
                                    itemTmp.Tag = 6;
                                    cb.Items.Add(itemTmp);
                                    itemTmp = new ComboBoxItem();
                                    itemTmp.Content = "July";
                                    itemTmp.Tag = 7;
                                    cb.Items.Add(itemTmp);
                                    itemTmp = new ComboBoxItem();
                                    itemTmp.Content = "August";
                                    itemTmp.Tag = 8;
                                    cb.Items.Add(itemTmp);
                                    itemTmp = new ComboBoxItem();
                                    itemTmp.Content = "September";
                                    itemTmp.Tag = 9;
                                    cb.Items.Add(itemTmp);
                                    itemTmp = new ComboBoxItem();
                                    itemTmp.Content = "October";
                                    itemTmp.Tag = 10;
                                    cb.Items.Add(itemTmp);
                                    itemTmp = new ComboBoxItem();
                                    itemTmp.Content = "November";
                                    itemTmp.Tag = 11;
                                    cb.Items.Add(itemTmp);
                                    itemTmp = new ComboBoxItem();
                                    itemTmp.Content = "December";
                                    itemTmp.Tag = 12;
                                    cb.Items.Add(itemTmp);
                                    // Index 0, the placeholder, is selected before the handler is
                                    // attached, so this reset does not call it.
                                    cb.SelectedIndex = 0;

                                    // The month handler is attached after the refill, once per
                                    // month combo, because the detach above runs first on every
                                    // pass.
                                    cb.SelectionChanged += cbTimeOfUseHolidaysHolidayMonth_SelectionChanged;

                                    // Row k of ComboBoxHolidays holds holiday k + 1, with column 0
                                    // for the month combo and column 1 for the day combo; holiday
                                    // 5 is row 4. The table needs at least 20 rows and 2 columns.
                                    // It is filled only when the grid contains at least one
                                    // ComboBox whose name has "Month".
                                    ComboBoxHolidays[0, 0] = cbTimeOfUseHolidaysHoliday1Month;
                                    ComboBoxHolidays[0, 1] = cbTimeOfUseHolidaysHoliday1Day;
                                    ComboBoxHolidays[1, 0] = cbTimeOfUseHolidaysHoliday2Month;
                                    ComboBoxHolidays[1, 1] = cbTimeOfUseHolidaysHoliday2Day;
                                    ComboBoxHolidays[2, 0] = cbTimeOfUseHolidaysHoliday3Month;
                                    ComboBoxHolidays[2, 1] = cbTimeOfUseHolidaysHoliday3Day;
                                    ComboBoxHolidays[3, 0] = cbTimeOfUseHolidaysHoliday4Month;
                                    ComboBoxHolidays[3, 1] = cbTimeOfUseHolidaysHoliday4Day;
                                    ComboBoxHolidays[4, 0] = cbTimeOfUseHolidaysHoliday5Month;
                                    ComboBoxHolidays[4, 1] = cbTimeOfUseHolidaysHoliday5Day;
                                    ComboBoxHolidays[5, 0] = cbTimeOfUseHolidaysHoliday6Month;
                                    ComboBoxHolidays[5, 1] = cbTimeOfUseHolidaysHoliday6Day;
                                    ComboBoxHolidays[6, 0] = cbTimeOfUseHolidaysHoliday7Month;
                                    ComboBoxHolidays[6, 1] = cbTimeOfUseHolidaysHoliday7Day;
                                    ComboBoxHolidays[7, 0] = cbTimeOfUseHolidaysHoliday8Month;
                                    ComboBoxHolidays[7, 1] = cbTimeOfUseHolidaysHoliday8Day;
                                    ComboBoxHolidays[8, 0] = cbTimeOfUseHolidaysHoliday9Month;
                                    ComboBoxHolidays[8, 1] = cbTimeOfUseHolidaysHoliday9Day;
                                    ComboBoxHolidays[9, 0] = cbTimeOfUseHolidaysHoliday10Month;
                                    ComboBoxHolidays[9, 1] = cbTimeOfUseHolidaysHoliday10Day;
                                    ComboBoxHolidays[10, 0] = cbTimeOfUseHolidaysHoliday11Month;
                                    ComboBoxHolidays[10, 1] = cbTimeOfUseHolidaysHoliday11Day;
                                    ComboBoxHolidays[11, 0] = cbTimeOfUseHolidaysHoliday12Month;
                                    ComboBoxHolidays[11, 1] = cbTimeOfUseHolidaysHoliday12Day;
                                    ComboBoxHolidays[12, 0] = cbTimeOfUseHolidaysHoliday13Month;
                                    ComboBoxHolidays[12, 1] = cbTimeOfUseHolidaysHoliday13Day;
                                    ComboBoxHolidays[13, 0] = cbTimeOfUseHolidaysHoliday14Month;
                                    ComboBoxHolidays[13, 1] = cbTimeOfUseHolidaysHoliday14Day;
                                    ComboBoxHolidays[14, 0] = cbTimeOfUseHolidaysHoliday15Month;
                                    ComboBoxHolidays[14, 1] = cbTimeOfUseHolidaysHoliday15Day;
                                    ComboBoxHolidays[15, 0] = cbTimeOfUseHolidaysHoliday16Month;
                                    ComboBoxHolidays[15, 1] = cbTimeOfUseHolidaysHoliday16Day;
                                    ComboBoxHolidays[16, 0] = cbTimeOfUseHolidaysHoliday17Month;
                                    ComboBoxHolidays[16, 1] = cbTimeOfUseHolidaysHoliday17Day;
                                    ComboBoxHolidays[17, 0] = cbTimeOfUseHolidaysHoliday18Month;
                                    ComboBoxHolidays[17, 1] = cbTimeOfUseHolidaysHoliday18Day;
                                    ComboBoxHolidays[18, 0] = cbTimeOfUseHolidaysHoliday19Month;
                                    ComboBoxHolidays[18, 1] = cbTimeOfUseHolidaysHoliday19Day;
                                    ComboBoxHolidays[19, 0] = cbTimeOfUseHolidaysHoliday20Month;
                                    ComboBoxHolidays[19, 1] = cbTimeOfUseHolidaysHoliday20Day;
                                }
                            }
                            catch { }
                        }

                        // Time-of-use rate, schedule and start-date combos, reset lists and tabs.
                        DoTouPBoxCalendar_old();

                        break;





                    // UPM310 and UPM3060 share the UPM315 layout in most respects, but keep
                    // synchronization, multiplier and the min/max/DMD resets disabled. They have
                    // four set points and a different wiring list, and hand the rest to
                    // DoTouPBoxItems instead of the calendar.
                    case "UPM310":
                    case "UPM3060":
                        this.cbMaxReset.IsEnabled = false;
                        this.cbMinReset.IsEnabled = false;
                        this.cbDMDReset.IsEnabled = false;
                        this.tabSetupMinAvgMaxRecording.IsEnabled = true;
                        this.tabSetupInput.IsEnabled = true;
                        this.cbCurrentInput.IsEnabled = true;
                        this.cbGeneralDayOfWeek.IsEnabled = true;
                        this.txtGeneralDate.IsEnabled = true;
                        this.txtGeneralTime.IsEnabled = true;
                        this.cbDigitalOutputMode.IsEnabled = true;
                        this.txtDigitalOutputPulseDuration.IsEnabled = true;
                        this.gbAnalogOutput.IsEnabled = true;
                        this.rbDigitalOutputPulseProgramming.IsEnabled = true;
                        this.rbDigitalOutputThresholdProgramming.IsEnabled = true;
                        this.cbValuesReset.IsEnabled = false;

                        // Synchronization is disabled here, yet its list is filled below. The
                        // combo therefore shows a device value without allowing changes.
                        this.cbSynchronizationMode.IsEnabled = false;
                        this.txtSynchronizationHz.IsEnabled = false;

                        this.txtPTRatio.InputMask = "9999.999";

                        this.gbSetPoint.IsEnabled = true;
                        this.cbDigitalInputMultiplier.IsEnabled = false;

                        this.cbFSAIndex.Items.Clear();
                        this.cbFSAIndex.IsEnabled = false;
                        this.cbCTRatioSec.Items.Clear();
                        this.cbCTRatioSec.IsEnabled = false;
                        this.txtCTRatio.InputMask = "9999";
                        this.cbCTRatioSec.IsEnabled = false;
                        this.txtPTRatioSec.IsEnabled = false;

                        // Same date-time recording period masks and hidden second period as
                        // UPM315/UPM3080.
                        this.txtRecordingFirstPeriodStart.InputMask = "KK/KK/KK,KK:KK:KK";
                        this.txtRecordingFirstPeriodStop.InputMask = "KK/KK/KK,KK:KK:KK";
                        this.txtRecordingSecondPeriodStart.Visibility = System.Windows.Visibility.Hidden;
                        this.txtRecordingSecondPeriodStop.Visibility = System.Windows.Visibility.Hidden;
                        this.lblRecordingSecondPeriodStart.Visibility = System.Windows.Visibility.Hidden;
                        this.lblRecordingSecondPeriodStop.Visibility = System.Windows.Visibility.Hidden;
                        this.lblRecordingFirstPeriodStart.Content = "Start(DD/MM/YY,hh:mm:ss):";
                        this.lblRecordingFirstPeriodStop.Content = "Stop(DD/MM/YY,hh:mm:ss):";

                        this.cbSynchronizationMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Fixed";
                        itemTmp.Tag = 0;
                        this.cbSynchronizationMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Auto";
                        itemTmp.Tag = 1;
                        this.cbSynchronizationMode.Items.Add(itemTmp);

                        this.cbDigitalOutput.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 1";
                        itemTmp.Tag = 1;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 2";
                        itemTmp.Tag = 2;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 3";
                        itemTmp.Tag = 3;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 4";
                        itemTmp.Tag = 4;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 5";
                        itemTmp.Tag = 5;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 6";
                        itemTmp.Tag = 6;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        this.cbDigitalOutput.SelectedIndex = 0;

                        this.cbAnalogOutput.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Analog Output 1";
                        itemTmp.Tag = 1;
                        this.cbAnalogOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Analog Output 2";
                        itemTmp.Tag = 2;
                        this.cbAnalogOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Analog Output 3";
                        itemTmp.Tag = 3;
                        this.cbAnalogOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Analog Output 4";
                        itemTmp.Tag = 4;
                        this.cbAnalogOutput.Items.Add(itemTmp);
                        this.cbAnalogOutput.SelectedIndex = 0;

                        this.cbDigitalInput.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Input 1";
                        itemTmp.Tag = 1;
                        this.cbDigitalInput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Input 2";
                        itemTmp.Tag = 2;
                        this.cbDigitalInput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Input 3";
                        itemTmp.Tag = 3;
                        this.cbDigitalInput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Input 4";
                        itemTmp.Tag = 4;
                        this.cbDigitalInput.Items.Add(itemTmp);
                        this.cbDigitalInput.SelectedIndex = 0;

                        this.cbDigitalOutputMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Threshold with lower limit";
                        itemTmp.Tag = 1;
                        this.cbDigitalOutputMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Threshold with upper limit";
                        itemTmp.Tag = 2;
                        this.cbDigitalOutputMode.Items.Add(itemTmp);

                        this.cbAnalogOutputMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "0-20mA monodir";
                        itemTmp.Tag = 0;
                        this.cbAnalogOutputMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "4-20mA monodir";
                        itemTmp.Tag = 1;
                        this.cbAnalogOutputMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "0-20mA bidir";
                        itemTmp.Tag = 2;
                        this.cbAnalogOutputMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "4-20mA bidir";
                        itemTmp.Tag = 3;
                        this.cbAnalogOutputMode.Items.Add(itemTmp);

                        // This list includes "1-phase 3Wire/2CT" with Tag 2, and its Tags run 1 to
                        // 4 in display order.
                        this.cbWiringMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "1-phase";
                        itemTmp.Tag = 1;
                        this.cbWiringMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "1-phase 3Wire/2CT";
                        itemTmp.Tag = 2;
                        this.cbWiringMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "3-phase 3Wire/2CT";
                        itemTmp.Tag = 3;
                        this.cbWiringMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "3-phase 4Wire/3CT";
                        itemTmp.Tag = 4;
                        this.cbWiringMode.Items.Add(itemTmp);

                        this.cbRecordingMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "None";
                        itemTmp.Tag = 0;
                        this.cbRecordingMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Fill";
                        itemTmp.Tag = 1;
                        this.cbRecordingMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Ring";
                        itemTmp.Tag = 2;
                        this.cbRecordingMode.Items.Add(itemTmp);

                        this.cbRecordingAvgIntegrationTime.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "1 min";
                        itemTmp.Tag = 1;
                        this.cbRecordingAvgIntegrationTime.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "5 min";
                        itemTmp.Tag = 5;
                        this.cbRecordingAvgIntegrationTime.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "10 min";
                        itemTmp.Tag = 10;
                        this.cbRecordingAvgIntegrationTime.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "15 min";
                        itemTmp.Tag = 15;
                        this.cbRecordingAvgIntegrationTime.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "30 min";
                        itemTmp.Tag = 30;
                        this.cbRecordingAvgIntegrationTime.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "60 min";
                        itemTmp.Tag = 60;
                        this.cbRecordingAvgIntegrationTime.Items.Add(itemTmp);

                        this.cbRecordingStartStopMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "No";
                        itemTmp.Tag = 0;
                        this.cbRecordingStartStopMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Yes";
                        itemTmp.Tag = 1;
                        this.cbRecordingStartStopMode.Items.Add(itemTmp);
                        this.cbRecordingStartStopMode.IsEnabled = true;

                        this.cbDigitalInput.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Input 1";
                        itemTmp.Tag = 1;
                        this.cbDigitalInput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Input 2";
                        itemTmp.Tag = 2;
                        this.cbDigitalInput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Input 3";
                        itemTmp.Tag = 3;
                        this.cbDigitalInput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Input 4";
                        itemTmp.Tag = 4;
                        this.cbDigitalInput.Items.Add(itemTmp);
                        this.cbDigitalInput.SelectedIndex = 0;

                        this.cbDigitalInputMultiplier.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "None";
                        itemTmp.Tag = 0;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "kWh";
                        itemTmp.Tag = 1;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "kVAh";
                        itemTmp.Tag = 2;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "kvarh";
                        itemTmp.Tag = 3;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Wh";
                        itemTmp.Tag = 4;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "VAh";
                        itemTmp.Tag = 5;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "varh";
                        itemTmp.Tag = 6;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "GWh";
                        itemTmp.Tag = 7;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "GVAh";
                        itemTmp.Tag = 8;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Gvarh";
                        itemTmp.Tag = 9;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "m3";
                        itemTmp.Tag = 10;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "I";
                        itemTmp.Tag = 11;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "N(degrees)";
                        itemTmp.Tag = 12;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "yd3";
                        itemTmp.Tag = 13;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "ft3";
                        itemTmp.Tag = 14;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "in3";
                        itemTmp.Tag = 15;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "gal";
                        itemTmp.Tag = 16;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "oz";
                        itemTmp.Tag = 17;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);

                        this.cbDigitalInputMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Pulse";
                        itemTmp.Tag = 1;
                        this.cbDigitalInputMode.Items.Add(itemTmp);
                        this.cbDigitalInputMode.IsEnabled = false;

                        // Four set points with Tags 1 to 4, first selected while the shared
                        // handler is still detached.
                        this.cbSetPoint.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Set Point 1";
                        itemTmp.Tag = 1;
                        this.cbSetPoint.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Set Point 2";
                        itemTmp.Tag = 2;
                        this.cbSetPoint.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Set Point 3";
                        itemTmp.Tag = 3;
                        this.cbSetPoint.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Set Point 4";
                        itemTmp.Tag = 4;
                        this.cbSetPoint.Items.Add(itemTmp);
                        this.cbSetPoint.SelectedIndex = 0;

                        // Reset lists and set-point tab; this family has no time-of-use calendar.
                        DoTouPBoxItems();

                        break;


                    // UPM3100 and UPM6100 add VT inputs, energy counter speed and eight external
                    // module outputs. They use eight digital outputs and seven wiring modes, and
                    // turn off the PT ratio and set point tab. They rebuild the holiday month
                    // combos but call neither DoTouPBox helper.
                    case "UPM3100":
                    case "UPM6100":
                        this.cbMaxReset.IsEnabled = false;
                        this.cbMinReset.IsEnabled = false;
                        this.cbDMDReset.IsEnabled = false;
                        this.tabSetupInput.IsEnabled = true;
                        this.txtBackLightOnTime.IsEnabled = true;
                        this.cbCurrentInput.IsEnabled = true;
                        this.cbGeneralDayOfWeek.IsEnabled = true;
                        this.txtGeneralDate.IsEnabled = true;
                        this.txtGeneralTime.IsEnabled = true;
                        this.cbDigitalOutputMode.IsEnabled = true;
                        this.txtDigitalOutputPulseDuration.IsEnabled = true;
                        this.gbAnalogOutput.IsEnabled = true;
                        this.rbDigitalOutputPulseProgramming.IsEnabled = true;
                        this.rbDigitalOutputThresholdProgramming.IsEnabled = true;
                        this.cbValuesReset.IsEnabled = false;

                        this.cbDateFormat.IsEnabled = true;
                        this.cbTimeFormat.IsEnabled = true;
                        this.cbDemandCalculationMode.IsEnabled = true;
                        this.cbSynchronizationMode.IsEnabled = true;
                        this.txtSynchronizationHz.IsEnabled = true;

                        this.txtPTRatio.InputMask = "9999.999";
                        // This family's pulse coefficient mask has three digits before and after
                        // the point, instead of the base two and two.
                        this.txtDigitalInputPulseCoefficient.InputMask = "999.999%";

                        // Set points are turned off while the VT fields are turned on. The PT
                        // ratio box a few lines below is disabled, so a ratio entered earlier
                        // cannot be edited for these types.
                        this.tabSetPoint.IsEnabled = false;
                        this.cbVoltageInput.IsEnabled = true;
                        this.cbVTMultiplier.IsEnabled = true;
                        this.txtVTPrimaryValue.IsEnabled = true;
                        this.txtVTSecondaryValue.IsEnabled = true;
                        this.cbDigitalInputMultiplier.IsEnabled = true;
                        this.txtPTRatio.IsEnabled = false;

                        // The multiplier ends up disabled for this family, because this later
                        // assignment overrides the true set a few lines above.
                        this.cbDigitalInputMultiplier.IsEnabled = false;
                        // The external module group is enabled only in this case, and its two
                        // lists are filled further down.
                        this.gbExternalModule.IsEnabled = true;

                        this.cbFSAIndex.Items.Clear();
                        this.cbFSAIndex.IsEnabled = false;
                        this.cbCTRatioSec.Items.Clear();
                        this.cbCTRatioSec.IsEnabled = false;
                        this.txtCTRatio.InputMask = "9999";
                        this.cbCTRatioSec.IsEnabled = false;
                        this.txtPTRatioSec.IsEnabled = false;

                        this.txtRecordingFirstPeriodStart.InputMask = "KK/KK/KK,KK:KK:KK";
                        this.txtRecordingFirstPeriodStop.InputMask = "KK/KK/KK,KK:KK:KK";
                        this.txtRecordingSecondPeriodStart.Visibility = System.Windows.Visibility.Hidden;
                        this.txtRecordingSecondPeriodStop.Visibility = System.Windows.Visibility.Hidden;
                        this.lblRecordingSecondPeriodStart.Visibility = System.Windows.Visibility.Hidden;
                        this.lblRecordingSecondPeriodStop.Visibility = System.Windows.Visibility.Hidden;
                        this.lblRecordingFirstPeriodStart.Content = "Start(DD/MM/YY,hh:mm:ss):";
                        this.lblRecordingFirstPeriodStop.Content = "Stop(DD/MM/YY,hh:mm:ss):";

                        this.cbLanguage.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "English";
                        itemTmp.Tag = 0;
                        this.cbLanguage.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Deutsch";
                        itemTmp.Tag = 1;
                        this.cbLanguage.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Francais";
                        itemTmp.Tag = 2;
                        this.cbLanguage.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Italiano";
                        itemTmp.Tag = 3;
                        this.cbLanguage.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Espanol";
                        itemTmp.Tag = 4;
                        this.cbLanguage.Items.Add(itemTmp);
                        this.cbLanguage.IsEnabled = true;

                        this.cbDemandCalculationMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Fixed";
                        itemTmp.Tag = 0;
                        this.cbDemandCalculationMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Slide";
                        itemTmp.Tag = 1;
                        this.cbDemandCalculationMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "COM";
                        itemTmp.Tag = 2;
                        this.cbDemandCalculationMode.Items.Add(itemTmp);

                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "DI1";
                        itemTmp.Tag = 3;
                        this.cbDemandCalculationMode.Items.Add(itemTmp);

                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "DI2";
                        itemTmp.Tag = 4;
                        this.cbDemandCalculationMode.Items.Add(itemTmp);

                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "DI3";
                        itemTmp.Tag = 5;
                        this.cbDemandCalculationMode.Items.Add(itemTmp);

                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "DI4";
                        itemTmp.Tag = 6;
                        this.cbDemandCalculationMode.Items.Add(itemTmp);

                        this.cbSynchronizationMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Fixed";
                        itemTmp.Tag = 0;
                        this.cbSynchronizationMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Auto";
                        itemTmp.Tag = 1;
                        this.cbSynchronizationMode.Items.Add(itemTmp);

                        this.cbDateFormat.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "YYMMDD";
                        itemTmp.Tag = 0;
                        this.cbDateFormat.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "MMDDYY";
                        itemTmp.Tag = 1;
                        this.cbDateFormat.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "DDMMYY";
                        itemTmp.Tag = 2;
                        this.cbDateFormat.Items.Add(itemTmp);

                        this.cbTimeFormat.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "24h";
                        itemTmp.Tag = 0;
                        this.cbTimeFormat.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "12h(AM/PM)";
                        itemTmp.Tag = 1;
                        this.cbTimeFormat.Items.Add(itemTmp);

                        // Voltage input is direct (Tag 0) or VT (Tag 1).
                        this.cbVoltageInput.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "direct";
                        itemTmp.Tag = 0;
                        this.cbVoltageInput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "VT";
                        itemTmp.Tag = 1;
                        this.cbVoltageInput.Items.Add(itemTmp);

                        // VT multiplier is none (Tag 0) or kilo (Tag 1).
                        this.cbVTMultiplier.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "none";
                        itemTmp.Tag = 0;
                        this.cbVTMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "kilo";
                        itemTmp.Tag = 1;
                        this.cbVTMultiplier.Items.Add(itemTmp);

                        // Speed Tags start at 1, with fast 1 and slow 2, so no entry carries 0.
                        // This is the only case that enables the combo.
                        this.cbEnergyCountersSpeed.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "fast";
                        itemTmp.Tag = 1;
                        this.cbEnergyCountersSpeed.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "slow";
                        itemTmp.Tag = 2;
                        this.cbEnergyCountersSpeed.Items.Add(itemTmp);
                        this.cbEnergyCountersSpeed.IsEnabled = true;

                        // Seven wiring modes with Tags 1 to 7 in display order. This list adds
                        // "3-phase 1Volt/3CT" as 7 and numbers "3-phase 3Wire/3CT" as 5, a
                        // different number from the other types.
                        this.cbWiringMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "1-phase";
                        itemTmp.Tag = 1;
                        this.cbWiringMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "1-phase 3Wire/2CT";
                        itemTmp.Tag = 2;
                        this.cbWiringMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "3-phase 3Wire/2CT";
                        itemTmp.Tag = 3;
                        this.cbWiringMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "3-phase 4Wire/3CT";
                        itemTmp.Tag = 4;
                        this.cbWiringMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "3-phase 3Wire/3CT";
                        itemTmp.Tag = 5;
                        this.cbWiringMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "3-phase 3Wire/1CT";
                        itemTmp.Tag = 6;
                        this.cbWiringMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "3-phase 1Volt/3CT";
                        itemTmp.Tag = 7;
                        this.cbWiringMode.Items.Add(itemTmp);

                        // Energy resets carry 0 to 4 in display order, and the time-of-use counter
                        // reset uses 2.
                        this.cbEnergyCounterReset.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "None";
                        itemTmp.Tag = 0;
                        this.cbEnergyCounterReset.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Reset Energy Counters";
                        itemTmp.Tag = 1;
                        this.cbEnergyCounterReset.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Reset Time Of Use Counters";
                        itemTmp.Tag = 2;
                        this.cbEnergyCounterReset.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();                        
                        itemTmp.Content = "Reset Digital Input Counters";
                        itemTmp.Tag = 3;                        
                        this.cbEnergyCounterReset.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Reset all Counters";
                        itemTmp.Tag = 4;
                        this.cbEnergyCounterReset.Items.Add(itemTmp);

                        // Six DMD and MIN/MAX reset choices carry Tags 0 to 5 in display order.
                        this.cbValuesReset.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "None";
                        itemTmp.Tag = 0;
                        this.cbValuesReset.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Reset all DMD peaks";
                        itemTmp.Tag = 1;
                        this.cbValuesReset.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Reset power DMD peaks";
                        itemTmp.Tag = 2;
                        this.cbValuesReset.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Reset current DMD peaks";
                        itemTmp.Tag = 3;
                        this.cbValuesReset.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Reset all DMD values";
                        itemTmp.Tag = 4;
                        this.cbValuesReset.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "reset MIN/MAX values";
                        itemTmp.Tag = 5;
                        this.cbValuesReset.Items.Add(itemTmp);

                        // Eight digital outputs with Tags 1 to 8, the largest output list in this
                        // method.
                        this.cbDigitalOutput.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 1";
                        itemTmp.Tag = 1;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 2";
                        itemTmp.Tag = 2;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 3";
                        itemTmp.Tag = 3;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 4";
                        itemTmp.Tag = 4;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 5";
                        itemTmp.Tag = 5;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 6";
                        itemTmp.Tag = 6;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 7";
                        itemTmp.Tag = 7;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Output 8";
                        itemTmp.Tag = 8;
                        this.cbDigitalOutput.Items.Add(itemTmp);
                        this.cbDigitalOutput.SelectedIndex = 0;

                        this.cbAnalogOutput.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Analog Output 1";
                        itemTmp.Tag = 1;
                        this.cbAnalogOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Analog Output 2";
                        itemTmp.Tag = 2;
                        this.cbAnalogOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Analog Output 3";
                        itemTmp.Tag = 3;
                        this.cbAnalogOutput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Analog Output 4";
                        itemTmp.Tag = 4;
                        this.cbAnalogOutput.Items.Add(itemTmp);
                        this.cbAnalogOutput.SelectedIndex = 0;

                        this.cbAnalogOutputMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "0-20mA monodir";
                        itemTmp.Tag = 0;
                        this.cbAnalogOutputMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "4-20mA monodir";
                        itemTmp.Tag = 1;
                        this.cbAnalogOutputMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "0-20mA bidir";
                        itemTmp.Tag = 2;
                        this.cbAnalogOutputMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "4-20mA bidir";
                        itemTmp.Tag = 3;
                        this.cbAnalogOutputMode.Items.Add(itemTmp);

                        this.cbDigitalInput.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Input 1";
                        itemTmp.Tag = 1;
                        this.cbDigitalInput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Input 2";
                        itemTmp.Tag = 2;
                        this.cbDigitalInput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Input 3";
                        itemTmp.Tag = 3;
                        this.cbDigitalInput.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Digital Input 4";
                        itemTmp.Tag = 4;
                        this.cbDigitalInput.Items.Add(itemTmp);
                        this.cbDigitalInput.SelectedIndex = 0;

                        this.cbDigitalInputMultiplier.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "None";
                        itemTmp.Tag = 0;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "kWh";
                        itemTmp.Tag = 1;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "kVAh";
                        itemTmp.Tag = 2;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "kvarh";
                        itemTmp.Tag = 3;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Wh";
                        itemTmp.Tag = 4;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "VAh";
                        itemTmp.Tag = 5;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "varh";
                        itemTmp.Tag = 6;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "GWh";
                        itemTmp.Tag = 7;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "GVAh";
                        itemTmp.Tag = 8;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Gvarh";
                        itemTmp.Tag = 9;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "m3";
                        itemTmp.Tag = 10;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "I";
                        itemTmp.Tag = 11;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "N(degrees)";
                        itemTmp.Tag = 12;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "yd3";
                        itemTmp.Tag = 13;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "ft3";
                        itemTmp.Tag = 14;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "in3";
                        itemTmp.Tag = 15;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "gal";
                        itemTmp.Tag = 16;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "oz";
                        itemTmp.Tag = 17;
                        this.cbDigitalInputMultiplier.Items.Add(itemTmp);

                        this.cbDigitalInputMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Pulse";
                        itemTmp.Tag = 1;
                        this.cbDigitalInputMode.Items.Add(itemTmp);
                        this.cbDigitalInputMode.IsEnabled = false;

                        // Eight external analog outputs with Tags 1 to 8, first one selected.
                        this.cbExternalModule.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Analog Output 1(EM80)";
                        itemTmp.Tag = 1;
                        this.cbExternalModule.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Analog Output 2(EM80)";
                        itemTmp.Tag = 2;
                        this.cbExternalModule.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Analog Output 3(EM80)";
                        itemTmp.Tag = 3;
                        this.cbExternalModule.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Analog Output 4(EM80)";
                        itemTmp.Tag = 4;
                        this.cbExternalModule.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Analog Output 5(EM80)";
                        itemTmp.Tag = 5;
                        this.cbExternalModule.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Analog Output 6(EM80)";
                        itemTmp.Tag = 6;
                        this.cbExternalModule.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Analog Output 7(EM80)";
                        itemTmp.Tag = 7;
                        this.cbExternalModule.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "Analog Output 8(EM80)";
                        itemTmp.Tag = 8;
                        this.cbExternalModule.Items.Add(itemTmp);
                        this.cbExternalModule.SelectedIndex = 0;

                        // External module modes use the same 0 to 3 numbering as the built-in
                        // analog output modes.
                        this.cbExternalModuleMode.Items.Clear();
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "0-20mA monodir";
                        itemTmp.Tag = 0;
                        this.cbExternalModuleMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "4-20mA monodir";
                        itemTmp.Tag = 1;
                        this.cbExternalModuleMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "0-20mA bidir";
                        itemTmp.Tag = 2;
                        this.cbExternalModuleMode.Items.Add(itemTmp);
                        itemTmp = new ComboBoxItem();
                        itemTmp.Content = "4-20mA bidir";
                        itemTmp.Tag = 3;
                        this.cbExternalModuleMode.Items.Add(itemTmp);

                        // Same month combo refill, handler wiring and holiday table as in the
                        // UPM315/UPM3080 case, but the holiday schedule combo is not filled in
                        // this case.
                        foreach (UIElement cntrl in this.gridTimeOfUseHolidays.Children)
                        {
                            try
                            {
                                ComboBox cb = (ComboBox)cntrl;
                                cb.SelectionChanged -= cbTimeOfUseHolidaysHolidayMonth_SelectionChanged;

                                if (cb.Name.Contains("Month"))
                                {
                                    cb.Items.Clear();
                                    itemTmp = new ComboBoxItem();
                                    itemTmp.Content = "-------";
                                    itemTmp.Tag = 0;
                                    cb.Items.Add(itemTmp);
                                    itemTmp = new ComboBoxItem();
                                    itemTmp.Content = "January";
                                    itemTmp.Tag = 1;
                                    cb.Items.Add(itemTmp);
                                    itemTmp = new ComboBoxItem();
                                    itemTmp.Content = "February";
                                    itemTmp.Tag = 2;
                                    cb.Items.Add(itemTmp);
                                    itemTmp = new ComboBoxItem();
                                    itemTmp.Content = "March";
                                    itemTmp.Tag = 3;
                                    cb.Items.Add(itemTmp);
                                    itemTmp = new ComboBoxItem();
                                    itemTmp.Content = "April";
                                    itemTmp.Tag = 4;
                                    cb.Items.Add(itemTmp);
                                    itemTmp = new ComboBoxItem();
                                    itemTmp.Content = "May";
                                    itemTmp.Tag = 5;
                                    cb.Items.Add(itemTmp);
                                    itemTmp = new ComboBoxItem();
                                    itemTmp.Content = "June";
                                    itemTmp.Tag = 6;
                                    cb.Items.Add(itemTmp);
                                    itemTmp = new ComboBoxItem();
                                    itemTmp.Content = "July";
                                    itemTmp.Tag = 7;
                                    cb.Items.Add(itemTmp);
                                    itemTmp = new ComboBoxItem();
                                    itemTmp.Content = "August";
                                    itemTmp.Tag = 8;
                                    cb.Items.Add(itemTmp);
                                    itemTmp = new ComboBoxItem();
                                    itemTmp.Content = "September";
                                    itemTmp.Tag = 9;
                                    cb.Items.Add(itemTmp);
                                    itemTmp = new ComboBoxItem();
                                    itemTmp.Content = "October";
                                    itemTmp.Tag = 10;
                                    cb.Items.Add(itemTmp);
                                    itemTmp = new ComboBoxItem();
                                    itemTmp.Content = "November";
                                    itemTmp.Tag = 11;
                                    cb.Items.Add(itemTmp);
                                    itemTmp = new ComboBoxItem();
                                    itemTmp.Content = "December";
                                    itemTmp.Tag = 12;
                                    cb.Items.Add(itemTmp);
                                    cb.SelectedIndex = 0;

                                    cb.SelectionChanged += cbTimeOfUseHolidaysHolidayMonth_SelectionChanged;

                                    ComboBoxHolidays[0, 0] = cbTimeOfUseHolidaysHoliday1Month;
                                    ComboBoxHolidays[0, 1] = cbTimeOfUseHolidaysHoliday1Day;
                                    ComboBoxHolidays[1, 0] = cbTimeOfUseHolidaysHoliday2Month;
                                    ComboBoxHolidays[1, 1] = cbTimeOfUseHolidaysHoliday2Day;
                                    ComboBoxHolidays[2, 0] = cbTimeOfUseHolidaysHoliday3Month;
                                    ComboBoxHolidays[2, 1] = cbTimeOfUseHolidaysHoliday3Day;
                                    ComboBoxHolidays[3, 0] = cbTimeOfUseHolidaysHoliday4Month;
                                    ComboBoxHolidays[3, 1] = cbTimeOfUseHolidaysHoliday4Day;
                                    ComboBoxHolidays[4, 0] = cbTimeOfUseHolidaysHoliday5Month;
                                    ComboBoxHolidays[4, 1] = cbTimeOfUseHolidaysHoliday5Day;
                                    ComboBoxHolidays[5, 0] = cbTimeOfUseHolidaysHoliday6Month;
                                    ComboBoxHolidays[5, 1] = cbTimeOfUseHolidaysHoliday6Day;
                                    ComboBoxHolidays[6, 0] = cbTimeOfUseHolidaysHoliday7Month;
                                    ComboBoxHolidays[6, 1] = cbTimeOfUseHolidaysHoliday7Day;
                                    ComboBoxHolidays[7, 0] = cbTimeOfUseHolidaysHoliday8Month;
                                    ComboBoxHolidays[7, 1] = cbTimeOfUseHolidaysHoliday8Day;
                                    ComboBoxHolidays[8, 0] = cbTimeOfUseHolidaysHoliday9Month;
                                    ComboBoxHolidays[8, 1] = cbTimeOfUseHolidaysHoliday9Day;
                                    ComboBoxHolidays[9, 0] = cbTimeOfUseHolidaysHoliday10Month;
                                    ComboBoxHolidays[9, 1] = cbTimeOfUseHolidaysHoliday10Day;
                                    ComboBoxHolidays[10, 0] = cbTimeOfUseHolidaysHoliday11Month;
                                    ComboBoxHolidays[10, 1] = cbTimeOfUseHolidaysHoliday11Day;
                                    ComboBoxHolidays[11, 0] = cbTimeOfUseHolidaysHoliday12Month;
                                    ComboBoxHolidays[11, 1] = cbTimeOfUseHolidaysHoliday12Day;
                                    ComboBoxHolidays[12, 0] = cbTimeOfUseHolidaysHoliday13Month;
                                    ComboBoxHolidays[12, 1] = cbTimeOfUseHolidaysHoliday13Day;
                                    ComboBoxHolidays[13, 0] = cbTimeOfUseHolidaysHoliday14Month;
                                    ComboBoxHolidays[13, 1] = cbTimeOfUseHolidaysHoliday14Day;
                                    ComboBoxHolidays[14, 0] = cbTimeOfUseHolidaysHoliday15Month;
                                    ComboBoxHolidays[14, 1] = cbTimeOfUseHolidaysHoliday15Day;
                                    ComboBoxHolidays[15, 0] = cbTimeOfUseHolidaysHoliday16Month;
                                    ComboBoxHolidays[15, 1] = cbTimeOfUseHolidaysHoliday16Day;
                                    ComboBoxHolidays[16, 0] = cbTimeOfUseHolidaysHoliday17Month;
                                    ComboBoxHolidays[16, 1] = cbTimeOfUseHolidaysHoliday17Day;
                                    ComboBoxHolidays[17, 0] = cbTimeOfUseHolidaysHoliday18Month;
                                    ComboBoxHolidays[17, 1] = cbTimeOfUseHolidaysHoliday18Day;
                                    ComboBoxHolidays[18, 0] = cbTimeOfUseHolidaysHoliday19Month;
                                    ComboBoxHolidays[18, 1] = cbTimeOfUseHolidaysHoliday19Day;
                                    ComboBoxHolidays[19, 0] = cbTimeOfUseHolidaysHoliday20Month;
                                    ComboBoxHolidays[19, 1] = cbTimeOfUseHolidaysHoliday20Day;
                                }
                            }
                            catch { }
                        }
                        break;

                    // Unknown types get no type-specific changes and keep the base state from
                    // before the switch.
                    default:
                        break;
                }

                // The shared selection handler is attached again only after every list and
                // selected index has been set. Only later user changes to these combos reach it,
                // not the ones made during this rebuild.
                this.cbDigitalOutput.SelectionChanged += cbDigitalOutput_SelectionChanged;
                this.cbAnalogOutput.SelectionChanged += cbDigitalOutput_SelectionChanged;
                this.cbDigitalInput.SelectionChanged += cbDigitalOutput_SelectionChanged;
                this.cbSetPoint.SelectionChanged += cbDigitalOutput_SelectionChanged;

            }));
        }
    }
}
