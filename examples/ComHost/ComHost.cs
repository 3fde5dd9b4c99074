using System;
using System.Drawing;
using System.Windows.Forms;
using velriBex;

namespace ComHost
{
    /// <summary>
    /// Example host program: does what a COM client of LaserDevicesForm does, and no more.
    /// </summary>
    class HostForm : Form
    {
        LaserDevicesForm laser = new LaserDevicesForm();
        TextBox input = new TextBox();
        ListBox log = new ListBox();

        HostForm(string resourcesFile)
        {
            this.Text = "ComHost";
            this.ClientSize = new Size(420, 300);
            this.input.SetBounds(10, 10, 400, 20);
            this.log.SetBounds(10, 70, 400, 220);
            this.Controls.Add(this.input);
            this.Controls.Add(this.log);
            this.AddButton("Laser", 10, delegate
            {
                this.laser.LaserExecute(true);
                // The window is closed: readings go to the focused input field again. Mono leaves
                // the owner disabled when a modal window is hidden instead of closed, and drops
                // the hidden window's handle, which the laser events are marshalled through.
                this.Enabled = true;
                IntPtr handle = this.laser.Handle;
                this.laser.Active = false;
                this.input.Focus();
            });
            this.AddButton("Info", 110, delegate
            {
                foreach (string port in this.laser.getLaserPortNames())
                {
                    string name, type;
                    bool connected;
                    this.laser.getLaserInfo(port, out name, out type, out connected);
                    this.Log("Info " + port + ": " + name + " " + type + " " + connected);
                }
            });
            this.AddButton("Trennen", 210, delegate { this.laser.LaserDisconnect(); });
            this.AddButton("Verbinden", 310, delegate { this.laser.LaserReconnect(); });

            this.laser.LaserConnectionChanged += delegate(bool connected) { this.Log("LaserConnectionChanged " + connected); };
            this.laser.LaserValueReceived += delegate(double value) { this.Log("LaserValueReceived " + value); };
            this.laser.LaserKeyPressed += delegate(int keyCode, string portName) { this.Log("LaserKeyPressed " + keyCode + " " + portName); };
            this.laser.init(resourcesFile);
        }
        void AddButton(string text, int x, EventHandler click)
        {
            Button button = new Button();
            button.Text = text;
            button.SetBounds(x, 36, 95, 26);
            button.Click += click;
            this.Controls.Add(button);
        }
        void Log(string line)
        {
            this.log.Items.Insert(0, line);
        }

        [STAThread]
        static void Main(string[] args)
        {
            Application.Run(new HostForm((args.Length > 0) ? args[0] : ""));
        }
    }
}
