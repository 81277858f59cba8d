/*
 * Prepares the time-of-use schedule controls of the setup view and reads back the chosen schedule
 * number. For the Multipoint3Phase3P_full model only, a _GUIInvoke delegate shows the 3100
 * calendar grid and enables both time-of-use tabs. It also fills the ten period-rate lists and the
 * schedule list, and collapses the extension-register, start-date and holiday controls. A second
 * delegate runs for every model and copies the selected schedule Tag into a local two-byte array.
 */
using System.Windows;
using System.Windows.Controls;

namespace WintoolNET209
{
    public partial class DeviceSetup : UserControl, IUserControlInvoke
    {
        #region TimeOfUseSettings

        /// <summary>
        /// Day categories numbered 0–3, with Holiday at 2 and Saturday at 3.
        /// </summary>
        private enum DayType
        {
            WeekDay = 0,
            Sunday = 1,
            Holiday = 2,
            Saturday = 3
        }

        public void WGTOUCS()
        {
            byte[] Data = new byte[2];
            ComboBoxItem cbItem = null;
            object setup = new object();
            lock (setup)
            {
                if (CurrentDevice.Model == Device.DeviceModel.Multipoint3Phase3P_full)
                {
                    _GUIInvoke(() =>
            {
                this.gridTimeOfUseCalendar3100.Visibility = Visibility.Visible;
                this.gridTimeOfUseCalendarAll.Visibility = Visibility.Collapsed;

                this.tabTimeOfUse.IsEnabled = true;
                this.tabTimeOfUseHolidays.IsEnabled = true;

                ComboBox cbRate = null;

                // The ten rate lists are separate fields, so the switch picks the one for period
                // i. Each is rebuilt on every call with Disabled (Tag 0) and rates 1–3 (Tags 1–3).
                for (int i = 1; i <= 10; i++)
                {
                    switch (i)
                    {
                        case 1: cbRate = this.cbTimeOfUsePeriod1Rate; break;
                        case 2: cbRate = this.cbTimeOfUsePeriod2Rate; break;
                        case 3: cbRate = this.cbTimeOfUsePeriod3Rate; break;
                        case 4: cbRate = this.cbTimeOfUsePeriod4Rate; break;
                        case 5: cbRate = this.cbTimeOfUsePeriod5Rate; break;
                        case 6: cbRate = this.cbTimeOfUsePeriod6Rate; break;
                        case 7: cbRate = this.cbTimeOfUsePeriod7Rate; break;
                        case 8: cbRate = this.cbTimeOfUsePeriod8Rate; break;
                        case 9: cbRate = this.cbTimeOfUsePeriod9Rate; break;
                        case 10: cbRate = this.cbTimeOfUsePeriod10Rate; break;
                    }

                    cbRate.Items.Clear();

                    cbItem = new ComboBoxItem();
                    cbItem.Content = "Disabled";
                    cbItem.Tag = 0;
                    cbRate.Items.Add(cbItem);

                    cbItem = new ComboBoxItem();
                    cbItem.Content = "1";
                    cbItem.Tag = 1;
                    cbRate.Items.Add(cbItem);

                    cbItem = new ComboBoxItem();
                    cbItem.Content = "2";
                    cbItem.Tag = 2;
                    cbRate.Items.Add(cbItem);

                    cbItem = new ComboBoxItem();
                    cbItem.Content = "3";
                    cbItem.Tag = 3;
                    cbRate.Items.Add(cbItem);
                }
                // The cbDigitalOutput_SelectionChanged handler is detached while the schedule list
                // is filled and selected, so those changes do not invoke it, and it is reattached
                // at the end. Removing it first also keeps repeated calls from attaching it twice.
                this.cbTimeOfUseSchedule.SelectionChanged -= new SelectionChangedEventHandler(cbDigitalOutput_SelectionChanged);

                this.gridTimeOfUseExtensionRegisters.Visibility = Visibility.Collapsed;

                this.lblTimeOfUseStartDate.Visibility = Visibility.Collapsed;
                this.lblTimeOfUseStartDateMonth.Visibility = Visibility.Collapsed;
                this.lblTimeOfUseStartDateDay.Visibility = Visibility.Collapsed;

                this.cbTimeOfUseStartDateMonth.Visibility = Visibility.Collapsed;
                this.cbTimeOfUseStartDateDay.Visibility = Visibility.Collapsed;

                this.chbTimeOfUseHolidaysSaturdayAndSundayEnabled.Visibility = Visibility.Collapsed;

                this.lblTimeOfUseHolidaysSchedule.Visibility = Visibility.Collapsed;
                this.cbTimeOfUseHolidaysSchedule.Visibility = Visibility.Collapsed;

                // Schedule entries are added only while the list is empty, with Tags 1–10 matching
                // their labels. An existing selection is kept; otherwise Schedule 1 is chosen.
                if (this.cbTimeOfUseSchedule.Items.Count == 0)
                {
                    for (int i = 1; i <= 10; i++)
                    {
                        cbItem = new ComboBoxItem();
                        cbItem.Content = "Schedule " + i.ToString();
                        cbItem.Tag = i;
                        this.cbTimeOfUseSchedule.Items.Add(cbItem);
                    }
                }

                if (this.cbTimeOfUseSchedule.SelectedIndex < 0)
            {
                    this.cbTimeOfUseSchedule.SelectedIndex = 0;
            }

                this.cbTimeOfUseSchedule.SelectionChanged += new SelectionChangedEventHandler(cbDigitalOutput_SelectionChanged);
            });//_GUIInvoke
        }

                _GUIInvoke(() =>
                {
                try
                {
                    Data[0] = 0;
                    // Tag is unboxed as int before being narrowed to byte. No selection, or a Tag
                    // that is not an int, ends in the catch, which sets Data[1] to 0.
                    Data[1] = (byte)(int)((ComboBoxItem)cbTimeOfUseSchedule.SelectedItem).Tag;
        }
                catch
            {
                Data[1] = 0;
            }
                });//_GUIInvoke
        }
        }
        #endregion
    }
}
