/*
 * Reads setting values out of the device setup page's controls and applies serial-link changes to
 * the shared serial port and the connection-parameters window. A caller creates a SetupSteps bound
 * to the page, runs one reader, then takes the result from Value; the date and time readers also
 * fill Data, and some readers with suffix 4 also set Register. Every reader overwrites Value, so
 * each result must be taken before the next reader runs. Most readers wrap their parse or cast in
 * a try and fall back to 0 or 1 on failure. The steps numbered 1 to 8 repeat this set with small
 * differences in fallbacks, parsing and extra fields.
 */
#pragma warning disable 1591

namespace WintoolNET209
{
    public partial class DeviceSetup : System.Windows.Controls.UserControl, IUserControlInvoke
    {
        /// <summary>
        /// ParametersFC's serial-mode steps: the RTU step moves the PC to the other framing, the
        /// ASCII step makes the connection settings follow the device's mode.
        /// </summary>
        private void DeviceModbusModeRTU() { new SetupSteps { page = this }.ToggleModbusMode1(); }
        /// <summary>
        /// Each page method builds a fresh SetupSteps, so no Value, Data or Register carries over
        /// between calls. The ASCII method copies the device's current mode into the connection
        /// window and applies it. The RTU method only flips the stored mode.
        /// </summary>
        private void DeviceModbusModeASCII() { new SetupSteps { page = this }.ApplyModbusMode1(); }

        private sealed partial class SetupSteps
        {
            // The owning page, and the value, write bytes and register that the readers fill.
            public DeviceSetup page;
            /// <summary>
            /// Every Read method overwrites this. The date and time readers leave the last parsed
            /// field in it, or 0 on failure.
            /// </summary>
            public int Value;
            /// <summary>
            /// Six bytes written only by the date and time readers, as three byte pairs whose first
            /// byte is zeroed. The array is reused, so bytes from an earlier call stay wherever a
            /// later parse stops.
            /// </summary>
            public byte[] Data = new byte[6];
            /// <summary>
            /// Set only by ReadBaudRate4, ReadModbusMode4 and ReadCTRatioSecondary4, from the
            /// device's MBSetupRegisters list.
            /// </summary>
            public ModbusRegister Register;

            /// <summary>
            /// Shows the loading indicator and disables both the page controls and the main
            /// window's panel. Nothing in this class turns them back on.
            /// </summary>
            private void ShowLoading1() { page.LoadingControl.Visibility = System.Windows.Visibility.Visible; page.stackPanelControls.IsEnabled = false; page.ParentMainWindow.mainStackPanel.IsEnabled = false; }

