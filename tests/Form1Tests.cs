/*
 * Runs Form1 in this process by finding its controls by name, clicking them with PerformClick and
 * reading the results back from the window title, the first item of the status strip, the log text
 * box, and the files that the program and the device process write. Tests that need a device start
 * DeviceStandIn.exe through StandIn, which links a pty as COMn, and then call connect() to pick
 * that port, name hexFile and click Connect. The tests share static state (APPSETTINGS.lng and
 * settings.txt, Form1.serialPort, the log file and hexFile), which is why the assembly turns off
 * parallel runs and each test sets up what it needs. Waits go through waitFor, which keeps the
 * form's message loop running on this thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZENSANO.Tests
{
    /// <summary>
    /// Drives Form1 as a user would, under Xvfb, with the device stand-in of stubs/ behind the port.
    /// </summary>
    public class Form1Tests
    {
        /// <summary>
        /// Created once when the type is first used. CreateDirectory returns the folder as it is
        /// when it already exists, so later runs reuse it.
        /// </summary>
        static string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "updater-tests")).FullName;
        /// <summary>
        /// The base name FW01 shows up again in the boot request that the device receives.
        /// </summary>
        static string hexFile = Path.Combine(dir, "FW01.hex");

        [Fact]
        public void StartOpensInSavedLanguageWithPortsAndDisconnectedLine()
        {
            // start saves German first, so the title, status and first log line are all expected
            // in German.
            using (Form1 form = start(LNG.LNG_GER))
            {
                Assert.Equal("Software-Aktualisierung", form.Text);
                Assert.Equal("Getrennt", status(form));
                Assert.EndsWith("] Getrennt\r\n", log(form));
                // Every listed port must be COM plus digits. RefreshListsThePortsAgain relies on
                // this when it parses the number after the first three characters.
                Assert.All(find<ComboBox>(form, "COMComboBox").Items.Cast<string>(), port => Assert.Matches("^COM[0-9]+$", port));
            }
        }

        [Fact]
        public void LanguageButtonsSwitchEveryTextAndAreSaved()
        {
            Dictionary<string, string> german = new Dictionary<string, string>
            {
                { "COMPortLabel", "COM-Port:" }, { "optionsLabel", "Optionen:" }, { "languageLabel", "Sprache:" },
                { "germanRadioButton", "Deutsch" }, { "englishRadioButton", "English" },
                { "refreshButton", "Aktualisieren" }, { "connectButton", "Verbinden" }, { "disconnectButton", "Trennen" },
                { "bootloaderButton", "Bootloader-Version" }, { "programButton", "Programmieren" },
                { "filePathLabel", "Dateipfad:" }, { "openHexButton", "Hex öffnen" }, { "progressLabel", "Fortschritt:" }
            };
            using (Form1 form = start(LNG.LNG_ENG))
            {
                find<RadioButton>(form, "germanRadioButton").PerformClick();
                Assert.Equal("Software-Aktualisierung", form.Text);
                Assert.Equal("Getrennt", status(form));
                foreach (KeyValuePair<string, string> text in german)
                {
                    Assert.Equal(text.Value, find<Control>(form, text.Key).Text);
                }
            }
            // The click on germanRadioButton above is expected to save the language, because this
            // new Form1 does not go through start() and still opens in German.
            using (Form1 form = new Form1())
            {
                Assert.Equal("Verbinden", find<Button>(form, "connectButton").Text);
                find<RadioButton>(form, "englishRadioButton").PerformClick();
                Assert.Equal("Connect", find<Button>(form, "connectButton").Text);
                Assert.Equal("Software Updater", form.Text);
            }
            // Opens in English, which shows that the English click above was saved as well.
            using (Form1 form = new Form1())
            {
                Assert.Equal("Program", find<Button>(form, "programButton").Text);
            }
        }

        [Fact]
        public void LanguageSwitchKeepsConnectedStatus()
        {
            // The usings end in reverse order, so the form is disposed first and StandIn.Dispose
            // then closes any port still open before it stops the process.
            using (StandIn standIn = new StandIn(31))
            using (Form1 form = connect(31))
            {
                find<RadioButton>(form, "germanRadioButton").PerformClick();
                Assert.Equal("Verbunden", status(form));
                find<RadioButton>(form, "englishRadioButton").PerformClick();
                Assert.Equal("Connected", status(form));
            }
        }

        [Fact]
        public void RefreshListsThePortsAgain()
        {
            using (Form1 form = start(LNG.LNG_ENG))
            {
                ComboBox ports = find<ComboBox>(form, "COMComboBox");
                string[] before = ports.Items.Cast<string>().ToArray();
                using (StandIn standIn = new StandIn(32))
                {
                    find<Button>(form, "refreshButton").PerformClick();
                    // Expects the old list plus COM32, in numeric order. The StandIn is created
                    // after the first listing, so only Refresh can have found its link.
                    Assert.Equal(before.Concat(new[] { "COM32" }).OrderBy(port => int.Parse(port.Substring(3))), ports.Items.Cast<string>());
                }
            }
        }

        [Fact]
        public void PortListPutsCOM9BeforeCOM10AndAPortWithNothingBehindItFails()
        {
            // The stand-ins link COM9 and COM10 in another folder, so the program finds no COM9 to open.
            using (StandIn com9 = new StandIn(9, dir))
            using (StandIn com10 = new StandIn(10, dir))
            using (Form1 form = connect(9))
            {
                ComboBox ports = find<ComboBox>(form, "COMComboBox");
                // A numeric order puts 9 before 10. A plain string order would compare "COM1…"
                // with "COM9" and put COM10 first.
                Assert.True(ports.Items.IndexOf("COM9") < ports.Items.IndexOf("COM10"));
                // Followed by "[" because another timestamped line, the Disconnected status, comes
                // after the failure.
                Assert.Contains("] Connection unsuccessful\r\n[", log(form));
                Assert.EndsWith("] Disconnected\r\n", log(form));
            }
        }

        [Fact]
        public void OpenHexPutsTheChosenFileIntoTheFileBox()
        {
            File.WriteAllText(hexFile, "");
            using (Form1 form = start(LNG.LNG_ENG))
            {
                // Starts empty, so the assert fails if the timer never reached the dialog.
                string filter = "";
                Timer timer = new Timer { Interval = 200 };
                // PerformClick on openHexButton blocks while the dialog is modal. The dialog's own
                // message loop keeps running this UI-thread timer, which is how the test can type
                // into it.
                timer.Tick += (sender, e) =>
                {
                    // Any open form other than Form1 is taken to be the file dialog. The tick
                    // returns until one appears.
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(open => !(open is Form1));
                    if (dialog == null)
                    {
                        return;
                    }
                    // Stopped first so that later ticks do not act on the dialog a second time.
                    timer.Stop();
                    // The first ComboBox is read as the filter and the second as the file name, in
                    // the order the dialog's Controls collection lists them.
                    ComboBox[] boxes = dialog.Controls.OfType<ComboBox>().ToArray();
                    filter = boxes[0].Text;
                    boxes[1].Text = hexFile;
                    dialog.Controls.OfType<Button>().First(button => button.Text == "Open").PerformClick();
                };
                timer.Start();
                find<Button>(form, "openHexButton").PerformClick();
                Assert.Equal("Hex file (.hex)", filter);
                Assert.Equal(hexFile, find<TextBox>(form, "fileTextBox").Text);
            }
        }

        [Fact]
        public void ConnectRejectsAMissingOrNonHexFileAndOpensNoPort()
        {
            using (Form1 form = start(LNG.LNG_ENG))
            {
                // Assert.Same below checks that rejecting a file leaves this exact port object in
                // place, with none created or replaced.
                System.IO.Ports.SerialPort before = Form1.serialPort;
                // An empty path, and a .txt path that is never created.
                foreach (string file in new[] { "", Path.Combine(dir, "FW01.txt") })
                {
                    find<TextBox>(form, "fileTextBox").Text = file;
                    find<Button>(form, "connectButton").PerformClick();
                    Assert.EndsWith("] Invalid file\r\n", log(form));
                    Assert.True(find<Button>(form, "connectButton").Enabled);
                    Assert.Same(before, Form1.serialPort);
                }
            }
        }

        [Fact]
        public void ConnectSendsTheBootRequestAndEnablesThePortButtons()
        {
            using (StandIn standIn = new StandIn(33))
            using (Form1 form = connect(33))
            {
                Assert.Equal("Connected", status(form));
                Assert.EndsWith("] Connected\r\n", log(form));
                // The device process prints "Boot request: B" followed by the rest of the line it
                // received, so the line it got was BOOTFW01.
                Assert.Equal("Boot request: BOOTFW01", standIn.process.StandardOutput.ReadLine());
                Assert.False(find<Button>(form, "connectButton").Enabled);
                Assert.True(find<Button>(form, "disconnectButton").Enabled);
                Assert.True(find<Button>(form, "bootloaderButton").Enabled);
                Assert.True(find<Button>(form, "programButton").Enabled);
            }
        }

        [Fact]
        public void BootloaderVersionShowsProductNameDateAndVersion()
        {
            // The extra quotes keep "Test board" as one argument for mono, and the device process
            // reads its options in name-value pairs.
            using (StandIn standIn = new StandIn(34, Environment.CurrentDirectory, "--name", "\"Test board\"", "--date", "2026-12-01", "--version", "2.5"))
            using (Form1 form = connect(34))
            {
                find<Button>(form, "bootloaderButton").PerformClick();
                Assert.EndsWith("] ACK received\r\nProduct name: Test board\r\nBootloader date: 2026-12-01\r\nBootloader version: 2.5\r\n", log(form));

                // A device that stops answering is given up on after the read timeout, well before
                // it answers again.
                Process.Start("kill", "-STOP " + standIn.process.Id).WaitForExit();
                // Not awaited, so the next click runs while the process is stopped. The later
                // -CONT lets the process run again, so Dispose can end it by closing its input.
                System.Threading.Tasks.Task.Delay(5000).ContinueWith(task => Process.Start("kill", "-CONT " + standIn.process.Id));
                find<Button>(form, "bootloaderButton").PerformClick();
                Assert.EndsWith("] No ACK received\r\n", log(form));
            }
        }

        [Fact]
        public void ProgramSendsEveryRecordAndSaysFinishedOrFailed()
        {
            using (StandIn standIn = new StandIn(35))
            using (Form1 form = connect(35))
            {
                // The second record's length is the upper-case 0C.
                File.WriteAllText(hexFile, ":10000000000102030405060708090A0B0C0D0E0F78\r\n:0C001000101112131415161718191A1BE2\r\n:00000001FF\r\n");
                // The first record puts bytes 00..0F at 0x0000 and the second puts 10..1B at
                // 0x0010. The result is 28 contiguous bytes, 0 to 27, with no 0xFF gaps, which is
                // what the output file is compared against.
                find<Button>(form, "programButton").PerformClick();
                // Program is expected to stay disabled until the run ends. The same polling is
                // used again for the failing run.
                waitFor(() => find<Button>(form, "programButton").Enabled);
                Assert.EndsWith("] Programming finished\r\n", log(form));
                Assert.Equal("100%", find<Label>(form, "procentLabel").Text);
                Assert.Equal(Enumerable.Range(0, 28).Select(i => (byte)i), File.ReadAllBytes(standIn.output));

                // A line that the device keeps refusing (its checksum is wrong) fails the run.
                File.WriteAllText(hexFile, ":10000000000102030405060708090A0B0C0D0E0F77\r\n:00000001FF\r\n");
                // The device answers NACK to the bad line and keeps waiting, so the run is
                // expected to give up and log that it failed.
                find<Button>(form, "programButton").PerformClick();
                waitFor(() => find<Button>(form, "programButton").Enabled);
                Assert.EndsWith("] Programming failed\r\n", log(form));
            }
        }

        [Fact]
        public void DisconnectClosesThePortAndConnectWorksAgain()
        {
            using (StandIn standIn = new StandIn(36))
            using (Form1 form = connect(36))
            {
                find<Button>(form, "disconnectButton").PerformClick();
                Assert.False(Form1.serialPort.IsOpen);
                Assert.Equal("Disconnected", status(form));
                Assert.True(find<Button>(form, "connectButton").Enabled);
                Assert.False(find<Button>(form, "disconnectButton").Enabled);
                Assert.False(find<Button>(form, "programButton").Enabled);
                find<Button>(form, "connectButton").PerformClick();
                // Reconnecting goes through the same pty, whose open slave end in the device
                // process keeps the line up.
                waitFor(() => find<Button>(form, "disconnectButton").Enabled);
                Assert.Equal("Connected", status(form));
            }
        }

        [Fact]
        public void EveryLogLineIsAppendedToTheLogFileOnce()
        {
            // Both the log file and Form1.oldTextBoxText are reset, so the comparison below sees
            // only this test's lines.
            File.Delete(APPSETTINGS.logsPath);
            Form1.oldTextBoxText = "";
            using (Form1 form = start(LNG.LNG_ENG))
            {
                find<Button>(form, "connectButton").PerformClick();
                find<RadioButton>(form, "germanRadioButton").PerformClick();
                find<Button>(form, "connectButton").PerformClick();
                // Counts line ends. Three lines give four parts from Split, minus one is 3. These
                // are the start line and one line for each Connect click, and none for the
                // language switch.
                Assert.Equal(3, log(form).Split('\n').Length - 1);
                // The file must hold exactly the box text, so every line was written once.
                Assert.Equal(log(form), File.ReadAllText(APPSETTINGS.logsPath));
            }
        }

        /// <summary>
        /// The device stand-in as its own process, linked as COMn in linkDir.
        /// </summary>
        sealed class StandIn : IDisposable
        {
            public Process process;
            public string output;

            public StandIn(int port, string linkDir = null, params string[] arguments)
            {
                // One output file per port number, so firmware written in one test is not read in
                // another.
                output = Path.Combine(dir, "firmware" + port + ".bin");
                string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeviceStandIn.exe");
                // The links go into linkDir, or into the current directory when it is null. Extra
                // arguments are appended as they are given.
                process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" --port " + port + " --dir \"" + (linkDir ?? Environment.CurrentDirectory) + "\" --out \"" + output + "\" " + string.Join(" ", arguments))
                {
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true
                });
                // The device process prints this line only after making its links, so reading it
                // makes the port exist before the test goes on.
                Assert.StartsWith("Device stand-in on", process.StandardOutput.ReadLine());
            }

            public void Dispose()
            {
                // A port left open on a pty whose stand-in has ended fails the next Connect.
                if (Form1.serialPort != null && Form1.serialPort.IsOpen)
                {
                    Form1.serialPort.Close();
                }
                // Closing standard input ends the device process's ReadToEnd. The process then
                // removes its links, and WaitForExit holds the test until they are gone.
                process.StandardInput.Close();
                process.WaitForExit();
            }
        }

        static Form1 start(int lng)
        {
            APPSETTINGS.lng = lng;
            // Writes lng to settings.txt, the file that APPSETTINGS.init reads the language back
            // from.
            APPSETTINGS.save();
            Form1 form = new Form1();
            form.Show();
            // Handles the messages queued by Show, so the form has loaded before anything is
            // checked.
            Application.DoEvents();
            return form;
        }

        static Form1 connect(int port)
        {
            // Makes hexFile an existing, empty .hex file before it is put into the file box.
            File.WriteAllText(hexFile, "");
            Form1 form = start(LNG.LNG_ENG);
            find<ComboBox>(form, "COMComboBox").SelectedItem = "COM" + port;
            find<TextBox>(form, "fileTextBox").Text = hexFile;
            find<Button>(form, "connectButton").PerformClick();
            // Connect is enabled again on failure, Disconnect on success.
            waitFor(() => find<Button>(form, "connectButton").Enabled || find<Button>(form, "disconnectButton").Enabled);
            return form;
        }

        static void waitFor(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Polls every 20 ms for up to 30 seconds, about 1500 polls. DoEvents lets the form's
            // queued work run between the checks.
            while (!done() && watch.Elapsed.TotalSeconds < 30)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            // Checks once more after the loop, so a timeout fails the test here.
            Assert.True(done());
        }

        static T find<T>(Form form, string name) where T : Control
        {
            // Searches nested controls too. A missing name throws at [0], and a control of another
            // type fails the cast.
            return (T)form.Controls.Find(name, true)[0];
        }

        static string status(Form form)
        {
            return find<StatusStrip>(form, "statusStrip1").Items[0].Text;
        }

        static string log(Form form)
        {
            return find<TextBox>(form, "resultTextBox").Text;
        }
    }
}
