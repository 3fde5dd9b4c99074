/*
 * Keeps the list of laser devices found on the preferred ports and turns their traffic into
 * events. A search thread started by Discover rebuilds the list by asking each port for its
 * identity. A monitor thread started in the constructor checks the listed devices every three
 * seconds until Abort. Each open DeviceItem's reading thread hands its lines to Receive, which
 * raises the value, key and message events and may type the reading as keystrokes. The list is
 * shared by these threads under devices_lock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using sytetoBTASettings;

namespace sytetoBTADevice
{
    /// <summary>
    /// Finds laser devices on the favourite ports, watches the connections and hands on what the
    /// devices send. Events come from the search, monitor and reading threads; a handler's
    /// exception is logged, never passed back into them.
    /// </summary>
    public class DeviceInterface
    {
        public event EventHandler onBeginDiscover;
        public event EventHandler onEndDiscover;
        public event DiscoverEventHandler onDiscover;
        public event DiscoverEventHandler onIdentification;
        public event MonitorEventHandler onBeginMonitor;
        public event MonitorEventHandler onMonitor;
        public event MonitorEventHandler onEndMonitor;
        public event MessageEventHandler onMessage;
        public event DoubleDataEventHandler onDistance;
        public event DoubleDataEventHandler onTemperature;
        public event DataEventHandler onData;
        public event KeyPressedEventHandler onKeyPressed;

        /// <summary>
        /// Milliseconds between two connection checks.
        /// </summary>
        const int MonitorInterval = 3000;

        internal StringResources resources;
        /// <summary>
        /// Read and replaced by the search, monitor and UI threads, always under devices_lock;
        /// loops work on the Devices copy, so no lock is held while ports are opened or closed.
        /// </summary>
        private List<DeviceItem> devices = new List<DeviceItem>();
        private Thread discoverThread;
        /// <summary>
        /// Volatile because Discover and Abort set it on one thread and the search loop reads it on
        /// another.
        /// </summary>
        private volatile bool stopDiscover;
        /// <summary>
        /// Manual reset: once Abort sets it, the monitor's wait returns at once and keeps
        /// returning, and nothing here resets it.
        /// </summary>
        private ManualResetEvent aborted = new ManualResetEvent(false);
        /// <summary>
        /// Captured from the constructing thread; on a WinForms UI thread it lets SendKey type on
        /// that thread, and it is null when no context was installed.
        /// </summary>
        private SynchronizationContext context;
        private bool canSendKey;
        private bool enableSendKey;

        /// <summary>
        /// Static, so every DeviceInterface in the process shares this one lock.
        /// </summary>
        static string devices_lock = "Devices";

        public DeviceInterface(StringResources resources)
        {
            this.resources = resources;
            this.context = SynchronizationContext.Current;
            this.enableSendKey = Convert.ToBoolean(Settings.Base.Base["enable_sendkey"].Value);
            // The monitor runs from construction on, even before any search, and as a background
            // thread it does not keep the process alive.
            Thread monitor = new Thread(new ThreadStart(Monitor));
            monitor.IsBackground = true;
            monitor.Start();
        }
        public bool CanSendKey
        {
            get
            {
                return this.canSendKey;
            }
            set
            {
                this.canSendKey = value;
            }
        }
        public bool EnableSendKey
        {
            get
            {
                return this.enableSendKey;
            }
            set
            {
                this.enableSendKey = value;
            }
        }
        /// <summary>
        /// Ports of the devices found by the last search.
        /// </summary>
        public string[] PortNames
        {
            get
            {
                lock (devices_lock)
                {
                    return this.devices.ConvertAll<string>(delegate(DeviceItem d) { return d.PortName; }).ToArray();
                }
            }
        }
        public DeviceItem Device(string port)
        {
            lock (devices_lock)
            {
                return this.devices.Find(delegate(DeviceItem d) { return d.PortName == port; });
            }
        }
        public void EnableDevice(string port, bool enable)
        {
            DeviceItem device = this.Device(port);
            if (device != null)
            {
                device.Enabled = enable;
            }
        }
        public void AutoConnectDevice(string port, bool autoConnect)
        {
            DeviceItem device = this.Device(port);
            if (device != null)
            {
                device.AutoConnect = autoConnect;
            }
        }
        /// <summary>
        /// Starts a search on its own thread; while one runs, stops it instead.
        /// </summary>
        public void Discover()
        {
            // A second call while a search runs only asks it to stop; it returns without waiting,
            // and the search loop ends before its next port.
            if (this.discoverThread != null && this.discoverThread.IsAlive)
            {
                this.stopDiscover = true;
                return;
            }
            this.stopDiscover = false;
            this.discoverThread = new Thread(new ThreadStart(DiscoverDevices));
            this.discoverThread.IsBackground = true;
            this.discoverThread.Start();
        }
        /// <summary>
        /// Stops the search and the monitor and closes every device; waits for no thread.
        /// </summary>
        public void Abort()
        {
            this.stopDiscover = true;
            this.aborted.Set();
            foreach (DeviceItem device in this.Devices)
            {
                device.ClosePort();
            }
        }
        /// <summary>
        /// Sends each command, split at the delimiter setting, one line a part.
        /// </summary>
        public void Send(string port, PortCommand[] commands)
        {
            DeviceItem device = this.Device(port);
            if (device == null || !device.IsOpen)
            {
                this.Message(port, this.resources.DEVICE_NOT_CONNECTED, MessageEventArgs.MessageEventType.ERROR);
                return;
            }
            string delimiter = Settings.Base.Send["delimiter"].Value;
            foreach (PortCommand command in commands)
            {
                // Each character of the delimiter setting is a separator, and empty parts are
                // dropped: with ";" the command "A; B;;C" sends "A", "B" and "C". An empty
                // delimiter makes Split break at white space instead.
                foreach (string part in command.cmd.Split(delimiter.ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                {
                    // A failed write marks the device lost and returns false, so only lines
                    // actually written are reported; later parts are still tried and fail against
                    // the closed port.
                    if (device.Write(part.Trim()))
                    {
                        this.Message(port, part.Trim(), MessageEventArgs.MessageEventType.COMMAND);
                    }
                }
            }
        }

        private DeviceItem[] Devices
        {
            get
            {
                lock (devices_lock)
                {
                    return this.devices.ToArray();
                }
            }
        }
        private void DiscoverDevices()
        {
            Raise(this, this.onBeginDiscover, EventArgs.Empty);
            // Captured before the list is cleared, so a port found again raises onIdentification
            // and a newly found one raises onDiscover.
            List<string> known = new List<string>(this.PortNames);
            // Open ports are closed first, since Identify opens each port itself and the rebuilt
            // list holds new DeviceItems that start closed.
            foreach (DeviceItem device in this.Devices)
            {
                device.ClosePort();
            }
            lock (devices_lock)
            {
                this.devices.Clear();
            }
            List<string> ports = new List<string>();
            foreach (PortName portName in Settings.Device.PortNamesPreferred)
            {
                ports.Add(portName.Name);
            }
            foreach (string port in ports)
            {
                // Checked once per port, so a stop request takes effect only after the current
                // Identify returns.
                if (this.stopDiscover)
                {
                    break;
                }
                this.Message(port, String.Format(this.resources.SEARCH_AT, port), MessageEventArgs.MessageEventType.MONITOR_END);
                DeviceItem device = new DeviceItem(this, port);
                try
                {
                    // A read timeout, a port that cannot be opened or a malformed ID reply throws
                    // here; the port is reported, skipped and not listed.
                    device.Identify();
                }
                catch (Exception e)
                {
                    this.Message(port, String.Format(this.resources.NO_DEVICE_AT, port, e.Message), MessageEventArgs.MessageEventType.ERROR);
                    continue;
                }
                lock (devices_lock)
                {
                    this.devices.Add(device);
                }
                this.Message(port, String.Format(this.resources.DEVICE_FOUND, device.DeviceName, device.DeviceType, device.DeviceNumber), MessageEventArgs.MessageEventType.SUCCESS);
                Raise(this, known.Contains(port) ? this.onIdentification : this.onDiscover, new DiscoverEventArgs(device.DeviceName, port, device.DeviceType));
            }
            Raise(this, this.onEndDiscover, EventArgs.Empty);
        }
        /// <summary>
        /// Checks every device each MonitorInterval: an open one must answer ID, a lost one is
        /// opened again when its AutoConnect flag is on.
        /// </summary>
        private void Monitor()
        {
            // WaitOne returns false after each three-second timeout and true once Abort sets the
            // event, which ends the loop.
            while (!this.aborted.WaitOne(MonitorInterval))
            {
                // No checks run while a search is replacing the devices; the monitor tries again
                // after the next interval.
                if (this.discoverThread != null && this.discoverThread.IsAlive)
                {
                    continue;
                }
                foreach (DeviceItem device in this.Devices)
                {
                    MonitorEventArgs e = new MonitorEventArgs(device.PortName);
                    Raise(this, this.onBeginMonitor, e);
                    device.Check();
                    Raise(this, this.onMonitor, e);
                    Raise(this, this.onEndMonitor, e);
                }
            }
        }
        /// <summary>
        /// Hands on one line a device sent.
        /// </summary>
        internal void Receive(DeviceItem device, string line)
        {
            // A line is a record type followed by fields separated by semicolons, such as
            // "VAL;12.5;21.3" or "KEY;3"; any other record type is ignored.
            string[] parts = line.Split(';');
            switch (parts[0])
            {
                case "VAL":
                    {
                        // Parsed with the invariant culture, so a dot is the decimal mark; a
                        // missing or non-numeric field throws before any event is raised, and the
                        // reading thread logs it.
                        double distance = double.Parse(parts[1], CultureInfo.InvariantCulture);
                        double temperature = double.Parse(parts[2], CultureInfo.InvariantCulture);
                        Raise(this, this.onDistance, new DoubleDataEventArgs(distance));
                        Raise(this, this.onTemperature, new DoubleDataEventArgs(temperature));
                        Dictionary<string, string> param = new Dictionary<string, string>();
                        param["device_time"] = SystemSettings.Date + " " + SystemSettings.Time;
                        param["device_port"] = device.PortName;
                        param["device_name"] = device.DeviceName;
                        param["device_number"] = device.DeviceNumber;
                        param["device_type"] = device.DeviceType;
                        // Written back in the current culture: 12.5 from the device becomes "12,5"
                        // under a German culture, and that text goes into the message, onData and
                        // the typed keys.
                        param["device_value"] = distance.ToString(CultureInfo.CurrentCulture);
                        param["device_temperature"] = temperature.ToString(CultureInfo.CurrentCulture);
                        this.Message(device.PortName, String.Format(this.resources.VALUE, param["device_value"], param["device_temperature"]), MessageEventArgs.MessageEventType.MESSAGE);
                        Raise(this, this.onData, new DataEventArgs(param));
                        if (this.EnableSendKey && this.CanSendKey)
                        {
                            this.SendKey(param);
                        }
                        break;
                    }
                case "KEY":
                    {
                        this.Message(device.PortName, String.Format(this.resources.KEY, parts[1]), MessageEventArgs.MessageEventType.MESSAGE);
                        // Convert.ToInt32 throws on a non-number after the message above has gone
                        // out, so the message appears without the event.
                        Raise(this, this.onKeyPressed, new KeyPressedEventArgs(Convert.ToInt32(parts[1]), device.PortName));
                        break;
                    }
                case "OK":
                    {
                        this.Message(device.PortName, line, MessageEventArgs.MessageEventType.SUCCESS);
                        break;
                    }
                case "ERR":
                    {
                        this.Message(device.PortName, line, MessageEventArgs.MessageEventType.ERROR);
                        break;
                    }
            }
        }
        /// <summary>
        /// Types the active keystroke layout: a descriptor entry gives the reading's value for its
        /// key, a button entry its key text.
        /// </summary>
        private void SendKey(Dictionary<string, string> param)
        {
            StringBuilder keys = new StringBuilder();
            ElementCollection<SendKeyKeyElement> layout = Settings.SendKey.Layout.Keys;
            // Entries are typed in layout order; a type 1 entry whose key is not in param, and any
            // other type, add nothing.
            for (int cnt = 0; cnt < layout.Count; cnt++)
            {
                if (layout[cnt].Type == 1 && param.ContainsKey(layout[cnt].Value))
                {
                    // Characters that SendKeys treats as codes are wrapped in braces so they are
                    // typed literally: "1+2" becomes "1{+}2".
                    keys.Append(Regex.Replace(param[layout[cnt].Value], @"[+^%~(){}\[\]]", "{$0}"));
                }
                else if (layout[cnt].Type == 2)
                {
                    // Appended unescaped, so the entry can carry SendKeys codes such as {TAB} or
                    // {ENTER}.
                    keys.Append(layout[cnt].Value);
                }
            }
            if (this.context != null)
            {
                // Send blocks the reading thread until the keys are typed on the context's thread,
                // so readings are typed in the order they arrive.
                this.context.Send(delegate(object text) { SendKeys.SendWait((string)text); }, keys.ToString());
            }
            else
            {
                SendKeys.SendWait(keys.ToString());
            }
        }
        internal void Message(string port, string text, MessageEventArgs.MessageEventType type)
        {
            Raise(this, this.onMessage, new MessageEventArgs(port, text, type));
        }
        /// <summary>
        /// State changes reuse onMonitor, so its handlers run both in monitor rounds and when a
        /// device opens or closes.
        /// </summary>
        internal void Changed(DeviceItem device)
        {
            Raise(this, this.onMonitor, new MonitorEventArgs(device.PortName));
        }
        /// <summary>
        /// Calls the handlers; what one throws is logged.
        /// </summary>
        internal static void Raise(object sender, Delegate handler, EventArgs e)
        {
            if (handler == null)
            {
                return;
            }
            try
            {
                // DynamicInvoke calls each handler of the multicast delegate in turn with (sender,
                // e), so every event type here must take those two arguments; a handler that
                // throws stops the ones after it, and its exception arrives wrapped in a
                // TargetInvocationException.
                handler.DynamicInvoke(sender, e);
            }
            catch (Exception ex)
            {
                if (Logger.IsErrorEnabled)
                {
                    Logger.L.Error("Event handler failed", ex);
                }
            }
        }
    }
}
