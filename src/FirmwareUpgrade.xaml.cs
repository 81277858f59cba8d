using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Threading;
using Ookii.Dialogs.Wpf;

namespace WintoolNET209
{
    /// <summary>
    /// Interaction logic for FirmwareUpgrade.xaml
    /// </summary>
    public partial class FirmwareUpgrade : System.Windows.Controls.UserControl, IUserControlInvoke
    {
        /// <summary>
        /// ParentMainWindow and _ParentWindow hold the same object; the constructor casts, so the
        /// parent passed in must be a MainWindow or construction throws.
        /// </summary>
        private MainWindow ParentMainWindow;
        Device device;
        private IUserControlNotification _ParentWindow;
        private string FirmwareUpgradeFilePath = null;
        public FirmwareUpgrade(IUserControlNotification ParentWindow)
        {
            InitializeComponent();
            ParentMainWindow = (MainWindow)ParentWindow;
            
            _ParentWindow = ParentWindow;
        }

        public void SetDevice(Device SettedDevice)
        {
            // The assigned argument replaces the new instance straight away, so after this call
            // device is the caller's object itself.
            device = new Device();
            device = SettedDevice;
        }

        public void SetValues(String Values)
        {
        }

        public void SetValues(String Values, int RegisterIndex)
        {
        }

        /// <summary>
        /// XOR of the first length bytes. Both the bootloader commands and the record messages put
        /// this value right after the 0x03 byte, computed over everything before it, from 0x02
        /// onward.
        /// </summary>
        private byte BccCalc(byte[] buf, int length)
        {
            byte ret = 0;

            for (int i = 0; i < length; i++)
                ret ^= buf[i];

            return ret;
        }

        /// <summary>
        /// The frame is 0x02, 'R', the ASCII of data, 0x03, the BCC over all bytes before it, then
        /// CR LF, so its length is data.Length + 6. Example: a 10-character packet fills bytes 0 to
        /// 15. The buffer is 300 bytes, so data must stay below 295 characters.
        /// </summary>
        private byte[] BuildRecordMessage(string data)
        {
            byte[] tmp;
            byte[] ret = new byte[300];
            tmp = System.Text.Encoding.ASCII.GetBytes(data);
            ret[0] = 0x02;
            ret[1] = 0x52;
            for (int i = 0; i < data.Length; i++)
                ret[i + 2] = tmp[i];
            ret[data.Length + 2] = 0x03;
            ret[data.Length + 3] = BccCalc(ret, data.Length + 3);
            ret[data.Length + 4] = 0x0D;
            ret[data.Length + 5] = 0x0A;

            return ret;
        }

        private void btnFirmwareUpgradeBrowse_Click(object sender, RoutedEventArgs e)
        {
            VistaOpenFileDialog openFileDlg = new VistaOpenFileDialog();
            openFileDlg.Filter = "Source file (.a43)|*.a43";
            openFileDlg.RestoreDirectory = true;
            bool? result = openFileDlg.ShowDialog();
            if (result == true)
            {
                FirmwareUpgradeFilePath = openFileDlg.FileName;
                // Only the file name is shown. The full path stays in FirmwareUpgradeFilePath for
                // CThread to open.
                txtBoxFirmwareUpgradeFilePath.Text = FirmwareUpgradeFilePath.Substring(FirmwareUpgradeFilePath.LastIndexOf('\\') + 1);
                btnFirmwareUpgradeStart.IsEnabled = true;
            }
            else
            {
                // A cancelled dialog clears the path and disables Start, so CThread never runs
                // without a chosen file.
                FirmwareUpgradeFilePath = "";
                txtBoxFirmwareUpgradeFilePath.Text = "";
                btnFirmwareUpgradeStart.IsEnabled = false;
            }
        }

        private void btnFirmwareUpgradeStart_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(this.FindResource("messageUpgrade").ToString(), this.FindResource("messageWarning").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                btnFirmwareUpgradeStart.IsEnabled = false;
                // The main tabs stay disabled until the worker thread re-enables them on the UI
                // dispatcher at the end of CThread.
                ParentMainWindow.tabControlMain.IsEnabled = false;
                Thread thread = new Thread(CThread);
                // As a background thread it does not keep the process alive if the window closes
                // during an upgrade.
                thread.IsBackground = true;
                thread.Start();
            }
        }
	    
