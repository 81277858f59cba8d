/*
 * Turns the setup screen's controls into raw integers and byte buffers, and writes the chosen
 * setup and recording registers to the current device over Modbus. Small Read…Value helpers each
 * pull one control's value and fall back to a fixed default when the control is empty or cannot be
 * parsed. AsyncWriteSetup and AsyncWriteRecordingsSetup show the loading overlay and disable the
 * panels. They read controls on the UI thread through Dispatcher.Invoke and look each register up
 * by name in CurrentDevice.MBSetupRegisters. They skip most writes when that lookup returns null.
 * At the end they restore the panels and clear MainWindow.WriteParameters. Which registers are
 * written depends on CurrentDevice.Type and, for recordings, on the device's recording and wiring
 * modes.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Interop;
using Ookii.Dialogs.Wpf;
using System.IO.Ports;
using static WintoolNET209.Classes.Options;

namespace WintoolNET209
{
    /// <summary>
    /// Logica di interazione per DeviceSetup.xaml
    /// </summary>
    public partial class DeviceSetup : UserControl, IUserControlInvoke
    {

        /// <summary>
        /// Returns the CT ratio typed in txtCTRatio. Through out and ref it also returns the phase
        /// register chosen by the text of cbFSAIndex: "1", "2" or "3" select "CT P1", "CT P2" or
        /// "CT P3" and set ph_index to that number. Any other text yields a null register and
        /// leaves ph_index as the caller passed it, so a caller that writes the register needs a
        /// null check.
        /// </summary>
        public int ReadCTRatioPhaseValue(out ModbusRegister register, ref int ph_index)
        {
            int value;

            try
            {
                value = Int32.Parse(txtCTRatio.Text.Replace('_', '\0'));
            }
            catch
            {
                // An empty or unparsable ratio falls back to 1, while the combo-box readers below
                // fall back to 0.
                value = 1;
            }
            // The phase is matched on the combo's displayed text, not on a Tag, so the items must
            // read exactly "1", "2" or "3".
            switch (cbFSAIndex.Text)
            {
                case "1":
                    ph_index = 1;
                    register = SearchParameter("CT P1", CurrentDevice.MBSetupRegisters);
                    break;

                case "2":
                    ph_index = 2;
                    register = SearchParameter("CT P2", CurrentDevice.MBSetupRegisters);
                    break;

                case "3":
                    ph_index = 3;
                    register = SearchParameter("CT P3", CurrentDevice.MBSetupRegisters);
                    break;

                default:
                    register = null;
                    break;
            }
            return value;
        }

        /// <summary>
        /// Uses the same phase-to-register mapping as ReadCTRatioPhaseValue, including the "CT P1"
        /// to "CT P3" names, but the value it returns is the Tag of the selected cbFSAValue item.
        /// </summary>
        public int ReadFSAPhaseValue(out ModbusRegister register, ref int ph_index)
        {
            int value;

            try
            {
                // Each of these conditions throws here and gives 0: a null SelectedItem, an item
                // that is not a ComboBoxItem, or a Tag that is not a boxed int.
                value = (int)((ComboBoxItem)cbFSAValue.SelectedItem).Tag;
            }
            catch
            {
                value = 0;
            }
            switch (cbFSAIndex.Text)
            {
                case "1":
                    ph_index = 1;
                    register = SearchParameter("CT P1", CurrentDevice.MBSetupRegisters);
                    break;

                case "2":
                    ph_index = 2;
                    register = SearchParameter("CT P2", CurrentDevice.MBSetupRegisters);
                    break;

                case "3":
                    ph_index = 3;
                    register = SearchParameter("CT P3", CurrentDevice.MBSetupRegisters);
                    break;

                default:
                    register = null;
                    break;
            }
            return value;
        }

        /// <summary>
        /// Reads the CT ratio alone, with the same fallback to 1 as ReadCTRatioPhaseValue and
        /// without any register lookup.
        /// </summary>
        private int ReadCTRatioValue()
        {
            int value;

            try
            {
                value = Int32.Parse(txtCTRatio.Text.Replace('_', '\0'));
            }
            catch
            {
                value = 1;
            }
            return value;
        }

        /// <summary>
        /// The combo-box readers from here on share one pattern: the selected ComboBoxItem's Tag
        /// holds the integer meant for the device, and any failure to read it gives 0.
        /// </summary>
        private int ReadWiringModeValue()
        {
            int value;

            try
            {
                value = (int)((ComboBoxItem)cbWiringMode.SelectedItem).Tag;
            }
            catch
            {
                value = 0;
            }
            return value;
        }

        private int ReadDemandIntegrationTimeValue()
        {
            int value;

            try
            {
                value = (int)((ComboBoxItem)cbDemandIntegrationTime.SelectedItem).Tag;
            }
            catch
            {
                value = 0;
            }
            return value;
        }

        private int ReadDemandCalculationModeValue()
        {
            int value;

            try
            {
                value = (int)((ComboBoxItem)cbDemandCalculationMode.SelectedItem).Tag;
            }
            catch
            {
                value = 0;
            }
            return value;
        }

        private int ReadSynchronizationModeValue()
        {
            int value;

            try
            {
                value = (int)((ComboBoxItem)cbSynchronizationMode.SelectedItem).Tag;
            }
            catch
            {
                value = 0;
            }
            return value;
        }

        private int ReadDateFormatValue()
        {
            int value;

            try
            {
                value = (int)((ComboBoxItem)cbDateFormat.SelectedItem).Tag;
            }
            catch
            {
                value = 0;
            }
            return value;
        }

        private int ReadTimeFormatValue()
        {
            int value;

            try
            {
                value = (int)((ComboBoxItem)cbTimeFormat.SelectedItem).Tag;
            }
            catch
            {
                value = 0;
            }
            return value;
        }

        private int ReadCurrentInputValue()
        {
            int value;

            try
            {
                value = (int)((ComboBoxItem)cbCurrentInput.SelectedItem).Tag;
            }
            catch
            {
                value = 0;
            }
            return value;
        }

        /// <summary>
        /// Fills Data from the three '/'-separated fields of txtGeneralDate. Each field becomes a
        /// 16-bit big-endian word with a zero high byte: the first field goes to Data[4..5], the
        /// second to Data[2..3] and the third to Data[0..1]. For "15/03/24" that gives Data[1]=24,
        /// Data[3]=3 and Data[5]=15, and the method returns 24, the last field parsed. Data needs
        /// at least six bytes.
        /// </summary>
        private int ReadGeneralDateValue(byte[] Data)
        {
            int value;

            try
            {
                string date = txtGeneralDate.Text;
                date = date.Replace('_', '\0');
                value = Int32.Parse(date.Substring(0, date.IndexOf('/')));
                date = date.Substring(date.IndexOf('/') + 1);
                Data[4] = 0;
                Data[5] = (byte)value;
                value = Int32.Parse(date.Substring(0, date.IndexOf('/')));
                date = date.Substring(date.IndexOf('/') + 1);
                Data[2] = 0;
                Data[3] = (byte)value;
                value = Int32.Parse(date);
                Data[0] = 0;
                Data[1] = (byte)value;
            }
            catch
            {
                // A failure at any step returns 0 but keeps the bytes already written, so Data can
                // end up partly filled.
                value = 0;
            }
            return value;
        }

        /// <summary>
        /// Uses the same word layout as ReadGeneralDateValue, but with ':' separators and the
        /// fields stored in text order. For "12:34:56" this gives Data[1]=12, Data[3]=34 and
        /// Data[5]=56, and the method returns 56.
        /// </summary>
        private int ReadGeneralTimeValue(byte[] Data)
        {
            int value;

            try
            {
                string time = txtGeneralTime.Text;
                time = time.Replace('_', '\0');
                value = Int32.Parse(time.Substring(0, time.IndexOf(':')));
                time = time.Substring(time.IndexOf(':') + 1);
                Data[0] = 0;
                Data[1] = (byte)value;
                value = Int32.Parse(time.Substring(0, time.IndexOf(':')));
                time = time.Substring(time.IndexOf(':') + 1);
                Data[2] = 0;
                Data[3] = (byte)value;
                value = Int32.Parse(time);
                Data[4] = 0;
                Data[5] = (byte)value;
            }
            catch
            {
                value = 0;
            }
            return value;
        }

        private int ReadDayOfWeekValue()
        {
            int value;

            try
            {
                value = (int)((ComboBoxItem)cbGeneralDayOfWeek.SelectedItem).Tag;
            }
            catch
            {
                value = 0;
            }
            return value;
        }

        /// <summary>
        /// Reads a plain integer field; an empty or unparsable entry gives 0.
        /// </summary>
        private int ReadBackLightOnTimeValue()
        {
            int value;

            try
            {
                value = Int32.Parse(txtBackLightOnTime.Text.Replace('_', '\0'));
            }
            catch
            {
                value = 0;
            }
            return value;
        }

        /// <summary>
        /// Reads a decimal text as hundredths: the part before '.' is multiplied by 100 and the
        /// part after it is added as an integer. So "49.95" gives 4900 + 95 = 4995 and "50.00"
        /// gives 5000. The '.' position is taken from the raw text, which matches the replaced text
        /// because Replace swaps single characters and keeps the length. Text with no '.' makes
        /// Substring throw and gives 0.
        /// </summary>
        private int ReadSynchronizationHzValue()
        {
            int value;

            try
            {
                value = Int32.Parse(txtSynchronizationHz.Text.Replace('_', '\0').Substring(0, txtSynchronizationHz.Text.IndexOf('.'))) * 100
                    + Int32.Parse(txtSynchronizationHz.Text.Replace('_', '\0').Substring(txtSynchronizationHz.Text.IndexOf('.') + 1));
            }
            catch
            {
                value = 0;
            }
            return value;
        }

        private int ReadLanguageValue()
        {
            int value;

            try
            {
                value = (int)((ComboBoxItem)cbLanguage.SelectedItem).Tag;
            }
            catch
            {
                value = 0;
            }
            return value;
        }

        private int ReadVoltageInputValue()
        {
            int value;

            try
            {
                value = (int)((ComboBoxItem)cbVoltageInput.SelectedItem).Tag;
            }
            catch
            {
                value = 0;
            }
            return value;
        }

        /// <summary>
        /// Packs the integer part into the upper 16 bits and adds the digits after '.' as an
        /// integer in the lower bits. For example, "400.5" gives (400 &lt;&lt; 16) + 5 = 26214405.
        /// The two parses are tried separately, so a bad integer part still lets the fractional
        /// part through.
        /// </summary>
        private int ReadVTPrimaryValue()
        {
            int value;
            string primary = txtVTPrimaryValue.Text.Replace('_', '\0');

            try
            {
                value = Int32.Parse(primary.Substring(0, primary.IndexOf('.'))) << 16;
            }
            catch
            {
                value = 0;
            }
            try
            {
                // With no '.', IndexOf gives -1. The first parse then fails and leaves 0, and this
                // Substring(0) parses the whole text into the low part without shifting it.
                value += Int32.Parse(primary.Substring(primary.IndexOf('.') + 1));
            }
            catch
            {
            }
            return value;
        }

        private int ReadVTMultiplierValue()
        {
            int value;

            try
            {
                value = (int)((ComboBoxItem)cbVTMultiplier.SelectedItem).Tag;
            }
            catch
            {
                value = 0;
            }
            return value;
        }

        /// <summary>
        /// Reads the secondary as a plain integer with no packing; a failure gives 0.
        /// </summary>
        private int ReadVTSecondaryValue()
        {
            int value;

            try
            {
                string secondary = txtVTSecondaryValue.Text.Replace('_', '\0');
                value = Int32.Parse(secondary);
            }
            catch
            {
                value = 0;
            }
            return value;
        }

        private int ReadEnergyCountersSpeedValue()
        {
            int value;

            try
            {
                value = (int)((ComboBoxItem)cbEnergyCountersSpeed.SelectedItem).Tag;
            }
            catch
            {
                value = 0;
            }
            return value;
        }

        /// <summary>
        /// Undoes the loading state set at the start of the write methods. It touches WPF elements
        /// directly, so it has to run on the UI thread.
        /// </summary>
        private void HideLoadingControl()
        {
            LoadingControl.Visibility = Visibility.Hidden;
            stackPanelControls.IsEnabled = true;
            ParentMainWindow.mainStackPanel.IsEnabled = true;
        }

        /// <summary>
        /// Parses txtBoxChangeModbusAddress as hexadecimal, so "F7" is 247 and "10" is 16. A value
        /// outside 1..247 shows the messageWrongModbusAddress resource and sets executeOperation to
        /// false, but the parsed value is still returned. executeOperation is never set to true
        /// here, so the caller must initialise it.
        /// </summary>
        private int ReadChangeModbusAddressValue(ref bool executeOperation)
        {
            int value;

            try
            {
                value = Convert.ToInt16(txtBoxChangeModbusAddress.Text, 16);
                if (value < 1 || value > 247)
                {
                    MessageBox.Show(FindResource("messageWrongModbusAddress").ToString());
                    executeOperation = false;
                }
            }
            catch
            {
                // Unparsable text returns address 1, with no message and with executeOperation
                // left unchanged.
                value = 1;
            }
            return value;
        }


        /// <summary>
        /// Writes the reset commands chosen on the screen for the current device type. Each block
        /// reads a combo Tag on the UI thread, looks up the register by name and encodes the value.
        /// It writes only when the value is positive and the register exists, so a Tag of 0 or a
        /// failed read sends nothing.
        /// </summary>
        private void AsyncWriteSetup()
        {
            // Four bytes cover both encodings used below. Most types use Data[0..1] as one
            // big-endian word, while the UPM209 block uses all four bytes with the value in
            // Data[2..3]. Outside that block Data[2..3] stay 0.
            byte[] Data = new byte[4] { 0, 0, 0, 0 };
            ModbusRegister Register;
            int value = 0;

            // Dispatcher.Invoke runs synchronously on the UI thread, so the overlay is shown and
            // the panels are disabled before any register is written.
            Dispatcher.Invoke(new Action(() =>
            {
                LoadingControl.Visibility = Visibility.Visible;
                stackPanelControls.IsEnabled = false;
                ParentMainWindow.mainStackPanel.IsEnabled = false;
            }));
            EnableSetupOperation();

            // Type strings not listed here write nothing, but the panels are still re-enabled and
            // the flag is cleared below.
            switch (CurrentDevice.Type)
            {
                case "EnergyCounter":
                    // The lambda assigns the captured local value. Because Invoke blocks until the
                    // lambda finishes, the lines after it see the new value.
                    Dispatcher.Invoke(new Action(() => {
                        try
                        {
                            value = (int)((ComboBoxItem)cbEnergyCounterReset.SelectedItem).Tag;
                        }
                        catch
                        {
                            value = 0;
                        }
                    }));
                    Register = DeviceSetup.SearchParameter("ENERGY COUNTER RESET", CurrentDevice.MBSetupRegisters);
                    // The high byte goes first: a Tag of 0x0102 gives Data[0]=0x01 and
                    // Data[1]=0x02.
                    Data[0] = (byte)((value & 0xFF00) >> 8);
                    Data[1] = (byte)(value & 0xFF);
                    if ((value > 0) && (Register != null))
                        UpdateModbusRegister(Register, Data);
                    Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            // Two combo Tags share one word, with the selection in the high byte
                            // and the set in the low byte. For example, selection 2 and set 3 give
                            // 0x0203, so Data[0]=2 and Data[1]=3. If either read fails, the whole
                            // value becomes 0 and nothing is written.
                            value = (int)((ComboBoxItem)cbPartialECSelection.SelectedItem).Tag;
                            value = value << 8;
                            value |= (int)((ComboBoxItem)cbPartialECSet.SelectedItem).Tag;
                        }
                        catch
                        {
                            value = 0;
                        }
                    }));
                    Register = DeviceSetup.SearchParameter("PARTIAL EC", CurrentDevice.MBSetupRegisters);
                    Data[0] = (byte)((value & 0xFF00) >> 8);
                    Data[1] = (byte)(value & 0xFF);
                    if ((value > 0) && (Register != null))
                        UpdateModbusRegister(Register, Data);
                    break;

                case "UPT210":
                case "UPT2010":
                case "UPM304":
                    //setup energy counter reset
                    Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            value = (int)((ComboBoxItem)cbEnergyCounterReset.SelectedItem).Tag;
                        }
                        catch
                        {
                            value = 0;
                        }
                    }));

                    Register = DeviceSetup.SearchParameter("ENERGY COUNTER RESET", CurrentDevice.MBSetupRegisters);
                    Data[0] = (byte)((value & 0xFF00) >> 8);
                    Data[1] = (byte)(value & 0xFF);
                    if ((value > 0) && (Register != null))
                        UpdateModbusRegister(Register, Data);

                    //setup values reset
                    Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            // These types also send a values reset, read from cbValuesReset, to
                            // the "VALUES RESET" register.
                            value = (int)((ComboBoxItem)cbValuesReset.SelectedItem).Tag;
                        }
                        catch
                        {
                            value = 0;
                        }
                    }));
                    Register = DeviceSetup.SearchParameter("VALUES RESET", CurrentDevice.MBSetupRegisters);
                    Data[0] = (byte)((value & 0xFF00) >> 8);
                    Data[1] = (byte)(value & 0xFF);
                    if ((value > 0) && (Register != null))
                        UpdateModbusRegister(Register, Data);
                    break;

                // These types send only the energy counter reset.
                case "UPM215":
                case "UPM315":
                case "UPM3080":
                case "UPM310":
                case "UPM3060":
                case "UPM3100":
                case "UPM6100":
                case "UPT2020":
                    //setup energy counter reset
                    Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            value = (int)((ComboBoxItem)cbEnergyCounterReset.SelectedItem).Tag;
                        }
                        catch
                        {
                            value = 0;
                        }
                    }));
                    Register = DeviceSetup.SearchParameter("ENERGY COUNTER RESET", CurrentDevice.MBSetupRegisters);
                    Data[0] = (byte)((value & 0xFF00) >> 8);
                    Data[1] = (byte)(value & 0xFF);
                    if ((value > 0) && (Register != null))
                        UpdateModbusRegister(Register, Data);
                    break;

                case "UPM307":
                    //setup energy counter reset
                    Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            value = (int)((ComboBoxItem)cbEnergyCounterReset.SelectedItem).Tag;
                        }
                        catch
                        {
                            value = 0;
                        }
                    }));
                    Register = DeviceSetup.SearchParameter("ENERGY COUNTER RESET", CurrentDevice.MBSetupRegisters);
                    Data[0] = (byte)((value & 0xFF00) >> 8);
                    Data[1] = (byte)(value & 0xFF);
                    if ((value > 0) && (Register != null))
                        UpdateModbusRegister(Register, Data);

                    //setup peak reset
                    Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            // On this type cbValuesReset feeds the "PEAK RESET" register instead
                            // of "VALUES RESET".
                            value = (int)((ComboBoxItem)cbValuesReset.SelectedItem).Tag;
                        }
                        catch
                        {
                            value = 0;
                        }
                    }));
                    Register = DeviceSetup.SearchParameter("PEAK RESET", CurrentDevice.MBSetupRegisters);
                    Data[0] = (byte)((value & 0xFF00) >> 8);
                    Data[1] = (byte)(value & 0xFF);
                    if ((value > 0) && (Register != null))
                        UpdateModbusRegister(Register, Data);
                    break;

                case "UPM209":
                    //setup energy counter reset
                    Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            value = (int)((ComboBoxItem)cbEnergyCounterReset.SelectedItem).Tag;
                        }
                        catch
                        {
                            value = 0;
                        }
                    }));
                    // This type names the register "EC RESET" and uses the four-byte layout:
                    // Data[0..1] are zero and the value sits big-endian in Data[2..3]. A Tag of 5
                    // therefore becomes 00 00 00 05.
                    Register = DeviceSetup.SearchParameter("EC RESET", CurrentDevice.MBSetupRegisters);
                    Data[0] = (byte)0;//(UPM209) non usato
                    Data[1] = (byte)0;
                    Data[2] = (byte)(value >> 8 & 0xFF);
                    Data[3] = (byte)(value & 0xFF);
                    if ((value > 0) && (Register != null))
                        UpdateModbusRegister(Register, Data);
                    //setup max reset
                    Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            // The max, min and demand resets use the same four-byte layout, and
                            // each is written only for a positive Tag.
                            value = (int)((ComboBoxItem)cbMaxReset.SelectedItem).Tag;
                        }
                        catch
                        {
                            value = 0;
                        }
                    }));
                    Register = DeviceSetup.SearchParameter("MAX RESET", CurrentDevice.MBSetupRegisters);
                    Data[0] = (byte)0;//(UPM209) non usato
                    Data[1] = (byte)0;
                    Data[2] = (byte)(value >> 8 & 0xFF);
                    Data[3] = (byte)(value & 0xFF);
                    if ((value > 0) && (Register != null))
                        UpdateModbusRegister(Register, Data);
                    //setup min reset
                    Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            value = (int)((ComboBoxItem)cbMinReset.SelectedItem).Tag;
                        }
                        catch
                        {
                            value = 0;
                        }
                    }));
                    Register = DeviceSetup.SearchParameter("MIN RESET", CurrentDevice.MBSetupRegisters);
                    Data[0] = (byte)0;//(UPM209) non usato
                    Data[1] = (byte)0;
                    Data[2] = (byte)(value >> 8 & 0xFF);
                    Data[3] = (byte)(value & 0xFF);
                    if ((value > 0) && (Register != null))
                        UpdateModbusRegister(Register, Data);
                    //setup DMD reset
                    Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            value = (int)((ComboBoxItem)cbDMDReset.SelectedItem).Tag;
                        }
                        catch
                        {
                            value = 0;
                        }
                    }));
                    Register = DeviceSetup.SearchParameter("DMD RESET", CurrentDevice.MBSetupRegisters);
                    Data[0] = (byte)0;//(UPM209) non usato
                    Data[1] = (byte)0;
                    Data[2] = (byte)(value >> 8 & 0xFF);
                    Data[3] = (byte)(value & 0xFF);
                    if ((value > 0) && (Register != null))
                        UpdateModbusRegister(Register, Data);
                    break;
            }
            // Restores the panels on the UI thread with the same steps as HideLoadingControl,
            // before the flag is cleared.
            Dispatcher.Invoke(new Action(() =>
            {
                LoadingControl.Visibility = Visibility.Hidden;
                stackPanelControls.IsEnabled = true;
                ParentMainWindow.mainStackPanel.IsEnabled = true;
            }));
            // Every path through the switch reaches this line, including types that write nothing.
            MainWindow.WriteParameters = false;
        }

        /// <summary>
        /// Writes recording settings, but acts only when CurrentDevice.Type is "UPM209". Other
        /// types just show and hide the overlay, refresh the recordings view and clear the flag.
        /// With setupEC true it writes the energy counter recording rate and status. Otherwise it
        /// writes the general recording mode and rate, then the registers for the current recording
        /// mode.
        /// </summary>
        private void AsyncWriteRecordingsSetup(bool setupEC)
        {
            byte[] Data = new byte[4] { 0, 0, 0, 0 };
            ModbusRegister Register = null;
            int value = 0;

            Dispatcher.Invoke(new Action(() =>
            {
                LoadingControl.Visibility = Visibility.Visible;
                stackPanelControls.IsEnabled = false;
                ParentMainWindow.mainStackPanel.IsEnabled = false;
            }));
            EnableSetupOperation();

            if (CurrentDevice.Type == "UPM209")
            {
                if (setupEC)
                {
                    //setup energy counter recording rate
                    Register = null;
                    // The register is looked up inside the same try as the read, so a failed read
                    // leaves Register null and skips the rate write.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            value = (int)((ComboBoxItem)cbSetupRecordingsRateEC.SelectedItem).Tag;
                            Register = DeviceSetup.SearchParameter("EC RECORDING RATE", CurrentDevice.MBSetupRegisters);
                        }
                        catch
                        {
                            Register = null;
                        }
                    }));
                    Data[0] = (byte)0;
                    Data[1] = (byte)0;
                    Data[2] = (byte)(value >> 8 & 0xFF);
                    Data[3] = (byte)(value & 0xFF);
                    if (Register != null)
                        UpdateModbusRegister(Register, Data);
                    // The status word follows the rate just read: Data[3] is 1 when the rate is
                    // positive and 0 otherwise. A rate Tag of 15, for example, gives 00 00 00 01,
                    // while a failed read leaves value at 0 and gives all zeros.
                    Register = DeviceSetup.SearchParameter("EC RECORDING MODE AND STATUS", CurrentDevice.MBSetupRegisters);
                    Data[0] = (byte)0;
                    Data[1] = (byte)0;
                    Data[2] = (byte)0;
                    Data[3] = value > 0 ? (byte)1 : (byte)0;
                    UpdateModbusRegister(Register, Data);
                }
                else
                {
                    // The recording mode and rate are sent before the mode-specific registers
                    // below.
                    WriteRegister(cbSetupRecordingsMode, "RECORDING MODE");
                    WriteRegister(cbSetupRecordingsRate, "RECORDING RATE");
                    // The branch is chosen by CurrentDevice.options.recordingMode, not by the
                    // cbSetupRecordingsMode selection just written.
                    switch (CurrentDevice.options.recordingMode)
                    {
                        case RecordingMode.RTmAM_EC:
                            // Writes the 24 parameter combos to "PARAMETER 1" through "PARAMETER
                            // 24", pausing 10 ms before each one, about 240 ms in all.
                            int sleepTime = 10;
                            for (int i = 0; i < 24; i++)
                            {
                                Thread.Sleep(sleepTime);
                                WriteRegister(cbRTmAM_RCParameterVariable[i], string.Format("PARAMETER {0}", i + 1));
                            }
                            break;

                        case RecordingMode.Extended:
                            Register = null;
                            Dispatcher.Invoke(new Action(() =>
                            {
                                try
                                {
                                    value = 0;
                                    // Builds a bitmask in which bit i is set when
                                    // CheckBoxRecordings[i] is checked. Checking boxes 0, 2 and 7
                                    // gives 1 + 4 + 128 = 133 (0x85), sent as Data[2]=0x00 and
                                    // Data[3]=0x85.
                                    for (int i = 0; i < 8; i++)
                                    {
                                        if (CheckBoxRecordings[i].IsChecked == true)
                                            value += 1 << i;
                                    }
                                }
                                catch
                                {
                                    Register = null;
                                }
                                // The power selector's Tag picks the target register: 0 for
                                // active, 1 for apparent and 2 for reactive. Any other number
                                // leaves Register null, and nothing is written.
                                switch (int.Parse((cbRecordingPowerSelect.SelectedItem as ComboBoxItem).Tag.ToString()))
                                {
                                    case 0:
                                        Register = DeviceSetup.SearchParameter("ACTIVE POWERS", CurrentDevice.MBSetupRegisters);
                                        break;

                                    case 1:
                                        Register = DeviceSetup.SearchParameter("APPARENT POWERS", CurrentDevice.MBSetupRegisters);
                                        break;

                                    case 2:
                                        Register = DeviceSetup.SearchParameter("REACTIVE POWERS", CurrentDevice.MBSetupRegisters);
                                        break;
                                }
                            }));
                            Data[0] = (byte)0;
                            Data[1] = (byte)0;
                            Data[2] = (byte)(value >> 8 & 0xFF);
                            Data[3] = (byte)(value & 0xFF);
                            if (Register != null)
                                UpdateModbusRegister(Register, Data);
                            break;

                        // Basic mode ignores the checkboxes and writes a fixed mask, chosen by the
                        // wiring mode, to both "ACTIVE POWERS" and "REACTIVE POWERS", each only
                        // when its register is found.
                        case RecordingMode.Basic:
                            Register = DeviceSetup.SearchParameter("ACTIVE POWERS", CurrentDevice.MBSetupRegisters);
                            Data[0] = (byte)0;
                            Data[1] = (byte)0;
                            // In this branch value has not been assigned before, so a wiring mode
                            // not listed here keeps it at 0 and a zero mask is written.
                            switch (CurrentDevice.wiringMode)
                            {
                                case Device.WiringMode.Phase1:
                                    value = 0x11;
                                    break;

                                case Device.WiringMode.Phase3_Wires3_CT2:
                                    value = 0x88;
                                    break;

                                case Device.WiringMode.Phase3_Wires4_CT3:
                                    value = 0xFF;
                                    break;
                            }
                            Data[2] = (byte)(value >> 8 & 0xFF);
                            Data[3] = (byte)(value & 0xFF);
                            if (Register != null)
                                UpdateModbusRegister(Register, Data);
                            // Data still holds the mask built above, so the reactive register
                            // receives the same bytes as the active one.
                            Register = DeviceSetup.SearchParameter("REACTIVE POWERS", CurrentDevice.MBSetupRegisters);
                            if (Register != null)
                                UpdateModbusRegister(Register, Data);
                            break;
                    }
                }
            }
            // recordingsRefreshTimer_Tick is called directly, with null arguments, on the UI
            // thread, so the recordings view is refreshed before the overlay is hidden.
            Dispatcher.Invoke(new Action(() =>
            {
                recordingsRefreshTimer_Tick(null, null);
                LoadingControl.Visibility = Visibility.Hidden;
                stackPanelControls.IsEnabled = true;
                ParentMainWindow.mainStackPanel.IsEnabled = true;
            }));
            // Every branch reaches this line, so the flag is cleared even for device types that
            // wrote nothing.
            MainWindow.WriteParameters = false;
        }
    }
}
