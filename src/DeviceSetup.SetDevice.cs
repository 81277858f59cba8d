/*
 * Builds and fills the 24 position combo boxes for the RTmAM settings, installs a device into the
 * setup control and drives register traffic for it. Installing a device restores its saved setup
 * tab, resets the main window's threads and semaphores, redraws the controls and then clears the
 * change tracking. QuerySetupRegisters checks the transport and the serial port before handing the
 * reads to a worker thread; setup-tab changes and a one-minute timer on the recordings tab call it
 * again. The apply button checks a hexadecimal Modbus address, then writes three registers at 1299
 * in RTU or ASCII framing and reports success only when bytes come back.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.IO.Ports;
using System.Threading;
using WintoolNET209.Classes;
using Ookii.Dialogs.Wpf;
using System.Windows.Threading;
using System.Security.Cryptography;

using WintoolNET209;
using ModbusModes = WintoolNET209.Device.ModbusModes;

namespace WintoolNET209
{
    public partial class DeviceSetup : UserControl, IUserControlInvoke
    {
        /// <summary>
        /// Clearing both parent panels first means a second call replaces the 24 rows instead of
        /// appending to them. The three arrays indexed by ii must hold at least 24 slots.
        /// </summary>
        private void DrawRTmAMComboBoxes()
        {
            stackPanelRTmAM_ECParameters.Children.Clear();
            stackPanelRTmAM_ECParameters2.Children.Clear();
            for (int ii = 0; ii < 24; ii++)
            {
                cbRTmAM_RCParameterVariable[ii] = new ComboBox();
                cbRTmAM_RCParameterVariable[ii].Width = 80;
                cbRTmAM_RCParameterVariable[ii].Height = 23;
                cbRTmAM_RCParameterVariable[ii].Margin = new Thickness(0, 0, 0, 6);
                // All 24 combos share one SelectionChanged handler, so a change at any position
                // goes through cbAvoidRouting_SelectionChanged.
                cbRTmAM_RCParameterVariable[ii].SelectionChanged += cbAvoidRouting_SelectionChanged;

                labelRTmAM_RC[ii] = new Label();
                // The label is one-based and padded to two digits: ii = 0 gives "Pos. 01" and ii =
                // 23 gives "Pos. 24".
                labelRTmAM_RC[ii].Content = String.Format("Pos. {0:00}", ii + 1);
                labelRTmAM_RC[ii].Margin = new Thickness(35, 0, 5, 0);

                stackPanelRTmAM_EC[ii] = new StackPanel();
                stackPanelRTmAM_EC[ii].Orientation = Orientation.Horizontal;
                stackPanelRTmAM_EC[ii].HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;

                // Positions 1 to 12 go into the first panel and positions 13 to 24 into the
                // second, giving two columns of twelve rows.
                if (ii < 12)
                {
                    stackPanelRTmAM_ECParameters.Children.Add(stackPanelRTmAM_EC[ii]);
                }
                else
                {
                    stackPanelRTmAM_ECParameters2.Children.Add(stackPanelRTmAM_EC[ii]);
                }

                stackPanelRTmAM_EC[ii].Children.Add(labelRTmAM_RC[ii]);
                stackPanelRTmAM_EC[ii].Children.Add(cbRTmAM_RCParameterVariable[ii]);
            }
        }

        /// <summary>
        /// Works on the combos that DrawRTmAMComboBoxes created and adds items without clearing
        /// them. Calling it twice without a redraw therefore lists every variable twice. The work
        /// runs through the dispatcher, so it can be called from a worker thread.
        /// </summary>
        private void UpdateRTmAMComboBoxes()
        {
            Dispatcher.Invoke((Action)(() =>
            {
                for (int ii = 0; ii < 24; ii++)
                {
                    foreach (Variable var in CurrentDevice.VariableList)
                    {
                        // && binds tighter than ||, so code 0 is always added whatever
                        // ParamAvailable returns. Other codes must lie outside 47..269 and be
                        // available on the device: code 100 is skipped, while code 300 depends on
                        // ParamAvailable.
                        if ((var.Code < 47 || var.Code > 269) && Classes.MeasurementParameter.ParamAvailable(var.Name, CurrentDevice) || var.Code == 0)
                        {
                            ComboBoxItem item = new ComboBoxItem();

                            if (var.Code == 0)
                            {
                                // The text comes from a resource reference, so the entry follows
                                // the currently loaded resource strings.
                                item.SetResourceReference(ComboBoxItem.ContentProperty, "comboBoxItemNone");
                            }
                            else
                            {
                                item.Content = var.Name;

                                if (CurrentDevice.wiringMode == Device.WiringMode.Phase1)
                                {
                                    // For single-phase wiring only the displayed text changes
                                    // ("SYS" becomes "1"). The Tag still holds the variable code.
                                    item.Content = item.Content.ToString().Replace("SYS", "1");
                                }
                            }
                            // The Tag keeps the variable code, so a selection maps back to the
                            // variable and not to its display text.
                            item.Tag = var.Code;
                            cbRTmAM_RCParameterVariable[ii].Items.Add(item);
                        }
                    }
                    // Index 0 is whichever variable passed the filter first in VariableList order.
                    // It is the "none" entry only if code 0 comes first in that list.
                    cbRTmAM_RCParameterVariable[ii].SelectedIndex = 0;
                }
            }));
        }

        /// <summary>
        /// The number i fills the {0} placeholder and also becomes the Tag: content "Output {0}"
        /// with i = 3 gives the text "Output 3" and Tag 3.
        /// </summary>
        internal ComboBoxItem ComboBoxAddItem(int i, String content, ref ComboBox cb)
        {
            ComboBoxItem item = new ComboBoxItem();
            item.Content = String.Format(content, i);
            item.Tag = i;

            cb.Items.Add(item);
            return item;
        }

        public void SetDevice(Device SettedDevice)
        {
            CurrentDevice = new Device();
            this.CurrentDevice = SettedDevice;
            // The tab index saved on the device by the tab-change handler is restored before the
            // controls are redrawn.
            tabControlSetup.SelectedIndex = CurrentDevice.DeviceSetupTabIndex;
            ParentMainWindow.ResetThreadsAndSemaphores();
            DrawControls();
            // DrawControls clears and selects combos, which the change handlers count as edits.
            ControlChangedState.ResetAllValues();
        }

        public void SetValues(string Values)
        {

        }

        public void SetValues(string Values, int RegisterIndex)
        {

        }

        public void QuerySetupRegisters(Object sender, RoutedEventArgs e)
        {
            int RegisterIndex = 0;
            try
            {
                // Unsubscribes the tab-change handler from the setup tab control. That handler
                // itself calls this method.
                tabControlSetup.SelectionChanged -= (new SelectionChangedEventHandler(cbDigitalOutput_SelectionChanged));
            }
            catch
            {
            }
            ParentMainWindow.ResetThreadsAndSemaphores();
            // Calls the Checked handler directly, with null sender and arguments, to put the
            // digital-output programming view back into its selected state.
            rbDigitalOutputProgrammingSelected_Checked(null, null);
            // Over either TCP transport the serial group is hidden and the serial port is not
            // checked.
            if (CurrentDevice.ModbusMode == ModbusModes.MODBUSTCP | CurrentDevice.ModbusMode == ModbusModes.RTUOverTCP)
            {
                gbSerialCOMSetup.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                gbSerialCOMSetup.Visibility = System.Windows.Visibility.Visible;
                if (!ParentMainWindow._COMPort.IsOpen)
                {
                    // The closed-port message appears only while the shared flag is false, so it
                    // shows once and not on every query. The method then returns without starting
                    // a query.
                    if (ParentMainWindow.SerialPortClosedMessageShowed == false)
                    {
                        ParentMainWindow.SerialPortClosedMessageShowed = true;
                        MessageBox.Show((string)this.FindResource("messageSerialPortClosed"));
                    }
                    return;
                }
            }
            // The register reads run on a worker thread (run). The thread is started only if the
            // main window is showing the general tab.
            SetupQueryThread = new Thread(() =>
            {
                try
                {
                    // RegisterIndex is always 0 here, so run starts from the first register index.
                    run(sender, RegisterIndex);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Exception");
                    // The message box is shown from the worker thread, and then the thread aborts
                    // itself.
                    SetupQueryThread.Abort();
                }
        });
        // The thread object is built in every case but started only when the main tab named
        // "tabItemGen" is selected.
        if ((ParentMainWindow.tabControlMain.SelectedItem as TabItem).Name == "tabItemGen")
        {
            SetupQueryThread.Start();
        }
    }

    public void IsDeviceConnected()
        {
            // Waiting on the calling thread makes a second call block until the previous probe has
            // released the semaphore.
            DeviceConnectedSemaphore.WaitOne();
            Thread checkConnectionThread = new Thread(() =>
            {
                // In TCP modes no probe is sent, and the semaphore is released at once.
                switch (CurrentDevice.ModbusMode)
                {
                    case ModbusModes.RTU:
                    case ModbusModes.ASCII:
                        Thread.Sleep(3000);
                        // After a 3-second delay, a read of 2 registers at 8230 acts as the
                        // connection probe in serial modes.
                        ParentMainWindow.ReadRegisters(CurrentDevice, 8230, 2, ref ParentMainWindow.ReceivedData, ref ParentMainWindow.ReceivedBytes, 2);
                        break;
                }                
                DeviceConnectedSemaphore.Release();
            });
            checkConnectionThread.Start();            
        }

        private void btnApplyChanges_Click(object sender, RoutedEventArgs e)
        {
            // Validation runs first and returns on any bad input. The write further down runs only
            // after it passes.
            int NewModbusAddress = 0;
            try
            {
                if (rbChangeASCII.IsChecked == true || rbChangeRTU.IsChecked == true)
                {
                    // A valid address (1 to 247) fits in two hex digits, so longer input is
                    // rejected before parsing.
                    if (txtBoxChangeModbusAddress.Text.Length > 2)
                    {
                        throw new Exception();
                    }

                    // An empty address box passes validation. In that case Byte.Parse further down
                    // throws inside the write's try block, which shows its message.
                    if (txtBoxChangeModbusAddress.Text.Length > 0)
                    {
                            for (int i = 0; i < txtBoxChangeModbusAddress.Text.Length; i++) //Convert from hex to decimal
                            {
                                if (txtBoxChangeModbusAddress.Text[i] >= '0' & txtBoxChangeModbusAddress.Text[i] <= '9')
                                {
                                    // Each digit shifts the running value one hex place: "F7"
                                    // gives 15*16+7 = 247, which is accepted, and "1A" gives 26.
                                    NewModbusAddress = NewModbusAddress * 16 + ((byte)(txtBoxChangeModbusAddress.Text[i]) - (byte)('0'));

                                }
                                else if (txtBoxChangeModbusAddress.Text[i] >= 'A' & txtBoxChangeModbusAddress.Text[i] <= 'F')
                                {
                                    NewModbusAddress = NewModbusAddress * 16 + ((byte)(txtBoxChangeModbusAddress.Text[i]) - (byte)('A') + 0xA);

                                }
                                else if (txtBoxChangeModbusAddress.Text[i] >= 'a' & txtBoxChangeModbusAddress.Text[i] <= 'f')
                                {
                                    NewModbusAddress = NewModbusAddress * 16 + ((byte)(txtBoxChangeModbusAddress.Text[i]) - (byte)('a') + 0xA);

                                }
                                else
                                {
                                    throw new Exception();
                                }
                            }
                            // Only 1 to 247 passes: "F8" (248) and "00" (0) both reach the error
                            // message.
                            if (NewModbusAddress > 247 | NewModbusAddress == 0)
                            {
                                throw new Exception();
                            }
                    }
                }

            }
            catch
            {
                System.Windows.MessageBox.Show((string)this.FindResource("messageWrongModbusAddress"));
                return;
            }
            byte[] tempArray = new byte[6];
            // The variable is reused from here on as the start register of the write, so the
            // parsed address is discarded.
            NewModbusAddress = 0;
            byte NumberOfRegisters = 0;
            try
            {
            // Only the apply button fills the payload. Any other sender leaves zero registers at
            // start address 0.
            switch (((Button)sender).Name)
            {
                case "btnApplyChanges":
                    tempArray[0] = 0x00;
                    // The payload is three 16-bit registers, high byte first. Address "1A" with
                    // RTU and baud index 2 gives 00 1A 00 01 00 03.
                    tempArray[1] = Byte.Parse(txtBoxChangeModbusAddress.Text, System.Globalization.NumberStyles.HexNumber);
                    tempArray[2] = 0x00;
                    if (rbChangeRTU.IsChecked == true)
                    {
                        // For ASCII the second register stays 0 from the array's initial value.
                        tempArray[3] = 1;
                    }
                    tempArray[4] = 0;
                    // The combo index is shifted by one, so the first baud-rate entry is sent as
                    // 1.
                    tempArray[5] = (byte)(cbChangeBaudRate.SelectedIndex + 1);
                    NumberOfRegisters = 3;
                    NewModbusAddress = 1299; //Esta es la direccion de comunicacion RS232
                    break;
                default:
                    break;
            }
                
                byte[] Receivebuffer = new byte[520];
                int ReceivedBytes = 0;
                switch (CurrentDevice.ModbusMode)
                {
                    case ModbusModes.RTU:
                        // The byte count is two per register, so three registers give 6.
                        SerialMessage QuerySerialMessage = new SerialMessage(CurrentDevice.ModbusAddress, Message.FunctionCode.PresetMultipleRegisters, NewModbusAddress, NumberOfRegisters, (byte)(2 * NumberOfRegisters), tempArray);
                        SerialPort port = MainWindow.SerialComPort;
                        try
                        {
                            // RTU frames use 8 data bits. A failure to set them is ignored and the
                            // write is still tried.
                            port.DataBits = 8;
                        }
                        catch { }
                        try
                        {
                            byte[] ModbusCRC = new byte[2];
                            // The CRC goes right after the message without changing Length, which
                            // is why both the log and the send use Length + 2.
                            MainWindow.GetCRC(QuerySerialMessage.MessageArray, QuerySerialMessage.Length, ref ModbusCRC);
                            QuerySerialMessage.MessageArray[QuerySerialMessage.Length] = ModbusCRC[0];
                            QuerySerialMessage.MessageArray[QuerySerialMessage.Length + 1] = ModbusCRC[1];
                            {
                                string logstr = "";
                                for (int i = 0; i < QuerySerialMessage.Length + 2; ++i)
                                    logstr += String.Format("{0:X2}", QuerySerialMessage.MessageArray[i]);
                                MainWindow.dw.WriteLog("[Write Serial]: " + logstr);
                            }
                            // Exceptions here are swallowed, so a failed send shows up below only
                            // as ReceivedBytes still being 0.
                            ParentMainWindow.SerialPortWriteReadSafe(QuerySerialMessage.MessageArray, 0, QuerySerialMessage.Length + 2, 1000, ref Receivebuffer, ref ReceivedBytes);
                        }
                        catch { }
                        break;
                    case ModbusModes.ASCII:
                        SerialMessage QuerySerialMessageAscii = new SerialMessage(CurrentDevice.ModbusAddress, Message.FunctionCode.PresetMultipleRegisters, NewModbusAddress, NumberOfRegisters, (byte)(2 * NumberOfRegisters), tempArray);
                        SerialPort port2 = MainWindow.SerialComPort;
                        try
                        {
                            // ASCII frames use 7 data bits.
                            port2.DataBits = 7;
                        }
                        catch { }
                        try
                        {
                            byte[] temp = new byte[520];
                            byte ModbusCRC = 0;
                            // The LRC byte is appended and Length is raised by one, so the LRC is
                            // hex-encoded together with the message.
                            MainWindow.GetLRC(QuerySerialMessageAscii.MessageArray, QuerySerialMessageAscii.Length, ref ModbusCRC);
                            QuerySerialMessageAscii.MessageArray[QuerySerialMessageAscii.Length] = ModbusCRC;
                            QuerySerialMessageAscii.Length++;
                            for (int i = 0; i < QuerySerialMessageAscii.Length; i++)
                            {
                                // Each byte becomes two uppercase hex characters: a nibble above 9
                                // gets 55 added ('A' is 65), otherwise 48 ('0'). Byte 0x1F becomes
                                // '1' then 'F'.
                                if ((QuerySerialMessageAscii.MessageArray[i] >> 4) > 9)
                                {
                                    temp[2 * i] = (byte)((QuerySerialMessageAscii.MessageArray[i] >> 4) + 55);
                                }
                                else
                                {
                                    temp[2 * i] = (byte)((QuerySerialMessageAscii.MessageArray[i] >> 4) + 48); //El 0
                                }
                                if ((QuerySerialMessageAscii.MessageArray[i] & 0x0f) > 9)
                                {
                                    temp[2 * i + 1] = (byte)((QuerySerialMessageAscii.MessageArray[i] & 0x0f) + 55);
                                }
                                else
                                {
                                    temp[2 * i + 1] = (byte)((QuerySerialMessageAscii.MessageArray[i] & 0x0f) + 48); //El 0
                                }
                            }
                            // Moves the 2n hex characters up by one to make room for ':' at index
                            // 0. CR LF then follow, so the frame is 2n+3 bytes: 10 bytes with LRC
                            // give 23.
                            int Pos = QuerySerialMessageAscii.Length * 2;
                            for (int i = Pos; i > 0; i--)
                            {
                                temp[i] = temp[i - 1];
                            }
                            temp[0] = 0x3A;
                            temp[++Pos] = 0x0D;
                            temp[++Pos] = 0x0A;
                            QuerySerialMessageAscii.Length = Pos + 1;
                            Array.Copy(temp, QuerySerialMessageAscii.MessageArray, QuerySerialMessageAscii.Length);
                            // The log skips the leading ':' and the closing CR LF, from offset 1
                            // for Length - 3 characters.
                            MainWindow.dw.WriteLog("[Write Serial]: " + System.Text.Encoding.ASCII.GetString(QuerySerialMessageAscii.MessageArray, 1, QuerySerialMessageAscii.Length - 3));
                            ParentMainWindow.SerialPortWriteReadSafe(QuerySerialMessageAscii.MessageArray, 0, QuerySerialMessageAscii.Length, 1000, ref Receivebuffer, ref ReceivedBytes);
                        }
                        catch
                        {
                        }
                        break;
                    // A sender other than the apply button falls through here with no reply, so
                    // the check below raises the cannot-communicate message.
                    case ModbusModes.MODBUSTCP:
                    case ModbusModes.RTUOverTCP:
                        // Writing these registers is refused over Modbus TCP and RTU over TCP.
                        if (((Button)sender).Name == "btnApplyChanges")
                        {
                            throw new Exception("Cannot set registers via Modbus TCP");
                        }
                        break;
                }
                // A serial write that got no reply has not been made.
                if (ReceivedBytes <= 0)
                    throw new Exception((string)this.FindResource("messageCantCommunicateWithDevice"));
                // Success rests only on ReceivedBytes being above zero. The reply bytes are not
                // examined.
                System.Windows.MessageBox.Show((string)this.FindResource("messageDone"));
            }
            catch (ThreadAbortException)
            {
                // A closed port has shown its message and aborts the calling thread, here the UI thread.
                Thread.ResetAbort();
            }
            catch (Exception ex)
            {
                // Shows the TCP refusal, the no-reply message and any parse error from the address
                // byte.
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        private void cbDigitalOutput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marking the routed event handled keeps the same selection change from reaching
            // handlers further up the element tree.
            e.Handled = true;
            // Hides the loading overlay and re-enables both panels before the new query starts.
            LoadingControl.Visibility = System.Windows.Visibility.Hidden;
            stackPanelControls.IsEnabled = true;
            ParentMainWindow.mainStackPanel.IsEnabled = true;
            ParentMainWindow.ResetThreadsAndSemaphores();
            QuerySetupRegisters(sender, null);

            TabControl TabControlSender = (sender as TabControl);
            if (TabControlSender != null)
            {
                if (CurrentDevice.DeviceSetupTabIndex != TabControlSender.SelectedIndex)
                {
                    try
                    {
                        // Releasing a semaphore that is already at its maximum throws
                        // SemaphoreFullException. Both releases swallow it so the tab switch goes
                        // on.
                        RTCLostSemaphore.Release();
                    }
                    catch { }
                    try
                    {
                        updateWiringModeSemaphore.Release();
                    }
                    catch (SemaphoreFullException) { }
                }
                // The index is stored on the device, and SetDevice uses it to reopen the same tab.
                CurrentDevice.DeviceSetupTabIndex = TabControlSender.SelectedIndex;
                if ((TabControlSender.SelectedItem as TabItem).Name == "tabSetupRecordings")
                {
                    recordingsRefreshTimer.Interval = new TimeSpan(0, 1, 0);
                    // Removing before adding keeps exactly one subscription, however often the
                    // recordings tab is entered.
                    recordingsRefreshTimer.Tick -= new EventHandler(recordingsRefreshTimer_Tick);
                    recordingsRefreshTimer.Tick += new EventHandler(recordingsRefreshTimer_Tick);
                    recordingsRefreshTimer.Start();
                }
                else
                {
                    // Leaving the recordings tab stops the one-minute refresh.
                    recordingsRefreshTimer.Stop();
                }
            }
        }

        void recordingsRefreshTimer_Tick(object sender, EventArgs e)
        {
            // Stops itself once either the main general tab or the recordings sub-tab is no longer
            // selected. Otherwise it re-queries with a null sender, which also leaves the
            // tab-change branch unused.
            if ((ParentMainWindow.tabControlMain.SelectedItem as TabItem).Name != "tabItemGen" || (tabControlSetup.SelectedItem as TabItem).Name != "tabSetupRecordings")
            {
                recordingsRefreshTimer.Stop();
            }
            else
            {
                QuerySetupRegisters(null, null);
            }
        }        
    }
}
