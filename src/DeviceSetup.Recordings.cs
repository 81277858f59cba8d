/*
 * Downloads an instrument's stored recordings over Modbus into a CSV file and manages the enabled
 * state and analog-output sliders of the setup page. DownloadRecordings runs on a worker thread
 * while holding _downloadingRecordingsMutex and with recordingsRefreshTimer stopped. It builds the
 * header and column count with GetFileHeader, derives a record size from that count, reads records
 * in chunks from the RECORDING NEXT register, and turns each record into one CSV row through
 * ConvertTimestamp and the per-mode value parsers. Rows go to a file with an incomplete-caption
 * suffix, which is renamed to the chosen name only when every record arrives. GetNextQuery
 * separately groups adjacent registers into single read requests.
 */
#region Using directives

using System;
using System.IO;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Automation;
using Microsoft.Win32;
using System.Threading;
using WintoolNET209.Classes;
using System.Windows.Interop;
using System.Linq;
using System.Globalization;

#endregion

namespace WintoolNET209
{
	public partial class DeviceSetup : UserControl, IUserControlInvoke
	{
        #region Recordings

		private void DownloadRecordings(bool EnergyCountersDownload = false)
		{
			// One Variable per recording-parameter combo box, built on the UI thread before the
			// worker starts so it never touches the controls; the item Tag is the code, and a code
			// of 0 marks an unused slot that the header and the parser both skip.
			Variable[] variableArray = new Variable[24];
			for (int i=0; i<24; ++i)
			{
				variableArray[i] = new Variable(cbRTmAM_RCParameterVariable[i].Text, (int)((System.Windows.Controls.ComboBoxItem)cbRTmAM_RCParameterVariable[i].SelectedItem).Tag);
			}

			var saveFileDialog = new Microsoft.Win32.SaveFileDialog();

			saveFileDialog.RestoreDirectory = true;
			saveFileDialog.Filter = "CSV files (*.csv)|*.csv";

			if (EnergyCountersDownload)
			{
				saveFileDialog.FileName = CurrentDevice.SerialNumber + "_EC_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv";
			}
			else if (CurrentDevice.options.recordingMode == Options.RecordingMode.RTmAM_EC)
			{
				saveFileDialog.FileName = CurrentDevice.SerialNumber + "_mAM_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv";
			}
			else
			{
				saveFileDialog.FileName = CurrentDevice.SerialNumber + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv";
			}

			if (saveFileDialog.ShowDialog() == true)
			{
				// All reading and writing runs on a separate thread so the dialog and UI stay
				// responsive; UI values are read back only through Dispatcher.Invoke.
				new Thread(new ThreadStart(delegate
				{
					// Writing goes to a name with "_" plus the incomplete caption inserted before
					// the extension, so an interrupted download never takes the final name; e.g.
					// "123_20240101.csv" is written as "123_20240101_<caption>.csv".
					using (StreamWriter outputFile = new StreamWriter(saveFileDialog.FileName.Insert(saveFileDialog.FileName.LastIndexOf('.'), "_" + FindResource("captionIncomplete"))))
					{
						// The mutex is taken before the timer stops, so two downloads cannot
						// overlap, and it is released in finally even if a read or parse throws.
						_downloadingRecordingsMutex.WaitOne();
						try
						{
							recordingsRefreshTimer.Stop();
							_gui.DownloadRecordings(true, EnergyCountersDownload);

							EnableSetupOperation();

							//Look up RECORDING NEXT address
							ModbusRegister recordingParam = SearchParameter("RECORDING NEXT", CurrentDevice.MBSetupRegisters);

							int RecordsPerPeek = 0, RecordSize = 0, TotalParameters;
							byte[] RecordInit;
							// TotalParameters comes from the same header logic that names the
							// columns, so the record size below matches the number of values each
							// row will hold.
							string line = GetFileHeader(out TotalParameters, variableArray, EnergyCountersDownload);
							outputFile.WriteLine(line);
							// Each unit of RecordSize matches two bytes that the parser consumes:
							// the 4-byte timestamp counts as 2 units, a 2-byte value as 1, and a
							// 4-byte counter as 2. Example: Extended with 4 parameters gives 2 +
							// 4*3 = 14.
							switch (CurrentDevice.options.recordingMode)
							{
								case Options.RecordingMode.Basic:
									RecordSize = 2 + TotalParameters; //2 bytes initial stamp + 1 byte per parameter
									break;
								case Options.RecordingMode.Extended:
									RecordSize = 2 + TotalParameters * 3; //2 bytes initial stamp + 3 byte per parameter
									break;
								case Options.RecordingMode.RTmAM_EC:
									if (EnergyCountersDownload)
									{
										RecordSize = 2 * (1 + TotalParameters); //2 bytes initial stamp + 2 bytes per parameter
									}
									else
									{
										RecordSize = 2 + TotalParameters * 3;
									}
									break;
							}

							int TotalRecords = 0;
							// Whole records per request, capped at 124 units; e.g. RecordSize 14
							// gives 124/14 = 8 records, and energy counters with 17 parameters
							// give 2*18 = 36, so 3 records.
							RecordsPerPeek = 124 / RecordSize;
							if (EnergyCountersDownload)
							{
								// The start command is sent before the count is read, with a last
								// byte of 2 for energy counters and 1 for normal recordings.
								RecordInit = new Byte[] { 0x00, 0x00, 0x00, 0x02 };
								WriteRegister(RecordInit, "RECORDING DOWNLOAD START");
								// The record count is read from the UI text box; if it does not
								// parse, TotalRecords stays 0, the loop is skipped, and the file
								// holds only the header and is still renamed as complete.
								this.Dispatcher.Invoke(new Action(() => Int32.TryParse(txtBoxSetupRecordingsNumberOfRecordsEC.Text, out TotalRecords)));

							}
							else
							{
								RecordInit = new Byte[] { 0x00, 0x00, 0x00, 0x01 };
								WriteRegister(RecordInit, "RECORDING DOWNLOAD START");
								this.Dispatcher.Invoke(new Action(() => Int32.TryParse(txtBoxSetupRecordingsNumberOfRecords.Text, out TotalRecords)));
							}

							int RecordingsRead = 0;

							_gui.ProgressBarRecordsUpdate(0, 0, TotalRecords - RecordingsRead + 1);

							int runs = 0;
							// The stop event is polled without waiting, so a stop request is seen
							// once per request, between chunks.
							while (RecordingsRead < TotalRecords && !stopDownloadEvent.WaitOne(0))
							{
								// The last chunk is shortened to the records still missing; e.g. 8
								// per request with 3 left reads only 3.
								int akt_records = RecordsPerPeek;

								//Only download the needed number of recordings
								while (akt_records > TotalRecords - RecordingsRead)
								{
									akt_records--;
								}

								ParentMainWindow.ReadRegisters(CurrentDevice,
													 recordingParam.Address,
													 (Byte)(akt_records * RecordSize),
													 ref ParentMainWindow.ReceivedData,
													 ref ParentMainWindow.ReceivedBytes,
													 5);

								// A reply with no bytes advances nothing, so the same chunk is
								// requested again on the next pass.
								if (ParentMainWindow.ReceivedBytes > 0)
								{
									runs++;

									// A set high bit in the function-code byte is a Modbus
									// exception reply; the loop ends there and the file keeps its
									// incomplete name.
									if ((ParentMainWindow.ReceivedData[1] & 0x80) != 0) //Error code
										break;

									// Data starts after the address, function-code and byte-count
									// bytes of the reply.
									int bIndex = 3;
									for (int i = 0; i < akt_records; i++)
									{
										//Show progress
										_gui.ProgressBarRecordsIncrement();

										//Only recordingMode == EXTENDED or BASIC
										if (CurrentDevice.options.recordingMode == Options.RecordingMode.Basic || CurrentDevice.options.recordingMode == Options.RecordingMode.Extended)
										{
											// Index 0 is the timestamp and 1..72 are the names
											// built by GetParameter; the bytes in the reply follow
											// this same order.
											for (int k = 0; k < 73; k++)
											{
												string p = GetParameter(k);

												//time stamp has longer bytes than parameters, normally 4
												int ParamSize;
												if (k == 0)
												{
													ParamSize = 4;
												}
												else
												{
													//If Basic mode, discard SYS + parameters
													if (CurrentDevice.options.recordingMode == Options.RecordingMode.Basic && (p.StartsWith("S") || !p.Contains("AVG")))
													{
														continue;
													}

													ParamSize = 2;
												}

												//integer parameters
												UInt64 Value = 0;

												//concatenate energy bytes to int value
												if (k == 0)
												{
													ConvertTimestamp(ref bIndex, ParamSize, out DateTime timestamp, out line);
												}
												else
												{
													//find Instrument's parameter name match in list of parameters in record
													for (int j = 1; j < CurrentDevice.RecordingParameters.Length; j++)
														if (p == CurrentDevice.RecordingParameters[j].Name)
														{
															//check if parameter is to be discarded in recordings
															if (((int)CurrentDevice.RecordingMask & (1 << CurrentDevice.RecordingParameters[j].MaskPos)) == 0)
																break;
															else
															{
																//concatenate parameter's bytes (high to low order)
																for (int s = 0; s < ParamSize; s++)
																{
																	Value = Value << 8;
																	Value += ParentMainWindow.ReceivedData[bIndex];
																	bIndex++;
																}

																double value = (double)Value;

																// Raw counts are scaled against the parameter's full
																// scale and rounded to 3 decimals; e.g. full scale
																// 500 with raw 20000 gives 500*(20000*0.005)/100000
																// = 0.5, written as "0.500".
																line += WintoolNET209.Measure.GetDouble((WintoolNET209.Measure.GetFullScale(CurrentDevice, CurrentDevice.RecordingParameters[j].Name)*(value*0.005))/100000, 3).ToString("0.000", CultureInfo.InvariantCulture) + ";";
																break;
															}
														}
												}
											}
										}
										else
										{
											//read time stamp

											int ParamSize = 4;

											//concatenate energy bytes to int value
											ConvertTimestamp(ref bIndex, ParamSize, out DateTime timestamp, out line);

											if (EnergyCountersDownload)
											{
												//Get the energy counters (4 bytes)
												ParamSize = 4;
												for (int k = 0; k < TotalParameters; k++)
												{
													//reverse endianness
													Array.Reverse(ParentMainWindow.ReceivedData, bIndex, ParamSize);

													Single value = BitConverter.ToSingle(ParentMainWindow.ReceivedData, bIndex);
													bIndex += 4;

													// Counters are stored in tenths; e.g. a float of
													// 1234 is written as "123.4".
													line += WintoolNET209.Measure.GetDouble((value*0.1), 1).ToString("0.0", CultureInfo.InvariantCulture) + ";";
												}
											}
											else
											{
												//Read the parameters
												ParamSize = 2;

												for (int j = 0; j < variableArray.Length; ++j)
												{
													//Variable cannot be empty
													if (variableArray[j].Code != 0)
													{
														// Each active variable carries MIN, AVG and MAX in
														// that order, matching the three header columns
														// GetFileHeader writes for it.
														for (int k = 0; k < 3; ++k)
														{
															//reverse endianness
															Array.Reverse(ParentMainWindow.ReceivedData, bIndex, ParamSize);

															// Values are signed 16-bit, so negative readings are
															// kept.
															Int16 value = BitConverter.ToInt16(ParentMainWindow.ReceivedData, bIndex);
															bIndex += 2;


															// Example: full scale 230 and raw 2000 give
															// 230*(2000*0.005)/100 = 23, written as "23.000".
															line += WintoolNET209.Measure.GetDouble((WintoolNET209.Measure.GetFullScale(CurrentDevice, variableArray[j].Name) * (value * 0.005))/100, 3).ToString("0.000", CultureInfo.InvariantCulture) + ";";
														}
													}
												}
											}
										}

										outputFile.WriteLine(line);

										RecordingsRead++;
									}
								}
							}

							// The file is closed before the copy, so the whole contents are
							// flushed and the file is not held open while it is copied.
							outputFile.Close();

							//In case record is complete, remove incomplete suffix
							if (RecordingsRead == TotalRecords)
							{
								// The complete file overwrites any file already at the chosen
								// name, and then the temporary copy is removed.
								File.Copy(saveFileDialog.FileName.Insert(saveFileDialog.FileName.LastIndexOf('.'), "_" + FindResource("captionIncomplete")), saveFileDialog.FileName, true);
								File.Delete(saveFileDialog.FileName.Insert(saveFileDialog.FileName.LastIndexOf('.'), "_" + FindResource("captionIncomplete")));
							}

							//Finish downloading
							_gui.DownloadRecordings(false, EnergyCountersDownload);
							// The timer is restarted only on this path; if something above throws,
							// the timer stays stopped, although the mutex is still released.
							recordingsRefreshTimer.Start();
						}
						finally
						{
							_downloadingRecordingsMutex.ReleaseMutex();
						}
					}
				})).Start();
			}
		}
		/// <summary>
		/// Reads ParamSize bytes from bIndex as a big-endian count of seconds since the Unix epoch,
		/// moves bIndex past them and starts a CSV row with the date and time columns.
		/// </summary>
		private void ConvertTimestamp(ref int bIndex, int ParamSize, out DateTime timestamp, out string line)
		{
			UInt64 Value = 0;

			// The length check stops at the end of the buffer, so a short reply gives a smaller
			// value instead of throwing.
			for (int s = 0; s < ParamSize && bIndex < ParentMainWindow.ReceivedData.Length; s++)
			{
				Value = Value << 8;
				Value += ParentMainWindow.ReceivedData[bIndex];
				bIndex++;
			}

			//Instrument not initialized
			if (Value == 0)
			{
				// A zero timestamp is replaced with a fixed value, so the row shows that fixed
				// date rather than the epoch itself.
				Value = 946684800;
			}

			timestamp = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(Value);
			line = timestamp.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) + ";";
			line += timestamp.ToString("HH:mm:ss", CultureInfo.InvariantCulture) + ";";

