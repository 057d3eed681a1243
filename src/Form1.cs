/*
 * Drives a device bootloader over a serial port. The port list comes from the system, and the user
 * picks a .hex file. Connecting repeatedly sends "BOOT" plus the file's name on a background
 * worker until the device answers. Once connected, the form can ask for the bootloader version or
 * send the hex file record by record, each record acknowledged by "ACK" plus a byte. The shared
 * serialPort and the static counters link the click handlers, the workers and their UI callbacks.
 * Every line added to resultTextBox is also appended to the log file by the TextChanged handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.IO.Ports;
using System.IO;
using System.Threading;
using System.Timers;
using System.Media;

namespace ZENSANO
{
    public partial class Form1 : Form
    {
         /// <summary>
         /// Connection attempt limit, counted in ticks of the one-second timer in
         /// connection_DoWork, so 20 gives about 20 seconds.
         /// </summary>
         public static int waitForConnection = 20;
        /// <summary>
        /// Shared by the UI handlers and both workers. It is replaced on each Connect and closed by
        /// Disconnect.
        /// </summary>
        public static SerialPort serialPort;
        /// <summary>
        /// Seconds elapsed in the current connection attempt. It is reset by connection_DoWork and
        /// incremented by OnTimedEvent.
        /// </summary>
        public static int timePassed;
        /// <summary>
        /// Built by connectButton_Click from the hex file name, then written again and again by
        /// connection_DoWork until the device replies.
        /// </summary>
        public static string deviceID = "";
        public static BackgroundWorker connectionThread;
        public static BackgroundWorker programThread;
        /// <summary>
        /// Written by connection_DoWork and read in connection_RunWorkerCompleted once the worker
        /// has finished.
        /// </summary>
        public static byte connectedFlag;
        /// <summary>
        /// Text of resultTextBox that has already been written to the log, so each TextChanged call
        /// appends only the new part.
        /// </summary>
        public static string oldTextBoxText = "";
        /// <summary>
        /// Character counts of the hex text, total and still unsent. program_ProgressChanged
        /// derives the percentage from them.
        /// </summary>
        public static int hexLengthTotal;
        public static int hexLengthLeft;

        public Form1()
        {
            // APPSETTINGS.init runs before stringInit, which reads APPSETTINGS.lng and prevLng.
            // disconnectInit then sets the starting button states and logs the first line.
            InitializeComponent();
            APPSETTINGS.init();
            stringInit();
            disconnectInit();
            COMInit();
        }

        /// <summary>
        /// Puts the form in the disconnected state: only Connect, Refresh and Open hex stay usable.
        /// Appending to resultTextBox also writes the line to the log.
        /// </summary>
        public void disconnectInit()
        {
            connectButton.Enabled = true;
            refreshButton.Enabled = true;
            resultTextBox.Text += "[ " + this.getTime() + " ] " + STRINGS.get(STRINGS.STR.STR_STATUS_DISCONNECTED) + "\r\n";
            disconnectButton.Enabled = false;
            bootloaderButton.Enabled = false;
            programButton.Enabled = false;
            openHexButton.Enabled = true;
            statusLabel.Text = STRINGS.get(STRINGS.STR.STR_STATUS_DISCONNECTED);
        }

        /// <summary>
        /// Called only after a successful connection. Open hex is left disabled, as
        /// connectButton_Click set it, so the file can't change while connected.
        /// </summary>
        public void connectInit()
        {
            procentLabel.Text = "0%";
            connectButton.Enabled = false;
            refreshButton.Enabled = false;
            resultTextBox.Text += "[ " + this.getTime() + " ] " + STRINGS.get(STRINGS.STR.STR_STATUS_CONNECTED) + "\r\n";
            disconnectButton.Enabled = true;
            bootloaderButton.Enabled = true;
            programButton.Enabled = true;
            statusLabel.Text = STRINGS.get(STRINGS.STR.STR_STATUS_CONNECTED);
        }

        /// <summary>
        /// Relabels every control in the current language. It runs at startup and after each
        /// language change.
        /// </summary>
        public void stringInit()
        {
            if (APPSETTINGS.lng == LNG.LNG_ENG)
            {
                englishRadioButton.Select();
            }
            else if (APPSETTINGS.lng == LNG.LNG_GER)
            {
                germanRadioButton.Select();
            }

            this.Text = STRINGS.get(STRINGS.STR.STR_TITLE_LABEL);
            COMPortLabel.Text = STRINGS.get(STRINGS.STR.STR_COM_PORT);
            optionsLabel.Text = STRINGS.get(STRINGS.STR.STR_OPTIONS);
            languageLabel.Text = STRINGS.get(STRINGS.STR.STR_LNG_LABEL);
            // Both radio texts are read with a fixed language column rather than through
            // STRINGS.get, so they stay the same whichever language is chosen.
            germanRadioButton.Text = STRINGS.str[(int)STRINGS.STR.STR_LNG_GER, (int)LNG.LNG_GER];
            englishRadioButton.Text = STRINGS.str[(int)STRINGS.STR.STR_LNG_GER, (int)LNG.LNG_ENG];
            refreshButton.Text = STRINGS.get(STRINGS.STR.STR_BUTTON_REFRESH);
            connectButton.Text = STRINGS.get(STRINGS.STR.STR_BUTTON_CONNECT);
            bootloaderButton.Text = STRINGS.get(STRINGS.STR.STR_BUTTON_BOOTLOADER_VER);
            programButton.Text = STRINGS.get(STRINGS.STR.STR_BUTTON_PROGRAM);
            filePathLabel.Text = STRINGS.get(STRINGS.STR.STR_FILE_PATH);
            openHexButton.Text = STRINGS.get(STRINGS.STR.STR_OPEN_HEX_FILE);
            disconnectButton.Text = STRINGS.get(STRINGS.STR.STR_BUTTON_DISCONNECT);
            progressLabel.Text = STRINGS.get(STRINGS.STR.STR_PROGRESS);

            // The status label is translated by matching its text against the "connected" string
            // in the language it was last written in. Anything else becomes "disconnected". So
            // prevLng must be updated after this check, as the next line does.
            if (statusLabel.Text == STRINGS.str[(int)STRINGS.STR.STR_STATUS_CONNECTED, APPSETTINGS.prevLng])
            {
                statusLabel.Text = STRINGS.get(STRINGS.STR.STR_STATUS_CONNECTED);
            }
            else
            {
                statusLabel.Text = STRINGS.get(STRINGS.STR.STR_STATUS_DISCONNECTED);
            }

            APPSETTINGS.prevLng = APPSETTINGS.lng;
        }

        public void COMInit()
        {
            string[] portnames = SerialPort.GetPortNames();
            int[] numberPortnames = new int[portnames.Length];
            int i = 0;
            foreach (string portname in portnames)
            {
                // The number at the end of the port name ("COM10" or "/dev/ttyS0") is parsed and
                // sorted so that COM10 follows COM9, not COM1.
                numberPortnames[i++] = System.Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(portname, "[0-9]+$").Value);
            }
                   
            // With no ports, the combo box stays empty, and connectButton_Click then stops at its
            // null SelectedItem check.
            if (portnames.Length > 0)
            {
                bubble_sort(numberPortnames,i);

                // Names are rebuilt as "COM" plus the number. For example, "COM10" and "COM3"
                // become 10 and 3, are sorted to 3 and 10, and are listed as COM3 then COM10, with
                // COM3 selected.
                foreach (int portname in numberPortnames)      
                {       
                    COMComboBox.Items.Add("COM"+portname.ToString());
                }
                COMComboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Sorts the first n entries of list in place, ascending, by swapping neighbours. Each
        /// outer pass moves the largest remaining value to the end. When n is 0 or 1, nothing
        /// happens.
        /// </summary>
        private void bubble_sort(int[] list, long n)
        {
            for(int k = 0; k < n - 1; k++)
            {
                for(int j = 0; j < n - k -1;j++)
                {
                    if(list[j] > list[j+1])
                    {
                        int temp = list[j];
                        list[j] = list[j+1];
                        list[j+1] = temp;
                    }
                }  
            }

        }

        /// <summary>
        /// The choice is saved before relabeling, so it takes effect immediately and is kept for
        /// the next start.
        /// </summary>
        private void germanRadioButton_Click(object sender, EventArgs e)
        {
            APPSETTINGS.lng = LNG.LNG_GER;
            APPSETTINGS.save();
            stringInit();
        }

        private void englishRadioButton_Click(object sender, EventArgs e)
        {
            APPSETTINGS.lng = LNG.LNG_ENG;
            APPSETTINGS.save();
            stringInit();
        }

        /// <summary>
        /// Runs on the worker thread. A one-second timer advances timePassed while the loop keeps
        /// trying to open the port and send deviceID. Any non-empty reply within 200 ms counts as
        /// connected.
        /// </summary>
        private void connection_DoWork(object sender, DoWorkEventArgs e)
        {         
            System.Timers.Timer aTimer = new System.Timers.Timer(1000);
            string received = "";
            int oldTimePassed;
            int tryCount = 0;

            timePassed = 0;

            aTimer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            aTimer.Start();
            connectedFlag = (byte)ConnectFlag.STATUS_DISCONNECTED;

            oldTimePassed = timePassed;
         
            while (timePassed < waitForConnection)
            {
                // A failed open is retried on the next pass with no pause, so ten failures end the
                // loop long before waitForConnection.
                if (!serialPort.IsOpen)
                {
                    try
                    {
                        serialPort.Open();
                        serialPort.DiscardOutBuffer();
                        serialPort.DiscardInBuffer();
                    }
                    catch(Exception)
                    {
                        tryCount++;
                        if (tryCount >= 10)
                        {
                            break;
                        }
                    }
                    
                }

                if (serialPort.IsOpen)
                {
                    serialPort.DiscardOutBuffer();
                    serialPort.DiscardInBuffer();
                    // deviceID ends in CR LF and is sent again on every pass. Both buffers are
                    // cleared first, so the reply read next answers only this write.
                    serialPort.Write(deviceID);
                    Thread.Sleep(200);
                    received = serialPort.ReadExisting();

                    if (received != "")
                    {
                        connectedFlag = (byte)ConnectFlag.STATUS_CONNECTED;
                        break;
                    }
                }

                // Progress is reported only when timePassed has changed, so at most once per timer
                // tick.
                if (oldTimePassed != timePassed)
                {
                    oldTimePassed = timePassed;
                    connectionThread.ReportProgress(timePassed);
                }
            }

            // Covers both the timeout and the break after ten failed opens, since in either case
            // nothing was received.
            if (received.Length == 0)
            {
                connectedFlag = (byte)ConnectFlag.STATUS_DISCONNECTED_ERROR;
            }
            aTimer.Stop();
            aTimer.Dispose();
        }

        private void connection_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the window's thread and reads timePassed directly rather than the reported
            // value. For example, 5 seconds of 20 gives 25.
            progressBar.Value = (int)(((float)timePassed / waitForConnection) * 100);
        }

        private void connection_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // On success, the buttons are enabled and a single byte 0x07 is sent to the device
            // after both buffers are cleared.
            if (connectedFlag == (byte)ConnectFlag.STATUS_CONNECTED)
            {
                byte[] tmp = { 0x07 };
                connectInit();
                progressBar.Value = 100;
                serialPort.DiscardOutBuffer();
                serialPort.DiscardInBuffer();
                serialPort.Write(tmp, 0, 1);
            }
            else
            {
                // Also reached when the open failed ten times. disconnectInit then re-enables
                // Connect and Refresh.
                resultTextBox.Text += "[ " + this.getTime() + " ] " + STRINGS.get(STRINGS.STR.STR_CONNECTION_UNSUCCESS) + "\r\n";
                this.disconnectInit();
                openHexButton.Enabled = true;
            }
        }

        private void connectButton_Click(object sender, EventArgs e)
        {
            if (fileTextBox.Text != "")
            {
                string tmp = fileTextBox.Text;
                string extension;
                string filename;
                // The directory is cut at the last directory separator ('\\' on Windows), the
                // extension is taken after the last '.', and the name is everything before the
                // first '.'. For example, "C:\fw\ABC12.hex" becomes "BOOTABC12\r\n".
                int indOfDot = tmp.LastIndexOf(Path.DirectorySeparatorChar);
                tmp = tmp.Remove(0, indOfDot + 1);
                // The extension check is case-sensitive, so "ABC12.HEX" is rejected. For
                // "a.b.hex", the extension is "hex" and the name is "a".
                indOfDot = tmp.LastIndexOf('.');
                extension = tmp.Remove(0, indOfDot + 1);
                indOfDot = tmp.IndexOf('.');
                filename = tmp.Remove(indOfDot);
                if ((extension != "hex") || (filename.Length == 0))
                {
                    resultTextBox.Text += "[ " + this.getTime() + " ] " + STRINGS.get(STRINGS.STR.STR_INVALID_FILE) + "\r\n";
                    return;
                }
                deviceID = "BOOT";
                deviceID += filename;
                deviceID += '\r';
                deviceID += '\n';
            }
            else
            {
                resultTextBox.Text += "[ " + this.getTime() + " ] " + STRINGS.get(STRINGS.STR.STR_INVALID_FILE) + "\r\n";
                return;
            }

            // With no port listed, or typed text that matches none, there is no port to open.
            if (COMComboBox.SelectedItem == null)
            {
                resultTextBox.Text += "[ " + this.getTime() + " ] " + STRINGS.get(STRINGS.STR.STR_CONNECTION_UNSUCCESS) + "\r\n";
                return;
            }
               

            // Connect and Open hex stay disabled while the worker runs. connectInit or
            // disconnectInit sets them again on completion.
            connectButton.Enabled = false;
            openHexButton.Enabled = false;
            progressBar.Value = 0;

            // Any port from an earlier connection is closed and disposed before a new one is
            // created for the selected name.
            if (serialPort != null)
            {
                if (serialPort.IsOpen)
                {
                    serialPort.DiscardOutBuffer();
                    serialPort.DiscardInBuffer();
                    serialPort.Close();    
                }
                serialPort.Dispose();
            }

            if (connectionThread != null)
            {
                connectionThread.Dispose();
            }

            // A new worker is made for each attempt, so its handlers are attached exactly once.
            connectionThread = new BackgroundWorker();
            connectionThread.WorkerReportsProgress = true;
            connectionThread.WorkerSupportsCancellation = true;
            connectionThread.DoWork += new DoWorkEventHandler(connection_DoWork);
            connectionThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(connection_RunWorkerCompleted);
            connectionThread.ProgressChanged += new ProgressChangedEventHandler(connection_ProgressChanged);

            serialPort = new SerialPort();
            serialPort.PortName = COMComboBox.SelectedItem.ToString();
            // 19200 baud, 8 data bits, no parity, one stop bit, no flow control.
            serialPort.BaudRate = 19200;
            serialPort.Parity = Parity.None;
            serialPort.DataBits = 8;
            serialPort.StopBits = StopBits.One;
            serialPort.Handshake = Handshake.None;
            // -1 is the infinite timeout, so the programming reads block until data arrives; the
            // bootloader version reads set their own.
            serialPort.ReadTimeout = -1;
            serialPort.WriteTimeout = -1;

            // Reset before starting, so the completion handler can't see a flag left over from an
            // earlier attempt.
            connectedFlag = (byte)ConnectFlag.STATUS_DISCONNECTED;
            connectionThread.RunWorkerAsync();
        }

       /// <summary>
       /// Runs on a timer thread once a second while connection_DoWork is active, counting the
       /// seconds of the attempt.
       /// </summary>
       public static void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            timePassed++;
        }

        /// <summary>
        /// Sends command byte 0, then expects "ACK" followed by that same byte, and then three text
        /// lines. Everything runs on the window's thread.
        /// </summary>
        private void bootloaderButton_Click(object sender, EventArgs e)
        {
            char[] blVersionCommand = { '\0' };
            byte[] ack = new byte[4];
            char c;

            serialPort.DiscardOutBuffer();
            serialPort.DiscardInBuffer();
            serialPort.Write(blVersionCommand,0,1);


            resultTextBox.Text += "[ " + this.getTime() + " ] " + STRINGS.get(STRINGS.STR.STR_BUTTON_BOOTLOADER_VER) + "\r\n";
            // The reads run on the window's thread, so they wait at most a second for each byte;
            // a device that stops answering gives "No ACK received" instead of a frozen window.
            serialPort.ReadTimeout = 1000;
            try
            {
                ack[0] = (byte)serialPort.ReadByte();
                ack[1] = (byte)serialPort.ReadByte();
                ack[2] = (byte)serialPort.ReadByte();
                ack[3] = (byte)serialPort.ReadByte();
                        
                // The fourth byte must echo the command that was sent, here 0.
                if((ack[0] == 'A') && (ack[1] == 'C') && (ack[2] == 'K') && (ack[3] == blVersionCommand[0]))
                {
                    resultTextBox.Text += "[ " + this.getTime() + " ] " + STRINGS.get(STRINGS.STR.STR_ACK_ANSWER) + "\r\n";
                    resultTextBox.Text += STRINGS.get(STRINGS.STR.STR_PRODUCT_NAME);
                    // Three '\n'-terminated lines follow: product name, date and version. Each loop
                    // reads until its '\n' arrives.
                    do
                    {
                        c = (char)serialPort.ReadByte();
                        resultTextBox.Text += c.ToString();
                    } while (c != '\n');

                    resultTextBox.Text += STRINGS.get(STRINGS.STR.STR_BOOTLOADER_DATE);
                    do
                    {
                        c = (char)serialPort.ReadByte();
                        resultTextBox.Text += c.ToString();
                    } while (c != '\n');

                    resultTextBox.Text += STRINGS.get(STRINGS.STR.STR_BOOTLOADER_VERSION);
                    do
                    {
                        c = (char)serialPort.ReadByte();
                        resultTextBox.Text += c.ToString();
                    } while (c != '\n'); 


                }
                else
                {
                    resultTextBox.Text += "[ " + this.getTime() + " ] " + STRINGS.get(STRINGS.STR.STR_NACK_ANSWER) + "\r\n";
                }
            }
            catch (TimeoutException)
            {
                resultTextBox.Text += "[ " + this.getTime() + " ] " + STRINGS.get(STRINGS.STR.STR_NACK_ANSWER) + "\r\n";
            }
            // Restores the infinite timeout that the programming worker's reads depend on.
            serialPort.ReadTimeout = -1;
              
        }

        private void openHexButton_Click(object sender, EventArgs e)
        {
            // Only *.hex files are offered. Cancelling the dialog leaves the previous path in
            // fileTextBox.
            hexOpenFileDialog.Filter = STRINGS.get(STRINGS.STR.STR_HEX_FILE) + " (.hex)|*.hex";
            hexOpenFileDialog.FilterIndex = 0;
            hexOpenFileDialog.Multiselect = false;
            if (hexOpenFileDialog.ShowDialog() == DialogResult.OK)
            {
                fileTextBox.Text = hexOpenFileDialog.FileName;
            }
        }

        /// <summary>
        /// Builds the log timestamp as day.month.year hour:minute:second:millisecond. Each part is
        /// zero-padded, to four digits for the year and three for milliseconds.
        /// </summary>
        private string getTime()
        {
            string dateTimeString = "";
            dateTimeString += DateTime.Now.Day.ToString("D2") + '.';
            dateTimeString += DateTime.Now.Month.ToString("D2") + '.';
            dateTimeString += DateTime.Now.Year.ToString("D4") + ' ';
            dateTimeString += DateTime.Now.Hour.ToString("D2") + ':';
            dateTimeString += DateTime.Now.Minute.ToString("D2") + ':';
            dateTimeString += DateTime.Now.Second.ToString("D2") + ':';
            dateTimeString += DateTime.Now.Millisecond.ToString("D3");
    
            return dateTimeString;
        }

        private void disconnectButton_Click(object sender, EventArgs e)
        {
            // The port object is kept. The next Connect disposes it and creates a new one.
            serialPort.Close();
            disconnectInit();
        }

        /// <summary>
        /// Program and Bootloader version stay disabled while the worker sends the file.
        /// program_RunWorkerCompleted turns them back on.
        /// </summary>
        private void programButton_Click(object sender, EventArgs e)
        {
            programButton.Enabled = false;
    
            bootloaderButton.Enabled = false;
            this.progressBar.Value = 0;
            this.procentLabel.Text = "0%";
            if (programThread != null)
            {
                programThread.Dispose();
            }

            programThread = new BackgroundWorker();
            programThread.WorkerReportsProgress = true;
            programThread.WorkerSupportsCancellation = true;
            programThread.DoWork += new DoWorkEventHandler(program_DoWork);
            programThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(program_RunWorkerCompleted);
            programThread.ProgressChanged += new ProgressChangedEventHandler(program_ProgressChanged);
            resultTextBox.Text += "[ " + this.getTime() + " ] " + STRINGS.get(STRINGS.STR.STR_PROGRAM_STARTED) + "\r\n";
            programThread.RunWorkerAsync();
        }

        /// <summary>
        /// Sends flash command byte 1 and waits for "ACK" plus that byte. It then sends the hex
        /// text one record at a time and removes each record from hexData once the device
        /// acknowledges it.
        /// </summary>
        private void program_DoWork(object sender, DoWorkEventArgs e)
        {
            string hexData = "";
            char[] flashCommand = { '\u0001' };
            char[] lineBuffer = new char[523];
            char[] len = new char[9];
            char[] ack = new char[4];
            int i,length,hexLength,address,recordType;
            int tryCount = 0;

            serialPort.DiscardOutBuffer();
            serialPort.DiscardInBuffer();
            serialPort.Write(flashCommand, 0, 1);

            try
            {
                // With the infinite timeout, these reads block until four characters arrive. If a
                // read fails, the zeros in ack fail the check below.
                ack[0] = (char)serialPort.ReadChar();
                ack[1] = (char)serialPort.ReadChar();
                ack[2] = (char)serialPort.ReadChar();
                ack[3] = (char)serialPort.ReadChar();
            }
            catch (Exception)
            {
     
            }

            if ((ack[0] != 'A') || (ack[1] != 'C') || (ack[2] != 'K') || (ack[3] != flashCommand[0]))
            {
                // Returning here leaves the progress bar at the 0 set by programButton_Click, so
                // completion reports failure.
                return;
            }

            try
            {
                // Every line, the last one too, is given the CR LF line end that the record length
                // below counts on, whether the file ends its lines in CR LF or LF alone.
                hexData = string.Join("\r\n", File.ReadAllLines(fileTextBox.Text)) + "\r\n";
                hexLengthTotal = hexData.Length;
                hexLengthLeft = hexData.Length;
            }
            catch(Exception)
            {
            }

            while(hexData.Length != 0)
            {
                // The first nine characters of a record are the colon, two length digits, four
                // address digits and two record type digits. They are copied unchanged for
                // sending, and also into len for decoding.
                lineBuffer[0] = hexData[0];
                lineBuffer[1] = hexData[1];
                lineBuffer[2] = hexData[2];
                lineBuffer[3] = hexData[3];
                lineBuffer[4] = hexData[4];
                lineBuffer[5] = hexData[5];
                lineBuffer[6] = hexData[6];
                lineBuffer[7] = hexData[7];
                lineBuffer[8] = hexData[8];

                len[0] = hexData[0];
                len[1] = hexData[1];
                len[2] = hexData[2];
                len[3] = hexData[3];
                len[4] = hexData[4];
                len[5] = hexData[5];
                len[6] = hexData[6];
                len[7] = hexData[7];
                len[8] = hexData[8];

                // Turns ASCII hex digits into values in place: 'a'..'f' minus 87 and 'A'..'F' minus
                // 55 give 10..15, and anything else minus 48 gives '0'..'9' as 0..9. len[0] holds
                // the colon and is never used afterwards.
                for (i = 0; i < 9; i++)
                {
                    if ((len[i] >= 'a') && (len[i] <= 'f'))
                    {
                        len[i] -= (char)87;
                    }
                    else if ((len[i] >= 'A') && (len[i] <= 'F'))
                    {
                        len[i] -= (char)55;
                    }
                    else
                    {
                        len[i] -= (char)48;
                    }
                }

                // Two hex digits give the byte count. For example, ":10…" gives len[1] = 1 and
                // len[2] = 0, so hexLength = 16.
                hexLength = len[1] << 4;
                hexLength |= len[2];
                address = len[3] << 12;
                address |= len[4] << 8;
                address |= len[5] << 4;
                address |= len[6];
                recordType = len[7] << 4;
                recordType |= len[8];

                // Each record is sent as 2·n + 13 characters: the colon, 2 length digits, 4
                // address digits, 2 record type digits, 2n data digits, 2 checksum digits and a
                // two-character line end. For example, n = 16 gives 45.
                length = (((hexLength * 2) + 1) + 2 + 4 + 2 + 2 + 2);

                // Copies the rest of the record, including its CR LF. The largest count, 255,
                // gives 2·255 + 13 = 523, which is the size of lineBuffer.
                for (i = 9; i < length; i++)
                {
                    lineBuffer[i] = hexData[i];
                }

                serialPort.DiscardInBuffer();
                serialPort.DiscardOutBuffer();
                // Both buffers were just cleared, so the four characters read next answer this
                // record only.
                serialPort.Write(lineBuffer, 0, length);

                try
                {
                    ack[0] = (char)serialPort.ReadChar();
                    ack[1] = (char)serialPort.ReadChar();
                    ack[2] = (char)serialPort.ReadChar();
                    ack[3] = (char)serialPort.ReadChar();
                }
                catch(Exception)
                {
                    // A failed read is turned into a non-ACK, so it counts as a retry.
                    ack[0] = 'N';
                    ack[1] = 'A';
                    ack[2] = 'C';
                    ack[3] = 'K';
                }

                // A line counts as accepted only on "ACK" followed by a zero byte. Only then is it
                // removed from hexData. Otherwise the same line is sent again on the next pass, up
                // to 10 times, after which the worker returns and completion reports failure.
                if((ack[0] == 'A') && (ack[1] == 'C') && (ack[2] == 'K') && (ack[3] == '\0'))
                {
                    hexData = hexData.Remove(0,length);
                    hexLengthLeft = hexData.Length;
                    tryCount = 0;
                    // The value passed is not used; program_ProgressChanged works from
                    // hexLengthTotal and hexLengthLeft.
                    programThread.ReportProgress(0);
                }
                else
                {
                    programThread.ReportProgress(1);
                    tryCount++;
                    if (tryCount >= 10)
                    {
                        return;
                    }
                }
            } 
        }

        private void program_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Example: 4500 characters total and 900 left gives (3600 / 4500) · 100 = 80. The
            // value reaches 100 once hexLengthLeft is 0.
            progressBar.Value = (int)(((float)(hexLengthTotal - hexLengthLeft)/ hexLengthTotal) * 100);
            procentLabel.Text = progressBar.Value.ToString() + "%";
        }

        private void program_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Connect is still disabled only while connected, so after a Disconnect the program
            // buttons stay off.
            if(connectButton.Enabled == false)
            {
                programButton.Enabled = true;
                bootloaderButton.Enabled = true;
            }
            

            // Success is judged by the bar alone. It is 100 only when every record was
            // acknowledged, and an early return leaves it lower.
            if (progressBar.Value == 100)
            {
                resultTextBox.Text += "[ " + this.getTime() + " ] " + STRINGS.get(STRINGS.STR.STR_PROGRAM_FINISHED) + "\r\n";
            }
            else
            {
                resultTextBox.Text += "[ " + this.getTime() + " ] " + STRINGS.get(STRINGS.STR.STR_PROGRAM_FAILED) + "\r\n";
            }
        }

        /// <summary>
        /// Each change scrolls to the end and appends the newly added text to the log file at
        /// APPSETTINGS.logsPath. The file is opened and closed on every call.
        /// </summary>
        private void resultTextBox_TextChanged(object sender, EventArgs e)
        {
            string newLogInformation = "";

            resultTextBox.SelectionStart = resultTextBox.Text.Length;
            resultTextBox.ScrollToCaret();

            try
            {
                // Opens the log for appending. If that fails, it tries again with a writer that
                // overwrites the file.
                APPSETTINGS.logStream = new System.IO.StreamWriter(APPSETTINGS.logsPath, true);
            }
            catch (System.Exception)
            {
                APPSETTINGS.logStream = new System.IO.StreamWriter(APPSETTINGS.logsPath, false);
            }

            try
            {
                // Every message is added by assigning the whole Text, so the new part is whatever
                // follows the text that was logged last time.
                newLogInformation = resultTextBox.Text.Remove(0, oldTextBoxText.Length);
                oldTextBoxText = resultTextBox.Text;
                APPSETTINGS.logStream.Write(newLogInformation);
            }
            catch (System.Exception)
            {
            }

            APPSETTINGS.logStream.Close();
            
        }

        private void refreshButton_Click(object sender, EventArgs e)
        {
            // Clearing first keeps repeated refreshes from adding duplicates. COMInit then selects
            // the lowest port again.
            COMComboBox.Items.Clear();
            COMInit();
        }

    }
}
