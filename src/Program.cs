using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace velriBex
{
    static class Program
    {
        /// <summary>
        /// Standalone start: the optional first argument names the resources file.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            LaserDevicesForm form = new LaserDevicesForm();
            form.init((args.Length > 0) ? args[0] : "");
            Application.Run(form);
            // Under Mono a finalizer of the shown tray menu waits for the ended message loop and
            // keeps the process from ending; settings and log are written by now.
            if (Type.GetType("Mono.Runtime") != null)
            {
                log4net.LogManager.Shutdown();
                _exit(0);
            }
        }

        [DllImport("libc")]
        static extern void _exit(int status);
    }
}
