/*
 * Reads the time-of-use form on the UI thread, packs it into an 80-byte buffer and writes it to
 * setup registers from a worker task, with the layout chosen by CurrentDevice.Type. UPM315 and
 * UPM3080 get one write per period and one per weekday schedule, each reusing the start of the
 * buffer. UPM3100 and UPM6100 get all eight periods plus day and month bitmasks in a single write
 * to the register picked by the selected schedule. Buffer, parsed value and register are locals
 * shared by worker and UI-thread closures. This works because each Dispatcher.Invoke blocks until
 * its delegate has run.
 */
using System;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Threading.Tasks;
using System.Windows.Markup;

namespace WintoolNET209
{
    public partial class DeviceSetup : UserControl, IUserControlInvoke
    {
        /// <summary>
        /// Writes the time-of-use tariff to the meter on a worker task. The UI is locked first and
        /// unlocked last, and every control read is marshalled to the UI thread through
        /// Dispatcher.Invoke. An exception during the writes is reported, and the screen is still
        /// unlocked.
        /// </summary>
        private void btnTimeOfUseApply_Click(object sender, RoutedEventArgs e)
        {
            // A fresh zeroed buffer per click. The UPM3100 path relies on that when it ORs bits
            // into bytes 48, 50 and 51.
            byte[] Data = new byte[80];
            // Value and Register are assigned inside UI-thread closures and read back on the
            // worker after Dispatcher.Invoke returns.
            int Value = 0;
            ModbusRegister Register = null;
            // The task is not awaited, so the handler returns at once. All failures must be
            // handled inside the task, which its own try/catch does.
            Task.Factory.StartNew(() =>
            {
                // Locks the screen before any register is written, so the form cannot be edited or
                // re-submitted mid-write.
                Dispatcher.Invoke(new Action(() =>
                {
                    LoadingControl.Visibility = Visibility.Visible;
                    stackPanelControls.IsEnabled = false;
                    ParentMainWindow.mainStackPanel.IsEnabled = false;
                }));
                // Wraps both device paths, so an exception thrown inside any Dispatcher.Invoke
                // delegate surfaces here and stops the remaining writes. Writes already sent stay
                // on the device.
                try
                {
                // Any other type string matches no case, so nothing is written, but the screen is
                // still locked and unlocked.
                switch (CurrentDevice.Type)
                {
                    case "UPM315":
                    case "UPM3080":
                        {
                            // Write index into Data for the weekday schedules. It is captured and
                            // advanced inside the UI-thread closure.
                            int k = 0;
                            TextBox CurrentTxtBox = null;
                            ComboBox CurrentCb = null;
                            //period
                            for (int i = 1; i <= 8; i++)
                            {
                                // Cleared on each pass so the null check below reflects only this
                                // period's lookup.
                                Register = null;
                                switch (i)
                                {
                                    case 1:
                                        CurrentTxtBox = txtTimeOfUsePeriod1;
                                        CurrentCb = cbTimeOfUsePeriod1Rate;
                                        break;
                                    case 2:
                                        CurrentTxtBox = txtTimeOfUsePeriod2;
                                        CurrentCb = cbTimeOfUsePeriod2Rate;
                                        break;
                                    case 3:
                                        CurrentTxtBox = txtTimeOfUsePeriod3;
                                        CurrentCb = cbTimeOfUsePeriod3Rate;
                                        break;
                                    case 4:
                                        CurrentTxtBox = txtTimeOfUsePeriod4;
                                        CurrentCb = cbTimeOfUsePeriod4Rate;
                                        break;
                                    case 5:
                                        CurrentTxtBox = txtTimeOfUsePeriod5;
                                        CurrentCb = cbTimeOfUsePeriod5Rate;
                                        break;
                                    case 6:
                                        CurrentTxtBox = txtTimeOfUsePeriod6;
                                        CurrentCb = cbTimeOfUsePeriod6Rate;
                                        break;
                                    case 7:
                                        CurrentTxtBox = txtTimeOfUsePeriod7;
                                        CurrentCb = cbTimeOfUsePeriod7Rate;
                                        break;
                                    case 8:
                                        CurrentTxtBox = txtTimeOfUsePeriod8;
                                        CurrentCb = cbTimeOfUsePeriod8Rate;
                                        break;
                                }
                                // The closure captures the shared loop variable i. Reading it is
                                // correct only because Invoke runs synchronously before i
                                // advances.
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    try
                                    {
                                        // Underscores in the box text become '\0' characters
                                        // before the hour and minute are parsed.
                                        string tmpValue = CurrentTxtBox.Text.Replace('_', '\0');

                                        // Hour is the text before the first colon. With no colon,
                                        // Substring(0, -1) throws and the catch below handles it.
                                        Value = int.Parse(tmpValue.Substring(0, tmpValue.IndexOf(':')));
                                        Data[0] = 0;
                                        // Each value takes two bytes, zero then the value cast to
                                        // byte, so values above 255 wrap (300 becomes 44). For
                                        // "07:30" with rate tag 2, bytes 0–5 become 0,7,0,30,0,2.
                                        Data[1] = (byte)Value;

                                        Value = int.Parse(tmpValue.Substring(tmpValue.IndexOf(':') + 1));
                                        Data[2] = 0;
                                        Data[3] = (byte)Value;

                                        // The unboxing cast needs Tag to hold a boxed int. A null
                                        // SelectedItem or another Tag type throws and is caught
                                        // below.
                                        Value = (int)((ComboBoxItem)CurrentCb.SelectedItem).Tag;
                                        Data[4] = 0;
                                        Data[5] = (byte)Value;
                                    }
                                    catch
                                    {
                                        // Even bytes are only ever set to 0 in this loop, so an
                                        // unreadable period is written as six zero bytes.
                                        Data[1] = 0;
                                        Data[3] = 0;
                                        Data[5] = 0;
                                    }
                                    // Looks up "PERIOD1" to "PERIOD8". A null result skips the
                                    // write for that period only.
                                    Register = SearchParameter("PERIOD" + i.ToString(), CurrentDevice.MBSetupRegisters);
                                }));
                                if (Register != null)
                                {
                                    // Runs on the worker thread, outside Dispatcher, and is passed
                                    // the whole 80-byte buffer.
                                    UpdateModbusRegister(Register, Data);
                                }
                            }
                            //PMM Mon-Sun schedule
                            CheckBox[] CurrentCheckBoxArray = null;
                            string Parameter = "";
                            // One schedule write per weekday, Monday to Sunday, each reusing Data
                            // from index 0.
                            for (int i = 1; i <= 7; i++)
                            {
                                switch (i)
                                {
                                    case 1:
                                        CurrentCheckBoxArray = CheckBoxMondayScheduleArray;
                                        Parameter = "MONDAY";
                                        break;
                                    case 2:
                                        CurrentCheckBoxArray = CheckBoxTuesdayScheduleArray;
                                        Parameter = "TUESDAY";
                                        break;
                                    case 3:
                                        CurrentCheckBoxArray = CheckBoxWednesdayScheduleArray;
                                        Parameter = "WEDNESDAY";
                                        break;
                                    case 4:
                                        CurrentCheckBoxArray = CheckBoxThursdayScheduleArray;
                                        Parameter = "THURSDAY";
                                        break;
                                    case 5:
                                        CurrentCheckBoxArray = CheckBoxFridayScheduleArray;
                                        Parameter = "FRIDAY";
                                        break;
                                    case 6:
                                        CurrentCheckBoxArray = CheckBoxSaturdayScheduleArray;
                                        Parameter = "SATURDAY";
                                        break;
                                    case 7:
                                        CurrentCheckBoxArray = CheckBoxSundayScheduleArray;
                                        Parameter = "SUNDAY";
                                        break;
                                }
                                // Only k is reset. Bytes past the last checkbox keep whatever the
                                // periods or the previous day left there.
                                k = 0;
                                Register = null;
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    foreach (CheckBox CurrentCheckBox in CurrentCheckBoxArray)
                                    {
                                        // IsChecked is nullable, so an indeterminate box (null) is
                                        // treated like an unchecked one.
                                        if (CurrentCheckBox.IsChecked == true)
                                        {
                                            if (CurrentCheckBox.IsEnabled)
                                            {
                                                Data[k++] = 0;
                                                // An enabled, checked box takes the Tag of the
                                                // schedule currently selected in
                                                // cbTimeOfUseSchedule.
                                                Data[k++] = (byte)(int)((ComboBoxItem)cbTimeOfUseSchedule.SelectedItem).Tag;
                                            }
                                            else
                                            {
                                                // A disabled, checked box keeps its own number from
                                                // its tooltip text: everything after the first
                                                // space, e.g. "A 3" gives 3. With no space the whole
                                                // text is parsed. There is no try here, so a bad
                                                // tooltip aborts the rest of the apply.
                                                string Content = ((ToolTip)CurrentCheckBox.ToolTip).Content.ToString();

                                                Data[k++] = 0;
                                                Data[k++] = byte.Parse(Content.Substring(Content.IndexOf(' ') + 1));
                                            }
                                        }
                                        else
                                        {
                                            // An unchecked slot is written as two zero bytes.
                                            Data[k++] = 0;
                                            Data[k++] = 0;
                                        }
                                    }
                                    // Register name is the weekday plus " SCHEDULE", e.g. "MONDAY
                                    // SCHEDULE".
                                    Register = SearchParameter(Parameter + " SCHEDULE", CurrentDevice.MBSetupRegisters);
                                }));
                                if (Register != null)
                                {
                                    UpdateModbusRegister(Register, Data);
                                }
                            }
                        }
                        break;
                    // These types receive everything in one buffer and one write instead of
                    // separate period and schedule registers.
                    case "UPM3100":
                    case "UPM6100":
                        {
                            TextBox CurrentTxtBox = null;
                            ComboBox CurrentCb = null;
                            // Cleared once, since only one lookup and one write follow the loop.
                            Register = null;
                            //periods
                            for (int i = 1; i <= 8; i++)
                            {
                                switch (i)
                                {
                                    case 1:
                                        CurrentTxtBox = txtTimeOfUsePeriod1;
                                        CurrentCb = cbTimeOfUsePeriod1Rate;
                                        break;
                                    case 2:
                                        CurrentTxtBox = txtTimeOfUsePeriod2;
                                        CurrentCb = cbTimeOfUsePeriod2Rate;
                                        break;
                                    case 3:
                                        CurrentTxtBox = txtTimeOfUsePeriod3;
                                        CurrentCb = cbTimeOfUsePeriod3Rate;
                                        break;
                                    case 4:
                                        CurrentTxtBox = txtTimeOfUsePeriod4;
                                        CurrentCb = cbTimeOfUsePeriod4Rate;
                                        break;
                                    case 5:
                                        CurrentTxtBox = txtTimeOfUsePeriod5;
                                        CurrentCb = cbTimeOfUsePeriod5Rate;
                                        break;
                                    case 6:
                                        CurrentTxtBox = txtTimeOfUsePeriod6;
                                        CurrentCb = cbTimeOfUsePeriod6Rate;
                                        break;
                                    case 7:
                                        CurrentTxtBox = txtTimeOfUsePeriod7;
                                        CurrentCb = cbTimeOfUsePeriod7Rate;
                                        break;
                                    case 8:
                                        CurrentTxtBox = txtTimeOfUsePeriod8;
                                        CurrentCb = cbTimeOfUsePeriod8Rate;
                                        break;
                                }
                                // As above, capturing i is correct only because Invoke completes
                                // before the loop advances.
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    try
                                    {
                                        string tmpValue = CurrentTxtBox.Text.Replace('_', '\0');

                                        Value = int.Parse(tmpValue.Substring(0, tmpValue.IndexOf(':')));
                                        // Each period occupies six bytes at offset (i - 1) * 6, so
                                        // period 3 starts at byte 12. The eight periods fill bytes
                                        // 0–47.
                                        Data[(i - 1) * 6] = 0;
                                        Data[(i - 1) * 6 + 1] = (byte)Value;

                                        Value = int.Parse(tmpValue.Substring(tmpValue.IndexOf(':') + 1));
                                        Data[(i - 1) * 6 + 2] = 0;
                                        Data[(i - 1) * 6 + 3] = (byte)Value;

                                        Value = (int)((ComboBoxItem)CurrentCb.SelectedItem).Tag;
                                        Data[(i - 1) * 6 + 4] = 0;
                                        Data[(i - 1) * 6 + 5] = (byte)Value;
                                    }
                                    catch
                                    {
                                        // As in the other path, the even bytes of a failed period
                                        // are already zero, so the whole slot ends up zero.
                                        Data[(i - 1) * 6 + 1] = 0;
                                        Data[(i - 1) * 6 + 3] = 0;
                                        Data[(i - 1) * 6 + 5] = 0;
                                    }
                                }));
                            }

                            Dispatcher.Invoke(new Action(() =>
                            {
                                // Byte 48 is a day mask, Monday in bit 0x80 down to Holiday in
                                // 0x01. Monday and Friday checked give 0x88.
                                if (chbTimeOfUseMonday3100.IsChecked == true) Data[48] |= 0x80;
                                if (chbTimeOfUseTuesday3100.IsChecked == true) Data[48] |= 0x40;
                                if (chbTimeOfUseWednesday3100.IsChecked == true) Data[48] |= 0x20;
                                if (chbTimeOfUseThursday3100.IsChecked == true) Data[48] |= 0x10;
                                if (chbTimeOfUseFriday3100.IsChecked == true) Data[48] |= 0x08;
                                if (chbTimeOfUseSaturday3100.IsChecked == true) Data[48] |= 0x04;
                                if (chbTimeOfUseSunday3100.IsChecked == true) Data[48] |= 0x02;
                                if (chbTimeOfUseHoliday3100.IsChecked == true) Data[48] |= 0x01;

                                // Byte 49 is the zero half of the two-byte day-mask value.
                                Data[49] = 0;

                                // Bytes 50 and 51 hold a month mask, January in bit 0x80 of byte
                                // 50 through December in bit 0x10 of byte 51. The low four bits of
                                // byte 51 stay zero.
                                if (chbTimeOfUseJanuary3100.IsChecked == true) Data[50] |= 0x80;
                                if (chbTimeOfUseFebruary3100.IsChecked == true) Data[50] |= 0x40;
                                if (chbTimeOfUseMarch3100.IsChecked == true) Data[50] |= 0x20;
                                if (chbTimeOfUseApril3100.IsChecked == true) Data[50] |= 0x10;
                                if (chbTimeOfUseMay3100.IsChecked == true) Data[50] |= 0x08;
                                if (chbTimeOfUseJune3100.IsChecked == true) Data[50] |= 0x04;
                                if (chbTimeOfUseJuly3100.IsChecked == true) Data[50] |= 0x02;
                                if (chbTimeOfUseAugust3100.IsChecked == true) Data[50] |= 0x01;
                                if (chbTimeOfUseSeptember3100.IsChecked == true) Data[51] |= 0x80;
                                if (chbTimeOfUseOctober3100.IsChecked == true) Data[51] |= 0x40;
                                if (chbTimeOfUseNovember3100.IsChecked == true) Data[51] |= 0x20;
                                if (chbTimeOfUseDecember3100.IsChecked == true) Data[51] |= 0x10;

                                // The target register is chosen by the schedule combo's Tag, e.g.
                                // Tag 2 looks up "PERIOD2". A non-int Tag or no selection throws
                                // to the outer catch.
                                Register = SearchParameter("PERIOD" + ((int)((ComboBoxItem)cbTimeOfUseSchedule.SelectedItem).Tag).ToString(), CurrentDevice.MBSetupRegisters);
                            }));
                            if (Register != null)
                            {
                                // Sends periods, day mask and month mask together in one write.
                                UpdateModbusRegister(Register, Data);
                            }
                        }
                        break;
                }
                }
                catch (Exception ex)
                {
                    // MessageBox must be shown through Dispatcher because this code runs on the
                    // worker thread.
                    Dispatcher.Invoke(new Action(() => MessageBox.Show(ex.Message)));
                }
                finally
                {
                    // Runs after success, failure or an unmatched device type, so the screen never
                    // stays locked.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        LoadingControl.Visibility = Visibility.Hidden;
                        stackPanelControls.IsEnabled = true;
                        ParentMainWindow.mainStackPanel.IsEnabled = true;
                    }));
                    // Cleared on the worker thread after the unlock, whatever the outcome.
                    MainWindow.WriteParameters = false;
                }
            });
        }
    }
}
