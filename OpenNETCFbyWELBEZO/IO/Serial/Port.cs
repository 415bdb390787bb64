using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace OpenNETCFbyWELBEZO.IO.Serial
{
    /// <summary>
    /// One serial line of the terminal, named by its Windows CE port name ("COM5:"). On this
    /// machine the line is the device path that the environment variable WIC_ plus the name
    /// without its colon gives (WIC_COM5=/dev/ttyUSB0, or one end of a pty pair). Bytes that
    /// arrive are kept until Read takes them, and DataReceived is raised on the port's own reader
    /// thread, which reads through a stream of its own: Mono's FileStream is not safe for a write
    /// while another thread reads, and sends a buffered write twice.
    /// </summary>
    public class Port : IDisposable
    {
        public delegate void CommEvent();
        public delegate void CommErrorEvent(string Description);

        public event CommEvent DataReceived;
        public event CommErrorEvent OnError;

        private readonly string portName;
        private BasicPortSettings settings;
        private FileStream stream;
        private FileStream input;
        private Thread reader;
        private readonly List<byte> received = new List<byte>();

        public Port(string PortName, BasicPortSettings InitialSettings)
        {
            portName = PortName;
            settings = InitialSettings;
        }

        public string PortName
        {
            get { return portName; }
        }

        /// <summary>
        /// The device path the port opens, or null when none is set.
        /// </summary>
        public string DevicePath
        {
            get { return Environment.GetEnvironmentVariable("WIC_" + portName.TrimEnd(':')); }
        }

        /// <summary>
        /// Speed and framing; taken on at Open, or at once while the port is open.
        /// </summary>
        public BasicPortSettings Settings
        {
            get { return settings; }
            set
            {
                settings = value;
                if (IsOpen)
                    ApplySettings();
            }
        }

        public bool IsOpen
        {
            get { return stream != null; }
        }

        public bool Open()
        {
            if (IsOpen)
                return true;

            string path = DevicePath;
            if (string.IsNullOrEmpty(path))
            {
                RaiseError(portName + " is not mapped to a device (set WIC_" + portName.TrimEnd(':') + ")");
                return false;
            }

            try
            {
                input = new FileStream(path, FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite, 1);
                stream = new FileStream(path, FileMode.Open, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite, 1);
            }
            catch (Exception e)
            {
                if (input != null)
                    input.Dispose();
                input = null;
                RaiseError(portName + ": " + e.Message);
                return false;
            }

            ApplySettings();
            lock (received)
                received.Clear();
            reader = new Thread(ReadLoop);
            reader.IsBackground = true;
            reader.Start(input);
            return true;
        }

        public bool Close()
        {
            FileStream closing = stream, closingInput = input;
            if (closing == null)
                return true;

            stream = null;
            input = null;
            // A read that waits on a device does not return when its stream closes.
            if (reader != Thread.CurrentThread)
                reader.Abort();
            closing.Dispose();
            closingInput.Dispose();
            return true;
        }

        public bool Write(byte[] data)
        {
            FileStream current = stream;
            if (current == null)
                return false;

            try
            {
                current.Write(data, 0, data.Length);
                current.Flush();
                return true;
            }
            catch (IOException e)
            {
                RaiseError(portName + ": " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// All bytes received since the last call; empty when none.
        /// </summary>
        public byte[] Read()
        {
            lock (received)
            {
                byte[] data = received.ToArray();
                received.Clear();
                return data;
            }
        }

        public void Dispose()
        {
            Close();
        }

        private void ReadLoop(object state)
        {
            FileStream source = (FileStream)state;
            byte[] chunk = new byte[4096];

            while (true)
            {
                int count;
                try
                {
                    count = source.Read(chunk, 0, chunk.Length);
                }
                catch (IOException e)
                {
                    if (input == source)
                        RaiseError(portName + ": " + e.Message);
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }

                if (count == 0 || input != source)
                    return;

                lock (received)
                {
                    for (int i = 0; i < count; i++)
                        received.Add(chunk[i]);
                }

                CommEvent handler = DataReceived;
                if (handler != null)
                    handler();
            }
        }

        /// <summary>
        /// Sets the line of a terminal device raw, with the speed and framing of the settings; a
        /// path that is no terminal (a FIFO, a file) takes none.
        /// </summary>
        private void ApplySettings()
        {
            string arguments = string.Format("-F \"{0}\" raw -echo {1} cs{2} {3}parenb {4}parodd {5}cstopb",
                DevicePath, (int)settings.BaudRate, settings.ByteSize,
                settings.Parity == Parity.none ? "-" : "",
                settings.Parity == Parity.odd ? "" : "-",
                settings.StopBits == StopBits.two ? "" : "-");

            ProcessStartInfo start = new ProcessStartInfo("stty", arguments);
            start.UseShellExecute = false;
            start.RedirectStandardError = true;
            using (Process stty = Process.Start(start))
            {
                stty.StandardError.ReadToEnd();
                stty.WaitForExit();
            }
        }

        private void RaiseError(string description)
        {
            CommErrorEvent handler = OnError;
            if (handler != null)
                handler(description);
        }
    }
}