			// Invoke is synchronous, so the worker waits until the UI thread has shown the date
			// being downloaded.
			this.Dispatcher.Invoke(new Action(() =>
			{
				lblRecordingDownloadStatus.Content = FindResource("labelDownloadingFrom") + " " + new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(Value).ToString("dd/MM/yy,HH:mm:ss", CultureInfo.InvariantCulture);
			}));
		}

		/// <summary>
		/// Maps a record slot to its parameter name; slot 0 is the timestamp and yields "". For j =
		/// i-1: j/24 picks P, Q or S, j/6%4 picks phase 1-3 or SYS, j/3%2 picks + or -, and j%3
		/// picks MIN, AVG or MAX. Example: i=10 gives j=9, which is P, 2, -, MIN, so "P2-MIN"; i=72
		/// gives "SSYS-MAX".
		/// </summary>
		private static string GetParameter(int i)
		{
			string parameterName = "";
			if (i > 0)
			{
				int j = i - 1;

				switch (j / 3 / 8)
				{
					case 0:
						parameterName = "P";
						break;
					case 1:
						parameterName = "Q";
						break;
					case 2:
						parameterName = "S";
						break;
				}
				switch (j / 3 / 2 % 4)
				{
					case 0:
					case 1:
					case 2:
						parameterName += (j / 3 / 2 % 4 + 1).ToString();
						break;
					case 3:
						parameterName += "SYS";
						break;
				}
				if (j / 3 % 2 == 0)
				{
					parameterName += "+";
				}
				else
				{
					parameterName += "-";
				}

				switch (j % 3)
				{
					case 0:
						parameterName += "MIN";
						break;
					case 1:
						parameterName += "AVG";
						break;
					case 2:
						parameterName += "MAX";
						break;
				}
			}

			return parameterName;
		}

