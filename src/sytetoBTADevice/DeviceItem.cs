/*
 * Holds one device's serial connection. Identify probes the port on a SerialPort of its own that
 * is disposed afterwards. Open keeps a port in the port field and starts a thread that reads lines
 * from it, and Close, ClosePort and Lost give that port up. The field is shared by the caller, the
 * monitor's Check and the reading thread: whoever swaps it to null owns the close, and the reader
 * stops once the field no longer holds its port.
 */
using System;
using System.IO.Ports;
using System.Threading;
using sytetoBTASettings;

namespace sytetoBTADevice
{
    /// <summary>
    /// One device found by a search, on its serial port (9600 8N1, lines ending CR LF).
    /// </summary>
    public class DeviceItem
    {
        private DeviceInterface owner;
        private SerialPort port;
        /// <summary>
        /// Set by the reading thread when an ID reply arrives and waited on by Check; auto reset,
        /// so one reply answers one check.
        /// </summary>
        private AutoResetEvent answer = new AutoResetEvent(false);
        private string portName;
        private string deviceName = "";
        private string deviceType = "";
        private string deviceNumber = "";
        private string time = "";
        private bool enabled = true;
        private bool autoConnect;
        /// <summary>
        /// Set only when a connection broke by itself; Close and Toggle clear it, so the monitor
        /// reopens only broken connections.
        /// </summary>
        private volatile bool lost;

