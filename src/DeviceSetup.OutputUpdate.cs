/*
 * Handles the output update button: it packs the digital output settings shown in the setup panel
 * into a byte buffer and writes each packed buffer to a device register looked up by name. The
 * device type decides both the packing and which registers are written. The click handler raises
 * MainWindow.WriteParameters, allocates one ten-byte buffer and starts a worker thread. That
 * thread, its nested delegates and every step share the buffer, a register variable and a Value
 * accumulator. Each step reads controls inside a synchronous Dispatcher.Invoke, fills the buffer
 * and finds the register with SearchParameter; back on the worker thread, and only if a register
 * was found, it passes the buffer to UpdateModbusRegister. The thread first shows a loading
 * overlay and disables the panels, then restores them and lowers WriteParameters as its last
 * steps.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.IO.Ports;
using System.Threading;
using System.Net.Sockets;
using MaskedTextBox.Control;

namespace WintoolNET209
{
    public partial class DeviceSetup : UserControl, IUserControlInvoke
    {
        /*************************************************************
         * Button Output Update Click Event
         * ***********************************************************/
        private void btnOutputUpdate_Click(object sender, RoutedEventArgs e)
        {
            // Declared outside the thread so the thread body and every nested Dispatcher delegate
            // assign and read one shared variable. Each step resets it to null before its lookup,
            // so a step whose lookup finds nothing skips its write instead of resending the
            // register from the step before.
            ModbusRegister CurrentRegister;

            // Raised before the worker starts and lowered only as the worker's last statement, so
            // it stays true for the whole time the register writes below are in progress.
            MainWindow.WriteParameters = true;  // Write Parameters option is true

            // One buffer per click, zero-filled when allocated and reused by every write of this
            // click. A step that sets only some bytes leaves the others as an earlier step wrote
            // them, so the order of steps inside a branch decides what the unset bytes carry.
            byte[] Data = new byte[10];

            // The writes run on their own thread rather than on the UI thread. Every read of a WPF
            // control therefore goes through Dispatcher.Invoke, because controls may only be
            // touched from the thread that owns them.
            Thread UpdateDigitalOutputProgrammingForDevice = new Thread(delegate()
            {
                // Declared as long so the UPM209 value step can hold a 64-bit number; the other
                // branches only ever send its low 16 bits through the two-byte splits.
                long Value = 0;
                // Invoke is synchronous, so the overlay is visible and both the setup panel and
                // the main panel are disabled before any setting is read; the user cannot change a
                // selection while a buffer is being built.
                Dispatcher.Invoke(delegate { LoadingControl.Visibility = Visibility.Visible; stackPanelControls.IsEnabled = false; ParentMainWindow.mainStackPanel.IsEnabled = false; });
                // Called from the worker thread after the UI has been locked and before the first
                // register write.
                EnableSetupOperation();

                // The device type string selects the buffer layout and the registers written. A
                // type not listed here writes nothing and goes straight to restoring the UI.
                switch (CurrentDevice.Type)
                {

                    // One write for output 1 or 2. The first parameter is always 100, the second
                    // is the pulse coefficient with its decimal point dropped, and the third is
                    // always zero; the pulse/threshold radio buttons are not read here.
                    case "UPT210": //The "UPT210"
                        {
                            // Cleared so that a selection tag with no matching case below leaves
                            // nothing to write.
                            CurrentRegister = null;

                            // The ten-byte layout: byte 1 carries the variable tag, byte 3 the
                            // mode tag, and bytes 4-5, 6-7 and 8-9 carry three 16-bit parameters,
                            // high byte first.
                            Dispatcher.Invoke(delegate  //Digital Output 1 OR 2
                            {
                                /* Data[00] = High Byte PARAM ID
                                 * Data[01] = Low Byte  PARAM ID
                                 * Data[02]= High Byte
                                 * Data[03] = PARAM type ID 
                                 * Data[04] = Param 1 High
                                 * Data[05] = Param 1 Low
                                 * Data[06] = Param 2 High
                                 * Data[07] = Param 2 Low
                                 * Data[08] = Param 3 High
                                 * Data[09] = Param 3 Low*/

                                Data[0] = 0;
                                // The Tag is unboxed straight to int, so an item must be selected
                                // and its Tag must be a boxed int. Only the low byte reaches the
                                // buffer, e.g. a tag of 260 would be sent as 4.
                                Value = (int)((ComboBoxItem)cbDigitalOutputVariable.SelectedItem).Tag;
                                Data[1] = (byte)(Value); // Write data variable
                                Data[2] = 0;

                                // The mode tag is read the same way and also truncated to one byte
                                // for byte 3.
                                Value = (int)((ComboBoxItem)cbDigitalOutputMode.SelectedItem).Tag;
                                Data[3] = (byte)(Value);
                                // Fixed first parameter for this device; no text box feeds it.
                                Value = 100;
                                // Shift binds tighter than &, so this is (Value >> 8) & 0xFF; for
                                // 100 the two bytes are 0x00 and 0x64.
                                Data[4] = (byte)(Value >> 8 & 0x00FF);
                                Data[5] = (byte)(Value & 0x00FF);

                                try
                                {
                                    // Underscores are the mask's empty positions. Turning them
                                    // into null characters keeps the string length, so any index
                                    // found in this string still matches the original text.
                                    string s = txtDigitalOutputPulseCoefficient.Text.Replace('_', '\0');
                                    // Text with a decimal point becomes an integer by dropping the
                                    // point: the integer part is scaled by ten to the number of
                                    // fraction digits and the fraction is added. For 12.5 that
                                    // gives 12 × 10 + 5 = 125, and 1.25 also gives 125, so the
                                    // position of the point is not sent.
                                    if (s.Contains('.'))
                                    {
                                        int a = int.Parse(s.Substring(0, s.IndexOf('.')));
                                        int b = int.Parse(s.Substring(s.IndexOf('.') + 1));
                                        // Trailing nulls are trimmed before the digits are
                                        // counted, so only typed fraction digits set the power of
                                        // ten; 12.5 followed by two empty mask positions still
                                        // counts as one digit.
                                        Value = (int)(a * Math.Pow(10, s.Substring(s.IndexOf('.') + 1).TrimEnd('\0').Length) + b);
                                    }
                                    else
                                    {
                                        // Without a point the whole text is parsed as an integer.
                                        // Any failure in this block sends zero as the second
                                        // parameter.
                                        Value = int.Parse(s);
                                    }
                                }
                                catch { Value = 0; }

                                // Only the low 16 bits survive the split, e.g. 70000 would be sent
                                // as 4464.
                                Data[6] = (byte)(Value >> 8 & 0x00FF);
                                Data[7] = (byte)(Value & 0x00FF);
                                // The third parameter is always zero for this device.
                                Value = 0;
                                Data[8] = (byte)(Value >> 8 & 0x00FF);
                                Data[9] = (byte)(Value & 0x00FF);

                                #region NEW
                                // Only tags 1 and 2 map to a register here; any other tag leaves
                                // CurrentRegister null and the write is skipped.
                                switch ((int)((ComboBoxItem)cbDigitalOutput.SelectedItem).Tag) //Selected DO
                                {
                                    case 1:
                                        {
                                            CurrentRegister = SearchParameter("DIGITAL OUTPUT1", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;

                                    case 2:
                                        {
                                            CurrentRegister = SearchParameter("DIGITAL OUTPUT2", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;
                                }
                                #endregion NEW
                            });

                            // Read after Invoke has returned, so the register and the buffer are
                            // complete; the write itself runs on the worker thread.
                            if (CurrentRegister != null)
                            {
                                UpdateModbusRegister(CurrentRegister, Data);
                            }
                        }
                        break;

                    // Two types share one layout for outputs 1 to 6. The pulse or threshold radio
                    // choice swaps which text box feeds the second and third parameters.
                    case "UPM215":                    
                    case "UPT2020":
                        {
                            CurrentRegister = null;

                            // Builds all ten bytes and picks the register in one UI-thread call,
                            // so the write below sees a consistent buffer.
                            Dispatcher.Invoke(delegate  //Digital Output 1 to 6
                            {
                                /* Data[00] = High Byte PARAM ID
                                 * Data[01] = Low Byte  PARAM ID
                                 * Data[02]= High Byte
                                 * Data[03] = PARAM type ID 
                                 * Data[04] = Param 1 High
                                 * Data[05] = Param 1 Low
                                 * Data[06] = Param 2 High
                                 * Data[07] = Param 2 Low
                                 * Data[08] = Param 3 High
                                 * Data[09] = Param 3 Low*/

                                Data[0] = 0;
                                // Variable and mode tags go into bytes 1 and 3 exactly as for the
                                // UPT210.
                                Value = (int)((ComboBoxItem)cbDigitalOutputVariable.SelectedItem).Tag;
                                Data[1] = (byte)(Value); // Write data variable
                                Data[2] = 0;

                                Value = (int)((ComboBoxItem)cbDigitalOutputMode.SelectedItem).Tag;
                                Data[3] = (byte)(Value);
                                try
                                {
                                    // The first parameter is the pulse duration as a plain
                                    // integer; a blank or non-numeric entry is sent as zero.
                                    Value = int.Parse(txtDigitalOutputPulseDuration.Text.Replace('_', '\0'));
                                }
                                catch { Value = 0; }
                                Data[4] = (byte)(Value >> 8 & 0x00FF);
                                Data[5] = (byte)(Value & 0x00FF);

                                try
                                {
                                    // Pulse mode sends the coefficient, with its point dropped as
                                    // described for the UPT210, as the second parameter. Any other
                                    // state sends the hysteresis, with mask blanks and the percent
                                    // sign nulled before parsing.
                                    if (rbDigitalOutputPulseProgramming.IsChecked == true)
                                    {
                                        string s = txtDigitalOutputPulseCoefficient.Text.Replace('_', '\0');
                                        if (s.Contains('.'))
                                        {
                                            int a = int.Parse(s.Substring(0, s.IndexOf('.')));
                                            int b = int.Parse(s.Substring(s.IndexOf('.') + 1));
                                            Value = (int)(a * Math.Pow(10, s.Substring(s.IndexOf('.') + 1).TrimEnd('\0').Length) + b);
                                        }
                                        else
                                        {
                                            Value = int.Parse(s);
                                        }
                                    }
                                    else
                                    {
                                        Value = int.Parse(txtDigitalOutputHysteresis.Text.Replace('_', '\0').Replace('%', '\0'));
                                    }
                                }
                                catch { Value = 0; }

                                // Parse failures in either source arrive here as zero.
                                Data[6] = (byte)(Value >> 8 & 0x00FF);
                                Data[7] = (byte)(Value & 0x00FF);

                                try
                                {
                                    // In pulse mode the third parameter is the hysteresis;
                                    // otherwise it is the threshold, which is read from the same
                                    // coefficient text box.
                                    if (rbDigitalOutputPulseProgramming.IsChecked == true)
                                    {
                                        Value = int.Parse(txtDigitalOutputHysteresis.Text.Replace('_', '\0').Replace('%', '\0'));
                                    }
                                    else
                                    {
                                        // The threshold is fixed at two decimals: integer part ×
                                        // 100 plus the fraction padded right to two digits. For
                                        // 12.5 followed by a blank, the second Replace turns '_'
                                        // into '0', giving 12 × 100 + 50 = 1250. Indexes come from
                                        // the raw Text, which still lines up because each Replace
                                        // swaps one character for one. Text with no point makes
                                        // IndexOf return -1, so Substring throws and the catch
                                        // sends zero.
                                        Value = (int.Parse(txtDigitalOutputPulseCoefficient.Text.Replace('_', '\0').Substring(0, txtDigitalOutputPulseCoefficient.Text.IndexOf('.'))) * 100) + int.Parse(txtDigitalOutputPulseCoefficient.Text.Replace('_', '0').Replace('%', '\0').Substring(txtDigitalOutputPulseCoefficient.Text.IndexOf('.') + 1).PadRight(2, '0'));
                                    }
                                }
                                catch { Value = 0; }
                                // Values below 0 or above 15000 (150.00 at two decimals) are
                                // zeroed only when threshold mode is checked; in pulse mode the
                                // hysteresis is sent as parsed, trimmed to 16 bits.
                                if (Value < 0 || Value > 15000)
                                {
                                    if (rbDigitalOutputThresholdProgramming.IsChecked == true)
                                    {
                                        Value = 0;
                                    }
                                }
                                // Bytes 8 and 9 carry the third parameter high byte first, e.g.
                                // 1250 is sent as 0x04 and 0xE2.
                                Data[8] = (byte)(Value >> 8 & 0x00FF);
                                Data[9] = (byte)(Value & 0x00FF);

                                #region NEW
                                // Tags 1 to 6 each pick their own register; any other tag skips
                                // the write.
                                switch ((int)((ComboBoxItem)cbDigitalOutput.SelectedItem).Tag) //Selected DO
                                {
                                    case 1:
                                        {
                                            CurrentRegister = SearchParameter("DIGITAL OUTPUT1", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;

                                    case 2:
                                        {
                                            CurrentRegister = SearchParameter("DIGITAL OUTPUT2", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;

                                    case 3:
                                        {
                                            CurrentRegister = SearchParameter("DIGITAL OUTPUT3", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;

                                    case 4:
                                        {
                                            CurrentRegister = SearchParameter("DIGITAL OUTPUT4", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;

                                    case 5:
                                        {
                                            CurrentRegister = SearchParameter("DIGITAL OUTPUT5", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;

                                    case 6:
                                        {
                                            CurrentRegister = SearchParameter("DIGITAL OUTPUT6", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;
                                }
                                #endregion NEW
                            });

                            // Skipped when the selected output has no matching case or the
                            // register name is not found.
                            if (CurrentRegister != null)
                            {
                                UpdateModbusRegister(CurrentRegister, Data);
                            }
                        }
                        break;

                    // Three types share a layout for outputs 1 and 2 in which pulse mode uses
                    // fixed values for the first and third parameters.
                    case "UPT2010": //As the UPM304
                    case "UPM304":
                    case "UPM307":
                        {
                            CurrentRegister = null;

                            // Same byte layout as above, but the first parameter comes from a
                            // fixed value or the delay combo instead of a duration text box.
                            Dispatcher.Invoke(delegate  //Digital Output 1 OR 2
                            {
                                /* Data[00] = High Byte PARAM ID
                                 * Data[01] = Low Byte  PARAM ID
                                 * Data[02]= High Byte
                                 * Data[03] = PARAM type ID 
                                 * Data[04] = Param 1 High
                                 * Data[05] = Param 1 Low
                                 * Data[06] = Param 2 High
                                 * Data[07] = Param 2 Low
                                 * Data[08] = Param 3 High
                                 * Data[09] = Param 3 Low*/
                                Data[0] = 0;
                                Value = (int)((ComboBoxItem)cbDigitalOutputVariable.SelectedItem).Tag;
                                Data[1] = (byte)(Value); // Write data variable
                                Data[2] = 0;

                                Value = (int)((ComboBoxItem)cbDigitalOutputMode.SelectedItem).Tag;
                                Data[3] = (byte)(Value);
                                try
                                {
                                    // Pulse mode sends the fixed value 150 as the first parameter;
                                    // threshold mode sends the tag of the selected delay item.
                                    if (rbDigitalOutputPulseProgramming.IsChecked == true)
                                    {
                                        Value = 150;
                                    }
                                    else
                                    {
                                        Value = (int)((ComboBoxItem)cbDigitalOutputDelay.SelectedItem).Tag;
                                    }
                                }
                                catch { }
                                // 150 is sent as 0x00 and 0x96.
                                Data[4] = (byte)(Value >> 8 & 0x00FF);
                                Data[5] = (byte)(Value & 0x00FF);

                                try
                                {
                                    // The second parameter follows the same split as the
                                    // six-output devices: coefficient in pulse mode, hysteresis
                                    // otherwise.
                                    if (rbDigitalOutputPulseProgramming.IsChecked == true)
                                    {
                                        string s = txtDigitalOutputPulseCoefficient.Text.Replace('_', '\0');
                                        if (s.Contains('.'))
                                        {
                                            int a = int.Parse(s.Substring(0, s.IndexOf('.')));
                                            int b = int.Parse(s.Substring(s.IndexOf('.') + 1));
                                            Value = (int)(a * Math.Pow(10, s.Substring(s.IndexOf('.') + 1).TrimEnd('\0').Length) + b);
                                        }
                                        else
                                        {
                                            Value = int.Parse(s);
                                        }
                                    }
                                    else
                                    {
                                        Value = int.Parse(txtDigitalOutputHysteresis.Text.Replace('_', '\0').Replace('%', '\0'));
                                    }
                                }
                                catch { Value = 0; }

                                Data[6] = (byte)(Value >> 8 & 0x00FF);
                                Data[7] = (byte)(Value & 0x00FF);
                                try
                                {
                                    // The threshold, packed at two decimals as described above, is
                                    // read only in threshold mode; in any other state Value still
                                    // holds the second parameter when the checks below run.
                                    if (rbDigitalOutputThresholdProgramming.IsChecked == true)
                                    {
                                        Value = (int.Parse(txtDigitalOutputPulseCoefficient.Text.Replace('_', '\0').Substring(0, txtDigitalOutputPulseCoefficient.Text.IndexOf('.'))) * 100) + int.Parse(txtDigitalOutputPulseCoefficient.Text.Replace('_', '0').Replace('%', '\0').Substring(txtDigitalOutputPulseCoefficient.Text.IndexOf('.') + 1).PadRight(2, '0'));
                                    }
                                }
                                catch { Value = 0; }
                                // Pulse mode always sends zero as the third parameter. In any
                                // other state, a value outside 0 to 15000 is replaced by zero
                                // whichever radio button is checked.
                                if (rbDigitalOutputPulseProgramming.IsChecked == true)
                                {
                                    Value = 0;
                                }
                                else if (Value < 0 || Value > 15000)
                                {
                                    Value = 0;
                                }
                                Data[8] = (byte)(Value >> 8 & 0x00FF);
                                Data[9] = (byte)(Value & 0x00FF);

                                #region NEW
                                // Only outputs 1 and 2 exist for these types.
                                switch ((int)((ComboBoxItem)cbDigitalOutput.SelectedItem).Tag) //Selected DO
                                {
                                    case 1:
                                        {
                                            CurrentRegister = SearchParameter("DIGITAL OUTPUT1", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;

                                    case 2:
                                        {
                                            CurrentRegister = SearchParameter("DIGITAL OUTPUT2", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;
                                }
                                #endregion NEW
                            });

                            if (CurrentRegister != null)
                            {
                                UpdateModbusRegister(CurrentRegister, Data);
                            }
                        }
                        break;

                    // Four types share the six-output packing and register mapping used above for
                    // UPM215 and UPT2020: duration, then coefficient or hysteresis, then
                    // hysteresis or threshold.
                    case "UPM310":
                    case "UPM3060":
                    case "UPM315":
                    case "UPM3080":
                        {
                            CurrentRegister = null;

                            // Reads the same controls in the same order as the UPM215 branch, so
                            // both produce identical buffers for the same inputs.
                            Dispatcher.Invoke(delegate  //Digital Output 1 to 6
                            {
                                /* Data[00] = High Byte PARAM ID
                                 * Data[01] = Low Byte  PARAM ID
                                 * Data[02]= High Byte
                                 * Data[03] = PARAM type ID 
                                 * Data[04] = Param 1 High
                                 * Data[05] = Param 1 Low
                                 * Data[06] = Param 2 High
                                 * Data[07] = Param 2 Low
                                 * Data[08] = Param 3 High
                                 * Data[09] = Param 3 Low*/

                                Data[0] = 0;
                                Value = (int)((ComboBoxItem)cbDigitalOutputVariable.SelectedItem).Tag;
                                Data[1] = (byte)(Value); // Write data variable
                                Data[2] = 0;

                                Value = (int)((ComboBoxItem)cbDigitalOutputMode.SelectedItem).Tag;
                                Data[3] = (byte)(Value);
                                try
                                {
                                    // Any parse failure of the duration sends zero.
                                    Value = int.Parse(txtDigitalOutputPulseDuration.Text.Replace('_', '\0'));
                                }
                                catch
                                {
                                    Value = 0;
                                }
                                Data[4] = (byte)(Value >> 8 & 0x00FF);
                                Data[5] = (byte)(Value & 0x00FF);

                                try
                                {
                                    if (rbDigitalOutputPulseProgramming.IsChecked == true)
                                    {
                                        string s = txtDigitalOutputPulseCoefficient.Text.Replace('_', '\0');
                                        if (s.Contains('.'))
                                        {
                                            int a = int.Parse(s.Substring(0, s.IndexOf('.')));
                                            int b = int.Parse(s.Substring(s.IndexOf('.') + 1));
                                            Value = (int)(a * Math.Pow(10, s.Substring(s.IndexOf('.') + 1).TrimEnd('\0').Length) + b);
                                        }
                                        else
                                        {
                                            Value = int.Parse(s);
                                        }
                                    }
                                    else
                                    {
                                        // Threshold mode, or neither radio checked, sends the
                                        // hysteresis as the second parameter.
                                        Value = int.Parse(txtDigitalOutputHysteresis.Text.Replace('_', '\0').Replace('%', '\0'));
                                    }
                                }
                                catch { Value = 0; }

                                Data[6] = (byte)(Value >> 8 & 0x00FF);
                                Data[7] = (byte)(Value & 0x00FF);
                                // Third parameter: the hysteresis in pulse mode, the two-decimal
                                // threshold otherwise.
                                try
                                {
                                    if (rbDigitalOutputPulseProgramming.IsChecked == true)
                                    {
                                        Value = int.Parse(txtDigitalOutputHysteresis.Text.Replace('_', '\0').Replace('%', '\0'));
                                    }
                                    else
                                    {
                                        Value = (int.Parse(txtDigitalOutputPulseCoefficient.Text.Replace('_', '\0').Substring(0, txtDigitalOutputPulseCoefficient.Text.IndexOf('.'))) * 100) + int.Parse(txtDigitalOutputPulseCoefficient.Text.Replace('_', '0').Replace('%', '\0').Substring(txtDigitalOutputPulseCoefficient.Text.IndexOf('.') + 1).PadRight(2, '0'));
                                    }
                                }
                                catch { Value = 0; }
                                // Zeroed only in threshold mode, as in the UPM215 branch.
                                if (Value < 0 || Value > 15000)
                                {
                                    if (rbDigitalOutputThresholdProgramming.IsChecked == true)
                                    {
                                        Value = 0;
                                    }
                                }
                                Data[8] = (byte)(Value >> 8 & 0x00FF);
                                Data[9] = (byte)(Value & 0x00FF);

                                #region NEW
                                // Tags 1 to 6 select the register; others skip the write.
                                switch ((int)((ComboBoxItem)cbDigitalOutput.SelectedItem).Tag) //Selected DO
                                {
                                    case 1:
                                        {
                                            CurrentRegister = SearchParameter("DIGITAL OUTPUT1", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;

                                    case 2:
                                        {
                                            CurrentRegister = SearchParameter("DIGITAL OUTPUT2", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;

                                    case 3:
                                        {
                                            CurrentRegister = SearchParameter("DIGITAL OUTPUT3", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;

                                    case 4:
                                        {
                                            CurrentRegister = SearchParameter("DIGITAL OUTPUT4", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;

                                    case 5:
                                        {
                                            CurrentRegister = SearchParameter("DIGITAL OUTPUT5", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;

                                    case 6:
                                        {
                                            CurrentRegister = SearchParameter("DIGITAL OUTPUT6", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;
                                }
                                #endregion NEW
                            });

                            // The only write of this branch.
                            if (CurrentRegister != null)
                            {
                                UpdateModbusRegister(CurrentRegister, Data);
                            }
                        }
                        break;

                    // These two types make two writes in order: first a digital output 1 to 8,
                    // packed like the six-output layout, then an analog output on an external
                    // module, built in the same buffer.
                    case "UPM3100":
                    case "UPM6100":
                        {
                            CurrentRegister = null;

                            // Digital output step; identical to the six-output packing except that
                            // tags 7 and 8 are also mapped.
                            Dispatcher.Invoke(delegate  //Digital Output 1 to 8
                            {
                                /* Data[00] = High Byte PARAM ID
                                 * Data[01] = Low Byte  PARAM ID
                                 * Data[02]= High Byte
                                 * Data[03] = PARAM type ID 
                                 * Data[04] = Param 1 High
                                 * Data[05] = Param 1 Low
                                 * Data[06] = Param 2 High
                                 * Data[07] = Param 2 Low
                                 * Data[08] = Param 3 High
                                 * Data[09] = Param 3 Low*/

                                Data[0] = 0;
                                Value = (int)((ComboBoxItem)cbDigitalOutputVariable.SelectedItem).Tag;
                                Data[1] = (byte)(Value); // Write data variable
                                Data[2] = 0;

                                Value = (int)((ComboBoxItem)cbDigitalOutputMode.SelectedItem).Tag;
                                Data[3] = (byte)(Value);
                                try
                                {
                                    Value = int.Parse(txtDigitalOutputPulseDuration.Text.Replace('_', '\0'));
                                }
                                catch
                                {
                                    Value = 0;
                                }
                                Data[4] = (byte)(Value >> 8 & 0x00FF);
                                Data[5] = (byte)(Value & 0x00FF);

                                try
                                {
                                    if (rbDigitalOutputPulseProgramming.IsChecked == true)
                                    {
                                        string s = txtDigitalOutputPulseCoefficient.Text.Replace('_', '\0');
                                        if (s.Contains('.'))
                                        {
                                            int a = int.Parse(s.Substring(0, s.IndexOf('.')));
                                            int b = int.Parse(s.Substring(s.IndexOf('.') + 1));
                                            Value = (int)(a * Math.Pow(10, s.Substring(s.IndexOf('.') + 1).TrimEnd('\0').Length) + b);
                                        }
                                        else
                                        {
                                            Value = int.Parse(s);
                                        }
                                    }
                                    else
                                    {
                                        Value = int.Parse(txtDigitalOutputHysteresis.Text.Replace('_', '\0').Replace('%', '\0'));
                                    }
                                }
                                catch { Value = 0; }

                                Data[6] = (byte)(Value >> 8 & 0x00FF);
                                Data[7] = (byte)(Value & 0x00FF);
                                try
                                {
                                    if (rbDigitalOutputPulseProgramming.IsChecked == true)
                                    {
                                        Value = int.Parse(txtDigitalOutputHysteresis.Text.Replace('_', '\0').Replace('%', '\0'));
                                    }
                                    else
                                    {
                                        Value = (int.Parse(txtDigitalOutputPulseCoefficient.Text.Replace('_', '\0').Substring(0, txtDigitalOutputPulseCoefficient.Text.IndexOf('.'))) * 100) + int.Parse(txtDigitalOutputPulseCoefficient.Text.Replace('_', '0').Replace('%', '\0').Substring(txtDigitalOutputPulseCoefficient.Text.IndexOf('.') + 1).PadRight(2, '0'));
                                    }
                                }
                                catch { Value = 0; }
                                if (Value < 0 || Value > 15000)
                                {
                                    if (rbDigitalOutputThresholdProgramming.IsChecked == true)
                                    {
                                        Value = 0;
                                    }
                                }
                                Data[8] = (byte)(Value >> 8 & 0x00FF);
                                Data[9] = (byte)(Value & 0x00FF);

                                #region NEW
                                // Tags 1 to 8 select the digital output register; others skip the
                                // write.
                                switch ((int)((ComboBoxItem)cbDigitalOutput.SelectedItem).Tag) //Selected DO
                                {
                                    case 1:
                                        {
                                            CurrentRegister = SearchParameter("DIGITAL OUTPUT1", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;

                                    case 2:
                                        {
                                            CurrentRegister = SearchParameter("DIGITAL OUTPUT2", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;

                                    case 3:
                                        {
                                            CurrentRegister = SearchParameter("DIGITAL OUTPUT3", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;

                                    case 4:
                                        {
                                            CurrentRegister = SearchParameter("DIGITAL OUTPUT4", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;

                                    case 5:
                                        {
                                            CurrentRegister = SearchParameter("DIGITAL OUTPUT5", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;

                                    case 6:
                                        {
                                            CurrentRegister = SearchParameter("DIGITAL OUTPUT6", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;

                                    case 7:
                                        {
                                            CurrentRegister = SearchParameter("DIGITAL OUTPUT7", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;

                                    case 8:
                                        {
                                            CurrentRegister = SearchParameter("DIGITAL OUTPUT8", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;
                                }
                                #endregion NEW
                            });

                            // The digital output is written and has returned before the external
                            // module step starts.
                            if (CurrentRegister != null)
                            {
                                UpdateModbusRegister(CurrentRegister, Data);
                            }

                            // Cleared so that the external module write is skipped if its lookup
                            // fails, instead of the digital output register being rewritten.
                            CurrentRegister = null;

                            // Only bytes 0 to 7 are rewritten here, so bytes 8 and 9 still hold
                            // the digital output's third parameter when this buffer is sent.
                            Dispatcher.Invoke(delegate  //External module analog output 1 to 8
                            {
                                Data[0] = 0;
                                try
                                {
                                    // Unlike the digital output combos, a missing selection here
                                    // is caught and sends zero.
                                    Value = (int)((ComboBoxItem)cbExternalModuleVariable.SelectedItem).Tag;
                                }
                                catch { Value = 0; }
                                Data[1] = (byte)(Value);
                                Data[2] = 0;

                                try
                                {
                                    Value = (int)((ComboBoxItem)cbExternalModuleMode.SelectedItem).Tag;
                                }
                                catch { Value = 0; }
                                Data[3] = (byte)(Value);

                                try
                                {
                                    // The minimum threshold is packed at two decimals. Trailing
                                    // nulls are trimmed before padding, so 10.5 followed by a
                                    // blank becomes 10 × 100 + 50 = 1050; text without a point
                                    // throws and sends zero.
                                    string s = txtExternalModuleMinThreshold.Text;
                                    s = s.Replace('_', '\0').Replace('%', '\0');
                                    Value = (int.Parse(s.Substring(0, s.IndexOf('.'))) * 100) + int.Parse(s.Substring(s.IndexOf('.') + 1).TrimEnd('\0').PadRight(2, '0'));
                                }
                                catch { Value = 0; }
                                // Anything outside 0 to 15000 is sent as zero, whatever mode is
                                // selected.
                                if (Value < 0 || Value > 15000)
                                {
                                    Value = 0;
                                }
                                Data[4] = (byte)(Value >> 8 & 0x00FF);
                                Data[5] = (byte)(Value & 0x00FF);

                                // The maximum threshold uses the same parsing and range rule and
                                // goes into bytes 6 and 7.
                                try
                                {
                                    string s = txtExternalModuleMaxThreshold.Text;
                                    s = s.Replace('_', '\0').Replace('%', '\0');
                                    Value = (int.Parse(s.Substring(0, s.IndexOf('.'))) * 100) + int.Parse(s.Substring(s.IndexOf('.') + 1).TrimEnd('\0').PadRight(2, '0'));
                                }
                                catch { Value = 0; }
                                if (Value < 0 || Value > 15000)
                                {
                                    Value = 0;
                                }
                                Data[6] = (byte)(Value >> 8 & 0x00FF);
                                Data[7] = (byte)(Value & 0x00FF);

                                // Tags 1 to 8 select the module's analog output register. This
                                // read has no catch, so a module must be selected.
                                switch ((int)((ComboBoxItem)cbExternalModule.SelectedItem).Tag) //Selected module output
                                {
                                    case 1:
                                        {
                                            CurrentRegister = SearchParameter("ANALOG OUTPUT(EM80)1", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;

                                    case 2:
                                        {
                                            CurrentRegister = SearchParameter("ANALOG OUTPUT(EM80)2", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;

                                    case 3:
                                        {
                                            CurrentRegister = SearchParameter("ANALOG OUTPUT(EM80)3", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;

                                    case 4:
                                        {
                                            CurrentRegister = SearchParameter("ANALOG OUTPUT(EM80)4", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;

                                    case 5:
                                        {
                                            CurrentRegister = SearchParameter("ANALOG OUTPUT(EM80)5", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;

                                    case 6:
                                        {
                                            CurrentRegister = SearchParameter("ANALOG OUTPUT(EM80)6", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;

                                    case 7:
                                        {
                                            CurrentRegister = SearchParameter("ANALOG OUTPUT(EM80)7", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;

                                    case 8:
                                        {
                                            CurrentRegister = SearchParameter("ANALOG OUTPUT(EM80)8", CurrentDevice.MBSetupRegisters);
                                        }
                                        break;
                                }
                            });

                            // Second and last write of this branch.
                            if (CurrentRegister != null)
                            {
                                UpdateModbusRegister(CurrentRegister, Data);
                            }
                        }
                        break;

                    // Writes up to four registers in turn for output 1 or 2: mode, source, value
                    // and, only in threshold mode, hysteresis. Each step rewrites just the bytes
                    // it needs before its own write.
                    case "UPM209":
                        {
                            CurrentRegister = null;

                            // Builds the mode buffer and picks the mode register for the selected
                            // output in one UI-thread call.
                            Dispatcher.Invoke(delegate 
                            {
                                // keep in memory mode value
                                Value = int.Parse((cbDigitalOutputMode.SelectedItem as ComboBoxItem).Tag.ToString());

                                // set mode
                                Data[0] = 0;
                                Data[1] = 0;
                                Data[2] = 0;
                                // The mode sits alone in byte 3 with bytes 0 to 2 zeroed; bytes 4
                                // to 9 are untouched and still zero from allocation.
                                Data[3] = (byte)(Value);
                                
                                // Tags are parsed from their string form here, so any Tag whose
                                // text is an integer works. Tag 1 selects output 1, and any other
                                // tag, not only 2, selects output 2.
                                if (int.Parse((cbDigitalOutput.SelectedItem as ComboBoxItem).Tag.ToString()) == 1)
                                {
                                    CurrentRegister = SearchParameter("DO1 MODE", CurrentDevice.MBSetupRegisters);
                                }
                                else
                                {
                                    CurrentRegister = SearchParameter("DO2 MODE", CurrentDevice.MBSetupRegisters);
                                }

                            });

                            // execute now the query for mode
                            if (CurrentRegister != null)
                            {
                                // The mode is written before the source buffer is built, so the
                                // source step can reuse bytes 0 to 3.
                                UpdateModbusRegister(CurrentRegister, Data);
                            }
                            
                            // Cleared before the source step so a failed lookup does not repeat
                            // the mode write.
                            CurrentRegister = null;

                            Dispatcher.Invoke(delegate
                            {
                                // Source
                                Value = int.Parse((cbDigitalOutputVariable.SelectedItem as ComboBoxItem).Tag.ToString());

                                // set source
                                Data[0] = 0;
                                Data[1] = 0;
                                // The source tag is sent as 16 bits, high byte in byte 2 and low
                                // byte in byte 3; e.g. 300 gives 0x01 and 0x2C.
                                Data[2] = (byte)(Value >> 8);
                                Data[3] = (byte)(Value & 0x00FF);

                                if (int.Parse((cbDigitalOutput.SelectedItem as ComboBoxItem).Tag.ToString()) == 1)
                                {
                                    CurrentRegister = SearchParameter("DO1 PARAM", CurrentDevice.MBSetupRegisters);
                                }
                                else
                                {
                                    CurrentRegister = SearchParameter("DO2 PARAM", CurrentDevice.MBSetupRegisters);
                                }
                            });

                            // execute now the query
                            if (CurrentRegister != null)
                            {
                                UpdateModbusRegister(CurrentRegister, Data);
                            }

                            // Cleared before the value step.
                            CurrentRegister = null;
                            
                            // Select High and low thrs/hys
                            Dispatcher.Invoke(delegate
                            {
                                // Low/high thr/hyst
                                try
                                {
                                    // Here blanks become '0', not null, so they count as digits:
                                    // 12.5 followed by one blank reads as 12.50.
                                    string s = txtDigitalOutputPulseCoefficient.Text.Replace('_', '0');
                                    double d;

                                    if ((rbDigitalOutputPulseProgramming.IsChecked == true))  //Program pulses
                                    {
                                        // Pulse mode builds the value from every digit in order
                                        // and skips the point and any other character, so 12.50
                                        // gives 1250.
                                        Value = 0;
                                        foreach (char c in s)
                                        {
                                            if (Char.IsDigit(c))
                                            {
                                                // c - '0' turns the digit character into its value;
                                                // since Value is long, the sum stays in 64-bit
                                                // arithmetic.
                                                Value = Value * 10 + c - '0';
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The point is swapped for the current culture's decimal
                                        // separator so that double.Parse, which uses the current
                                        // culture, reads it correctly where that separator is a
                                        // comma.
                                        s = s.Replace(".", System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                                        // Only a decimal point is allowed, so a sign or spaces
                                        // make parsing fail and the catch sends zero. The number
                                        // is then scaled by 1000, e.g. 12.50 becomes 12500.
                                        d = double.Parse(s, System.Globalization.NumberStyles.AllowDecimalPoint) * 1000;
                                        // When the unit label is visible, 'k' scales by another
                                        // thousand and 'M' by a million, so 12.50 with 'k' becomes
                                        // 12,500,000; any other label text leaves the value as it
                                        // is.
                                        if (lblDigitalOutputPulseCoefficientMultiplier.Visibility == Visibility.Visible)
                                        {
                                            switch (lblDigitalOutputPulseCoefficientMultiplier.Content.ToString())
                                            {
                                                case "k":
                                                    {
                                                        d = d * 1000;
                                                    }
                                                    break;

                                                case "M":
                                                    {
                                                        d = d * 1000 * 1000;
                                                    }
                                                    break;
                                            }
                                        }
                                        // The cast drops any fraction left after scaling.
                                        Value = (long)d;
                                    }
                                }
                                catch { Value = 0; }

                                // Value is split into eight bytes, most significant first, filling
                                // bytes 0 to 7; each byte cast keeps the low eight bits of its
                                // shift. Bytes 8 and 9 are never set on this branch and stay zero.
                                Data[0] = (byte)(Value >> (7 * 8));
                                Data[1] = (byte)(Value >> (6 * 8));
                                Data[2] = (byte)(Value >> (5 * 8));
                                Data[3] = (byte)(Value >> (4 * 8));
                                Data[4] = (byte)(Value >> (3 * 8));
                                Data[5] = (byte)(Value >> (2 * 8));
                                Data[6] = (byte)(Value >> (1 * 8));
                                Data[7] = (byte)(Value & 0x00FF);

                                // Same selection rule as the earlier steps: tag 1 selects output
                                // 1, anything else selects output 2.
                                if (int.Parse((cbDigitalOutput.SelectedItem as ComboBoxItem).Tag.ToString()) == 1)
                                {
                                    CurrentRegister = SearchParameter("DO1 VALUE", CurrentDevice.MBSetupRegisters);
                                }
                                else
                                {
                                    CurrentRegister = SearchParameter("DO2 VALUE", CurrentDevice.MBSetupRegisters);
                                }
                            });

                            // execute now the query for low high thrs/hyt
                            if (CurrentRegister != null)
                            {
                                // The value is written before the hysteresis step reuses bytes 0
                                // to 3.
                                UpdateModbusRegister(CurrentRegister, Data);
                            }

                            // Cleared so that in pulse mode, where the next step looks nothing up,
                            // no write follows.
                            CurrentRegister = null;
                            
                            // output hysteresis
                            Dispatcher.Invoke(delegate
                            {
                                // The hysteresis is written only in threshold mode; otherwise
                                // CurrentRegister stays null and the write below is skipped.
                                if (rbDigitalOutputThresholdProgramming.IsChecked == true)
                                {
                                    // Output Histeresys
                                    try
                                    {
                                        string s = txtDigitalOutputHysteresis.Text.Replace('_', '\0');
                                        // Text up to the percent sign is parsed. Text without '%'
                                        // makes IndexOf return -1, so Substring throws and the
                                        // catch sends zero.
                                        s = s.Substring(0, s.IndexOf('%'));
                                        Value = int.Parse(s);
                                    }
                                    catch { Value = 0; }

                                    Data[0] = 0;
                                    Data[1] = 0;
                                    Data[2] = 0;
                                    // Only the low byte is sent, so values above 255 wrap, e.g.
                                    // 300 is sent as 44. Bytes 4 to 7 are not rewritten and still
                                    // carry the value step's low bytes.
                                    Data[3] = (byte)(Value & 0x00FF);

                                    if (int.Parse((cbDigitalOutput.SelectedItem as ComboBoxItem).Tag.ToString()) == 1)
                                    {
                                        CurrentRegister = SearchParameter("DO1 HYST", CurrentDevice.MBSetupRegisters);
                                    }
                                    else
                                    {
                                        CurrentRegister = SearchParameter("DO2 HYST", CurrentDevice.MBSetupRegisters);
                                    }
                                }

                            });

                            // execute now the query for hyst
                            if (CurrentRegister != null)
                            {
                                // Last write of this branch.
                                UpdateModbusRegister(CurrentRegister, Data);
                            }
                                          
                        }
                        break;

                }

                // Runs after whichever branch was taken and restores the overlay and both panels.
                // Invoke blocks until that is done, so WriteParameters is cleared only after the
                // UI is back.
                Dispatcher.Invoke(delegate { LoadingControl.Visibility = Visibility.Hidden; stackPanelControls.IsEnabled = true; ParentMainWindow.mainStackPanel.IsEnabled = true; });
                MainWindow.WriteParameters = false;
            });
            // Start returns at once, so the handler finishes while the writes continue on the
            // worker thread.
            UpdateDigitalOutputProgrammingForDevice.Start();
        }

    }

}
