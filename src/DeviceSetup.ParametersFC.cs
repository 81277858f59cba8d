/*
 * Writes the settings edited on a device setup page to the connected device as Modbus register
 * writes, choosing register names, value ranges and byte layouts by device type. ParametersFC
 * first locks the page through the dispatcher. Each setting block then reads its control on the UI
 * thread into the shared Value field, looks the register up with SearchParameter in
 * CurrentDevice.MBSetupRegisters, packs Value into the shared Data buffer and passes both to
 * UpdateModbusRegister. Value, Data and Register are fields that every block reuses, so each block
 * must finish its read, pack and write before the next one starts. After the baud rate and framing
 * writes, most blocks probe the device through IsDeviceConnected and DeviceConnectedSemaphore to
 * decide whether the PC's serial port should follow. After the type switch, the page is unlocked
 * and MainWindow.WriteParameters is cleared.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using WintoolNET209.Classes;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition;

namespace WintoolNET209
{
  public partial class DeviceSetup : UserControl, IUserControlInvoke
  {
    // State shared by ParametersFC and the Dispatcher calls it makes: the value read from a
    // control, the bytes of the register write (at most three words), the register found and
    // whether the PC port has already been switched.
    int Value;
    /// <summary>
    /// Six bytes fit the largest payload built here, the three-register date and time. Two-byte and
    /// four-byte writes reuse the front of the same array and never clear the bytes beyond their
    /// width, so those bytes keep whatever an earlier setting left in them.
    /// </summary>
    byte[] Data = new byte[6];
    /// <summary>
    /// Holds the result of the most recent SearchParameter lookup. A null result is how most blocks
    /// below skip a setting that the device's register table does not resolve, since most writes
    /// are guarded on it.
    /// </summary>
    ModbusRegister Register;
    /// <summary>
    /// Reset to false before each probe loop. Both branches of the loop break once it is true, so
    /// each loop sends at most two probes: one at the current PC settings and one after a single
    /// switch.
    /// </summary>
    bool ActiveComPort;

    /// <summary>
    /// Writes every setting the user changed to the connected device, choosing register names and
    /// encodings by CurrentDevice.Type. Controls are only touched through Dispatcher.Invoke, while
    /// the waits on the connection semaphore block the calling thread. Invoke is synchronous, so
    /// Value and Data are filled in before the code after each call reads them.
    /// </summary>
    public void ParametersFC()
    {
      // The loading overlay goes up and input is disabled before any write, so that the user
      // cannot change controls while they are being read.
      Dispatcher.Invoke(new Action(() =>
      {
        // Show the loading control, disable the other controls.
        LoadingControl.Visibility = System.Windows.Visibility.Visible;
        stackPanelControls.IsEnabled = false;

        // Disable user controls.
        this.ParentMainWindow.mainStackPanel.IsEnabled = false;
      }));

      // Each model uses its own register names and widths. An unknown type falls through to
      // default, where nothing is written.
      switch (CurrentDevice.Type) 
      {
        #region UPT210
        // On the UPT210 every register is one 16-bit word, so each payload is the two bytes
        // Data[0..1]. The address and ratio steps run only when their controls were flagged as
        // changed, while the baud, parity and data-bits steps run on every call.
        case "UPT210": 
          {
            #region ModbusAddress

            // The string is the key under which ControlChangedState recorded the edit to the
            // address box. It has to match that key for this step to run at all.
            if (ControlChangedState.GetChangedState("txtBoxChangeModbusAddress"))
            {
              // The text box belongs to the UI thread, so the parse runs inside the dispatcher
              // call. Because the lambda catches its own exceptions, Invoke returns normally and
              // Value is ready to be read on the next line.
              Dispatcher.Invoke(new Action(() =>
              {
                    try
                    {
                        // Invalid or empty text falls back to address 1.
                        Value = int.Parse(txtBoxChangeModbusAddress.Text);
                    }
                    catch
                    {
                        Value = 1;
                    }
              }
              ));

              // The register is looked up on every call rather than cached. If the device table
              // yields null for "LOGICAL NUMBER", the write below is skipped while the range check
              // still runs.
              Register = SearchParameter("LOGICAL NUMBER", CurrentDevice.MBSetupRegisters);
              // Two bytes, most significant first, make one 16-bit register. For example, 247 goes
              // out as 00 F7.
              Data[0] = (byte)(Value >> 8 & 0xFF);
              // For any address in the accepted range 1..247, Data[0] is always 0 and Data[1]
              // carries the address. For example, 17 packs as 00 11.
              Data[1] = (byte)(Value & 0xFF);

              // Only addresses 1..247 are written. The fallback of 1 from the catch is written
              // like any other value.
              if (Value > 0 && Value <= 247)
              {
                // Both the range check and the null check must pass before anything is sent. An
                // out-of-range address is dropped without telling the user on this model.
                if (Register != null)
                { 
                  // Unlike the UPM209 path, this case leaves CurrentDevice.ModbusAddress unchanged
                  // after writing a new address.
                  UpdateModbusRegister(Register, Data);
                }
              }
            }

            #endregion

            #region Baudrate

            // The baud step has no changed-flag test. It runs on every call for this model, even
            // when the user did not touch the baud combo.
            Dispatcher.Invoke(new Action(() =>
            {
            try
            {
                // The Tag on each baud item holds the device's rate code. If there is no
                // selection, the null reference throws and the code falls back to 0.
                Value = (int)((cbChangeBaudRate.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
            }
            catch
            {
                // A code of 0 fails the 1..247 test below, so a missing selection skips the device
                // write. The probe loop after it still runs.
                Value = 0;
            }
            }
            ));


            // This model's table names the port register with the "(COM1)" suffix. The UPT2010 and
            // UPM304 block looks up plain "BAUDRATE" instead.
            Register = SearchParameter("BAUDRATE(COM1)", CurrentDevice.MBSetupRegisters);
            // The device receives the Tag code, not a rate in bits per second. For example, a Tag
            // of 5 packs as 00 05.
            Data[0] = (byte)(Value >> 8 & 0xFF);
            Data[1] = (byte)(Value & 0xFF);

            // A code of 0 means no selection, so no write is made.
            if (Value > 0 && Value <= 247 && Register != null)
            {  
              // The write goes out at the PC port's current settings, before any switch. The probe
              // that follows therefore starts at the old rate.
              this.UpdateModbusRegister(Register, Data);
            }

            // After a baud change, the device may answer at either the old rate or the new one.
            // ActiveComPort records whether the PC port has already been switched.
            ActiveComPort = false;
            // Trace: if the first probe gets a reply, the loop ends and the PC stays untouched. If
            // there is no reply, ActiveComPort is set, the PC moves to the combo's rate and probes
            // again. A reply then saves the port settings, while a second silence ends the loop
            // with the PC left on the new rate and nothing saved.
            while (true)
            {
              // IsDeviceConnected sends a probe. WaitOne blocks until the connection check
              // releases the semaphore, and the Release right after puts the count back for the
              // next wait.
              this.IsDeviceConnected();
              DeviceConnectedSemaphore.WaitOne();
              DeviceConnectedSemaphore.Release();

              // If a reply arrives before the PC rate is switched, the device is still at the old
              // rate, so nothing more is changed.
              if (ParentMainWindow.ReceivedBytes > 0)
              {
                if (!ActiveComPort)
                  break;

                // If a reply arrives after the PC rate is switched, the device took the new rate.
                // The port settings are saved and the serial setup combo is updated to match.
                ParentMainWindow.SetSerialCOMPortParameters(MainWindow.SerialComPort.PortName, Int32.Parse(MainWindow.SerialComPort.BaudRate.ToString()), Classes.Modem.UseModem, Modem.GSMModem, Modem.PhoneNumber, Modem.Initialization);
                // The setup window's baud combo is a UI element, so its text is set through the
                // dispatcher. It shows the rate the port ended on, as its decimal string.
                Dispatcher.Invoke(new Action(() =>{serialSetupWindow.comboBoxBaudrate.Text = MainWindow.SerialComPort.BaudRate.ToString();}));
                break;
              }
              else
              {
                // If there is no reply, the PC port is moved to the rate typed in the combo and
                // the probe is repeated once. With no reply at either rate the loop ends too.
                if (ActiveComPort) break;
                // The flag is set before the port switch, so on the next pass a reply is read as
                // an answer at the new rate and silence ends the loop.
                ActiveComPort = true;
                // The PC rate comes from the integer in the combo's displayed Text, while the
                // device write above used the selected item's Tag code. Each item's text and Tag
                // have to describe the same rate for the two sides to agree.
                Dispatcher.Invoke(new Action(() =>{MainWindow.SerialComPort.BaudRate = Int32.Parse(cbChangeBaudRate.Text);}));
              }
            }

            #endregion

            #region Parity
            // The parity code is fixed at 0 (NONE).
            Value = 0; // NONE parity.

            Register = SearchParameter("PARITY(COM1)", CurrentDevice.MBSetupRegisters);
            Data[0] = (byte)(Value >> 8 & 0xFF);
            Data[1] = (byte)(Value & 0xFF);

            if (Value > 0 && Value <= 247 && Register != null)
            {
              this.UpdateModbusRegister(Register, Data);
            }

            #endregion
            #region Databits

            // Only IsChecked == true selects ASCII. Since IsChecked is a nullable bool, both false
            // and an indeterminate null count as RTU.
            Dispatcher.Invoke(new Action(() =>
            {
              // The radio buttons map to codes: ASCII is 0 and RTU is 1. Only 0 and 1 pass the
              // check below.
              if (rbChangeASCII.IsChecked == true)
              {
                Value = 0;
              }
              else
              {
                Value = 1;
              }
            }));
            
            // The value written is the 0 or 1 framing code chosen just above, under this model's
            // "(COM1)" register name.
            Register = SearchParameter("DATA BITS(COM1)", CurrentDevice.MBSetupRegisters);
            Data[0] = (byte)(Value >> 8 & 0xFF);
            Data[1] = (byte)(Value & 0xFF);

            // Value can only be 0 or 1 at this point, so in practice only a null Register skips
            // this write.
            if (Value >= 0 && Value <= 1 && Register != null)
            {
              this.UpdateModbusRegister(Register, Data);
            }

            // This is the same two-step probe as for the baud rate, but it switches the PC between
            // the Modbus ASCII and RTU framings. A ModbusMode of 0 is handled like ASCII.
            if (CurrentDevice.ModbusMode == Device.ModbusModes.ASCII || CurrentDevice.ModbusMode == 0)
            {
              // When the connection's mode is neither ASCII nor 0, this whole probe is skipped and
              // the PC framing stays as it is.
              ActiveComPort = false;

              // This loop has the same two-probe limit as the baud loop: at most one switch to RTU
              // and one retry.
              while (true)
              {
                this.IsDeviceConnected();
                DeviceConnectedSemaphore.WaitOne();
                DeviceConnectedSemaphore.Release();

                // A reply before any switch means the current framing already matches, so nothing
                // changes.
                if (ParentMainWindow.ReceivedBytes > 0)
                {
                  if (!ActiveComPort)
                    break;

                  // A reply after switching means the device answered in RTU. The connection
                  // settings then take that mode.
                  Dispatcher.Invoke(new Action(DeviceModbusModeASCII));
                  break;
                }
                else
                {
                  if (ActiveComPort) break;
                  // The flag is set before the switch, so the retry's outcome is read as the
                  // device's answer in RTU.
                  ActiveComPort = true;
                  // If there is no reply, the PC tries RTU and probes again, once.
                  Dispatcher.Invoke(new Action(DeviceModbusModeRTU));
                }
              }
            }
            #endregion

            #region CTRatio

            // The CT ratio is sent only when its text box was edited. Unlike baud and framing, no
            // probing follows this write.
            if (ControlChangedState.GetChangedState("txtCTRatio"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  // Underscore placeholders from the masked box are replaced before parsing. If
                  // parsing throws, the ratio falls back to 1.
                  Value = Int32.Parse(txtCTRatio.Text.Replace('_', '\x0'));
              }
              catch
              {
                  // Falling back to 1 lets unreadable text pass the 1..9999 check, so a ratio of 1
                  // is written in that case.
                  Value = 1;
              }
              }
              ));

              // These models take CT and PT ratios from 1 to 9999, sent as one 16-bit register.
              // For example, 9999 goes out as 27 0F.
              if (Value >= 1 && Value <= 9999)
              {
                // The lookup happens only after the range check passes. An out-of-range ratio
                // leaves Register holding the previous step's register, and nothing is written.
                Register = SearchParameter("CT RATIO", CurrentDevice.MBSetupRegisters);
                Data[0] = (byte)(Value >> 8 & 0xFF);
                // For example, a ratio of 400 packs as 01 90.
                Data[1] = (byte)(Value & 0xFF);

                if (Register != null)
                { 
                  this.UpdateModbusRegister(Register, Data);
                }
              }
            }

            #endregion

            #region PTRatio

            // This step uses the same parse, fallback and range as the CT ratio, aimed at "PT
            // RATIO". On this model the PT ratio is a whole number, not the fixed-point form used
            // by the UPM215 and UPT2020.
            if (ControlChangedState.GetChangedState("txtPTRatio"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  // For example, "120" parses to 120 and is later packed as 00 78.
                  Value = Int32.Parse(txtPTRatio.Text.Replace('_', '\x0'));
              }
              catch
              {
                  Value = 1;
              }
              }
              ));

              if (Value >= 1 && Value <= 9999)
              {
                Register = SearchParameter("PT RATIO", CurrentDevice.MBSetupRegisters);
                Data[0] = (byte)(Value >> 8 & 0xFF);
                Data[1] = (byte)(Value & 0xFF);

                if (Register != null)
                { 
                  this.UpdateModbusRegister(Register, Data);
                }
              }
            } 
                         
            #endregion

            #region Wiring mode

            // Wiring mode is sent with no range check. Any Tag code, including the fallback 0, is
            // written if the register lookup succeeds.
            if (ControlChangedState.GetChangedState("cbWiringMode"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
                try
                {
                    // Enumerated settings take their device code from the item Tag. With no
                    // selection, the fallback is 0 and that value is still written.
                    Value = (int)((cbWiringMode.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
                }
                catch
                {
                    Value = 0;
                }
              }
                ));
               

              // For example, a Tag of 3 packs as 00 03.
              Register = SearchParameter("WIRING MODE", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }

            #endregion

            #region DemandIntegrationTime

            // Demand integration time follows the wiring-mode pattern: a Tag code, a fallback of
            // 0, and no range check.
            if (ControlChangedState.GetChangedState("cbDemandIntegrationTime"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
                  try
                  {
                    // The Tag is unboxed straight to int. An item whose Tag holds a string or
                    // another numeric type throws InvalidCastException, which lands in the catch
                    // and gives 0.
                    Value = (int)((cbDemandIntegrationTime.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
                  }
                  catch
                  {
                    Value = 0;
                   }
              }
              ));
           

              Register = SearchParameter("DMD INTEGRATION TIME", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                  this.UpdateModbusRegister(Register, Data);
              }
            }

            #endregion

            break;
          }
        #endregion
        #region UPT2010 UPM304
        // These two models share register names without the "(COM1)" suffix. Otherwise they follow
        // the same steps as the UPT210.
        case "UPT2010":
        // Both labels share one block. Any difference between the two models would need a test on
        // CurrentDevice.Type inside it, as the UPM215 and UPT2020 block does for the backlight.
        case "UPM304":
          {
            #region ModbusAddress

            // Address handling matches the UPT210: the text is parsed as decimal with a fallback
            // of 1, and the address is written only for 1..247.
            if (ControlChangedState.GetChangedState("txtBoxChangeModbusAddress"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
                  try
                    {
                       // int.Parse reads this box as decimal here. The UPM209 block reads the same
                       // box as hexadecimal, so "10" means 10 on these models and 16 there.
                       Value = int.Parse(txtBoxChangeModbusAddress.Text);
                    }
                    catch
                    {
                       Value = 1;
                    }
              }
              ));

              Register = SearchParameter("LOGICAL NUMBER", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Value > 0 && Value <= 247)
              {
                if (Register != null)
                { 
                  this.UpdateModbusRegister(Register, Data);
                }
              }
            }

            #endregion
            #region Baudrate

            // This step runs unconditionally, as in the UPT210 block. The selected item's Tag is
            // the rate code sent to the device.
            Dispatcher.Invoke(new Action(() =>
               {
               try
               {
                  Value = (int)((cbChangeBaudRate.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
               }
               catch
               {
                  // A code of 0 skips the device write below but not the probe loop.
                  Value = 0;
               }
               }
                ));
            
            // On these models the baud register is named "BAUDRATE", not "BAUDRATE(COM1)".
            Register = SearchParameter("BAUDRATE", CurrentDevice.MBSetupRegisters);
            // For example, a code of 3 packs as 00 03.
            Data[0] = (byte)(Value >> 8 & 0xFF);
            Data[1] = (byte)(Value & 0xFF);

            // Codes above 247 are dropped by this check as well as 0.
            if (Value > 0 && Value <= 247 && Register != null)
            {  
              this.UpdateModbusRegister(Register, Data);
            }

            // The flag is shared with the framing probe later in this case, so it is reset before
            // each loop.
            ActiveComPort = false;
            // This is the same two-probe sequence as the UPT210 baud loop, with the plain register
            // names of these models.
            while (true)
            {
              this.IsDeviceConnected();
              DeviceConnectedSemaphore.WaitOne();
              DeviceConnectedSemaphore.Release();

              if (ParentMainWindow.ReceivedBytes > 0)
              {
                if (!ActiveComPort)
                  break;

                // This is reached only when the retry at the new rate got a reply. The port's
                // switched BaudRate is stored, and the modem fields are passed through as they
                // are.
                ParentMainWindow.SetSerialCOMPortParameters(MainWindow.SerialComPort.PortName, Int32.Parse(MainWindow.SerialComPort.BaudRate.ToString()), Classes.Modem.UseModem, Modem.GSMModem, Modem.PhoneNumber, Modem.Initialization);
                // The serial setup window's combo is updated on the UI thread so that it shows the
                // rate just stored.
                Dispatcher.Invoke(new Action(() =>
                { 
                  serialSetupWindow.comboBoxBaudrate.Text = MainWindow.SerialComPort.BaudRate.ToString();
                  }));
                break;
              }
              else
              {
                // A second silent probe ends the loop with the PC already on the new rate and
                // nothing saved.
                if (ActiveComPort) break;
                ActiveComPort = true;
                // The PC rate is the integer shown in the combo's Text, for example "9600".
                Dispatcher.Invoke(new Action(() => {MainWindow.SerialComPort.BaudRate = Int32.Parse(cbChangeBaudRate.Text);}));
              }
            }

            #endregion
            #region Parity
            Value = 0; // NONE parity.

            Register = SearchParameter("PARITY", CurrentDevice.MBSetupRegisters);
            Data[0] = (byte)(Value >> 8 & 0xFF);
            Data[1] = (byte)(Value & 0xFF);

            if (Value > 0 && Value <= 247 && Register != null)
            {
              this.UpdateModbusRegister(Register, Data);
            }

            #endregion
            #region Databits

            // The same radio-button mapping applies: a checked ASCII button gives 0 and anything
            // else gives 1.
            Dispatcher.Invoke(new Action(() =>
            {
              if (rbChangeASCII.IsChecked == true)
              {
                Value = 0;
              }
              else
              {
                Value = 1;
              }
            }));

            // These models use the plain "DATA BITS" name, matching their plain "BAUDRATE" lookup.
            Register = SearchParameter("DATA BITS", CurrentDevice.MBSetupRegisters);
            Data[0] = (byte)(Value >> 8 & 0xFF);
            Data[1] = (byte)(Value & 0xFF);

            if (Value >= 0 && Value <= 1 && Register != null)
            {
              this.UpdateModbusRegister(Register, Data);
            }

            // The framing probe is skipped when the current mode is neither ASCII nor 0.
            if (CurrentDevice.ModbusMode == Device.ModbusModes.ASCII || CurrentDevice.ModbusMode == 0)
            {
              ActiveComPort = false;

              while (true)
              {
                this.IsDeviceConnected();
                DeviceConnectedSemaphore.WaitOne();
                DeviceConnectedSemaphore.Release();

                if (ParentMainWindow.ReceivedBytes > 0)
                {
                  if (!ActiveComPort)
                    break;

                  // DeviceModbusModeASCII runs on the UI thread and finishes before this thread
                  // moves on to the CT ratio step.
                  Dispatcher.Invoke(new Action(DeviceModbusModeASCII));
                  break;
                }
                else
                {
                  if (ActiveComPort) break;
                  ActiveComPort = true;
                  // The PC is switched to RTU on the UI thread before the retry probe is sent.
                  Dispatcher.Invoke(new Action(DeviceModbusModeRTU));
                }
              }
            }
            #endregion
            #region CTRatio

            // On these models the CT ratio is a whole number from 1 to 9999, held in one register.
            if (ControlChangedState.GetChangedState("txtCTRatio"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
                  try
                    {
                        // '\0' here and '\x0' in other blocks are the same character, U+0000.
                        Value = Int32.Parse(txtCTRatio.Text.Replace('_', '\0'));
                    }
                    catch
                    {
                        Value = 1;
                    }
              }
              ));

              // For example, 9999 passes, while 10000 is skipped without any message to the user.
              if (Value >= 1 && Value <= 9999)
              {
                Register = SearchParameter("CT RATIO", CurrentDevice.MBSetupRegisters);
                Data[0] = (byte)(Value >> 8 & 0xFF);
                Data[1] = (byte)(Value & 0xFF);

                if (Register != null)
                { 
                  this.UpdateModbusRegister(Register, Data);
                }
              }
            }

            #endregion
            #region PTRatio

            // The PT ratio is a whole number on these models too. The fixed-point form appears
            // only in the UPM215/UPT2020, UPM315/UPM3080 and UPM310/UPM3060 blocks.
            if (ControlChangedState.GetChangedState("txtPTRatio"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  Value = Int32.Parse(txtPTRatio.Text.Replace('_', '\x0'));
              }
              catch
              {
                  Value = 1;
              }
              }
              ));

              if (Value >= 1 && Value <= 9999)
              {
                Register = SearchParameter("PT RATIO", CurrentDevice.MBSetupRegisters);
                Data[0] = (byte)(Value >> 8 & 0xFF);
                Data[1] = (byte)(Value & 0xFF);

                if (Register != null)
                { 
                  this.UpdateModbusRegister(Register, Data);
                }
              }
            } 
                         
            #endregion
            #region Wiring mode

            // The wiring mode code comes from the Tag and is written without a range check.
            if (ControlChangedState.GetChangedState("cbWiringMode"))
            {

              Dispatcher.Invoke(new Action(() =>
              {
                try
                  {
                      Value = (int)((cbWiringMode.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
                  }
                  catch
                  {
                     Value = 0;
                    }
              }
                        ));                

              // For example, a Tag of 1 packs as 00 01.
              Register = SearchParameter("WIRING MODE", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }

            #endregion
            #region DemandIntegrationTime

            // Demand integration time uses the same Tag-and-fallback pattern, so 0 is still
            // written when nothing is selected.
            if (ControlChangedState.GetChangedState("cbDemandIntegrationTime"))
            {

              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  Value = (int)((cbDemandIntegrationTime.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
              }
              catch
              {
                  Value = 0;
              }
              }
                        ));

              Register = SearchParameter("DMD INTEGRATION TIME", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }

            #endregion

            break;
          }        
        #endregion
        #region UPM215 UPT2020
        // The UPM215 and UPT2020 share this block. The PT ratio, clock, weekday and language use
        // the wider or multi-register forms below.
        case "UPM215":
        // Both labels run the same steps except the backlight, which is gated by a type test
        // further down.
        case "UPT2020":
          {
            #region ModbusAddress

            // Address handling matches the other 16-bit models: decimal text, a fallback of 1, and
            // a write only for 1..247.
            if (ControlChangedState.GetChangedState("txtBoxChangeModbusAddress"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
                  try
                    {
                       Value = int.Parse(txtBoxChangeModbusAddress.Text);
                    }
                    catch
                    {
                       Value = 1;
                    }
              }
              ));

              Register = SearchParameter("LOGICAL NUMBER", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Value > 0 && Value <= 247)
              {
                if (Register != null)
                { 
                  this.UpdateModbusRegister(Register, Data);
                }
              }
            }

            #endregion
            #region Baudrate

            // On these models the baud step also runs on every call, changed or not.
            Dispatcher.Invoke(new Action(() =>
            {
            try
            {
                Value = (int)((cbChangeBaudRate.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
            }
            catch
            {
                Value = 0;
            }
            }
              ));

            // These models use the "(COM1)" register name, like the UPT210.
            Register = SearchParameter("BAUDRATE(COM1)", CurrentDevice.MBSetupRegisters);
            Data[0] = (byte)(Value >> 8 & 0xFF);
            Data[1] = (byte)(Value & 0xFF);

            if (Value > 0 && Value <= 247 && Register != null)
            {  
              this.UpdateModbusRegister(Register, Data);
            }

            // This is the same two-probe sequence as the other baud loops. ActiveComPort starts
            // false, so the first reply, if any, leaves the PC untouched.
            ActiveComPort = false;
            while (true)
            {
              this.IsDeviceConnected();
              DeviceConnectedSemaphore.WaitOne();
              DeviceConnectedSemaphore.Release();

              if (ParentMainWindow.ReceivedBytes > 0)
              {
                if (!ActiveComPort)
                  break;

                // The port settings are saved only after the retry at the new rate got a reply.
                ParentMainWindow.SetSerialCOMPortParameters(MainWindow.SerialComPort.PortName, Int32.Parse(MainWindow.SerialComPort.BaudRate.ToString()), Classes.Modem.UseModem, Modem.GSMModem, Modem.PhoneNumber, Modem.Initialization);
                Dispatcher.Invoke(new Action(() =>
                { 
                  serialSetupWindow.comboBoxBaudrate.Text = MainWindow.SerialComPort.BaudRate.ToString();
                  }));
                break;
              }
              else
              {
                if (ActiveComPort) break;
                ActiveComPort = true;
                Dispatcher.Invoke(new Action(() => {MainWindow.SerialComPort.BaudRate = Int32.Parse(cbChangeBaudRate.Text);}));
              }
            }

            #endregion
            #region Parity
            Value = 0; // NONE parity.

            Dispatcher.Invoke(new Action(() =>
            {
            }
              ));
            
            Data[0] = (byte)(Value >> 8 & 0xFF);
            Data[1] = (byte)(Value & 0xFF);

            if (Value > 0 && Value <= 247 && Register != null)
            {
              this.UpdateModbusRegister(Register, Data);
            }

            #endregion
            #region Databits

            Dispatcher.Invoke(new Action(() =>
            {
              if (rbChangeASCII.IsChecked == true)
              {
                Value = 0;
              }
              else
              {
                Value = 1;
              }
            }));
            
            // Register is replaced here by the "DATA BITS(COM1)" lookup before the framing code is
            // written.
            Register = SearchParameter("DATA BITS(COM1)", CurrentDevice.MBSetupRegisters);
            Data[0] = (byte)(Value >> 8 & 0xFF);
            Data[1] = (byte)(Value & 0xFF);

            if (Value >= 0 && Value <= 1 && Register != null)
            {
              this.UpdateModbusRegister(Register, Data);
            }

            if (CurrentDevice.ModbusMode == Device.ModbusModes.ASCII || CurrentDevice.ModbusMode == 0)
            {
              ActiveComPort = false;

              while (true)
              {
                this.IsDeviceConnected();
                DeviceConnectedSemaphore.WaitOne();
                DeviceConnectedSemaphore.Release();

                if (ParentMainWindow.ReceivedBytes > 0)
                {
                  if (!ActiveComPort)
                    break;

                  Dispatcher.Invoke(new Action(DeviceModbusModeASCII));
                  break;
                }
                else
                {
                  if (ActiveComPort) break;
                  ActiveComPort = true;
                  Dispatcher.Invoke(new Action(DeviceModbusModeRTU));
                }
              }
            }
            #endregion
            #region CTRatio

            // The CT ratio stays a whole number on these models. Only the PT ratio takes the
            // fixed-point form.
            if (ControlChangedState.GetChangedState("txtCTRatio"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  Value = int.Parse(txtCTRatio.Text.Replace('_', '\0'));
              }
              catch
              {
                  Value = 1;
              }
              }
              ));

              if (Value >= 1 && Value <= 9999)
              {
                Register = SearchParameter("CT RATIO", CurrentDevice.MBSetupRegisters);
                Data[0] = (byte)(Value >> 8 & 0xFF);
                Data[1] = (byte)(Value & 0xFF);

                if (Register != null)
                {
                  this.UpdateModbusRegister(Register, Data);
                }
              }
            }

            #endregion
            #region PTRatio

            // The PT ratio changes format here: it is a decimal number with up to three fractional
            // digits, packed into 32 bits.
            if (ControlChangedState.GetChangedState("txtPTRatio"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  // The PT ratio for these models is a fixed-point value: the digits before the
                  // dot go in the upper 16 bits and the digits after the dot go in the lower 16
                  // bits. For example, "12.5" gives 12 << 16 = 786432, plus 500, which is 786932. If
                  // there is no dot, IndexOf returns -1, Substring throws, and the integer part
                  // falls back to 0.
                  Value = int.Parse(txtPTRatio.Text.Replace('_', '\0').Substring(0, txtPTRatio.Text.IndexOf('.'))) << 16;
              }
              catch
              {
                  // With 0 in the high word, the fractional try below still runs. For example,
                  // "120" with no dot gives 0 + 120 = 120, which is below 65536, so nothing is
                  // written.
                  Value = 0;
              }
              // The fraction replaces underscores with '0' rather than '\0', so unfilled mask
              // places count as zeros. For example, "12.5__" reads its fraction as "500".
              try
              {
                  // The fractional digits are read as thousandths, the mask's three places, so
                  // "12.5" adds 500 and "12.05" adds 50. If this parse fails, the integer part
                  // set above is kept and nothing is added.
                  Value += int.Parse(txtPTRatio.Text.Replace('_', '0').Substring(txtPTRatio.Text.IndexOf('.') + 1).PadRight(3, '0'));
              }
              catch
              {
              }
              }
              ));

              // The ratio must lie between 1.000 and 9999.000; the bounds are packed the same way.
              if (Value >= 1 << 16 && Value <= 9999 << 16)
              {
                // The upper bound 9999 << 16 = 655294464 fits in an int, so the comparison above
                // is exact. The top accepted value is 9999.000, and 9999.001 = 655294465 is
                // rejected.
                Register = SearchParameter("PT RATIO", CurrentDevice.MBSetupRegisters);
                // The value is written as four bytes, most significant first, so it spans two
                // 16-bit registers. For example, 786932 = 0x000C01F4 goes out as 00 0C 01 F4.
                Data[0] = (byte)(Value >> 24 & 0xFF);
                // Integer parts above 255 spill into Data[0]. For example, 300.0 = 0x012C0000
                // packs as 01 2C 00 00.
                Data[1] = (byte)(Value >> 16 & 0xFF);
                Data[2] = (byte)(Value >> 8 & 0xFF);
                Data[3] = (byte)(Value & 0xFF);

                if (Register != null)
                {
                  this.UpdateModbusRegister(Register, Data);
                }
              }
            }

            #endregion
            #region Wiring mode

            // Wiring mode remains a single 16-bit Tag code on these models.
            if (ControlChangedState.GetChangedState("cbWiringMode"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
                try
                  {
                      Value = (int)((cbWiringMode.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
                  }
                  catch
                  {
                     Value = 0;
                    }
              }
              ));

              Register = SearchParameter("WIRING MODE", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }

            #endregion
            #region DemandIntegrationTime

            if (ControlChangedState.GetChangedState("cbDemandIntegrationTime"))
            {

              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  Value = (int)((cbDemandIntegrationTime.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
              }
              catch
              {
                  Value = 0;
              }
              }
              ));

              Register = SearchParameter("DMD INTEGRATION TIME", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }

            #endregion
            #region CurrentInput

            // Current input appears in this block but not in the UPT210 or UPT2010/UPM304 blocks.
            // It takes a Tag code, falls back to 0, and has no range check.
            if (ControlChangedState.GetChangedState("cbCurrentInput"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
                try
                  {
                      Value = (int)((cbCurrentInput.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
                  }
                  catch
                  {
                     Value = 0;
                    }
              }
              ));

              // For example, a Tag of 2 packs as 00 02.
              Register = SearchParameter("CURRENT INPUT", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }
            #endregion
            #region Date 

            // The date box is split on '/' into three numbers. The first field goes in the last
            // register and the third field goes in the first. Each register's high byte is 0.
            if (ControlChangedState.GetChangedState("txtGeneralDate"))
            {
                // The outer try wraps the dispatcher call, the lookup and the write. An exception
                // from any of them ends only the date step, and the method goes on to the time.
                try
                {
                  Dispatcher.Invoke(new Action(() =>
                        {
                            try
                            {
                                // The mask text is read on the UI thread. Its three fields must be
                                // separated by '/', or the first IndexOf returns -1 and Substring
                                // throws.
                                string value_temp = txtGeneralDate.Text;

                                value_temp = value_temp.Replace('_', '\x0');

                                // For example, "15/06/24" gives Data = 00 18 00 06 00 0F, which is
                                // three registers in the order third, second, first.
                                Value = int.Parse(value_temp.Substring(0, value_temp.IndexOf('/')));
                                // This drops the first field and its slash, so the next IndexOf
                                // finds the second separator.
                                value_temp = value_temp.Substring(value_temp.IndexOf('/') + 1);
                                Data[4] = (byte)(0x00);
                                // The cast to byte keeps only the low 8 bits. For example, 300
                                // would be sent as 44.
                                Data[5] = (byte)(Value);

                                // The second field is cut at the next '/' and stored in the middle
                                // register, Data[2..3].
                                Value = int.Parse(value_temp.Substring(0, value_temp.IndexOf('/')));
                                value_temp = value_temp.Substring(value_temp.IndexOf('/') + 1);
                                Data[2] = (byte)(0x00);
                                Data[3] = (byte)(Value);

                                // Whatever remains after the second slash is the third field. No
                                // further separator is searched for, so trailing text makes
                                // int.Parse throw.
                                Value = int.Parse(value_temp);
                                Data[0] = (byte)(0x00);
                                Data[1] = (byte)(Value);
                            }
                            catch
                            {
                                // If parsing fails part way, the fields already filled are kept
                                // and the rest of Data is left as it was. Those bytes are still
                                // written below.
                                Value = 0;
                            }
                        }
                    ));
                    

                    // The lookup runs after the dispatcher call whether or not parsing succeeded.
                    Register = SearchParameter("DATE", CurrentDevice.MBSetupRegisters);
                    if (Register != null)
                    { 
                      // All three registers go out in one call, the third field first and the
                      // first field last.
                      this.UpdateModbusRegister(Register, Data);
                    }
                }
                catch
                { 
                }
            }
            #endregion
            #region Time

            // The time box is split on ':' into hour, minute and second, each in its own register
            // with a high byte of 0.
            if (ControlChangedState.GetChangedState("txtGeneralTime"))
            {
                // As with the date, the outer catch makes a failure here skip only the time step.
                try
                {
                    Dispatcher.Invoke(new Action(() =>
                        {
                            try
                            {
                              string value_temp = txtGeneralTime.Text;

                              value_temp = value_temp.Replace('_', '\x0');

                              // For example, "13:45:30" gives Data = 00 0D 00 2D 00 1E.
                              Value = int.Parse(value_temp.Substring(0, value_temp.IndexOf(':')));
                              // This cuts away the hour and its colon, so the next IndexOf finds
                              // the minute's separator.
                              value_temp = value_temp.Substring(value_temp.IndexOf(':') + 1);
                              Data[0] = (byte)(0x00);
                              // The hour goes in the first register, unlike the date, where the
                              // first field goes in the last.
                              Data[1] = (byte)(Value);

                              Value = int.Parse(value_temp.Substring(0, value_temp.IndexOf(':')));
                              value_temp = value_temp.Substring(value_temp.IndexOf(':') + 1);
                              Data[2] = (byte)(0x00);
                              Data[3] = (byte)(Value);

                              // The seconds are the rest of the text after the second colon.
                              Value = int.Parse(value_temp);
                              Data[4] = (byte)(0x00);
                              Data[5] = (byte)(Value);
                            }
                            catch
                            {
                                Value = 0;
                            }
                        }
                    ));

                    Register = SearchParameter("TIME", CurrentDevice.MBSetupRegisters);
                    if (Register != null)
                    { 
                      this.UpdateModbusRegister(Register, Data);
                    }
                }
                catch
                { 

                }
            }
            #endregion
            #region WeekDay

            // Weekday takes a Tag code. With no selection, 0 is written.
            if (ControlChangedState.GetChangedState("cbGeneralDayOfWeek"))
            {

              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  Value = (int)((cbGeneralDayOfWeek.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
              }
              catch
              {
                  Value = 0;
              }
              }
              ));

              Register = SearchParameter("WEEKDAY", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }
            #endregion
            #region BackLightOnTime
            // The backlight setting exists only on the UPM215, not on the UPT2020 that shares this
            // case.
            if (CurrentDevice.Type == "UPM215")
            {
              // This test sits inside the type check, so on a UPT2020 a changed backlight box is
              // ignored.
              if (ControlChangedState.GetChangedState("txtBackLightOnTime"))
              {
                Dispatcher.Invoke(new Action(() =>
                {
                try
                {
                    Value = int.Parse(txtBackLightOnTime.Text.Replace('_', '\0'));
                }
                catch
                {
                    Value = 0;
                }
                }
                ));

                // Backlight time is accepted from 0 to 999. Here the fallback of 0 is itself in
                // range, so unreadable text writes 0.
                if (Value >= 0 && Value <= 999)
                {
                  Register = SearchParameter("BACKLIGHT ON TIME", CurrentDevice.MBSetupRegisters);
                  Data[0] = (byte)(Value >> 8 & 0xFF);
                  Data[1] = (byte)(Value & 0xFF);

                  if (Register != null)
                  {
                    this.UpdateModbusRegister(Register, Data);
                  }
                }
              }
            }
            #endregion

            #region Language
            // Language follows the Tag pattern, with 0 written when nothing is selected.
            if (ControlChangedState.GetChangedState("cbLanguage"))
            {

              Dispatcher.Invoke(new Action(() =>
              {
                try
                  {
                      Value = (int)((cbLanguage.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
                  }
                  catch
                  {
                      Value = 0;
                  }
              }
                ));

              Register = SearchParameter("LANGUAGE", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }
            #endregion
            break;
          }    
        #endregion
        #region UPM209
        // The UPM209 differs from the other blocks. It asks the user to confirm destructive
        // changes, writes the baud rate only when it changed, switches the PC port without
        // probing, and packs values as four bytes in Data[0..3]. It is also the only block that
        // clears the changed flags at the end.
        case "UPM209":
          {
            // These two flags decide which warning lines are shown before any UPM209 setting is
            // written.
            bool show_dmd_warning = false;
            bool show_energy_warning = false;
            // The message is built from localized resource strings and stays empty when neither
            // warning flag is set.
            string message = "";
            // Show a warning message if the settings related with demand and energy counters will be reset.
            if (ControlChangedState.GetChangedState("cbDemandCalculationMode") || ControlChangedState.GetChangedState("cbDemandIntegrationTime"))
            {
              show_dmd_warning = true;
            }

            // On the UPM209, changing wiring, any CT or PT field, or the FSA value clears the
            // energy counters and erases recordings. The user is asked to confirm before this
            // happens.
            if (ControlChangedState.GetChangedState("cbWiringMode") || ControlChangedState.GetChangedState("txtCTRatio") || ControlChangedState.GetChangedState("cbCTRatioSec") ||
                ControlChangedState.GetChangedState("txtPTRatio") || ControlChangedState.GetChangedState("txtPTRatioSec") || ControlChangedState.GetChangedState("cbFSAValue"))
            {
                show_energy_warning = true;
            }

            if (show_dmd_warning)
            {
              // FindResource throws when a key is not found, so the resources must define every
              // message key used here.
              message = FindResource("messageDMDValuesReset").ToString();
            }

            if (show_energy_warning)
            {
              // If only the energy warning applies, the message starts with a blank line. This is
              // because the demand text was never added.
              message += "\r\n" + FindResource("messageEnergyCountersReset").ToString();
              message += "\r\n" + FindResource("messageRecordingsErase").ToString();
            }

            // An empty message means nothing destructive changed, so no confirmation is asked.
            if (message != "")
            {
              // For example, with both warnings the text reads: the demand line, the energy line,
              // the erase line, a blank line, and then the question.
              message += "\r\n\r\n" + FindResource("messageAreYouSure").ToString();
              // Only an explicit No stops here. Yes goes on to the writes.
              if (MessageBox.Show(message, FindResource("messageWarning").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.No)
              {
                  // Answering No leaves the switch with nothing written. The loading overlay is
                  // still removed by the code after the switch, and the changed flags stay set.
                  break;
              }
            }


            // This runs only after the user has confirmed, or when no confirmation was needed.
            EnableSetupOperation();

            #region ModbusAddress

            if (ControlChangedState.GetChangedState("txtBoxChangeModbusAddress"))
            {
              // The UI-thread lambda clears this when the address is out of range. It is read here
              // after Invoke has returned.
              bool executeOperation = true;
              Dispatcher.Invoke(new Action(() =>
              {
                  try
                    {
                       // On the UPM209 the address box is read as hexadecimal. For example, "F7"
                       // gives 247 and "10" gives 16. Text that is not hex throws and falls back
                       // to address 1.
                       Value = Convert.ToInt16(txtBoxChangeModbusAddress.Text, 16);

                       // An address outside 1..247 is rejected here with a message box. This
                       // happens inside the dispatcher call because MessageBox must be shown from
                       // the UI thread.
                       if (Value < 1 || Value > 247)
                         {
                           MessageBox.Show(FindResource("messageWrongModbusAddress").ToString());
                           executeOperation = false;
                         }                       
                    }
                    catch
                    {
                       // Non-hex text gives 1, which passes the range check, so no message is
                       // shown and address 1 is written.
                       Value = 1;
                    }
              }
              ));
              // This break leaves the whole UPM209 case. None of the later settings are written,
              // and ResetAllValues at the end of the case is not reached, so every changed flag
              // stays set for the next attempt.
              if (!executeOperation)
                  break;

              Register = SearchParameter("LOGICAL NUMBER", CurrentDevice.MBSetupRegisters);
              // UPM209 registers are 32 bits wide. The upper word is always zero here and the
              // 16-bit value goes in Data[2..3]. For example, address 5 goes out as 00 00 00 05.
              Data[0] = 0x00;
              Data[1] = 0x00;
              Data[2] = (byte)(Value >> 8 & 0xFF);
              Data[3] = (byte)(Value & 0xFF);

              if (Value > 0 && Value <= 247)
              {
                if (Register != null)
                { 
                  UpdateModbusRegister(Register, Data);
                  // After the address register is written, the cached address is updated. Later
                  // requests in this run, and the connection settings, then target the new address.
                  CurrentDevice.ModbusAddress = (Byte)Value;
                  // ApplyModbusAddress4 runs on the UI thread through a new SetupSteps bound to
                  // this page, after the cached address has already been updated.
                  Dispatcher.Invoke(new Action(new SetupSteps { page = this }.ApplyModbusAddress4));
                }
              }
            }

            #endregion

            #region Baudrate
            
            // On the UPM209 the baud rate is written only when the user changed it. There is no
            // polling loop here: the PC port is switched straight after the write.
            if (ControlChangedState.GetChangedState("cbChangeBaudRate"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
                try
                  {
                      Value = (int)((cbChangeBaudRate.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
                  }
                  catch
                  {
                      // A code of 0 skips the device write below.
                      Value = 0;
                  }
              }
                ));

              // The UPM209 table uses the plain "BAUDRATE" name.
              Register = SearchParameter("BAUDRATE", CurrentDevice.MBSetupRegisters);
              Data[0] = 0x00;
              Data[1] = 0x00;
              // For example, a code of 6 goes out as 00 00 00 06.
              Data[2] = (byte)(Value >> 8 & 0xFF);
              Data[3] = (byte)(Value & 0xFF);

              // The combo Tag is a baud rate code, not the rate itself. Only codes 1..9 are sent.
              if (Value > 0 && Value <= 9 && Register != null)
              {  
                 this.UpdateModbusRegister(Register, Data);
              }

              Dispatcher.Invoke(new Action(() =>
              {
                  // The PC port takes the rate from the item's visible Content, for example
                  // "9600". The device takes the code from the Tag. The two must describe the same
                  // rate in each ComboBoxItem.
                  MainWindow.SerialComPort.BaudRate = Int32.Parse((cbChangeBaudRate.SelectedItem as System.Windows.Controls.ComboBoxItem).Content.ToString());
                  // Pushing the new rate into the main window's port settings keeps later
                  // connections at the rate the device now uses.
                  ParentMainWindow.SetSerialCOMPortParameters(MainWindow.SerialComPort.PortName, MainWindow.SerialComPort.BaudRate, Classes.Modem.UseModem, Modem.GSMModem, Modem.PhoneNumber, Modem.Initialization);
                  // This keeps the serial setup window's combo in step with the port's new rate.
                  serialSetupWindow.comboBoxBaudrate.Text = MainWindow.SerialComPort.BaudRate.ToString();
              }));
            }

            #endregion

            #region Databits

            // This step runs on every pass, changed or not, like the data-bits step in the other
            // blocks.
            Dispatcher.Invoke(new Action(() =>
            {
              if (rbChangeASCII.IsChecked == true)
              {
                Value = 0;
              }
              else
              {
                Value = 1;
              }
            }));
            
            // The UPM209 names its framing register "MODE".
            Register = SearchParameter("MODE", CurrentDevice.MBSetupRegisters);
            Data[0] = 0x00;
            Data[1] = 0x00;
            Data[2] = (byte)(Value >> 8 & 0xFF);
            Data[3] = (byte)(Value & 0xFF);

            if (Value >= 0 && Value <= 1 && Register != null)
            {
              this.UpdateModbusRegister(Register, Data);
            }

            // A ModbusMode of 0 is treated the same as ASCII; in both cases the PC side takes the
            // mode chosen on this page.
            if (CurrentDevice.ModbusMode == Device.ModbusModes.ASCII || CurrentDevice.ModbusMode == 0)
            {
              // There is no probe loop here. ApplyModbusMode4 runs on the UI thread right after
              // the write.
              Dispatcher.Invoke(new Action(new SetupSteps { page = this }.ApplyModbusMode4));
            }

            #endregion

            #region FSA Value

            // The FSA value goes to the CT register of the phase chosen in cbFSAIndex. A change
            // here is one of the triggers of the energy warning above.
            if (ControlChangedState.GetChangedState("cbFSAValue"))
            {
              // This is set inside the lambda and read afterwards to decide on the two-CT mirror.
              int ph_index = 0;
              Dispatcher.Invoke(new Action(() =>
              {
                  try
                  {
                      Value = (int)((cbFSAValue.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
                  }
                  catch
                  {
                      Value = 0;
                  }

                  // The phase index comes from cbFSAIndex. Any text other than "1", "2" or "3"
                  // clears Register, so nothing is written.
                  switch (cbFSAIndex.Text)
                  {
                      case "1":
                          ph_index = 1;
                          Register = SearchParameter("CT P1", CurrentDevice.MBSetupRegisters);
                          break;
                      case "2":
                          ph_index = 2;
                          Register = SearchParameter("CT P2", CurrentDevice.MBSetupRegisters);
                          break;
                      case "3":
                          ph_index = 3;
                          Register = SearchParameter("CT P3", CurrentDevice.MBSetupRegisters);
                          break;
                      default:
                          Register = null;
                          break;
                  }

              }
              ));

              // A Value of 0 means no valid selection (the catch fallback), so nothing is sent.
              if (Value != 0)
              {
                Data[0] = 0x00;
                Data[1] = 0x00;
                // For example, a Tag of 100 goes out as 00 00 00 64.
                Data[2] = (byte)(Value >> 8 & 0xFF);
                Data[3] = (byte)(Value & 0xFF);

                if (Register != null)
                {
                    this.UpdateModbusRegister(Register, Data);
                    // In 3-phase 3-wire two-CT wiring, phases 1 and 3 share the setting. Writing
                    // P1 also writes P3, and writing P3 also writes P1.
                    if (CurrentDevice.wiringMode == Device.WiringMode.Phase3_Wires3_CT2)
                    {
                        // Only phases 1 and 3 swap. For ph_index 2, Register stays as it is.
                        switch (ph_index)
                        {
                            case 1:
                                Register = SearchParameter("CT P3", CurrentDevice.MBSetupRegisters);
                                break;
                            case 3:
                                Register = SearchParameter("CT P1", CurrentDevice.MBSetupRegisters);
                                break;
                        }
                    }
                    // For phase 2, or for other wiring modes, Register is unchanged, so the same
                    // register is written a second time with the same data.
                    this.UpdateModbusRegister(Register, Data);                                  
                }
              }
            }

            #endregion

            #region CTRatio

            if (ControlChangedState.GetChangedState("txtCTRatio"))
            {
              // This local is separate from the FSA block's and is filled the same way.
              int ph_index = 0;
              Dispatcher.Invoke(new Action(() =>
              {
                  try
                  {
                      Value = Int32.Parse(txtCTRatio.Text.Replace('_', '\0'));
                  }
                  catch
                  {
                      // The fallback of 1 passes the 1..50000 check, so unreadable text writes a
                      // ratio of 1 to the selected phase's register.
                      Value = 1;
                  }

                  // This uses the same phase selector as the FSA block above, so the CT ratio goes
                  // to the phase chosen in cbFSAIndex.
                  switch (cbFSAIndex.Text)
                  {
                      case "1":
                          ph_index = 1;
                          Register = SearchParameter("CT P1", CurrentDevice.MBSetupRegisters);
                          break;
                      case "2":
                          ph_index = 2;
                          Register = SearchParameter("CT P2", CurrentDevice.MBSetupRegisters);
                          break;
                      case "3":
                          ph_index = 3;
                          Register = SearchParameter("CT P3", CurrentDevice.MBSetupRegisters);
                          break;
                      default:
                          Register = null;
                          break;
                  }

              }
              ));

              // The UPM209 accepts primary CT ratios from 1 to 50000. Only the low 16 bits are
              // placed in Data[2..3]. For example, 50000 = 0xC350 goes out as 00 00 C3 50.
              if (Value >= 1 && Value <= 50000)
              {
                Data[0] = 0x00;
                Data[1] = 0x00;
                Data[2] = (byte)(Value >> 8 & 0xFF);
                Data[3] = (byte)(Value & 0xFF);

                if (Register != null)
                {
                    this.UpdateModbusRegister(Register, Data);
                    // The same two-CT pairing as for FSA applies: the value written to P1 is
                    // mirrored to P3, and the value written to P3 is mirrored to P1.
                    if (CurrentDevice.wiringMode == Device.WiringMode.Phase3_Wires3_CT2)
                    {
                        switch (ph_index)
                        {
                            case 1:
                                Register = SearchParameter("CT P3", CurrentDevice.MBSetupRegisters);
                                break;
                            case 3:
                                Register = SearchParameter("CT P1", CurrentDevice.MBSetupRegisters);
                                break;
                        }
                    }
                    this.UpdateModbusRegister(Register, Data);                                  
                }
              }
            }

            #endregion

            #region CTRatioSec

            // The CT secondary register name is built from the phase selector. For example, "CT
            // S2" is used when cbFSAIndex shows 2.
            if (ControlChangedState.GetChangedState("cbCTRatioSec"))
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        Value = (int)((cbCTRatioSec.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
                    }
                    catch
                    {
                        // If no item is selected, the fallback is 5, which is one of the two
                        // accepted secondaries. That value is still sent.
                        Value = 5;
                    }

                    // No two-CT mirroring follows for the secondary, so only the selected phase is
                    // written.
                    Register = SearchParameter("CT S" + cbFSAIndex.Text, CurrentDevice.MBSetupRegisters);
                }
              ));

              // The CT secondary can only be 1 or 5. Any other Tag is dropped here.
              if (Value == 1 || Value == 5)
              {
                Data[0] = 0x00;
                Data[1] = 0x00;
                Data[2] = (byte)(Value >> 8 & 0xFF);
                // For example, a secondary of 5 goes out as 00 00 00 05.
                Data[3] = (byte)(Value & 0xFF);

                if (Register != null)
                { 
                  this.UpdateModbusRegister(Register, Data);
                }
              }
            }

            #endregion

            #region PTRatio

            // The PT primary is a whole number on the UPM209, not the fixed-point form of other
            // models.
            if (ControlChangedState.GetChangedState("txtPTRatio"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
                  try
                  {
                      Value = Int32.Parse(txtPTRatio.Text.Replace('_', '\0'));
                  }
                  catch
                  {
                      // The fallback of 0 fails the 1..999999 check, so unreadable text sends
                      // nothing.
                      Value = 0;
                  }
              }
              ));

              // The PT primary is a whole number up to 999999, so it needs all four bytes. For
              // example, 400000 = 0x00061A80 goes out as 00 06 1A 80.
              if (Value >= 1 && Value <= 999999)
              {
                Register = SearchParameter("PT P", CurrentDevice.MBSetupRegisters);
                Data[0] = (byte)(Value >> 24 & 0xFF);
                Data[1] = (byte)(Value >> 16 & 0xFF);
                Data[2] = (byte)(Value >> 8 & 0xFF);
                Data[3] = (byte)(Value & 0xFF);

                if (Register != null)
                { 
                  this.UpdateModbusRegister(Register, Data);
                }
              }
            }

            // The PT secondary box has its own changed flag and is written independently of the
            // primary.
            if (ControlChangedState.GetChangedState("txtPTRatioSec"))
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        Value = Int32.Parse(txtPTRatioSec.Text.Replace('_', '\0'));
                    }
                    catch
                    {
                        // The fallback of 0 is outside 1..150, so bad text skips the write.
                        Value = 0;
                    }
                }
              ));

                // The PT secondary is limited to 1..150. It is still packed as four bytes so that
                // it fills the 32-bit register.
                if (Value >= 1 && Value <= 150)
                {
                    Register = SearchParameter("PT S", CurrentDevice.MBSetupRegisters);
                    Data[0] = (byte)(Value >> 24 & 0xFF);
                    Data[1] = (byte)(Value >> 16 & 0xFF);
                    Data[2] = (byte)(Value >> 8 & 0xFF);
                    // For example, a secondary of 100 goes out as 00 00 00 64.
                    Data[3] = (byte)(Value & 0xFF);

                    if (Register != null)
                    {
                        this.UpdateModbusRegister(Register, Data);
                    }
                }
            }


            #endregion

            #region Wiring mode

            if (ControlChangedState.GetChangedState("cbWiringMode"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
                try
                  {
                      Value = (int)((cbWiringMode.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
                  }
                  catch
                  {
                     Value = 0;
                  }
              }
              ));

              Register = SearchParameter("WIRING MODE", CurrentDevice.MBSetupRegisters);
              Data[0] = 0x00;
              Data[1] = 0x00;
              Data[2] = (byte)(Value >> 8 & 0xFF);
              // For example, a Tag of 4 goes out as 00 00 00 04.
              Data[3] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }

              // Releasing this semaphore signals that the wiring mode was written.
              try
              {
                // If the semaphore is already at its maximum count, Release throws
                // SemaphoreFullException. That is ignored, so repeated wiring writes before anyone
                // waits do not fail.
                updateWiringModeSemaphore.Release();
              }
              catch (SemaphoreFullException)
              {
              }
            }

            #endregion

            #region DemandIntegrationTime

            // Demand integration time is one of the two settings that trigger the demand warning
            // above.
            if (ControlChangedState.GetChangedState("cbDemandIntegrationTime"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  Value = (int)((cbDemandIntegrationTime.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
              }
              catch
              {
                  Value = 0;
              }
              }
              ));

              Register = SearchParameter("DMD INTEGRATION TIME", CurrentDevice.MBSetupRegisters);
              Data[0] = 0x00;
              Data[1] = 0x00;
              Data[2] = (byte)(Value >> 8 & 0xFF);
              Data[3] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }

            #endregion

            #region DemandCalculationMode

            // Demand calculation mode is the other trigger of the demand warning.
            if (ControlChangedState.GetChangedState("cbDemandCalculationMode"))
            {

              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  Value = (int)((cbDemandCalculationMode.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
              }
              catch
              {
                  Value = 0;
              }
              }
              ));

              // The UPM209 names this register "DMD MODE". Other models use "DMD CALCULATION
              // MODE".
              Register = SearchParameter("DMD MODE", CurrentDevice.MBSetupRegisters);
              Data[0] = 0x00;
              Data[1] = 0x00;
              Data[2] = (byte)(Value >> 8 & 0xFF);
              Data[3] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }

            #endregion
            // Only the UPM209 case clears the changed flags after writing. The other cases leave
            // them set.
            ControlChangedState.ResetAllValues();
            break;          
          }    
        #endregion
        #region UPM307
        // The UPM307 uses the "(COM1)" register names like the UPT210, but it has no parity step.
        case "UPM307":
          {
            #region ModbusAddress

            // Address handling follows the other 16-bit blocks: decimal text, a fallback of 1, and
            // a write only for 1..247.
            if (ControlChangedState.GetChangedState("txtBoxChangeModbusAddress"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
                  try
                    {
                       Value = int.Parse(txtBoxChangeModbusAddress.Text);
                    }
                    catch
                    {
                       Value = 1;
                    }
              }
              ));

              Register = SearchParameter("LOGICAL NUMBER", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Value > 0 && Value <= 247)
              {
                if (Register != null)
                { 
                  this.UpdateModbusRegister(Register, Data);
                }
              }
            }

            #endregion
            #region Baudrate

            // On the UPM307 the baud step runs on every call, as on the UPT210.
            Dispatcher.Invoke(new Action(() =>
            {
            try
            {
                Value = (int)((cbChangeBaudRate.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
            }
            catch
            {
                Value = 0;
            }
            }));
            
            Register = SearchParameter("BAUDRATE(COM1)", CurrentDevice.MBSetupRegisters);
            Data[0] = (byte)(Value >> 8 & 0xFF);
            Data[1] = (byte)(Value & 0xFF);

            if (Value > 0 && Value <= 247 && Register != null)
            {  
              this.UpdateModbusRegister(Register, Data);
            }

            // The flag is reused by the framing probe below, so it is reset before each loop.
            ActiveComPort = false;
            while (true)
            {
              this.IsDeviceConnected();
              DeviceConnectedSemaphore.WaitOne();
              DeviceConnectedSemaphore.Release();

              if (ParentMainWindow.ReceivedBytes > 0)
              {
                if (!ActiveComPort)
                  break;

                // The port settings are saved only after the retry at the new rate got a reply.
                ParentMainWindow.SetSerialCOMPortParameters(MainWindow.SerialComPort.PortName, Int32.Parse(MainWindow.SerialComPort.BaudRate.ToString()), Classes.Modem.UseModem, Modem.GSMModem, Modem.PhoneNumber, Modem.Initialization);
                Dispatcher.Invoke(new Action(() =>
                { 
                  serialSetupWindow.comboBoxBaudrate.Text = MainWindow.SerialComPort.BaudRate.ToString();
                  }));
                break;
              }
              else
              {
                if (ActiveComPort) break;
                ActiveComPort = true;
                Dispatcher.Invoke(new Action(() => {MainWindow.SerialComPort.BaudRate = Int32.Parse(cbChangeBaudRate.Text);}));
               }
            }

            #endregion
            #region Databits

            // The radio buttons again give 0 for ASCII and 1 otherwise.
            Dispatcher.Invoke(new Action(() =>
            {
              if (rbChangeASCII.IsChecked == true)
              {
                Value = 0;
              }
              else
              {
                Value = 1;
              }
            }));
            
            Register = SearchParameter("DATA BITS(COM1)", CurrentDevice.MBSetupRegisters);
            Data[0] = (byte)(Value >> 8 & 0xFF);
            Data[1] = (byte)(Value & 0xFF);

            if (Value >= 0 && Value <= 1 && Register != null)
            {
              this.UpdateModbusRegister(Register, Data);
            }

            if (CurrentDevice.ModbusMode == Device.ModbusModes.ASCII || CurrentDevice.ModbusMode == 0)
            {
              ActiveComPort = false;

              while (true)
              {
                this.IsDeviceConnected();
                DeviceConnectedSemaphore.WaitOne();
                DeviceConnectedSemaphore.Release();

                if (ParentMainWindow.ReceivedBytes > 0)
                {
                  if (!ActiveComPort)
                    break;

                  Dispatcher.Invoke(new Action(DeviceModbusModeASCII));
                  break;
                }
                else
                {
                  if (ActiveComPort) break;
                  ActiveComPort = true;
                  Dispatcher.Invoke(new Action(DeviceModbusModeRTU));
                }
              }
            }
            #endregion
            #region CTRatio

            // The CT ratio is a whole number from 1 to 9999.
            if (ControlChangedState.GetChangedState("txtCTRatio"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  Value = Int32.Parse(txtCTRatio.Text.Replace('_', '\0'));
              }
              catch
              {
                  Value = 1;
              }
              }
              ));

              if (Value >= 1 && Value <= 9999)
              {
                Register = SearchParameter("CT RATIO", CurrentDevice.MBSetupRegisters);
                Data[0] = (byte)(Value >> 8 & 0xFF);
                Data[1] = (byte)(Value & 0xFF);

                if (Register != null)
                { 
                  this.UpdateModbusRegister(Register, Data);
                }
              }
            }

            #endregion
            #region PTRatio

            // The PT ratio is a whole number here as well, from 1 to 9999.
            if (ControlChangedState.GetChangedState("txtPTRatio"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  Value = Int32.Parse(txtPTRatio.Text.Replace('_', '\x0'));
              }
              catch
              {
                  Value = 1;
              }
              }
              ));

              if (Value >= 1 && Value <= 9999)
              {
                Register = SearchParameter("PT RATIO", CurrentDevice.MBSetupRegisters);
                Data[0] = (byte)(Value >> 8 & 0xFF);
                Data[1] = (byte)(Value & 0xFF);

                if (Register != null)
                { 
                  this.UpdateModbusRegister(Register, Data);
                }
              }
            } 
                         
            #endregion
            #region Wiring mode

            if (ControlChangedState.GetChangedState("cbWiringMode"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
                try
                  {
                      Value = (int)((cbWiringMode.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
                  }
                  catch
                  {
                     Value = 0;
                    }
              }
              ));
              

              Register = SearchParameter("WIRING MODE", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }

            #endregion
            #region DemandIntegrationTime

            if (ControlChangedState.GetChangedState("cbDemandIntegrationTime"))
            {

              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  Value = (int)((cbDemandIntegrationTime.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
              }
              catch
              {
                  Value = 0;
              }
              }
              ));

              Register = SearchParameter("DMD INTEGRATION TIME", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }

            #endregion
            #region BackLightOnTime
              // There is no type test here, so the UPM307 always takes the backlight setting when
              // its box changed.
              if (ControlChangedState.GetChangedState("txtBackLightOnTime"))
              {
                  Dispatcher.Invoke(new Action(() =>
                  {
                      try
                      {
                          Value = int.Parse(txtBackLightOnTime.Text.Replace('_', '\0'));
                      }
                      catch
                      {
                          Value = 0;
                      }
                  }
                  ));

                  // The range is 0..999 inclusive. For example, 600 packs as 02 58.
                  if (Value >= 0 && Value <= 999)
                  {
                      Register = SearchParameter("BACKLIGHT ON TIME", CurrentDevice.MBSetupRegisters);
                      Data[0] = (byte)(Value >> 8 & 0xFF);
                      Data[1] = (byte)(Value & 0xFF);

                      if (Register != null)
                      {
                          this.UpdateModbusRegister(Register, Data);
                      }
                  }
              }
            #endregion
            #region Language

            // The language code comes from the Tag, or 0 when nothing is selected.
            if (ControlChangedState.GetChangedState("cbLanguage"))
            {

              Dispatcher.Invoke(new Action(() =>
              {
                try
                  {
                      Value = (int)((cbLanguage.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
                  }
                  catch
                  {
                      Value = 0;
                  }
              }
                ));

              Register = SearchParameter("LANGUAGE", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }
            #endregion

            break;
          }        
        #endregion
        #region UPM315 UPM3080
        // The UPM315 and UPM3080 share this block. It adds demand calculation, synchronization,
        // and date and time formats.
        case "UPM315":
        // Both models run identical steps, since there is no type test inside this block.
        case "UPM3080":
          {
            #region ModbusAddress

            // The same address rules apply: decimal text, a fallback of 1, and a write only for
            // 1..247.
            if (ControlChangedState.GetChangedState("txtBoxChangeModbusAddress"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
                  try
                    {
                       Value = int.Parse(txtBoxChangeModbusAddress.Text);
                    }
                    catch
                    {
                       Value = 1;
                    }
              }
              ));

              Register = SearchParameter("LOGICAL NUMBER", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Value > 0 && Value <= 247)
              {
                if (Register != null)
                { 
                  this.UpdateModbusRegister(Register, Data);
                }
              }
            }

            #endregion
            #region Baudrate

            // Register is cleared here, so the baud, parity and data-bits writes below are
            // skipped. Only the PC-side probing runs.
            Register = null;
            Dispatcher.Invoke(new Action(() =>
            {
            try
            {
                Value = (int)((cbChangeBaudRate.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
            }
            catch
            {
                Value = 0;
            }
            }
              ));

            Data[0] = (byte)(Value >> 8 & 0xFF);
            Data[1] = (byte)(Value & 0xFF);

            if (Value > 0 && Value <= 247 && Register != null)
            {  
              this.UpdateModbusRegister(Register, Data);
            }

            ActiveComPort = false;
            while (true)
            {
              this.IsDeviceConnected();
              DeviceConnectedSemaphore.WaitOne();
              DeviceConnectedSemaphore.Release();

              if (ParentMainWindow.ReceivedBytes > 0)
              {
                if (!ActiveComPort)
                  break;

                ParentMainWindow.SetSerialCOMPortParameters(MainWindow.SerialComPort.PortName, Int32.Parse(MainWindow.SerialComPort.BaudRate.ToString()), Classes.Modem.UseModem, Modem.GSMModem, Modem.PhoneNumber, Modem.Initialization);
                Dispatcher.Invoke(new Action(() =>
                { 
                  serialSetupWindow.comboBoxBaudrate.Text = MainWindow.SerialComPort.BaudRate.ToString();
                  }));
                break;
              }
              else
              {
                if (ActiveComPort) break;
                ActiveComPort = true;
                Dispatcher.Invoke(new Action(() => {MainWindow.SerialComPort.BaudRate = Int32.Parse(cbChangeBaudRate.Text);}));
               }
            }

            #endregion
            #region Parity
            Value = 0; // NONE parity.

            Dispatcher.Invoke(new Action(() =>
            {
            }
              ));
            
            Data[0] = (byte)(Value >> 8 & 0xFF);
            Data[1] = (byte)(Value & 0xFF);

            if (Value > 0 && Value <= 247 && Register != null)
            {
              this.UpdateModbusRegister(Register, Data);
            }

            #endregion
            #region Databits

            Dispatcher.Invoke(new Action(() =>
            {
              if (rbChangeASCII.IsChecked == true)
              {
                Value = 0;
              }
              else
              {
                Value = 1;
              }
            }));
            
            Data[0] = (byte)(Value >> 8 & 0xFF);
            Data[1] = (byte)(Value & 0xFF);

            if (Value >= 0 && Value <= 1 && Register != null)
            {
              this.UpdateModbusRegister(Register, Data);
            }

            if (CurrentDevice.ModbusMode == Device.ModbusModes.ASCII || CurrentDevice.ModbusMode == 0)
            {
              ActiveComPort = false;

              while (true)
              {
                this.IsDeviceConnected();
                DeviceConnectedSemaphore.WaitOne();
                DeviceConnectedSemaphore.Release();

                if (ParentMainWindow.ReceivedBytes > 0)
                {
                  if (!ActiveComPort)
                    break;

                  Dispatcher.Invoke(new Action(DeviceModbusModeASCII));
                  break;
                }
                else
                {
                  if (ActiveComPort) break;
                  ActiveComPort = true;
                  Dispatcher.Invoke(new Action(DeviceModbusModeRTU));
                }
              }
            }
            #endregion
            #region CTRatio

            // The CT ratio is a whole number from 1 to 9999, as in the other blocks.
            if (ControlChangedState.GetChangedState("txtCTRatio"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  Value = int.Parse(txtCTRatio.Text.Replace('_', '\0'));
              }
              catch
              {
                  Value = 1;
              }
              }
              ));

              if (Value >= 1 && Value <= 9999)
              {
                Register = SearchParameter("CT RATIO", CurrentDevice.MBSetupRegisters);
                Data[0] = (byte)(Value >> 8 & 0xFF);
                Data[1] = (byte)(Value & 0xFF);

                if (Register != null)
                {
                  this.UpdateModbusRegister(Register, Data);
                }
              }
            }

            #endregion
            #region PTRatio

            // The PT ratio uses the fixed-point form, as in the UPM215/UPT2020 block.
            if (ControlChangedState.GetChangedState("txtPTRatio"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  // This uses the same fixed-point packing as the other PT ratio path: the integer
                  // part shifted left by 16, plus the fractional digits in thousandths. For
                  // example, "3.2" gives 196608 + 200 = 196808.
                  Value = int.Parse(txtPTRatio.Text.Replace('_', '\0').Substring(0, txtPTRatio.Text.IndexOf('.'))) << 16;
              }
              catch
              {
                  // A missing dot leaves 0 here. For example, "250" then adds 250 in the fraction
                  // step, and the total of 250 is rejected by the range check.
                  Value = 0;
              }
              try
              {
                  // PadRight turns one or two fraction digits into thousandths, so "3.2" reads
                  // "200" and "3.25" reads "250".
                  Value += int.Parse(txtPTRatio.Text.Replace('_', '0').Substring(txtPTRatio.Text.IndexOf('.') + 1).PadRight(3, '0'));
              }
              catch
              {
              }
              }
              ));

              // The ratio must lie between 1.000 and 9999.000; the bounds are packed the same way.
              if (Value >= 1 << 16 && Value <= 9999 << 16)
              {
                Register = SearchParameter("PT RATIO", CurrentDevice.MBSetupRegisters);
                Data[0] = (byte)(Value >> 24 & 0xFF);
                Data[1] = (byte)(Value >> 16 & 0xFF);
                Data[2] = (byte)(Value >> 8 & 0xFF);
                // For example, 196808 = 0x000300C8 goes out as 00 03 00 C8.
                Data[3] = (byte)(Value & 0xFF);

                if (Register != null)
                {
                  this.UpdateModbusRegister(Register, Data);
                }
              }
            }

            #endregion
            #region Wiring mode

            if (ControlChangedState.GetChangedState("cbWiringMode"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
                try
                  {
                      Value = (int)((cbWiringMode.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
                  }
                  catch
                  {
                     Value = 0;
                    }
              }
              ));

              Register = SearchParameter("WIRING MODE", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }

            #endregion
            #region DemandIntegrationTime

            if (ControlChangedState.GetChangedState("cbDemandIntegrationTime"))
            {

              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  Value = (int)((cbDemandIntegrationTime.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
              }
              catch
              {
                  Value = 0;
              }
              }
              ));

              Register = SearchParameter("DMD INTEGRATION TIME", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }

            #endregion
            #region DemandCalculationMode

            // Demand calculation mode appears in this block and in the UPM3100/UPM6100 block, both
            // using the long register name.
            if (ControlChangedState.GetChangedState("cbDemandCalculationMode"))
            {

              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  Value = (int)((cbDemandCalculationMode.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
              }
              catch
              {
                  Value = 0;
              }
              }
              ));

              // On these models the register is named "DMD CALCULATION MODE".
              Register = SearchParameter("DMD CALCULATION MODE", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }

            #endregion
            #region SynchronizationMode

            // Synchronization mode takes a Tag code, falls back to 0, and has no range check.
            if (ControlChangedState.GetChangedState("cbSynchronizationMode"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  Value = (int)((cbSynchronizationMode.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
              }
              catch
              {
                  Value = 0;
              }
              }
              ));

              Register = SearchParameter("SYNCHRONIZATION MODE", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }

            #endregion
            #region DateFormat

            // The date format code comes from the Tag, and 0 is written when nothing is selected.
            if (ControlChangedState.GetChangedState("cbDateFormat"))
            {

              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  Value = (int)((cbDateFormat.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
              }
              catch
              {
                  Value = 0;
              }
              }
              ));

              Register = SearchParameter("DATE FORMAT", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }

            #endregion
            #region TimeFormat

            // The time format code comes from the Tag and follows the same pattern.
            if (ControlChangedState.GetChangedState("cbTimeFormat"))
            {

              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  Value = (int)((cbTimeFormat.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
              }
              catch
              {
                  Value = 0;
              }
              }
              ));

              Register = SearchParameter("TIME FORMAT", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }

            #endregion
            #region CurrentInput

            if (ControlChangedState.GetChangedState("cbCurrentInput"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
                  try
                    {
                        Value = (int)((cbCurrentInput.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
                    }
                    catch
                    {
                       Value = 0;
                      }
              }
              ));
             

              Register = SearchParameter("CURRENT INPUT", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }
            #endregion
            #region Date 

            // This is the same date split as in the UPM215 block: the third field goes first, with
            // one byte of value per register.
            if (ControlChangedState.GetChangedState("txtGeneralDate"))
            {
                try
                {
                  Dispatcher.Invoke(new Action(() =>
                        {
                            try
                            {
                                string value_temp = txtGeneralDate.Text;

                                value_temp = value_temp.Replace('_', '\x0');

                                // For example, "01/12/30" gives Data[4..5] = 00 01, Data[2..3] =
                                // 00 0C and Data[0..1] = 00 1E.
                                Value = int.Parse(value_temp.Substring(0, value_temp.IndexOf('/')));
                                value_temp = value_temp.Substring(value_temp.IndexOf('/') + 1);
                                Data[4] = (byte)(0x00);
                                Data[5] = (byte)(Value);

                                Value = int.Parse(value_temp.Substring(0, value_temp.IndexOf('/')));
                                value_temp = value_temp.Substring(value_temp.IndexOf('/') + 1);
                                Data[2] = (byte)(0x00);
                                Data[3] = (byte)(Value);

                                Value = int.Parse(value_temp);
                                Data[0] = (byte)(0x00);
                                Data[1] = (byte)(Value);
                            }
                            catch
                            {
                                Value = 0;
                            }
                        }
                    ));
                    

                    Register = SearchParameter("DATE", CurrentDevice.MBSetupRegisters);
                    if (Register != null)
                    { 
                      this.UpdateModbusRegister(Register, Data);
                    }
                }
                catch
                { 
                }
            }
            #endregion
            #region Time

            // This is the same time split: hour, minute and second in order.
            if (ControlChangedState.GetChangedState("txtGeneralTime"))
            {
                try
                {
                    Dispatcher.Invoke(new Action(() =>
                        {
                            try
                            {
                              string value_temp = txtGeneralTime.Text;

                              value_temp = value_temp.Replace('_', '\x0');

                              // For example, "07:05:09" gives Data = 00 07 00 05 00 09.
                              Value = int.Parse(value_temp.Substring(0, value_temp.IndexOf(':')));
                              value_temp = value_temp.Substring(value_temp.IndexOf(':') + 1);
                              Data[0] = (byte)(0x00);
                              Data[1] = (byte)(Value);

                              Value = int.Parse(value_temp.Substring(0, value_temp.IndexOf(':')));
                              value_temp = value_temp.Substring(value_temp.IndexOf(':') + 1);
                              Data[2] = (byte)(0x00);
                              Data[3] = (byte)(Value);

                              Value = int.Parse(value_temp);
                              Data[4] = (byte)(0x00);
                              Data[5] = (byte)(Value);
                            }
                            catch
                            {
                                Value = 0;
                            }
                        }
                    ));

                    Register = SearchParameter("TIME", CurrentDevice.MBSetupRegisters);
                    if (Register != null)
                    { 
                      this.UpdateModbusRegister(Register, Data);
                    }
                }
                catch
                { 

                }
            }
            #endregion
            #region WeekDay

            if (ControlChangedState.GetChangedState("cbGeneralDayOfWeek"))
            {

              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  Value = (int)((cbGeneralDayOfWeek.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
              }
              catch
              {
                  Value = 0;
              }
              }
              ));

              Register = SearchParameter("WEEKDAY", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }
            #endregion
            #region BackLightOnTime
              // There is no type test in this block, so both models send the backlight time.
              if (ControlChangedState.GetChangedState("txtBackLightOnTime"))
              {
                  Dispatcher.Invoke(new Action(() =>
                  {
                      try
                      {
                          Value = int.Parse(txtBackLightOnTime.Text.Replace('_', '\0'));
                      }
                      catch
                      {
                          Value = 0;
                      }
                  }
                  ));

                  if (Value >= 0 && Value <= 999)
                  {
                      Register = SearchParameter("BACKLIGHT ON TIME", CurrentDevice.MBSetupRegisters);
                      Data[0] = (byte)(Value >> 8 & 0xFF);
                      Data[1] = (byte)(Value & 0xFF);

                      if (Register != null)
                      {
                          this.UpdateModbusRegister(Register, Data);
                      }
                  }
              }
            #endregion
            #region SynchronizationHz

              // The synchronization frequency is sent in tenths and is range-checked against
              // 450..650 below.
              if (ControlChangedState.GetChangedState("txtSynchronizationHz"))
              {
                 Dispatcher.Invoke(new Action(() =>
                  {
                      try
                      {
                          // The frequency is sent in tenths of a hertz: the integer part times 10,
                          // plus the digit after the dot. For example, "50.0" gives 500 and "59.9"
                          // gives 599. Text without a dot throws and falls back to 0, which then
                          // fails the range check.
                          Value = Int32.Parse(txtSynchronizationHz.Text.Replace('_', '\0').Substring(0, txtSynchronizationHz.Text.IndexOf('.'))) * 10 + Int32.Parse(txtSynchronizationHz.Text.Replace('_', '\0').Substring(txtSynchronizationHz.Text.IndexOf('.') + 1));
                      }
                      catch
                      {
                          // A missing dot lands here. For example, "50" gives 0, which fails the
                          // range check.
                          Value = 0;
                      }
                  }
                  ));

                  // 450..650 in tenths means 45.0 to 65.0 Hz.
                  if (Value >= 450 && Value <= 650)
                  {
                      // For example, 500 packs as 01 F4.
                      Register = SearchParameter("SYNCHRONIZATION HZ", CurrentDevice.MBSetupRegisters);
                      Data[0] = (byte)(Value >> 8 & 0xFF);
                      Data[1] = (byte)(Value & 0xFF);

                      if (Register != null)
                      {
                          this.UpdateModbusRegister(Register, Data);
                      }
                  }
              }
            #endregion

            #region Language

            if (ControlChangedState.GetChangedState("cbLanguage"))
            {

              Dispatcher.Invoke(new Action(() =>
              {
                try
                  {
                      Value = (int)((cbLanguage.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
                  }
                  catch
                  {
                      Value = 0;
                  }
              }
                ));

              Register = SearchParameter("LANGUAGE", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }
            #endregion

            break;
          }
        #endregion
        #region UPM310 UPM3060
        // The UPM310 and UPM3060 share this block. It has the fixed-point PT ratio and the clock,
        // but no backlight, language or synchronization settings.
        case "UPM310":
        // There is no type test inside this block, so both models share every step.
        case "UPM3060":
          {
            #region ModbusAddress

            if (ControlChangedState.GetChangedState("txtBoxChangeModbusAddress"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
                  try
                    {
                       Value = int.Parse(txtBoxChangeModbusAddress.Text);
                    }
                    catch
                    {
                       Value = 1;
                    }
              }
              ));

              Register = SearchParameter("LOGICAL NUMBER", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Value > 0 && Value <= 247)
              {
                if (Register != null)
                { 
                  this.UpdateModbusRegister(Register, Data);
                }
              }
            }

            #endregion
            #region Baudrate

            // The baud step runs on every call here and does a real register lookup, unlike the
            // UPM315/UPM3080 block.
            Dispatcher.Invoke(new Action(() =>
            {
            try
            {
                Value = (int)((cbChangeBaudRate.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
                }
                catch
                {
                    Value = 0;
                }
            }
              ));

            Register = SearchParameter("BAUDRATE(COM1)", CurrentDevice.MBSetupRegisters);
            Data[0] = (byte)(Value >> 8 & 0xFF);
            Data[1] = (byte)(Value & 0xFF);

            if (Value > 0 && Value <= 247 && Register != null)
            {  
              this.UpdateModbusRegister(Register, Data);
            }

            ActiveComPort = false;
            while (true)
            {
              this.IsDeviceConnected();
              DeviceConnectedSemaphore.WaitOne();
              DeviceConnectedSemaphore.Release();

              if (ParentMainWindow.ReceivedBytes > 0)
              {
                if (!ActiveComPort)
                  break;

                ParentMainWindow.SetSerialCOMPortParameters(MainWindow.SerialComPort.PortName, Int32.Parse(MainWindow.SerialComPort.BaudRate.ToString()), Classes.Modem.UseModem, Modem.GSMModem, Modem.PhoneNumber, Modem.Initialization);
                Dispatcher.Invoke(new Action(() =>
                { 
                  serialSetupWindow.comboBoxBaudrate.Text = MainWindow.SerialComPort.BaudRate.ToString();
                  }));
                break;
              }
              else
              {
                if (ActiveComPort) break;
                ActiveComPort = true;
                Dispatcher.Invoke(new Action(() => {MainWindow.SerialComPort.BaudRate = Int32.Parse(cbChangeBaudRate.Text);}));
              }
            }

            #endregion
            #region Parity
            Value = 0; // NONE parity.

            Dispatcher.Invoke(new Action(() =>
            {
            }
              ));
            
            Data[0] = (byte)(Value >> 8 & 0xFF);
            Data[1] = (byte)(Value & 0xFF);

            if (Value > 0 && Value <= 247 && Register != null)
            {
              this.UpdateModbusRegister(Register, Data);
            }

            #endregion
            #region Databits

            Dispatcher.Invoke(new Action(() =>
            {
              if (rbChangeASCII.IsChecked == true)
              {
                Value = 0;
              }
              else
              {
                Value = 1;
              }
            }));
            
            Register = SearchParameter("DATA BITS(COM1)", CurrentDevice.MBSetupRegisters);
            Data[0] = (byte)(Value >> 8 & 0xFF);
            Data[1] = (byte)(Value & 0xFF);

            if (Value >= 0 && Value <= 1 && Register != null)
            {
              this.UpdateModbusRegister(Register, Data);
            }

            if (CurrentDevice.ModbusMode == Device.ModbusModes.ASCII || CurrentDevice.ModbusMode == 0)
            {
              ActiveComPort = false;

              while (true)
              {
                this.IsDeviceConnected();
                DeviceConnectedSemaphore.WaitOne();
                DeviceConnectedSemaphore.Release();

                if (ParentMainWindow.ReceivedBytes > 0)
                {
                  if (!ActiveComPort)
                    break;

                  Dispatcher.Invoke(new Action(DeviceModbusModeASCII));
                  break;
                }
                else
                {
                  if (ActiveComPort) break;
                  ActiveComPort = true;
                  Dispatcher.Invoke(new Action(DeviceModbusModeRTU));
                }
              }
            }
            #endregion
            #region CTRatio

            if (ControlChangedState.GetChangedState("txtCTRatio"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  Value = int.Parse(txtCTRatio.Text.Replace('_', '\0'));
              }
              catch
              {
                  Value = 1;
              }
              }
              ));

              if (Value >= 1 && Value <= 9999)
              {
                Register = SearchParameter("CT RATIO", CurrentDevice.MBSetupRegisters);
                Data[0] = (byte)(Value >> 8 & 0xFF);
                Data[1] = (byte)(Value & 0xFF);

                if (Register != null)
                {
                  this.UpdateModbusRegister(Register, Data);
                }
              }
            }

            #endregion
            #region PTRatio

            // The PT ratio uses the fixed-point form again.
            if (ControlChangedState.GetChangedState("txtPTRatio"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  // This uses the same fixed-point packing: the integer part in the high word and
                  // the fractional digits in the low word. For example, "100.1" gives 6553600 + 100
                  // = 6553700.
                  Value = int.Parse(txtPTRatio.Text.Replace('_', '\0').Substring(0, txtPTRatio.Text.IndexOf('.'))) << 16;
              }
              catch
              {
                  Value = 0;
              }
              try
              {
                  // For example, "100.125" adds 125 to the high word set above.
                  Value += int.Parse(txtPTRatio.Text.Replace('_', '0').Substring(txtPTRatio.Text.IndexOf('.') + 1).PadRight(3, '0'));
              }
              catch
              {
              }
              }
              ));

              // These are the same bounds, 65536..655294464, as the other fixed-point paths.
              if (Value >= 1 << 16 && Value <= 9999 << 16)
              {
                Register = SearchParameter("PT RATIO", CurrentDevice.MBSetupRegisters);
                Data[0] = (byte)(Value >> 24 & 0xFF);
                Data[1] = (byte)(Value >> 16 & 0xFF);
                Data[2] = (byte)(Value >> 8 & 0xFF);
                // For example, 6553700 = 0x00640064 goes out as 00 64 00 64.
                Data[3] = (byte)(Value & 0xFF);

                if (Register != null)
                {
                  this.UpdateModbusRegister(Register, Data);
                }
              }
            }
                         
            #endregion
            #region Wiring mode

            if (ControlChangedState.GetChangedState("cbWiringMode"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
                try
                  {
                      Value = (int)((cbWiringMode.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
                  }
                  catch
                  {
                     Value = 0;
                    }
              }
              ));

              Register = SearchParameter("WIRING MODE", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }

            #endregion
            #region DemandIntegrationTime

            if (ControlChangedState.GetChangedState("cbDemandIntegrationTime"))
            {

              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  Value = (int)((cbDemandIntegrationTime.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
              }
              catch
              {
                  Value = 0;
              }
              }
              ));

              Register = SearchParameter("DMD INTEGRATION TIME", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }

            #endregion
            #region CurrentInput

            if (ControlChangedState.GetChangedState("cbCurrentInput"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
                try
                  {
                      Value = (int)((cbCurrentInput.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
                  }
                  catch
                  {
                     Value = 0;
                    }
              }
              ));

              Register = SearchParameter("CURRENT INPUT", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }
            #endregion
            #region Date 

            // Date and time handling here is the same as in the UPM215 and UPM315 blocks.
            if (ControlChangedState.GetChangedState("txtGeneralDate"))
            {
                try
                {
                  Dispatcher.Invoke(new Action(() =>
                        {
                            try
                            {
                                string value_temp = txtGeneralDate.Text;

                                value_temp = value_temp.Replace('_', '\x0');

                                Value = int.Parse(value_temp.Substring(0, value_temp.IndexOf('/')));
                                value_temp = value_temp.Substring(value_temp.IndexOf('/') + 1);
                                Data[4] = (byte)(0x00);
                                Data[5] = (byte)(Value);

                                Value = int.Parse(value_temp.Substring(0, value_temp.IndexOf('/')));
                                value_temp = value_temp.Substring(value_temp.IndexOf('/') + 1);
                                Data[2] = (byte)(0x00);
                                Data[3] = (byte)(Value);

                                Value = int.Parse(value_temp);
                                Data[0] = (byte)(0x00);
                                Data[1] = (byte)(Value);
                            }
                            catch
                            {
                                Value = 0;
                            }
                        }
                    ));
                    

                    Register = SearchParameter("DATE", CurrentDevice.MBSetupRegisters);
                    if (Register != null)
                    { 
                      this.UpdateModbusRegister(Register, Data);
                    }
                }
                catch
                { 
                }
            }
            #endregion
            #region Time

            if (ControlChangedState.GetChangedState("txtGeneralTime"))
            {
                try
                {
                    Dispatcher.Invoke(new Action(() =>
                        {
                            try
                            {
                              string value_temp = txtGeneralTime.Text;

                              value_temp = value_temp.Replace('_', '\x0');

                              Value = int.Parse(value_temp.Substring(0, value_temp.IndexOf(':')));
                              value_temp = value_temp.Substring(value_temp.IndexOf(':') + 1);
                              Data[0] = (byte)(0x00);
                              Data[1] = (byte)(Value);

                              Value = int.Parse(value_temp.Substring(0, value_temp.IndexOf(':')));
                              value_temp = value_temp.Substring(value_temp.IndexOf(':') + 1);
                              Data[2] = (byte)(0x00);
                              Data[3] = (byte)(Value);

                              Value = int.Parse(value_temp);
                              Data[4] = (byte)(0x00);
                              Data[5] = (byte)(Value);
                            }
                            catch
                            {
                                Value = 0;
                            }
                        }
                    ));

                    Register = SearchParameter("TIME", CurrentDevice.MBSetupRegisters);
                    if (Register != null)
                    { 
                      this.UpdateModbusRegister(Register, Data);
                    }
                }
                catch
                { 

                }
            }
            #endregion
            #region WeekDay

            if (ControlChangedState.GetChangedState("cbGeneralDayOfWeek"))
            {

              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  Value = (int)((cbGeneralDayOfWeek.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
              }
              catch
              {
                  Value = 0;
              }
              }
              ));

              Register = SearchParameter("WEEKDAY", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }
            #endregion

            break;
          }        
        #endregion
        #region UPM3100 UPM6100
        // The UPM3100 and UPM6100 share this block. It has no PT ratio. Instead, voltage scaling
        // uses VT primary, multiplier and secondary.
        case "UPM3100":
        // There is no type test inside this block, so the two models share every step.
        case "UPM6100":
          {
            #region ModbusAddress

            if (ControlChangedState.GetChangedState("txtBoxChangeModbusAddress"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
                  try
                    {
                       Value = int.Parse(txtBoxChangeModbusAddress.Text);
                    }
                    catch
                    {
                       Value = 1;
                    }
              }
              ));

              Register = SearchParameter("LOGICAL NUMBER", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Value > 0 && Value <= 247)
              {
                if (Register != null)
                { 
                  this.UpdateModbusRegister(Register, Data);
                }
              }
            }

            #endregion
            #region Baudrate

            // The UPM3100 setup table has no port registers: Register is cleared here, so the
            // baud, parity and data-bits writes below are skipped. Only the PC-side probing runs.
            Register = null;
            Dispatcher.Invoke(new Action(() =>
            {
            try
            {
                Value = (int)((cbChangeBaudRate.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
            }
            catch
            {
                Value = 0;
            }
            }
              ));

            Data[0] = (byte)(Value >> 8 & 0xFF);
            Data[1] = (byte)(Value & 0xFF);

            if (Value > 0 && Value <= 247 && Register != null)
            {  
              this.UpdateModbusRegister(Register, Data);
            }

            ActiveComPort = false;
            while (true)
            {
              this.IsDeviceConnected();
              DeviceConnectedSemaphore.WaitOne();
              DeviceConnectedSemaphore.Release();

              if (ParentMainWindow.ReceivedBytes > 0)
              {
                if (!ActiveComPort)
                  break;

                ParentMainWindow.SetSerialCOMPortParameters(MainWindow.SerialComPort.PortName, Int32.Parse(MainWindow.SerialComPort.BaudRate.ToString()), Classes.Modem.UseModem, Modem.GSMModem, Modem.PhoneNumber, Modem.Initialization);
                Dispatcher.Invoke(new Action(() =>
                { 
                  serialSetupWindow.comboBoxBaudrate.Text = MainWindow.SerialComPort.BaudRate.ToString();
                  }));
                break;
              }
              else
              {
                if (ActiveComPort) break;
                ActiveComPort = true;
                Dispatcher.Invoke(new Action(() => {MainWindow.SerialComPort.BaudRate = Int32.Parse(cbChangeBaudRate.Text);}));
               }
            }

            #endregion
            #region Parity
            Value = 0; // NONE parity.

            Dispatcher.Invoke(new Action(() =>
            {
            }
              ));
            
            Data[0] = (byte)(Value >> 8 & 0xFF);
            Data[1] = (byte)(Value & 0xFF);

            if (Value > 0 && Value <= 247 && Register != null)
            {
              this.UpdateModbusRegister(Register, Data);
            }

            #endregion
            #region Databits

            Dispatcher.Invoke(new Action(() =>
            {
              if (rbChangeASCII.IsChecked == true)
              {
                Value = 0;
              }
              else
              {
                Value = 1;
              }
            }));
            
            Data[0] = (byte)(Value >> 8 & 0xFF);
            Data[1] = (byte)(Value & 0xFF);

            if (Value >= 0 && Value <= 1 && Register != null)
            {
              this.UpdateModbusRegister(Register, Data);
            }

            if (CurrentDevice.ModbusMode == Device.ModbusModes.ASCII || CurrentDevice.ModbusMode == 0)
            {
              ActiveComPort = false;

              while (true)
              {
                this.IsDeviceConnected();
                DeviceConnectedSemaphore.WaitOne();
                DeviceConnectedSemaphore.Release();

                if (ParentMainWindow.ReceivedBytes > 0)
                {
                  if (!ActiveComPort)
                    break;

                  Dispatcher.Invoke(new Action(DeviceModbusModeASCII));
                  break;
                }
                else
                {
                  if (ActiveComPort) break;
                  ActiveComPort = true;
                  Dispatcher.Invoke(new Action(DeviceModbusModeRTU));
                }
              }
            }
            #endregion
            #region CTRatio

            // The CT ratio stays a whole number from 1 to 9999 here.
            if (ControlChangedState.GetChangedState("txtCTRatio"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  Value = int.Parse(txtCTRatio.Text.Replace('_', '\0'));
              }
              catch
              {
                  Value = 1;
              }
              }
              ));

              if (Value >= 1 && Value <= 9999)
              {
                Register = SearchParameter("CT RATIO", CurrentDevice.MBSetupRegisters);
                Data[0] = (byte)(Value >> 8 & 0xFF);
                Data[1] = (byte)(Value & 0xFF);

                if (Register != null)
                {
                  this.UpdateModbusRegister(Register, Data);
                }
              }
            }

            #endregion
            #region Wiring mode

            if (ControlChangedState.GetChangedState("cbWiringMode"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
                try
                  {
                      Value = (int)((cbWiringMode.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
                  }
                  catch
                  {
                     Value = 0;
                    }
              }
              ));

              Register = SearchParameter("WIRING MODE", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }

            #endregion
            #region DemandIntegrationTime

            if (ControlChangedState.GetChangedState("cbDemandIntegrationTime"))
            {

              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  Value = (int)((cbDemandIntegrationTime.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
              }
              catch
              {
                  Value = 0;
              }
              }
              ));

              Register = SearchParameter("DMD INTEGRATION TIME", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }

            #endregion
            #region DemandCalculationMode

            if (ControlChangedState.GetChangedState("cbDemandCalculationMode"))
            {

              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  Value = (int)((cbDemandCalculationMode.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
              }
              catch
              {
                  Value = 0;
              }
              }
              ));

              Register = SearchParameter("DMD CALCULATION MODE", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }

            #endregion
            #region SynchronizationMode

            if (ControlChangedState.GetChangedState("cbSynchronizationMode"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  Value = (int)((cbSynchronizationMode.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
              }
              catch
              {
                  Value = 0;
              }
              }
              ));

              Register = SearchParameter("SYNCHRONIZATION MODE", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }

            #endregion
            #region DateFormat

            if (ControlChangedState.GetChangedState("cbDateFormat"))
            {

              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  Value = (int)((cbDateFormat.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
              }
              catch
              {
                  Value = 0;
              }
              }
              ));

              Register = SearchParameter("DATE FORMAT", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }

            #endregion
            #region TimeFormat

            if (ControlChangedState.GetChangedState("cbTimeFormat"))
            {

              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  Value = (int)((cbTimeFormat.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
              }
              catch
              {
                  Value = 0;
              }
              }
              ));

              Register = SearchParameter("TIME FORMAT", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }

            #endregion
            #region CurrentInput

            if (ControlChangedState.GetChangedState("cbCurrentInput"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
                  try
                    {
                        Value = (int)((cbCurrentInput.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
                    }
                    catch
                    {
                       Value = 0;
                      }
              }
              ));
             

              Register = SearchParameter("CURRENT INPUT", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }
            #endregion
            #region Date 

            if (ControlChangedState.GetChangedState("txtGeneralDate"))
            {
                try
                {
                  Dispatcher.Invoke(new Action(() =>
                        {
                            try
                            {
                                string value_temp = txtGeneralDate.Text;

                                value_temp = value_temp.Replace('_', '\x0');

                                Value = int.Parse(value_temp.Substring(0, value_temp.IndexOf('/')));
                                value_temp = value_temp.Substring(value_temp.IndexOf('/') + 1);
                                Data[4] = (byte)(0x00);
                                Data[5] = (byte)(Value);

                                Value = int.Parse(value_temp.Substring(0, value_temp.IndexOf('/')));
                                value_temp = value_temp.Substring(value_temp.IndexOf('/') + 1);
                                Data[2] = (byte)(0x00);
                                Data[3] = (byte)(Value);

                                Value = int.Parse(value_temp);
                                Data[0] = (byte)(0x00);
                                Data[1] = (byte)(Value);
                            }
                            catch
                            {
                                Value = 0;
                            }
                        }
                    ));
                    

                    Register = SearchParameter("DATE", CurrentDevice.MBSetupRegisters);
                    if (Register != null)
                    { 
                      this.UpdateModbusRegister(Register, Data);
                    }
                }
                catch
                { 
                }
            }
            #endregion
            #region Time

            if (ControlChangedState.GetChangedState("txtGeneralTime"))
            {
                try
                {
                    Dispatcher.Invoke(new Action(() =>
                        {
                            try
                            {
                              string value_temp = txtGeneralTime.Text;

                              value_temp = value_temp.Replace('_', '\x0');

                              Value = int.Parse(value_temp.Substring(0, value_temp.IndexOf(':')));
                              value_temp = value_temp.Substring(value_temp.IndexOf(':') + 1);
                              Data[0] = (byte)(0x00);
                              Data[1] = (byte)(Value);

                              Value = int.Parse(value_temp.Substring(0, value_temp.IndexOf(':')));
                              value_temp = value_temp.Substring(value_temp.IndexOf(':') + 1);
                              Data[2] = (byte)(0x00);
                              Data[3] = (byte)(Value);

                              Value = int.Parse(value_temp);
                              Data[4] = (byte)(0x00);
                              Data[5] = (byte)(Value);
                            }
                            catch
                            {
                                Value = 0;
                            }
                        }
                    ));

                    Register = SearchParameter("TIME", CurrentDevice.MBSetupRegisters);
                    if (Register != null)
                    { 
                      this.UpdateModbusRegister(Register, Data);
                    }
                }
                catch
                { 

                }
            }
            #endregion
            #region WeekDay

            if (ControlChangedState.GetChangedState("cbGeneralDayOfWeek"))
            {

              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  Value = (int)((cbGeneralDayOfWeek.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
              }
              catch
              {
                  Value = 0;
              }
              }
              ));

              Register = SearchParameter("WEEKDAY", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }
            #endregion
            #region BackLightOnTime
              if (ControlChangedState.GetChangedState("txtBackLightOnTime"))
              {
                  Dispatcher.Invoke(new Action(() =>
                  {
                      try
                      {
                          Value = int.Parse(txtBackLightOnTime.Text.Replace('_', '\0'));
                      }
                      catch
                      {
                          Value = 0;
                      }
                  }
                  ));

                  if (Value >= 0 && Value <= 999)
                  {
                      Register = SearchParameter("BACKLIGHT ON TIME", CurrentDevice.MBSetupRegisters);
                      Data[0] = (byte)(Value >> 8 & 0xFF);
                      Data[1] = (byte)(Value & 0xFF);

                      if (Register != null)
                      {
                          this.UpdateModbusRegister(Register, Data);
                      }
                  }
              }
            #endregion
            #region SynchronizationHz

              // The scale here is hundredths, against tenths in the UPM315/UPM3080 block.
              if (ControlChangedState.GetChangedState("txtSynchronizationHz"))
              {
                 Dispatcher.Invoke(new Action(() =>
                  {
                      try
                      {
                          // On this model the frequency is sent in hundredths of a hertz: the
                          // integer part times 100, plus the digits after the dot. For example,
                          // "50.00" gives 5000 and "60.25" gives 6025. The fraction is not scaled,
                          // so "50.5" gives 5005 and not 5050.
                          Value = Int32.Parse(txtSynchronizationHz.Text.Replace('_', '\0').Substring(0, txtSynchronizationHz.Text.IndexOf('.'))) * 100 + Int32.Parse(txtSynchronizationHz.Text.Replace('_', '\0').Substring(txtSynchronizationHz.Text.IndexOf('.') + 1));
                      }
                      catch
                      {
                          // For example, "60" with no dot lands here and gives 0, which is outside
                          // 4500..6500.
                          Value = 0;
                      }
                  }
                  ));

                  // 4500..6500 in hundredths means 45.00 to 65.00 Hz.
                  if (Value >= 4500 && Value <= 6500)
                  {
                      // For example, 5000 packs as 13 88.
                      Register = SearchParameter("SYNCHRONIZATION HZ", CurrentDevice.MBSetupRegisters);
                      Data[0] = (byte)(Value >> 8 & 0xFF);
                      Data[1] = (byte)(Value & 0xFF);

                      if (Register != null)
                      {
                          this.UpdateModbusRegister(Register, Data);
                      }
                  }
              }
            #endregion

            #region Language

            if (ControlChangedState.GetChangedState("cbLanguage"))
            {

              Dispatcher.Invoke(new Action(() =>
              {
                try
                  {
                      Value = (int)((cbLanguage.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
                  }
                  catch
                  {
                      Value = 0;
                  }
              }
                ));

              Register = SearchParameter("LANGUAGE", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }
            #endregion
            #region VoltageMode

            // The voltage input code comes from the combo Tag. If there is no selection, the
            // fallback is 0 and it is still written.
            if (ControlChangedState.GetChangedState("cbVoltageInput"))
            {

              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  Value = (int)((cbVoltageInput.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
              }
              catch
              {
                  Value = 0;
              }
              }
              ));

              Register = SearchParameter("VOLTAGE INPUT", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }

          #endregion

            #region VTPrimaryValue

            // The VT primary is read only when its box changed. The lambda reads the text once
            // into value_temp.
            if (ControlChangedState.GetChangedState("txtVTPrimaryValue"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
                  // The underscore placeholders are replaced once here, and both parses below use
                  // the result.
                  string value_temp = txtVTPrimaryValue.Text.Replace('_', '\x0');

                  try
                  {
                      // The VT primary value uses the same high-word and low-word packing as the
                      // PT ratio. For example, "1.5" gives 65536 + 5 = 65541. With no dot, the
                      // integer part falls back to 0.
                      Value = Int32.Parse(value_temp.Substring(0, value_temp.IndexOf('.'))) << 16;
                  }
                  catch
                  {
                      Value = 0;
                  }
                  try
                  {
                      // If there is no dot, IndexOf returns -1, so the Substring covers the whole
                      // text and the full number is added as the low word. For example, "120"
                      // gives 0 + 120 = 120.
                      Value += Int32.Parse(value_temp.Substring(value_temp.IndexOf('.') + 1));
                  }
                  catch
                  {
                  }
                  
              }
              ));

              // The bounds 1..99999 are tested against the packed value. Anything past them is not
              // sent at all.
              if (Value >= 1 && Value <= 99999)
              {
                Register = SearchParameter("VT PRIMARY VALUE", CurrentDevice.MBSetupRegisters);
                // This is sent as four bytes, most significant first. For example, 65541 =
                // 0x00010005 goes out as 00 01 00 05.
                Data[0] = (byte)(Value >> 24 & 0xFF);
                Data[1] = (byte)(Value >> 16 & 0xFF);
                Data[2] = (byte)(Value >> 8 & 0xFF);
                Data[3] = (byte)(Value & 0xFF);

                if (Register != null)
                { 
                  this.UpdateModbusRegister(Register, Data);
                }
              }
            }
            #endregion

            #region VTMultiplier
            // The VT multiplier takes a Tag code, falls back to 0, and has no range check.
            if (ControlChangedState.GetChangedState("cbVTMultiplier"))
            {

              Dispatcher.Invoke(new Action(() =>
              {
              try
              {
                  Value = (int)((cbVTMultiplier.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
              }
              catch
              {
                  Value = 0;
              }
              }
              ));

              Register = SearchParameter("VT MULTIPLIER", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }
            #endregion


            #region VTSecondary

            // The VT secondary is a plain whole number.
            if (ControlChangedState.GetChangedState("txtVTSecondaryValue"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
                  string value_temp = txtVTSecondaryValue.Text.Replace('_', '\x0');
                  try
                  {
                      // For example, "110" gives 110, which is packed as 00 6E.
                      Value = Int32.Parse(value_temp);
                  }
                  catch
                  {
                      // The fallback of 0 is outside 1..150, so bad text sends nothing.
                      Value = 0;
                  }
              }
              ));

              // VT secondary is accepted from 1 to 150 and sent as a single 16-bit register.
              if (Value >= 1 && Value <= 150)
              {
                Register = SearchParameter("VT SECONDARY VALUE", CurrentDevice.MBSetupRegisters);
                Data[0] = (byte)(Value >> 8 & 0xFF);
                Data[1] = (byte)(Value & 0xFF);

                if (Register != null)
                { 
                  this.UpdateModbusRegister(Register, Data);
                }
              } 
            }

            #endregion

            #region Energy counters speed

            if (ControlChangedState.GetChangedState("cbEnergyCountersSpeed"))
            {
              Dispatcher.Invoke(new Action(() =>
              {
                try
                  {
                      Value = (int)((cbEnergyCountersSpeed.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
                  }
                  catch
                  {
                     Value = 0;
                    }
              }
              ));

              // The energy counter speed is an enumerated code from the combo Tag. If there is no
              // selection, 0 is sent.
              Register = SearchParameter("EC SPEED", CurrentDevice.MBSetupRegisters);
              Data[0] = (byte)(Value >> 8 & 0xFF);
              Data[1] = (byte)(Value & 0xFF);

              if (Register != null)
              {
                this.UpdateModbusRegister(Register, Data);
              }
            }
            #endregion

            break;
          }
        #endregion

        // An unsupported type writes nothing, but the UI is still unlocked below.
        default:
          break;
      }

      // This runs on every path out of the switch, including the UPM209 No answer and early
      // breaks, so the controls are always re-enabled.
      Dispatcher.Invoke(new Action(() =>
      {
        // Hide the loading control, enable the other controls.
        LoadingControl.Visibility = System.Windows.Visibility.Hidden;
        stackPanelControls.IsEnabled = true;

        // Enable user controls.
        this.ParentMainWindow.mainStackPanel.IsEnabled = true;       
      }));

      // Clearing this flag marks the write pass as finished.
      MainWindow.WriteParameters = false;
      
    }
  }
}