		/// <summary>
		/// Builds the CSV header row and returns, through TotalParameters, the number of values per
		/// record that DownloadRecordings uses to size each record.
		/// </summary>
		private String GetFileHeader(out int TotalParameters, Variable[] variableArray, bool energyCounters)
		{
			TotalParameters = 0;
			String line = FindResource("captionDate") + ";" + FindResource("captionTime") + ";";
			string parameterName = "";
			if (CurrentDevice.options.recordingMode == Options.RecordingMode.RTmAM_EC)
			{
				if (energyCounters)
				{
					// Energy-counter columns are fixed lists chosen by apparent-counter mode and
					// wiring. TotalParameters must equal the number of names in each list, because
					// one 4-byte counter is read per column.
					switch (CurrentDevice.options.apparentCounters)
					{
						case Options.ApparentCounters.SeparateLC:
							switch (CurrentDevice.wiringMode)
							{
								case Device.WiringMode.Phase3_Wires3_CT2:
								case Device.WiringMode.Phase3_Wires3_CT3:
									line += " +Wh; -Wh; WhBAL; +VAh-C; -VAh-C; +VAh-L; -VAh-L; VAhBAL-C; VAhBAL-L; VAhBAL; +varh-C; -varh-C; +varh-L; -varh-L; varhBAL-C; varhBAL-L; varhBALTOT;";
									TotalParameters = 17;
									break;
								case Device.WiringMode.Phase3_Wires4_CT3:
									line += " +Wh1; -Wh1; +Wh2; -Wh2; +Wh3; -Wh3; +Wh; -Wh; WhBAL; +VAh1-C; -VAh1-C; +VAh1-L; -VAh1-L; +VAh2-C; -VAh2-C; +VAh2-L; -VAh2-L; +VAh3-C; -VAh3-C; +VAh3-L; -VAh3-L; +VAh-C; -VAh-C; +VAh-L; -VAh-L; VAhBAL-C; VAhBAL-L; VAhBAL; +varh1-C; -varh1-C; +varh1-L; -varh1-L; +varh2-C; -varh2-C; +varh2-L; -varh2-L; +varh3-C; -varh3-C; +varh3-L; -varh3-L; +varh-C; -varh-C; +varh-L; -varh-L; varhBAL-C; varhBAL-L; varhBALTOT; ";
									TotalParameters = 47;
									break;
								case Device.WiringMode.Phase1:
									line += " +Wh1; -Wh1; WhBAL; +VAh1-C; -VAh1-C; +VAh1-L; -VAh1-L; VAhBAL-C; VAhBAL-L; VAhBAL; +varh1-C; -varh1-C; +varh1-L; -varh1-L; varhBAL-C; varhBAL-L; varhBALTOT; ";
									TotalParameters = 17;
									break;
								default:
									line += "Wiring Mode of instrument is not implemented in this PC software";
									TotalParameters = 0;
									// For an unhandled wiring mode a message box is shown and
									// TotalParameters is 0, so records then carry only a
									// timestamp.
									MessageBox.Show("Wiring Mode of instrument is not implemented in this PC software " + new System.NotImplementedException().Message);
									break;
							}


							break;
						case Options.ApparentCounters.Total:
							switch (CurrentDevice.wiringMode)
							{
								case Device.WiringMode.Phase3_Wires3_CT2:
								case Device.WiringMode.Phase3_Wires3_CT3:
									line += " +Wh; -Wh; WhBAL; +VAh; -VAh; VAhBAL; +varh-C; -varh-C; +varh-L; -varh-L; varhBAL-C; varhBAL-L; varhBALTOT;";
									TotalParameters = 13;
									break;
								case Device.WiringMode.Phase3_Wires4_CT3:
									line += " +Wh1; -Wh1; +Wh2; -Wh2; +Wh3; -Wh3; +Wh; -Wh; WhBAL; +VAh1; -VAh1; +VAh2; -VAh2; +VAh3; -VAh3; +VAh; -VAh; VAhBAL; +varh1-C; -varh1-C; +varh1-L; -varh1-L; +varh2-C; -varh2-C; +varh2-L; -varh2-L; +varh3-C; -varh3-C; +varh3-L; -varh3-L; +varh-C; -varh-C; +varh-L; -varh-L; varhBAL-C; varhBAL-L; varhBALTOT;";
									TotalParameters = 37;
									break;
								case Device.WiringMode.Phase1:
									line += " +Wh1; -Wh1; WhBAL; +VAh1; -VAh1; VAhBAL; +varh1-C; -varh1-C; +varh1-L; -varh1-L; varhBAL-C; varhBAL-L; varhBALTOT;";
									TotalParameters = 13;
									break;
								default:
									line += "Wiring Mode of instrument is not implemented in this PC software";
									line += "Apparent counters mode of instrument is not implemented in this PC software";
									TotalParameters = 0;
									MessageBox.Show("Apparent counters mode of instrument is not implemented in this PC software " + new System.NotImplementedException().Message);
									break;
							}
							break;
					}
				}
				else
				{

					// mAM mode: each variable with a nonzero code counts once in TotalParameters
					// but adds three columns, which matches the three values per parameter in its
					// record size.
					TotalParameters = variableArray.Count(x => x.Code != 0);
					foreach (Variable item in variableArray)
					{
						if (item.Code != 0)
						{
							line += string.Format("{0}-MIN;", item.Name);
							line += string.Format("{0}-AVG;", item.Name);
							line += string.Format("{0}-MAX;", item.Name);
						}
					}
				}
			}
			else
			{
				// The 24 indices use the same scheme as GetParameter without MIN, AVG or MAX: i/8
				// picks P, Q or S, i/2%4 picks the phase or SYS, and i%2 picks the sign. Example:
				// i=13 gives "Q3-".
				for (int i = 0; i < 24; i++)
				{
					parameterName = "";
					switch (i / 8)
					{
						case 0:
							parameterName = "P";
							break;
						case 1:
							parameterName = "Q";
							break;
						case 2:
							parameterName = "S";
							break;
					}
					switch (i / 2 % 4)
					{
						case 0:
						case 1:
						case 2:
							parameterName += (i / 2 % 4 + 1).ToString();
							break;
						case 3:
							parameterName += "SYS";
							break;
					}
					if (i % 2 == 0)
					{
						parameterName += "+";
					}
					else
					{
						parameterName += "-";
					}

					switch (CurrentDevice.options.recordingMode)
					{
						case Options.RecordingMode.Basic:
							// Basic never records S quantities, the same rule the parser applies.
							if (parameterName.StartsWith("S"))
							{
								continue;
							}
							else
							{
								// The search runs over every matching entry, and each one with its
								// mask bit set adds one AVG column and one parameter.
								for (int j = 0; j < CurrentDevice.RecordingParameters.Length; j++)
									if (parameterName + "MIN" == CurrentDevice.RecordingParameters[j].Name)
									{
										//check if parameter is to be discarded in recordings
										if (((int)CurrentDevice.RecordingMask & (1 << CurrentDevice.RecordingParameters[j].MaskPos)) == 0)
											continue;
										else
										{
											TotalParameters++;
											line += parameterName + "AVG;";
										}
									}
							}


							break;
						case Options.RecordingMode.Extended:
							for (int j = 0; j < CurrentDevice.RecordingParameters.Length; j++)
								if (parameterName + "MIN" == CurrentDevice.RecordingParameters[j].Name)
								{
									//check if parameter is to be discarded in recordings
									if (((int)CurrentDevice.RecordingMask & (1 << CurrentDevice.RecordingParameters[j].MaskPos)) == 0)
										break;
									else
									{
										TotalParameters++;
										// Extended adds three columns but counts one parameter,
										// because the record size multiplies TotalParameters by 3.
										line += parameterName + "min;" + parameterName + "AVG;" + parameterName + "MAX;";
										break;
									}
								}

							break;
					}
				}
			}

			return line;
		}

