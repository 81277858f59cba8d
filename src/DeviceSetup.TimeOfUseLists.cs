/*
 * Fills the time-of-use and reset combo boxes on the device setup control and shows or hides
 * controls to match the flags of CurrentDevice. DoTouPBoxCalendar_old builds the rate lists for
 * fifteen periods, then uses UPM315.GetTypeOfTOU to choose between two layouts, each with its own
 * schedule list, and finishes with the two reset lists. DoTouPBoxItems builds only the two reset
 * lists, and its energy reset list has no time-of-use entry. Both methods clear a list before
 * refilling it, so calling them again does not duplicate those entries.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

using System.IO.Ports;

using System.ComponentModel.Composition;
using System.Xml.Serialization;


using WintoolNET209.DeviceTypes;

namespace WintoolNET209
{
    public partial class DeviceSetup : UserControl, IUserControlInvoke
    {

        /// <summary>
        /// Sets up the time-of-use tabs and lists for the current device. The schedule list is
        /// filled only when it is empty, so the first layout chosen decides its contents.
        /// </summary>
        private void DoTouPBoxCalendar_old()
        {
            // Enhanced devices get the set point and both time-of-use tabs enabled. This method
            // never disables them, so they keep their earlier state when the flag is absent.
            if (UPM315.IsEnhancedAvailable(CurrentDevice.Flags))
            {
                tabSetPoint.IsEnabled = true;
                tabTimeOfUse.IsEnabled = true;
                tabTimeOfUseHolidays.IsEnabled = true;
            }

            gridTimeOfUseCalendar3100.Visibility = Visibility.Hidden;

            ComboBox cb = null;
            ComboBoxItem cbItem = null;
            // Each pass maps i to one period rate combo box, so all fifteen periods get the same
            // list. Every case from 1 to 15 sets cb, so cb is never null at the Clear call below.
            for (int i = 1; i <= 15; i++)
            {
                switch (i)
                {
                    case 1:
                        cb = cbTimeOfUsePeriod1Rate;
                        break;
                    case 2:
                        cb = cbTimeOfUsePeriod2Rate;
                        break;
                    case 3:
                        cb = cbTimeOfUsePeriod3Rate;
                        break;
                    case 4:
                        cb = cbTimeOfUsePeriod4Rate;
                        break;
                    case 5:
                        cb = cbTimeOfUsePeriod5Rate;
                        break;
                    case 6:
                        cb = cbTimeOfUsePeriod6Rate;
                        break;
                    case 7:
                        cb = cbTimeOfUsePeriod7Rate;
                        break;
                    case 8:
                        cb = cbTimeOfUsePeriod8Rate;
                        break;
                    case 9:
                        cb = cbTimeOfUsePeriod9Rate;
                        break;
                    case 10:
                        cb = cbTimeOfUsePeriod10Rate;
                        break;
                    case 11:
                        cb = cbTimeOfUsePeriod11Rate;
                        break;
                    case 12:
                        cb = cbTimeOfUsePeriod12Rate;
                        break;
                    case 13:
                        cb = cbTimeOfUsePeriod13Rate;
                        break;
                    case 14:
                        cb = cbTimeOfUsePeriod14Rate;
                        break;
                    case 15:
                        cb = cbTimeOfUsePeriod15Rate;
                        break;
                }
                // Clearing first keeps repeated calls from stacking duplicate items. The list is
                // "Disabled" with tag 0, then "1" to "5" with tags 1 to 5, so each tag equals the
                // rate number shown.
                cb.Items.Clear();
                cbItem = new ComboBoxItem();
                cbItem.Content = "Disabled";
                cbItem.Tag = 0;
                cb.Items.Add(cbItem);

                cbItem = new ComboBoxItem();
                cbItem.Content = "1";
                cbItem.Tag = 1;
                cb.Items.Add(cbItem);
                cbItem = new ComboBoxItem();
                cbItem.Content = "2";
                cbItem.Tag = 2;
                cb.Items.Add(cbItem);
                cbItem = new ComboBoxItem();
                cbItem.Content = "3";
                cbItem.Tag = 3;
                cb.Items.Add(cbItem);
                cbItem = new ComboBoxItem();
                cbItem.Content = "4";
                cbItem.Tag = 4;
                cb.Items.Add(cbItem);
                cbItem = new ComboBoxItem();
                cbItem.Content = "5";
                cbItem.Tag = 5;
                cb.Items.Add(cbItem);
            }
            // The handler is detached while the schedule list may be filled and its selection set
            // below. This keeps those changes from firing cbDigitalOutput_SelectionChanged, and
            // the handler is attached again after the default selection.
            cbTimeOfUseSchedule.SelectionChanged -= cbDigitalOutput_SelectionChanged;
            // The old time-of-use type switches the device to UPM315.MBSetupRegistersOld. It hides
            // the extension registers, start date and weekend holiday checkbox, and shows the full
            // calendar grid and the holiday schedule combo box instead.
            if (DeviceTypes.UPM315.GetTypeOfTOU(CurrentDevice.Flags) == DeviceTypes.UPM315.TypeOfTOU.Old)
            {
                CurrentDevice.MBSetupRegisters = UPM315.MBSetupRegistersOld;
                gridTimeOfUseExtensionRegisters.Visibility = Visibility.Hidden;
                gridTimeOfUseCalendarAll.Visibility = Visibility.Visible;
                lblTimeOfUseStartDate.Visibility = Visibility.Hidden;
                lblTimeOfUseStartDateMonth.Visibility = Visibility.Hidden;
                lblTimeOfUseStartDateDay.Visibility = Visibility.Hidden;
                cbTimeOfUseStartDateMonth.Visibility = Visibility.Hidden;
                cbTimeOfUseStartDateDay.Visibility = Visibility.Hidden;

                chbTimeOfUseHolidaysSaturdayAndSundayEnabled.Visibility = Visibility.Hidden;
                lblTimeOfUseHolidaysSchedule.Visibility = Visibility.Visible;
                cbTimeOfUseHolidaysSchedule.Visibility = Visibility.Visible;

                // In the old layout, ten schedules are offered, with tags 1 to 10 matching the
                // number in their text.
                if ( cbTimeOfUseSchedule.Items.Count == 0 )
                {
                    for (int i = 1; i <= 10; i++)
                    {
                        cbItem = new ComboBoxItem();
                        cbItem.Content = "Schedule " + i.ToString();
                        cbItem.Tag = i;
                        cbTimeOfUseSchedule.Items.Add(cbItem);
                    }
                }
            }
            else
            {
                // Any type other than Old shows the start date pickers and the weekend holiday
                // checkbox, and hides the separate holiday schedule combo box.
                lblTimeOfUseStartDate.Visibility = Visibility.Visible;
                lblTimeOfUseStartDateMonth.Visibility = Visibility.Visible;
                lblTimeOfUseStartDateDay.Visibility = Visibility.Visible;
                cbTimeOfUseStartDateMonth.Visibility = Visibility.Visible;
                cbTimeOfUseStartDateDay.Visibility = Visibility.Visible;

                chbTimeOfUseHolidaysSaturdayAndSundayEnabled.Visibility = Visibility.Visible;
                lblTimeOfUseHolidaysSchedule.Visibility = Visibility.Hidden;
                cbTimeOfUseHolidaysSchedule.Visibility = Visibility.Hidden;

                // The month list starts with a placeholder tagged 0, and each month's tag is its
                // calendar number. For example, "March" sits at index 3 with tag 3, so index and
                // tag agree here.
                cbTimeOfUseStartDateMonth.Items.Clear();

                cbItem = new ComboBoxItem();
                cbItem.Content = "-------";
                cbItem.Tag = 0;
                cbTimeOfUseStartDateMonth.Items.Add(cbItem);
                cbItem = new ComboBoxItem();
                cbItem.Content = "January";
                cbItem.Tag = 1;
                cbTimeOfUseStartDateMonth.Items.Add(cbItem);
                cbItem = new ComboBoxItem();
                cbItem.Content = "February";
                cbItem.Tag = 2;
                cbTimeOfUseStartDateMonth.Items.Add(cbItem);
                cbItem = new ComboBoxItem();
                cbItem.Content = "March";
                cbItem.Tag = 3;
                cbTimeOfUseStartDateMonth.Items.Add(cbItem);
                cbItem = new ComboBoxItem();
                cbItem.Content = "April";
                cbItem.Tag = 4;
                cbTimeOfUseStartDateMonth.Items.Add(cbItem);
                cbItem = new ComboBoxItem();
                cbItem.Content = "May";
                cbItem.Tag = 5;
                cbTimeOfUseStartDateMonth.Items.Add(cbItem);
                cbItem = new ComboBoxItem();
                cbItem.Content = "June";
                cbItem.Tag = 6;
                cbTimeOfUseStartDateMonth.Items.Add(cbItem);
                cbItem = new ComboBoxItem();
                cbItem.Content = "July";
                cbItem.Tag = 7;
                cbTimeOfUseStartDateMonth.Items.Add(cbItem);
                cbItem = new ComboBoxItem();
                cbItem.Content = "August";
                cbItem.Tag = 8;
                cbTimeOfUseStartDateMonth.Items.Add(cbItem);
                cbItem = new ComboBoxItem();
                cbItem.Content = "September";
                cbItem.Tag = 9;
                cbTimeOfUseStartDateMonth.Items.Add(cbItem);
                cbItem = new ComboBoxItem();
                cbItem.Content = "October";
                cbItem.Tag = 10;
                cbTimeOfUseStartDateMonth.Items.Add(cbItem);
                cbItem = new ComboBoxItem();
                cbItem.Content = "November";
                cbItem.Tag = 11;
                cbTimeOfUseStartDateMonth.Items.Add(cbItem);
                cbItem = new ComboBoxItem();
                cbItem.Content = "December";
                cbItem.Tag = 12;
                cbTimeOfUseStartDateMonth.Items.Add(cbItem);
                // The placeholder is selected before the handler is attached on the next line, so
                // setting it does not fire cbTimeOfUseStartDateMonth_SelectionChanged.
                cbTimeOfUseStartDateMonth.SelectedIndex = 0;
                cbTimeOfUseStartDateMonth.SelectionChanged += cbTimeOfUseStartDateMonth_SelectionChanged;

                // The newer layout offers 120 numbered schedules with tags 1 to 120, plus
                // "Schedule Holiday" with tag 121 at index 120.
                if ( cbTimeOfUseSchedule.Items.Count == 0 )
                {
                    for (int i = 1; i <= 120; i++)
                    {
                        cbItem = new ComboBoxItem();
                        cbItem.Content = "Schedule " + i.ToString();
                        cbItem.Tag = i;
                        cbTimeOfUseSchedule.Items.Add(cbItem);
                    }
                    cbItem = new ComboBoxItem();
                    cbItem.Content = "Schedule Holiday";
                    cbItem.Tag = 121;
                    cbTimeOfUseSchedule.Items.Add(cbItem);
                }

                gridTimeOfUseExtensionRegisters.Visibility = Visibility.Visible;
                gridTimeOfUseCalendarAll.Visibility = Visibility.Hidden;
            }
            // A schedule is selected only when none is, so a selection from an earlier call stays
            // in place. Otherwise index 0, "Schedule 1", becomes the default.
            if(cbTimeOfUseSchedule.SelectedIndex < 0)
            {
                cbTimeOfUseSchedule.SelectedIndex = 0;
            }
            cbTimeOfUseSchedule.SelectionChanged += cbDigitalOutput_SelectionChanged;

            // The energy reset tags are not contiguous with the list positions. Tag 2 is added
            // only on enhanced devices, so without it "Reset Digital Input Counters" sits at index
            // 2 but carries tag 3. The selected value must therefore be read from Tag, not from
            // the index.
            cbEnergyCounterReset.Items.Clear();
            cbItem = new ComboBoxItem();
            cbItem.Content = "none";
            cbItem.Tag = 0;
            cbEnergyCounterReset.Items.Add(cbItem);
            cbItem = new ComboBoxItem();
            cbItem.Content = "Reset Energy Counters";
            cbItem.Tag = 1;
            cbEnergyCounterReset.Items.Add(cbItem);
            if (UPM315.IsEnhancedAvailable(CurrentDevice.Flags))
            {
                cbItem = new ComboBoxItem();
                cbItem.Content = "Reset Time of use Counters";
                cbItem.Tag = 2;
                cbEnergyCounterReset.Items.Add(cbItem);
            }
            cbItem = new ComboBoxItem();
            cbItem.Content = "Reset Digital Input Counters";
            cbItem.Tag = 3;
            cbEnergyCounterReset.Items.Add(cbItem);
            cbItem = new ComboBoxItem();
            cbItem.Content = "Reset All Counters";
            cbItem.Tag = 4;
            cbEnergyCounterReset.Items.Add(cbItem);

            // Tags 0 to 3 are always present in this list. Tag 4, "Reset MIN/MAX values", is added
            // only for enhanced devices, so on other devices the last index is 3.
            cbRecordingMaxDMDValuesReset.Items.Clear();
            cbItem = new ComboBoxItem();
            cbItem.Content = "None";
            cbItem.Tag = 0;
            cbRecordingMaxDMDValuesReset.Items.Add(cbItem);
            cbItem = new ComboBoxItem();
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
            if (UPM315.IsEnhancedAvailable(CurrentDevice.Flags))
            {
                cbItem = new ComboBoxItem();
                cbItem.Content = "Reset MIN/MAX values";
                cbItem.Tag = 4;
                cbRecordingMaxDMDValuesReset.Items.Add(cbItem);
            }
        }

        /// <summary>
        /// Builds only the two reset lists, without touching the time-of-use period, schedule or
        /// calendar controls. Enhanced devices get only the set point tab enabled here, not the
        /// time-of-use tabs.
        /// </summary>
        private void DoTouPBoxItems()
        {
            ComboBoxItem cbItem = null;
            if (UPM315.IsEnhancedAvailable(CurrentDevice.Flags))
            {
                tabSetPoint.IsEnabled = true;
            }
            // Unlike the list in DoTouPBoxCalendar_old, this energy reset list never offers tag 2.
            // Its four items have tags 0, 1, 3 and 4, so "Reset All Counters" is at index 3 with
            // tag 4.
            cbEnergyCounterReset.Items.Clear();
            cbItem = new ComboBoxItem();
            cbItem.Content = "none";
            cbItem.Tag = 0;
            cbEnergyCounterReset.Items.Add(cbItem);
            cbItem = new ComboBoxItem();
            cbItem.Content = "Reset Energy Counters";
            cbItem.Tag = 1;
            cbEnergyCounterReset.Items.Add(cbItem);
            cbItem = new ComboBoxItem();
            cbItem.Content = "Reset Digital Input Counters";
            cbItem.Tag = 3;
            cbEnergyCounterReset.Items.Add(cbItem);
            cbItem = new ComboBoxItem();
            cbItem.Content = "Reset All Counters";
            cbItem.Tag = 4;
            cbEnergyCounterReset.Items.Add(cbItem);

            cbRecordingMaxDMDValuesReset.Items.Clear();
            cbItem = new ComboBoxItem();
            cbItem.Content = "None";
            cbItem.Tag = 0;
            cbRecordingMaxDMDValuesReset.Items.Add(cbItem);
            cbItem = new ComboBoxItem();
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
            // As in DoTouPBoxCalendar_old, the MIN/MAX reset with tag 4 depends on the enhanced
            // flag. The other four entries and their tags match that method.
            if (UPM315.IsEnhancedAvailable(CurrentDevice.Flags))
            {
                cbItem = new ComboBoxItem();
                cbItem.Content = "Reset MIN/MAX values";
                cbItem.Tag = 4;
                cbRecordingMaxDMDValuesReset.Items.Add(cbItem);
            }
        }
    }
}
