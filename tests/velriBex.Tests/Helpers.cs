using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using sytetoBTASettings;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace velriBex.Tests
{
    /// <summary>
    /// Ends the UI thread's message loop after the last test, so the test host can exit.
    /// </summary>
    public class GuiFixture : IDisposable
    {
        public void Dispose()
        {
            GuiTest.Ui(delegate { Application.ExitThread(); });
        }
    }

    [CollectionDefinition("Gui")]
    public class GuiCollection : ICollectionFixture<GuiFixture>
    {
    }

    /// <summary>
    /// One UI thread runs the forms of the tests; Ui marshals calls onto it.
    /// </summary>
    [Collection("Gui")]
    public class GuiTest
    {
        static Control marshal;
        static Thread thread;

        static Control Marshal
        {
            get
            {
                if (thread == null)
                {
                    ManualResetEvent ready = new ManualResetEvent(false);
                    thread = new Thread(delegate()
                    {
                        marshal = new Control();
                        marshal.CreateControl();
                        ready.Set();
                        Application.Run();
                    });
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.IsBackground = true;
                    thread.Start();
                    ready.WaitOne();
                }
                return marshal;
            }
        }
        /// <summary>
        /// Runs f on the UI thread; fails when that thread does not answer within a minute.
        /// </summary>
        public static T Ui<T>(Func<T> f)
        {
            return (T)Ui((Delegate)f);
        }
        public static void Ui(MethodInvoker a)
        {
            Ui((Delegate)a);
        }
        static object Ui(Delegate d)
        {
            if (!Marshal.InvokeRequired)
            {
                return d.DynamicInvoke();
            }
            IAsyncResult result = Marshal.BeginInvoke(d);
            Assert.True(result.AsyncWaitHandle.WaitOne(60000), "UI thread blocked");
            return Marshal.EndInvoke(result);
        }
        /// <summary>
        /// Calls a private member of o (method or handler) on the UI thread.
        /// </summary>
        public static object Call(object o, string name, params object[] args)
        {
            MethodInfo m = o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, Array.ConvertAll(args, delegate(object a) { return a.GetType(); }), null);
            return Ui(delegate { return m.Invoke(o, args); });
        }
        public static void Click(object form, string handler)
        {
            Call(form, handler, form, EventArgs.Empty);
        }
        public static T Get<T>(object o, string name)
        {
            FieldInfo f = o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Static);
            return (T)f.GetValue(o);
        }
        public static void Wait(Func<bool> condition, int ms)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!Ui(condition))
            {
                Assert.True(watch.ElapsedMilliseconds < ms, "timed out");
                Thread.Sleep(100);
            }
        }
        /// <summary>
        /// Answers the next modal dialog that opens with answer, on the UI thread.
        /// </summary>
        public static void Answer(Action<Form> answer)
        {
            Answer(typeof(Form), answer);
        }
        public static void Answer(Type type, Action<Form> answer)
        {
            Ui(delegate
            {
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                timer.Interval = 200;
                timer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms)
                    {
                        if (form.Modal && form.Visible && type.IsInstanceOfType(form) && (type != typeof(Form) || !(form is LaserDevicesForm)))
                        {
                            timer.Dispose();
                            answer(form);
                            return;
                        }
                    }
                };
                timer.Start();
            });
        }
        /// <summary>
        /// The program's own settings file as shipped, and no cached configuration.
        /// </summary>
        public static void ResetSettings()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            File.Copy(Path.Combine(dir, "velriBex.Tests.dll.config"), Path.Combine(dir, "velriBex.exe.config"), true);
            ForgetSettings();
        }
        /// <summary>
        /// Drops the cached configuration, so the settings file is read again.
        /// </summary>
        public static void ForgetSettings()
        {
            typeof(Settings).GetField("config", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }
        public static LaserDevicesForm Open(string resourcesFile)
        {
            ResetSettings();
            return Ui(delegate
            {
                LaserDevicesForm form = new LaserDevicesForm();
                form.init(resourcesFile);
                form.Show();
                return form;
            });
        }
        public static void Close(LaserDevicesForm form)
        {
            Ui(delegate
            {
                form.DoClose = true;
                form.Close();
            });
        }
        /// <summary>
        /// Makes ports the favourite ports that a search probes.
        /// </summary>
        public static void Favourites(params string[] ports)
        {
            Ui(delegate
            {
                Settings.Device.PortNamesPreferred.Clear();
                Settings.Device.PortNamesPreferred.Add(ports);
            });
        }
        /// <summary>
        /// Searches the given favourite ports and waits for the search's end.
        /// </summary>
        public static void Search(LaserDevicesForm form, params string[] ports)
        {
            Favourites(ports);
            Click(form, "btSearch_Click");
            Wait(delegate { return !Get<bool>(form, "SearchingLaser"); }, 20000);
        }
        /// <summary>
        /// Answers an InputBox with value.
        /// </summary>
        public static void Input(string value)
        {
            Answer(delegate(Form f)
            {
                foreach (Control c in f.Controls)
                {
                    if (c is TextBox)
                    {
                        c.Text = value;
                    }
                }
                ((Button)f.AcceptButton).PerformClick();
            });
        }
        /// <summary>
        /// Saves the selected protocol grid through the save dialog into dir as filter 1 (csv)
        /// or 2 (xls); returns the file's lines.
        /// </summary>
        public static string[] SaveProtocol(LaserDevicesForm form, string dir, int filter)
        {
            SaveFileDialog sd = Get<SaveFileDialog>(form, "SD");
            Ui(delegate
            {
                sd.InitialDirectory = dir;
                sd.FilterIndex = filter;
            });
            Answer(delegate(Form f) { ((Button)f.AcceptButton).PerformClick(); });
            Click(form, "btProtocolSave_Click");
            return File.ReadAllLines(sd.FileName);
        }
        /// <summary>
        /// Searches the device's port and waits until the search's auto-connect has opened it.
        /// </summary>
        public static void Connect(LaserDevicesForm form, LaserDevice device)
        {
            Search(form, device.Port);
            Wait(delegate { return List(form, "lvDevices").Items[0].ImageKey == "default_C"; }, 10000);
        }
        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "velriBexTest" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
        public static ListView List(LaserDevicesForm form, string name)
        {
            return Get<ListView>(form, name);
        }
        public static string Root
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "stubs/laserdevice.py")))
                {
                    dir = Path.GetDirectoryName(dir);
                }
                return dir;
            }
        }
    }

    /// <summary>
    /// A device stand-in from stubs/ on its own port; Press types on its keypad.
    /// </summary>
    public class LaserDevice : IDisposable
    {
        static int count;
        public readonly string Port;
        Process process;

        public LaserDevice(double distance) : this("/tmp/velriBexTest" + Process.GetCurrentProcess().Id + "_" + (count++), distance)
        {
        }
        public LaserDevice(string port, double distance)
        {
            this.Port = port;
            ProcessStartInfo info = new ProcessStartInfo("python3", "\"" + Path.Combine(GuiTest.Root, "stubs/laserdevice.py") + "\" " + port + " LD520 DX 4711 " + distance.ToString(System.Globalization.CultureInfo.InvariantCulture));
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            this.process = Process.Start(info);
            this.process.StandardOutput.ReadLine();
        }
        public void Press(string keys)
        {
            this.process.StandardInput.WriteLine(keys);
            this.process.StandardInput.Flush();
        }
        public void Signal(string signal)
        {
            Process.Start("kill", "-" + signal + " " + this.process.Id).WaitForExit();
        }
        public void Dispose()
        {
            this.Signal("CONT");
            this.Signal("TERM");
            this.process.WaitForExit();
        }
    }
}