		/// <summary>
		/// Builds one read request from registers starting at index, joining following registers
		/// while each starts right where the last one ended, uses the same function code and keeps
		/// the total words within the protocol's limit. Index is left on the first register not
		/// included, so repeated calls walk the whole array. Example: registers at 100 (2 words),
		/// 102 (1 word) and 110 give one request for 100 with 3 words, leaving index on 110.
		/// </summary>
		private void GetNextQuery(ModbusRegister[] registers, ref SerialMessage message, ref int index)
		{
			//query address 1 will provide the number of bytes allowed to receive in next query
			int MaxBytes = 0;
			int start = index;
			int add = registers[index].Address;
			Message.FunctionCode funcCode = registers[index].functionCode;
			int cSize = 0;

			//Defines the size of the answer according with different protocols
			switch (CurrentDevice.ModbusMode)
			{
				case Device.ModbusModes.RTU:
				case Device.ModbusModes.RTUOverTCP:
					MaxBytes = CurrentDevice.MaxReadRTU;
					break;
				case Device.ModbusModes.ASCII:
					MaxBytes = CurrentDevice.MaxReadASCII;
					break;
				case Device.ModbusModes.MODBUSTCP:
					MaxBytes = CurrentDevice.MaxReadTCP;
					break;
			}
			// The first register is always included, even if it alone is over the limit or the
			// mode set no limit (MaxBytes 0).
			do
			{
				cSize += registers[index].SizeInWords;
				add += registers[index].SizeInWords;
				index++;
			}
			while (index < registers.Length && registers[index].Address == add && registers[index].SizeInWords + cSize <= MaxBytes && registers[index].functionCode == funcCode);

			// The request gives cSize words and expects cSize*2 data bytes in the reply.
			message = new SerialMessage(CurrentDevice.ModbusAddress, funcCode, registers[start].Address, cSize, (Byte)(cSize * 2), null);
		}

