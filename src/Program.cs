using System;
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
        }
    }
}
