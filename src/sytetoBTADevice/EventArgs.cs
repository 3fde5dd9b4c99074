/*
 * Carries device events from their senders to handlers: each delegate pairs an object sender with
 * one argument class. Each argument class takes its values once, in its constructor, and exposes
 * them as public readonly fields. PortCommand differs, as a plain holder whose text field stays
 * writable. PortCommandEventArgs wraps one, so SendIntervalThread passes the same command object
 * through its begin, send and end events.
 */
using System;
using System.Collections.Generic;

namespace sytetoBTADevice
{
    public delegate void DiscoverEventHandler(object sender, DiscoverEventArgs e);
    public delegate void MonitorEventHandler(object sender, MonitorEventArgs e);
    public delegate void MessageEventHandler(object sender, MessageEventArgs e);
    public delegate void DataEventHandler(object sender, DataEventArgs e);
    public delegate void DoubleDataEventHandler(object sender, DoubleDataEventArgs e);
    public delegate void KeyPressedEventHandler(object sender, KeyPressedEventArgs e);
    public delegate void PortCommandEventHandler(object sender, PortCommandEventArgs e);

    public class DiscoverEventArgs : EventArgs
    {
        public readonly string Name;
        public readonly string Port;
        public readonly string Type;

        public DiscoverEventArgs(string name, string port, string type)
        {
            this.Name = name;
            this.Port = port;
            this.Type = type;
        }
    }

    public class MonitorEventArgs : EventArgs
    {
        public readonly string Port;

        public MonitorEventArgs(string port)
        {
            this.Port = port;
        }
    }

    public class MessageEventArgs : EventArgs
    {
        /// <summary>
        /// The byte value minus one is the index of the message's icon.
        /// </summary>
        public enum MessageEventType : byte
        {
            /// <summary>
            /// Numbering starts at 1, so default(MessageEventType), which is 0, matches no named
            /// member, and a Type of 0 falls outside the list.
            /// </summary>
            ERROR = 1,
            MESSAGE = 2,
            SUCCESS = 3,
            COMMAND = 4,
            MONITOR_END = 5
        }

        public readonly string Port;
        public readonly string Value;
        public readonly MessageEventType Type;

        public MessageEventArgs(string port, string value, MessageEventType type)
        {
            this.Port = port;
            this.Value = value;
            this.Type = type;
        }
    }

    /// <summary>
    /// A reading: device_time, device_port, device_name, device_number, device_type,
    /// device_value (cm) and device_temperature.
    /// </summary>
    public class DataEventArgs : EventArgs
    {
        /// <summary>
        /// Readonly fixes only the reference: the dictionary given to the constructor is stored
        /// itself, so any later change to it, by the sender or by one handler, is seen by every
        /// holder of these args.
        /// </summary>
        public readonly Dictionary<string, string> Param;

        public DataEventArgs(Dictionary<string, string> param)
        {
            this.Param = param;
        }
    }

    public class DoubleDataEventArgs : EventArgs
    {
        public readonly double Value;

        public DoubleDataEventArgs(double value)
        {
            this.Value = value;
        }
    }

    public class KeyPressedEventArgs : EventArgs
    {
        public readonly int KeyCode;
        public readonly string PortName;

        public KeyPressedEventArgs(int keyCode, string portName)
        {
            this.KeyCode = keyCode;
            this.PortName = portName;
        }
    }

    public class PortCommandEventArgs : EventArgs
    {
        /// <summary>
        /// Cmd cannot be reassigned, but PortCommand.cmd is a public writable field, so a handler
        /// that changes the text changes it for every later handler of the same args.
        /// </summary>
        public readonly PortCommand Cmd;

        public PortCommandEventArgs(PortCommand cmd)
        {
            this.Cmd = cmd;
        }
    }

    /// <summary>
    /// Command text; DeviceInterface.Send splits it at the delimiter setting.
    /// </summary>
    public class PortCommand
    {
        public string cmd;

        public PortCommand(string cmd)
        {
            this.cmd = cmd;
        }
    }
}
