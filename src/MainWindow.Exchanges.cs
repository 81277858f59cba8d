/*
 * Runs single Modbus request and reply exchanges for the main window over a serial port (RTU or
 * ASCII framing) and over TCP (Modbus TCP, or RTU frames carried on a socket), and hangs up a
 * modem data call. Each exchange object is filled with the request bytes, the device and the
 * register range, and then its Run method frames, sends, retries, checks and, when measured values
 * are wanted, passes each register from Start to End to the owner's InterpretAnswer. A serial
 * exchange holds the owner's generalMutex for all its attempts and leaves the reply in the owner's
 * ReceivedData and ReceivedBytes, with a copy in _rxBuffer. A TCP exchange holds the static
 * SendOverTCPSemaphore and reuses one static TcpClient and stream across calls. HangUp releases
 * generalMutex, ends the call with "+++" and ATH, and then closes the port on the dispatcher.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using WintoolNET209.Classes;
using WintoolNET209;
using System.IO.Compression;
using Ookii.Dialogs.Wpf;

namespace WintoolNET209
{
    /// <summary>
    /// Lógica de interacción para MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, IUserControlNotification
    {
        private sealed partial class SerialExchange
        {
            /// <summary>
            /// Supplies the serial port, the shared ReceivedData buffer and ReceivedBytes count,
            /// generalMutex and InterpretAnswer.
            /// </summary>
            public MainWindow owner;
            public Device _dev;
            /// <summary>
            /// Working buffer that is rebuilt from OriginalMessageArray on each attempt. It must
            /// hold the request plus two CRC bytes in RTU mode, or the whole ASCII frame of 2n+5
            /// bytes for an n-byte request.
            /// </summary>
            public byte[] message;
            public byte message_length;
            // 260 bytes covers the largest Modbus ADU.
            public byte[] OriginalMessageArray = new byte[260];
            /// <summary>
            /// Length of the request without CRC or LRC. Run reads it together with
            /// OriginalMessageArray before the first attempt.
            /// </summary>
            public byte OriginalMessageLength;
            /// <summary>
            /// Filled by GetCRC and appended in index order after the request. It is reused to
            /// check the reply's last two bytes.
            /// </summary>
            public byte[] CRC = new byte[2];
            public byte LRC;
            // Room for the hex text of a full frame in ASCII mode.
            public byte[] ProcessedMessageArray = new byte[512 + 8];
            /// <summary>
            /// Hex text of the last frame sent or received, used only for logging.
            /// </summary>
            public string DebugString;
            public int timeout;
            /// <summary>
            /// Used as a loop counter while framing. After a valid reply it is the read cursor,
            /// passed by ref to InterpretAnswer and starting at 3.
            /// </summary>
            public int i;
            public int k;
            public int group;
            /// <summary>
            /// Caption width handed to InterpretAnswer, taken from the longest caption in the
            /// register group.
            /// </summary>
            public int MaxParamLength;
            /// <summary>
            /// Start and End are inclusive indices into _dev.MBRegisters for the registers this
            /// request covers.
            /// </summary>
            public int Start;
            public int End;
            /// <summary>
            /// Upper limit on attempts in Run. Zero means nothing is sent and ReceivedBytes stays
            /// 0.
            /// </summary>
            public int NumberOfRetries;
            /// <summary>
            /// Reply values are passed to InterpretAnswer only when this is true. Otherwise the
            /// reply is only checked and stored.
            /// </summary>
            public bool MeasuredValues;
            public bool SignedParamsInGroup;
            /// <summary>
            /// _rxBytes and _rxBuffer hold a snapshot of the owner's reply count and buffer, taken
            /// when Run ends.
            /// </summary>
            public int _rxBytes;
            public byte[] _rxBuffer = new byte[512 + 8];

            public void Run()
            {
                // The mutex is held across every retry, so no other user of the port can put a
                // frame between this request and its reply. It is released at the end.
                owner.generalMutex.WaitOne();
                // Starts at zero so that the loop test sees no reply yet. Each failed check below
                // sets it back to zero, which causes another attempt.
                owner.ReceivedBytes = 0;
                int attempt = 0;
                while (owner.ReceivedBytes == 0 && attempt < NumberOfRetries)
                {
                    attempt++;
                    // The request is copied fresh each time because RTU appends CRC bytes and
                    // ASCII overwrites message with the hex frame. Without the copy, a retry would
                    // encode the already framed bytes again.
                    Array.Copy(OriginalMessageArray, message, OriginalMessageLength);
                    message_length = OriginalMessageLength;
                    try
                    {
                        switch (_dev.ModbusMode)
                        {
                            case Device.ModbusModes.RTU:
                                // RTU uses 8 data bits, no parity and one stop bit. These are set
                                // on each attempt because ASCII mode changes them.
                                owner._COMPort.DataBits = 8;
                                owner._COMPort.Parity = Parity.None;
                                owner._COMPort.StopBits = StopBits.One;
                                MainWindow.GetCRC(message, message_length, ref CRC);
                                message[message_length] = CRC[0];
                                message[message_length + 1] = CRC[1];
                                // Waits 3.5 character times, the RTU gap that separates frames:
                                // about 10 bits per character gives 35 bits, or 35000/baud
                                // milliseconds. At 9600 baud this is 3.65, rounded up to 4 ms. At
                                // 19200 baud it is 1.82, rounded up to 2 ms.
                                Thread.Sleep((int)Math.Ceiling(35000d / owner._COMPort.BaudRate));
                                DebugString = "";
                                for (i = 0; i < message_length + 2; i++)
                                {
                                    DebugString += string.Format("{0:X2}", message[i]);
                                }
                                // A logging failure is ignored so that it cannot stop the send.
                                try
                                {
                                    MainWindow.dw.WriteLog("[Write Serial]: " + DebugString);
                                }
                                catch
                                {
                                }
                                Console.WriteLine("[Write Serial]: " + DebugString);
                                // Sends the request plus its two CRC bytes. The reply and its byte
                                // count come back in the owner's ReceivedData and ReceivedBytes.
                                owner.SerialPortWriteRead(message, 0, message_length + 2, timeout, ref owner.ReceivedData, ref owner.ReceivedBytes);
                                break;

                            case Device.ModbusModes.ASCII:
                                {
                                    // ASCII mode is set to 7 data bits, even parity and two stop
                                    // bits on each attempt.
                                    owner._COMPort.DataBits = 7;
                                    owner._COMPort.Parity = Parity.Even;
                                    owner._COMPort.StopBits = StopBits.Two;
                                    // The LRC is appended and counted in message_length, so it is
                                    // hex-encoded along with the request.
                                    MainWindow.GetLRC(message, message_length, ref LRC);
                                    message[message_length] = LRC;
                                    message_length++;
                                    // Each byte becomes two uppercase hex digits at 2i and 2i+1.
                                    // Values 0 to 9 add 48 ('0'), and values 10 to 15 add 55, so
                                    // 10 becomes 'A'. For example, 0x3F gives '3' and 'F'.
                                    for (i = 0; i < message_length; i++)
                                    {
                                        int high = message[i] >> 4;
                                        int low = message[i] & 15;
                                        ProcessedMessageArray[2 * i] = (byte)(high > 9 ? high + 55 : high + 48);
                                        ProcessedMessageArray[2 * i + 1] = (byte)(low > 9 ? low + 55 : low + 48);
                                    }
                                    int asciiLength = message_length * 2;
                                    // Shifts the hex text one place to the right, working from the
                                    // end backwards so that no digit is overwritten before it
                                    // moves. This frees index 0 for the ':' start mark.
                                    for (i = asciiLength; i > 0; i--)
                                    {
                                        ProcessedMessageArray[i] = ProcessedMessageArray[i - 1];
                                    }
                                    ProcessedMessageArray[0] = (byte)':';
                                    // After the shift, with m bytes encoded, the digits occupy 1
                                    // to 2m, so CR goes to 2m+1 and LF to 2m+2, and the length
                                    // becomes 2m+3. For a 6-byte request, m is 7, giving 14 digits
                                    // and a 17-byte frame.
                                    ProcessedMessageArray[++asciiLength] = (byte)'\r';
                                    ProcessedMessageArray[++asciiLength] = (byte)'\n';
                                    message_length = (byte)(asciiLength + 1);
                                    Array.Copy(ProcessedMessageArray, message, message_length);
                                    // Logs only the hex digits, skipping the leading ':' and the
                                    // trailing CR LF.
                                    MainWindow.dw.WriteLog("[Write Serial]: " + Encoding.ASCII.GetString(message, 1, message_length - 3));
                                    owner.SerialPortWriteRead(message, 0, message_length, timeout, ref owner.ReceivedData, ref owner.ReceivedBytes);
                                    break;
                                }
                        }
                    }
                    catch
                    {
                    }

                    // This try catches only ThreadInterruptedException. Parse errors are swallowed
                    // by the inner try, and send errors by the catch above.
                    try
                    {
                        // Zero bytes means no reply or a failed send, and the loop moves on to the
                        // next attempt.
                        if (owner.ReceivedBytes > 0)
                        {
                            try
                            {
                                switch (_dev.ModbusMode)
                                {
                                    case Device.ModbusModes.RTU:
                                        DebugString = "";
                                        // The CRC is computed over everything except the last two
                                        // bytes, which must equal it.
                                        MainWindow.GetCRC(owner.ReceivedData, owner.ReceivedBytes - 2, ref CRC);
                                        for (int j = 0; j < owner.ReceivedBytes; j++)
                                        {
                                            DebugString += string.Format("{0:X2}", owner.ReceivedData[j]);
                                        }
                                        MainWindow.dw.WriteLog("[Read Serial]: " + DebugString);
                                        Console.WriteLine("[Read Serial]: " + DebugString);
                                        if (owner.ReceivedData[owner.ReceivedBytes - 2] == CRC[0] && owner.ReceivedData[owner.ReceivedBytes - 1] == CRC[1])
                                        {
                                            // Starts the cursor at 3, which skips the address,
                                            // function code and byte count.
                                            i = 3;
                                            if (MeasuredValues)
                                            {
                                                MaxParamLength = 0;
                                                group = 0;
                                                // Picks the first group whose range contains the
                                                // whole Start to End span. If no group contains it,
                                                // group 0 is used.
                                                for (k = 0; k < _dev.ModbusRegisterGroups.Length; k++)
                                                {
                                                    if (Start >= _dev.ModbusRegisterGroups[k].Start && End <= _dev.ModbusRegisterGroups[k].End)
                                                    {
                                                        group = k;
                                                        break;
                                                    }
                                                }
                                                SignedParamsInGroup = false;
                                                // The width comes from the longest caption in the
                                                // whole group, so rows line up however much of the
                                                // group was requested. When no register in the group
                                                // is signed, the width handed on is one less.
                                                for (k = _dev.ModbusRegisterGroups[group].Start; k <= _dev.ModbusRegisterGroups[group].End; k++)
                                                {
                                                    if (MeasurementParameter.GetCaption(_dev.MBRegisters[k].Parameter).Length > MaxParamLength)
                                                    {
                                                        MaxParamLength = MeasurementParameter.GetCaption(_dev.MBRegisters[k].Parameter).Length;
                                                    }
                                                    if (_dev.MBRegisters[k].Sign)
                                                    {
                                                        SignedParamsInGroup = true;
                                                    }
                                                }
                                                if (!SignedParamsInGroup)
                                                {
                                                    MaxParamLength--;
                                                }
                                                // Registers are interpreted in order.
                                                // InterpretAnswer moves i past the bytes it reads,
                                                // so each register starts where the previous one
                                                // ended.
                                                for (k = Start; k <= End; k++)
                                                {
                                                    owner.InterpretAnswer(owner.ReceivedData, ref i, k, _dev, MaxParamLength);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A CRC mismatch is treated as no reply, so the loop
                                            // sends again if attempts remain.
                                            owner.ReceivedBytes = 0;
                                        }
                                        break;

                                    case Device.ModbusModes.ASCII:
                                        // Starts at 1 to skip ':'. The loop stops before the
                                        // trailing CR LF.
                                        i = 1;
                                        while (i < owner.ReceivedBytes - 2)
                                        {
                                            byte digit = owner.ReceivedData[i];
                                            // A character below 58 is taken as '0' to '9' (minus
                                            // 48), and any other as 'A' to 'F' (minus 55). The
                                            // pair at i and i+1 becomes byte (i-1)/2; for example,
                                            // "3F" at positions 1 and 2 gives byte 0 = 0x3F.
                                            ProcessedMessageArray[(i - 1) / 2] = (byte)((digit < 58 ? digit - 48 : digit - 55) << 4);
                                            i++;
                                            digit = owner.ReceivedData[i];
                                            ProcessedMessageArray[(i - 1) / 2] |= (byte)(digit < 58 ? digit - 48 : digit - 55);
                                            i++;
                                        }
                                        // A frame with n data bytes and its LRC is 2n+5
                                        // characters: ':', 2(n+1) digits, then CR LF. So n is
                                        // (count-5)/2. For a 17-character frame, n is 6 and the
                                        // LRC sits at index 6.
                                        owner.ReceivedBytes = (owner.ReceivedBytes - 5) / 2;
                                        MainWindow.GetLRC(ProcessedMessageArray, owner.ReceivedBytes, ref LRC);
                                        DebugString = "";
                                        for (int j = 0; j < owner.ReceivedBytes + 1; j++)
                                        {
                                            DebugString += string.Format("{0:X2}", ProcessedMessageArray[j]);
                                        }
                                        MainWindow.dw.WriteLog("[Read Serial]: " + DebugString);
                                        if (LRC == ProcessedMessageArray[owner.ReceivedBytes])
                                        {
                                            i = 3;
                                            // After this assignment the owner's ReceivedData
                                            // refers to this object's ProcessedMessageArray, so
                                            // the decoded bytes are what later readers and the
                                            // final snapshot see.
                                            owner.ReceivedData = ProcessedMessageArray;
                                            if (MeasuredValues)
                                            {
                                                MaxParamLength = 0;
                                                group = 0;
                                                for (k = 0; k < _dev.ModbusRegisterGroups.Length; k++)
                                                {
                                                    if (Start >= _dev.ModbusRegisterGroups[k].Start && End <= _dev.ModbusRegisterGroups[k].End)
                                                    {
                                                        group = k;
                                                        break;
                                                    }
                                                }
                                                SignedParamsInGroup = false;
                                                for (k = _dev.ModbusRegisterGroups[group].Start; k <= _dev.ModbusRegisterGroups[group].End; k++)
                                                {
                                                    if (MeasurementParameter.GetCaption(_dev.MBRegisters[k].Parameter).Length > MaxParamLength)
                                                    {
                                                        MaxParamLength = MeasurementParameter.GetCaption(_dev.MBRegisters[k].Parameter).Length;
                                                    }
                                                    if (_dev.MBRegisters[k].Sign)
                                                    {
                                                        SignedParamsInGroup = true;
                                                    }
                                                }
                                                if (!SignedParamsInGroup)
                                                {
                                                    MaxParamLength--;
                                                }
                                                for (k = Start; k <= End; k++)
                                                {
                                                    owner.InterpretAnswer(ProcessedMessageArray, ref i, k, _dev, MaxParamLength);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // An LRC mismatch is treated as no reply, and the loop
                                            // tries again if attempts remain.
                                            owner.ReceivedBytes = 0;
                                        }
                                        break;
                                }
                            }
                            catch
                            {
                            }
                        }
                        // While the static WriteParameters flag is set, every attempt, even a
                        // successful one, ends with a one-second pause. Thread.Interrupt can cut
                        // the pause short through the catch below.
                        if (MainWindow.WriteParameters)
                        {
                            Thread.Sleep(1000);
                        }
                    }
                    catch (ThreadInterruptedException)
                    {
                    }
                }
                // The snapshot is zero if every attempt failed. After an ASCII reply it is the
                // decoded byte count without the LRC.
                _rxBytes = owner.ReceivedBytes;
                owner.ReceivedData.CopyTo(_rxBuffer, 0);
                // Released only here, after the snapshot, so the next exchange cannot overwrite
                // ReceivedData before it is copied.
                owner.generalMutex.Release();
            }
        }

        /// <summary>
        /// Runs one request over the shared static TCP connection, using either Modbus TCP framing
        /// or RTU framing with a CRC, and interprets the reply.
        /// </summary>
        private sealed class TcpExchange
        {
            /// <summary>
            /// Receive buffer. Reads ask for up to 260 bytes, so it must hold at least that many.
            /// </summary>
            public byte[] rxData;
            public int i;
            public int MaxParamLength;
            public int group;
            public int k;
            public int _rxBytes;
            public bool SignedParamsInGroup;
            public MainWindow owner;
            /// <summary>
            /// For Modbus TCP this is the whole frame, where bytes 0 and 1 are the transaction id,
            /// byte 6 the unit id and byte 7 the function code. For RTU over TCP it is the RTU
            /// request without CRC, with room for two more bytes.
            /// </summary>
            public byte[] message;
            public byte message_length;
            public Device _dev;
            public int Start;
            public int End;
            public bool MeasuredValues;
            /// <summary>
            /// The loop below allows NumberOfRetries+1 sends.
            /// </summary>
            public int NumberOfRetries;

            /// <summary>
            /// Takes the semaphore, makes sure the static client is connected to this device, then
            /// sends and reads until a valid reply, an exception reply, a stop request or the last
            /// attempt. It releases the semaphore at the end.
            /// </summary>
            public void Run()
            {
                string host = _dev.IPAddress.ToString();
                int port;
                if (_dev.ModbusMode == Device.ModbusModes.RTUOverTCP)
                {
                    port = _dev.TCPPort;
                }
                else
                {
                    // 502 is the standard Modbus TCP port. The device's own TCPPort is used only
                    // for RTU over TCP.
                    port = 502;
                }
                // Serialises all TCP exchanges on the static client and stream. It is released at
                // the end even when the connection fails.
                MainWindow.SendOverTCPSemaphore.WaitOne();
                // Clears any earlier stop request, so only a stop raised during this exchange ends
                // its retry loop.
                MainWindow.tcpThreadStop.Reset();
                int attempt = 0;
                int exceptionIndex = 0;
                int bytesRead = 0;
                bool exceptionResponse = false;
                byte[] crc = new byte[2];
                try
                {
                    // The connection is kept open between calls. It is closed and rebuilt when the
                    // host or port differs from the last one used, or when it is not connected: a
                    // client whose connect timed out or whose link was dropped cannot connect again.
                    if (MainWindow.tcpClient == null)
                    {
                        MainWindow.tcpClient = new TcpClient();
                    }
                    else if (MainWindow.tcpClientServer != host || MainWindow.tcpClientPort != port || !MainWindow.tcpClient.Connected)
                    {
                        try
                        {
                            MainWindow.clientStream.Close();
                        }
                        catch
                        {
                        }
                        try
                        {
                            MainWindow.tcpClient.Close();
                        }
                        catch
                        {
                        }
                        GC.Collect();
                        MainWindow.tcpClient = new TcpClient();
                    }
                    if (!MainWindow.tcpClient.Connected)
                    {
                        // The target is recorded before connecting, so the next call can tell
                        // whether it talks to the same host and port.
                        MainWindow.tcpClientServer = host;
                        MainWindow.tcpClientPort = port;
                        // The connect gets two seconds. On timeout, the indicator is set to gray,
                        // the failure is logged and the throw skips the rest. EndConnect errors,
                        // such as a refused connection, are swallowed the same way, and the loop
                        // below is then skipped.
                        IAsyncResult connectResult = MainWindow.tcpClient.BeginConnect(host, port, null, null);
                        bool connected = connectResult.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(2d));
                        if (!connected)
                        {
                            owner.Dispatcher.Invoke(new Action(() => owner.statusBarTxStatus.Fill = Brushes.Gray));
                            MainWindow.dw.WriteLog("[Modbus TCP]: Failed to connect to " + host);
                            throw new Exception();
                        }
                        MainWindow.tcpClient.EndConnect(connectResult);
                        MainWindow.clientStream = MainWindow.tcpClient.GetStream();
                    }
                }
                catch
                {
                }

                // Without a connection nothing is sent, and only the semaphore release runs.
                if (MainWindow.tcpClient.Connected)
                {
                    // The comparison uses attempt before the increment, so NumberOfRetries = 2
                    // allows attempts 0, 1 and 2, which is three sends. The loop ends on the first
                    // accepted reply (bytesRead nonzero), on an exception reply, or when
                    // tcpThreadStop is set.
                    while (bytesRead == 0 && attempt++ <= NumberOfRetries && !exceptionResponse && !MainWindow.tcpThreadStop.WaitOne(0))
                    {
                        try
                        {
                            // The Tx indicator is red during the write and gray once it is done.
                            owner.Dispatcher.Invoke(new Action(() => owner.statusBarTxStatus.Fill = Brushes.Red));
                            exceptionResponse = false;
                            string debugString = "";
                            if (_dev.ModbusMode == Device.ModbusModes.RTUOverTCP)
                            {
                                // Only RTU framing gets a CRC. Modbus TCP frames are written
                                // exactly as given.
                                MainWindow.GetCRC(message, message_length, ref crc);
                                message[message_length] = crc[0];
                                message[message_length + 1] = crc[1];
                                MainWindow.clientStream.Write(message, 0, message_length + 2);
                                for (i = 0; i < message_length + 2; i++)
                                {
                                    debugString += string.Format("{0:X2}", message[i]);
                                }
                            }
                            else
                            {
                                MainWindow.clientStream.Write(message, 0, message_length);
                                for (i = 0; i < message_length; i++)
                                {
                                    debugString += string.Format("{0:X2}", message[i]);
                                }
                            }
                            MainWindow.dw.WriteLog("[Write TCP]: " + debugString);
                            owner.Dispatcher.Invoke(new Action(() => owner.statusBarTxStatus.Fill = Brushes.Gray));
                            // Reset so that a read that fails or returns nothing leaves zero, and
                            // the loop tries again.
                            bytesRead = 0;
                            switch (_dev.ModbusMode)
                            {
                                case Device.ModbusModes.MODBUSTCP:
                                    // One Read with a two-second timeout takes whatever has
                                    // arrived, up to 260 bytes. On timeout it throws the
                                    // IOException handled below.
                                    MainWindow.clientStream.ReadTimeout = 2000;
                                    bytesRead = MainWindow.clientStream.Read(rxData, bytesRead, 260);
                                    break;

                                case Device.ModbusModes.RTUOverTCP:
                                    // Polls every 10 ms. The first chunk may take up to 200 polls
                                    // (about 2 s). Once data arrives the wait drops to 10 polls
                                    // (about 100 ms), so the reply is taken as complete when the
                                    // link stays quiet that long. Each read is capped so the total
                                    // stays within 260.
                                    int waitCycles = 200;
                                    while (true)
                                    {
                                        int chunk;
                                        int cycle = 0;
                                        while (!MainWindow.clientStream.DataAvailable && cycle < waitCycles)
                                        {
                                            Thread.Sleep(10);
                                            cycle++;
                                        }
                                        if (cycle == waitCycles)
                                        {
                                            chunk = 0;
                                        }
                                        else
                                        {
                                            chunk = MainWindow.clientStream.Read(rxData, bytesRead, 260 - bytesRead);
                                            waitCycles = 10;
                                        }
                                        // A zero chunk, from a wait that ran out or a stream that
                                        // returned nothing, ends the gathering.
                                        if (chunk == 0)
                                        {
                                            break;
                                        }
                                        bytesRead += chunk;
                                    }
                                    break;
                            }
                            try
                            {
                                debugString = "";
                                for (int j = 0; j < bytesRead; j++)
                                {
                                    debugString += string.Format("{0:X2}", rxData[j]);
                                }
                                MainWindow.dw.WriteLog("[Read TCP]: " + debugString);
                            }
                            catch
                            {
                            }
                            try
                            {
                                // Flashes the Rx indicator red for about 10 ms.
                                owner.Dispatcher.Invoke(new Action(() => owner.statusBarRxStatus.Fill = Brushes.Red));
                                Thread.Sleep(10);
                                owner.Dispatcher.Invoke(new Action(() => owner.statusBarRxStatus.Fill = Brushes.Gray));
                                switch (_dev.ModbusMode)
                                {
                                    case Device.ModbusModes.MODBUSTCP:
                                        // The reply's transaction id (bytes 0 and 1) and unit id
                                        // (byte 6) must match the request. Otherwise the throw is
                                        // caught below, bytesRead is set to 0 and the request is
                                        // sent again.
                                        if (rxData[0] != message[0] || rxData[1] != message[1] || rxData[6] != message[6])
                                        {
                                            throw new Exception();
                                        }
                                        // Drops the first six header bytes, so ReceivedData starts
                                        // with the unit id, function code and byte count. This is
                                        // the layout of an RTU reply without CRC, which is why i =
                                        // 3 points at the first data byte in both modes.
                                        owner.ReceivedBytes = bytesRead - 6;
                                        Array.Copy(rxData, 6, owner.ReceivedData, 0, owner.ReceivedBytes);
                                        // A function byte that differs from the request's, for
                                        // example 0x83 for a 0x03 request, marks an exception
                                        // reply. Its code is at rxData[8], which is
                                        // ReceivedData[2].
                                        if (rxData[7] != message[7])
                                        {
                                            exceptionResponse = true;
                                            exceptionIndex = 8;
                                        }
                                        i = 3;
                                        _rxBytes = owner.ReceivedBytes;
                                        break;

                                    case Device.ModbusModes.RTUOverTCP:
                                        owner.ReceivedBytes = bytesRead;
                                        Array.Copy(rxData, 0, owner.ReceivedData, 0, owner.ReceivedBytes);
                                        // The CRC over all but the last two bytes must equal those
                                        // two bytes.
                                        MainWindow.GetCRC(owner.ReceivedData, owner.ReceivedBytes - 2, ref crc);
                                        if (owner.ReceivedData[owner.ReceivedBytes - 2] == crc[0] && owner.ReceivedData[owner.ReceivedBytes - 1] == crc[1])
                                        {
                                            i = 3;
                                            _rxBytes = owner.ReceivedBytes;
                                        }
                                        else
                                        {
                                            // On a bad CRC, continue skips the rest. The loop test
                                            // then sees bytesRead of 0 and sends again if attempts
                                            // remain.
                                            bytesRead = 0;
                                            continue;
                                        }
                                        // A set high bit in the function code marks an exception
                                        // reply. Its exception code follows it, before the CRC.
                                        if ((owner.ReceivedData[1] & 128) != 0)
                                        {
                                            // rxData[2] equals ReceivedData[2] here, because the
                                            // reply was copied from offset 0.
                                            exceptionIndex = 2;
                                            exceptionResponse = true;
                                        }
                                        break;
                                }
                                // For an exception reply, the text is chosen by its code and shown
                                // in the Start register's row. The throw then sets bytesRead to 0,
                                // but exceptionResponse ends the loop, so the request is not
                                // repeated.
                                if (exceptionResponse)
                                {
                                    string errorText;
                                    switch (rxData[exceptionIndex])
                                    {
                                        case 1:
                                            errorText = "Illegal function code";
                                            break;
                                        case 2:
                                            errorText = "Illegal rxData address";
                                            break;
                                        case 3:
                                            errorText = "Illegal rxData value";
                                            break;
                                        case 4:
                                            errorText = "Server failure";
                                            break;
                                        case 5:
                                            errorText = "Acknowledge";
                                            break;
                                        case 6:
                                            errorText = "Server busy";
                                            break;
                                        case 10:
                                        case 11:
                                            errorText = "Gateway problem";
                                            break;
                                        default:
                                            errorText = "Unknown error";
                                            break;
                                    }
                                    // SetValues takes "Label: value unit", as InterpretAnswer builds it;
                                    // only a measurement read has a cell to show the error in.
                                    if (MeasuredValues)
                                        ((IUserControlInvoke)owner._dictionaryTreeModBusSlaveFunctionsHandler[MainWindow.ModBusSlaveFunctions.Measure]).SetValues(_dev.MBRegisters[Start].Parameter + ": " + errorText + " ", Start);
                                    // The throw also skips the interpretation below, so no values
                                    // are shown for an exception reply.
                                    throw new Exception();
                                }
                                // Same group and width search as in the serial exchange, applied
                                // to ReceivedData, which has the same layout in both TCP modes.
                                if (MeasuredValues)
                                {
                                    MaxParamLength = 0;
                                    group = 0;
                                    for (k = 0; k < _dev.ModbusRegisterGroups.Length; k++)
                                    {
                                        if (Start >= _dev.ModbusRegisterGroups[k].Start && End <= _dev.ModbusRegisterGroups[k].End)
                                        {
                                            group = k;
                                            break;
                                        }
                                    }
                                    SignedParamsInGroup = false;
                                    for (k = _dev.ModbusRegisterGroups[group].Start; k <= _dev.ModbusRegisterGroups[group].End; k++)
                                    {
                                        if (MeasurementParameter.GetCaption(_dev.MBRegisters[k].Parameter).Length > MaxParamLength)
                                        {
                                            MaxParamLength = MeasurementParameter.GetCaption(_dev.MBRegisters[k].Parameter).Length;
                                        }
                                        if (_dev.MBRegisters[k].Sign)
                                        {
                                            SignedParamsInGroup = true;
                                        }
                                    }
                                    if (!SignedParamsInGroup)
                                    {
                                        MaxParamLength--;
                                    }
                                    for (k = Start; k <= End; k++)
                                    {
                                        owner.InterpretAnswer(owner.ReceivedData, ref i, k, _dev, MaxParamLength);
                                    }
                                }
                            }
                            catch
                            {
                                // Any failure in validation or interpretation marks the attempt as
                                // failed, so the loop tries again unless an exception reply ended
                                // it.
                                bytesRead = 0;
                            }
                        }
                        catch (IOException)
                        {
                            // The Modbus TCP read above throws IOException when its timeout runs out.
                            if (MeasuredValues)
                                ((IUserControlInvoke)owner._dictionaryTreeModBusSlaveFunctionsHandler[MainWindow.ModBusSlaveFunctions.Measure]).SetValues(_dev.MBRegisters[Start].Parameter + ": Communication timeout ", Start);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                try
                {
                    // Release errors are swallowed so they cannot escape Run.
                    MainWindow.SendOverTCPSemaphore.Release();
                }
                catch
                {
                }
            }
        }

        private sealed partial class ModemLink
        {
            /// <summary>
            /// Counts tries of the current command in HangUp. It is reset at the start and when a
            /// step succeeds.
            /// </summary>
            public int cmdRetry;
            public MainWindow owner;

            /// <summary>
            /// Hangs up an active modem data call with the "+++" escape and ATH, then runs ClosePort on
            /// the UI thread.
            /// </summary>
            public void HangUp()
            {
                try
                {
                    // Frees generalMutex before talking to the modem. SemaphoreFullException is
                    // ignored, so this works whether or not a slot was held.
                    owner.generalMutex.Release();
                }
                catch (SemaphoreFullException)
                {
                }
                try
                {
                    // Nothing is sent to the modem when no data call is active, but ClosePort
                    // still runs.
                    if (MainWindow.DataCallConnectionActive)
                    {
                        byte[] response = new byte[200];
                        int responseLength = 0;
                        string command = "";
                        int step = 0;
                        cmdRetry = 0;
                        // Shows the loading control, disables the main grid and leaves only the
                        // "closing" modem status visible, through the dispatcher.
                        owner.Dispatcher.Invoke(new Action(() =>
                        {
                            owner.LoadingControl.Visibility = Visibility.Visible;
                            owner.gridMain.IsEnabled = false;
                            owner.statusBarModemStatusClosed.Visibility = Visibility.Collapsed;
                            owner.statusBarModemStatusClosing.Visibility = Visibility.Visible;
                            owner.statusBarModemStatusConnected.Visibility = Visibility.Collapsed;
                            owner.statusBarModemStatusConnecting.Visibility = Visibility.Collapsed;
                            owner.statusBarModemStatusDialing.Visibility = Visibility.Collapsed;
                            owner.statusBarModemDialNumber.Visibility = Visibility.Collapsed;
                            owner.statusBarModemStatusSyncing.Visibility = Visibility.Collapsed;
                            owner.statusBarModemSignalLevel.Text = "";
                        }));
                        // Three seconds without data before "+++": the Hayes escape is recognised
                        // only after such a guard time.
                        Thread.Sleep(3000);
                        while (step < 2)
                        {
                            switch (step)
                            {
                                // "+++" is sent without CR LF. An "OK" or "NO CARRIER" reply moves
                                // to ATH. Otherwise the code waits one second, and after the fifth
                                // failed try it moves on anyway.
                                case 0:
                                    cmdRetry++;
                                    command = "+++";
                                    owner.SerialPortWriteReadSafe(Encoding.ASCII.GetBytes(command), 0, command.Length, 30000, ref response, ref responseLength);
                                    if (Encoding.ASCII.GetString(response, 0, responseLength).Contains("OK") || Encoding.ASCII.GetString(response, 0, responseLength).Contains("NO CARRIER"))
                                    {
                                        step++;
                                        cmdRetry = 0;
                                    }
                                    else
                                    {
                                        Thread.Sleep(1000);
                                        if (cmdRetry == 5)
                                        {
                                            step++;
                                            cmdRetry = 0;
                                        }
                                    }
                                    break;

                                // ATH is sent. An "OK" clears DataCallConnectionActive. After the
                                // second try the step advances even without "OK", and the flag
                                // stays set. If "OK" comes on the second try, step reaches 3,
                                // which still ends the loop.
                                case 1:
                                    cmdRetry++;
                                    command = "ATH\r\n";
                                    owner.SerialPortWriteReadSafe(Encoding.ASCII.GetBytes(command), 0, command.Length, 30000, ref response, ref responseLength);
                                    if (Encoding.ASCII.GetString(response, 0, responseLength).Contains("OK"))
                                    {
                                        step++;
                                        MainWindow.DataCallConnectionActive = false;
                                    }
                                    if (cmdRetry == 2)
                                    {
                                        step++;
                                    }
                                    break;
                            }
                        }
                    }
                    // ClosePort runs on the dispatcher whether or not a call was active. An
                    // exception before this line is swallowed, and ClosePort is then not run.
                    owner.Dispatcher.Invoke(new Action(ClosePort));
                }
                catch
                {
                }
            }
        }
    }
}