		#endregion

		#region Setup

		/// <summary>
		/// Enables all setup buttons; the erase buttons are enabled only when their record counts
		/// are above zero.
		/// </summary>
		internal void UnlockSetup()
		{
			this.btnGeneralUpdate.IsEnabled = true;
			this.btnSyncDateTime.IsEnabled = true;
			this.btnOutputUpdate.IsEnabled = true;
			this.btnAnalogOutputUpdate.IsEnabled = true;
			this.btnRecSetupUpdate.IsEnabled = true;
			this.btnRecSetupUpdateEC.IsEnabled = true;
			this.btnReset.IsEnabled = true;
			this.btnInputUpdate.IsEnabled = this.btnSetPointUpdateAll.IsEnabled = this.btnTimeOfUseUpdate.IsEnabled =
				this.btnTimeOfUseHolidaysUpdate.IsEnabled = this.btnRecProgrammingUpdate.IsEnabled = this.btnRecordingReset.IsEnabled =
				this.btnWaveformCaptureRecordingUpdateAll.IsEnabled = this.btnApplyChanges.IsEnabled = true;
			// If a count text does not parse, the exception is swallowed and the erase buttons not
			// yet reached keep their previous state.
			try
			{
				if (Int32.Parse(this.txtBoxSetupRecordingsNumberOfRecords.Text) > 0)
					this.btnRecErase.IsEnabled = true;

				if (Int32.Parse(this.txtBoxSetupRecordingsNumberOfRecordsEC.Text) > 0)
					this.btnRecEraseEC.IsEnabled = true;
				// Erase-all needs both erase buttons enabled, so both recording types must hold
				// records.
				if ((this.btnRecErase.IsEnabled) && (this.btnRecEraseEC.IsEnabled))
				{
					this.btnRecEraseAll.IsEnabled = true;
				}
			}
			catch
			{ }
		}

