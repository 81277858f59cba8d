/*
 * Reads a device's setup into CurrentDevice and into the setup form's controls. For UPM209 devices
 * it first reads a fixed series of registers: the model and version code, firmware, CT, PT and
 * wiring values, option bits, error flags, and the digital and analog output counts. Each reply is
 * decoded as a 4-byte big-endian value, and device fields and controls are updated through
 * Dispatcher.Invoke. It then walks CurrentDevice.MBSetupRegisters, reads the entries that belong
 * to the selected tab or to no tab, and passes each reply to InterpretAnswer under a static
 * semaphore. The order matters: model and firmware must be known before the CT values are
 * remapped, and the recording mode must be known before the register loop filters addresses.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WintoolNET209
{
    public partial class DeviceSetup : UserControl, IUserControlInvoke
    {
        /// <summary>
        /// Static, so one token serves every DeviceSetup instance. run takes it around each
        /// InterpretAnswer call and releases it in finally, so at most one reply is applied to a
        /// form at a time, even across instances whose lock(this) does not exclude each other.
        /// </summary>
        private static Semaphore InvokeControlMutex = new Semaphore(1, 1);
        public static Semaphore DeviceConnectedSemaphore = new Semaphore(1, 1);
        public static Thread SetupQueryThread = null;

        /// <summary>
        /// Fills CurrentDevice and the setup controls from the device. RegisterIndex is the value
        /// passed to InterpretAnswer for the first setup register, and it is advanced as the loop
        /// moves past entries. sender is only compared with cbDigitalOutput: null or any other
        /// sender causes the digital output count to be read again. Dispatcher.Invoke waits for
        /// each UI block to finish before the reads go on.
        /// </summary>
        public void run(object sender, int RegisterIndex)
        {
            // Two calls on the same instance cannot interleave their reads, which share
            // ParentMainWindow.ReceivedData and ReceivedBytes. A second caller waits here until
            // the first has re-enabled the form.
            lock (this)
            {
                // Takes the token without waiting if it is free. The result is ignored, so the
                // read goes on either way, and the Release at the end gives the token back.
                ControlsChangedManuallySemaphore.WaitOne(0);

                UInt32 Value;
                // Buffer used only for the SCHEDULE write. Only Data[1] is set, from the selected
                // schedule's Tag, before UpdateModbusRegister receives it.
                byte[] Data = new Byte[300];

                // Holds the three CT dividers. They are not stored on the device and are used only
                // for the neutral check after the CT read.
                UInt32[] t_ratios = new UInt32[3];

                // Only UPM209 devices get the fixed register reads below. Any other type goes
                // straight to the setup register loop, which still hides the overlay at its end.
                if (CurrentDevice.Type == "UPM209")
                {
                    Boolean sendQuery = true;

                    this.Dispatcher.Invoke(new Action(delegate()
                    {
                        sendQuery = true;

                    }), new object[] { });

                    if (sendQuery)
                    {
                        // The overlay and the disabled panels keep the user away from the setup
                        // controls while the reads run. They are restored in the Dispatcher block
                        // after the register loop.
                        this.Dispatcher.Invoke(new Action(delegate()
                        {
                            LoadingControl.Visibility = Visibility.Visible;
                            this.stackPanelControls.IsEnabled = false;
                            this.ParentMainWindow.mainStackPanel.IsEnabled = false;
                        }));

                        // Register 8202 holds the code that sets both Model and version. As in
                        // every fixed read here, the value comes from the four bytes that follow
                        // the first three bytes of the reply in ReceivedData, most significant
                        // byte first.
                        ParentMainWindow.ReadRegisters(CurrentDevice, 8202, 4, ref ParentMainWindow.ReceivedData, ref ParentMainWindow.ReceivedBytes, 2);
                        if (ParentMainWindow.ReceivedBytes > 0) // not 0
                        {
                            Value = 0;
                            // Example: data bytes 00 00 00 07 give Value 7 after four shifts by
                            // eight bits. Bytes 00 00 01 2C would give 300.
                            for (int i = 0; i < 4; ++i)
                                Value = (Value << 8) + (UInt32)ParentMainWindow.ReceivedData[3 + i];

                            // Codes 3, 6, 9 and 12 give Model 0, and the other codes from 1 to 12
                            // give Model 1. A code outside 1 to 12 keeps the Model from an earlier
                            // read. Model must be set before the CT block, which remaps values and
                            // checks the neutral differently for each model.
                            switch (Value)
                            {
                                case 1:
                                case 2:
                                case 4:
                                case 5:
                                case 7:
                                case 8:
                                case 10:
                                case 11:
                                    CurrentDevice.Model = 1;
                                    break;
                                case 3:
                                case 6:
                                case 9:
                                case 12:
                                    {
                                        CurrentDevice.Model = 0;
                                        break;
                                    }
                            }

                            // Codes 1 to 6 are Basic and 7 to 12 are Enhanced. So code 7 gives
                            // Model 1 Enhanced, and code 3 gives Model 0 Basic.
                            switch (Value)
                            {
                                case 1:
                                case 2:
                                case 3:
                                case 4:
                                case 5:
                                case 6:
                                    {
                                        CurrentDevice.options.version = Classes.Options.Version.Basic;
                                        break;
                                    }
                                case 7:
                                case 8:
                                case 9:
                                case 10:
                                case 11:
                                case 12:
                                    {
                                        CurrentDevice.options.version = Classes.Options.Version.Enhanced;
                                        break;
                                    }
                            }

                        }

                        // The firmware version is read here, before the CT block, because the CT
                        // remapping below depends on whether fw_ver is under 220.
                        ParentMainWindow.ReadRegisters(CurrentDevice, 8198, 2, ref ParentMainWindow.ReceivedData, ref ParentMainWindow.ReceivedBytes, 2);
                        if (ParentMainWindow.ReceivedBytes > 0)
                        {
                            Value = 0;
                            for (int i = 0; i < 4; ++i)
                                Value = (Value << 8) + ParentMainWindow.ReceivedData[3 + i];
                            CurrentDevice.fw_ver = (int)Value;
                        }

                        // Eighteen words hold nine 4-byte values: the CT numerator and divider for
                        // each of three channels at indices 0 to 5, PT primary and secondary at 6
                        // and 7, and the wiring mode at 8. Value i starts at data byte 3 + 4·i, so
                        // value 8 is taken from bytes 35 to 38.
                        ParentMainWindow.ReadRegisters(CurrentDevice, 8236, 18, ref ParentMainWindow.ReceivedData, ref ParentMainWindow.ReceivedBytes, 2);
                        if (ParentMainWindow.ReceivedBytes > 0)
                        {
                            for (int i = 0; i < 9; ++i)
                            {
                                Value = 0;
                                for (int j = 0; j < 4; ++j)
                                    Value = (Value << 8) + ParentMainWindow.ReceivedData[3 + i * 4 + j];
                                // Only on Model 0 are the CT numerators mapped to other values
                                // before they are stored, and firmware under 220 uses a different
                                // table. Any value missing from the table is kept. Example: on
                                // Model 0 with fw_ver 210, a raw 3000 becomes 4200; with fw_ver
                                // 230 the same 3000 stays 3000, while 4000 becomes 4200.
                                switch (i)
                                {
                                    case 0: // CTnumerator
                                    case 2:
                                    case 4:
                                        {
                                            if (CurrentDevice.Model == 0)
                                            {
                                                if (CurrentDevice.fw_ver < 220)
                                                {
                                                    switch (Value)
                                                    {
                                                        case 70: { Value = 100; break; }
                                                        case 500: { Value = 700; break; }
                                                        case 3000: { Value = 4200; break; }
                                                        case 25000: { Value = 35500; break; }
                                                    }
                                                }
                                                else
                                                {
                                                    switch (Value)
                                                    {
                                                        case 500: { Value = 700; break; }
                                                        case 4000: { Value = 4200; break; }
                                                        case 20000: { Value = 35500; break; }
                                                    }
                                                }
                                            }
                                            break;
                                        }
                                }

                                // A second switch on the same index stores the value, possibly
                                // remapped above, into the device. The dividers go only into
                                // t_ratios.
                                switch (i)
                                {
                                    case 0: //CT1
                                        {
                                            CurrentDevice.CT[0] = Value;
                                            break;
                                        }
                                    case 1: //CT1 Divider
                                        {
                                            t_ratios[0] = Value;
                                            break;
                                        }
                                    case 2: //CT2
                                        {
                                            CurrentDevice.CT[1] = Value;
                                            break;
                                        }
                                    case 3: //CT2 Divider
                                        {
                                            t_ratios[1] = Value;
                                            break;
                                        }
                                    case 4: //CT3
                                        {
                                            CurrentDevice.CT[2] = Value;
                                            break;
                                        }
                                    case 5: //CT 3 Divider
                                        {
                                            t_ratios[2] = Value;
                                            break;
                                        }
                                    case 6: // PT Primary
                                        {
                                            CurrentDevice.PT_Prim = Value;
                                            break;
                                        }
                                    case 7: // PT Secondary
                                        {
                                            CurrentDevice.PT_Sec = Value;
                                            break;
                                        }
                                    case 8:
                                        {
                                            // Wiring codes 1 to 3 select the mode. Any other code
                                            // leaves wiringMode unchanged.
                                            switch (Value) // Wiring Mode
                                            {
                                                case 1:
                                                    {
                                                        CurrentDevice.wiringMode = Device.WiringMode.Phase3_Wires4_CT3;
                                                        break;
                                                    }
                                                case 2:
                                                    {
                                                        CurrentDevice.wiringMode = Device.WiringMode.Phase3_Wires3_CT2;
                                                        break;
                                                    }
                                                case 3:
                                                    {
                                                        CurrentDevice.wiringMode = Device.WiringMode.Phase1;
                                                        break;
                                                    }
                                            }
                                            break;
                                        }

                                }
                            }

                            // NeutralAvailable is true only when all three channels match. Model 1
                            // also requires equal dividers: numerators 100, 100, 100 with dividers
                            // 5, 5, 1 give false. Model 0 compares numerators only and gives true
                            // for the same values.
                            if (CurrentDevice.Model == 1)
                            {
                                if (CurrentDevice.CT[0] == CurrentDevice.CT[1] &&
                                    CurrentDevice.CT[0] == CurrentDevice.CT[2] &&
                                    t_ratios[0] == t_ratios[1] &&
                                    t_ratios[0] == t_ratios[2])
                                {
                                    CurrentDevice.NeutralAvailable = true;
                                }
                                else
                                {
                                    CurrentDevice.NeutralAvailable = false;
                                }
                            }
                            else
                            {
                                if (CurrentDevice.CT[0] == CurrentDevice.CT[1] &&
                                CurrentDevice.CT[0] == CurrentDevice.CT[2])
                                {
                                    CurrentDevice.NeutralAvailable = true;
                                }
                                else
                                {
                                    CurrentDevice.NeutralAvailable = false;
                                }
                            };
                        }


                        // Register 8216 packs the options into bit fields: bits 0–1 demand mode,
                        // bits 2–3 counter layout, bits 4–5 THD, bits 8–9 recording mode, and bits
                        // 10–12 recording memory. Example: 0x0105 gives FixedSlide, the LC tables,
                        // THD None, recording Basic and 512K.
                        ParentMainWindow.ReadRegisters(CurrentDevice, 8216, 2, ref ParentMainWindow.ReceivedData, ref ParentMainWindow.ReceivedBytes, 2);
                        if (ParentMainWindow.ReceivedBytes > 0)
                        {
                            Value = 0;
                            for (int i = 0; i < 4; ++i)
                                Value = (Value << 8) + (UInt32)ParentMainWindow.ReceivedData[3 + i];

                            switch (Value & 0x03)
                            {
                                case 0x00: { CurrentDevice.options.demandMode = Classes.Options.DemandMode.Fixed; break; }
                                case 0x01: { CurrentDevice.options.demandMode = Classes.Options.DemandMode.FixedSlide; break; }
                                case 0x02: { CurrentDevice.options.demandMode = Classes.Options.DemandMode.FixedSlideDISync; break; }
                                case 0x03: { CurrentDevice.options.demandMode = Classes.Options.DemandMode.FixedDISync; break; }
                            }

                            // This field also replaces the register map, register groups and
                            // variable list that the rest of the program uses for this device.
                            // Only 0 and 1 are handled, so 2 or 3 keeps the tables already set.
                            switch ((Value >> 2) & 0x03)
                            {
                                case 0x00: {
                                        CurrentDevice.MBRegisters = DeviceTypes.UPM209.MBRegisters;
                                        CurrentDevice.ModbusRegisterGroups = DeviceTypes.UPM209.ModbusRegisterGroups;
                                        CurrentDevice.options.apparentCounters = Classes.Options.ApparentCounters.Total;
                                        CurrentDevice.VariableList = DeviceTypes.UPM209.VariableList;
                                        break;
                                    }
                                case 0x01:
                                    {
                                        CurrentDevice.MBRegisters = DeviceTypes.UPM209.MBRegistersLC;
                                        CurrentDevice.ModbusRegisterGroups = DeviceTypes.UPM209.ModbusRegisterGroupsLC;
                                        CurrentDevice.options.apparentCounters = Classes.Options.ApparentCounters.SeparateLC;
                                        CurrentDevice.VariableList = DeviceTypes.UPM209.VariableListLC;
                                        break;
                                    }

                            }

                            // A field value of 3 is not handled and leaves thdHarmonics unchanged.
                            switch ((Value >> 4) & 0x03)
                            {
                                case 0x00: { CurrentDevice.options.thdHarmonics = Classes.Options.THDHarmonics.None; break; }
                                case 0x01: { CurrentDevice.options.thdHarmonics = Classes.Options.THDHarmonics.THD; break; }
                                case 0x02: { CurrentDevice.options.thdHarmonics = Classes.Options.THDHarmonics.THDHarmCosFi; break; }
                            }

                            // recordingMode is set before the register loop, which uses it to skip
                            // an address range when it is not RTmAM_EC.
                            switch ((Value >> 8) & 0x03)
                            {
                                case 0x00: { CurrentDevice.options.recordingMode = Classes.Options.RecordingMode.None; break; }
                                case 0x01: { CurrentDevice.options.recordingMode = Classes.Options.RecordingMode.Basic; break; }
                                case 0x02: { CurrentDevice.options.recordingMode = Classes.Options.RecordingMode.Extended; break; }
                                case 0x03: { CurrentDevice.options.recordingMode = Classes.Options.RecordingMode.RTmAM_EC; break; }
                            }

                            // This field has three bits, and values 5 to 7 leave recordingMemory
                            // unchanged.
                            switch ((Value >> 10) & 0x07)
                            {
                                case 0x00: { CurrentDevice.options.recordingMemory = Classes.Options.RecordingMemory._512K; break; }
                                case 0x01: { CurrentDevice.options.recordingMemory = Classes.Options.RecordingMemory._1MB; break; }
                                case 0x02: { CurrentDevice.options.recordingMemory = Classes.Options.RecordingMemory._2MB; break; }
                                case 0x03: { CurrentDevice.options.recordingMemory = Classes.Options.RecordingMemory._4MB; break; }
                                case 0x04: { CurrentDevice.options.recordingMemory = Classes.Options.RecordingMemory._8MB; break; }
                            }

                            // The recording mode is known now: the recordings tab shows its panels
                            // and recording rates.
                            this.Dispatcher.Invoke(new Action(delegate()
                            {
                                _gui.RecordingModeShow();
                            }));
                        }

                        // Register 8220 is the error word, stored in ErrorCode for the RTC check
                        // after the loop. Bits 0 to 3 turn the phase, overflow, RTC and digital
                        // output lamps red when set and gray when clear. For example, 0x5 lights
                        // the phase and RTC lamps.
                        ParentMainWindow.ReadRegisters(CurrentDevice, 8220, 2, ref ParentMainWindow.ReceivedData, ref ParentMainWindow.ReceivedBytes, 2);
                        if (ParentMainWindow.ReceivedBytes > 0)
                        {
                            Value = 0;
                            for (int i = 0; i < 4; ++i)
                                Value = (Value << 8) + (UInt32)ParentMainWindow.ReceivedData[3 + i];
                            CurrentDevice.ErrorCode = Value;

                            // Dispatcher.Invoke waits for the block to finish, so the captured
                            // Value is still this register's value when the lamps are set.
                            this.Dispatcher.Invoke(new Action(delegate()
                            {
                                if ((Value & 1) != 0)
                                    ParentMainWindow.statusBarPhaseError.Fill = Brushes.Red;
                                else
                                    ParentMainWindow.statusBarPhaseError.Fill = Brushes.Gray;
                                if ((Value & 2) != 0)
                                    ParentMainWindow.statusBarOverflowError.Fill = Brushes.Red;
                                else
                                    ParentMainWindow.statusBarOverflowError.Fill = Brushes.Gray;
                                if ((Value & 4) != 0)
                                    ParentMainWindow.statusBarRTCError.Fill = Brushes.Red;
                                else
                                    ParentMainWindow.statusBarRTCError.Fill = Brushes.Gray;
                                if ((Value & 8) != 0)
                                    ParentMainWindow.statusBarDOError.Fill = Brushes.Red;
                                else
                                    ParentMainWindow.statusBarDOError.Fill = Brushes.Gray;
                            }));
                        }


                        // ReceivedBytes is cleared because the read below may be skipped. Without
                        // this, the byte count of the 8220 reply would let that stale data be
                        // decoded as the output count.
                        ParentMainWindow.ReceivedBytes = 0;

                        // When the change came from cbDigitalOutput itself, the count is not read
                        // again, so its items and selection are left as they are.
                        if (sender == null)
                            ParentMainWindow.ReadRegisters(CurrentDevice, 8208, 2, ref ParentMainWindow.ReceivedData, ref ParentMainWindow.ReceivedBytes, 2);
                        else if (sender != cbDigitalOutput)
                            ParentMainWindow.ReadRegisters(CurrentDevice, 8208, 2, ref ParentMainWindow.ReceivedData, ref ParentMainWindow.ReceivedBytes, 2);
                        if (ParentMainWindow.ReceivedBytes > 0)
                        {
                            Value = 0;
                            for (int i = 0; i < 4; ++i)
                                Value = (Value << 8) + (UInt32)ParentMainWindow.ReceivedData[3 + i];

                            // The handler is detached while the items are rebuilt, so Clear and
                            // SelectedIndex = 0 do not raise cbDigitalOutput_SelectionChanged; it
                            // is attached again after the switch. A count of 0 disables the output
                            // tab, 1 or 2 fill that many entries tagged 1 and 2, and any other
                            // count changes nothing.
                            this.Dispatcher.Invoke(new Action(delegate()
                            {
                                this.cbDigitalOutput.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(this.cbDigitalOutput_SelectionChanged);
                                switch (Value)
                                {
                                    case 0:
                                        {
                                            this.tabSetupOutput.IsEnabled = false;
                                            break;
                                        }
                                    case 1:
                                        {
                                            this.tabSetupOutput.IsEnabled = true;
                                            this.cbDigitalOutput.Items.Clear();
                                            ComboBoxItem cbItem = new ComboBoxItem();
                                            cbItem.SetResourceReference(ContentControl.ContentProperty, "comboBoxItemDigitalOutput1");
                                            cbItem.Tag = 1;
                                            this.cbDigitalOutput.Items.Add(cbItem);
                                            this.cbDigitalOutput.SelectedIndex = 0;
                                            break;
                                        }
                                    case 2:
                                        {
                                            this.tabSetupOutput.IsEnabled = true;
                                            this.cbDigitalOutput.Items.Clear();
                                            ComboBoxItem cbItem1 = new ComboBoxItem();
                                            cbItem1.SetResourceReference(ContentControl.ContentProperty, "comboBoxItemDigitalOutput1");
                                            cbItem1.Tag = 1;
                                            this.cbDigitalOutput.Items.Add(cbItem1);
                                            ComboBoxItem cbItem2 = new ComboBoxItem();
                                            cbItem2.SetResourceReference(ContentControl.ContentProperty, "comboBoxItemDigitalOutput2");
                                            cbItem2.Tag = 2;
                                            this.cbDigitalOutput.Items.Add(cbItem2);
                                            this.cbDigitalOutput.SelectedIndex = 0;
                                            break;
                                        }
                                }
                                this.cbDigitalOutput.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cbDigitalOutput_SelectionChanged);

                            }));
                        }

                        // A nonzero value at 8212 shows the analog output group, and zero
                        // collapses it.
                        ParentMainWindow.ReadRegisters(CurrentDevice, 8212, 2, ref ParentMainWindow.ReceivedData, ref ParentMainWindow.ReceivedBytes, 2);
                        if (ParentMainWindow.ReceivedBytes > 0)
                        {
                            Value = 0;
                            for (int i = 0; i < 4; ++i)
                                Value = (Value << 8) + (UInt32)ParentMainWindow.ReceivedData[3 + i];
                            this.Dispatcher.Invoke(new Action(delegate()
                            {
                                if (Value == 0)
                                    this.gbAnalogOutput.Visibility = Visibility.Collapsed;
                                else
                                    this.gbAnalogOutput.Visibility = Visibility.Visible;

                            }));
                        }

                        UpdateRTmAMComboBoxes();
                    }
                }

                // Setup registers are handled in list order. RegisterIndex goes up by one for each
                // entry skipped by tab or by address range, and for each entry handled in the
                // inner else branch below, whether it is read or is a RESET.
                foreach (ModbusRegister cr in CurrentDevice.MBSetupRegisters)
                {

                    // Entries with no TabName are never filtered by tab. Entries that have one are
                    // read only when it equals the Name of the selected tab, so only the visible
                    // tab's registers are queried.
                    if (cr.TabName != null)
                    {
                        string TabName = "";
                        this.Dispatcher.Invoke(new Action(delegate()
                        {
                            // The selected tab's name is read on the UI thread because WPF controls
                            // can only be touched there; the local variable carries it back.
                            TabName = (string)((TabItem)this.tabControlSetup.SelectedItem).Name;
                        }), new object[] { });
                        if (cr.TabName != TabName)
                        {
                            RegisterIndex = RegisterIndex + 1;
                            continue;
                        }
                        else
                        {
                            // Outside the RTmAM_EC recording mode, addresses 0x2112 to 0x214A on
                            // the selected tab are skipped. recordingMode comes from register
                            // 8216, or keeps its earlier value when that read returned no bytes or
                            // the device is not a UPM209.
                            if (CurrentDevice.options.recordingMode != Classes.Options.RecordingMode.RTmAM_EC)
                            {
                                if (cr.Address > 0x2111 && cr.Address < 0x214B)
                                {
                                    RegisterIndex = RegisterIndex = RegisterIndex + 1;
                                    continue;
                                }
                            }
                        }
                    }


                    // Entries not flagged ValidOnTCP are passed over while the connection is
                    // MODBUSTCP. The else below belongs to the SCHEDULE test, so RegisterIndex is
                    // advanced neither for entries passed over here nor for a SCHEDULE entry.
                    if ((cr.ValidOnTCP) || (CurrentDevice.ModbusMode != Device.ModbusModes.MODBUSTCP))
                        if (cr.Parameter == "SCHEDULE")
                        {
                            this.Dispatcher.Invoke(new Action(delegate()
                            {
                                this.LoadingControl.Visibility = Visibility.Visible;
                                this.stackPanelControls.IsEnabled = false;
                                this.ParentMainWindow.mainStackPanel.IsEnabled = false;
                                Data[1] = (byte)(int)((ComboBoxItem)this.cbTimeOfUseSchedule.SelectedItem).Tag;
                            }));
                            // A SCHEDULE register is not read: the schedule chosen in
                            // cbTimeOfUseSchedule is written to it, so that the time-of-use
                            // registers after it are read for that schedule. The loading overlay
                            // is shown again while that runs.
                            UpdateModbusRegister(cr, Data);
                        }
                        else
                        {

                            // Registers whose Parameter contains RESET are not read, but they
                            // still advance RegisterIndex.
                            if (!cr.Parameter.Contains("RESET"))
                            {
                                // The reply lands in the shared ReceivedData buffer, which
                                // InterpretAnswer reads straight afterwards together with this
                                // entry and its index.
                                ParentMainWindow.ReadRegisters(CurrentDevice, cr.Address, cr.SizeInWords, ref ParentMainWindow.ReceivedData, ref ParentMainWindow.ReceivedBytes, 3);

                                DeviceSetup.InvokeControlMutex.WaitOne();
                                // A register whose controls this form does not hold leaves the
                                // form as it was; the read goes on and ends as usual below, and
                                // the mutex is free again for the next register.
                                try
                                {
                                    InterpretAnswer(ParentMainWindow.ReceivedData, cr, RegisterIndex);
                                }
                                catch { }
                                finally
                                {
                                    DeviceSetup.InvokeControlMutex.Release();
                                }
                            }
                            RegisterIndex++;
                        }
                }

                // After the loop, for every device type, the overlay is hidden and the panels are
                // enabled again.
                this.Dispatcher.Invoke(new Action(delegate()
                {
                    LoadingControl.Visibility = Visibility.Collapsed;
                    this.stackPanelControls.IsEnabled = true;
                    this.ParentMainWindow.mainStackPanel.IsEnabled = true;
                    try
                    {
                        this.tabControlSetup.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cbDigitalOutput_SelectionChanged);
                        // On the recordings tab, bit 2 of ErrorCode (value 4, the same bit as the
                        // RTC lamp) shows the RTC warning only when RTCLostSemaphore can be taken
                        // without waiting, so it appears once until that token is released again.
                        // The refresh timer then starts. Any exception here is swallowed, after
                        // the panels have already been re-enabled.
                        if(((TabItem)tabControlSetup.SelectedItem).Name == "tabSetupRecordings")
                        {
                            if((CurrentDevice.ErrorCode & 0x0000004)!= 0)
                            {
                                if (RTCLostSemaphore.WaitOne(0))
                                {
                                    MessageBox.Show(this.FindResource("messageDeviceRTCLost").ToString(), this.FindResource("messageWarning").ToString());
                                };
                            };
                            this.recordingsRefreshTimer.Start();
                        }
                    }
                    catch { }


                }), new object[] { });

                try
                {
                    // If the semaphore is already at its maximum count, the exception is ignored,
                    // so run ends normally whether or not WaitOne(0) at the start took the token.
                    ControlsChangedManuallySemaphore.Release(); // release and allow for changing the tab on the anxt time.

                }
                catch (SemaphoreFullException) { }
            }
        }
    }
}
