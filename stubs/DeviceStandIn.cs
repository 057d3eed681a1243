// Stand-in for the device's bootloader at the other end of the serial line. It is not the device's
// firmware: a small program on a pseudo-terminal that answers what Form1 sends, so that Connect,
// Bootloader version, Program and Disconnect can run on a machine with no device.
//
// mono DeviceStandIn.exe [--port 7] [--dir .] [--name N] [--date D] [--version V] [--out firmware.bin]
// links /dev/ttyUSB<port> and <dir>/COM<port> to the pty, serves until its standard input ends, then
// removes the links.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace DeviceStandIn
{
    static class Program
    {
        const int O_RDWR = 2;
        const int O_NOCTTY = 0x100;

        [DllImport("libc", SetLastError = true)] static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)] static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] static extern int unlockpt(int fd);
        [DllImport("libc", SetLastError = true)] static extern IntPtr ptsname(int fd);
        [DllImport("libc", SetLastError = true)] static extern int open(string path, int flags);
        [DllImport("libc", SetLastError = true)] static extern IntPtr read(int fd, byte[] buf, IntPtr count);
        [DllImport("libc", SetLastError = true)] static extern IntPtr write(int fd, byte[] buf, IntPtr count);
        [DllImport("libc", SetLastError = true)] static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc", SetLastError = true)] static extern void cfmakeraw(byte[] termios);
        [DllImport("libc", SetLastError = true)] static extern int tcsetattr(int fd, int when, byte[] termios);
        [DllImport("libc", SetLastError = true)] static extern int symlink(string target, string link);
        [DllImport("libc", SetLastError = true)] static extern int unlink(string path);

        static int master;
        static byte[] buffer = new byte[4096];
        static int bufferLength, bufferPosition;
        static Dictionary<string, string> options = new Dictionary<string, string>
        {
            { "--port", "7" }, { "--dir", "." }, { "--name", "Bootloader stand-in" },
            { "--date", "2026-12-13" }, { "--version", "1.0" }, { "--out", "firmware.bin" }
        };

        static int Main(string[] args)
        {
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                options[args[i]] = args[i + 1];
            }

            master = posix_openpt(O_RDWR | O_NOCTTY);
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
            {
                Console.Error.WriteLine("no pseudo-terminal: errno " + Marshal.GetLastWin32Error());
                return 1;
            }
            string slaveName = Marshal.PtrToStringAnsi(ptsname(master));
            // The slave stays open here so that the program can close and reopen its port without
            // hanging up the line. Raw mode keeps CR and LF as they are sent.
            int slave = open(slaveName, O_RDWR | O_NOCTTY);
            byte[] termios = new byte[256];
            tcgetattr(slave, termios);
            cfmakeraw(termios);
            tcsetattr(slave, 0, termios);

            string[] links = { "/dev/ttyUSB" + options["--port"], Path.Combine(options["--dir"], "COM" + options["--port"]) };
            foreach (string link in links)
            {
                unlink(link);
                if (symlink(slaveName, link) != 0)
                {
                    Console.Error.WriteLine("cannot link " + link + ": errno " + Marshal.GetLastWin32Error());
                }
            }
            Console.WriteLine("Device stand-in on " + slaveName + " as COM" + options["--port"]);

            new Thread(serve) { IsBackground = true }.Start();
            Console.In.ReadToEnd();
            foreach (string link in links)
            {
                unlink(link);
            }
            return 0;
        }

        /// <summary>
        /// Answers the boot request and the commands 0x00 (version) and 0x01 (flash).
        /// </summary>
        static void serve()
        {
            while (true)
            {
                byte command = readByte();
                if (command == 'B')
                {
                    Console.WriteLine("Boot request: B" + readLine().TrimEnd('\r', '\n'));
                    send("OK\r\n");
                }
                else if (command == 0x00)
                {
                    send("ACK\0" + options["--name"] + "\r\n" + options["--date"] + "\r\n" + options["--version"] + "\r\n");
                }
                else if (command == 0x01)
                {
                    send("ACK\u0001");
                    flash();
                }
            }
        }

        /// <summary>
        /// Takes Intel HEX records up to the end-of-file record and writes the data to the binary file.
        /// </summary>
        static void flash()
        {
            SortedDictionary<int, byte> memory = new SortedDictionary<int, byte>();
            int baseAddress = 0;
            while (true)
            {
                byte[] record = parseRecord(readLine().TrimEnd('\r', '\n'));
                if (record == null)
                {
                    send("NACK");
                    continue;
                }
                send("ACK\0");
                int address = (record[1] << 8) | record[2];
                int data = (record[4] << 8) | (record.Length > 6 ? record[5] : 0);
                if (record[3] == 0x00)
                {
                    for (int i = 0; i < record[0]; i++)
                    {
                        memory[baseAddress + address + i] = record[4 + i];
                    }
                }
                else if (record[3] == 0x02)
                {
                    baseAddress = data << 4;
                }
                else if (record[3] == 0x04)
                {
                    baseAddress = data << 16;
                }
                else if (record[3] == 0x01)
                {
                    break;
                }
            }

            // Gaps between the records are filled with 0xFF, as in an erased flash.
            int first = memory.Count > 0 ? memory.Keys.First() : 0;
            byte[] image = new byte[memory.Count > 0 ? memory.Keys.Last() - first + 1 : 0];
            for (int i = 0; i < image.Length; i++)
            {
                image[i] = memory.TryGetValue(first + i, out byte value) ? value : (byte)0xFF;
            }
            File.WriteAllBytes(options["--out"], image);
            Console.WriteLine("Flashed " + memory.Count + " bytes, 0x" + first.ToString("X") + "..0x" + (first + image.Length - 1).ToString("X") + ", to " + options["--out"]);
        }

        /// <summary>
        /// The bytes of a record ":LLAAAATT..CC", or null when its length or checksum does not hold.
        /// </summary>
        static byte[] parseRecord(string line)
        {
            if (line.Length < 11 || line[0] != ':' || line.Length % 2 == 0)
            {
                return null;
            }
            byte[] record = new byte[(line.Length - 1) / 2];
            int sum = 0;
            for (int i = 0; i < record.Length; i++)
            {
                if (!byte.TryParse(line.Substring(1 + 2 * i, 2), System.Globalization.NumberStyles.HexNumber, null, out record[i]))
                {
                    return null;
                }
                sum += record[i];
            }
            return (record.Length == record[0] + 5 && (sum & 0xFF) == 0) ? record : null;
        }

        static byte readByte()
        {
            while (bufferPosition == bufferLength)
            {
                bufferLength = (int)read(master, buffer, (IntPtr)buffer.Length);
                bufferPosition = 0;
                if (bufferLength < 0)
                {
                    bufferLength = 0;
                    Thread.Sleep(100);
                }
            }
            return buffer[bufferPosition++];
        }

        static string readLine()
        {
            StringBuilder line = new StringBuilder();
            byte b;
            do
            {
                b = readByte();
                line.Append((char)b);
            } while (b != '\n');
            return line.ToString();
        }

        static void send(string text)
        {
            byte[] bytes = Encoding.GetEncoding(28591).GetBytes(text);
            write(master, bytes, (IntPtr)bytes.Length);
        }
    }
}