        internal DeviceItem(DeviceInterface owner, string portName)
        {
            this.owner = owner;
            this.portName = portName;
        }
        public string PortName
        {
            get
            {
                return this.portName;
            }
        }
        public string DeviceName
        {
            get
            {
                return this.deviceName;
            }
        }
        public string DeviceType
        {
            get
            {
                return this.deviceType;
            }
        }
        public string DeviceNumber
        {
            get
            {
                return this.deviceNumber;
            }
        }
        /// <summary>
        /// Time of the last successful check.
        /// </summary>
        public string Time
        {
            get
            {
                return this.time;
            }
        }
        public string Tooltip
        {
            get
            {
                return this.deviceName + " " + this.deviceType + " " + this.deviceNumber + " (" + this.portName + ")";
            }
        }
        public bool IsOpen
        {
            get
            {
                // Copied to a local because another thread can set the field to null between the
                // two tests.
                SerialPort p = this.port;
                return p != null && p.IsOpen;
            }
        }
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                this.enabled = value;
            }
        }
        internal bool AutoConnect
        {
            set
            {
                this.autoConnect = value;
            }
        }
        /// <summary>
        /// Opens a closed device, closes an open one.
        /// </summary>
        public void Toggle()
        {
            if (this.IsOpen)
            {
                this.Close();
            }
            else
            {
                // Cleared before opening, so a manual open that fails is not retried by the
                // monitor.
                this.lost = false;
                this.Open(this.owner.resources.DEVICE_CONNECTED);
            }
        }
        /// <summary>
        /// Closes the device; a device closed here is not restored by the monitor.
        /// </summary>
        public void Close()
        {
            this.lost = false;
            if (this.ClosePort())
            {
                this.owner.Message(this.portName, this.owner.resources.DEVICE_DISCONNECTED, MessageEventArgs.MessageEventType.MESSAGE);
            }
            this.owner.Changed(this);
        }
        internal bool ClosePort()
        {
            SerialPort p = this.port;
            // The field is cleared before closing, so the reading thread, which loops only while
            // the field holds its port, stops, and a second caller finds null and returns false.
            this.port = null;
            if (p == null)
            {
                return false;
            }
            try
            {
                p.Close();
            }
            catch (Exception e)
            {
                if (Logger.IsErrorEnabled)
                {
                    Logger.L.Error("Close " + this.portName, e);
                }
            }
            // True even when Close threw: the port counts as given up either way, and Lost relies
            // on this result to report each break once.
            return true;
        }
        /// <summary>
        /// Asks the device for its identity on a port opened for that alone.
        /// </summary>
        internal void Identify()
        {
            using (SerialPort p = Create())
            {
                // Each ReadLine throws TimeoutException after a second without a full line, which
                // ends the probe.
                p.ReadTimeout = 1000;
                p.Open();
                p.DiscardInBuffer();
                p.WriteLine("ID");
                string line;
                do
                {
                    line = p.ReadLine().Trim();
                }
                while (!line.StartsWith("ID;"));
                this.Identified(line);
            }
        }
        /// <summary>
        /// An open device must answer ID; a lost one is opened again when AutoConnect is on.
        /// </summary>
        internal void Check()
        {
            if (this.IsOpen)
            {
                // Reset first so an earlier ID reply does not count as the answer to this check.
                this.answer.Reset();
                // A failed Write has already marked the device lost; the final IsOpen keeps a port
                // that was closed during the wait, by Close or by the reader, from being reported
                // as silent.
                if (this.Write("ID") && !this.answer.WaitOne(2000) && this.IsOpen)
                {
                    this.Lost(this.owner.resources.NO_ANSWER);
                }
            }
            else if (this.lost && this.autoConnect && this.Open(null))
            {
                this.lost = false;
                this.owner.Message(this.portName, this.owner.resources.CONNECTION_RESTORED, MessageEventArgs.MessageEventType.SUCCESS);
            }
        }
        internal bool Write(string line)
        {
            try
            {
                // On a closed device the port is null and this throws; Lost then finds nothing to
                // close and adds no message. A write past the one-second WriteTimeout marks the
                // device lost.
                this.port.WriteLine(line);
                return true;
            }
            catch (Exception e)
            {
                this.Lost(e.Message);
                return false;
            }
        }

        private SerialPort Create()
        {
            SerialPort p = new SerialPort(this.portName, 9600, Parity.None, 8, StopBits.One);
            p.NewLine = "\r\n";
            p.WriteTimeout = 1000;
            return p;
        }
        private void Identified(string line)
        {
            string[] parts = line.Split(';');
            // For "ID;Name;Type;123" this sets name Name, type Type and number 123; fewer than
            // four fields throw.
            this.deviceName = parts[1];
            this.deviceType = parts[2];
            this.deviceNumber = parts[3];
            this.time = SystemSettings.Time;
        }
        /// <summary>
        /// Opens the port and starts its reading thread; message is reported on success (null:
        /// none), an error otherwise.
        /// </summary>
        private bool Open(string message)
        {
            SerialPort p = Create();
            try
            {
                // Reads time out every 500 ms, so the reading thread rechecks the port field even
                // while the device is silent.
                p.ReadTimeout = 500;
                p.Open();
                p.DiscardInBuffer();
            }
            catch (Exception e)
            {
                p.Dispose();
                if (message != null)
                {
                    this.owner.Message(this.portName, String.Format(this.owner.resources.ERROR_OPEN, e.Message), MessageEventArgs.MessageEventType.ERROR);
                }
                return false;
            }
            // Stored before the thread starts, because the reader's loop runs only while the field
            // holds this port.
            this.port = p;
            this.time = SystemSettings.Time;
            Thread reader = new Thread(new ParameterizedThreadStart(Read));
            reader.IsBackground = true;
            reader.Start(p);
            if (message != null)
            {
                this.owner.Message(this.portName, message, MessageEventArgs.MessageEventType.SUCCESS);
            }
            this.owner.Changed(this);
            return true;
        }
        /// <summary>
        /// Reads lines until the port is closed here or fails; a failure marks the device lost.
        /// </summary>
        private void Read(object state)
        {
            SerialPort p = (SerialPort)state;
            while (this.port == p)
            {
                string line;
                try
                {
                    line = p.ReadLine().Trim();
                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch (Exception e)
                {
                    // An error on a port that has already been given up comes from that close and
                    // is ignored; only a break on the current port is reported as lost.
                    if (this.port == p)
                    {
                        this.Lost(e.Message);
                    }
                    return;
                }
                if (line.Length == 0)
                {
                    // Mono returns empty lines without waiting once the other end has hung up;
                    // the monitor's next check then finds the device lost.
                    Thread.Sleep(100);
                    continue;
                }
                // Whatever Identified or Receive throws for one line is logged below, and reading
                // goes on.
                try
                {
                    if (line.StartsWith("ID;"))
                    {
                        this.Identified(line);
                        this.answer.Set();
                    }
                    else
                    {
                        this.owner.Receive(this, line);
                    }
                }
                catch (Exception e)
                {
                    if (Logger.IsErrorEnabled)
                    {
                        Logger.L.Error("Line '" + line + "' from " + this.portName, e);
                    }
                }
            }
        }
        private void Lost(string reason)
        {
            // Only the caller that actually closes the port reports the loss, so the reader and a
            // failed Write meeting the same break give one message.
            if (!this.ClosePort())
            {
                return;
            }
            this.lost = true;
            this.owner.Message(this.portName, String.Format(this.owner.resources.CONNECTION_LOST, reason), MessageEventArgs.MessageEventType.ERROR);
            this.owner.Changed(this);
        }
    }
}