            /// <summary>
            /// Parses the typed Modbus address. Any failure, empty text included, gives 1 rather
            /// than 0.
            /// </summary>
            public void ReadModbusAddress1() { try { this.Value = int.Parse(this.page.txtBoxChangeModbusAddress.Text); } catch { this.Value = 1; } }
            /// <summary>
            /// Uses the selected item's Tag, which must hold a boxed int. No selection, or a Tag of
            /// another type, throws inside the try and yields 0.
            /// </summary>
            public void ReadBaudRate1() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbChangeBaudRate.SelectedItem).Tag; } catch { this.Value = 0; } }

            /// <summary>
            /// Copies the shared port's current baud rate into the serial setup window's combo
            /// text, so that window shows what the port really uses.
            /// </summary>
            private void ShowPortBaudRate1() { page.serialSetupWindow.comboBoxBaudrate.Text = MainWindow.SerialComPort.BaudRate.ToString(); }
            /// <summary>
            /// Parses the combo's display Text, not its Tag, and has no try. Non-numeric text
            /// throws FormatException out to the caller before the port changes.
            /// </summary>
            private void ApplyBaudRate1() { MainWindow.SerialComPort.BaudRate = int.Parse(page.cbChangeBaudRate.Text); }
            /// <summary>
            /// A checked ASCII button gives 0. Anything else, including an unchecked or null state,
            /// gives 1.
            /// </summary>
            public void ReadModbusMode1() { if (this.page.rbChangeASCII.IsChecked == true) { this.Value = 0; return; } this.Value = 1; }

            /// <summary>
            /// Makes the connection window's radio buttons follow CurrentDevice.ModbusMode, then
            /// runs that window's apply handler with null sender and args. A mode other than ASCII
            /// or RTU leaves the buttons as they were, but the handler still runs.
            /// </summary>
            internal void ApplyModbusMode1()
            {
                switch (page.CurrentDevice.ModbusMode)
                {
                    case Device.ModbusModes.ASCII: page.connectionParametersWindow.radioButtonAscii.IsChecked = true; break;
                    case Device.ModbusModes.RTU: page.connectionParametersWindow.radioButtonRtu.IsChecked = true; break;
                }
                page.connectionParametersWindow.buttonApply_Click(null, null);
            }

            /// <summary>
            /// Flips the stored device mode between ASCII and RTU and touches nothing else. The
            /// port and connection window keep their settings until an apply step runs, and any
            /// other mode value stays as it is.
            /// </summary>
            internal void ToggleModbusMode1()
            {
                // The else-if means one call flips exactly once. With two plain ifs, ASCII would
                // become RTU and then go straight back to ASCII.
                if (page.CurrentDevice.ModbusMode == Device.ModbusModes.ASCII) page.CurrentDevice.ModbusMode = Device.ModbusModes.RTU;
                else if (page.CurrentDevice.ModbusMode == Device.ModbusModes.RTU) page.CurrentDevice.ModbusMode = Device.ModbusModes.ASCII;
            }

            /// <summary>
            /// Underscores become '\0' before parsing, which keeps the string's length. Any parse
            /// failure falls back to 1.
            /// </summary>
            public void ReadCTRatio1() { try { this.Value = int.Parse(this.page.txtCTRatio.Text.Replace('_', '\0')); } catch { this.Value = 1; } }
            /// <summary>
            /// Same parse and fallback of 1 as the CT ratio, but read from the PT ratio box.
            /// </summary>
            public void ReadPTRatio1() { try { this.Value = int.Parse(this.page.txtPTRatio.Text.Replace('_', '\0')); } catch { this.Value = 1; } }
            /// <summary>
            /// Reads the Tag like the baud rate, giving 0 when nothing is selected.
            /// </summary>
            public void ReadWiringMode1() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbWiringMode.SelectedItem).Tag; } catch { this.Value = 0; } }
            /// <summary>
            /// Demand integration time also comes from a Tag, with 0 on failure.
            /// </summary>
            public void ReadDemandIntegrationTime1() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbDemandIntegrationTime.SelectedItem).Tag; } catch { this.Value = 0; } }

            /// <summary>
            /// The steps with suffix 2 repeat those with suffix 1 unchanged: 1 for a failed address
            /// or ratio, and 0 for a failed Tag.
            /// </summary>
            public void ReadModbusAddress2() { try { this.Value = int.Parse(this.page.txtBoxChangeModbusAddress.Text); } catch { this.Value = 1; } }
            public void ReadBaudRate2() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbChangeBaudRate.SelectedItem).Tag; } catch { this.Value = 0; } }
            private void ShowPortBaudRate2() { page.serialSetupWindow.comboBoxBaudrate.Text = MainWindow.SerialComPort.BaudRate.ToString(); }
            private void ApplyBaudRate2() { MainWindow.SerialComPort.BaudRate = int.Parse(page.cbChangeBaudRate.Text); }
            public void ReadModbusMode2() { if (this.page.rbChangeASCII.IsChecked == true) { this.Value = 0; return; } this.Value = 1; }

            /// <summary>
            /// Copies the stored device mode into the connection window's radio buttons, then runs
            /// its apply handler.
            /// </summary>
            private void ApplyModbusMode2()
            {
                switch (page.CurrentDevice.ModbusMode)
                {
                    case Device.ModbusModes.ASCII: page.connectionParametersWindow.radioButtonAscii.IsChecked = true; break;
                    case Device.ModbusModes.RTU: page.connectionParametersWindow.radioButtonRtu.IsChecked = true; break;
                }
                page.connectionParametersWindow.buttonApply_Click(null, null);
            }

            /// <summary>
            /// Flips only the stored mode, the same way as ToggleModbusMode1.
            /// </summary>
            private void ToggleModbusMode2()
            {
                if (page.CurrentDevice.ModbusMode == Device.ModbusModes.ASCII) page.CurrentDevice.ModbusMode = Device.ModbusModes.RTU;
                else if (page.CurrentDevice.ModbusMode == Device.ModbusModes.RTU) page.CurrentDevice.ModbusMode = Device.ModbusModes.ASCII;
            }

            public void ReadCTRatio2() { try { this.Value = int.Parse(this.page.txtCTRatio.Text.Replace('_', '\0')); } catch { this.Value = 1; } }
            public void ReadPTRatio2() { try { this.Value = int.Parse(this.page.txtPTRatio.Text.Replace('_', '\0')); } catch { this.Value = 1; } }
            public void ReadWiringMode2() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbWiringMode.SelectedItem).Tag; } catch { this.Value = 0; } }
            public void ReadDemandIntegrationTime2() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbDemandIntegrationTime.SelectedItem).Tag; } catch { this.Value = 0; } }

            /// <summary>
            /// The steps with suffix 3 keep the address, baud and mode steps from suffix 1. They
            /// change the PT ratio format and add current input, date, time, day of week, backlight
            /// time and language.
            /// </summary>
            public void ReadModbusAddress3() { try { this.Value = int.Parse(this.page.txtBoxChangeModbusAddress.Text); } catch { this.Value = 1; } }
            public void ReadBaudRate3() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbChangeBaudRate.SelectedItem).Tag; } catch { this.Value = 0; } }
            private void ShowPortBaudRate3() { page.serialSetupWindow.comboBoxBaudrate.Text = MainWindow.SerialComPort.BaudRate.ToString(); }
            private void ApplyBaudRate3() { MainWindow.SerialComPort.BaudRate = int.Parse(page.cbChangeBaudRate.Text); }
            private static void DoNothing3() { }
            public void ReadModbusMode3() { if (this.page.rbChangeASCII.IsChecked == true) { this.Value = 0; return; } this.Value = 1; }

            private void ApplyModbusMode3()
            {
                switch (page.CurrentDevice.ModbusMode)
                {
                    case Device.ModbusModes.ASCII: page.connectionParametersWindow.radioButtonAscii.IsChecked = true; break;
                    case Device.ModbusModes.RTU: page.connectionParametersWindow.radioButtonRtu.IsChecked = true; break;
                }
                page.connectionParametersWindow.buttonApply_Click(null, null);
            }

            private void ToggleModbusMode3()
            {
                if (page.CurrentDevice.ModbusMode == Device.ModbusModes.ASCII) page.CurrentDevice.ModbusMode = Device.ModbusModes.RTU;
                else if (page.CurrentDevice.ModbusMode == Device.ModbusModes.RTU) page.CurrentDevice.ModbusMode = Device.ModbusModes.ASCII;
            }

            /// <summary>
            /// The CT ratio here is still a whole number with fallback 1, while the PT ratio below
            /// is packed.
            /// </summary>
            public void ReadCTRatio3() { try { this.Value = int.Parse(this.page.txtCTRatio.Text.Replace('_', '\0')); } catch { this.Value = 1; } }

            /// <summary>
            /// Reads the PT ratio as whole.fraction and packs it: the whole part goes in the upper
            /// 16 bits and the fraction is added below.
            /// </summary>
            public void ReadPTRatio3()
            {
                // IndexOf runs on the raw text. The replace keeps the length, so the index still
                // fits the replaced string.
                string raw = this.page.txtPTRatio.Text;
                // Without a '.', Substring(0, -1) throws and the upper half becomes 0. For
                // example, "12.5" gives 12 << 16 = 786432.
                try { this.Value = int.Parse(raw.Replace('_', '\0').Substring(0, raw.IndexOf('.'))) << 16; } catch { this.Value = 0; }
                // A failure here is swallowed so the upper half stands. "12.5" adds 5 for 786437,
                // and "12.05" also adds 5. Text with no dot is parsed whole, so "40" gives 0 + 40
                // = 40.
                try { this.Value += int.Parse(raw.Replace('_', '\0').Substring(raw.IndexOf('.') + 1)); } catch { }
            }

            public void ReadWiringMode3() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbWiringMode.SelectedItem).Tag; } catch { this.Value = 0; } }
            public void ReadDemandIntegrationTime3() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbDemandIntegrationTime.SelectedItem).Tag; } catch { this.Value = 0; } }
            /// <summary>
            /// Current input comes from the selected Tag, with 0 on failure.
            /// </summary>
            public void ReadCurrentInput3() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbCurrentInput.SelectedItem).Tag; } catch { this.Value = 0; } }

            /// <summary>
            /// Splits the date text on '/' into three fields and writes them back to front: the
            /// first field goes to Data[5], the second to Data[3] and the third to Data[1], each
            /// after a zero byte.
            /// </summary>
            public void ReadDate3()
            {
                try
                {
                    // After each field, only the text after the first '/' is kept, so the next
                    // IndexOf finds the next separator.
                    string rest = this.page.txtGeneralDate.Text.Replace('_', '\0');
                    this.Value = int.Parse(rest.Substring(0, rest.IndexOf('/'))); rest = rest.Substring(rest.IndexOf('/') + 1);
                    // The byte cast keeps only the low 8 bits, so a field above 255 wraps; 300
                    // becomes 44.
                    this.Data[4] = 0; this.Data[5] = (byte)this.Value;
                    this.Value = int.Parse(rest.Substring(0, rest.IndexOf('/'))); rest = rest.Substring(rest.IndexOf('/') + 1);
                    this.Data[2] = 0; this.Data[3] = (byte)this.Value;
                    this.Value = int.Parse(rest);
                    // For example, "1/2/3" leaves Data as {0,3,0,2,0,1} and Value as 3. A missing
                    // second '/' throws at Substring(0, -1): Value becomes 0, while Data[4] and
                    // Data[5] keep the first field.
                    this.Data[0] = 0; this.Data[1] = (byte)this.Value;
                }
                catch { this.Value = 0; }
            }

            /// <summary>
            /// Splits the time text on ':' and places the fields in forward order: the first goes
            /// to Data[1], the second to Data[3] and the third to Data[5]. This is the opposite
            /// order to ReadDate3.
            /// </summary>
            public void ReadTime3()
            {
                try
                {
                    string rest = this.page.txtGeneralTime.Text.Replace('_', '\0');
                    this.Value = int.Parse(rest.Substring(0, rest.IndexOf(':'))); rest = rest.Substring(rest.IndexOf(':') + 1);
                    this.Data[0] = 0; this.Data[1] = (byte)this.Value;
                    this.Value = int.Parse(rest.Substring(0, rest.IndexOf(':'))); rest = rest.Substring(rest.IndexOf(':') + 1);
                    this.Data[2] = 0; this.Data[3] = (byte)this.Value;
                    this.Value = int.Parse(rest);
                    // For example, "1:2:3" leaves Data as {0,1,0,2,0,3} and Value as 3. On failure
                    // Value is 0, while bytes already written stay.
                    this.Data[4] = 0; this.Data[5] = (byte)this.Value;
                }
                catch { this.Value = 0; }
            }

            /// <summary>
            /// Day of week comes from the selected Tag, with 0 on failure.
            /// </summary>
            public void ReadDayOfWeek3() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbGeneralDayOfWeek.SelectedItem).Tag; } catch { this.Value = 0; } }
            /// <summary>
            /// Backlight time is typed text. A failed parse gives 0 here, not 1.
            /// </summary>
            public void ReadBackLightOnTime3() { try { this.Value = int.Parse(this.page.txtBackLightOnTime.Text.Replace('_', '\0')); } catch { this.Value = 0; } }
            /// <summary>
            /// Language comes from the selected Tag, with 0 on failure.
            /// </summary>
            public void ReadLanguage3() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbLanguage.SelectedItem).Tag; } catch { this.Value = 0; } }

            /// <summary>
            /// Writes the device's Modbus address into the connection window as upper-case hex of
            /// at least two digits, then applies it. For example, 10 becomes "0A", 255 becomes "FF"
            /// and 300 becomes "12C".
            /// </summary>
            internal void ApplyModbusAddress4()
            {
                page.connectionParametersWindow.textBoxModbusAddress.Text = page.CurrentDevice.ModbusAddress.ToString("X2");
                page.connectionParametersWindow.buttonApply_Click(null, null);
            }

            /// <summary>
            /// Besides the Tag value, this looks up the BAUDRATE entry in the device's setup
            /// registers. The lookup is outside the try, so it runs even when the Tag read fails.
            /// </summary>
            public void ReadBaudRate4()
            {
                try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbChangeBaudRate.SelectedItem).Tag; } catch { this.Value = 0; }
                this.Register = DeviceSetup.SearchParameter("BAUDRATE", this.page.CurrentDevice.MBSetupRegisters);
            }

            /// <summary>
            /// Takes the rate from the selected item's Content text, not from Text or Tag. With no
            /// selection the as-cast gives null, and reading Content then throws, which is not
            /// caught here.
            /// </summary>
            private void ApplyBaudRate4()
            {
                MainWindow.SerialComPort.BaudRate = int.Parse((page.cbChangeBaudRate.SelectedItem as System.Windows.Controls.ComboBoxItem).Content.ToString());
                // This runs after the port's BaudRate is set because it passes
                // SerialComPort.BaudRate back in. The port name and the modem settings are handed
                // over as they are.
                page.ParentMainWindow.SetSerialCOMPortParameters(MainWindow.SerialComPort.PortName, MainWindow.SerialComPort.BaudRate, WintoolNET209.Classes.Modem.UseModem, WintoolNET209.Classes.Modem.GSMModem, WintoolNET209.Classes.Modem.PhoneNumber, WintoolNET209.Classes.Modem.Initialization);
                // The serial setup window is updated last, so it shows the rate just applied.
                page.serialSetupWindow.comboBoxBaudrate.Text = MainWindow.SerialComPort.BaudRate.ToString();
            }

            /// <summary>
            /// Gives the same 0 for ASCII and 1 otherwise as the other steps, and also looks up the
            /// MODE register.
            /// </summary>
            public void ReadModbusMode4()
            {
                this.Value = this.page.rbChangeASCII.IsChecked == true ? 0 : 1;
                this.Register = DeviceSetup.SearchParameter("MODE", this.page.CurrentDevice.MBSetupRegisters);
            }

            /// <summary>
            /// Unlike the other mode apply steps, this first sets the stored device mode from the
            /// page's ASCII radio button. The connection window then follows the user's choice
            /// rather than the previous mode.
            /// </summary>
            internal void ApplyModbusMode4()
            {
                page.CurrentDevice.ModbusMode = page.rbChangeASCII.IsChecked == true ? Device.ModbusModes.ASCII : Device.ModbusModes.RTU;
                switch (page.CurrentDevice.ModbusMode)
                {
                    case Device.ModbusModes.ASCII: page.connectionParametersWindow.radioButtonAscii.IsChecked = true; break;
                    case Device.ModbusModes.RTU: page.connectionParametersWindow.radioButtonRtu.IsChecked = true; break;
                }
                page.connectionParametersWindow.buttonApply_Click(null, null);
            }

            /// <summary>
            /// Parses the Tag through ToString, so any Tag whose text is a number works, with 0 on
            /// failure.
            /// </summary>
            public void ReadCTRatioSecondary4()
            {
                try { this.Value = int.Parse(((System.Windows.Controls.ComboBoxItem)this.page.cbCTRatioSec.SelectedItem).Tag.ToString()); } catch { this.Value = 0; }
                // The register depends on the index combo's text: "1", "2" or "3" pick CT S1 to CT
                // S3 and return at once. Any other text, empty included, falls through to null.
                switch (this.page.cbFSAIndex.Text)
                {
                    case "1": this.Register = DeviceSetup.SearchParameter("CT S1", this.page.CurrentDevice.MBSetupRegisters); return;
                    case "2": this.Register = DeviceSetup.SearchParameter("CT S2", this.page.CurrentDevice.MBSetupRegisters); return;
                    case "3": this.Register = DeviceSetup.SearchParameter("CT S3", this.page.CurrentDevice.MBSetupRegisters); return;
                }
                this.Register = null;
            }

            /// <summary>
            /// Here a failed PT ratio parse gives 0, not 1 as in the steps with suffix 1, 2 and 5.
            /// </summary>
            public void ReadPTRatio4() { try { this.Value = int.Parse(this.page.txtPTRatio.Text.Replace('_', '\0')); } catch { this.Value = 0; } }
            /// <summary>
            /// The secondary PT ratio is typed text with the same underscore handling and a
            /// fallback of 0.
            /// </summary>
            public void ReadPTRatioSecondary4() { try { this.Value = int.Parse(this.page.txtPTRatioSec.Text.Replace('_', '\0')); } catch { this.Value = 0; } }
            public void ReadWiringMode4() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbWiringMode.SelectedItem).Tag; } catch { this.Value = 0; } }
            public void ReadDemandIntegrationTime4() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbDemandIntegrationTime.SelectedItem).Tag; } catch { this.Value = 0; } }
            /// <summary>
            /// Demand calculation mode comes from the selected Tag, with 0 on failure.
            /// </summary>
            public void ReadDemandCalculationMode4() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbDemandCalculationMode.SelectedItem).Tag; } catch { this.Value = 0; } }

            /// <summary>
            /// The steps with suffix 5 match those with suffix 1 and add backlight time and
            /// language, both falling back to 0.
            /// </summary>
            public void ReadModbusAddress5() { try { this.Value = int.Parse(this.page.txtBoxChangeModbusAddress.Text); } catch { this.Value = 1; } }
            public void ReadBaudRate5() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbChangeBaudRate.SelectedItem).Tag; } catch { this.Value = 0; } }
            private void ShowPortBaudRate5() { page.serialSetupWindow.comboBoxBaudrate.Text = MainWindow.SerialComPort.BaudRate.ToString(); }
            private void ApplyBaudRate5() { MainWindow.SerialComPort.BaudRate = int.Parse(page.cbChangeBaudRate.Text); }
            public void ReadModbusMode5() { if (this.page.rbChangeASCII.IsChecked == true) { this.Value = 0; return; } this.Value = 1; }

            private void ApplyModbusMode5()
            {
                switch (page.CurrentDevice.ModbusMode)
                {
                    case Device.ModbusModes.ASCII: page.connectionParametersWindow.radioButtonAscii.IsChecked = true; break;
                    case Device.ModbusModes.RTU: page.connectionParametersWindow.radioButtonRtu.IsChecked = true; break;
                }
                page.connectionParametersWindow.buttonApply_Click(null, null);
            }

            private void ToggleModbusMode5()
            {
                if (page.CurrentDevice.ModbusMode == Device.ModbusModes.ASCII) page.CurrentDevice.ModbusMode = Device.ModbusModes.RTU;
                else if (page.CurrentDevice.ModbusMode == Device.ModbusModes.RTU) page.CurrentDevice.ModbusMode = Device.ModbusModes.ASCII;
            }

            /// <summary>
            /// CT and PT ratios here stay whole numbers with fallback 1, unlike the packed PT ratio
            /// of suffixes 3, 6 and 7.
            /// </summary>
            public void ReadCTRatio5() { try { this.Value = int.Parse(this.page.txtCTRatio.Text.Replace('_', '\0')); } catch { this.Value = 1; } }
            public void ReadPTRatio5() { try { this.Value = int.Parse(this.page.txtPTRatio.Text.Replace('_', '\0')); } catch { this.Value = 1; } }
            public void ReadWiringMode5() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbWiringMode.SelectedItem).Tag; } catch { this.Value = 0; } }
            public void ReadDemandIntegrationTime5() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbDemandIntegrationTime.SelectedItem).Tag; } catch { this.Value = 0; } }
            public void ReadBackLightOnTime5() { try { this.Value = int.Parse(this.page.txtBackLightOnTime.Text.Replace('_', '\0')); } catch { this.Value = 0; } }
            public void ReadLanguage5() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbLanguage.SelectedItem).Tag; } catch { this.Value = 0; } }

            /// <summary>
            /// The steps with suffix 6 follow those with suffix 3: packed PT ratio, and date and
            /// time into Data. They add demand calculation, synchronization mode and frequency, and
            /// date and time format readers.
            /// </summary>
            public void ReadModbusAddress6() { try { this.Value = int.Parse(this.page.txtBoxChangeModbusAddress.Text); } catch { this.Value = 1; } }
            public void ReadBaudRate6() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbChangeBaudRate.SelectedItem).Tag; } catch { this.Value = 0; } }
            private void ShowPortBaudRate6() { page.serialSetupWindow.comboBoxBaudrate.Text = MainWindow.SerialComPort.BaudRate.ToString(); }
            private void ApplyBaudRate6() { MainWindow.SerialComPort.BaudRate = int.Parse(page.cbChangeBaudRate.Text); }
            private static void DoNothing6() { }
            public void ReadModbusMode6() { if (this.page.rbChangeASCII.IsChecked == true) { this.Value = 0; return; } this.Value = 1; }

            private void ApplyModbusMode6()
            {
                switch (page.CurrentDevice.ModbusMode)
                {
                    case Device.ModbusModes.ASCII: page.connectionParametersWindow.radioButtonAscii.IsChecked = true; break;
                    case Device.ModbusModes.RTU: page.connectionParametersWindow.radioButtonRtu.IsChecked = true; break;
                }
                page.connectionParametersWindow.buttonApply_Click(null, null);
            }

            private void ToggleModbusMode6()
            {
                if (page.CurrentDevice.ModbusMode == Device.ModbusModes.ASCII) page.CurrentDevice.ModbusMode = Device.ModbusModes.RTU;
                else if (page.CurrentDevice.ModbusMode == Device.ModbusModes.RTU) page.CurrentDevice.ModbusMode = Device.ModbusModes.ASCII;
            }

            public void ReadCTRatio6() { try { this.Value = int.Parse(this.page.txtCTRatio.Text.Replace('_', '\0')); } catch { this.Value = 1; } }

            /// <summary>
            /// Packs the same way as ReadPTRatio3: the whole part shifted left 16, plus the
            /// fraction read as an integer. "1.25" gives 65536 + 25 = 65561.
            /// </summary>
            public void ReadPTRatio6()
            {
                string raw = this.page.txtPTRatio.Text;
                try { this.Value = int.Parse(raw.Replace('_', '\0').Substring(0, raw.IndexOf('.'))) << 16; } catch { this.Value = 0; }
                try { this.Value += int.Parse(raw.Replace('_', '\0').Substring(raw.IndexOf('.') + 1)); } catch { }
            }

            public void ReadWiringMode6() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbWiringMode.SelectedItem).Tag; } catch { this.Value = 0; } }
            public void ReadDemandIntegrationTime6() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbDemandIntegrationTime.SelectedItem).Tag; } catch { this.Value = 0; } }
            public void ReadDemandCalculationMode6() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbDemandCalculationMode.SelectedItem).Tag; } catch { this.Value = 0; } }
            public void ReadSynchronizationMode6() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbSynchronizationMode.SelectedItem).Tag; } catch { this.Value = 0; } }
            public void ReadDateFormat6() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbDateFormat.SelectedItem).Tag; } catch { this.Value = 0; } }
            public void ReadTimeFormat6() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbTimeFormat.SelectedItem).Tag; } catch { this.Value = 0; } }
            /// <summary>
            /// Current input comes from the selected Tag, with 0 on failure.
            /// </summary>
            public void ReadCurrentInput6() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbCurrentInput.SelectedItem).Tag; } catch { this.Value = 0; } }

            /// <summary>
            /// Uses the same back-to-front date layout as ReadDate3: the first field goes to
            /// Data[5] and the last to Data[1].
            /// </summary>
            public void ReadDate6()
            {
                try
                {
                    string rest = this.page.txtGeneralDate.Text.Replace('_', '\0');
                    this.Value = int.Parse(rest.Substring(0, rest.IndexOf('/'))); rest = rest.Substring(rest.IndexOf('/') + 1);
                    this.Data[4] = 0; this.Data[5] = (byte)this.Value;
                    this.Value = int.Parse(rest.Substring(0, rest.IndexOf('/'))); rest = rest.Substring(rest.IndexOf('/') + 1);
                    this.Data[2] = 0; this.Data[3] = (byte)this.Value;
                    this.Value = int.Parse(rest);
                    this.Data[0] = 0; this.Data[1] = (byte)this.Value;
                }
                catch { this.Value = 0; }
            }

            /// <summary>
            /// Uses the same forward time layout as ReadTime3: the first field goes to Data[1] and
            /// the last to Data[5].
            /// </summary>
            public void ReadTime6()
            {
                try
                {
                    string rest = this.page.txtGeneralTime.Text.Replace('_', '\0');
                    this.Value = int.Parse(rest.Substring(0, rest.IndexOf(':'))); rest = rest.Substring(rest.IndexOf(':') + 1);
                    this.Data[0] = 0; this.Data[1] = (byte)this.Value;
                    this.Value = int.Parse(rest.Substring(0, rest.IndexOf(':'))); rest = rest.Substring(rest.IndexOf(':') + 1);
                    this.Data[2] = 0; this.Data[3] = (byte)this.Value;
                    this.Value = int.Parse(rest);
                    this.Data[4] = 0; this.Data[5] = (byte)this.Value;
                }
                catch { this.Value = 0; }
            }

            public void ReadDayOfWeek6() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbGeneralDayOfWeek.SelectedItem).Tag; } catch { this.Value = 0; } }
            public void ReadBackLightOnTime6() { try { this.Value = int.Parse(this.page.txtBackLightOnTime.Text.Replace('_', '\0')); } catch { this.Value = 0; } }

            /// <summary>
            /// Reads the synchronization frequency in tenths: the whole part times 10 plus the
            /// digits after the dot. "50.0" gives 500 and "49.9" gives 499.
            /// </summary>
            public void ReadSynchronizationFrequency6()
            {
                try
                {
                    string raw = this.page.txtSynchronizationHz.Text;
                    // Both halves sit in one try, so a missing '.' or a bad half makes the whole
                    // value 0. This differs from the PT ratio readers, which keep a partial
                    // result.
                    this.Value = int.Parse(raw.Replace('_', '\0').Substring(0, raw.IndexOf('.'))) * 10 + int.Parse(raw.Replace('_', '\0').Substring(raw.IndexOf('.') + 1));
                }
                catch { this.Value = 0; }
            }

            /// <summary>
            /// Language comes from the selected Tag, with 0 on failure.
            /// </summary>
            public void ReadLanguage6() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbLanguage.SelectedItem).Tag; } catch { this.Value = 0; } }

            /// <summary>
            /// The steps with suffix 7 repeat the address, baud, mode, ratio, date and time steps
            /// from suffix 3 and end with day of week, without backlight or language.
            /// </summary>
            public void ReadModbusAddress7() { try { this.Value = int.Parse(this.page.txtBoxChangeModbusAddress.Text); } catch { this.Value = 1; } }
            public void ReadBaudRate7() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbChangeBaudRate.SelectedItem).Tag; } catch { this.Value = 0; } }
            private void ShowPortBaudRate7() { page.serialSetupWindow.comboBoxBaudrate.Text = MainWindow.SerialComPort.BaudRate.ToString(); }
            private void ApplyBaudRate7() { MainWindow.SerialComPort.BaudRate = int.Parse(page.cbChangeBaudRate.Text); }
            private static void DoNothing7() { }
            public void ReadModbusMode7() { if (this.page.rbChangeASCII.IsChecked == true) { this.Value = 0; return; } this.Value = 1; }

            private void ApplyModbusMode7()
            {
                switch (page.CurrentDevice.ModbusMode)
                {
                    case Device.ModbusModes.ASCII: page.connectionParametersWindow.radioButtonAscii.IsChecked = true; break;
                    case Device.ModbusModes.RTU: page.connectionParametersWindow.radioButtonRtu.IsChecked = true; break;
                }
                page.connectionParametersWindow.buttonApply_Click(null, null);
            }

            private void ToggleModbusMode7()
            {
                if (page.CurrentDevice.ModbusMode == Device.ModbusModes.ASCII) page.CurrentDevice.ModbusMode = Device.ModbusModes.RTU;
                else if (page.CurrentDevice.ModbusMode == Device.ModbusModes.RTU) page.CurrentDevice.ModbusMode = Device.ModbusModes.ASCII;
            }

            public void ReadCTRatio7() { try { this.Value = int.Parse(this.page.txtCTRatio.Text.Replace('_', '\0')); } catch { this.Value = 1; } }

            /// <summary>
            /// Uses the same packed PT ratio as ReadPTRatio3: a missing dot gives just the whole
            /// text parsed.
            /// </summary>
            public void ReadPTRatio7()
            {
                string raw = this.page.txtPTRatio.Text;
                try { this.Value = int.Parse(raw.Replace('_', '\0').Substring(0, raw.IndexOf('.'))) << 16; } catch { this.Value = 0; }
                try { this.Value += int.Parse(raw.Replace('_', '\0').Substring(raw.IndexOf('.') + 1)); } catch { }
            }

            public void ReadWiringMode7() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbWiringMode.SelectedItem).Tag; } catch { this.Value = 0; } }
            public void ReadDemandIntegrationTime7() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbDemandIntegrationTime.SelectedItem).Tag; } catch { this.Value = 0; } }
            /// <summary>
            /// Current input comes from the selected Tag, with 0 on failure.
            /// </summary>
            public void ReadCurrentInput7() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbCurrentInput.SelectedItem).Tag; } catch { this.Value = 0; } }

            /// <summary>
            /// Writes the date fields back to front into Data, as ReadDate3 does.
            /// </summary>
            public void ReadDate7()
            {
                try
                {
                    string rest = this.page.txtGeneralDate.Text.Replace('_', '\0');
                    this.Value = int.Parse(rest.Substring(0, rest.IndexOf('/'))); rest = rest.Substring(rest.IndexOf('/') + 1);
                    this.Data[4] = 0; this.Data[5] = (byte)this.Value;
                    this.Value = int.Parse(rest.Substring(0, rest.IndexOf('/'))); rest = rest.Substring(rest.IndexOf('/') + 1);
                    this.Data[2] = 0; this.Data[3] = (byte)this.Value;
                    this.Value = int.Parse(rest);
                    this.Data[0] = 0; this.Data[1] = (byte)this.Value;
                }
                catch { this.Value = 0; }
            }

            /// <summary>
            /// Writes the time fields in forward order into Data, as ReadTime3 does.
            /// </summary>
            public void ReadTime7()
            {
                try
                {
                    string rest = this.page.txtGeneralTime.Text.Replace('_', '\0');
                    this.Value = int.Parse(rest.Substring(0, rest.IndexOf(':'))); rest = rest.Substring(rest.IndexOf(':') + 1);
                    this.Data[0] = 0; this.Data[1] = (byte)this.Value;
                    this.Value = int.Parse(rest.Substring(0, rest.IndexOf(':'))); rest = rest.Substring(rest.IndexOf(':') + 1);
                    this.Data[2] = 0; this.Data[3] = (byte)this.Value;
                    this.Value = int.Parse(rest);
                    this.Data[4] = 0; this.Data[5] = (byte)this.Value;
                }
                catch { this.Value = 0; }
            }

            /// <summary>
            /// Day of week comes from the selected Tag, with 0 on failure.
            /// </summary>
            public void ReadDayOfWeek7() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbGeneralDayOfWeek.SelectedItem).Tag; } catch { this.Value = 0; } }

            /// <summary>
            /// The steps with suffix 8 hold only the address, baud and mode steps, with the same
            /// fallbacks as suffix 1.
            /// </summary>
            public void ReadModbusAddress8() { try { this.Value = int.Parse(this.page.txtBoxChangeModbusAddress.Text); } catch { this.Value = 1; } }
            public void ReadBaudRate8() { try { this.Value = (int)((System.Windows.Controls.ComboBoxItem)this.page.cbChangeBaudRate.SelectedItem).Tag; } catch { this.Value = 0; } }
            private void ShowPortBaudRate8() { page.serialSetupWindow.comboBoxBaudrate.Text = MainWindow.SerialComPort.BaudRate.ToString(); }
            private void ApplyBaudRate8() { MainWindow.SerialComPort.BaudRate = int.Parse(page.cbChangeBaudRate.Text); }
            private static void DoNothing8() { }
            public void ReadModbusMode8() { if (this.page.rbChangeASCII.IsChecked == true) { this.Value = 0; return; } this.Value = 1; }

            /// <summary>
            /// Copies the stored device mode into the connection window's radio buttons and runs
            /// its apply handler.
            /// </summary>
            private void ApplyModbusMode8()
            {
                switch (page.CurrentDevice.ModbusMode)
                {
                    case Device.ModbusModes.ASCII: page.connectionParametersWindow.radioButtonAscii.IsChecked = true; break;
                    case Device.ModbusModes.RTU: page.connectionParametersWindow.radioButtonRtu.IsChecked = true; break;
                }
                page.connectionParametersWindow.buttonApply_Click(null, null);
            }

            /// <summary>
            /// Flips only the stored device mode between ASCII and RTU and leaves any other value
            /// unchanged.
            /// </summary>
            private void ToggleModbusMode8()
            {
                if (page.CurrentDevice.ModbusMode == Device.ModbusModes.ASCII) page.CurrentDevice.ModbusMode = Device.ModbusModes.RTU;
                else if (page.CurrentDevice.ModbusMode == Device.ModbusModes.RTU) page.CurrentDevice.ModbusMode = Device.ModbusModes.ASCII;
            }
        }
    }
} 
#pragma warning restore 1591
