/*
 * Event handlers for the device setup control: they refill a day list when a month is picked,
 * write the holiday calendar to the connected device as Modbus setup registers, record which
 * inputs the user edited, and reshape the digital-output coefficient and hysteresis inputs to suit
 * the selected measure. The holiday write runs on a new thread, reads every control through
 * synchronous Dispatcher.Invoke calls, and performs each register write off the UI thread while
 * the loading overlay is shown and the panels are disabled. Edit tracking shares
 * ControlsChangedManuallySemaphore and ControlChangedState, and a change is recorded only when the
 * semaphore can be taken at once. The device type string and flags in CurrentDevice pick the
 * register layout, and register names are resolved through SearchParameter against
 * CurrentDevice.MBSetupRegisters.
 */
using MaskedTextBox.Control;
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace WintoolNET209
{
    /// <summary>
    /// Logica di interazione per DeviceSetup.xaml
    /// </summary>
    public partial class DeviceSetup : UserControl, IUserControlInvoke
    {
        #region RICHIAMI DA FINESTRE ESTERNE
        /// <summary>
        /// Rebuilds cbTimeOfUseStartDateDay whenever the month combo changes, matching the month by
        /// its displayed English name. Each month adds one item per day from 1 up to its fixed
        /// count (31, 30, or 28 for February), so picking "April" yields 30 items tagged 1 to 30. A
        /// name outside the twelve cases leaves the day list empty. Any exception, such as a null
        /// SelectedItem or a sender that is not a ComboBox of ComboBoxItems, is swallowed, and the
        /// day list may be left cleared.
        /// </summary>
        private void cbTimeOfUseStartDateMonth_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ComboBoxItem SelectedMonth = (ComboBoxItem)((ComboBox)sender).SelectedItem;
                ComboBoxItem ComboBoxElement;
                // The old days are removed before the switch so the list never mixes the counts of
                // two months.
                cbTimeOfUseStartDateDay.Items.Clear();
                switch (SelectedMonth.Content.ToString())
                {
                    case ("January"):
                        for (int i = 1; i <= 31; i++)
                        {
                            // Content is the text shown, while Tag keeps the day number as a boxed
                            // int, so a reader must unbox it with an int cast.
                            ComboBoxElement = new ComboBoxItem()
                            {
                                Content = i.ToString(),
                                Tag = i
                            };
                            cbTimeOfUseStartDateDay.Items.Add(ComboBoxElement);
                        }
                        break;
                    case ("February"):
                        for (int i = 1; i <= 28; i++)
                        {
                            ComboBoxElement = new ComboBoxItem()
                            {
                                Content = i.ToString(),
                                Tag = i
                            };
                            cbTimeOfUseStartDateDay.Items.Add(ComboBoxElement);
                        }
                        break;
                    case ("March"):
                        for (int i = 1; i <= 31; i++)
                        {
                            ComboBoxElement = new ComboBoxItem()
                            {
                                Content = i.ToString(),
                                Tag = i
                            };
                            cbTimeOfUseStartDateDay.Items.Add(ComboBoxElement);
                        }
                        break;
                    case ("April"):
                        for (int i = 1; i <= 30; i++)
                        {
                            ComboBoxElement = new ComboBoxItem()
                            {
                                Content = i.ToString(),
                                Tag = i
                            };
                            cbTimeOfUseStartDateDay.Items.Add(ComboBoxElement);
                        }
                        break;
                    case ("May"):
                        for (int i = 1; i <= 31; i++)
                        {
                            ComboBoxElement = new ComboBoxItem()
                            {
                                Content = i.ToString(),
                                Tag = i
                            };
                            cbTimeOfUseStartDateDay.Items.Add(ComboBoxElement);
                        }
                        break;
                    case ("June"):
                        for (int i = 1; i <= 30; i++)
                        {
                            ComboBoxElement = new ComboBoxItem()
                            {
                                Content = i.ToString(),
                                Tag = i
                            };
                            cbTimeOfUseStartDateDay.Items.Add(ComboBoxElement);
                        }
                        break;
                    case ("July"):
                        for (int i = 1; i <= 31; i++)
                        {
                            ComboBoxElement = new ComboBoxItem()
                            {
                                Content = i.ToString(),
                                Tag = i
                            };
                            cbTimeOfUseStartDateDay.Items.Add(ComboBoxElement);
                        }
                        break;
                    case ("August"):
                        for (int i = 1; i <= 31; i++)
                        {
                            ComboBoxElement = new ComboBoxItem()
                            {
                                Content = i.ToString(),
                                Tag = i
                            };
                            cbTimeOfUseStartDateDay.Items.Add(ComboBoxElement);
                        }
                        break;
                    case ("September"):
                        for (int i = 1; i <= 30; i++)
                        {
                            ComboBoxElement = new ComboBoxItem()
                            {
                                Content = i.ToString(),
                                Tag = i
                            };
                            cbTimeOfUseStartDateDay.Items.Add(ComboBoxElement);
                        }
                        break;
                    case ("October"):
                        for (int i = 1; i <= 31; i++)
                        {
                            ComboBoxElement = new ComboBoxItem()
                            {
                                Content = i.ToString(),
                                Tag = i
                            };
                            cbTimeOfUseStartDateDay.Items.Add(ComboBoxElement);
                        }
                        break;
                    case ("November"):
                        for (int i = 1; i <= 30; i++)
                        {
                            ComboBoxElement = new ComboBoxItem()
                            {
                                Content = i.ToString(),
                                Tag = i
                            };
                            cbTimeOfUseStartDateDay.Items.Add(ComboBoxElement);
                        }
                        break;
                    case ("December"):
                        for (int i = 1; i <= 31; i++)
                        {
                            ComboBoxElement = new ComboBoxItem()
                            {
                                Content = i.ToString(),
                                Tag = i
                            };
                            cbTimeOfUseStartDateDay.Items.Add(ComboBoxElement);
                        }
                        break;
                    default:
                        break;
                }
                // Selects the first entry, so after every month change the day resets to 1 instead
                // of keeping the previous choice.
                cbTimeOfUseStartDateDay.SelectedIndex = 0;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Sends the holiday settings to the device. Everything runs on a new thread: each block
        /// reads controls inside Dispatcher.Invoke, which waits for the UI thread, and then calls
        /// UpdateModbusRegister from the worker thread. Register is set to null before each block,
        /// so a hidden control or a name SearchParameter cannot find skips that write instead of
        /// repeating the previous register. The device type chooses between several small registers
        /// (UPM315, UPM3080) and one combined register (UPM3100, UPM6100); any other type writes
        /// nothing.
        /// </summary>
        private void btnTimeOfUseHolidaysUpdate_Click(object sender, RoutedEventArgs e)
        {
            // Raised before the thread starts and kept up for the whole write sequence; the worker
            // lowers it as its last step.
            MainWindow.WriteParameters = true;
            ModbusRegister Register;
            // One 150-byte buffer is shared by every write below and never cleared between them,
            // so bytes past those a block fills keep the values left by an earlier block.
            byte[] Data = new byte[150];
            int Value = 0;

            // The thread is started and not joined, so the click handler returns at once.
            new Thread(() =>
            {
                // Shows the loading control and disables both the local and the main window panels
                // before any register is touched, so the user cannot edit fields or start another
                // write meanwhile.
                this.Dispatcher.Invoke((Action)(() =>
                            {
                                LoadingControl.Visibility = Visibility.Visible;
                                stackPanelControls.IsEnabled = false;
                                ParentMainWindow.mainStackPanel.IsEnabled = false;
                            }), null);

                switch (CurrentDevice.Type)
                {
                    case ("UPM315"):
                    case ("UPM3080"):
                        Register = null;
                        this.Dispatcher.Invoke((Action)(() =>
                        {
                            try
                            {
                                // Single-flag registers use two bytes: byte 0 is 0 and byte 1 is 1
                                // when the box is checked, otherwise 0; an IsChecked of null also
                                // gives 0.
                                Data[0] = 0;
                                if (chbTimeOfUseHolidaysEnabled.IsChecked == true)
                                    Data[1] = 1;
                                else
                                    Data[1] = 0;
                            }
                            catch
                            {
                                Data[1] = 0;
                            }
                            Register = SearchParameter("HOLIDAYS STATE", CurrentDevice.MBSetupRegisters);
                        }), null);
                        if (Register != null)
                            UpdateModbusRegister(Register, Data);

                        Register = null;
                        this.Dispatcher.Invoke((Action)(() =>
                        {
                            // This flag and the schedule below are written only when their control
                            // is visible; when hidden, Register stays null and nothing is sent.
                            if (chbTimeOfUseHolidaysSaturdayAndSundayEnabled.Visibility == Visibility.Visible)
                            {
                                try
                                {
                                    Data[0] = 0;
                                    if (chbTimeOfUseHolidaysSaturdayAndSundayEnabled.IsChecked == true)
                                        Data[1] = 1;
                                    else
                                        Data[1] = 0;
                                }
                                catch
                                {
                                    Data[1] = 0;
                                }
                                Register = SearchParameter("SATURDAY AND SUNDAY ENABLE", CurrentDevice.MBSetupRegisters);
                            }
                        }), null);
                        if (Register != null)
                            UpdateModbusRegister(Register, Data);

                        Register = null;
                        this.Dispatcher.Invoke((Action)(() =>
                        {
                            if (cbTimeOfUseHolidaysSchedule.Visibility == Visibility.Visible)
                            {
                                try
                                {
                                    // The selected item's Tag is unboxed as int, and no selection
                                    // or a non-int tag falls back to 0. The later byte cast keeps
                                    // only the low 8 bits, so a tag of 260 would be sent as 4.
                                    Value = (int)((ComboBoxItem)cbTimeOfUseHolidaysSchedule.SelectedItem).Tag;
                                }
                                catch
                                {
                                    Value = 0;
                                }
                                Data[0] = 0;
                                Data[1] = (byte)Value;
                                Register = SearchParameter("HOLIDAYS PERIOD NUMBER", CurrentDevice.MBSetupRegisters);
                            }
                        }), null);
                        if (Register != null)
                            UpdateModbusRegister(Register, Data);

                        // The TOU variant read from CurrentDevice.Flags decides how the 20 holiday
                        // rows are packed: the old variant sends two registers of 10 rows, the
                        // other sends four registers of 5 rows.
                        if (DeviceTypes.UPM315.GetTypeOfTOU(CurrentDevice.Flags) == DeviceTypes.UPM315.TypeOfTOU.Old)
                        {
                            Register = null;
                            this.Dispatcher.Invoke((Action)(() =>
                            {
                                // Each row takes four bytes: 0, the tag of column 1, 0, the tag of
                                // column 0. Row j=3 thus fills bytes 12 to 15, and the ten rows
                                // fill bytes 0 to 39. A row whose combo has no selection or a
                                // non-int tag is written as four zeros.
                                for (int j = 0; j < 10; j++)
                                {
                                    try
                                    {
                                        Data[(j * 4)] = 0;
                                        Data[(j * 4) + 1] = (byte)(int)((ComboBoxItem)ComboBoxHolidays[j, 1].SelectedItem).Tag;
                                        Data[(j * 4) + 2] = 0;
                                        Data[(j * 4) + 3] = (byte)(int)((ComboBoxItem)ComboBoxHolidays[j, 0].SelectedItem).Tag;
                                    }
                                    catch
                                    {
                                        Data[(j * 4)] = 0;
                                        Data[(j * 4) + 1] = 0;
                                        Data[(j * 4) + 2] = 0;
                                        Data[(j * 4) + 3] = 0;
                                    }
                                }
                                Register = SearchParameter("HOLIDAY1", CurrentDevice.MBSetupRegisters);
                            }), null);
                            if (Register != null)
                                UpdateModbusRegister(Register, Data);

                            Register = null;
                            this.Dispatcher.Invoke((Action)(() =>
                            {
                                // Same packing for rows 10 to 19, again into bytes 0 to 39, so row
                                // 10 lands where row 0 sat in the previous block.
                                for (int j = 0; j < 10; j++)
                                {
                                    try
                                    {
                                        Data[(j * 4)] = 0;
                                        Data[(j * 4) + 1] = (byte)(int)((ComboBoxItem)ComboBoxHolidays[j + 10, 1].SelectedItem).Tag;
                                        Data[(j * 4) + 2] = 0;
                                        Data[(j * 4) + 3] = (byte)(int)((ComboBoxItem)ComboBoxHolidays[j + 10, 0].SelectedItem).Tag;
                                    }
                                    catch
                                    {
                                        Data[(j * 4)] = 0;
                                        Data[(j * 4) + 1] = 0;
                                        Data[(j * 4) + 2] = 0;
                                        Data[(j * 4) + 3] = 0;
                                    }
                                }
                                Register = SearchParameter("HOLIDAY2", CurrentDevice.MBSetupRegisters);
                            }), null);
                            if (Register != null)
                                UpdateModbusRegister(Register, Data);
                        }
                        else
                        {
                            Register = null;
                            this.Dispatcher.Invoke((Action)(() =>
                            {
                                // In this variant the column order is reversed: byte 4j+1 holds
                                // column 0 and byte 4j+3 holds column 1. Five rows fill bytes 0 to
                                // 19.
                                for (int j = 0; j < 5; j++)
                                {
                                    try
                                    {
                                        Data[(j * 4)] = 0;
                                        Data[(j * 4) + 1] = (byte)(int)((ComboBoxItem)ComboBoxHolidays[j, 0].SelectedItem).Tag;
                                        Data[(j * 4) + 2] = 0;
                                        Data[(j * 4) + 3] = (byte)(int)((ComboBoxItem)ComboBoxHolidays[j, 1].SelectedItem).Tag;
                                    }
                                    catch
                                    {
                                        Data[(j * 4)] = 0;
                                        Data[(j * 4) + 1] = 0;
                                        Data[(j * 4) + 2] = 0;
                                        Data[(j * 4) + 3] = 0;
                                    }
                                }
                                Register = SearchParameter("HOLIDAY1", CurrentDevice.MBSetupRegisters);
                            }), null);
                            if (Register != null)
                                UpdateModbusRegister(Register, Data);

                            Register = null;
                            this.Dispatcher.Invoke((Action)(() =>
                            {
                                // Rows 5 to 9 go to the second register, using the same byte
                                // positions as rows 0 to 4.
                                for (int j = 0; j < 5; j++)
                                {
                                    try
                                    {
                                        Data[(j * 4)] = 0;
                                        Data[(j * 4) + 1] = (byte)(int)((ComboBoxItem)ComboBoxHolidays[j + 5, 0].SelectedItem).Tag;
                                        Data[(j * 4) + 2] = 0;
                                        Data[(j * 4) + 3] = (byte)(int)((ComboBoxItem)ComboBoxHolidays[j + 5, 1].SelectedItem).Tag;
                                    }
                                    catch
                                    {
                                        Data[(j * 4)] = 0;
                                        Data[(j * 4) + 1] = 0;
                                        Data[(j * 4) + 2] = 0;
                                        Data[(j * 4) + 3] = 0;
                                    }
                                }
                                Register = SearchParameter("HOLIDAY2", CurrentDevice.MBSetupRegisters);
                            }), null);
                            if (Register != null)
                                UpdateModbusRegister(Register, Data);

                            Register = null;
                            this.Dispatcher.Invoke((Action)(() =>
                            {
                                // Rows 10 to 14 go to the third register, same layout.
                                for (int j = 0; j < 5; j++)
                                {
                                    try
                                    {
                                        Data[(j * 4)] = 0;
                                        Data[(j * 4) + 1] = (byte)(int)((ComboBoxItem)ComboBoxHolidays[j + 10, 0].SelectedItem).Tag;
                                        Data[(j * 4) + 2] = 0;
                                        Data[(j * 4) + 3] = (byte)(int)((ComboBoxItem)ComboBoxHolidays[j + 10, 1].SelectedItem).Tag;
                                    }
                                    catch
                                    {
                                        Data[(j * 4)] = 0;
                                        Data[(j * 4) + 1] = 0;
                                        Data[(j * 4) + 2] = 0;
                                        Data[(j * 4) + 3] = 0;
                                    }
                                }
                                Register = SearchParameter("HOLIDAY3", CurrentDevice.MBSetupRegisters);
                            }), null);
                            if (Register != null)
                                UpdateModbusRegister(Register, Data);

                            Register = null;
                            this.Dispatcher.Invoke((Action)(() =>
                            {
                                // Rows 15 to 19 go to the fourth register, same layout.
                                for (int j = 0; j < 5; j++)
                                {
                                    try
                                    {
                                        Data[(j * 4)] = 0;
                                        Data[(j * 4) + 1] = (byte)(int)((ComboBoxItem)ComboBoxHolidays[j + 15, 0].SelectedItem).Tag;
                                        Data[(j * 4) + 2] = 0;
                                        Data[(j * 4) + 3] = (byte)(int)((ComboBoxItem)ComboBoxHolidays[j + 15, 1].SelectedItem).Tag;
                                    }
                                    catch
                                    {
                                        Data[(j * 4)] = 0;
                                        Data[(j * 4) + 1] = 0;
                                        Data[(j * 4) + 2] = 0;
                                        Data[(j * 4) + 3] = 0;
                                    }
                                }
                                Register = SearchParameter("HOLIDAY4", CurrentDevice.MBSetupRegisters);
                            }), null);
                            if (Register != null)
                                UpdateModbusRegister(Register, Data);
                        }
                        break;
                    case ("UPM3100"):
                    case ("UPM6100"):
                        Register = null;
                        // A single register holds the enabled flag and all 20 rows. Bytes 0 and 1
                        // carry the flag and row j starts at offset 4j+2, so row 0 fills bytes 2
                        // to 5 and row 19 fills bytes 78 to 81, 82 bytes in all.
                        this.Dispatcher.Invoke((Action)(() =>
                        {
                            try
                            {
                                Data[0] = 0;
                                if (chbTimeOfUseHolidaysEnabled.IsChecked == true)
                                    Data[1] = 1;
                                else
                                    Data[1] = 0;
                            }
                            catch
                            {
                                Data[1] = 0;
                            }

                            // Column order matches the newer TOU variant, column 0 then column 1.
                            // On failure only the two tag bytes of the row are zeroed.
                            for (int j = 0; j < 20; j++)
                            {
                                try
                                {
                                    Data[(j * 4) + 2] = 0;
                                    Data[(j * 4) + 3] = (byte)(int)((ComboBoxItem)ComboBoxHolidays[j, 0].SelectedItem).Tag;
                                    Data[(j * 4) + 4] = 0;
                                    Data[(j * 4) + 5] = (byte)(int)((ComboBoxItem)ComboBoxHolidays[j, 1].SelectedItem).Tag;
                                }
                                catch
                                {
                                    Data[(j * 4) + 3] = 0;
                                    Data[(j * 4) + 5] = 0;
                                }
                            }
                            Register = SearchParameter("HOLIDAYS", CurrentDevice.MBSetupRegisters);
                        }), null);
                        if (Register != null)
                            UpdateModbusRegister(Register, Data);
                        break;
                    default:
                        break;
                }

                // Restores the UI once all writes for the device type are done; the flag is then
                // lowered from the worker thread.
                this.Dispatcher.Invoke((Action)(() =>
                            {
                                LoadingControl.Visibility = Visibility.Hidden;
                                stackPanelControls.IsEnabled = true;
                                ParentMainWindow.mainStackPanel.IsEnabled = true;
                            }), null);
                MainWindow.WriteParameters = false;
            }).Start();
        }
        #endregion

        #region TIMER E CHANGE
        /// <summary>
        /// Marks the routing combo as changed by the user and restarts recordingsRefreshTimer, so
        /// its interval counts from the latest change. Setting Handled keeps the routed
        /// SelectionChanged event from bubbling to handlers on parent elements.
        /// </summary>
        private void cbAvoidRouting_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
            // WaitOne(0) does not block: when the semaphore is not free the change is not recorded
            // and the timer is left untouched.
            if (ControlsChangedManuallySemaphore.WaitOne(0))
            {
                try
                {
                    ComboBox cb = (ComboBox)sender;
                    ControlChangedState.UpdateChangedState(cb.Name, true);
                    recordingsRefreshTimer.Stop();
                    recordingsRefreshTimer.Start();
                }
                catch
                {

                }
                // Released after the recording attempt whatever its outcome; a
                // SemaphoreFullException, raised when a release would exceed the semaphore's
                // maximum count, is ignored.
                try
                {
                    ControlsChangedManuallySemaphore.Release();
                }
                catch (SemaphoreFullException exc)
                {
                }
            }
        }

        /// <summary>
        /// Records a manual edit of the sending MaskedTextBox under the same semaphore rule as the
        /// combo handler; other sender types fail the cast and are ignored by the catch. Then, only
        /// for txtPTRatio, it reconfigures txtPTRatioSec, and that step runs whether or not the
        /// semaphore was free.
        /// </summary>
        private void txtGeneric_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (ControlsChangedManuallySemaphore.WaitOne(0))
            {
                try
                {
                    MaskedTextBox.Control.MaskedTextBox tb = (MaskedTextBox.Control.MaskedTextBox)sender;
                    ControlChangedState.UpdateChangedState(tb.Name, true);
                }
                catch
                {

                }
                try
                {
                    ControlsChangedManuallySemaphore.Release();
                }
                catch (SemaphoreFullException exc)
                {
                }
            }


            if (sender as MaskedTextBox.Control.MaskedTextBox == txtPTRatio)
            {
                int ptValue = 0;
                try
                {
                    // Underscores in the text are replaced with '\0' before parsing; if parsing
                    // fails, ptValue stays 0 and the else branch applies.
                    ptValue = Int32.Parse(txtPTRatio.Text.Replace('_', '\0'));
                }
                catch
                {

                }
                try
                {
                    // A ratio of exactly 1 pins the secondary field to "001" and disables it. Any
                    // other value, including an unparsable one, resets it to "080" with minimum
                    // "80" and mask "150" and enables it, so every change to the primary ratio
                    // overwrites what was typed in the secondary field.
                    if (ptValue == 1)
                    {
                        txtPTRatioSec.MinimumValue = "1";
                        txtPTRatioSec.InputMask = "001";
                        txtPTRatioSec.Text = "001";
                        txtPTRatioSec.IsEnabled = false;
                    }
                    else
                    {
                        txtPTRatioSec.MinimumValue = "80";
                        txtPTRatioSec.InputMask = "150";
                        txtPTRatioSec.Text = "080";
                        txtPTRatioSec.IsEnabled = true;
                    }
                }
                catch
                {

                }
            }
        }
        #endregion

        /// <summary>
        /// Reconfigures the coefficient input, and in threshold mode the hysteresis input, for the
        /// variable picked in cbDigitalOutputVariable. It first calls the coefficient's own
        /// TextChanged handler with null arguments, then resets the minimum to "0" and shows the
        /// coefficient and its label, so each branch starts from the same state. With pulse
        /// programming checked, the mask follows the decimal position of the variable's formatted
        /// value; otherwise it follows the variable's full scale, or a fixed mask for specific
        /// variable names.
        /// </summary>
        private void cbDigitalOutputVariable_TextChanged(object sender, EventArgs e)
        {
            txtDigitalOutputPulseCoefficient_TextChanged(null, null);
            txtDigitalOutputPulseCoefficient.MinimumValue = "0";
            txtDigitalOutputPulseCoefficient.Visibility = Visibility.Visible;
            lblPulseCoeff.Visibility = Visibility.Visible;

            if (rbDigitalOutputPulseProgramming.IsChecked == true)
            {
                // With an empty list nothing more changes in pulse mode; when the list is not
                // empty, an item is expected to be selected.
                if (cbDigitalOutputVariable.Items.Count > 0)
                {
                    // A tag of 0 gives a fixed "9999" mask, an empty multiplier and a disabled
                    // input.
                    if (Int32.Parse((cbDigitalOutputVariable.SelectedItem as ComboBoxItem).Tag.ToString()) != 0)
                    {
                        txtDigitalOutputPulseCoefficient.IsEnabled = true;
                        // The variable is formatted at value 0; when the result is longer than 5
                        // characters its first 5 are dropped before the separator search.
                        string formattedMin = WintoolNET209.Measure.FormatString(CurrentDevice, (cbDigitalOutputVariable.SelectedItem as ComboBoxItem).Content.ToString(), 0, "");
                        if (formattedMin.Length > 5)
                            formattedMin = formattedMin.Substring(5);
                        // The index of the invariant-culture decimal separator ('.') in the
                        // remaining text picks the mask: index 1 gives "9.999" with text "0.001",
                        // index 2 gives "99.99", index 3 gives "999.9", and no separator or any
                        // other index gives "9999". For example "12.345" has '.' at index 2 and
                        // yields mask "99.99".
                        switch (formattedMin.IndexOf(Convert.ToChar(System.Globalization.CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator)))
                        {
                            case 1:
                                txtDigitalOutputPulseCoefficient.InputMask = "9.999";
                                txtDigitalOutputPulseCoefficient.Text = "0.001";
                                break;
                            case 2:
                                txtDigitalOutputPulseCoefficient.InputMask = "99.99";
                                txtDigitalOutputPulseCoefficient.Text = "00.01";
                                break;
                            case 3:
                                txtDigitalOutputPulseCoefficient.InputMask = "999.9";
                                txtDigitalOutputPulseCoefficient.Text = "000.1";
                                break;
                            default:
                                txtDigitalOutputPulseCoefficient.InputMask = "9999";
                                txtDigitalOutputPulseCoefficient.Text = "0001";
                                break;
                        }
                        // Any 'k' in the formatted text selects the "k" label; every other case,
                        // including no prefix at all, shows "M".
                        if (formattedMin.Contains('k'))
                        {
                            lblDigitalOutputPulseCoefficientMultiplier.Content = "k";
                        }
                        else
                        {
                            lblDigitalOutputPulseCoefficientMultiplier.Content = "M";
                        }
                        lblDigitalOutputPulseCoefficientMultiplier.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        txtDigitalOutputPulseCoefficient.InputMask = "9999";
                        txtDigitalOutputPulseCoefficient.Text = "0001";
                        lblDigitalOutputPulseCoefficientMultiplier.Content = "";
                        txtDigitalOutputPulseCoefficient.IsEnabled = false;
                    }
                }
            }
            else
            {
                if (cbDigitalOutputVariable.Items.Count > 0)
                {
                    if (Int32.Parse((cbDigitalOutputVariable.SelectedItem as ComboBoxItem).Tag.ToString()) != 0)
                    {
                        txtDigitalOutputHysteresis.IsEnabled = true;
                        txtDigitalOutputPulseCoefficient.IsEnabled = true;
                        lblPulseCoeff.Visibility = Visibility.Visible;
                        lblHysteresis.Visibility = Visibility.Visible;
                        txtDigitalOutputPulseCoefficient.Visibility = Visibility.Visible;
                        txtDigitalOutputHysteresis.Visibility = Visibility.Visible;
                        
                        // The full scale is rounded half up: 12.5 becomes 13 and 12.4 becomes 12.
                        // For negatives the cast truncates toward zero first, so -2.7 leaves a
                        // fraction of -0.7 and becomes -2.
                        double BigFullScale = WintoolNET209.Measure.GetFullScale(CurrentDevice, (cbDigitalOutputVariable.SelectedItem as ComboBoxItem).Content.ToString());
                        if (BigFullScale - (double)((long)BigFullScale) >= 0.5)
                            BigFullScale = ((long)BigFullScale + 1);
                        else
                            BigFullScale = (long)BigFullScale;

                        // Hidden by default; only the default case below shows it again, when the
                        // formatted maximum carries a k or M.
                        lblDigitalOutputPulseCoefficientMultiplier.Visibility = Visibility.Hidden;
                        switch ((cbDigitalOutputVariable.SelectedItem as ComboBoxItem).Content.ToString())
                        {
                            case "TANF1":
                            case "TANF2":
                            case "TANF3":
                            case "TANFSYS":
                                txtDigitalOutputPulseCoefficient.InputMask = "99.99";
                                txtDigitalOutputPulseCoefficient.Text = "99.99";
                                break;
                            case "F":
                                txtDigitalOutputPulseCoefficient.MinimumValue = "450";
                                txtDigitalOutputPulseCoefficient.InputMask = "65.0";
                                txtDigitalOutputPulseCoefficient.Text = "65.0";
                                break;
                            // For this variable both inputs and their labels are hidden, and the
                            // mask and text are left as they were.
                            case "PHORD":
                                lblPulseCoeff.Visibility = Visibility.Hidden;
                                lblHysteresis.Visibility = Visibility.Hidden;
                                txtDigitalOutputPulseCoefficient.Visibility = Visibility.Hidden;
                                txtDigitalOutputHysteresis.Visibility = Visibility.Hidden;
                                break;
                            default:
                                // The variable is formatted at 1000 times the rounded full scale
                                // with "-" as the last argument, and its first character is
                                // dropped. The result is split at its first space: the part after
                                // it becomes the multiplier label when a k or M is present, and
                                // the part before it becomes both mask and text. If the trimmed
                                // text were "123.4 kW", the label would show "kW" and the input
                                // "123.4".
                                string formattedMax = WintoolNET209.Measure.FormatString(CurrentDevice, (cbDigitalOutputVariable.SelectedItem as ComboBoxItem).Content.ToString(), BigFullScale * 1000, "-");
                                formattedMax = formattedMax.Substring(1);
                                if (formattedMax.Contains("k") || formattedMax.Contains("M"))
                                {
                                    lblDigitalOutputPulseCoefficientMultiplier.Visibility = Visibility.Visible;
                                    lblDigitalOutputPulseCoefficientMultiplier.Content = formattedMax.Substring(formattedMax.IndexOf(' ') + 1);
                                }
                                formattedMax = formattedMax.Substring(0, formattedMax.IndexOf(' '));
                                txtDigitalOutputPulseCoefficient.InputMask = formattedMax;
                                txtDigitalOutputPulseCoefficient.Text = formattedMax;
                                break;
                        }
                    }
                    else
                    {
                        // A tag of 0 in threshold mode sets a zero coefficient and a "05%"
                        // hysteresis and disables both inputs.
                        txtDigitalOutputPulseCoefficient.InputMask = "9999";
                        txtDigitalOutputPulseCoefficient.Text = "0000";
                        txtDigitalOutputPulseCoefficient.IsEnabled = false;
                        txtDigitalOutputHysteresis.Text = "05%";
                        txtDigitalOutputHysteresis.IsEnabled = false;
                    }
                }
                else
                {
                    // An empty variable list leaves a one-digit mask with text "0"; the enabled
                    // states are not changed.
                    txtDigitalOutputPulseCoefficient.InputMask = "9";
                    txtDigitalOutputPulseCoefficient.Text = "0";
                }
            }
        }
    }
}
