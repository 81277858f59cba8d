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
		private sealed partial class bb {
			public void qt() {
				byte[] buffer;
				int bytesRead;
				string command;
				int step;
				string response;
				int signalQuality;
				System.Action showConnecting = null;
				System.Action showDialing = null;
				System.Action showConnected = null;
				System.Action showSyncing = null;
				buffer = new byte[200];
				bytesRead = 0;
				command = "";
				step = 0;
				cmdRetry = 0;
				MainWindow.GSMSignalStrength = "";
				try {
					while (step < 6) {
						int currentStep = step;
						switch (currentStep) {
						case 0:
							cmdRetry++;
							System.Windows.Threading.Dispatcher connectingDispatcher = qr.Dispatcher;
							if (showConnecting == null) {
								showConnecting = new System.Action(() => {
									qr.statusBarModemStatusClosed.Visibility = 
										System.Windows.Visibility.Collapsed;
									qr.statusBarModemStatusClosing.Visibility = 
										System.Windows.Visibility.Collapsed;
									qr.statusBarModemStatusConnected.Visibility = 
										System.Windows.Visibility.Collapsed;
									qr.statusBarModemStatusConnecting.Visibility = 
										System.Windows.Visibility.Visible;
									qr.statusBarModemStatusDialing.Visibility = 
										System.Windows.Visibility.Collapsed;
									qr.statusBarModemDialNumber.Visibility = 
										System.Windows.Visibility.Collapsed;
									qr.statusBarModemStatusSyncing.Visibility = 
										System.Windows.Visibility.Collapsed;
									return;
								} );
							}
							connectingDispatcher.Invoke(showConnecting, new object[0]);
							command = "ATE0\r\n";
							qr.SerialPortWriteReadSafe(System.Text.Encoding.ASCII.GetBytes(command), 0, command.Length, 500, ref buffer, ref bytesRead);
							if (bytesRead > 0 && System.Text.Encoding.ASCII.GetString(buffer, 0, bytesRead).Contains("OK")) {
								step++;
								cmdRetry = 0;
							}
							else if (cmdRetry == 4) { step = 6; }
							break;
						case 1:
							if (WintoolNET209.Classes.Modem.Initialization != "") {
								cmdRetry++;
								command = WintoolNET209.Classes.Modem.Initialization + "\r\n";
								qr.SerialPortWriteReadSafe(System.Text.Encoding.ASCII.GetBytes(command), 0, command.Length, 2000, ref buffer, ref bytesRead);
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
							command = "AT+CR=1\r\n";
							qr.SerialPortWriteReadSafe(System.Text.Encoding.ASCII.GetBytes(command), 0, command.Length, 2000, ref buffer, ref bytesRead);
							if (bytesRead > 0) {
								if (System.Text.Encoding.ASCII.GetString(buffer, 0, bytesRead).Contains("OK")) { step++; cmdRetry = 0; }
								else { System.Threading.Thread.Sleep(1000); }
							}
							if (cmdRetry == 5) { step = 6; }
							break;
						case 3:
							cmdRetry++;
							command = "AT+CREG?\r\n";
							qr.SerialPortWriteReadSafe(System.Text.Encoding.ASCII.GetBytes(command), 0, command.Length, 2000, ref buffer, ref bytesRead);
							if (bytesRead > 0) {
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
							qr.SerialPortWriteReadSafe(System.Text.Encoding.ASCII.GetBytes(command), 0, command.Length, 2000, ref buffer, ref bytesRead);
							if (bytesRead > 0) {
								if (System.Text.Encoding.ASCII.GetString(buffer, 0, bytesRead).Contains("CSQ")) {
									response = System.Text.Encoding.ASCII.GetString(buffer, 0, bytesRead);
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
							MainWindow.DataCallConnectionActive = true;
							System.Windows.Threading.Dispatcher dialingDispatcher = qr.Dispatcher;
							if (showDialing == null) {
								showDialing = new System.Action(() => {
									qr.statusBarModemDialNumber.Text = WintoolNET209.Classes.Modem.
										PhoneNumber;
									qr.statusBarModemStatusClosed.Visibility = 
										System.Windows.Visibility.Collapsed;
									qr.statusBarModemStatusClosing.Visibility = 
										System.Windows.Visibility.Collapsed;
									qr.statusBarModemStatusConnected.Visibility = 
										System.Windows.Visibility.Collapsed;
									qr.statusBarModemStatusConnecting.Visibility = 
										System.Windows.Visibility.Collapsed;
									qr.statusBarModemStatusDialing.Visibility = 
										System.Windows.Visibility.Visible;
									qr.statusBarModemDialNumber.Visibility = 
										System.Windows.Visibility.Visible;
									qr.statusBarModemStatusSyncing.Visibility = 
										System.Windows.Visibility.Collapsed;
									return;
								} );
							}
							dialingDispatcher.Invoke(showDialing, new object[0]);
							MainWindow.dw.WriteLog("[Write Serial]: " + command);
							qr.SerialPortWrite(System.Text.Encoding.ASCII.GetBytes(command), 0, command.Length);
							while (true) {
								qr.SerialPortRead(60000, ref buffer, ref bytesRead);
								if (bytesRead <= 0) {
									break;
								}
								MainWindow.dw.WriteLog("[Read Serial]: " + System.Text.Encoding.ASCII.GetString(buffer, 0, bytesRead));
								if (System.Text.Encoding.ASCII.GetString(buffer, 0, bytesRead).Contains("CONNECT")) {
									step++;
									System.Windows.Threading.Dispatcher connectedDispatcher = qr.Dispatcher;
									if (showConnected == null) {
										showConnected = new System.Action(() => {
											qr.statusBarModemStatusClosed
												.Visibility = System
												.Windows.Visibility.Collapsed;
											qr.statusBarModemStatusClosing
												.Visibility = System
												.Windows.Visibility.Collapsed;
											qr.statusBarModemStatusConnected
												.Visibility = System
												.Windows.Visibility.Visible;
											qr.statusBarModemStatusConnecting
												.Visibility = System
												.Windows.Visibility.Collapsed;
											qr.statusBarModemStatusDialing
												.Visibility = System
												.Windows.Visibility.Collapsed;
											qr.statusBarModemDialNumber
												.Visibility = System
												.Windows.Visibility.Collapsed;
											qr.statusBarModemStatusSyncing
												.Visibility = System
												.Windows.Visibility.Collapsed;
											if (MainWindow.GSMSignalStrength != "")
												qr.statusBarModemSignalLevel
													.Text = MainWindow.GSMSignalStrength;
											return;
										} );
									}
									connectedDispatcher.Invoke(showConnected, new object[0]);
									break;
								}
								if (!System.Text.Encoding.ASCII.GetString(buffer, 0, bytesRead).Contains("SYNC")) {
									System.Threading.Thread.Sleep(1000);
									break;
								}
								System.Windows.Threading.Dispatcher syncingDispatcher = qr.Dispatcher;
								if (showSyncing == null) {
									showSyncing = new System.Action(
										() => {
											qr.statusBarModemStatusClosed.Visibility = 
												System.Windows.Visibility.Collapsed;
											qr.statusBarModemStatusClosing.Visibility = 
												System.Windows.Visibility.Collapsed;
											qr.statusBarModemStatusConnected.Visibility = 
												System.Windows.Visibility.Collapsed;
											qr.statusBarModemStatusConnecting.Visibility = 
												System.Windows.Visibility.Collapsed;
											qr.statusBarModemStatusDialing.Visibility = 
												System.Windows.Visibility.Collapsed;
											qr.statusBarModemDialNumber.Visibility = 
												System.Windows.Visibility.Collapsed;
											qr.statusBarModemStatusSyncing.Visibility = 
												System.Windows.Visibility.Visible;
											return;
										}
									);
								}
								syncingDispatcher.Invoke(
									showSyncing,
									new object[0]
								);
							}
							// A dial that never reached CONNECT leaves no data call up.
							if (step == 5 && cmdRetry == 2) { step = 6; MainWindow.DataCallConnectionActive = false; }
							break;
						}
					}
				}
				catch (System.Exception ex) when (!(ex is System.Threading.ThreadAbortException)) { MainWindow.DataCallConnectionActive = false; }
				qr.Dispatcher.Invoke(new System.Action(FinishConnect), new object[0]);
			}
			
			private void qu() {
				qr.LoadingControl.Visibility = System.Windows.Visibility.Visible;
				qr.gridMain.IsEnabled = false;
				qr.statusBarModemStatusClosed.Visibility = 
					System.Windows.Visibility.Collapsed;
				qr.statusBarModemStatusClosing.Visibility = 
					System.Windows.Visibility.Visible;
				qr.statusBarModemStatusConnected.Visibility = 
					System.Windows.Visibility.Collapsed;
				qr.statusBarModemStatusConnecting.Visibility = 
					System.Windows.Visibility.Collapsed;
				qr.statusBarModemStatusDialing.Visibility = 
					System.Windows.Visibility.Collapsed;
				qr.statusBarModemDialNumber.Visibility = 
					System.Windows.Visibility.Collapsed;
				qr.statusBarModemStatusSyncing.Visibility = 
					System.Windows.Visibility.Collapsed;
				qr.statusBarModemSignalLevel.Text = "";
			}
			
			private void qv() {
				qr._COMPort.Close();
				if (qr.statusBarPort.Visibility == System.Windows.Visibility.Visible)
					qr.statusBarPortStatusClosed.Visibility = 
						System.Windows.Visibility.Visible;
				qr.statusBarPortStatus.Visibility = System.Windows.Visibility.Collapsed;
				if (WintoolNET209.Classes.Modem.UseModem) {
					qr.statusBarModemStatusClosed.Visibility = 
						System.Windows.Visibility.Visible;
					qr.statusBarModemStatusClosing.Visibility = 
						System.Windows.Visibility.Collapsed;
					qr.statusBarModemStatusConnected.Visibility = 
						System.Windows.Visibility.Collapsed;
					qr.statusBarModemStatusConnecting.Visibility = 
						System.Windows.Visibility.Collapsed;
					qr.statusBarModemStatusDialing.Visibility = 
						System.Windows.Visibility.Collapsed;
					qr.statusBarModemDialNumber.Visibility = 
						System.Windows.Visibility.Collapsed;
					qr.statusBarModemStatusSyncing.Visibility = 
						System.Windows.Visibility.Collapsed;
					qr.statusBarModemSignalLevel.Text = "";
				}
				qr.statusBarTxStatus.Fill = System.Windows.Media.
					Brushes.Gray;
				qr.statusBarRxStatus.Fill = System.Windows.Media.
					Brushes.Gray;
				qr.Cursor = System.Windows.Input.Cursors.Arrow;
				qr.LoadingControl.Visibility = System.Windows.Visibility.Hidden;
				qr.gridMain.IsEnabled = true;
				qr.buttonAddDevice.IsEnabled = true;
				if (MainWindow.isAdministrator)
					qr.buttonRemoveDevice.IsEnabled = true;
			}
			
			private void FinishConnect() {
				qr.LoadingControl.Visibility = System.Windows.Visibility.Hidden;
				qr.gridMain.IsEnabled = true;
				qr.buttonAddDevice.IsEnabled = true;
				if (MainWindow.isAdministrator)
					qr.buttonRemoveDevice.IsEnabled = true;
				if (MainWindow.DataCallConnectionActive) {
					if (qr.tabControlMain.SelectedItem is System.Windows.Controls.TabItem) {
					string tabName;
						if ((tabName = ((System.Windows.Controls.TabItem)qr.tabControlMain.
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
					qr._COMPort.Close();
					if (qr.statusBarPort.Visibility == System.Windows.Visibility.Visible)
						qr.statusBarPortStatusClosed.Visibility = 
							System.Windows.Visibility.Visible;
					qr.statusBarPortStatus.Visibility = System.Windows.Visibility.Collapsed;
					qr.statusBarModemStatusClosed.Visibility = 
						System.Windows.Visibility.Visible;
					qr.statusBarModemStatusClosing.Visibility = 
						System.Windows.Visibility.Collapsed;
					qr.statusBarModemStatusConnected.Visibility = 
						System.Windows.Visibility.Collapsed;
					qr.statusBarModemStatusConnecting.Visibility = 
						System.Windows.Visibility.Collapsed;
					qr.statusBarModemStatusDialing.Visibility = 
						System.Windows.Visibility.Collapsed;
					qr.statusBarModemDialNumber.Visibility = 
						System.Windows.Visibility.Collapsed;
					qr.statusBarModemStatusSyncing.Visibility = 
						System.Windows.Visibility.Collapsed;
					qr.statusBarModemSignalLevel.Text = "";
					qr.Cursor = System.Windows.Input.Cursors.Arrow;
					qr.buttonConnect.SetResourceReference(System.Windows.
						FrameworkElement.ToolTipProperty, "buttonConnectToolTip");
					qr.buttonConnectImage.Source = new System
						.Windows.Media.Imaging.BitmapImage(new System.Uri(
						"pack://application:,,,/WintoolNET209;component/Images/232_Connect.png"
						));
				}
			}
		}
		
		private sealed class bc {
			public int cmdRetry;
			public MainWindow rb;
			
			public void rc() {
				byte[] buffer;
				int bytesRead;
				string command;
				int step;
				System.Action showLoading = null;
				System.Action closeAndExit = null;
				try { rb.generalMutex.Release(); }
				catch (System.Threading.SemaphoreFullException) { }
				try {
					if (MainWindow.DataCallConnectionActive) {
						buffer = new byte[200];
						bytesRead = 0;
						command = "";
						step = 0;
						cmdRetry = 0;
						System.Windows.Threading.Dispatcher loadingDispatcher = rb.Dispatcher;
						if (showLoading == null) {
							showLoading = new System.Action(
								() => {
									rb.LoadingControl.Visibility = 
										System.Windows.Visibility.Visible;
									return;
								}
							);
						}
						loadingDispatcher.Invoke(
							showLoading,
							new object[0]
						);
						System.Threading.Thread.Sleep(3000);
						while (step < 2) {
							int currentStep = step;
							switch (currentStep) {
							case 0:
								cmdRetry++;
								command = "+++";
								rb.SerialPortWriteReadSafe(System.Text.Encoding.ASCII.GetBytes(command), 0, command.Length, 30000, ref buffer, ref bytesRead);
								if (System.Text.Encoding.ASCII.GetString(buffer, 0, bytesRead).Contains("OK")) {
									step++;
									cmdRetry = 0;
								}
								else {
									System.Threading.Thread.Sleep(1000);
									if (cmdRetry == 5) { step++; cmdRetry = 0; }
								}
								break;
							case 1:
								cmdRetry++;
								command = "ATH\r\n";
								rb.SerialPortWriteReadSafe(System.Text.Encoding.ASCII.GetBytes(command), 0, command.Length, 30000, ref buffer, ref bytesRead);
								if (System.Text.Encoding.ASCII.GetString(buffer, 0, bytesRead).Contains("OK")) {
									step++;
									MainWindow.DataCallConnectionActive = false;
								}
								if (cmdRetry == 2) { step++; }
								break;
							}
						}
					}
					System.Windows.Threading.Dispatcher exitDispatcher = rb.Dispatcher;
					if (closeAndExit == null) {
						closeAndExit = new System.Action(
							() => {
								rb._COMPort.Close();
								System.Environment.Exit(0);
								return;
							}
						);
					}
					exitDispatcher.Invoke(
						closeAndExit,
						new object[0]
					);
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