        /// <summary>
        /// Runs on a worker thread. Phases: 0 writes register 0xfffa to stop normal communication,
        /// 1 greets the bootloader with 'A', 2 loads the file and sends 'S', 3 streams the records,
        /// 4 sends 'E', and 5 restores the saved port settings. Setting enOfFileFound ends the loop
        /// early and suppresses the "finished" message.
        /// </summary>
        private void CThread()
        {
	        String fileContent = null;
            int filePos = 0;
            int start = 0;
            bool enOfFileFound = false;
            int bytesCountOfData = 0;
            byte[] message = new byte[300];
            byte[] receiveBuffer = new byte[300];
            int receiveBufferLength = 0;
            String line;
            String packet;
            byte data;
            int address;
            UInt32 fourBytesData;
            int bytesCount;
            int i;
            int packetLength;
            int phase = 0;
            Boolean result;
            int retries = 0;

            // Held for the whole upgrade and released in the finally block, on success and on
            // failure.
            ParentMainWindow.FirmwareUpgradeMutex.WaitOne();

            StreamReader SourceFile = null;
            // The port's own framing, saved before phase 1 switches it to 8N1 for the bootloader.
            int dataBits = MainWindow.SerialComPort.DataBits;
            System.IO.Ports.Parity parity = MainWindow.SerialComPort.Parity;
            System.IO.Ports.StopBits stopBits = MainWindow.SerialComPort.StopBits;

	        try
	        {
                SourceFile = File.OpenText(FirmwareUpgradeFilePath);

                while (phase < 6 && enOfFileFound == false)
                {
                    switch (phase)
                    {
                        case 0:
                            //Se añade escritura del registro de dir 0xfffa para parar la comunicación modbus antes de empezar a actualizar el FW.
                            MainWindow.WriteParameters = true;
                            // WriteParameters is set only for the length of this write.
                            ParentMainWindow.WriteRegisters(device, 0xfffa, 2, message);
                            MainWindow.WriteParameters = false;

                            ++phase;  
                            break;
                        case 1:  
                            // This pause gives the meter time to leave its normal protocol before
                            // the port changes to 8N1 for the bootloader.
                            Thread.Sleep(1000);
                            
                            // Cambiar la configuración del puerto serie para comunicar con el bootloader (8 bits, sin paridad)
                            ParentMainWindow.SerialPortConfig(MainWindow.SerialComPort.BaudRate, 8, System.IO.Ports.Parity.None, System.IO.Ports.StopBits.One, false);
                            message[0] = 0x02;
                            message[1] = 0x41;
                            message[2] = 0x03;
                            message[3] = BccCalc(message, 3);
                            message[4] = 0x0D;
                            message[5] = 0x0A;
                            ParentMainWindow.SerialPortWriteReadSafe(message, 0, 6, 1000, ref receiveBuffer, ref receiveBufferLength);
                            // Only the first two received bytes are compared with "OK", so
                            // trailing bytes such as CR LF are ignored here.
                            if (receiveBufferLength > 0 && System.Text.Encoding.ASCII.GetString(receiveBuffer, 0, 2).Equals("OK"))
                            {
                                ++phase;
                                retries = 0;
                            }
                            else
                            {
                                // The failure message appears on the fourth failed attempt, once
                                // retries reaches 3. After that the loop exits because
                                // enOfFileFound is set.
                                if (retries == 3)
                                {
                                    MessageBox.Show(this.FindResource("messageCantCommunicateWithDevice").ToString());
                                    enOfFileFound = true;
                                }

                                ++retries;
                            }
                            break;
                        case 2:
                            
                            // The file is read again after a retry in which records were already
                            // sent (filePos > 0). The progress bar maximum is the file length in
                            // characters.
                            if (filePos > 0 || fileContent == null)
                            {
                                //Read all the content of the file
                                filePos = 0;
                                fileContent = SourceFile.ReadToEnd();
                                progressBarFirmwareUpgrade.Dispatcher.BeginInvoke(new Action(
                                    () =>
                                    {
                                        progressBarFirmwareUpgrade.Value = 0;
                                        progressBarFirmwareUpgrade.Minimum = 0;
                                        progressBarFirmwareUpgrade.Maximum = fileContent.Length;
                                    }));
                            }

                            message[0] = 0x02;
                            message[1] = 0x53;
                            message[2] = 0x03;
                            message[3] = BccCalc(message, 3);
                            message[4] = 0x0D;
                            message[5] = 0x0A;
                            
                            // This 20 s timeout is much longer than the others. The extra 2 s
                            // sleep on failure gives the device more time to answer this command.
                            ParentMainWindow.SerialPortWriteReadSafe(message, 0, 6, 20000, ref receiveBuffer, ref receiveBufferLength);
                            if (receiveBufferLength > 0 && System.Text.Encoding.ASCII.GetString(receiveBuffer, 0, 2).Equals("OK"))
                            {
                                ++phase;
                                retries = 0;
                            }
                            else
                            {
                                if (retries == 3)
                                {
                                    MessageBox.Show(this.FindResource("messageCantCommunicateWithDevice").ToString());
                                    enOfFileFound = true;
                                }
                                ++retries;
                                Thread.Sleep(2000);
                            }
                            break;
                        case 3:
                            bytesCountOfData = 0;
                            // bytesCountOfData is reused here as the next expected target address,
                            // not as a count.
                            while (filePos < fileContent.Length && enOfFileFound == false)
                            {
                                //Actualizar el progress bar
                                progressBarFirmwareUpgrade.Dispatcher.Invoke(new Action(
                                    () =>
                                    {
                                        progressBarFirmwareUpgrade.Value = filePos;
                                    }));

                                // The starting length of 11 plus 5 for the address prefix, plus 2
                                // per data byte, is checked against 256 to limit the packet size.
                                packetLength = 11;
                                bytesCount = 0;
                                packet = "";
                                    while (filePos < fileContent.Length)
                                    {
                                    // Recordar la dirección de inicio del renglón con ':'
                                    start = filePos;

                                    //This will read the whole line, but without the 2 character of return
                                    line = "";
                                    while (filePos < fileContent.Length)
                                    {
                                        if (fileContent[filePos] == '\r')
                                            break;
                                        line = line + fileContent[filePos++];
                                    }
                                    //Just to jump the \r\n
                                    filePos += 2;

                                    // Only lines with '3' as the second character (S3-style
                                    // records with a 4-byte address) are packed. Any other line,
                                    // an empty one too, is consumed and adds nothing.
                                    if (line.Length > 1 && line[1] == '3')
                                    {
                                        // The count field minus 5 removes the 4 address bytes and
                                        // the checksum byte, leaving the number of data bytes.
                                        bytesCount = Convert.ToInt16(line.Substring(2, 2), 16) - 5;
                                        address = Convert.ToInt32(line.Substring(4, 8), 16);
                                        if (packet == "") {
                                            // Nos acaban de añadir un nuevo renglón. REcordar la dirección a la que
                                            // habría que escribir. 
                                            bytesCountOfData = address;
                                            // The packet starts with the last 5 hex digits of the
                                            // 8-digit address, e.g. 0000323C gives "0323C".
                                            packet = packet + line.Substring(7, 5);
                                            packetLength = packetLength + 5;
                                        }

                                        // A line that does not follow on from the previous
                                        // address, or that would push the packet past 256, rewinds
                                        // to its start and is sent in the next packet.
                                        if (bytesCountOfData != address || packetLength + ((int)bytesCount * 2) > 256)
                                        {
                                            // La dirección del renglón que nos ha llegado no coincide correlativa con la previa o
                                            // el buffer de datos se nos queda pequeño. En ambos casos, terminar la construcción
                                            // de la trama. Y, para no perder este dato harán falta algunos cambios más!

                                            // Mala suerte? La posición donde estábamos (start) no era. El nuevo renglón será
                                            // para la próxima trama.
                                            // "rebobinem"!
                                            filePos = start;
                                            break;
                                        }

                                        data = 0;
                                        fourBytesData = 0;

                                        // line.Length - 14 skips the 12-character header and the
                                        // 2-digit checksum, so i walks only over the data hex
                                        // pairs.
                                        for (i = 0; i < line.Length - 14; i += 2)
                                        {
                                            //La última dirección no era correlativa.
                                            //Para solventar el problema se controla el valor de bytesCountOfData, que es el
                                            //contador de la dirección en la que estamos. Está en decimal.

                                            //En el driver software del WTool se utilizan direcciones de flash "hi res", donde
                                            //se extiende cada byte de la flash con un 0x80 en los 8 bits más significativos.
                                            //La primera posición de este tipo de "flash hi res" es la 12860 y finaliza en la
                                            //posición 12927, inclusive. Allí es donde se escriben datos de 4 bytes.

                                            data = (byte)Convert.ToInt16(line.Substring(i + 12, 2), 16);

                                            //Control de el rango PHYSICAL ADDRESS para la flash 2.0 alta res.
                                            if (bytesCountOfData >= 0x323C && bytesCountOfData < 0x3280)
                                            {
                                                //Reordenar los bytes. 
                                                fourBytesData = ((UInt32)data << 8);
                                                ++bytesCountOfData;
                                                i += 2;
                                                data = (byte)Convert.ToInt16(line.Substring(i + 12, 2), 16);
                                                fourBytesData = fourBytesData + ((UInt32)data);
                                                ++bytesCountOfData;
                                                i += 2;
                                                data = (byte)Convert.ToInt16(line.Substring(i + 12, 2), 16);
                                                fourBytesData = fourBytesData + ((UInt32)data << 16);
                                                ++bytesCountOfData;

                                                i += 2;
                                                data = 0x80;
                                                fourBytesData += ((UInt32)data << 24);
                                                packet = packet + fourBytesData.ToString("X8");
                                            }
                                            else
                                                packet = packet + data.ToString("X2");
                                                
                                            // This runs for every data byte, including the last
                                            // byte of each group of three, so the address advances
                                            // by 3 for each word.
                                            ++bytesCountOfData;
                                        }

                                        //Los índices de inicio de los datos en el renglón se habrán modificado. Por eso,
                                        //es necesario añadir un valor a estos índices previos que se habrán quedado descatalogados.
                                        packetLength = packetLength + (int)bytesCount * 2;
                                    }
                                }

                                message = BuildRecordMessage(packet);

                                result = false;
                                retries = 0;
                                while (result == false && retries < 3)
                                {
                                    // The bootloader must answer exactly "OK". Any other reply is
                                    // discarded and the record is retried after a 2 s pause, up to
                                    // 3 times.
                                    ParentMainWindow.SerialPortWriteReadSafe(message, 0, packet.Length + 6, 500, ref receiveBuffer, ref receiveBufferLength);
                                    if (receiveBufferLength > 0)
                                    {
                                        if (System.Text.Encoding.ASCII.GetString(receiveBuffer, 0, receiveBufferLength).Equals("OK"))
                                            result = true;
                                        else
                                            receiveBufferLength = 0;
                                    }
                                    if (result == false)
                                    {
                                        Thread.Sleep(2000);
                                        ++retries;

                                    }
                                }
                                if (result == false)
                                {
                                    MessageBox.Show(this.FindResource("messageCantCommunicateWithDevice").ToString());
                                    enOfFileFound = true;
                                }
                            }

                            // The reader is closed here, and Dispose in the finally block closes
                            // it again.
                            SourceFile.Close();

                            ++phase;
                            break;
                        case 4:
                            message[0] = 0x02;
                            message[1] = 0x45;
                            message[2] = 0x03;
                            message[3] = BccCalc(message, 3);
                            message[4] = 0x0D;
                            message[5] = 0x0A;

                            // The 10 ms timeout and the ignored reply mean that 'E' is sent
                            // without waiting for confirmation.
                            ParentMainWindow.SerialPortWriteReadSafe(message, 0, 6, 10, ref receiveBuffer, ref receiveBufferLength);

                            ++phase;
                            retries = 0;
                            break;
                        case 5:
                            // This pause lets the device restart before the port goes back to its
                            // normal settings.
                            Thread.Sleep(1000);

                            ParentMainWindow.SerialPortConfig(MainWindow.SerialComPort.BaudRate, dataBits, parity, stopBits, false);

                            ++phase;
                            break;
                    }
                }

	        }
	        catch (Exception ex) when (!(ex is ThreadAbortException))
	        {
                // An unreadable file or a short line ends the upgrade with its message. A closed
                // port has shown its own message and aborts this thread, which runs only the finally.
                MessageBox.Show(ex.Message);
                enOfFileFound = true;
	        }
	        finally
	        {
		        //Close the file in any case (even on error)
		        if (SourceFile != null)
			        SourceFile.Dispose();

                // A failure after the port was switched skips phase 5, so its framing is put back here.
                if (phase > 0 && phase < 6)
                    ParentMainWindow.SerialPortConfig(MainWindow.SerialComPort.BaudRate, dataBits, parity, stopBits, false);

                // Invoke blocks until the UI update has run, and this happens on success and on
                // failure.
                progressBarFirmwareUpgrade.Dispatcher.Invoke(new Action(
                        () =>
                        {
                            progressBarFirmwareUpgrade.Value = 0;
                            btnFirmwareUpgradeStart.IsEnabled = true;
                            ParentMainWindow.tabControlMain.IsEnabled = true;
                        }));

                ParentMainWindow.FirmwareUpgradeMutex.ReleaseMutex();
	        }

            if (!enOfFileFound)
            {
                MessageBox.Show(this.FindResource("messageUpgradeFinished").ToString());
            }
        }
    }
}
