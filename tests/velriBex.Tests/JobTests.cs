/*
 * Exercises LaserDevicesForm end to end, with one job of the user or of a host program per test.
 * Each test opens a window with Open and, where a device is needed, creates a LaserDevice and
 * connects it. It then acts through named controls and handlers. It asserts on captions, image
 * keys, list rows, raised events, the log and the stored settings. Control state is read inside
 * Ui, and asynchronous outcomes such as readings, monitor checks and the end of a search are
 * awaited with Wait and a timeout in milliseconds. Each test closes its window with Close.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using sytetoBTASettings;
using Xunit;

namespace velriBex.Tests
{
    /// <summary>
    /// One test a job of the program, each through the real window, settings and device layers.
    /// </summary>
    public class JobTests : GuiTest
    {
        /// <summary>
        /// Expected start-up state without a resources file: four tabs with German captions in this
        /// order, data logging checked, three stored commands in lbCommands and a visible tray
        /// icon.
        /// </summary>
        [Fact]
        public void StartShowsTabsSettingsAndTrayIcon()
        {
            // An empty string opens the window without a resources file;
            // ResourcesFileReplacesWindowAndDeviceTexts passes a file path here instead.
            LaserDevicesForm form = Open("");
            TabControl tabs = Get<TabControl>(form, "tcMain");
            // The tab captions are joined with single spaces, so the expected string fixes both
            // the texts and their order.
            Assert.Equal("Geräte Einstellungen Protokoll Funktionen", Ui(delegate
            {
                List<string> texts = new List<string>();
                foreach (TabPage page in tabs.TabPages)
                {
                    texts.Add(page.Text);
                }
                return string.Join(" ", texts.ToArray());
            }));
            Assert.True(Get<CheckBox>(form, "cbProtocolData").Checked);
            Assert.Equal(3, Get<ListBox>(form, "lbCommands").Items.Count);
            Assert.True(Get<NotifyIcon>(form, "trayicon").Visible);
            Close(form);
        }

        /// <summary>
        /// The search covers a path where nothing answers and the device's own port, yet exactly
        /// one row is expected: only a port that answers produces an entry.
        /// </summary>
        [Fact]
        public void SearchListsTheDevicesThatAnswer()
        {
            LaserDevicesForm form = Open("");
            using (LaserDevice device = new LaserDevice(100))
            {
                Search(form, "/tmp/velriBexTestMissing", device.Port);
                ListViewItem row = Ui(delegate { return List(form, "lvDevices").Items[0]; });
                Assert.Equal(1, Ui(delegate { return List(form, "lvDevices").Items.Count; }));
                // The row's columns in order: device name, port, the number 4711 and the type,
                // compared as one space-joined string.
                Assert.Equal("LD520 " + device.Port + " 4711 DX", Ui(delegate { return row.Text + " " + row.SubItems[1].Text + " " + row.SubItems[2].Text + " " + row.SubItems[3].Text; }));
                // A non-empty update time shows that the row was stamped when the device was
                // found.
                Assert.NotEqual("", Ui(delegate { return row.SubItems["device_update_time"].Text; }));
                // Once the search is over, the button is expected to read Finden again.
                Assert.Equal("Finden", Get<Button>(form, "btSearch").Text);
            }
            Close(form);
        }

        /// <summary>
        /// Connect must leave the single device connected, checked here through the host-facing
        /// getLaserInfo rather than through the device list.
        /// </summary>
        [Fact]
        public void OneDeviceFoundIsConnected()
        {
            LaserDevicesForm form = Open("");
            using (LaserDevice device = new LaserDevice(100))
            {
                Connect(form, device);
                bool connected;
                string name, type;
                form.getLaserInfo(device.Port, out name, out type, out connected);
                Assert.True(connected);
            }
            Close(form);
        }

        /// <summary>
        /// Each click on btConn flips the selected row. The first click disconnects it (image
        /// default_D, button Verbinden), and the second reconnects it (default_C, button Trennen).
        /// </summary>
        [Fact]
        public void ConnectAndDisconnectTheSelectedDevice()
        {
            LaserDevicesForm form = Open("");
            using (LaserDevice device = new LaserDevice(100))
            {
                Connect(form, device);
                ListViewItem row = Ui(delegate { return List(form, "lvDevices").Items[0]; });
                Click(form, "btConn_Click");
                Assert.Equal("default_D Verbinden", Ui(delegate { return row.ImageKey + " " + Get<Button>(form, "btConn").Text; }));
                Click(form, "btConn_Click");
                Assert.Equal("default_C Trennen", Ui(delegate { return row.ImageKey + " " + Get<Button>(form, "btConn").Text; }));
            }
            Close(form);
        }

        /// <summary>
        /// One reading is expected to arrive three ways: as a protocol row, through the
        /// LaserValueReceived event, and as keystrokes typed into whichever window holds the focus.
        /// </summary>
        [Fact]
        public void ReadingIsLoggedRaisedAndTypedIntoTheFocusedField()
        {
            LaserDevicesForm form = Open("");
            List<double> values = new List<double>();
            form.LaserValueReceived += delegate(double value) { values.Add(value); };
            TextBox field = null;
            // A second window with a focused text box receives the typed value; it is created on
            // the UI thread and closed near the end of the test.
            Form other = Ui(delegate
            {
                Form f = new Form();
                field = new TextBox();
                f.Controls.Add(field);
                f.Show();
                field.Focus();
                return f;
            });
            using (LaserDevice device = new LaserDevice(100))
            {
                Connect(form, device);
                Ui(delegate
                {
                    // cbTransfer switches keystroke output on, and Active set to false marks the
                    // laser window as not in front, so the keys are expected to land in the other
                    // form's field.
                    Get<CheckBox>(form, "cbTransfer").Checked = true;
                    form.Active = false;
                });
                // "d 123.4" sets the value the device reports, and "m" then triggers the
                // measurement.
                device.Press("d 123.4");
                device.Press("m");
                // Typing into the field is awaited first, for up to 5000 ms; the log row and the
                // event are asserted afterwards.
                Wait(delegate { return field.Text != ""; }, 5000);
                // Compared with 123.4.ToString() so that the decimal separator follows the current
                // culture, as the grid's text does.
                Assert.Equal(123.4.ToString(), Ui(delegate { return List(form, "lvProtocolData").Items[0].SubItems[2].Text; }));
                Assert.Equal(new double[] { 123.4 }, values);
                Assert.Equal(123.4.ToString(), Ui(delegate { return field.Text; }));
            }
            Ui(delegate { other.Close(); });
            Close(form);
        }

        /// <summary>
        /// A device key press "k 3" must reach LaserKeyPressed as code 3 together with the device's
        /// port.
        /// </summary>
        [Fact]
        public void DeviceKeyIsRaised()
        {
            LaserDevicesForm form = Open("");
            string pressed = null;
            form.LaserKeyPressed += delegate(int code, string port) { pressed = code + " " + port; };
            using (LaserDevice device = new LaserDevice(100))
            {
                Connect(form, device);
                device.Press("k 3");
                Wait(delegate { return pressed != null; }, 5000);
                Assert.Equal("3 " + device.Port, pressed);
            }
            Close(form);
        }

        /// <summary>
        /// The first message after connecting is expected to name the port, carry the text
        /// Verbunden and use image index 2, with a time column that begins with
        /// SystemSettings.Date.
        /// </summary>
        [Fact]
        public void MessagesAreLoggedWithPortTextAndIcon()
        {
            LaserDevicesForm form = Open("");
            using (LaserDevice device = new LaserDevice(100))
            {
                Connect(form, device);
                ListViewItem row = Ui(delegate { return List(form, "lvProtocolMessage").Items[0]; });
                Assert.Equal(device.Port + " Verbunden 2", Ui(delegate { return row.SubItems["device"].Text + " " + row.SubItems["message"].Text + " " + row.ImageIndex; }));
                Assert.StartsWith(SystemSettings.Date, Ui(delegate { return row.Text; }));
            }
            Close(form);
        }

        /// <summary>
        /// A change in the update time shows that a periodic check has run. With autoconnect on,
        /// disposing the device turns the row to default_D. A new device on the same port turns it
        /// back to default_C within 10000 ms.
        /// </summary>
        [Fact]
        public void MonitorChecksNoticesALostDeviceAndRestoresIt()
        {
            LaserDevicesForm form = Open("");
            LaserDevice device = new LaserDevice(100);
            Connect(form, device);
            ListViewItem row = Ui(delegate { return List(form, "lvDevices").Items[0]; });
            string checkedAt = Ui(delegate { return row.SubItems["device_update_time"].Text; });
            Wait(delegate { return row.SubItems["device_update_time"].Text != checkedAt; }, 8000);
            Ui(delegate { Get<CheckBox>(form, "cbAutoconnect").Checked = true; });
            device.Dispose();
            Wait(delegate { return row.ImageKey == "default_D"; }, 8000);
            // device.Port is read from the disposed instance before the variable is reassigned, so
            // the new device uses the same port as the lost one.
            using (device = new LaserDevice(device.Port, 100))
            {
                Wait(delegate { return row.ImageKey == "default_C"; }, 10000);
            }
            Close(form);
        }

        /// <summary>
        /// One measurement gives one data row. Saving with format 1 yields a first line that ends
        /// in the port and 100, the number passed when the device was created, and clearing then
        /// empties the grid.
        /// </summary>
        [Fact]
        public void ProtocolIsSavedAndCleared()
        {
            LaserDevicesForm form = Open("");
            using (LaserDevice device = new LaserDevice(100))
            {
                Connect(form, device);
                device.Press("m");
                Wait(delegate { return List(form, "lvProtocolData").Items.Count == 1; }, 5000);
                string[] lines = SaveProtocol(form, TempDir(), 1);
                Assert.EndsWith(";" + device.Port + ";100", lines[0]);
                Click(form, "btDataClear_Click");
                Assert.Equal(0, Ui(delegate { return List(form, "lvProtocolData").Items.Count; }));
            }
            Close(form);
        }

        /// <summary>
        /// /tmp/fav1 is typed in and added, /tmp/fav2 is put into the system list and appended
        /// twice, and the first favourite is deleted; after applying, the stored favourites must
        /// hold exactly one entry, /tmp/fav2.
        /// </summary>
        [Fact]
        public void FavouritePortsAreAddedAppendedDeletedAndApplied()
        {
            LaserDevicesForm form = Open("");
            ListBox system = Get<ListBox>(form, "lbPortNamesSystem");
            ListBox favourites = Get<ListBox>(form, "lbPortNamesPreferred");
            Assert.Equal(SystemSettings.PortNames.Length, system.Items.Count);
            Input("/tmp/fav1");
            Click(form, "btComAdd_Click");
            Ui(delegate
            {
                system.Items.Add("/tmp/fav2");
                system.SelectedIndex = system.Items.Count - 1;
            });
            Click(form, "btComAppend_Click");
            Click(form, "btComAppend_Click");
            Ui(delegate { favourites.SelectedIndex = 0; });
            Click(form, "btComDel_Click");
            // Refreshing rebuilds the system list, so the manually inserted /tmp/fav2 is gone and
            // the count matches SystemSettings.PortNames again.
            Click(form, "btComSystemRefresh_Click");
            Assert.Equal(SystemSettings.PortNames.Length, system.Items.Count);
            Ui(delegate { Get<CheckBox>(form, "cbAutoconnect").Checked = true; });
            // The delegate closes whatever form Answer hands it, here the dialog that applying the
            // settings brings up.
            Answer(delegate(Form f) { f.Close(); });
            Click(form, "btApplySettings_Click");
            Close(form);
            // Checked after Close, from the Settings sections rather than from the window.
            Assert.Equal("/tmp/fav2", Settings.Device.PortNamesPreferred[0].Name);
            Assert.Equal(1, Settings.Device.PortNamesPreferred.Count);
            // The autoconnect box is stored as the string "True" under enable_autoconnect.
            Assert.Equal("True", Settings.Base.Base["enable_autoconnect"].Value);
        }

        [Fact]
        public void KeystrokeLayoutsAndTheirElementsAreEdited()
        {
            LaserDevicesForm form = Open("");
            ComboBox layouts = Get<ComboBox>(form, "cbSendKeyLayout");
            ListBox layout = Get<ListBox>(form, "lbLayout");
            Input("Zweites");
            Click(form, "btAddConfig_Click");
            // The new layout is expected to be selected, with key sendkeyLayout2, the typed
            // description and no elements yet.
            Assert.Equal("sendkeyLayout2 Zweites 0", Ui(delegate { SendKeyLayout l = (SendKeyLayout)layouts.SelectedItem; return l.Key + " " + l.Description.Text + " " + layout.Items.Count; }));
            Ui(delegate { Get<ListBox>(form, "lbLayoutElement").SelectedIndex = 0; });
            Click(form, "btAddLayoutKey_Click");
            Ui(delegate { Get<ListBox>(form, "lbLayoutElement").SelectedIndex = 4; });
            Click(form, "btAddLayoutKey_Click");
            Ui(delegate { layout.SelectedIndex = 1; });
            Click(form, "btUpLayoutKey_Click");
            // Element 0 (Messwert) and then element 4 (Enter) were added; moving the second entry
            // up puts Enter first.
            Assert.Equal("Enter Messwert", Ui(delegate { return ((NamedElement)layout.Items[0]).Name + " " + ((NamedElement)layout.Items[1]).Name; }));
            Click(form, "btDownLayoutKey_Click");
            Click(form, "btDelLayoutKey_Click");
            // Down followed by Delete is expected to leave only Messwert in the layout.
            Assert.Equal("Messwert 1", Ui(delegate { return ((NamedElement)layout.Items[0]).Name + " " + layout.Items.Count; }));
            Click(form, "btRemoveSendKeyLayout_Click");
            // Removing the added layout leaves one layout, the one present at start-up.
            Assert.Equal(1, Ui(delegate { return layouts.Items.Count; }));
            Close(form);
        }

        /// <summary>
        /// A second protocol layout (key protocolLayout2) is added and removed again. Column edits
        /// and switching data logging off take effect when Übernehmen is clicked.
        /// </summary>
        [Fact]
        public void ProtocolLayoutsColumnsAndDataLoggingAreSet()
        {
            LaserDevicesForm form = Open("");
            ComboBox layouts = Get<ComboBox>(form, "cbProtocolLayout");
            ListBox columns = Get<ListBox>(form, "lbProtocolColumns");
            Input("Zweite");
            Click(form, "btAddProtocolLayout_Click");
            Assert.Equal("protocolLayout2", Ui(delegate { return ((ProtocolLayout)layouts.SelectedItem).Key; }));
            Click(form, "btRemoveProtocolLayout_Click");
            Ui(delegate
            {
                Get<ListBox>(form, "lbProtocolColumnDescriptors").SelectedIndex = 2;
                columns.SelectedIndex = 2;
            });
            Click(form, "btAddProtocolColumn_Click");
            Click(form, "btUpProtocolColumns_Click");
            Click(form, "btDownProtocolColumns_Click");
            Ui(delegate { columns.SelectedIndex = 0; });
            Click(form, "btRemoveProtocolColumn_Click");
            Ui(delegate { Get<CheckBox>(form, "cbProtocolData").Checked = false; });
            Answer(delegate(Form f) { f.Close(); });
            Click(form, "btApplySettings_Click");
            // After applying, the data grid's first three column names follow the edited column
            // list.
            Assert.Equal("device_port device_value device_name", Ui(delegate
            {
                ListView data = List(form, "lvProtocolData");
                return data.Columns[0].Name + " " + data.Columns[1].Name + " " + data.Columns[2].Name;
            }));
            Assert.Equal(1, Ui(delegate { return layouts.Items.Count; }));
            using (LaserDevice device = new LaserDevice(100))
            {
                Connect(form, device);
                device.Press("m");
                // With data logging off, a measurement still produces a message starting with
                // Messwert, but no data row.
                Wait(delegate { return List(form, "lvProtocolMessage").Items[0].SubItems["message"].Text.StartsWith("Messwert"); }, 5000);
                Assert.Equal(0, Ui(delegate { return List(form, "lvProtocolData").Items.Count; }));
            }
            Close(form);
        }

        /// <summary>
        /// A change applied with Übernehmen (cbTransfer and one removed layout element) and a
        /// change made only before closing (cbProtocolData) must both be present in a window built
        /// afterwards, so closing is expected to store settings too.
        /// </summary>
        [Fact]
        public void AppliedAndClosingSettingsLastAcrossRestarts()
        {
            LaserDevicesForm form = Open("");
            Ui(delegate
            {
                Get<CheckBox>(form, "cbTransfer").Checked = true;
                Get<ListBox>(form, "lbLayout").Items.RemoveAt(1);
            });
            Answer(delegate(Form f) { f.Close(); });
            Click(form, "btApplySettings_Click");
            Ui(delegate { Get<CheckBox>(form, "cbProtocolData").Checked = false; });
            Close(form);
            ForgetSettings();
            // The second window is built with init("") directly, after ForgetSettings, and its
            // controls must show the stored values.
            form = Ui(delegate
            {
                LaserDevicesForm f = new LaserDevicesForm();
                f.init("");
                return f;
            });
            Assert.True(Get<CheckBox>(form, "cbTransfer").Checked);
            Assert.False(Get<CheckBox>(form, "cbProtocolData").Checked);
            // One of the layout's elements was removed before applying, leaving a count of 1.
            Assert.Equal(1, Ui(delegate { return Get<ListBox>(form, "lbLayout").Items.Count; }));
            Close(form);
        }

        /// <summary>
        /// Double-clicking entry 2 of the stored commands loads LON;LOFF into the command line, and
        /// sending it to the checked device must end with the reply OK;LOFF.
        /// </summary>
        [Fact]
        public void CommandsAreSentOnceAndInAnInterval()
        {
            LaserDevicesForm form = Open("");
            ListBox commands = Get<ListBox>(form, "lbCommands");
            Button send = Get<Button>(form, "btSend");
            using (LaserDevice device = new LaserDevice(100))
            {
                Connect(form, device);
                Ui(delegate
                {
                    List(form, "lvDevices").Items[0].Checked = true;
                    commands.SelectedIndex = 1;
                });
                Click(form, "btCommandAdd_Click");
                Ui(delegate { commands.SelectedIndex = 2; });
                Click(form, "lbCommands_DoubleClick");
                Assert.Equal("LON;LOFF", Get<TextBox>(form, "tbCommand").Text);
                Click(form, "btSend_Click");
                Wait(delegate { return List(form, "lvProtocolMessage").Items[0].SubItems["message"].Text == "OK;LOFF"; }, 5000);
                // With MEAS and the interval box checked, sending turns the button into Stopp and
                // must yield two data rows within 6000 ms; a further click stops the sending and
                // restores Senden.
                Ui(delegate { Get<TextBox>(form, "tbCommand").Text = "MEAS"; Get<CheckBox>(form, "cbSendInterval").Checked = true; });
                Click(form, "btSend_Click");
                Wait(delegate { return send.Text == "Stopp"; }, 2000);
                Wait(delegate { return List(form, "lvProtocolData").Items.Count == 2; }, 6000);
                Click(form, "btSend_Click");
                Wait(delegate { return send.Text == "Senden"; }, 2000);
            }
            Close(form);
        }

        [Fact]
        public void SettingsXmlHidesTabsAndLoadsDeviceImages()
        {
            LaserDevicesForm form = Open("");
            // A copy of src/btaSettings.xml in a temporary directory, with every Protocol="true"
            // switched to false.
            string file = Path.Combine(TempDir(), "btaSettings.xml");
            File.WriteAllText(file, File.ReadAllText(Path.Combine(Root, "src/btaSettings.xml")).Replace("Protocol=\"true\"", "Protocol=\"false\""));
            // SettingsXMLFilename is given relative to Application.StartupPath, built with
            // Uri.MakeRelativeUri; the trailing slash makes the startup path count as a directory.
            form.SettingsXMLFilename = new Uri(Application.StartupPath + "/").MakeRelativeUri(new Uri(file)).ToString();
            Ui(delegate { form.LoadSettingsXML(); });
            // The protocol tab is removed, leaving three of the four tabs seen at start-up, and
            // the device list's image lists gain the keys default_C and default_D.
            Assert.False(Get<TabControl>(form, "tcMain").TabPages.Contains(Get<TabPage>(form, "tpProtocol")));
            Assert.Equal(3, Get<TabControl>(form, "tcMain").TabCount);
            Assert.True(List(form, "lvDevices").SmallImageList.Images.ContainsKey("default_C"));
            Assert.True(List(form, "lvDevices").LargeImageList.Images.ContainsKey("default_D"));
            Close(form);
        }

        [Fact]
        public void ResourcesFileReplacesWindowAndDeviceTexts()
        {
            string file = Path.Combine(TempDir(), "strings.xml");
            // Four string keys replace the search button text, the connect message, the tray exit
            // item and the tray tooltip.
            File.WriteAllText(file, "<SYTETO><Strings><String Key=\"SEARCH\" Value=\"Search\"/><String Key=\"DEVICE_CONNECTED\" Value=\"Connected\"/><String Key=\"MI_EXIT\" Value=\"Quit\"/><String Key=\"TRAY_ICON_CAPTION\" Value=\"Laser\"/></Strings></SYTETO>");
            LaserDevicesForm form = Open(file);
            Assert.Equal("Search", Get<Button>(form, "btSearch").Text);
            NotifyIcon tray = Get<NotifyIcon>(form, "trayicon");
            Assert.Equal("Quit Laser", Ui(delegate { return tray.ContextMenu.MenuItems["mi_ti_close"].Text + " " + tray.Text; }));
            using (LaserDevice device = new LaserDevice(100))
            {
                Connect(form, device);
                Assert.Equal("Connected", Ui(delegate { return List(form, "lvProtocolMessage").Items[0].SubItems["message"].Text; }));
            }
            Close(form);
        }

        [Fact]
        public void ComSurfaceForHostPrograms()
        {
            LaserDevicesForm form = Open("");
            List<bool> changes = new List<bool>();
            form.LaserConnectionChanged += delegate(bool isOpen) { changes.Add(isOpen); };
            string name, type;
            bool connected;
            // Before any connection, no port names are reported, and a port where nothing answers
            // reads as not connected.
            Assert.Empty(form.getLaserPortNames());
            form.getLaserInfo("/tmp/velriBexTestMissing", out name, out type, out connected);
            Assert.False(connected);
            using (LaserDevice device = new LaserDevice(100))
            {
                Ui(delegate { form.AutoConnect = true; });
                // Setting the AutoConnect property is mirrored by cbAutoconnect.
                Assert.True(Get<CheckBox>(form, "cbAutoconnect").Checked);
                Connect(form, device);
                Assert.Equal(new string[] { device.Port }, form.getLaserPortNames());
                Ui(delegate { form.LaserDisconnect(); });
                Ui(delegate { form.LaserReconnect(); });
                form.getLaserInfo(device.Port, out name, out type, out connected);
                Assert.Equal("LD520 DX True", name + " " + type + " " + connected);
                // By the end of connect, disconnect and reconnect, four notifications are
                // expected, alternating and starting with false.
                Assert.Equal(new bool[] { false, true, false, true }, changes);
                // LaserExecute(false) leaves the window hidden.
                Ui(delegate { form.LaserExecute(false); });
                Assert.False(Ui(delegate { return form.Visible; }));
            }
            Close(form);
        }

        [Fact]
        public void TrayIconShowsHidesAndEnds()
        {
            LaserDevicesForm form = Open("");
            NotifyIcon tray = Get<NotifyIcon>(form, "trayicon");
            MenuItem view = tray.ContextMenu.MenuItems["mi_ti_view"];
            Ui(delegate { view.PerformClick(); });
            // The view item toggles: the first click hides the window and relabels the item
            // Anzeigen, and the second shows it and relabels it Ausblenden.
            Assert.Equal("False Anzeigen", Ui(delegate { return form.Visible + " " + view.Text; }));
            Ui(delegate { view.PerformClick(); });
            Assert.Equal("True Ausblenden", Ui(delegate { return form.Visible + " " + view.Text; }));
            Ui(delegate { form.Close(); });
            // Closing the window only hides it, leaving it neither visible nor disposed; a
            // double-click on the tray icon shows it again.
            Assert.False(Ui(delegate { return form.Visible || form.IsDisposed; }));
            Click(form, "TrayIconDoubleClick");
            Assert.True(Ui(delegate { return form.Visible; }));
            Close(form);
            // Beenden ends the message loops of the process: it runs in a domain of its own.
            AppDomain domain = AppDomain.CreateDomain("Beenden", null, AppDomain.CurrentDomain.SetupInformation);
            // Ending is created in the new domain and called through a proxy; true means its
            // window was disposed after the exit item was clicked.
            Assert.True(((Ending)domain.CreateInstanceAndUnwrap(typeof(Ending).Assembly.FullName, typeof(Ending).FullName)).Run());
            // cbTransfer, switched on in Ending just before exiting, is expected in the config
            // file as enable_sendkey True, so exiting through the tray stores the settings.
            Assert.Contains("\"enable_sendkey\" value=\"True\"", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "velriBex.exe.config")));
        }

        /// <summary>
        /// With an empty send delimiter, adding a command is expected to write an ERROR line for
        /// btCommandAdd_Click to velriBex.log.
        /// </summary>
        [Fact]
        public void ErrorsAreLoggedToAFile()
        {
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "velriBex.log");
            // The log's length before the test lets the check read only new entries; a missing
            // file counts as length 0.
            long before = File.Exists(log) ? new FileInfo(log).Length : 0;
            LaserDevicesForm form = Open("");
            Ui(delegate
            {
                Settings.Base.Send["delimiter"].Value = "";
                Get<TextBox>(form, "tbCommand").Text = "A";
                Get<ListBox>(form, "lbCommands").SelectedIndex = 0;
            });
            Click(form, "btCommandAdd_Click");
            Close(form);
            // FileShare.ReadWrite allows the read while the file may still be open for writing.
            using (FileStream stream = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Seek(before, SeekOrigin.Begin);
                Assert.Contains("ERROR velriBex - btCommandAdd_Click", new StreamReader(stream).ReadToEnd());
            }
        }
    }

    /// <summary>
    /// Opens the standalone window in its own domain, switches the keystroke output on and ends
    /// the program with the tray's Beenden; true when the window was closed.
    /// </summary>
    public class Ending : MarshalByRefObject
    {
        /// <summary>
        /// The timer defers the exit until Application.Run has started the message loop, and Tick
        /// stops the timer first so that it fires only once.
        /// </summary>
        public bool Run()
        {
            LaserDevicesForm form = new LaserDevicesForm();
            form.init("");
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Tick += delegate
            {
                timer.Stop();
                GuiTest.Get<CheckBox>(form, "cbTransfer").Checked = true;
                GuiTest.Get<NotifyIcon>(form, "trayicon").ContextMenu.MenuItems["mi_ti_close"].PerformClick();
            };
            timer.Start();
            Application.Run(form);
            // Application.Run returns once the form has closed, and IsDisposed then tells whether
            // the exit item disposed the window.
            return form.IsDisposed;
        }
    }
}
