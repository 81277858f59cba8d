using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO.Ports;
using System.Threading;
using System.Timers;
using WintoolNET209.Classes;

using System.IO;
using System.Windows.Threading;
using System.Reflection;
using System.Runtime.InteropServices;
using WintoolNET209.Windows;
using System.Net.Sockets;

namespace WintoolNET209
{
    public partial class MainWindow : Window, IUserControlNotification
    {
        /// <summary>
        /// This method makes all paramenters configurations in a modbus message and send means of serial port
        /// to read registers in a specified modbus slave.
        /// </summary>
        /// <param name="dev">A <see cref="Device"/> that's the instrument which requires the register reading.</param>
        /// <param name="startAddress">An <see cref="System.Int32"/> that indicates wich is the address of the 
        /// first register to be read.</param>
        /// <param name="words">An <see cref="System.Byte"/> that indicates the number of words to be read.</param>
        /// <param name="retries">An <see cref="System.Int32"/> that indicates the number o retries allowed to be executed 
        /// by this method.</param>
        public void ReadRegisters(Device dev, int startAddress, Byte words, ref byte[] ReceivedData, ref int rxBytes, int retries)
        {
            // Frame buffer sized for a full Modbus PDU plus header. Only the first messageLength
            // bytes are sent.
            byte[] message = new byte[512];
            byte messageLength = 0;
            switch (dev.ModbusMode)
            {
                case Device.ModbusModes.RTU:
                case (Device.ModbusModes.ASCII):
                    // RTU/ASCII request is the bare PDU: slave address, function, address and
                    // count. CRC or LRC framing is not added here.
                    message[0] = dev.ModbusAddress;
                    // Function 0x04 is Read Input Registers.
                    message[1] = 0x04;
                    // Start address and word count go big-endian, high byte first, as Modbus
                    // requires. Example: 0x1234 becomes 0x12, 0x34.
                    message[2] = (byte)(startAddress >> 8);
                    message[3] = (byte)startAddress;
                    // words is a byte, so the high byte is always 0 and at most 255 words are
                    // requested here.
                    message[4] = (byte)(words >> 8);
                    message[5] = (byte)words;
                    messageLength = 6;
                    SendMessageOverSerial(message, messageLength, dev, 0, 0, false, retries, ref rxBytes, ref ReceivedData);
                    break;
                case Device.ModbusModes.RTUOverTCP:
                    message[0] = dev.ModbusAddress;
                    message[1] = 0x04;
                    message[2] = (byte)(startAddress >> 8);
                    message[3] = (byte)startAddress;
                    message[4] = (byte)(words >> 8);
                    message[5] = (byte)words;
                    messageLength = 6;
                    SendMessageOverTCP(message, messageLength, dev, 0, 0, false, retries, ref rxBytes, ref ReceivedData);
                    break;
                case (Device.ModbusModes.MODBUSTCP):
                    // Modbus TCP MBAP header: transaction id (2 bytes), protocol id 0 (2 bytes),
                    // then the length (2 bytes).
                    message[0] = (byte)(TransactionID >> 8);
                    // Post-increment: this request carries the current id and the next request
                    // gets a new one. Only the low byte is stored here.
                    message[1] = (byte)TransactionID++;
                    message[2] = 0;
                    message[3] = 0;
                    message[4] = 0;
                    // MBAP length counts the unit id plus the PDU: 1 + 1 + 2 + 2 = 6 bytes.
                    message[5] = 6;
                    message[6] = dev.ModbusAddress;
                    message[7] = 0x04;
                    message[8] = (byte)(startAddress >> 8);
                    message[9] = (byte)startAddress;
                    message[10] = (byte)(words >> 8);
                    message[11] = (byte)words;
                    messageLength = 12;
                    SendMessageOverTCP(message, messageLength, dev, 0, 0, false, retries, ref rxBytes, ref ReceivedData);
                    break;
            }
        }
        /// <summary>
        /// This method makes all paramenters configurations in a modbus message and send means of serial port
        /// to write registers in a specified modbus slave.
        /// </summary>
        /// <param name="dev">A <see cref="Device"/> that's the instrument which requires the register reading.</param>
        /// <param name="startAddress">An <see cref="System.Int32"/> that indicates wich is the address of the 
        /// first register to be written.</param>
        /// <param name="words">An <see cref="System.Byte"/> that indicates the number of words to be written.</param>
        /// <param name="data">An <see cref="System.Byte[]"/> vector that contains the words to be written.</param>
        public void WriteRegisters(Device dev, int startAddress, Byte words, byte[] data)
        {
            // Frame buffer for Write Multiple Registers. words * 2 data bytes follow the header,
            // so data must hold at least words * 2 bytes.
            byte[] message = new byte[512];
            byte messageLength = 0;
            switch (dev.ModbusMode)
            {
                case Device.ModbusModes.RTU:
                case (Device.ModbusModes.ASCII):                    
                    message[0] = dev.ModbusAddress;
                    // Function 0x10 is Write Multiple Registers.
                    message[1] = 0x10;
                    message[2] = (byte)(startAddress >> 8);
                    message[3] = (byte)(startAddress);
                    message[4] = (byte)(words >> 8);
                    message[5] = (byte)words;
                    // Byte count field. Example: 3 words give 6 data bytes.
                    message[6] = (byte)(words * 2);
                    for (int i = 0; i < words * 2; i++)
                        message[7 + i] = data[i];
                    // PDU length is 7 header bytes plus the byte count. Example: 3 words give 7 +
                    // 6 = 13.
                    messageLength = (byte)(7 + message[6]);            
                    // The retry count is fixed at 3 for writes. The reply goes into the shared
                    // ReceivedBytes/ReceivedData fields.
                    SendMessageOverSerial(message, messageLength, dev, 0, 0, false, 3, ref ReceivedBytes, ref ReceivedData);
                    break;
                case Device.ModbusModes.RTUOverTCP:
                    message[0] = dev.ModbusAddress;
                    message[1] = 0x10;
                    message[2] = (byte)(startAddress >> 8);
                    message[3] = (byte)(startAddress);
                    message[4] = (byte)(words >> 8);
                    message[5] = (byte)words;
                    message[6] = (byte)(words * 2);
                    for (int i = 0; i < words * 2; i++)
                        message[7 + i] = data[i];
                    messageLength = (byte)(7 + message[6]);
                    SendMessageOverTCP(message, messageLength, dev, 0, 0, false, 3, ref ReceivedBytes, ref ReceivedData);
                    break;
                case (Device.ModbusModes.MODBUSTCP):
                    message[0] = (byte)(TransactionID >> 8);
                    message[1] = (byte)TransactionID++;
                    message[2] = 0x00;
                    message[3] = 0x00;
                    message[4] = 0x00;
                    // MBAP length is the unit id plus function, address, count and byte-count
                    // fields (7) plus the data. Example: 2 words give 7 + 4 = 11.
                    message[5] = (byte)(7 + words * 2);
                    message[6] = dev.ModbusAddress;
                    message[7] = 0x10;
                    message[8] = (byte)(startAddress >> 8);
                    message[9] = (byte)(startAddress);
                    message[10] = (byte)(words >> 8);
                    message[11] = (byte)words;
                    message[12] = (byte)(words * 2);
                    for (int i = 0; i < words * 2; i++)
                        message[13 + i] = data[i];
                    // Total frame is the 6-byte MBAP header plus the 7-byte PDU head plus the
                    // data. Example: 2 words give 13 + 4 = 17.
                    messageLength = (byte)(13 + words * 2);
                    SendMessageOverTCP(message, messageLength, dev, 0, 0, false, 3, ref ReceivedBytes, ref ReceivedData);
                    break;
            }
        }
        /// <summary>
        /// This method makes all paramenters configurations for each equipment in a modbus message and send means of 
        /// serial port to read registers in a specified modbus slave.
        /// </summary>
        /// <param name="dev">A <see cref="Device"/> that's the instrument which requires measurements.</param>
        /// <param name="startRegister">An <see cref="System.Int32"/> that indicates wich is the index of the 
        /// first measurement-corresponding-type modbus register in the reading.</param>
        /// <param name="endRegister">An <see cref="System.Int32"/> that indicates wich is the index of the 
        /// last measurement-corresponding-type modbus register in the reading.</param>
        public void UpdateMeasurements(Device dev, int startRegister, int endRegister, int retries)
        {
            byte[] message = new byte[512];
            byte messageLength = 0;
            // The span runs from the address of the first register to the end of the last one.
            // Registers between start and end are read even if not listed.
            int startAddress = dev.MBRegisters[startRegister].Address;
            // Example: start at 100, end at 104 with a 2-word size gives 104 - 100 + 2 = 6 words.
            // This needs the end address to be at or above the start address.
            int inputWords = dev.MBRegisters[endRegister].Address - dev.MBRegisters[startRegister].Address + dev.MBRegisters[endRegister].SizeInWords;
            // A coil register (the energy counter's OUT OF RANGE bits) cannot be read as input
            // registers: it is read with Read Coils, its size being the number of coils.
            byte functionCode = (byte)(dev.MBRegisters[startRegister].functionCode == Message.FunctionCode.ReadCoil ? 0x01 : 0x04);
            switch (dev.ModbusMode)
            {
                case Device.ModbusModes.RTU:
                case (Device.ModbusModes.ASCII):
                    message[0] = dev.ModbusAddress;
                    message[1] = functionCode;
                    message[2] = (byte)(startAddress >> 8);
                    message[3] = (byte)(startAddress);
                    message[4] = (byte)(inputWords >> 8);
                    message[5] = (byte)(inputWords);
                    messageLength = 6;
                    // MeasuredValues = true, so the start and end register indexes are passed
                    // through to the reply handling.
                    SendMessageOverSerial(message, messageLength, dev, startRegister, endRegister, true, retries, ref ReceivedBytes,
                        ref ReceivedData);
                    break;
                case Device.ModbusModes.RTUOverTCP:
                    message[0] = dev.ModbusAddress;
                    message[1] = functionCode;
                    message[2] = (byte)(startAddress >> 8);
                    message[3] = (byte)(startAddress);
                    message[4] = (byte)(inputWords >> 8);
                    message[5] = (byte)(inputWords);
                    messageLength = 6;
                    SendMessageOverTCP(message, messageLength, dev, startRegister, endRegister, true, retries, ref ReceivedBytes,
                        ref ReceivedData);
                    break;
                case Device.ModbusModes.MODBUSTCP:
                    message[0] = (byte)(TransactionID >> 8);
                    message[1] = (byte)TransactionID++;
                    message[2] = 0x00;
                    message[3] = 0x00;
                    message[4] = 0x00;
                    // MBAP length is again 6: unit id plus the 5-byte read PDU.
                    message[5] = 0x06;
                    message[6] = dev.ModbusAddress;
                    message[7] = functionCode;
                    message[8] = (byte)(startAddress >> 8);
                    message[9] = (byte)(startAddress);
                    message[10] = (byte)(inputWords >> 8);
                    message[11] = (byte)(inputWords);
                    messageLength = 12;
                    SendMessageOverTCP(message, messageLength, dev, startRegister, endRegister, true, retries, ref ReceivedBytes,
                        ref ReceivedData);
                    break;
            }
        }
        /// <summary>
        /// This is the method capable of send a packet means of serial port, and wait for answer.
        /// </summary>
        /// <param name="message">The <see cref="System.Byte[]"/> array containing the bytes to be sent.</param>
        /// <param name="message_length">The <see cref="System.Byte"/> indicating the length of the bytes to be sent.</param>
        /// <param name="_dev">The <see cref="Device"/> indicating which device is going to receive this packet.</param>
        /// <param name="Start">An <see cref="System.Int32"/> indicating the index of the first register of the corresponding equipment to
        /// be first in this queery..</param>
        /// <param name="End">An <see cref="System.Int32"/> indicating the index of the last register of the corresponding equipment to
        /// be last in this queery.</param>
        /// <param name="MeasuredValues">A <see cref="System.Boolean"/> indicating if this query is for measurement registers reading.</param>
        /// <param name="NumberOfRetries">An <see cref="System.Int32"/> indicating the number of retries that are allowed to this query.</param>
        /// <param name="rxBytes">An <see cref="System.Int32"/> where the number of bytes recived are going to be given.</param>
        /// <param name="rxBuffer">A <see cref="System.Byte"/> array where all bytes recived are going to be given.</param>
        private void SendMessageOverSerial(byte[] message, byte message_length, Device _dev, int Start, int End,
            bool MeasuredValues, int NumberOfRetries, ref int rxBytes, ref byte[] rxBuffer)
        {
            // The exchange itself (framing, retries, reply check and decoding) is SerialExchange.Run.
            SerialExchange exchange = new SerialExchange();

            // Is the serial port opened?
            if (!_COMPort.IsOpen)
            {
                // With the port closed, pending threads and semaphores are reset so that no caller
                // stays blocked on them.
                ResetThreadsAndSemaphores();
                return;
            }

            // Set the timeout for the serial port read method. If the wintool's connected to a modem, the timeout is 10s.
            if (DataCallConnectionActive)
                exchange.timeout = 10000;
            else
                exchange.timeout = 1000;

            // Copy the original message and its lenght to the exchange, which restores the
            // message from it before every attempt.
            Array.Copy(message, exchange.OriginalMessageArray, message_length);
            exchange.OriginalMessageLength = message_length;
            exchange.message = message;
            exchange.owner = this;
            exchange._dev = _dev;
            exchange.Start = Start;
            exchange.End = End;
            exchange.MeasuredValues = MeasuredValues;
            exchange.NumberOfRetries = NumberOfRetries;

            // The exchange runs on its own thread and takes generalMutex once for the whole
            // request. The caller joins it, so this method still blocks until the reply or the
            // last timeout.
            SerialPortWriteThread = new Thread(exchange.Run);
            try
            {
                // The thread number only makes each thread name unique for debugging.
                SerialPortWriteThread.Name = "SerialPortWriteThread" + ThreadNumber.ToString();
                ThreadNumber++;
                SerialPortWriteThread.Start();
                SerialPortWriteThread.Join();
                rxBytes = exchange._rxBytes;
                // The exchange's receive buffer is copied into the caller's buffer. rxBuffer must be at
                // least 520 bytes or the copy throws, and the empty catch swallows it.
                exchange._rxBuffer.CopyTo(rxBuffer, 0);
            }
            catch
            {

            }
        }
        public void SerialPortConfig(int BaudRate, int DataBits, Parity parity, StopBits stopBits, bool saveInConfig)
        {
            _COMPort.BaudRate = BaudRate;
            _COMPort.DataBits = DataBits;
            _COMPort.Parity = parity;
            _COMPort.StopBits = stopBits;

            if (saveInConfig == true)
            {
                // The port name and baud rate are saved together with the current modem settings,
                // so they are persisted as a set.
                SetSerialCOMPortParameters(_COMPort.PortName, BaudRate, Modem.UseModem, Modem.GSMModem, Modem.PhoneNumber, Modem.Initialization);
                // This can be called from worker threads, so the combo box is updated through the
                // dispatcher.
                this.Dispatcher.Invoke((System.Action)(() =>
                {
                    serialSetupWindow.comboBoxBaudrate.Text = _COMPort.BaudRate.ToString();

                }));
            }
        }
        private void SerialPortWriteRead(byte[] message, int start, int length, int timeout, ref byte[] rxBuffer, ref int rxIndex)
        {
            if (_COMPort.IsOpen == true)
            {
                // Write in the port.
                SerialPortWrite(message, start, length);

                // Try to read from the port.
                SerialPortRead(timeout, ref rxBuffer, ref rxIndex);
            }
            else
            {
                // The message box is shown only once until the port is opened again. This avoids
                // one popup per queued request.
                if (SerialPortClosedMessageShowed == false)
                {
                    SerialPortClosedMessageShowed = true;
                    // The port's closed...
                    System.Windows.MessageBox.Show((string)this.FindResource("messageSerialPortClosed"));
                }
                ResetThreadsAndSemaphores();
                // Aborting the calling thread ends the worker's request chain once the port has
                // gone.
                Thread.CurrentThread.Abort();
            }
        }
        public void SerialPortWriteReadSafe(byte[] message, int start, int length, int timeout, ref byte[] rxBuffer, ref int rxIndex)
        {
            if (_COMPort.IsOpen == true)
            {
                // Blocking wait: only one request/response exchange may use the port at a time.
                generalMutex.WaitOne();

                // The bytes are logged as ASCII. This is readable for Modbus ASCII, while binary
                // RTU frames show as raw characters.
                dw.WriteLog("[Write Serial]: " + Encoding.ASCII.GetString(message, start, length));
                // Write in the port.
                SerialPortWrite(message, start, length);

                // Try to read from the port.
                SerialPortRead(timeout, ref rxBuffer, ref rxIndex);
                if (rxIndex > 0)
                    dw.WriteLog("[Read Serial]: " + Encoding.ASCII.GetString(rxBuffer, 0, rxIndex));

                // A release here without a matching earlier wait would throw
                // SemaphoreFullException if the semaphore is already full.
                generalMutex.Release();
            }
            else
            {
                if (SerialPortClosedMessageShowed == false)
                {
                    SerialPortClosedMessageShowed = true;
                    // The port's closed...
                    System.Windows.MessageBox.Show((string)this.FindResource("messageSerialPortClosed"));
                }
                ResetThreadsAndSemaphores();
                Thread.CurrentThread.Abort();
            }
        }
        private void SerialPortWrite(byte[] message, int start, int length)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // The TX LED is lit on the UI thread. ledTimer is started here to turn it back
                // off.
                statusBarTxStatus.Fill = Brushes.Red;
                ledTimer.Start();
            }));

            // Stale input is discarded before sending, so that leftover bytes are not read as this
            // request's reply.
            _COMPort.DiscardInBuffer();
            _COMPort.Write(message, start, length);
        }
        private void SerialPortRead(int Timeout, ref byte[] RxMessage, ref int RxIndex)
        {
            bool blCaptureNewData = true;
            // Silence of this many ms after data ends the frame. A modem link gets 300 ms because
            // of its larger gaps.
            int MinimumTimeToWaitCommStart = 50;
            DateTime Start;
            int i = 0;

            RxIndex = 0;
            Start = System.DateTime.Now;

            // Clear any earlier stop request so that it does not cut short this read.
            threadStop.Reset();

            if (DataCallConnectionActive == true)
                MinimumTimeToWaitCommStart = 300;

            // Poll in 5 ms steps until the first byte arrives or the full timeout passes.
            while (_COMPort.BytesToRead == 0)
            {
                if (System.DateTime.Now.Subtract(Start).TotalMilliseconds >= (double)Timeout)
                {
                    break;
                }
                Thread.Sleep(5);
            }

            // Each received byte resets Start, so Timeout applies to the gap between bytes, not to
            // the whole reply.
            while (blCaptureNewData && System.DateTime.Now.Subtract(Start).TotalMilliseconds < (double)Timeout)
            {
                blCaptureNewData = false;

                while (_COMPort.BytesToRead > 0)
                {
                    if (threadStop.WaitOne(0))
                        break;

                    // Reading stops once the buffer is full, so bytes past the buffer length are
                    // not read.
                    if (RxIndex >= RxMessage.Length)
                        break;

                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        statusBarRxStatus.Fill = Brushes.Red;
                    }));                    

                    Start = System.DateTime.Now;
                    RxMessage[RxIndex++] = (byte)_COMPort.ReadByte();
                    blCaptureNewData = true;
                }

                // Wait up to the minimum gap in 10 ms steps. This both gives trailing bytes time
                // to arrive and lets a stop request break in.
                for (i = 0; i < MinimumTimeToWaitCommStart; i = i + 10)
                {
                    threadStop.WaitOne(10);
                    if (_COMPort.BytesToRead > 0)
                        break;
                }
                // i reaches the limit only when the loop ran out without new data. Example: 50 ms
                // gives five waits, and then i is 50.
                if (i == MinimumTimeToWaitCommStart)
                    break; // No new data was received within the minimum wait time
            }
            this.Dispatcher.Invoke(new Action(() =>
            {
                statusBarRxStatus.Fill = Brushes.Gray;
            }));
        }
        private void SendMessageOverTCP(byte[] message, byte message_length, Device _dev, int Start, int End,
            bool MeasuredValues, int NumberOfRetries, ref int rxBytes, ref byte[] rxBuffer)
        {
            // The exchange itself (connection, framing, retries, reply check and decoding) is TcpExchange.Run.
            TcpExchange exchange = new TcpExchange();
            exchange.rxData = new byte[512 + 8]; // Added 8 bytes just in case MODBUS RTU over TCP
            exchange.owner = this;
            exchange.message = message;
            exchange.message_length = message_length;
            exchange._dev = _dev;
            exchange.Start = Start;
            exchange.End = End;
            exchange.MeasuredValues = MeasuredValues;
            exchange.NumberOfRetries = NumberOfRetries;

            // Sends the message in a different thread to avoid the method to be blocked..
            SendOverTCPThread = new Thread(exchange.Run);
            try
            {
                // Start up the thread.
                SendOverTCPThread.Start();

                // Halt the excution until the thread finishes.
                SendOverTCPThread.Join();

                rxBytes = exchange._rxBytes;
                // Run leaves the reply, without the Modbus TCP header, in the shared ReceivedData.
                Array.Copy(ReceivedData, rxBuffer, exchange._rxBytes);
            }
            catch (ThreadStartException)
            {

            }           
        }
        /// <summary>
        /// CRC-16/MODBUS: initial value 0xFFFF with the reflected polynomial 0xA001. The result is
        /// written low byte first, as RTU frames send it.
        /// </summary>
        public static void GetCRC(byte[] message, int messageLength, ref byte[] CRC)
        {
            UInt16 fcs = 0xFFFF;  // initialize          

            for (int i = 0; i < (messageLength); i++)
            {
                fcs = (UInt16)(fcs ^ message[i]);

                for (int j = 0; j < 8; j++)
                {
                    char xorFlag = (char)(fcs & 0x0001);
                    fcs >>= 1;
                    // The mask has no effect on a 16-bit unsigned value that was just shifted
                    // right; it keeps bit 15 clear.
                    fcs &= 0x7fff;

                    if (xorFlag == (char)0x0001)
                        fcs = (UInt16)(fcs ^ 0xa001);
                }
            }            
            CRC[1] = (byte)((fcs >> 8) & 0xFF);
            CRC[0] = (byte)(fcs & 0xFF);
        }
        /// <summary>
        /// Modbus ASCII LRC: the 8-bit sum of the bytes, then the two's complement. Example: a sum
        /// of 0x10 gives 0xEF + 1 = 0xF0.
        /// </summary>
        public static void GetLRC(byte[] data, int dataLength, ref byte LRC)
        {
            int i;
            byte LSByte = 0;
            byte tempLRC = 0xFF;

            for (i = 0; i < (int)dataLength; i++)
                LSByte = (byte)(LSByte + data[i]);

            // Clearing each bit of 0xFF that is set in the sum is the same as the bitwise
            // complement ~LSByte.
            for (i = 0; i < 8; i++)
            {
                if ((LSByte & (1 << i)) > 0)
                    tempLRC = (byte)(tempLRC & ~(1 << i));
            }

            // The increment completes the two's complement. The byte wraps, so a sum of 0 gives 0.
            tempLRC++;

            LRC = tempLRC;
        }
        private void ButtonConnect_Click(object sender, RoutedEventArgs e)
        {
            if (_COMPort.IsOpen == true)
            {
                try
                {
                    // Release any blocked resource.
                    ResetThreadsAndSemaphores();

                    // If there's a write thread running, abort it.
                    try
                    {
                        // A null or finished thread throws here, and the empty catch ignores it.
                        SerialPortWriteThread.Abort();
                    }
                    catch { }

                    // Update the connection button and status bar.
                    buttonConnect.SetResourceReference(System.Windows.Controls.Button.ToolTipProperty, "buttonConnectToolTip");
                    buttonConnectImage.Source = new BitmapImage(new Uri(@"pack://application:,,,/WintoolNET209;component/Images/232_Connect.png", UriKind.Absolute));

                    // Close the comm port.
                    closeModemThread = new Thread(() =>
                    {
                        // Waits up to 1 s for a running exchange to give the port back. ModemLink.HangUp
                        // then releases the mutex (also one left held by the aborted write
                        // thread), hangs up a data call and closes the port.
                        generalMutex.WaitOne(1000);
                        new ModemLink { owner = this }.HangUp();
                    });

                    closeModemThread.Start();
                }
                catch (Exception Ex)
                {
                    System.Windows.MessageBox.Show(Ex.Message);
                }
            }
            else
            {
                try
                {
                    _COMPort.PortName = _AppSetupParameters.COMPortName;
                    _COMPort.BaudRate = _AppSetupParameters.COMBaudRate;
                    // SerialComPort shares the same SerialPort instance as _COMPort.
                    SerialComPort = _COMPort;
                    try
                    {
                        _COMPort.Open();
                        SerialPortClosedMessageShowed = false;
                        statusBarPortStatus.Text = _COMPort.PortName + "/" + _COMPort.BaudRate.ToString() + "bps";
                        statusBarPortStatusClosed.Visibility = Visibility.Collapsed;

                        if (statusBarPort.Visibility == Visibility.Visible)
                            statusBarPortStatus.Visibility = Visibility.Visible;
                        statusBarTxStatus.Fill = Brushes.Gray;
                        statusBarRxStatus.Fill = Brushes.Gray;
                    }
                    catch
                    {
                        System.Windows.MessageBox.Show((string)this.FindResource("messageCantOpenSerialPort").ToString());
                        return;
                    }

                    // Update the connection button and status bar.
                    buttonConnectImage.Source = new BitmapImage(new Uri(@"pack://application:,,,/WintoolNET209;component/Images/232_Disconnect.png", UriKind.Absolute));
                    buttonConnect.SetResourceReference(System.Windows.Controls.Button.ToolTipProperty, "buttonDisconnectToolTip");

                    // Release any blocked resource.
                    ResetThreadsAndSemaphores();

                    // Release the general mutex that control the COM port. Just in case.
                    try
                    {
                        // The mutex is released even though this code did not take it. Being
                        // already full is expected and ignored.
                        generalMutex.Release();
                    }
                    catch (SemaphoreFullException)
                    {

                    }

                    // Use the modem if needed.
                    if (Modem.UseModem == true)
                    {
                        LoadingControl.Visibility = System.Windows.Visibility.Visible;
                        gridMain.IsEnabled = false;
                        buttonAddDevice.IsEnabled = false;
                        buttonRemoveDevice.IsEnabled = false;
                        initModemThread = new Thread(() =>
                        {
                            // The dial-up (ModemLink.Dial) runs on this thread, so the window keeps
                            // responding. Each modem command takes generalMutex itself, so it is
                            // only waited for here, up to 5 s, not held. Dial shows each modem state
                            // and ends in FinishConnect, which restores the controls.
                            if (generalMutex.WaitOne(5000))
                            {
                                generalMutex.Release();
                                new ModemLink { owner = this }.Dial();
                            }
                            else
                            {
                                this.Dispatcher.Invoke((System.Action)(() =>
                                {
                                    System.Windows.MessageBox.Show("There's no GSM modem available");
                                    // Calling the handler again with the port open closes it
                                    // again, undoing the connect.
                                    ButtonConnect_Click(null, null);
                                }));
                            }
                        });
                        initModemThread.Start();
                    }
                    
 
                }
                catch (Exception Ex)
                {
                    System.Windows.MessageBox.Show(Ex.Message);
                }
                // Without a modem, the controls are enabled at once and the active tab refreshes
                // its data. With a modem, this is done after init.
                if (Modem.UseModem == false)
                {
                    gridMain.IsEnabled = true;
                    buttonAddDevice.IsEnabled = true;
                    if (isAdministrator == true)
                        buttonRemoveDevice.IsEnabled = true;

                    // The query is chosen by the XAML name of the selected tab. Renaming a tab
                    // breaks this match.
                    switch (((System.Windows.Controls.TabItem)tabControlMain.SelectedItem).Name.ToString())
                    {
                        case "tabItemMeasure":
                            measureWindow.QueryMeasure(null, null);
                            break;
                        case "tabItemGen":
                            deviceSetupWindow.QuerySetupRegisters(null, null);
                            break;
                    }
                }  
            }
        }
        private void _COMPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {

        }
        private void menuItem_Click(object sender, RoutedEventArgs e)
        {
            string Option = ((MenuItem)sender).Name;
            string InstrumentName = Option;
            TreeViewItem selectedItem = SerialCOM;

            // Menu item names are expected as prefix_id_Option. The text between the first two
            // underscores is the device id, and the text after the last one is the action.
            Int32 endIndex = InstrumentName.IndexOf('_');

            InstrumentName = InstrumentName.Substring(endIndex + 1);
            InstrumentName = InstrumentName.Substring(0, InstrumentName.IndexOf('_'));

            Option = Option.Substring(Option.LastIndexOf('_') + 1);

            // int.Parse throws if the id part is not numeric.
            Device dev = GetDeviceFromList(int.Parse(InstrumentName));            

            switch (Option)
            {
                case "Rename":
                    EditInstrument editInstrument = new EditInstrument(dev.Id);
                    if (editInstrument.ShowDialog() == true)
                    {
                        ConfigFile(null, dev, "", false);
                        foreach (TreeViewItem item in Devices.Items)
                        {
                            if (item.Name == "Instrument_" + dev.Id.ToString())
                            {
                                item.Header = dev.Name;
                            }
                        }
                    }
                    break;
                case "Delete":
                    DeviceList.Remove(dev);
                    // jj keeps the index of the removed node, so that the node now at that index,
                    // or the one before it, gets selected.
                    int jj = 0;
                    int jjj = 0;
                    foreach (TreeViewItem item in Devices.Items)
                    {
                        if (item.Name == "Instrument_" + dev.Id.ToString())
                        {
                            Devices.Items.Remove(item);
                            jj = jjj;
                            break;
                        }
                        jjj++;
                        // selectedItem trails the loop, so that if the last node is removed the
                        // one before it is selected.
                        selectedItem = item;
                    }

                    if (jj < Devices.Items.Count)
                        selectedItem = Devices.Items[jj] as TreeViewItem;

                    _newItem_Selected(selectedItem, null);
                    try
                    {
                        selectedItem.Focus();
                    }
                    catch { }
                    // The final argument true tells ConfigFile this is a removal; Rename passes
                    // false.
                    ConfigFile(null, dev, "", true);
                    break;
            }
        }
        private void _newItem_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem item = (TreeViewItem)sender;
            item.ContextMenu.Visibility = Visibility.Visible;
        }
        private void _newItem_Selected(object sender, RoutedEventArgs e)
        {
            TreeViewItem item = (TreeViewItem)sender;

            selectedInstrument = null;

            if (item.Name == "SerialCOM")
            {
                buttonRemoveDeviceImage.Source = removeDeviceDisabledImage;
                buttonRemoveDevice.IsEnabled = false;
                tabControlMain.Visibility = Visibility.Visible;
                tabItemMeasure.Visibility = Visibility.Hidden;
                tabItemGen.Visibility = Visibility.Hidden;
                tabItemUpgrade.Visibility = Visibility.Hidden;
                tabItemConnection.SetResourceReference(System.Windows.Controls.TabItem.HeaderProperty, "treeViewItemSetup");
                tabItemConnection.IsSelected = true;
                dockPanelConnection.Children.Clear();
                // Selecting the port node shows only the serial setup page. Instrument tabs are
                // hidden because no device is selected.
                dockPanelConnection.Children.Add(_dictionaryTreeModBusSlaveFunctionsHandler[ModBusSlaveFunctions.SerialSetup]);
                this.Cursor = Cursors.Arrow;
                return;
            }


            string InstrumentName = ((TreeViewItem)sender).Name;
            Int32 endIndex;

            if (((TreeViewItem)sender).Name.Contains("Instrument"))
            {
                InstrumentName = ((TreeViewItem)sender).Name;

                // The device id follows the last underscore of the tree node name.
                endIndex = InstrumentName.LastIndexOf('_');

                InstrumentName = InstrumentName.Substring(endIndex + 1);

                Device dev = GetDeviceFromList(int.Parse(InstrumentName));

                selectedInstrument = dev;

                tabControlMain.Visibility = Visibility.Visible;

                buttonRemoveDeviceImage.Source = removeDeviceImage;
                if (isAdministrator == true)
                    buttonRemoveDevice.IsEnabled = true;

                tabItemMeasure.Visibility = Visibility.Visible;
                tabItemGen.Visibility = Visibility.Visible;
                if (isAdministrator == true)
                    tabItemUpgrade.Visibility = Visibility.Visible;
                else
                    tabItemUpgrade.Visibility = Visibility.Collapsed;

                statusBarRTCError.Fill = Brushes.Gray;
                statusBarPhaseError.Fill = Brushes.Gray;
                statusBarOverflowError.Fill = Brushes.Gray;
                statusBarDOError.Fill = Brushes.Gray;

                // The handler is detached while the tabs are rebuilt, so that the SelectedIndex
                // change does not fire it for a half-built state. It is called once explicitly and
                // then attached again.
                tabControlMain.SelectionChanged -= tabControlMain_SelectionChanged;
                tabControlMain.SelectedIndex = dev.MainTabIndex;

                tabItemMeasure.SetResourceReference(TabItem.HeaderProperty, "tabItemMeasure");
                dockPanelMeasure.Children.Clear();
                (_dictionaryTreeModBusSlaveFunctionsHandler[ModBusSlaveFunctions.Measure] as IUserControlInvoke).SetDevice(dev);
                dockPanelMeasure.Children.Add(_dictionaryTreeModBusSlaveFunctionsHandler[ModBusSlaveFunctions.Measure]);

                tabItemGen.SetResourceReference(TabItem.HeaderProperty, "tabItemDeviceSetup");
                dockPanelGen.Children.Clear();
                (_dictionaryTreeModBusSlaveFunctionsHandler[ModBusSlaveFunctions.DeviceSetup] as IUserControlInvoke).SetDevice(dev);
                dockPanelGen.Children.Add(_dictionaryTreeModBusSlaveFunctionsHandler[ModBusSlaveFunctions.DeviceSetup]);

                tabItemConnection.SetResourceReference(TabItem.HeaderProperty, "tabItemConnectionParameters");
                dockPanelConnection.Children.Clear();
                (_dictionaryTreeModBusSlaveFunctionsHandler[ModBusSlaveFunctions.ConnectionParameters] as IUserControlInvoke).SetDevice(dev);
                dockPanelConnection.Children.Add(_dictionaryTreeModBusSlaveFunctionsHandler[ModBusSlaveFunctions.ConnectionParameters]);

                tabItemUpgrade.SetResourceReference(TabItem.HeaderProperty, "tabItemFirmwareUpgrade");
                dockPanelUpgrade.Children.Clear();
                (_dictionaryTreeModBusSlaveFunctionsHandler[ModBusSlaveFunctions.FirmwareUpgrade] as IUserControlInvoke).SetDevice(dev);
                dockPanelUpgrade.Children.Add(_dictionaryTreeModBusSlaveFunctionsHandler[ModBusSlaveFunctions.FirmwareUpgrade]);

                tabControlMain_SelectionChanged(null, null);
               
                tabControlMain.SelectionChanged += tabControlMain_SelectionChanged;

                // TCP devices have no COM port, so the port fields are hidden and the IP address
                // is shown instead.
                if (dev.ModbusMode == Device.ModbusModes.MODBUSTCP || dev.ModbusMode == Device.ModbusModes.RTUOverTCP)
                {
                    statusBarPort.Visibility = Visibility.Collapsed;
                    statusBarPortStatus.Visibility = Visibility.Collapsed;
                    statusBarPortStatusClosed.Visibility = Visibility.Collapsed;
                    statusBarConnectedInstrument.Visibility = Visibility.Visible;
                    statusBarConnectedInstrumentIPAddress.Visibility = Visibility.Visible;
                }
                else
                {
                    statusBarPort.Visibility = Visibility.Visible;

                    if (_COMPort.IsOpen == false)
                    {
                        statusBarPortStatusClosed.Visibility = Visibility.Visible;
                        statusBarPortStatus.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        statusBarPortStatus.Visibility = Visibility.Visible;
                        statusBarPortStatusClosed.Visibility = Visibility.Collapsed;
                    }
                    statusBarConnectedInstrument.Visibility = Visibility.Collapsed;
                    statusBarConnectedInstrumentIPAddress.Visibility = Visibility.Collapsed;
                }
            }
        }
        private void TreeViewParent_Selected(object sender, RoutedEventArgs e)
        {
            if(((TreeViewItem)sender).IsSelected == true)
            {
                buttonRemoveDeviceImage.Source = removeDeviceDisabledImage;
                buttonRemoveDevice.IsEnabled = false;
            }
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Check if the port is open.
            if (_COMPort.IsOpen == true)
            {                
                try
                {
                    // Release any blocked resource.
                    ResetThreadsAndSemaphores();

                    // If there's a write thread running, abort it.
                    try
                    {
                        SerialPortWriteThread.Abort();
                    }
                    catch { }

                    // Close the comm port.
                    closeModemThread = new Thread(() =>
                    {
                        // This thread is not a background thread, so the process stays alive until
                        // ModemShutdown.HangUpAndExit has hung up, closed the port and exited.
                        new ModemShutdown { owner = this }.HangUpAndExit();
                    
                    });
                    closeModemThread.IsBackground = false;
                    closeModemThread.Start();
                    // The window stays open while HangUpAndExit hangs up, since HangUpAndExit shows progress on it and
                    // ends the process through its dispatcher.
                    e.Cancel = true;

                }
                catch (Exception Ex)
                {
                    System.Windows.MessageBox.Show(Ex.Message);
                }
            }
            else
                System.Environment.Exit(0);
            try
            {
                clientStream.Close();
            }
            catch { }
            try
            {
                tcpClient.Close();
            }
            catch { }
        }
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            int keypressed = 0;
            // Every Key value is scanned to count the keys held down, so that combinations with
            // extra keys held are ignored.
            foreach (Key KK in Enum.GetValues(typeof(Key)))
            {
                if ((KK != Key.None) && (Keyboard.IsKeyDown(KK) == true))
                {
                    keypressed++;
                }
            }

            switch (keypressed)
            {
                // Three keys held means Ctrl, Alt and one letter. C toggles traffic capture and D
                // opens the debug log.
                case 3:
                    if (Keyboard.Modifiers == (ModifierKeys.Control | ModifierKeys.Alt))
                    {
                        if (e.Key == Key.C)
                        {
                            if (CaptureEnabled == false)
                            {
                                CaptureEnabled = true;
                                statusBarCaptureStatusOn.Visibility = Visibility.Visible;
                                statusBarCaptureStatusOff.Visibility = Visibility.Collapsed;
                            }
                            else
                            {
                                CaptureEnabled = false;
                                statusBarCaptureStatusOn.Visibility = Visibility.Collapsed;
                                statusBarCaptureStatusOff.Visibility = Visibility.Visible;
                            }
                        }
                        else if (e.Key == Key.D)
                        {
                            dw.EraseLog();
                            try
                            {
                                DebugEnabled = true;
                                dw.Show();
                            }
                            catch
                            {
                                // Showing a closed window throws, so a new debug window is created
                                // in that case.
                                DebugEnabled = true;
                                dw = new DebugWindow();
                                dw.Show();
                            }
                        }
                    }
                    break;
                // Four keys held means Ctrl, Alt, Shift and one letter.
                case 4:
                    if (Keyboard.Modifiers == (ModifierKeys.Control | ModifierKeys.Alt | ModifierKeys.Shift))
                    {
                        if (e.Key == Key.I)
                        {
                            SwitchToIrCommand();
                        }
                        else if (e.Key == Key.P)
                        {
                            IEnumerable<ApplicationPassword> attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(ApplicationPassword), false).Cast<ApplicationPassword>();
                            // First() throws if the assembly has no ApplicationPassword attribute.
                            var password = attributes.First().defaultPassword;

                            // The admin password is reset to the hash of the built-in default and
                            // saved through ConfigFile.
                            adminPassword = Utility.Hash(Encoding.UTF8.GetBytes(password));
                            ConfigFile(null, null, "", false);

                        }
                    }
                    break;
            }
        }
    }
}
