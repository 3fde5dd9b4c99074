using log4net;
using System;
using System.Configuration;
using System.IO;
using System.Reflection;

namespace sytetoBTASettings
{
    /// <summary>
    /// The user settings: the four sections of the program's own .config file (velriBex.exe.config
    /// beside the assembly, also when a host program loads the component).
    /// </summary>
    public static class Settings
    {
        static Configuration config;

        /// <summary>
        /// The program's file where it was loaded from, also when a host shadow-copies it.
        /// </summary>
        internal static string Program
        {
            get
            {
                return new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath;
            }
        }

        /// <summary>
        /// The opened configuration, writable. It is opened again after each Save, so the sections
        /// then return what was written.
        /// </summary>
        public static Configuration Config
        {
            get
            {
                lock ("Settings")
                {
                    if (config == null)
                    {
                        config = ConfigurationManager.OpenExeConfiguration(Program);
                    }
                    return config;
                }
            }
        }
        public static BaseSection Base
        {
            get
            {
                return (BaseSection)Config.GetSection("baseSettings");
            }
        }
        public static DeviceSection Device
        {
            get
            {
                return (DeviceSection)Config.GetSection("deviceSettings");
            }
        }
        public static SendKeySection SendKey
        {
            get
            {
                return (SendKeySection)Config.GetSection("sendKeySettings");
            }
        }
        public static ProtocolSection Protocol
        {
            get
            {
                return (ProtocolSection)Config.GetSection("protocolSettings");
            }
        }
        /// <summary>
        /// Writes the configuration. Returns "100" and "" on success, otherwise "200" and the error
        /// text.
        /// </summary>
        public static string[] Save(Configuration configuration)
        {
            lock ("Settings")
            {
                try
                {
                    configuration.Save(ConfigurationSaveMode.Full);
                    return new string[] { "100", "" };
                }
                catch (Exception e)
                {
                    if (Logger.IsErrorEnabled)
                    {
                        Logger.L.Error("Could not save settings!", e);
                    }
                    return new string[] { "200", e.Message };
                }
                finally
                {
                    config = null;
                }
            }
        }
    }

    /// <summary>
    /// appSettings of the running program; a host program's config has neither key.
    /// </summary>
    public static class ApplicationSettings
    {
        public static bool Standalone
        {
            get
            {
                return "true".Equals(ConfigurationManager.AppSettings["standalone"], StringComparison.OrdinalIgnoreCase);
            }
        }
        public static bool Trayicon
        {
            get
            {
                return "true".Equals(ConfigurationManager.AppSettings["trayicon"], StringComparison.OrdinalIgnoreCase);
            }
        }
    }

    public static class SystemSettings
    {
        public static string[] PortNames
        {
            get
            {
                string[] ports = System.IO.Ports.SerialPort.GetPortNames();
                Array.Sort(ports);
                return ports;
            }
        }
        public static string Date
        {
            get
            {
                return DateTime.Now.ToShortDateString();
            }
        }
        public static string Time
        {
            get
            {
                return DateTime.Now.ToLongTimeString();
            }
        }
    }

    /// <summary>
    /// log4net, set up once from the log4net element of the program's own .config file.
    /// </summary>
    public static class Logger
    {
        static readonly ILog log = Initialize();

        static ILog Initialize()
        {
            log4net.Config.XmlConfigurator.Configure(new FileInfo(Settings.Program + ".config"));
            return LogManager.GetLogger("velriBex");
        }
        public static ILog L
        {
            get
            {
                return log;
            }
        }
        public static bool IsErrorEnabled
        {
            get
            {
                return log.IsErrorEnabled;
            }
        }
        public static bool IsDebugEnabled
        {
            get
            {
                return log.IsDebugEnabled;
            }
        }
    }
}