		/// <summary>
		/// Disables every button that UnlockSetup enables, the erase buttons included, so the two
		/// calls mirror each other.
		/// </summary>
		internal void LockSetup()
		{
			this.btnGeneralUpdate.IsEnabled = false;
			this.btnSyncDateTime.IsEnabled = false;
			this.btnOutputUpdate.IsEnabled = false;
			this.btnAnalogOutputUpdate.IsEnabled = false;
			this.btnRecSetupUpdate.IsEnabled = false;
			this.btnRecSetupUpdateEC.IsEnabled = false;
			this.btnReset.IsEnabled = false;
			this.btnInputUpdate.IsEnabled = this.btnSetPointUpdateAll.IsEnabled = this.btnTimeOfUseUpdate.IsEnabled =
				this.btnTimeOfUseHolidaysUpdate.IsEnabled = this.btnRecProgrammingUpdate.IsEnabled = this.btnRecordingReset.IsEnabled =
				this.btnWaveformCaptureRecordingUpdateAll.IsEnabled = this.btnApplyChanges.IsEnabled = false;
			this.btnRecErase.IsEnabled = false;
			this.btnRecEraseEC.IsEnabled = false;
			this.btnRecEraseAll.IsEnabled = false;
		}

		/// <summary>
		/// Keeps min at or below max by moving the other slider to meet the one being dragged, then
		/// refreshes the range label.
		/// </summary>
		private void sliderValue_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			//Prevent Min > Max
			if (sender as Slider == sliderAOMinValue)
			{
				if (sliderAOMinValue.Value > sliderAOMaxValue.Value)
				{
					sliderAOMaxValue.Value = sliderAOMinValue.Value;
				}
			}
			else if (sender as Slider == sliderAOMaxValue)
			{
				if (sliderAOMaxValue.Value < sliderAOMinValue.Value)
				{
					sliderAOMinValue.Value = sliderAOMaxValue.Value;
				}
			}
			ShowAOLimits();
		}

		private void ShowAOLimits()
		{
			int minValue = (int)sliderAOMinValue.Value;
			int maxValue = (int)sliderAOMaxValue.Value;

			string minAux, maxAux;

			minAux = WintoolNET209.Measure.FormatString(CurrentDevice, cbAnalogOutputVariable.Text, (int)(minValue), "-");
			maxAux = WintoolNET209.Measure.FormatString(CurrentDevice, cbAnalogOutputVariable.Text, (int)(maxValue), "-");
			// Power-factor sliders use a folded scale: values below 1000 are shown negated and
			// values from 1000 up as 2000 minus the value; e.g. 800 shows as -800 and 1200 as 800.
			// The name is read from the selected item's Content here instead of Text.
			if (cbAnalogOutputVariable.Text.Contains("TPF") || cbAnalogOutputVariable.Text.Contains("DPF"))
			{
				if (minValue < 1000)
				{
					minAux = WintoolNET209.Measure.FormatString(CurrentDevice, (cbAnalogOutputVariable.SelectedItem as ComboBoxItem).Content.ToString(), (int)(-minValue), "-");
				}
				else
				{
					minAux = WintoolNET209.Measure.FormatString(CurrentDevice, (cbAnalogOutputVariable.SelectedItem as ComboBoxItem).Content.ToString(), (int)(2000 - minValue), "-");
				}
				if (maxValue < 1000)
				{
					maxAux = WintoolNET209.Measure.FormatString(CurrentDevice, (cbAnalogOutputVariable.SelectedItem as ComboBoxItem).Content.ToString(), (int)(-maxValue), "-");
				}
				else
				{
					maxAux = WintoolNET209.Measure.FormatString(CurrentDevice, (cbAnalogOutputVariable.SelectedItem as ComboBoxItem).Content.ToString(), (int)(2000 - maxValue), "-");

				}
			}
			this.lblAORange.Content = "(" + minAux + " - " + maxAux + ")";
		}

		/// <summary>
		/// Each wheel notch moves the slider by SmallChange, up or down by wheel direction; WPF
		/// keeps Value within Minimum and Maximum.
		/// </summary>
		private void sliderValue_MouseWheel(object sender, MouseWheelEventArgs e)
		{
			Slider slider = sender as Slider;
			if (e.Delta < 0)
			{
				slider.Value = slider.Value > slider.Minimum ? slider.Value - slider.SmallChange : slider.Minimum;
			}
			else
			{
				slider.Value = slider.Value < slider.Maximum ? slider.Value + slider.SmallChange : slider.Maximum;
			}
		}

		#endregion
	}
}
