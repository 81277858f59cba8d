/*
 * Carries out the device resets chosen on the reset tab, one register at a time, in a fixed order.
 * The order is energy counter (0x11), maximum/DMD recording (0x15), maximum values (0x0800),
 * minimum values (0x0900), average power factor (0x0802) and demand values (0x0905). A step runs
 * only when its checkbox is ticked and its code is nonzero; it fills register and the matching
 * Data byte, then sends with Value 0xFF00 through _ModbusThreadService.SetResetSetup. While a COM
 * port is active, each send is followed by a five-second blocking wait with the GUI disabled and
 * the alarm-event timer stopped, then a port check. A lost port shows a warning and returns,
 * skipping the remaining steps.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using WintoolNET209.Classes;

namespace WintoolNET209
{
    public partial class DeviceSetup : UserControl, IUserControlInvoke
    {
        /// <summary>
        /// Data is written at indices 0, 1, 4, 5 and 6, and two steps refresh it from the device by
        /// ref, so the array may be replaced partway through. Value is overwritten with 0xFF00
        /// before every send, so the incoming value is never sent. Casting IsChecked, a bool?, to
        /// bool throws for an indeterminate checkbox, so every step assumes a two-state box.
        /// </summary>
        public void WGCASetReset( ModbusRegister register, byte[] Data , int Value)
        {
            bool ActiveComPort = false;

            // 0x11 - reset of energy counter
            if ((bool)chbResetEnergyCounter.IsChecked)
            {
                register.address = 0x11;
                register.quantity = 1;

                try
                {
                    // The selected Tag is the reset code; a failed read writes 0, which skips the
                    // send.
                    Data[0] = (byte)((ComboBoxItem)cbEnergyCounterReset.SelectedItem).Tag;
                }
                catch
                {
                    Data[0] = 0;
                }

                // Zero is the None code, so a step goes to the device only with a real choice.
                if (Data[0] != 0)
                {
                    Value = 0xFF00;

                    _ModbusThreadService.SetResetSetup(register, Data, Value);

                    // The wait and port check happen only while CurrentDevice reports an active
                    // COM port; otherwise the method moves straight on to the next step.
                    ActiveComPort = CurrentDevice.activeComPort;

                    if (ActiveComPort)
                    {
                        Message = this.message("LoadingPleaseWait");
                        // Keeps the message text before its first "!". The text must contain "!",
                        // because IndexOf returning -1 makes Remove throw.
                        Message = Message.Remove(Message.IndexOf("!"));

                        _GUIInvoke(() =>
                        {
                            _gui.ProgressVisibility(Visibility.Visible);
                            _gui.ProgressMessage(Message);
                            _gui.GUIDisable();
                        });//_GUIInvoke

                        // The alarm-event timer is stopped for the wait and restarted before the
                        // port is checked again.
                        _gui.StopTimerAlarmEventsCheck();

                        // Blocks the calling thread for 5000 ms after the send; the progress
                        // display is shown and cleared through _GUIInvoke around this wait.
                        Thread.Sleep(5000);

                        _gui.StartTimerAlarmEventsCheck();

                        // ActiveComPort is passed by ref, and the value it comes back with decides
                        // whether the method continues.
                        DeviceService.ActiveComPort(CurrentDevice, ref ActiveComPort);

                        _GUIInvoke(() =>
                        {
                            _gui.ProgressVisibility(Visibility.Collapsed);
                            _gui.ProgressMessage("");
                            _gui.GUIEnable();
                        });//_GUIInvoke

                        if (ActiveComPort == false)
                        {
                            Message = this.message("ActiveComPortError");

                            _GUIInvoke(() =>
                                {
                                    WPFMessageBox.Show(
                                        Message,
                                        this.message("Warning"),
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Warning);
                                });//_GUIInvoke

                            // Returning here skips every later reset step, even those whose
                            // checkboxes are ticked.
                            return;
                        }
                    }
                }
            }

            // 0x15 - reset of recording of maximum and DMD values
            if ((bool)chbResetRecordingMaxDMDValues.IsChecked)
            {
                // Before this step Data is refreshed from the device by ref, so the byte written
                // in the previous step may be replaced along with the array.
                _ModbusThreadService.GetResetSetup(ref Data);

                register.address = 0x15;
                register.quantity = 1;

                try
                {
                    Data[1] = (byte)(UInt16)((ComboBoxItem)cbRecordingMaxDMDValuesReset.SelectedItem).Tag;
                }
                catch
                {
                    Data[1] = 0;
                }

                if (Data[1] != 0)
                {
                    // From here on the step repeats the send, wait and port check of the
                    // energy-counter step, with Data[1] as the code.
                    Value = 0xFF00;

                    _ModbusThreadService.SetResetSetup(register, Data, Value);

                    ActiveComPort = CurrentDevice.activeComPort;

                    if (ActiveComPort)
                    {
                        Message = this.message("LoadingPleaseWait");
                        Message = Message.Remove(Message.IndexOf("!"));

                        _GUIInvoke(() =>
                        {
                            _gui.ProgressVisibility(Visibility.Visible);
                            _gui.ProgressMessage(Message);
                            _gui.GUIDisable();
                        });//_GUIInvoke

                        _gui.StopTimerAlarmEventsCheck();

                        Thread.Sleep(5000);

                        _gui.StartTimerAlarmEventsCheck();

                        DeviceService.ActiveComPort(CurrentDevice, ref ActiveComPort);

                        _GUIInvoke(() =>
                        {
                            _gui.ProgressVisibility(Visibility.Collapsed);
                            _gui.ProgressMessage("");
                            _gui.GUIEnable();
                        });//_GUIInvoke

                        if (ActiveComPort == false)
                        {
                            Message = this.message("ActiveComPortError");

                            _GUIInvoke(() =>
                                {
                                    WPFMessageBox.Show(
                                        Message,
                                        this.message("Warning"),
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Warning);
                                });//_GUIInvoke

                            return;
                        }
                    }
                }
            }

            // 0x0800/0x0900 - reset of recording of maximum and DMD values

            // 0x0800
            if ((bool)chbResetMax.IsChecked)
            {
                // Maximum-value reset: Data[4] holds the selected Tag, such as 22 for All. This
                // step does not add the 0x04 power-factor bit.
                register.address = 0x0800;
                register.quantity = 1;

                try
                {
                    Data[4] = (byte)((ComboBoxItem)cbMaxReset.SelectedItem).Tag;
                }
                catch
                {
                    Data[4] = 0;
                }

                if (Data[4] != 0)
                {
                    Value = 0xFF00;

                    _ModbusThreadService.SetResetSetup(register, Data, Value);

                    ActiveComPort = CurrentDevice.activeComPort;

                    if (ActiveComPort)
                    {
                        Message = this.message("LoadingPleaseWait");
                        Message = Message.Remove(Message.IndexOf("!"));

                        _GUIInvoke(() =>
                        {
                            _gui.ProgressVisibility(Visibility.Visible);
                            _gui.ProgressMessage(Message);
                            _gui.GUIDisable();
                        });//_GUIInvoke

                        _gui.StopTimerAlarmEventsCheck();

                        Thread.Sleep(5000);

                        _gui.StartTimerAlarmEventsCheck();

                        DeviceService.ActiveComPort(CurrentDevice, ref ActiveComPort);

                        _GUIInvoke(() =>
                        {
                            _gui.ProgressVisibility(Visibility.Collapsed);
                            _gui.ProgressMessage("");
                            _gui.GUIEnable();
                        });//_GUIInvoke

                        if (ActiveComPort == false)
                        {
                            Message =  this.message("ActiveComPortError");

                            _GUIInvoke(() =>
                                {
                                    WPFMessageBox.Show(
                                        Message ,
                                        this.message("Warning"),
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Warning);
                                });//_GUIInvoke

                            return;
                        }
                    }
                }
            }

            // 0x0900
            if ((bool)chbResetMin.IsChecked)
            {
                // Minimum-value reset: Data[5] holds the selected Tag 1–4, with 4 as All.
                register.address = 0x0900;
                register.quantity = 1;

                    try
                    {
                    Data[5] = (byte)((ComboBoxItem)cbMinReset.SelectedItem).Tag;
                    }
                    catch
                    {
                    Data[5] = 0;
                }

                if (Data[5] != 0)
                {
                    Value = 0xFF00;

                    _ModbusThreadService.SetResetSetup(register, Data, Value);

                    ActiveComPort = CurrentDevice.activeComPort;

                    if (ActiveComPort)
                    {
                        Message = this.message("LoadingPleaseWait");
                        Message = Message.Remove(Message.IndexOf("!"));

                        _GUIInvoke(() =>
                        {
                            _gui.ProgressVisibility(Visibility.Visible);
                            _gui.ProgressMessage(Message);
                            _gui.GUIDisable();
                        });//_GUIInvoke

                        _gui.StopTimerAlarmEventsCheck();

                        Thread.Sleep(5000);

                        _gui.StartTimerAlarmEventsCheck();

                        DeviceService.ActiveComPort(CurrentDevice, ref ActiveComPort);

                        _GUIInvoke(() =>
                        {
                            _gui.ProgressVisibility(Visibility.Collapsed);
                            _gui.ProgressMessage("");
                            _gui.GUIEnable();
                        });//_GUIInvoke

                        if (ActiveComPort == false)
                        {
                            Message =  this.message("ActiveComPortError");

                            _GUIInvoke(() =>
                                {
                            WPFMessageBox.Show(
                                        Message,
                                this.message("Warning"),
                                MessageBoxButton.OK,
                                MessageBoxImage.Warning);
                                });//_GUIInvoke

                        return;
                    }
                }
            }
        }

            // 0x0802
            if ((bool)chbResetAveragePowerFactorRegister.IsChecked)
            {
                register.address = 0x0802;
                // This step writes four registers and takes no combo choice. It refreshes Data
                // from the device and proceeds only when the device already reports bit 0x04 in
                // Data[4].
                register.quantity = 4;

                _ModbusThreadService.GetResetSetup(ref Data);

                if ((Data[4] & 0x04) == 0x04)
                {
                    // The byte is narrowed to exactly 0x04, dropping any maximum-reset bits read
                    // with it; 0x0D, for example, becomes 0x04.
                    Data[4] = 0x04;

                    Value = 0xFF00;

                    _ModbusThreadService.SetResetSetup(register, Data, Value);

                    ActiveComPort = CurrentDevice.activeComPort;

                    if (ActiveComPort)
                    {
                        Message = this.message("LoadingPleaseWait");
                        Message = Message.Remove(Message.IndexOf("!"));

                        _GUIInvoke(() =>
                        {
                            _gui.ProgressVisibility(Visibility.Visible);
                            _gui.ProgressMessage(Message);
                            _gui.GUIDisable();
                        });//_GUIInvoke

                        _gui.StopTimerAlarmEventsCheck();

                        Thread.Sleep(5000);

                        _gui.StartTimerAlarmEventsCheck();

                        DeviceService.ActiveComPort(CurrentDevice, ref ActiveComPort);

                        _GUIInvoke(() =>
                        {
                            _gui.ProgressVisibility(Visibility.Collapsed);
                            _gui.ProgressMessage("");
                            _gui.GUIEnable();
                        });//_GUIInvoke

                        if (ActiveComPort == false)
                        {
                            Message =  this.message("ActiveComPortError");

                            _GUIInvoke(() =>
                                {
                                WPFMessageBox.Show(
                                        Message,
                                    this.message("Warning"),
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Warning);
                                });//_GUIInvoke
                                    
                            return;
                        }
                    }
                }
            }

            // 0x0905
            if ((bool)chbResetDMD.IsChecked)
            {
                register.address = 0x0905;
                // Demand reset writes eight registers using Data[6], the selected demand Tag from
                // 1 to 10.
                register.quantity = 8;

                try
                {
                    Data[6] = (byte)((ComboBoxItem)cbDMDReset.SelectedItem).Tag;
                }
                catch
                {
                    Data[6] = 0;
                }

                if (Data[6] != 0)
                {
                    Value = 0xFF00;

                    _ModbusThreadService.SetResetSetup(register, Data, Value);

                    ActiveComPort = CurrentDevice.activeComPort;

                    if (ActiveComPort)
                    {
                        Message = this.message("LoadingPleaseWait");
                        Message = Message.Remove(Message.IndexOf("!"));

                        _GUIInvoke(() =>
                        {
                            _gui.ProgressVisibility(Visibility.Visible);
                            _gui.ProgressMessage(Message);
                            _gui.GUIDisable();
                        });//_GUIInvoke

                        // As in the earlier steps, the alarm-event timer stays stopped for the
                        // whole five-second wait.
                        _gui.StopTimerAlarmEventsCheck();

                        Thread.Sleep(5000);

                        _gui.StartTimerAlarmEventsCheck();

                        DeviceService.ActiveComPort(CurrentDevice, ref ActiveComPort);

                        _GUIInvoke(() =>
                        {
                            _gui.ProgressVisibility(Visibility.Collapsed);
                            _gui.ProgressMessage("");
                            _gui.GUIEnable();
                        });//_GUIInvoke

                        if (ActiveComPort == false)
                        {
                            Message =  this.message("ActiveComPortError");

                            _GUIInvoke(() =>
                                {
                            WPFMessageBox.Show(
                                        Message,
                                this.message("Warning"),
                                MessageBoxButton.OK,
                                MessageBoxImage.Warning);
                                });//_GUIInvoke
                                
                            return;
                        }
                }
            }
        }
        }
    }
}
