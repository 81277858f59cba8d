namespace WintoolNET209 {
	using System;
	using System.Windows;
	using System.Windows.Automation;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Ink;
	using System.Windows.Input;
	using System.Windows.Markup;
	using System.Windows.Media;
	using System.Windows.Media.Animation;
	using System.Windows.Media.Effects;
	using System.Windows.Media.Imaging;
	using System.Windows.Media.Media3D;
	using System.Windows.Media.TextFormatting;
	
	public partial class MainWindow : Window, IUserControlNotification, 
		System.Windows.Markup.IComponentConnector {
		private sealed partial class ModemLink {
			/// <summary>
			/// Runs the dial as a state machine. Steps 0–5 each send one AT command. Step 6 ends
			/// the loop, either after CONNECT or when a step runs out of tries. UI changes go
			/// through Dispatcher.Invoke, so this can block on serial reads away from the UI
			/// thread.
			/// </summary>
			public void Dial() {
				byte[] buffer;
				int bytesRead;
				string command;
				int step;
				string response;
				int signalQuality;
				buffer = new byte[200];
				bytesRead = 0;
				command = "";
				step = 0;
				// cmdRetry counts tries of the current step only, and each step that succeeds
				// resets it to 0.
				cmdRetry = 0;
				// Cleared so a reading from an earlier dial is never shown. A non-GSM modem skips
				// step 4 and leaves it empty, so the signal label stays unchanged on CONNECT.
				MainWindow.GSMSignalStrength = "";
				try {
					while (step < 6) {
						switch (step) {
						case 0:
							cmdRetry++;
							owner.Dispatcher.Invoke(new System.Action(() => {
								owner.statusBarModemStatusClosed.Visibility = 
									System.Windows.Visibility.Collapsed;
								owner.statusBarModemStatusClosing.Visibility = 
									System.Windows.Visibility.Collapsed;
								owner.statusBarModemStatusConnected.Visibility = 
									System.Windows.Visibility.Collapsed;
								owner.statusBarModemStatusConnecting.Visibility = 
									System.Windows.Visibility.Visible;
								owner.statusBarModemStatusDialing.Visibility = 
									System.Windows.Visibility.Collapsed;
								owner.statusBarModemDialNumber.Visibility = 
									System.Windows.Visibility.Collapsed;
								owner.statusBarModemStatusSyncing.Visibility = 
									System.Windows.Visibility.Collapsed;
								return;
							} ));
							// Echo goes off first so that later replies hold only the modem's own
							// answer. This step gets four tries at 500 ms each, with no pause
							// between them.
							command = "ATE0\r\n";
							owner.SerialPortWriteReadSafe(System.Text.Encoding.ASCII.GetBytes(command), 0, command.Length, 500, ref buffer, ref bytesRead);
							if (bytesRead > 0 && System.Text.Encoding.ASCII.GetString(buffer, 0, bytesRead).Contains("OK")) {
								step++;
								cmdRetry = 0;
							}
							else if (cmdRetry == 4) { step = 6; }
							break;
						case 1:
							// An empty initialisation string skips this step without using a try.
							// Two failed tries end the dial. A non-GSM modem jumps straight to
							// dialling at step 5.
							if (WintoolNET209.Classes.Modem.Initialization != "") {
								cmdRetry++;
								command = WintoolNET209.Classes.Modem.Initialization + "\r\n";
								owner.SerialPortWriteReadSafe(System.Text.Encoding.ASCII.GetBytes(command), 0, command.Length, 2000, ref buffer, ref bytesRead);
								if (bytesRead > 0 && System.Text.Encoding.ASCII.GetString(buffer, 0, bytesRead).Contains("OK")) {
									if (WintoolNET209.Classes.Modem.GSMModem) { step++; cmdRetry = 0; }
									else { step = 5; cmdRetry = 0; }
								}
								else if (cmdRetry == 2) { step = 6; }
								else { System.Threading.Thread.Sleep(1000); }
							}
							else {
								if (WintoolNET209.Classes.Modem.GSMModem) { step++; }
								else { step = 5; }
							}
							break;
						case 2:
							cmdRetry++;
							// Five tries. A read that times out gets no extra sleep, because its
							// 2000 ms wait already spaces the tries.
							command = "AT+CR=1\r\n";
							owner.SerialPortWriteReadSafe(System.Text.Encoding.ASCII.GetBytes(command), 0, command.Length, 2000, ref buffer, ref bytesRead);
							if (bytesRead > 0) {
								if (System.Text.Encoding.ASCII.GetString(buffer, 0, bytesRead).Contains("OK")) { step++; cmdRetry = 0; }
								else { System.Threading.Thread.Sleep(1000); }
							}
							if (cmdRetry == 5) { step = 6; }
							break;
						case 3:
							cmdRetry++;
							command = "AT+CREG?\r\n";
							owner.SerialPortWriteReadSafe(System.Text.Encoding.ASCII.GetBytes(command), 0, command.Length, 2000, ref buffer, ref bytesRead);
							if (bytesRead > 0) {
								// In a "+CREG: n,stat" reply, stat 1 means registered on the home
								// network and 5 means roaming. The network gets 20 polls to
								// register before the dial gives up.
								if (System.Text.Encoding.ASCII.GetString(buffer, 0, bytesRead).Contains("0,1") || System.Text.Encoding.ASCII.GetString(buffer, 0, bytesRead).Contains("0,5")) {
									step++;
									cmdRetry = 0;
								}
								else {
									System.Threading.Thread.Sleep(1000);
								}
							}
							if (cmdRetry == 20) { step = 6; }
							break;
						case 4:
							cmdRetry++;
							command = "AT+CSQ\r\n";
							owner.SerialPortWriteReadSafe(System.Text.Encoding.ASCII.GetBytes(command), 0, command.Length, 2000, ref buffer, ref bytesRead);
							if (bytesRead > 0) {
								if (System.Text.Encoding.ASCII.GetString(buffer, 0, bytesRead).Contains("CSQ")) {
									response = System.Text.Encoding.ASCII.GetString(buffer, 0, bytesRead);
									// Takes the text between ": " and the first comma, for example
									// "+CSQ: 15,99" gives "15", then -113 + 2·15 = -83 dBm. A
									// reply with no comma or a non-number throws, and the outer
									// catch ends the dial as failed.
									response = response.Substring(0, response.IndexOf(','));
									response = response.Substring(response.IndexOf(':') + 2);
									signalQuality = int.Parse(response);
									MainWindow.GSMSignalStrength = "(" + ((-113) + (signalQuality * 2)).ToString() + " dBm)";
									step++; cmdRetry = 0;
								}
								else { System.Threading.Thread.Sleep(1000); }
							}
							if (cmdRetry == 5) { step = 6; }
							break;
						case 5:
							cmdRetry++;
							command = "ATD " + WintoolNET209.Classes.Modem.PhoneNumber + "\r\n";
							// Set before dialling, so FinishConnect treats the call as up unless
							// the retry check below or the catch clears it.
							MainWindow.DataCallConnectionActive = true;
							owner.Dispatcher.Invoke(new System.Action(() => {
								owner.statusBarModemDialNumber.Text = WintoolNET209.Classes.Modem.
									PhoneNumber;
								owner.statusBarModemStatusClosed.Visibility = 
									System.Windows.Visibility.Collapsed;
								owner.statusBarModemStatusClosing.Visibility = 
									System.Windows.Visibility.Collapsed;
								owner.statusBarModemStatusConnected.Visibility = 
									System.Windows.Visibility.Collapsed;
								owner.statusBarModemStatusConnecting.Visibility = 
									System.Windows.Visibility.Collapsed;
								owner.statusBarModemStatusDialing.Visibility = 
									System.Windows.Visibility.Visible;
								owner.statusBarModemDialNumber.Visibility = 
									System.Windows.Visibility.Visible;
								owner.statusBarModemStatusSyncing.Visibility = 
									System.Windows.Visibility.Collapsed;
								return;
							} ));
							MainWindow.dw.WriteLog("[Write Serial]: " + command);
							owner.SerialPortWrite(System.Text.Encoding.ASCII.GetBytes(command), 0, command.Length);
							// Each read waits up to 60 s. SYNC shows the syncing state and keeps
							// reading. CONNECT moves step to 6 and ends both loops. A timeout or
							// any other reply leaves this loop, which counts as one dial attempt.
							while (true) {
								owner.SerialPortRead(60000, ref buffer, ref bytesRead);
								if (bytesRead <= 0) {
									break;
								}
								MainWindow.dw.WriteLog("[Read Serial]: " + System.Text.Encoding.ASCII.GetString(buffer, 0, bytesRead));
								if (System.Text.Encoding.ASCII.GetString(buffer, 0, bytesRead).Contains("CONNECT")) {
									step++;
									owner.Dispatcher.Invoke(new System.Action(() => {
										owner.statusBarModemStatusClosed
											.Visibility = System
											.Windows.Visibility.Collapsed;
										owner.statusBarModemStatusClosing
											.Visibility = System
											.Windows.Visibility.Collapsed;
										owner.statusBarModemStatusConnected
											.Visibility = System
											.Windows.Visibility.Visible;
										owner.statusBarModemStatusConnecting
											.Visibility = System
											.Windows.Visibility.Collapsed;
										owner.statusBarModemStatusDialing
											.Visibility = System
											.Windows.Visibility.Collapsed;
										owner.statusBarModemDialNumber
											.Visibility = System
											.Windows.Visibility.Collapsed;
										owner.statusBarModemStatusSyncing
											.Visibility = System
											.Windows.Visibility.Collapsed;
										if (MainWindow.GSMSignalStrength != "")
											owner.statusBarModemSignalLevel
												.Text = MainWindow.GSMSignalStrength;
										return;
									} ));
									break;
								}
								// Any reply other than SYNC or CONNECT, such as NO CARRIER, waits
								// 1 s before the redial. Two failed dials end the sequence.
								if (!System.Text.Encoding.ASCII.GetString(buffer, 0, bytesRead).Contains("SYNC")) {
									System.Threading.Thread.Sleep(1000);
									break;
								}
								owner.Dispatcher.Invoke(new System.Action(
									() => {
										owner.statusBarModemStatusClosed.Visibility = 
											System.Windows.Visibility.Collapsed;
										owner.statusBarModemStatusClosing.Visibility = 
											System.Windows.Visibility.Collapsed;
										owner.statusBarModemStatusConnected.Visibility = 
											System.Windows.Visibility.Collapsed;
										owner.statusBarModemStatusConnecting.Visibility = 
											System.Windows.Visibility.Collapsed;
										owner.statusBarModemStatusDialing.Visibility = 
											System.Windows.Visibility.Collapsed;
										owner.statusBarModemDialNumber.Visibility = 
											System.Windows.Visibility.Collapsed;
										owner.statusBarModemStatusSyncing.Visibility = 
											System.Windows.Visibility.Visible;
										return;
									}
								));
							}
							// A dial that never reached CONNECT leaves no data call up.
							if (step == 5 && cmdRetry == 2) { step = 6; MainWindow.DataCallConnectionActive = false; }
							break;
						}
					}
				}
				catch (System.Exception ex) when (!(ex is System.Threading.ThreadAbortException)) { MainWindow.DataCallConnectionActive = false; }
				// Runs after success, give-up or a caught exception alike. A ThreadAbortException
				// is not caught, so it skips this.
				owner.Dispatcher.Invoke(new System.Action(FinishConnect));
			}
			
			/// <summary>
			/// Blocks input with the loading overlay and shows only the closing indicator.
			/// ClosePort undoes both.
			/// </summary>
			private void ShowClosing() {
				owner.LoadingControl.Visibility = System.Windows.Visibility.Visible;
				owner.gridMain.IsEnabled = false;
				owner.statusBarModemStatusClosed.Visibility = 
					System.Windows.Visibility.Collapsed;
				owner.statusBarModemStatusClosing.Visibility = 
					System.Windows.Visibility.Visible;
				owner.statusBarModemStatusConnected.Visibility = 
					System.Windows.Visibility.Collapsed;
				owner.statusBarModemStatusConnecting.Visibility = 
					System.Windows.Visibility.Collapsed;
				owner.statusBarModemStatusDialing.Visibility = 
					System.Windows.Visibility.Collapsed;
				owner.statusBarModemDialNumber.Visibility = 
					System.Windows.Visibility.Collapsed;
				owner.statusBarModemStatusSyncing.Visibility = 
					System.Windows.Visibility.Collapsed;
				owner.statusBarModemSignalLevel.Text = "";
			}
			
			/// <summary>
			/// Restores the closed state. The remove button comes back only for administrators, as
			/// in FinishConnect.
			/// </summary>
			private void ClosePort() {
				owner._COMPort.Close();
				if (owner.statusBarPort.Visibility == System.Windows.Visibility.Visible)
					owner.statusBarPortStatusClosed.Visibility = 
						System.Windows.Visibility.Visible;
				owner.statusBarPortStatus.Visibility = System.Windows.Visibility.Collapsed;
				// Modem indicators are reset only when modem use is configured.
				if (WintoolNET209.Classes.Modem.UseModem) {
					owner.statusBarModemStatusClosed.Visibility = 
						System.Windows.Visibility.Visible;
					owner.statusBarModemStatusClosing.Visibility = 
						System.Windows.Visibility.Collapsed;
					owner.statusBarModemStatusConnected.Visibility = 
						System.Windows.Visibility.Collapsed;
					owner.statusBarModemStatusConnecting.Visibility = 
						System.Windows.Visibility.Collapsed;
					owner.statusBarModemStatusDialing.Visibility = 
						System.Windows.Visibility.Collapsed;
					owner.statusBarModemDialNumber.Visibility = 
						System.Windows.Visibility.Collapsed;
					owner.statusBarModemStatusSyncing.Visibility = 
						System.Windows.Visibility.Collapsed;
					owner.statusBarModemSignalLevel.Text = "";
				}
				owner.statusBarTxStatus.Fill = System.Windows.Media.
					Brushes.Gray;
				owner.statusBarRxStatus.Fill = System.Windows.Media.
					Brushes.Gray;
				owner.Cursor = System.Windows.Input.Cursors.Arrow;
				owner.LoadingControl.Visibility = System.Windows.Visibility.Hidden;
				owner.gridMain.IsEnabled = true;
				owner.buttonAddDevice.IsEnabled = true;
				if (MainWindow.isAdministrator)
					owner.buttonRemoveDevice.IsEnabled = true;
			}
			
			/// <summary>
			/// Runs on the UI thread once Dial ends. With a live call, it refreshes the open tab:
			/// tabItemMeasure queries measurements, tabItemGen reads the setup registers, and any
			/// other tab does nothing. Otherwise it closes the port and returns the connect button
			/// to its connect icon and tooltip.
			/// </summary>
			private void FinishConnect() {
				owner.LoadingControl.Visibility = System.Windows.Visibility.Hidden;
				owner.gridMain.IsEnabled = true;
				owner.buttonAddDevice.IsEnabled = true;
				if (MainWindow.isAdministrator)
					owner.buttonRemoveDevice.IsEnabled = true;
				if (MainWindow.DataCallConnectionActive) {
					if (owner.tabControlMain.SelectedItem is System.Windows.Controls.TabItem) {
					string tabName;
						if ((tabName = ((System.Windows.Controls.TabItem)owner.tabControlMain.
							SelectedItem).Name.ToString()) != null) {
							if (!(tabName == "tabItemMeasure")) {
								if (!(tabName == "tabItemGen")) { return; }
							}
							else {
								MainWindow.measureWindow.QueryMeasure(null, null);
								return;
							}
							MainWindow.deviceSetupWindow.QuerySetupRegisters(null, null);
							return;
						}
					}
				}
				else {
					owner._COMPort.Close();
					if (owner.statusBarPort.Visibility == System.Windows.Visibility.Visible)
						owner.statusBarPortStatusClosed.Visibility = 
							System.Windows.Visibility.Visible;
					owner.statusBarPortStatus.Visibility = System.Windows.Visibility.Collapsed;
					owner.statusBarModemStatusClosed.Visibility = 
						System.Windows.Visibility.Visible;
					owner.statusBarModemStatusClosing.Visibility = 
						System.Windows.Visibility.Collapsed;
					owner.statusBarModemStatusConnected.Visibility = 
						System.Windows.Visibility.Collapsed;
					owner.statusBarModemStatusConnecting.Visibility = 
						System.Windows.Visibility.Collapsed;
					owner.statusBarModemStatusDialing.Visibility = 
						System.Windows.Visibility.Collapsed;
					owner.statusBarModemDialNumber.Visibility = 
						System.Windows.Visibility.Collapsed;
					owner.statusBarModemStatusSyncing.Visibility = 
						System.Windows.Visibility.Collapsed;
					owner.statusBarModemSignalLevel.Text = "";
					owner.Cursor = System.Windows.Input.Cursors.Arrow;
					owner.buttonConnect.SetResourceReference(System.Windows.
						FrameworkElement.ToolTipProperty, "buttonConnectToolTip");
					owner.buttonConnectImage.Source = new System
						.Windows.Media.Imaging.BitmapImage(new System.Uri(
						"pack://application:,,,/WintoolNET209;component/Images/232_Connect.png"
						));
				}
			}
		}
		
		private sealed class ModemShutdown {
			public int cmdRetry;
			public MainWindow owner;
			
			/// <summary>
			/// Releases generalMutex, hangs up an active data call, then ends the process.
			/// </summary>
			public void HangUpAndExit() {
				byte[] buffer;
				int bytesRead;
				string command;
				int step;
				// Release throws SemaphoreFullException when the count is already at its maximum.
				// That case is ignored so shutdown goes on.
				try { owner.generalMutex.Release(); }
				catch (System.Threading.SemaphoreFullException) { }
				try {
					if (MainWindow.DataCallConnectionActive) {
						buffer = new byte[200];
						bytesRead = 0;
						command = "";
						step = 0;
						cmdRetry = 0;
						owner.Dispatcher.Invoke(new System.Action(
							() => {
								owner.LoadingControl.Visibility = 
									System.Windows.Visibility.Visible;
								return;
							}
						));
						// The Hayes "+++" escape needs a guard time of silence around it. It is
						// sent without a line ending.
						System.Threading.Thread.Sleep(3000);
						while (step < 2) {
							switch (step) {
							case 0:
								cmdRetry++;
								command = "+++";
								owner.SerialPortWriteReadSafe(System.Text.Encoding.ASCII.GetBytes(command), 0, command.Length, 30000, ref buffer, ref bytesRead);
								if (System.Text.Encoding.ASCII.GetString(buffer, 0, bytesRead).Contains("OK")) {
									step++;
									cmdRetry = 0;
								}
								else {
									System.Threading.Thread.Sleep(1000);
									// After five failed escapes, ATH is still sent.
									if (cmdRetry == 5) { step++; cmdRetry = 0; }
								}
								break;
							case 1:
								cmdRetry++;
								command = "ATH\r\n";
								owner.SerialPortWriteReadSafe(System.Text.Encoding.ASCII.GetBytes(command), 0, command.Length, 30000, ref buffer, ref bytesRead);
								if (System.Text.Encoding.ASCII.GetString(buffer, 0, bytesRead).Contains("OK")) {
									step++;
									MainWindow.DataCallConnectionActive = false;
								}
								// ATH gets two tries. DataCallConnectionActive is cleared only on
								// OK.
								if (cmdRetry == 2) { step++; }
								break;
							}
						}
					}
					// Close and exit run on the UI thread whether or not the hang-up succeeded.
					owner.Dispatcher.Invoke(new System.Action(
						() => {
							owner._COMPort.Close();
							System.Environment.Exit(0);
							return;
						}
					));
				}
				catch { }
			}
		}
		
		private enum ModBusSlaveFunctions : int {
			
			SerialSetup = 0,
			
			DeviceSetup = 1,
			
			Measure = 2,
			
			ConnectionParameters = 3,
			
			FirmwareUpgrade = 4,
		}

	}
}
