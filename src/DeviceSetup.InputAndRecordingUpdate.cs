/*
 * Sends the recording and digital-input settings chosen on the device setup screen to the
 * connected meter as Modbus setup registers. Each click handler raises MainWindow.WriteParameters
 * and then starts a worker thread. The worker shows the loading overlay, disables the panels,
 * writes one register after another, restores the UI and clears the flag. Control values are read
 * on the UI thread through blocking Dispatcher.Invoke calls into a byte buffer and a shared int.
 * The worker then hands these, register by register, to SearchParameter and UpdateModbusRegister.
 * CurrentDevice.Type decides which registers are written and how text fields are split into bytes,
 * and a type not listed in a switch gets no register written.
 */
using Microsoft.Win32;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace WintoolNET209
{
    /// <summary>
    /// Interaction logic for DeviceSetup.xaml
    /// </summary>
    public partial class DeviceSetup : System.Windows.Controls.UserControl, IUserControlInvoke
    {
        // UPM215/UPT2020
        private void btnRecProgrammingUpdate_Click(object sender, RoutedEventArgs e)
        {
            // Writes the recording setup. For UPM215 and UPT2020 it sends the eight recorded
            // variables, the mode, the averaging integration time, and four period values that are
            // each split at ':' into two numbers. For UPM315, UPM3080, UPM310 and UPM3060 it sends
            // the variables, mode, averaging time and start/stop mode, plus two six-number values
            // read from the first-period start and stop fields. Each register is looked up by name
            // in CurrentDevice.MBSetupRegisters, and a null result skips that write.
            ModbusRegister mbRegister;
            // Raised on the UI thread before the worker exists, so the flag is already up when the
            // thread starts. The worker lowers it as its very last step.
            MainWindow.WriteParameters = true;
            // One buffer per click, reused for every register in turn. Each step overwrites only
            // its own leading bytes, so each later write still carries what earlier steps left in
            // the rest. Bytes 0x10 to 0x13 are never written in this method and stay zero.
            byte[] arrData = new byte[20];
            // Captured by every lambda below: UI-thread delegates store into it and the worker
            // reads it right after Dispatcher.Invoke returns. That read sees the stored value
            // because Invoke blocks until the delegate has finished.
            int writeValue = 0;

            // The register writes run on a separate thread so the UI thread stays free to draw the
            // loading overlay. Every read or change of a control is marshalled back through
            // this.Dispatcher.
            Thread th = new Thread(delegate ()
            {
                // Shows the overlay and disables both this control's panel and the main window's
                // panel before the first register is touched.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.LoadingControl.Visibility = Visibility.Visible;
                    this.stackPanelControls.IsEnabled = false;
                    this.ParentMainWindow.mainStackPanel.IsEnabled = false;
                }));
                // A device type that matches neither case group passes through the switch with no
                // register written. The overlay is still shown and then hidden.
                switch (CurrentDevice.Type)
                {
                    case "UPM215":
                    case "UPT2020":
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                try
                                {
                                    // Each recorded variable takes two bytes: a zero high byte and
                                    // a low byte holding the combo box Tag cut to 8 bits. For
                                    // example, Tags 3 and 17 in slots 1 and 2 give 00 03 00 11.
                                    arrData[0x00] = 0x00;
                                    // The (int) cast unboxes Tag, so an empty selection or a Tag
                                    // that is not a boxed int throws here. The catch below then
                                    // stops filling: slots already set keep their codes, and the
                                    // later slots stay zero because the buffer is new for each
                                    // click.
                                    writeValue = (int)((ComboBoxItem)this.cbRecordingVariable1.SelectedItem).Tag;
                                    arrData[0x01] = (byte)writeValue;
                                    arrData[0x02] = 0x00;
                                    writeValue = (int)((ComboBoxItem)this.cbRecordingVariable2.SelectedItem).Tag;
                                    arrData[0x03] = (byte)writeValue;
                                    arrData[0x04] = 0x00;
                                    writeValue = (int)((ComboBoxItem)this.cbRecordingVariable3.SelectedItem).Tag;
                                    arrData[0x05] = (byte)writeValue;
                                    arrData[0x06] = 0x00;
                                    writeValue = (int)((ComboBoxItem)this.cbRecordingVariable4.SelectedItem).Tag;
                                    arrData[0x07] = (byte)writeValue;
                                    arrData[0x08] = 0x00;
                                    writeValue = (int)((ComboBoxItem)this.cbRecordingVariable5.SelectedItem).Tag;
                                    arrData[0x09] = (byte)writeValue;
                                    arrData[0x0A] = 0x00;
                                    writeValue = (int)((ComboBoxItem)this.cbRecordingVariable6.SelectedItem).Tag;
                                    arrData[0x0B] = (byte)writeValue;
                                    arrData[0x0C] = 0x00;
                                    writeValue = (int)((ComboBoxItem)this.cbRecordingVariable7.SelectedItem).Tag;
                                    arrData[0x0D] = (byte)writeValue;
                                    arrData[0x0E] = 0x00;
                                    writeValue = (int)((ComboBoxItem)this.cbRecordingVariable8.SelectedItem).Tag;
                                    arrData[0x0F] = (byte)writeValue;
                                }
                                catch { }
                            }));
                            // The whole buffer is handed over even though only bytes 0x00 to 0x0F
                            // were filled. A name missing from the device's setup list skips the
                            // step without any message.
                            mbRegister = SearchParameter("REC VARIABLES", CurrentDevice.MBSetupRegisters);
                            if (null != mbRegister)
                                UpdateModbusRegister(mbRegister, arrData);

                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                try
                                {
                                    // Falls back to 0 when no valid item is selected, so the mode
                                    // register is still written.
                                    writeValue = (int)((ComboBoxItem)this.cbRecordingMode.SelectedItem).Tag;
                                }
                                catch
                                {
                                    writeValue = 0;
                                }
                            }));
                            mbRegister = SearchParameter("REC MODE", CurrentDevice.MBSetupRegisters);
                            // The value is split big-endian into the first two bytes: Tag 0x0102
                            // gives 01 02, and Tag 5 gives 00 05. Bytes 0x02 onward still hold the
                            // variable codes from the step before.
                            arrData[0x00] = (byte)((writeValue >> 8) & 0xFF);
                            arrData[0x01] = (byte)(writeValue & 0xFF);
                            if (null != mbRegister)
                                UpdateModbusRegister(mbRegister, arrData);

                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                try
                                {
                                    // Same 0 fallback as the mode. The buffer tail again keeps the
                                    // variable codes, because only bytes 0 and 1 are replaced
                                    // below.
                                    writeValue = (int)((ComboBoxItem)this.cbRecordingAvgIntegrationTime.SelectedItem).Tag;
                                }
                                catch
                                {
                                    writeValue = 0;
                                }
                            }));
                            mbRegister = SearchParameter("REC AVG INTEGRATION TIME", CurrentDevice.MBSetupRegisters);
                            arrData[0x00] = (byte)((writeValue >> 8) & 0xFF);
                            arrData[0x01] = (byte)(writeValue & 0xFF);
                            if (null != mbRegister)
                                UpdateModbusRegister(mbRegister, arrData);

                            // Each period value has its own try. If one fails, whether the
                            // exception comes from the delegate through Dispatcher.Invoke or from
                            // the lookup or write, only that register is skipped and the next
                            // value is still sent.
                            try
                            {
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    string strData = this.txtRecordingFirstPeriodStart.Text;
                                    // Each '_' is replaced by a NUL character rather than removed,
                                    // so the string length and the position of ':' stay the same.
                                    strData = strData.Replace('_', '\0');
                                    try
                                    {
                                        // The text before the first ':' is the first number. With
                                        // no ':', IndexOf returns -1, Substring(0, -1) throws, and
                                        // the first number becomes 0.
                                        writeValue = Int32.Parse(strData.Substring(0, strData.IndexOf(':')));
                                    }
                                    catch
                                    {
                                        writeValue = 0;
                                    }
                                    // With no ':', this is Substring(0), the whole text, which is
                                    // then parsed as the second number. For example, "0830" gives
                                    // 0 and 830, and 830 cut to a byte is 62.
                                    strData = strData.Substring(strData.IndexOf(':') + 1);
                                    arrData[0x00] = 0x00;
                                    // Stored as two 16-bit words with zero high bytes: "07:45"
                                    // gives 00 07 00 2D.
                                    arrData[0x01] = (byte)writeValue;
                                    try
                                    {
                                        writeValue = Int32.Parse(strData);
                                    }
                                    catch
                                    {
                                        writeValue = 0;
                                    }
                                    arrData[0x02] = 0x00;
                                    arrData[0x03] = (byte)writeValue;
                                }));
                                // Only bytes 0x00 to 0x03 are refreshed here. The rest of the
                                // buffer still holds bytes from the earlier steps.
                                mbRegister = SearchParameter("REC FIRST PERIOD START TIME", CurrentDevice.MBSetupRegisters);
                                if (null != mbRegister)
                                    UpdateModbusRegister(mbRegister, arrData);
                            }
                            catch
                            {
                            }

                            try
                            {
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    // Same two-number split as the first-period start, read from
                                    // the second-period start field.
                                    string strData = this.txtRecordingSecondPeriodStart.Text;
                                    strData = strData.Replace('_', '\0');
                                    try
                                    {
                                        writeValue = Int32.Parse(strData.Substring(0, strData.IndexOf(':')));
                                    }
                                    catch
                                    {
                                        writeValue = 0;
                                    }
                                    strData = strData.Substring(strData.IndexOf(':') + 1);
                                    arrData[0x00] = 0x00;
                                    arrData[0x01] = (byte)writeValue;
                                    try
                                    {
                                        writeValue = Int32.Parse(strData);
                                    }
                                    catch
                                    {
                                        writeValue = 0;
                                    }
                                    arrData[0x02] = 0x00;
                                    arrData[0x03] = (byte)writeValue;
                                }));
                                mbRegister = SearchParameter("REC SECOND PERIOD START TIME", CurrentDevice.MBSetupRegisters);
                                if (null != mbRegister)
                                    UpdateModbusRegister(mbRegister, arrData);
                            }
                            catch
                            {
                            }

                            try
                            {
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    // Same two-number split, read from the first-period stop
                                    // field.
                                    string strData = this.txtRecordingFirstPeriodStop.Text;
                                    strData = strData.Replace('_', '\0');
                                    try
                                    {
                                        writeValue = Int32.Parse(strData.Substring(0, strData.IndexOf(':')));
                                    }
                                    catch
                                    {
                                        writeValue = 0;
                                    }
                                    strData = strData.Substring(strData.IndexOf(':') + 1);
                                    arrData[0x00] = 0x00;
                                    arrData[0x01] = (byte)writeValue;
                                    try
                                    {
                                        writeValue = Int32.Parse(strData);
                                    }
                                    catch
                                    {
                                        writeValue = 0;
                                    }
                                    arrData[0x02] = 0x00;
                                    arrData[0x03] = (byte)writeValue;
                                }));
                                mbRegister = SearchParameter("REC FIRST PERIOD STOP TIME", CurrentDevice.MBSetupRegisters);
                                if (null != mbRegister)
                                    UpdateModbusRegister(mbRegister, arrData);
                            }
                            catch
                            {
                            }

                            try
                            {
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    // Same two-number split, read from the second-period stop
                                    // field. It is the last register written for this device
                                    // group.
                                    string strData = this.txtRecordingSecondPeriodStop.Text;
                                    strData = strData.Replace('_', '\0');
                                    try
                                    {
                                        writeValue = Int32.Parse(strData.Substring(0, strData.IndexOf(':')));
                                    }
                                    catch
                                    {
                                        writeValue = 0;
                                    }
                                    strData = strData.Substring(strData.IndexOf(':') + 1);
                                    arrData[0x00] = 0x00;
                                    arrData[0x01] = (byte)writeValue;
                                    try
                                    {
                                        writeValue = Int32.Parse(strData);
                                    }
                                    catch
                                    {
                                        writeValue = 0;
                                    }
                                    arrData[0x02] = 0x00;
                                    arrData[0x03] = (byte)writeValue;
                                }));
                                mbRegister = SearchParameter("REC SECOND PERIOD STOP TIME", CurrentDevice.MBSetupRegisters);
                                if (null != mbRegister)
                                    UpdateModbusRegister(mbRegister, arrData);
                            }
                            catch
                            {
                            }
                        }
                        break;

                    // This group adds REC START/STOP MODE and replaces the four two-number period
                    // values with two six-number date/time values.
                    case "UPM315":
                    case "UPM3080":
                    case "UPM310":
                    case "UPM3060":
                        {
                            // Same eight-slot, two-bytes-per-variable layout as the UPM215 branch,
                            // with the same partial fill when a selection is missing.
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                try
                                {
                                    arrData[0x00] = 0x00;
                                    writeValue = (int)((ComboBoxItem)this.cbRecordingVariable1.SelectedItem).Tag;
                                    arrData[0x01] = (byte)writeValue;
                                    arrData[0x02] = 0x00;
                                    writeValue = (int)((ComboBoxItem)this.cbRecordingVariable2.SelectedItem).Tag;
                                    arrData[0x03] = (byte)writeValue;
                                    arrData[0x04] = 0x00;
                                    writeValue = (int)((ComboBoxItem)this.cbRecordingVariable3.SelectedItem).Tag;
                                    arrData[0x05] = (byte)writeValue;
                                    arrData[0x06] = 0x00;
                                    writeValue = (int)((ComboBoxItem)this.cbRecordingVariable4.SelectedItem).Tag;
                                    arrData[0x07] = (byte)writeValue;
                                    arrData[0x08] = 0x00;
                                    writeValue = (int)((ComboBoxItem)this.cbRecordingVariable5.SelectedItem).Tag;
                                    arrData[0x09] = (byte)writeValue;
                                    arrData[0x0A] = 0x00;
                                    writeValue = (int)((ComboBoxItem)this.cbRecordingVariable6.SelectedItem).Tag;
                                    arrData[0x0B] = (byte)writeValue;
                                    arrData[0x0C] = 0x00;
                                    writeValue = (int)((ComboBoxItem)this.cbRecordingVariable7.SelectedItem).Tag;
                                    arrData[0x0D] = (byte)writeValue;
                                    arrData[0x0E] = 0x00;
                                    writeValue = (int)((ComboBoxItem)this.cbRecordingVariable8.SelectedItem).Tag;
                                    arrData[0x0F] = (byte)writeValue;
                                }
                                catch { }
                            }));
                            mbRegister = SearchParameter("REC VARIABLES", CurrentDevice.MBSetupRegisters);
                            if (null != mbRegister)
                                UpdateModbusRegister(mbRegister, arrData);

                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                try
                                {
                                    writeValue = (int)((ComboBoxItem)this.cbRecordingMode.SelectedItem).Tag;
                                }
                                catch
                                {
                                    writeValue = 0;
                                }
                            }));
                            mbRegister = SearchParameter("REC MODE", CurrentDevice.MBSetupRegisters);
                            // Big-endian mode word in bytes 0 and 1. For example, Tag 0x0102 gives
                            // 01 02.
                            arrData[0x00] = (byte)((writeValue >> 8) & 0xFF);
                            arrData[0x01] = (byte)(writeValue & 0xFF);
                            if (null != mbRegister)
                                UpdateModbusRegister(mbRegister, arrData);

                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                try
                                {
                                    writeValue = (int)((ComboBoxItem)this.cbRecordingAvgIntegrationTime.SelectedItem).Tag;
                                }
                                catch
                                {
                                    writeValue = 0;
                                }
                            }));
                            mbRegister = SearchParameter("REC AVG INTEGRATION TIME", CurrentDevice.MBSetupRegisters);
                            arrData[0x00] = (byte)((writeValue >> 8) & 0xFF);
                            arrData[0x01] = (byte)(writeValue & 0xFF);
                            if (null != mbRegister)
                                UpdateModbusRegister(mbRegister, arrData);

                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                try
                                {
                                    // Start/stop mode uses the same 0 fallback and the same
                                    // big-endian two-byte layout as the mode register.
                                    writeValue = (int)((ComboBoxItem)this.cbRecordingStartStopMode.SelectedItem).Tag;
                                }
                                catch
                                {
                                    writeValue = 0;
                                }
                            }));
                            mbRegister = SearchParameter("REC START/STOP MODE", CurrentDevice.MBSetupRegisters);
                            arrData[0x00] = (byte)((writeValue >> 8) & 0xFF);
                            arrData[0x01] = (byte)(writeValue & 0xFF);
                            if (null != mbRegister)
                                UpdateModbusRegister(mbRegister, arrData);

                            try
                            {
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    // For this group the first-period start field is read as six
                                    // numbers rather than two.
                                    string strData = this.txtRecordingFirstPeriodStart.Text;
                                    strData = strData.Replace('_', '\0');
                                    try
                                    {
                                        // Fields are cut at '/', '/', ',', ':' and ':' in that
                                        // order, and the remainder is the sixth. For example,
                                        // "1/2/3,4:5:6" puts 1 to 6 into bytes 0x01, 0x03, 0x05,
                                        // 0x07, 0x09 and 0x0B, each with a zero high byte.
                                        writeValue = Int32.Parse(strData.Substring(0, strData.IndexOf('/')));
                                        // The remainder moves forward only when the parse
                                        // succeeds, because this line sits inside the try after
                                        // Int32.Parse. A bad field leaves strData as it was, so
                                        // the next separator is searched for in the same text.
                                        strData = strData.Substring(strData.IndexOf('/') + 1);
                                    }
                                    catch
                                    {
                                        writeValue = 0;
                                    }
                                    arrData[0x00] = 0x00;
                                    arrData[0x01] = (byte)writeValue;
                                    try
                                    {
                                        writeValue = Int32.Parse(strData.Substring(0, strData.IndexOf('/')));
                                        strData = strData.Substring(strData.IndexOf('/') + 1);
                                    }
                                    catch
                                    {
                                        writeValue = 0;
                                    }
                                    arrData[0x02] = 0x00;
                                    arrData[0x03] = (byte)writeValue;
                                    try
                                    {
                                        writeValue = Int32.Parse(strData.Substring(0, strData.IndexOf(',')));
                                        strData = strData.Substring(strData.IndexOf(',') + 1);
                                    }
                                    catch
                                    {
                                        writeValue = 0;
                                    }
                                    arrData[0x04] = 0x00;
                                    arrData[0x05] = (byte)writeValue;
                                    try
                                    {
                                        writeValue = Int32.Parse(strData.Substring(0, strData.IndexOf(':')));
                                        strData = strData.Substring(strData.IndexOf(':') + 1);
                                    }
                                    catch
                                    {
                                        writeValue = 0;
                                    }
                                    arrData[0x06] = 0x00;
                                    arrData[0x07] = (byte)writeValue;
                                    try
                                    {
                                        writeValue = Int32.Parse(strData.Substring(0, strData.IndexOf(':')));
                                        strData = strData.Substring(strData.IndexOf(':') + 1);
                                    }
                                    catch
                                    {
                                        writeValue = 0;
                                    }
                                    arrData[0x08] = 0x00;
                                    arrData[0x09] = (byte)writeValue;
                                    try
                                    {
                                        // The last field is whatever is left after the second ':'.
                                        // If an earlier cut failed, it is a longer leftover
                                        // string, which becomes 0 when it does not parse.
                                        writeValue = Int32.Parse(strData);
                                    }
                                    catch
                                    {
                                        writeValue = 0;
                                    }
                                    arrData[0x0A] = 0x00;
                                    arrData[0x0B] = (byte)writeValue;
                                }));
                                // Twelve bytes are filled here. Bytes 0x0C to 0x0F still hold the
                                // last variable codes from the first step.
                                mbRegister = SearchParameter("REC START DATE/TIME", CurrentDevice.MBSetupRegisters);
                                if (null != mbRegister)
                                    UpdateModbusRegister(mbRegister, arrData);
                            }
                            catch
                            {
                            }

                            try
                            {
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    // The stop value uses the same six-field split, read from the
                                    // first-period stop field. The second-period fields are not
                                    // read in this branch.
                                    string strData = this.txtRecordingFirstPeriodStop.Text;
                                    strData = strData.Replace('_', '\0');
                                    try
                                    {
                                        writeValue = Int32.Parse(strData.Substring(0, strData.IndexOf('/')));
                                        strData = strData.Substring(strData.IndexOf('/') + 1);
                                    }
                                    catch
                                    {
                                        writeValue = 0;
                                    }
                                    arrData[0x00] = 0x00;
                                    arrData[0x01] = (byte)writeValue;
                                    try
                                    {
                                        writeValue = Int32.Parse(strData.Substring(0, strData.IndexOf('/')));
                                        strData = strData.Substring(strData.IndexOf('/') + 1);
                                    }
                                    catch
                                    {
                                        writeValue = 0;
                                    }
                                    arrData[0x02] = 0x00;
                                    arrData[0x03] = (byte)writeValue;
                                    try
                                    {
                                        writeValue = Int32.Parse(strData.Substring(0, strData.IndexOf(',')));
                                        strData = strData.Substring(strData.IndexOf(',') + 1);
                                    }
                                    catch
                                    {
                                        writeValue = 0;
                                    }
                                    arrData[0x04] = 0x00;
                                    arrData[0x05] = (byte)writeValue;
                                    try
                                    {
                                        writeValue = Int32.Parse(strData.Substring(0, strData.IndexOf(':')));
                                        strData = strData.Substring(strData.IndexOf(':') + 1);
                                    }
                                    catch
                                    {
                                        writeValue = 0;
                                    }
                                    arrData[0x06] = 0x00;
                                    arrData[0x07] = (byte)writeValue;
                                    try
                                    {
                                        writeValue = Int32.Parse(strData.Substring(0, strData.IndexOf(':')));
                                        strData = strData.Substring(strData.IndexOf(':') + 1);
                                    }
                                    catch
                                    {
                                        writeValue = 0;
                                    }
                                    arrData[0x08] = 0x00;
                                    arrData[0x09] = (byte)writeValue;
                                    try
                                    {
                                        writeValue = Int32.Parse(strData);
                                    }
                                    catch
                                    {
                                        writeValue = 0;
                                    }
                                    arrData[0x0A] = 0x00;
                                    arrData[0x0B] = (byte)writeValue;
                                }));
                                // Same lookup-and-write pattern. An exception from either call is
                                // swallowed by the catch below, so the UI is still restored
                                // afterwards.
                                mbRegister = SearchParameter("REC STOP DATE/TIME", CurrentDevice.MBSetupRegisters);
                                if (null != mbRegister)
                                    UpdateModbusRegister(mbRegister, arrData);
                            }
                            catch
                            {
                            }
                        }
                        break;
                }
                // Runs after every branch, including an unmatched device type, to hide the overlay
                // and re-enable both panels.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.LoadingControl.Visibility = Visibility.Hidden;
                    this.stackPanelControls.IsEnabled = true;
                    this.ParentMainWindow.mainStackPanel.IsEnabled = true;
                }));
                // Lowered from the worker thread, only after the UI restore delegate has
                // completed.
                MainWindow.WriteParameters = false;
            });
            // Start returns at once, so the click handler finishes before any register is written.
            th.Start();
        }
        // uPM3080
        private void btnInputUpdate_Click(object sender, RoutedEventArgs e)
        {
            // Writes the mode, pulse coefficient and multiplier of the one digital input picked in
            // cbDigitalInput, for the UPM3xx and UPM6100 types listed. Any other device type
            // writes nothing. The input's Tag, 1 to 4, chooses which of four named registers each
            // value goes to. Any other Tag leaves the register null, and that write is skipped.
            ModbusRegister mbRegister;
            MainWindow.WriteParameters = true;
            // Ten bytes are allocated. The widest value written here, the pulse coefficient, fills
            // four of them.
            byte[] arrData = new byte[10];
            int writeValue = 0;

            Thread th = new Thread(delegate ()
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.LoadingControl.Visibility = Visibility.Visible;
                    this.stackPanelControls.IsEnabled = false;
                    this.ParentMainWindow.mainStackPanel.IsEnabled = false;
                }));
                switch (CurrentDevice.Type)
                {
                    case "UPM315":
                    case "UPM3080":
                    case "UPM310":
                    case "UPM3060":
                    case "UPM3100":
                    case "UPM6100":
                        {
                            // Cleared before each step because the lookup happens inside the UI
                            // delegate. The worker sees a register only when the input Tag matched
                            // 1 to 4.
                            mbRegister = null;
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                try
                                {
                                    // Mode Tag, falling back to 0 when no valid item is selected.
                                    writeValue = (int)((ComboBoxItem)this.cbDigitalInputMode.SelectedItem).Tag;
                                }
                                catch
                                {
                                    writeValue = 0;
                                }
                                // Maps input number 1 to 4 to its register name. The lookup runs
                                // here on the UI thread, and the worker reads mbRegister after
                                // Invoke returns.
                                switch ((int)((ComboBoxItem)this.cbDigitalInput.SelectedItem).Tag)
                                {
                                    case 0x01:
                                        mbRegister = SearchParameter("DIGITAL INPUT1 MODE", CurrentDevice.MBSetupRegisters);
                                        break;

                                    case 0x02:
                                        mbRegister = SearchParameter("DIGITAL INPUT2 MODE", CurrentDevice.MBSetupRegisters);
                                        break;

                                    case 0x03:
                                        mbRegister = SearchParameter("DIGITAL INPUT3 MODE", CurrentDevice.MBSetupRegisters);
                                        break;

                                    case 0x04:
                                        mbRegister = SearchParameter("DIGITAL INPUT4 MODE", CurrentDevice.MBSetupRegisters);
                                        break;
                                }
                            }));
                            // The mode is sent big-endian in the first two bytes. For example,
                            // 0x0203 goes out as 02 03.
                            arrData[0x00] = (byte)((writeValue >> 8) & 0xFF);
                            arrData[0x01] = (byte)(writeValue & 0xFF);
                            if (null != mbRegister)
                                UpdateModbusRegister(mbRegister, arrData);

                            mbRegister = null;
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                try
                                {
                                    string strData = this.txtDigitalInputPulseCoefficient.Text;
                                    // '_' and '%' become NUL characters, which leaves the position
                                    // of '.' unchanged.
                                    strData = strData.Replace('_', '\0');
                                    strData = strData.Replace('%', '\0');
                                    try
                                    {
                                        // The integer part is the text before the first '.', and
                                        // it may be at most 99. A value above 99, a missing '.',
                                        // or non-numeric text makes it 0.
                                        writeValue = Int32.Parse(strData.Substring(0, strData.IndexOf('.')));
                                        if (writeValue > 99)
                                            throw new Exception();
                                    }
                                    catch
                                    {
                                        writeValue = 0;
                                    }
                                    arrData[0x00] = 0x00;
                                    // The layout is 00, then the integer part, then the fraction
                                    // as a 16-bit big-endian word. For example, "12.345" gives 00
                                    // 0C 01 59, since 345 is 0x159.
                                    arrData[0x01] = (byte)(writeValue & 0xFF);
                                    try
                                    {
                                        // The fraction is parsed as a plain integer, so "12.5" and
                                        // "12.005" both give 5, and anything above 999 becomes 0.
                                        // With no '.', IndexOf is -1, so the whole text is parsed
                                        // here.
                                        writeValue = Int32.Parse(strData.Substring(strData.IndexOf('.') + 1));
                                        if (writeValue > 999)
                                            throw new Exception();
                                    }
                                    catch
                                    {
                                        writeValue = 0;
                                    }
                                    arrData[0x02] = (byte)(writeValue >> 8);
                                    arrData[0x03] = (byte)(writeValue & 0xFF);
                                }
                                catch
                                {
                                }

                                // Uses the same input number as the mode step to choose the
                                // pulse-coefficient register.
                                switch ((int)((ComboBoxItem)this.cbDigitalInput.SelectedItem).Tag)
                                {
                                    case 0x01:
                                        mbRegister = SearchParameter("DIGITAL INPUT1 PULSE COEFFICIENT", CurrentDevice.MBSetupRegisters);
                                        break;

                                    case 0x02:
                                        mbRegister = SearchParameter("DIGITAL INPUT2 PULSE COEFFICIENT", CurrentDevice.MBSetupRegisters);
                                        break;

                                    case 0x03:
                                        mbRegister = SearchParameter("DIGITAL INPUT3 PULSE COEFFICIENT", CurrentDevice.MBSetupRegisters);
                                        break;

                                    case 0x04:
                                        mbRegister = SearchParameter("DIGITAL INPUT4 PULSE COEFFICIENT", CurrentDevice.MBSetupRegisters);
                                        break;
                                }
                            }));
                            if (null != mbRegister)
                                UpdateModbusRegister(mbRegister, arrData);


                            mbRegister = null;
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                try
                                {
                                    // Multiplier Tag, with the same 0 fallback as the mode.
                                    writeValue = (int)((ComboBoxItem)this.cbDigitalInputMultiplier.SelectedItem).Tag;
                                }
                                catch
                                {
                                    writeValue = 0;
                                }

                                // mbRegister is cleared again inside the delegate, so only a Tag
                                // of 1 to 4 leaves a register for the worker to write.
                                mbRegister = null;
                                switch ((int)((ComboBoxItem)this.cbDigitalInput.SelectedItem).Tag)
                                {
                                    case 0x01:
                                        mbRegister = SearchParameter("DIGITAL INPUT1 MULTIPLIER", CurrentDevice.MBSetupRegisters);
                                        break;

                                    case 0x02:
                                        mbRegister = SearchParameter("DIGITAL INPUT2 MULTIPLIER", CurrentDevice.MBSetupRegisters);
                                        break;

                                    case 0x03:
                                        mbRegister = SearchParameter("DIGITAL INPUT3 MULTIPLIER", CurrentDevice.MBSetupRegisters);
                                        break;

                                    case 0x04:
                                        mbRegister = SearchParameter("DIGITAL INPUT4 MULTIPLIER", CurrentDevice.MBSetupRegisters);
                                        break;
                                }
                            }));
                            // The multiplier is written as a 16-bit big-endian word in bytes 0 and
                            // 1. Bytes 2 and 3 still hold the pulse coefficient's fraction from
                            // the step before.
                            arrData[0x00] = (byte)((writeValue >> 8) & 0xFF);
                            arrData[0x01] = (byte)(writeValue & 0xFF);
                            if (null != mbRegister)
                                UpdateModbusRegister(mbRegister, arrData);
                        }
                        break;
                }
                // Restores the UI whatever the device type, including types that wrote nothing.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.LoadingControl.Visibility = Visibility.Hidden;
                    this.stackPanelControls.IsEnabled = true;
                    this.ParentMainWindow.mainStackPanel.IsEnabled = true;
                }));
                // Lowered last, after the overlay is hidden and both panels are enabled again.
                MainWindow.WriteParameters = false;
            });
            th.Start();
        }

    }
}
