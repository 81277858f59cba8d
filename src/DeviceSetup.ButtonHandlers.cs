/*
 * Click and selection handlers for the device setup panel. The write handlers read values from the
 * controls, pack them into byte buffers and write them to named Modbus setup registers, which
 * SearchParameter finds in CurrentDevice.MBSetupRegisters. Each write handler raises
 * MainWindow.WriteParameters and starts a worker thread. On that thread a synchronous
 * Dispatcher.Invoke shows a loading overlay and disables the panels, and further Invoke calls read
 * the controls and build the payload on the UI thread. UpdateModbusRegister then runs on the
 * worker, and at the end the UI is restored and the flag cleared. The recording handlers erase or
 * download the standard and EC recording sets, and the two "ALL" handlers call the single-set
 * handlers once per set. Two selection handlers refill dependent combo boxes: trigger targets
 * follow the trigger type, and holiday days follow the month.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using Microsoft.Win32;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace WintoolNET209
{
    /// <summary>
    /// Lógica de interacción para DeviceSetup.xaml
    /// </summary>
    public partial class DeviceSetup : UserControl, IUserControlInvoke
    {
        /// <summary>
        /// Writes the selected analog output's mode, low limit and high limit as three register
        /// writes, in that order, on a worker thread. Each step reads the controls and fills Data
        /// inside a synchronous Dispatcher.Invoke, because WPF controls may only be touched on the
        /// UI thread. The Modbus write then runs on the worker, so the window keeps responding
        /// while the device is busy.
        /// </summary>
        private void btnAnalogOutputUpdate_Click(object sender, RoutedEventArgs e)
        {
            // Raised on the UI thread before the worker starts and cleared as the worker's last
            // step, so it stays set across all three writes.
            MainWindow.WriteParameters = true;
            // Register, Data and Value are locals captured by both the worker delegate and the
            // UI-thread delegates; this is how values computed on the UI thread reach the worker.
            // Invoke blocks until the UI delegate returns, so the worker reads them only after
            // they are set.
            ModbusRegister Register;
            // One buffer serves all three writes: the mode write sets bytes 0 to 3, and each limit
            // write overwrites bytes 0 to 7.
            byte[] Data = new byte[10];
            Int64 Value = 0;
            Thread th = new Thread(delegate()
            {
                this.Dispatcher.Invoke((Action)delegate()
                {
                    // Shows the loading overlay and disables this panel and the main window's
                    // panel, so no other control can start a second operation while the writes
                    // run.
                    LoadingControl.Visibility = Visibility.Visible;
                    stackPanelControls.IsEnabled = false;
                    ParentMainWindow.mainStackPanel.IsEnabled = false;
                }, null);
                // Called on the worker thread, after the panels are locked and before the first
                // register write.
                EnableSetupOperation();
                // Reset before each lookup so the null check after Invoke reflects only this
                // step's SearchParameter result.
                Register = null;
                this.Dispatcher.Invoke((Action)delegate()
                {
                    Data[0] = 0;
                    Data[1] = 0;
                    // A variable tag of 0 writes zeros into bytes 2 and 3, so the mode selection
                    // is ignored. Any other tag puts the variable in byte 2 and the mode in byte
                    // 3; for example, variable tag 3 with mode tag 1 gives 00 00 03 01.
                    if (int.Parse((cbAnalogOutputVariable.SelectedItem as ComboBoxItem).Tag.ToString()) == 0)
                    {
                        Data[2] = 0;
                        Data[3] = 0;
                    }
                    else
                    {
                        Data[2] = byte.Parse((cbAnalogOutputVariable.SelectedItem as ComboBoxItem).Tag.ToString());
                        Data[3] = byte.Parse((cbAnalogOutputMode.SelectedItem as ComboBoxItem).Tag.ToString());
                    }
                    // Output tag 1 selects the AO1 registers; every other tag selects AO2.
                    if (int.Parse((cbAnalogOutput.SelectedItem as ComboBoxItem).Tag.ToString()) == 1)
                        Register = SearchParameter("AO1 MODE", CurrentDevice.MBSetupRegisters);
                    else
                        Register = SearchParameter("AO2 MODE", CurrentDevice.MBSetupRegisters);
                }, null);
                // A register name missing from MBSetupRegisters leaves Register null; that write
                // is skipped and the remaining steps still run.
                if (Register != null)
                {
                    UpdateModbusRegister(Register, Data);
                }
                Register = null;
                this.Dispatcher.Invoke((Action)delegate()
                {
                    // The cast truncates the slider's double toward zero, so 12.7 becomes 12.
                    Value = (Int64)sliderAOMinValue.Value;
                    // For variables whose text contains TPF or DPF, the slider range is folded
                    // around 1000. A slider value below 1000 becomes its negative, and a value at
                    // or above 1000 becomes 2000 minus itself. For example, 300 gives -300 and
                    // 1500 gives 500.
                    if (cbAnalogOutputVariable.Text.Contains("TPF") || cbAnalogOutputVariable.Text.Contains("DPF"))
                    {
                        if (Value < 1000)
                            Value = -Value;
                        else
                            Value = 2000 - Value;
                    }
                    // In BitSign mode a negative value is sent as its absolute value with
                    // the top bit of byte 0 set. For example, -300 goes out as 80 00 00 00 00 00
                    // 01 2C. In any other mode the value goes out in two's complement.
                    if (Value < 0 && CurrentDevice.options.signMode == Classes.Options.SignMode.BitSign)
                    {
                        Value = -Value;
                        // The shifts are taken after negation, so bytes 0 to 7 carry the magnitude
                        // and the OR on byte 0 then adds the sign bit.
                        Data[0] = (byte)(Value >> 56);
                        Data[0] = (byte)(Data[0] | 128);
                    }
                    else
                        Data[0] = (byte)(Value >> 56);
                    // Bytes 0 to 7 hold the 64-bit value big-endian, most significant byte first.
                    // Outside BitSign mode, -300 goes out as FF FF FF FF FF FF FE D4.
                    Data[1] = (byte)(Value >> 48);
                    Data[2] = (byte)(Value >> 40);
                    Data[3] = (byte)(Value >> 32);
                    Data[4] = (byte)(Value >> 24);
                    Data[5] = (byte)(Value >> 16);
                    Data[6] = (byte)(Value >> 8);
                    Data[7] = (byte)(Value);
                    if (int.Parse((cbAnalogOutput.SelectedItem as ComboBoxItem).Tag.ToString()) == 1)
                        Register = SearchParameter("AO1 LOW", CurrentDevice.MBSetupRegisters);
                    else
                        Register = SearchParameter("AO2 LOW", CurrentDevice.MBSetupRegisters);
                }, null);
                if (Register != null)
                {
                    UpdateModbusRegister(Register, Data);
                }
                Register = null;
                this.Dispatcher.Invoke((Action)delegate()
                {
                    // The high limit goes through the same truncation and TPF/DPF folding as the
                    // low limit, so 1999 becomes 1 and 999 becomes -999.
                    Value = (Int64)sliderAOMaxValue.Value;
                    if (cbAnalogOutputVariable.Text.Contains("TPF") || cbAnalogOutputVariable.Text.Contains("DPF"))
                    {
                        if (Value < 1000)
                            Value = -Value;
                        else
                            Value = 2000 - Value;
                    }
                    // BitSign mode sets the sign bit here exactly as it does for the low limit.
                    if (Value < 0 && CurrentDevice.options.signMode == Classes.Options.SignMode.BitSign)
                    {
                        Value = -Value;
                        Data[0] = (byte)(Value >> 56);
                        Data[0] = (byte)(Data[0] | 128);
                    }
                    else
                        Data[0] = (byte)(Value >> 56);
                    Data[1] = (byte)(Value >> 48);
                    Data[2] = (byte)(Value >> 40);
                    Data[3] = (byte)(Value >> 32);
                    Data[4] = (byte)(Value >> 24);
                    Data[5] = (byte)(Value >> 16);
                    Data[6] = (byte)(Value >> 8);
                    Data[7] = (byte)(Value);
                    if (int.Parse((cbAnalogOutput.SelectedItem as ComboBoxItem).Tag.ToString()) == 1)
                        Register = SearchParameter("AO1 HIGH", CurrentDevice.MBSetupRegisters);
                    else
                        Register = SearchParameter("AO2 HIGH", CurrentDevice.MBSetupRegisters);
                }, null);
                if (Register != null)
                {
                    UpdateModbusRegister(Register, Data);
                }
                // Unlocks the UI after the last write step. This also runs when every lookup
                // returned null and nothing was written.
                this.Dispatcher.Invoke((Action)delegate()
                {
                    LoadingControl.Visibility = Visibility.Hidden;
                    stackPanelControls.IsEnabled = true;
                    ParentMainWindow.mainStackPanel.IsEnabled = true;
                }, null);
                // Cleared on the worker thread after the panels have been re-enabled.
                MainWindow.WriteParameters = false;
            });
            // The handler returns as soon as the thread starts; the overlay keeps the UI locked
            // until the worker finishes.
            th.Start();
        }

        /// <summary>
        /// Asks for confirmation first. Nothing is written if the user declines. The recording
        /// setup is written by AsyncWriteRecordingsSetup on a worker thread.
        /// </summary>
        private void btnRecSetupUpdate_Click(object sender, RoutedEventArgs e)
        {
            // The EC button uses the same handler and writes only the EC recording setup.
            bool setupEC = sender.Equals(btnRecSetupUpdateEC);
            if (MessageBox.Show((string)this.FindResource("messageRecordSetup"), (string)this.FindResource("messageWarning"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // Raised only after confirmation and before the worker starts, so it is already
                // set when AsyncWriteRecordingsSetup runs.
                MainWindow.WriteParameters = true;
                Thread th = new Thread(() => AsyncWriteRecordingsSetup(setupEC));
                th.Start();
            }
        }

        /// <summary>
        /// Erases one recording set on the device with a four-byte command: bytes 0 to 2 are zero,
        /// and byte 3 is 2 for the EC button and 1 for any other sender. After confirmation the
        /// erase, the re-read of the setup registers and the unlocking of the UI all run on a
        /// worker thread.
        /// </summary>
        private void btnRecErase_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.WriteParameters = true;
            ModbusRegister Register;
            byte[] Data = new byte[4];
            Data[0] = 0;
            Data[1] = 0;
            Data[2] = 0;
            if (sender == btnRecEraseEC)
                Data[3] = 2;
            else
                Data[3] = 1;
            bool confirmed;
            // btnRecEraseALL_Click sets Handled after its own prompt, so each call it makes skips
            // the question. A normal click arrives unhandled and asks here.
            if(e.Handled)
            {
                confirmed = true;
            }
            else
            {
                confirmed = MessageBox.Show((string)this.FindResource("messageDeleteRecords"), (string)this.FindResource("messageWarning"), MessageBoxButton.YesNo) == MessageBoxResult.Yes;
            }

            if (confirmed)
            {
                // The worker locks the UI, sends the erase, then re-reads the setup and unlocks on
                // the UI thread.
                Thread th = new Thread(delegate()
                {
                    this.Dispatcher.Invoke((Action)delegate()
                    {
                        LoadingControl.Visibility = Visibility.Visible;
                        stackPanelControls.IsEnabled = false;
                        ParentMainWindow.mainStackPanel.IsEnabled = false;
                    }, null);
                    EnableSetupOperation();
                    string DeviceType = CurrentDevice.Type;

                    // Only the UPM209 type has an erase step here. For any other type nothing is
                    // written, but the setup registers are still re-read and the UI unlocked.
                    switch (DeviceType)
                    {
                        case "UPM209":
                            Register = SearchParameter("RECORDING ERASE", CurrentDevice.MBSetupRegisters);
                            UpdateModbusRegister(Register, Data);
                            break;
                    }
                    this.Dispatcher.Invoke((Action)delegate()
                    {
                        // Re-reads the setup registers on the UI thread before the overlay is
                        // hidden, so the panel shows the device's state after the erase.
                        QuerySetupRegisters(null, null);
                        LoadingControl.Visibility = Visibility.Hidden;
                        stackPanelControls.IsEnabled = true;
                        ParentMainWindow.mainStackPanel.IsEnabled = true;
                    }, null);
                    MainWindow.WriteParameters = false;
                });
                th.Start();
            }
        }

        /// <summary>
        /// Toggles a download. When none is running, it clears the stop signal and starts a
        /// download of the standard set, or of the EC set when the sender is the EC button. While a
        /// download is running, the same click sets stopDownloadEvent to ask it to stop.
        /// </summary>
        private void btnRecDownload_Click(object sender, RoutedEventArgs e)
        {
            if (!RecordsDownloading)
            {
                // Reset before the download starts, so a stop request left over from an earlier
                // download doesn't end the new one at once.
                stopDownloadEvent.Reset();
                bool setupEC = sender.Equals(btnRecDownloadEC);
                DownloadRecordings(setupEC);
            }
            else
            {
                stopDownloadEvent.Set();
            }
        }

        /// <summary>
        /// Runs the single-set download handler for the standard set and then for the EC set,
        /// passing each button as sender so setupEC is chosen correctly. Both calls go through the
        /// RecordsDownloading check, so what the second call does depends on that flag after the
        /// first call returns.
        /// </summary>
        private void btnRecDownloadALL_Click(object sender, RoutedEventArgs e)
        {
            // While the two downloads are started, the all button stays enabled and shows the
            // cancel text, and the single-set buttons are disabled.
            btnRecDownloadAll.IsEnabled = true;
            btnRecDownloadAll.Content = (string)this.FindResource("buttonCancel");
            btnRecDownload.IsEnabled = btnRecDownloadEC.IsEnabled = false;
            btnRecDownload_Click(btnRecDownload, e);
            btnRecDownload_Click(btnRecDownloadEC, e);
            // SetResourceReference restores the label as a dynamic resource reference, so it
            // follows later changes to that resource, unlike the one-time FindResource lookup used
            // for the cancel text.
            btnRecDownloadAll.SetResourceReference(ContentProperty, "buttonDownloadAll");
            btnRecDownload.IsEnabled = btnRecDownloadEC.IsEnabled = true;
        }

        /// <summary>
        /// Erases the standard set and then the EC set through the single-set handler, after one
        /// confirmation.
        /// </summary>
        private void btnRecEraseALL_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show((string)this.FindResource("messageDeleteRecords"), (string)this.FindResource("messageWarning"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // Marking the event handled makes btnRecErase_Click skip its own prompt for both
                // sets. Each call starts its own worker thread and returns at once, so this
                // handler does not wait for either erase to finish.
                e.Handled = true;
                btnRecErase_Click(btnRecErase, e);
                btnRecErase_Click(btnRecEraseEC, e);
            }
        }

        /// <summary>
        /// Writes the waveform capture settings (number of periods, number of samples and trigger)
        /// as three register writes on a worker thread, for the UPM315 and UPM3080 types.
        /// </summary>
        private void btnWaveformCaptureRecordingUpdateAll_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.WriteParameters = true;
            ModbusRegister Register;
            byte[] Data = new byte[10];
            int Value = 0;
            Thread th = new Thread(delegate()
            {
                this.Dispatcher.Invoke((Action)delegate()
                {
                    LoadingControl.Visibility = Visibility.Visible;
                    stackPanelControls.IsEnabled = false;
                    ParentMainWindow.mainStackPanel.IsEnabled = false;
                }, null);

                // The device type decides which registers are written; any other type falls
                // through the switch, and only the overlay is shown and hidden.
                string DeviceType = CurrentDevice.Type;

                switch (DeviceType)
                {
                    case "UPM315":
                    case "UPM3080":
                        #region Number of periods modification
                        Register = null;
                        this.Dispatcher.Invoke((Action)delegate()
                        {
                            // Layout for this register: byte 0 is zero and byte 1 is the period
                            // count.
                            Data[0] = 0;
                            try
                            {
                                Value = int.Parse((txtNumberOfPeriods as System.Windows.Controls.TextBox).Text);
                                // Any count outside 1 to 200, and any non-numeric text, falls back
                                // to 1. For example, "250" and "abc" both send 00 01.
                                if (Value < 1 || Value > 200)
                                    throw new Exception();
                            }
                            catch
                            {
                                Value = 1;
                            }
                            Data[1] = (byte)Value;
                            Register = SearchParameter("NUMBER OF PERIODS", CurrentDevice.MBSetupRegisters);
                        }, null);
                        if (Register != null)
                        {
                            UpdateModbusRegister(Register, Data);
                        }
                        #endregion
                        #region Number of samples modification
                        Register = null;
                        this.Dispatcher.Invoke((Action)delegate()
                        {
                            Data[0] = 0;
                            try
                            {
                                // The unboxing cast needs the Tag to be a boxed int; a null
                                // selection or any other Tag type lands in the catch and sends 0.
                                Value = (int)(cbNumberOfSamples.SelectedItem as ComboBoxItem).Tag;
                            }
                            catch
                            {
                                Value = 0;
                            }
                            Data[1] = (byte)Value;
                            Register = SearchParameter("NUMBER OF SAMPLES", CurrentDevice.MBSetupRegisters);
                        }, null);
                        if (Register != null)
                        {
                            UpdateModbusRegister(Register, Data);
                        }
                        #endregion
                        #region Trigger modification
                        Register = null;
                        this.Dispatcher.Invoke((Action)delegate()
                        {
                            // The trigger register carries the type tag in byte 1 and the target
                            // tag in byte 3, with bytes 0 and 2 zero. For example, type tag 2 with
                            // target tag 3 gives 00 02 00 03.
                            Data[0] = 0;
                            try
                            {
                                Value = (int)(cbTriggerTypeFirst.SelectedItem as ComboBoxItem).Tag;
                            }
                            catch
                            {
                                Value = 0;
                            }
                            Data[1] = (byte)Value;
                            Data[2] = 0;
                            try
                            {
                                // cbTriggerTypeFirst_SelectionChanged rebuilds the target list, so
                                // its tags depend on the chosen type: 0 for Manual, 1 to 8 for set
                                // points, 1 to 6 for digital outputs and 1 to 4 for digital
                                // inputs.
                                Value = (int)(cbTriggerTypeSecond.SelectedItem as ComboBoxItem).Tag;
                            }
                            catch
                            {
                                Value = 0;
                            }
                            Data[3] = (byte)Value;
                            Register = SearchParameter("TRIGGER TYPE", CurrentDevice.MBSetupRegisters);
                        }, null);
                        if (Register != null)
                        {
                            UpdateModbusRegister(Register, Data);
                        }
                        #endregion
                        break;
                }
                this.Dispatcher.Invoke((Action)delegate()
                {
                    LoadingControl.Visibility = Visibility.Hidden;
                    stackPanelControls.IsEnabled = true;
                    ParentMainWindow.mainStackPanel.IsEnabled = true;
                }, null);
                MainWindow.WriteParameters = false;
            });
            th.Start();
        }

        /// <summary>
        /// Writes one set point, chosen by cbSetPoint, on a worker thread for the UPM315, UPM3080,
        /// UPM310 and UPM3060 types. The eight-byte payload is byte 0 zero and byte 1 the variable
        /// tag, followed by delay, hysteresis and percentage as big-endian 16-bit values.
        /// </summary>
        private void btnSetPointUpdateAll_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.WriteParameters = true;
            ModbusRegister Register;
            byte[] Data = new byte[10];
            int Value = 0;
            Thread th = new Thread(delegate()
            {
                this.Dispatcher.Invoke((Action)delegate()
                {
                    LoadingControl.Visibility = Visibility.Visible;
                    stackPanelControls.IsEnabled = false;
                    ParentMainWindow.mainStackPanel.IsEnabled = false;
                }, null);

                string DeviceType = CurrentDevice.Type;

                switch (DeviceType)
                {
                    case "UPM315":
                    case "UPM3080":
                    case "UPM310":
                    case "UPM3060":
                        Register = null;
                        this.Dispatcher.Invoke((Action)delegate()
                        {
                            Data[0] = 0;
                            try
                            {
                                // A null selection throws inside the try, and variable 0 is sent.
                                Value = (int)(cbSetPointVariable.SelectedItem as ComboBoxItem).Tag;
                            }
                            catch
                            {
                                Value = 0;
                            }
                            Data[1] = (byte)Value;
                            try
                            {
                                // Each failed parse sends 0 for that field only; the other fields
                                // are still built and written.
                                Value = int.Parse((txtSetPointDelay as System.Windows.Controls.TextBox).Text.Replace('_', '\0'));
                            }
                            catch
                            {
                                Value = 0;
                            }
                            // Only the low 16 bits are kept. A delay of 300 goes out as 01 2C,
                            // while 70000 keeps only 70000 - 65536 = 4464.
                            Data[2] = (byte)((Value >> 8) & 255);
                            Data[3] = (byte)(Value & 255);
                            try
                            {
                                Value = int.Parse((txtSetPointHysteresis as System.Windows.Controls.TextBox).Text.Replace('_', '\0').Replace('%', '\0'));
                            }
                            catch
                            {
                                Value = 0;
                            }
                            Data[4] = (byte)((Value >> 8) & 255);
                            Data[5] = (byte)(Value & 255);
                            try
                            {
                                // Underscores and percent signs are replaced by null characters,
                                // and TrimEnd('\0') removes any left at the end of the fraction.
                                String Test = (txtSetPointPercentageValue as System.Windows.Controls.TextBox).Text;
                                Test = Test.Replace('_', '\0');
                                Test = Test.Replace('%', '\0');
                                // The text is split at the dot and sent in hundredths. For
                                // example, "12.34" gives 12*100+34 = 1234, and "12.5" gives 1250.
                                // Text with no dot fails and is sent as 0.
                                Value = int.Parse(Test.Substring(0, Test.IndexOf('.'))) * 100 + int.Parse(Test.Substring(Test.IndexOf('.') + 1).TrimEnd('\0').PadRight(2, '0'));
                            }
                            catch
                            {
                                Value = 0;
                            }
                            // The hundredths value must lie in 0 to 15000, that is 0.00 to 150.00.
                            // Anything else, such as "151.00" giving 15100, is sent as 0.
                            if (Value < 0 || Value > 15000)
                                Value = 0;
                            Data[6] = (byte)((Value >> 8) & 255);
                            Data[7] = (byte)(Value & 255);
                            // Tags 1 to 8 select SET POINT1 to SET POINT8; any other tag leaves
                            // Register null, and nothing is written.
                            switch ((int)(cbSetPoint.SelectedItem as ComboBoxItem).Tag)
                            {
                                case 1:
                                    Register = SearchParameter("SET POINT1", CurrentDevice.MBSetupRegisters);
                                    break;
                                case 2:
                                    Register = SearchParameter("SET POINT2", CurrentDevice.MBSetupRegisters);
                                    break;
                                case 3:
                                    Register = SearchParameter("SET POINT3", CurrentDevice.MBSetupRegisters);
                                    break;
                                case 4:
                                    Register = SearchParameter("SET POINT4", CurrentDevice.MBSetupRegisters);
                                    break;
                                case 5:
                                    Register = SearchParameter("SET POINT5", CurrentDevice.MBSetupRegisters);
                                    break;
                                case 6:
                                    Register = SearchParameter("SET POINT6", CurrentDevice.MBSetupRegisters);
                                    break;
                                case 7:
                                    Register = SearchParameter("SET POINT7", CurrentDevice.MBSetupRegisters);
                                    break;
                                case 8:
                                    Register = SearchParameter("SET POINT8", CurrentDevice.MBSetupRegisters);
                                    break;
                                default:
                                    break;
                            }
                        }, null);
                        if (Register != null)
                        {
                            UpdateModbusRegister(Register, Data);
                        }
                        break;
                }
                this.Dispatcher.Invoke((Action)delegate()
                {
                    LoadingControl.Visibility = Visibility.Hidden;
                    stackPanelControls.IsEnabled = true;
                    ParentMainWindow.mainStackPanel.IsEnabled = true;
                }, null);
                MainWindow.WriteParameters = false;
            });
            th.Start();
        }

        /// <summary>
        /// Rebuilds the trigger target list from the text of the selected trigger type. Manual gets
        /// one entry tagged 0, the item whose content is tabSetPoint gets SP1 to SP8, Digital
        /// output gets DO1 to DO6 and Digital input gets DI1 to DI4. Any other content leaves the
        /// list empty.
        /// </summary>
        private void cbTriggerTypeFirst_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a bubbling routed event; marking it handled keeps it from
            // reaching handlers on parent elements.
            e.Handled = true;
            ComboBoxItem item = null;
            // Clearing first means the target list never mixes entries from two types; the
            // previous target selection is dropped on every change.
            cbTriggerTypeSecond.Items.Clear();
            // A null selection or non-ComboBoxItem throws inside the try and is swallowed, which
            // leaves the target list empty.
            try
            {
                switch ((cbTriggerTypeFirst.SelectedItem as ComboBoxItem).Content.ToString())
                {
                    case "Manual":
                        item = new ComboBoxItem();
                        item.Content = "Manual";
                        // Tags are boxed ints, which the waveform write reads back with an int
                        // unboxing cast.
                        item.Tag = 0;
                        cbTriggerTypeSecond.Items.Add(item);
                    break;
                    case "tabSetPoint":
                        item = new ComboBoxItem();
                        item.Content = "SP1";
                        item.Tag = 1;
                        cbTriggerTypeSecond.Items.Add(item);
                        item = new ComboBoxItem();
                        item.Content = "SP2";
                        item.Tag = 2;
                        cbTriggerTypeSecond.Items.Add(item);
                        item = new ComboBoxItem();
                        item.Content = "SP3";
                        item.Tag = 3;
                        cbTriggerTypeSecond.Items.Add(item);
                        item = new ComboBoxItem();
                        item.Content = "SP4";
                        item.Tag = 4;
                        cbTriggerTypeSecond.Items.Add(item);
                        item = new ComboBoxItem();
                        item.Content = "SP5";
                        item.Tag = 5;
                        cbTriggerTypeSecond.Items.Add(item);
                        item = new ComboBoxItem();
                        item.Content = "SP6";
                        item.Tag = 6;
                        cbTriggerTypeSecond.Items.Add(item);
                        item = new ComboBoxItem();
                        item.Content = "SP7";
                        item.Tag = 7;
                        cbTriggerTypeSecond.Items.Add(item);
                        item = new ComboBoxItem();
                        item.Content = "SP8";
                        item.Tag = 8;
                        cbTriggerTypeSecond.Items.Add(item);
                        break;
                    case "Digital output":
                        item = new ComboBoxItem();
                        item.Content = "DO1";
                        item.Tag = 1;
                        cbTriggerTypeSecond.Items.Add(item);
                        item = new ComboBoxItem();
                        item.Content = "DO2";
                        item.Tag = 2;
                        cbTriggerTypeSecond.Items.Add(item);
                        item = new ComboBoxItem();
                        item.Content = "DO3";
                        item.Tag = 3;
                        cbTriggerTypeSecond.Items.Add(item);
                        item = new ComboBoxItem();
                        item.Content = "DO4";
                        item.Tag = 4;
                        cbTriggerTypeSecond.Items.Add(item);
                        item = new ComboBoxItem();
                        item.Content = "DO5";
                        item.Tag = 5;
                        cbTriggerTypeSecond.Items.Add(item);
                        item = new ComboBoxItem();
                        item.Content = "DO6";
                        item.Tag = 6;
                        cbTriggerTypeSecond.Items.Add(item);
                        break;
                    case "Digital input":
                        item = new ComboBoxItem();
                        item.Content = "DI1";
                        item.Tag = 1;
                        cbTriggerTypeSecond.Items.Add(item);
                        item = new ComboBoxItem();
                        item.Content = "DI2";
                        item.Tag = 2;
                        cbTriggerTypeSecond.Items.Add(item);
                        item = new ComboBoxItem();
                        item.Content = "DI3";
                        item.Tag = 3;
                        cbTriggerTypeSecond.Items.Add(item);
                        item = new ComboBoxItem();
                        item.Content = "DI4";
                        item.Tag = 4;
                        cbTriggerTypeSecond.Items.Add(item);
                        break;
                    default:
                        break;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Writes the time-of-use tariff (periods, rates and day schedules) through
        /// btnTimeOfUseApply_Click.
        /// </summary>
        private void btnTimeOfUseUpdate_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.WriteParameters = true;
            // The tariff writer clears WriteParameters when it has finished.
            btnTimeOfUseApply_Click(sender, e);
        }

        /// <summary>
        /// Fills the day list that belongs to a holiday's month list with the days of the chosen
        /// month, then selects day 1. Lists are paired by name: the part of the day list's name
        /// before "Day" must equal the part of the month list's name before "Month", so xMonth
        /// pairs with xDay.
        /// </summary>
        private void cbTimeOfUseHolidaysHolidayMonth_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
            ComboBox cbTiempo = (ComboBox)sender;
            ComboBoxItem item = null;
            // A child that is not a ComboBox fails the cast, and a name without Day or Month makes
            // IndexOf return -1 so Substring throws. Either way the exception is caught for that
            // child and the loop moves on.
            foreach (var control in gridTimeOfUseHolidays.Children)
            {
                try
                {
                    ComboBox cbdias = (ComboBox)control;
                    ComboBoxItem cbi = (ComboBoxItem)cbTiempo.SelectedItem;
                    if (cbdias.Name.Substring(0, cbdias.Name.IndexOf("Day")) == cbTiempo.Name.Substring(0, cbTiempo.Name.IndexOf("Month")))
                    {
                        cbdias.Items.Clear();
                        // Matching uses the English month names in the item content; any other
                        // content leaves the day list empty.
                        switch (cbi.Content.ToString())
                        {
                            case "January":
                                for (int i = 1; i <= 31; i++)
                                {
                                    item = new ComboBoxItem();
                                    item.Content = i.ToString();
                                    item.Tag = i;
                                    cbdias.Items.Add(item);
                                }
                                break;
                            case "February":
                                // February always gets 28 days; leap years are not considered.
                                for (int i = 1; i <= 28; i++)
                                {
                                    item = new ComboBoxItem();
                                    item.Content = i.ToString();
                                    item.Tag = i;
                                    cbdias.Items.Add(item);
                                }
                                break;
                            case "March":
                                for (int i = 1; i <= 31; i++)
                                {
                                    item = new ComboBoxItem();
                                    item.Content = i.ToString();
                                    item.Tag = i;
                                    cbdias.Items.Add(item);
                                }
                                break;
                            case "April":
                                for (int i = 1; i <= 30; i++)
                                {
                                    item = new ComboBoxItem();
                                    item.Content = i.ToString();
                                    item.Tag = i;
                                    cbdias.Items.Add(item);
                                }
                                break;
                            case "May":
                                for (int i = 1; i <= 31; i++)
                                {
                                    item = new ComboBoxItem();
                                    item.Content = i.ToString();
                                    item.Tag = i;
                                    cbdias.Items.Add(item);
                                }
                                break;
                            case "June":
                                for (int i = 1; i <= 30; i++)
                                {
                                    item = new ComboBoxItem();
                                    item.Content = i.ToString();
                                    item.Tag = i;
                                    cbdias.Items.Add(item);
                                }
                                break;
                            case "July":
                                for (int i = 1; i <= 31; i++)
                                {
                                    item = new ComboBoxItem();
                                    item.Content = i.ToString();
                                    item.Tag = i;
                                    cbdias.Items.Add(item);
                                }
                                break;
                            case "August":
                                for (int i = 1; i <= 31; i++)
                                {
                                    item = new ComboBoxItem();
                                    item.Content = i.ToString();
                                    item.Tag = i;
                                    cbdias.Items.Add(item);
                                }
                                break;
                            case "September":
                                for (int i = 1; i <= 30; i++)
                                {
                                    item = new ComboBoxItem();
                                    item.Content = i.ToString();
                                    item.Tag = i;
                                    cbdias.Items.Add(item);
                                }
                                break;
                            case "October":
                                for (int i = 1; i <= 31; i++)
                                {
                                    item = new ComboBoxItem();
                                    item.Content = i.ToString();
                                    item.Tag = i;
                                    cbdias.Items.Add(item);
                                }
                                break;
                            case "November":
                                for (int i = 1; i <= 30; i++)
                                {
                                    item = new ComboBoxItem();
                                    item.Content = i.ToString();
                                    item.Tag = i;
                                    cbdias.Items.Add(item);
                                }
                                break;
                            case "December":
                                for (int i = 1; i <= 31; i++)
                                {
                                    item = new ComboBoxItem();
                                    item.Content = i.ToString();
                                    item.Tag = i;
                                    cbdias.Items.Add(item);
                                }
                                break;
                            default:
                                break;
                        }
                        // Selects the first entry, day 1, after every refill of the paired list.
                        cbdias.SelectedIndex = 0;
                    }
                }
                catch
                { }
            }
        }
    }
}
