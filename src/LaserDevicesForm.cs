/*
 * Shows a Windows Forms dialog, visible to COM, that finds measuring devices through a
 * sytetoBTADevice.DeviceInterface, lists them, connects them, sends commands to them and logs the
 * data and messages they report, and it also edits the settings sections behind all of this. The
 * DeviceInterface (devItf) is created by Init on the first search, so members that use it before
 * then either test it for null or depend on a search having run. Device events arrive off the UI
 * thread, and each handler re-invokes itself on the form's thread before it touches controls.
 * Received values, key presses and connection changes are passed on to COM clients through the
 * three public events. init loads the settings sections, the string resources and the optional XML
 * file into the controls. SaveSettings writes the controls back on Apply, and also on close when
 * SaveSettingsOnClosing is set.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using sytetoBTASettings;
using sytetoBTADevice;
using System.Xml;

namespace velriBex
{
    /// <summary>
    /// The form is exposed to COM. ComSourceInterfaces publishes the events through
    /// CallBackEventInterface, AutoDual generates a class interface that COM clients can bind to,
    /// and the fixed Guid is the CLSID those clients are registered against.
    /// </summary>
    [ComSourceInterfaces(typeof(CallBackEventInterface))]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("3D4242D7-C9F2-43b2-A895-B14D63BF338C")]
    public class LaserDevicesForm : Form
    {
        /// <summary>
        /// Raised by Property with the device's IsOpen value each time a listed device's open or
        /// closed image key changes.
        /// </summary>
        public event OnConnectionChangedHandler LaserConnectionChanged;
        /// <summary>
        /// Raised by OnData after the row has been added, with the device_value entry of the data
        /// parsed by getCmValue.
        /// </summary>
        public event  OnValueReceivedHandler LaserValueReceived;
        /// <summary>
        /// Raised by OnKeyPressed with the key code and the port name taken from the device event.
        /// </summary>
        public event OnKeyPressedHandler LaserKeyPressed;
        /// <summary>
        /// Read by LaserDevicesForm_FormClosing, which saves the settings only when this is true.
        /// InitializeApplicationSettings sets it in standalone mode, and LaserExecute sets it from
        /// its argument before showing the dialog.
        /// </summary>
        [ComVisible(true)]
        public bool SaveSettingsOnClosing
        {
            get
            {
                return this._saveSettingsOnClosing;
            }
            set
            {
                this._saveSettingsOnClosing = value;

            }
        }
        /// <summary>
        /// True while the form has focus. The Activated and Deactivate handlers set it, and so does
        /// WndProc in standalone mode.
        /// </summary>
        [ComVisible(true)]
        public bool Active
        {
            get
            {
                return this._active;
            }
            set
            {
                this._active = value;

                // devItf exists only after the first search. Before that the value is only stored
                // and is not passed on when devItf is created later.
                if (devItf != null)
                {
                    // The device interface may send keys only while this form is not active, so
                    // measured values go to whichever other window has focus.
                    this.devItf.CanSendKey = !this._active;
                }
            }
        }
        /// <summary>
        /// When false, LaserDevicesForm_FormClosing cancels the close and hides the window instead.
        /// ExitClick sets it to true so that the tray Exit item really closes the form.
        /// </summary>
        [ComVisible(true)]
        public bool DoClose
        {
            get
            {
                return this._doClose;
            }
            set
            {
                this._doClose = value;
            }
        }
        /// <summary>
        /// The getter reports the check box. The setter goes through AutoConnectDevices(bool),
        /// which updates the box without the CheckedChanged handler doing the work a second time,
        /// and then pushes the value to every listed port.
        /// </summary>
        [ComVisible(true)]
        public bool AutoConnect
        {
            get
            {
                return this.cbAutoconnect.Checked;
            }
            set
            {
                this.AutoConnectDevices(value);
            }
        }
        /// <summary>
        /// A file name relative to Application.StartupPath, read only by LoadSettingsXML. It has to
        /// be set before init, or before a reload, to have any effect.
        /// </summary>
        [ComVisible(true)]
        public string SettingsXMLFilename
        {
            get
            {
                return settingsXMLFilename;
            }
            set
            {
                settingsXMLFilename = value;
            }
        }

        /// <summary>
        /// Read once when the instance is created. It decides the closing behaviour in
        /// InitializeApplicationSettings and whether WndProc tracks WM_ACTIVATEAPP.
        /// </summary>
        bool _standalone = sytetoBTASettings.ApplicationSettings.Standalone;
        /// <summary>
        /// Also read once. When true, InitializeApplicationSettings builds the tray icon and its
        /// menu, and the form stays out of the taskbar.
        /// </summary>
        bool _trayicon = sytetoBTASettings.ApplicationSettings.Trayicon;
        /// <summary>
        /// Texts for the UI. They are replaced from resourcesFileName when LoadSettingsXML calls
        /// load, so anything drawn from them before init uses the initial values.
        /// </summary>
        StringResources resources = new StringResources();
        /// <summary>
        /// A separate string table that is handed to the DeviceInterface constructor in Init. It is
        /// loaded from the same file as the form's resources.
        /// </summary>
        sytetoBTADevice.StringResources resourcesDevice = new sytetoBTADevice.StringResources();
        /// <summary>
        /// Default name of the optional XML file that removes tabs and adds device images.
        /// </summary>
        string settingsXMLFilename = "btaSettings.xml" ;
        /// <summary>
        /// Empty until init stores the caller's path. LoadSettingsXML passes it to both resource
        /// tables.
        /// </summary>
        string resourcesFileName = "" ;

        /// <summary>
        /// Repeats a command. btSend_Click creates a new one for each start, and its events drive
        /// OnPortCommand and the begin and end handlers.
        /// </summary>
        SendIntervalThread sendIntervalThread;

        private bool _active = true;
        /// <summary>
        /// Backing value for SendInterval in milliseconds, where -1 means the command is sent
        /// without repeating. The getter recomputes it on every read.
        /// </summary>
        private decimal _sendInterval = -1;

        /// <summary>
        /// Port of the last device whose image switched to closed. Property sets it and
        /// LaserReconnect uses it.
        /// </summary>
        private string lastDisconnectedPort = "";
        /// <summary>
        /// Port of the last device whose image switched to open. Property sets it and
        /// LaserDisconnect uses it.
        /// </summary>
        private string lastConnectedPort = "";

        /// <summary>
        /// References to the settings sections, taken by LoadSettingsSections. They stay null until
        /// init runs, and LoadSettings, the draw handlers and the protocol methods read them.
        /// </summary>
        BaseSection baseSection;
        DeviceSection deviceSection;
        SendKeySection sendkeySection;
        ProtocolSection protocolSection;

        /// <summary>
        /// Static, so one tray icon is shared by all instances. ClearApplicationSettings hides it
        /// and disposes it before a new one is created and when the form closes.
        /// </summary>
        static NotifyIcon trayicon;
        private bool _saveSettingsOnClosing;
        private bool _doClose;
        /// <summary>
        /// Created once by Init when the first search starts. Its events are unhooked by Abort.
        /// </summary>
        sytetoBTADevice.DeviceInterface devItf;

        /// <summary>
        /// Builds the controls, applies the tray and closing behaviour and sets the button texts.
        /// User settings are not loaded here, so the controls keep their designer values and the
        /// sections stay null until init is called.
        /// </summary>
        public LaserDevicesForm()
        {

            InitializeComponent();
            InitializeLOG();
            InitializeApplicationSettings();
            InitializeGUI();
        }

        /// <summary>
        /// COM entry point. The resource path is stored first because InitializeUserSettings loads
        /// the string tables from it, and the application and GUI setup run afterwards so the tray
        /// menu and buttons pick up the loaded texts.
        /// </summary>
        [ComVisible(true)]
        public void init(string resourcesFileName)
        {
            this.resourcesFileName = resourcesFileName;
            InitializeLOG();
            // The user settings load the resources file, which the tray menu's texts come from.
            InitializeUserSettings();
            InitializeApplicationSettings();
            InitializeGUI();
        }
        /// <summary>
        /// Standalone mode saves the settings on close. With a tray icon, closing only hides the
        /// window, while without one DoClose is true and closing really closes the form.
        /// </summary>
        private void InitializeApplicationSettings()
        {
            if (this._standalone)
            {
                this.SaveSettingsOnClosing = true;
                this.DoClose = !sytetoBTASettings.ApplicationSettings.Trayicon;
            }
            if (this._trayicon)
            {
                // init runs this a second time; the icon the constructor made goes first.
                ClearApplicationSettings();
                // With the tray icon as the way back to the window, the form does not appear in
                // the taskbar.
                this.ShowInTaskbar = false;

                ContextMenu trayMenu = new ContextMenu();

                int mi_index = 0;
                // TrayiconMenuItem carries this form, so the static click handlers receive it as
                // e.Form.
                TrayiconMenuItem mi = new TrayiconMenuItem(this);
                // LaserDevicesForm_VisibleChanged finds this item by the name mi_ti_view to switch
                // its text between hide and show.
                mi.Name = "mi_ti_view";
                mi.Index = mi_index++;
                mi.Text = resources.MI_HIDE;
                mi.Click += new TrayiconMenuItemEventHandler(ViewClick);
                trayMenu.MenuItems.Add(mi);

                // The separator and the Exit item exist only in standalone mode. Otherwise the
                // menu has the show/hide item alone.
                if (sytetoBTASettings.ApplicationSettings.Standalone)
                {
                    // A menu item with the text "-" is drawn as a separator line.
                    MenuItem bar = new MenuItem();
                    bar.Index = mi_index++;
                    bar.Text = "-";
                    trayMenu.MenuItems.Add(bar);
                    mi = new TrayiconMenuItem(this);
                    mi.Name = "mi_ti_close";
                    mi.Index = mi_index++;
                    mi.Text = resources.MI_EXIT;
                    mi.Click += new TrayiconMenuItemEventHandler(ExitClick);
                    trayMenu.MenuItems.Add(mi);
                }

                // Replaces the static icon that ClearApplicationSettings has just disposed.
                trayicon = new NotifyIcon();

                trayicon.Icon = Images.AppIcon;
                trayicon.Text = resources.TRAY_ICON_CAPTION;
                trayicon.Visible = true;
                
                trayicon.ContextMenu = trayMenu;
                // A double click always brings the form forward, through TrayIconDoubleClick and
                // ViewDoubleClick.
                trayicon.DoubleClick += new System.EventHandler(this.TrayIconDoubleClick);

              }
            
        }
        /// <summary>
        /// Hides the tray icon before disposing it so that it leaves the notification area at once.
        /// Does nothing while no icon has been made.
        /// </summary>
        private void ClearApplicationSettings()
        {
            if (trayicon != null)
            {
                trayicon.Visible = false;
                trayicon.Dispose();
            }

        }
        /// <summary>
        /// The order matters: LoadSettings reads the sections that LoadSettingsSections caches, and
        /// LoadSettingsXML loads the string resources and the XML file last.
        /// </summary>
        private void InitializeUserSettings()
        {
            LoadSettingsSections();
            LoadSystemSettings();
            LoadSettings();
            LoadSettingsXML();

        }
        /// <summary>
        /// Public, so it can be called again after a change of SettingsXMLFilename. The resource
        /// tables are always reloaded, and when the XML file is missing the method stops there,
        /// leaving the tabs and image lists unchanged.
        /// </summary>
        public void LoadSettingsXML()
        {
            resources.load(this.resourcesFileName);
            resourcesDevice.load(this.resourcesFileName);

            string filename = Application.StartupPath + "\\" + settingsXMLFilename;
            if (!System.IO.File.Exists(filename))
            {
                return;
            }

            XmlDocument doc = new XmlDocument();
            // With no resolver, the document does not fetch external DTDs or entities while it
            // loads.
            doc.XmlResolver = null;
            doc.Load(filename);
            // Only the large image list is cleared before the file is read. Images added to the
            // small list stay in it.
            lvDevices.LargeImageList.Images.Clear();

            // Only a document whose root element is the SYTETO element is read.
            if (doc.DocumentElement.Name == "SYTETO")
            {

                XmlNode syteto = doc.DocumentElement;

                // Each child element is handled by its name. Elements with other names are
                // ignored.
                foreach (XmlNode node in syteto.ChildNodes)
                {
                    if (node.Name == "AvailableTabs")
                    {
                        // A tab is removed when its attribute has any value other than exactly
                        // "true". For example, Settings="True" removes the settings tab, and a
                        // missing attribute keeps it.
                        foreach (XmlAttribute attr in node.Attributes)
                        {
                            if (attr.Name == "Devices")
                            {
                                if (attr.Value != "true")
                                {
                                    tcMain.Controls.Remove(tpDevices);
                                }
                            }
                            else if (attr.Name == "Settings")
                            {
                                if (attr.Value != "true")
                                {
                                    this.tcMain.Controls.Remove(this.tpSettings);
                                }
                            }
                            else if (attr.Name == "Protocol")
                            {
                                if (attr.Value != "true")
                                {
                                    this.tcMain.Controls.Remove(this.tpProtocol);
                                }
                            }
                            else if (attr.Name == "Functions")
                            {
                                if (attr.Value != "true")
                                {
                                    this.tcMain.Controls.Remove(this.tpFunction);
                                }
                            }

                        }

                    }
                    else if (node.Name == "LargeDeviceImages")
                    {
                        // Each child is read for a Key attribute and a Path attribute. When an
                        // attribute occurs more than once, the last value wins.
                        foreach (XmlNode image in node.ChildNodes)
                        {
                            string k = "";
                            string v = "";
                            foreach (XmlAttribute attr in image.Attributes)
                            {
                                if (attr.Name == "Key")
                                    k = attr.Value;
                                else if (attr.Name == "Path")
                                    v = attr.Value;
                            }
                            // The path is taken relative to the parent of the startup folder. With
                            // StartupPath ending in \bin and Path "img\a.png", the file is looked
                            // up as img\a.png beside the bin folder.
                            string p = Application.StartupPath.Substring(0, Application.StartupPath.LastIndexOf("\\") + 1) + v;
                            // An image with no key, or whose file does not exist, is skipped
                            // without any message.
                            if (!string.IsNullOrEmpty(k)
                                && System.IO.File.Exists(p))
                            {
                                // Image.FromFile keeps the file open for as long as the Image
                                // object lives.
                                lvDevices.LargeImageList.Images.Add(k, Image.FromFile(p));
                            }
                        }
                    }
                    else if (node.Name == "SmallDeviceImages")
                    {
                        foreach (XmlNode image in node.ChildNodes)
                        {
                            string k = "";
                            string v = "";
                            foreach (XmlAttribute attr in image.Attributes)
                            {
                                if (attr.Name == "Key")
                                    k = attr.Value;
                                else if (attr.Name == "Path")
                                    v = attr.Value;
                            }
                            // Same path rule as for the large images: the path is relative to the
                            // parent of the startup folder.
                            string p = Application.StartupPath.Substring(0, Application.StartupPath.LastIndexOf("\\") + 1) + v;
                            if (!string.IsNullOrEmpty(k)
                                && System.IO.File.Exists(p))
                            {
                                lvDevices.SmallImageList.Images.Add(k, Image.FromFile(p));
                            }
                        }
                    }
                }
            }
        }
        private void InitializeLOG()
        {
        }
        /// <summary>
        /// btConn starts disabled and is enabled only when exactly one device row is selected. When
        /// an app.ico file exists beside the executable, it replaces the icon set in the designer.
        /// </summary>
        private void InitializeGUI()
        {
            btConn.Enabled = false;

            this.Text = resources.TRAY_ICON_CAPTION;
            btSearch.Text = resources.SEARCH;
            btOK.Text = resources.OK;
            btConn.Text = resources.DEVICE_CONNECT;

            tpDevices.Text = resources.DEVICES;
            string filename = Application.StartupPath + "\\app.ico";
            if (System.IO.File.Exists(filename))
            {
                this.Icon = new Icon(filename);
            }
        }

        /// <summary>
        /// Copies the section references under a static lock object. Those lock objects are
        /// declared near the end of the class and are shared by every instance.
        /// </summary>
        private void LoadSettingsSections()
        {
            lock (LaserDevicesForm.loadSettingsSections_lock)
            {
                baseSection = Settings.Base;
                deviceSection = Settings.Device;
                sendkeySection = Settings.SendKey;
                protocolSection = Settings.Protocol;
            }
        }
        /// <summary>
        /// Refills the list of port names that the system reports. When that fails, the error is
        /// only logged and the list stays cleared or partly filled.
        /// </summary>
        private void LoadSystemSettings()
        {
            lock (LaserDevicesForm.loadSystemSettings_lock)
            {
                try
                {
                    lbPortNamesSystem.Items.Clear();
                    string[] ports = sytetoBTASettings.SystemSettings.PortNames;
                    foreach (string port in ports)
                    {
                        lbPortNamesSystem.Items.Add(port);
                    }

                }
                catch (Exception e)
                {
                    if (sytetoBTASettings.Logger.IsErrorEnabled)
                    {
                        Logger.L.Error("Could not load system settings!", e);
                    }
                }
            }
        }
        /// <summary>
        /// Copies the cached sections into the controls. Setting the two layout combo boxes'
        /// SelectedIndex raises their SelectedIndexChanged handlers, and those handlers fill
        /// lbLayout and lbProtocolColumns.
        /// </summary>
        private void LoadSettings()
        {
            lock (LaserDevicesForm.loadSettings_lock)
            {
                try
                {
                    // Convert.ToBoolean accepts "True" or "False" in any letter case. Any other
                    // text throws, so the catch below shows the error and the remaining controls
                    // are not filled.
                    this.cbAutoconnect.Checked = Convert.ToBoolean(baseSection.Base["enable_autoconnect"].Value);
                    this.cbTransfer.Checked = Convert.ToBoolean(baseSection.Base["enable_sendkey"].Value);
                    this.cbProtocolData.Checked = Convert.ToBoolean(baseSection.Base["enable_protocol_data"].Value);
                    // Selects the device list view through cbLVType_SelectedIndexChanged: 0 gives
                    // Details and 1 gives LargeIcon.
                    this.cbDevicesType.SelectedIndex = Convert.ToInt16(baseSection.View["view_devicelist"].Value);

                    // Lists are cleared before filling so that a reload after SaveSettings does
                    // not duplicate entries.
                    this.lbPortNamesPreferred.Items.Clear();
                    foreach (PortName portname in deviceSection.PortNamesPreferred)
                    {
                        this.lbPortNamesPreferred.Items.Add(portname);
                    }

                    this.lbCommands.Items.Clear();

                    for (int cnt = 0; cnt < deviceSection.Commands.Count; cnt++)
                    {
                        this.lbCommands.Items.Add(deviceSection.Commands[cnt]);
                    }

                    this.lbLayout.Items.Clear();
                    this.lbLayoutElement.Items.Clear();
                    this.cbSendKeyLayout.Items.Clear();

                    // Descriptors and buttons share one list, and lbDrawItem tells them apart by
                    // their runtime type when drawing.
                    for (int cnt = 0; cnt < sendkeySection.Descriptors.Count; cnt++)
                    {
                        lbLayoutElement.Items.Add(sendkeySection.Descriptors[cnt]);
                    }
                    for (int cnt = 0; cnt < sendkeySection.Buttons.Count; cnt++)
                    {
                        lbLayoutElement.Items.Add(sendkeySection.Buttons[cnt]);

                    }
                    for (int cnt = 0; cnt < sendkeySection.Layouts.Count; cnt++)
                    {
                        this.cbSendKeyLayout.Items.Add(sendkeySection.Layouts[cnt]);
                        // The entry whose key matches the active layout is selected. If no key
                        // matches, the combo box keeps its previous selection.
                        if (sendkeySection.Layouts[cnt].Key.Equals(sendkeySection.Layout.Key))
                        {
                            cbSendKeyLayout.SelectedIndex = cnt;
                        }
                    }

                    this.lbProtocolColumnDescriptors.Items.Clear();
                    this.lbProtocolColumns.Items.Clear();
                    this.cbProtocolLayout.Items.Clear();

                    for (int cnt = 0; cnt < protocolSection.Descriptors.Count; cnt++)
                    {
                        lbProtocolColumnDescriptors.Items.Add(protocolSection.Descriptors[cnt]);
                    }
                    for (int cnt = 0; cnt < protocolSection.Layouts.Count; cnt++)
                    {
                        this.cbProtocolLayout.Items.Add(protocolSection.Layouts[cnt]);
                        if (protocolSection.Layouts[cnt].Key.Equals(protocolSection.Layout.Key))
                        {
                            cbProtocolLayout.SelectedIndex = cnt;
                        }
                    }

                    // Rebuilds the grid columns from the active protocol layout and redraws the
                    // stored rows in them.
                    InitializeProtocolView();
                }
                catch (Exception e)
                {
                    // Whatever was filled before the failure stays in the controls.
                    MessageBox.Show(String.Format(resources.ERROR_LOAD_SETTINGS, e.Message), resources.LOAD_SETTINGS, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    if (sytetoBTASettings.Logger.IsErrorEnabled)
                    {
                        Logger.L.Error("Could not load settings!", e);
                    }
                }
            }
        }
        /// <summary>
        /// Builds the data grid with one column per entry of the active protocol layout. The
        /// column's key is the layout value and its header is the descriptor's Name, and
        /// AddProtocolDataItem matches data keys against those column keys.
        /// </summary>
        private void InitializeProtocolView()
        {
            ProtocolLayout layout = protocolSection.Layout;
            ProtocolDescriptorCollection descriptors = protocolSection.Descriptors;

            this.lvProtocolData.Items.Clear();
            this.lvProtocolData.Columns.Clear();

            for (int cnt = 0; cnt < layout.Columns.Count; cnt++)
            {
                String cvalue = layout.Columns[cnt].Value;
                String cname = descriptors[cvalue].Name;
                // Columns.Add(key, text) sets the column's Name to the key, which is what
                // Columns.ContainsKey and IndexOfKey in AddProtocolDataItem look up.
                this.lvProtocolData.Columns.Add(cvalue, cname);
            }
            // null before any data arrives and after btDataClear_Click clears the data tab. In
            // that case there is nothing to redraw.
            if (this.protocolDataItems != null)
            {
                for (int cnt = this.protocolDataItems.Count - 1; cnt >= 0; cnt--)
                {
                    // Index 0 holds the newest entry and each row goes to the top, so the
                    // redraw walks from the oldest to the newest. With insert false the stored
                    // entry is only redrawn, not added to protocolDataItems again; the row limit
                    // still applies.
                    this.AddProtocolDataItem(this.protocolDataItems[cnt], false);
                }
            }
            
            // The message list always gets three fixed columns, replacing the four from the
            // designer. AddProtocolMessageItem addresses the cells by the column names device and
            // message.
            this.lvProtocolMessage.Items.Clear();
            this.lvProtocolMessage.Columns.Clear();
            ColumnHeader head = this.lvProtocolMessage.Columns.Add("time", resources.MESSAGE_TIME);
            head.Width = 120;
            head = this.lvProtocolMessage.Columns.Add("device", resources.MESSAGE_DEVICE);
            head.Width = 50;
            head = this.lvProtocolMessage.Columns.Add("message", resources.MESSAGE);
            head.Width = 300;

        }
        /// <summary>
        /// Writes a list view to a file chosen in the shared SaveFileDialog. SD.FilterIndex is
        /// 1-based and follows the designer's filter order, so 1 is the csv filter and 2 is the xls
        /// filter.
        /// </summary>
        private void SaveProtocolView(ListView lv, string filename, string title)
        {
            this.SD.FileName = filename;
            this.SD.Title = title;

            if (this.SD.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            try
            {

                switch (SD.FilterIndex)
                {
                    case 1:
                        {
                            StringBuilder buff = new StringBuilder();

                            // Each row becomes one line: the item text followed by the other
                            // cells, joined by ";". For example, a row "12:00" with cells "A" and
                            // "B" gives "12:00;A;B". There is no header line and no quoting.
                            foreach (ListViewItem row in lv.Items)
                            {
                                string line = row.Text;
                                foreach (ListViewItem.ListViewSubItem item in row.SubItems)
                                {
                                    // SubItems[0] is the item's own text, which is already at the
                                    // start of the line.
                                    if (item == row.SubItems[0])
                                        continue;
                                    line = line + ";" + item.Text;
                                }
                                buff.Append(line);
                                buff.Append(System.Environment.NewLine);
                            }

                            System.IO.TextWriter writer = new System.IO.StreamWriter(SD.FileName);
                            // WriteLine adds one more line break after the last row's break.
                            writer.WriteLine(buff.ToString());
                            writer.Close();
                            break;
                        }
                    case 2:
                        {
                            // A tab-separated text file. The header line starts with a tab and
                            // each row begins with "\n" followed by "\t'" before every cell. For
                            // example, two columns give "\tZeit\tWert", then "\n\t'12:00\t'3.5".
                            System.IO.StreamWriter outStream = new System.IO.StreamWriter(SD.FileName, false);
                            outStream.AutoFlush = true;
                            for (int cnt = 0; cnt < lv.Columns.Count; cnt++)
                            {
                                outStream.Write("\t" + lv.Columns[cnt].Text);
                            }
                            for (int row_cnt = 0; row_cnt < lv.Items.Count; row_cnt++)
                            {
                                string line = "\n";
                                for (int col_cnt = 0; col_cnt < lv.Columns.Count; col_cnt++)
                                {
                                    // Every row needs one subitem per column. The rows built by
                                    // AddProtocolDataItem and AddProtocolMessageItem always have
                                    // one.
                                    line = line + "\t" + "'" + lv.Items[row_cnt].SubItems[col_cnt].Text;
                                }
                                outStream.Write(line);
                            }
                            outStream.Close();
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                // The message box shows only the title of the list. The exception itself goes to
                // the log.
                MessageBox.Show(String.Format(resources.ERROR_SAVE_PROTOCOL, title), resources.SAVE_PROTOCOL, MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (sytetoBTASettings.Logger.IsErrorEnabled)
                {
                    Logger.L.Error("", e);
                }
            }
        }

        /// <summary>
        /// One owner-draw handler serves every list box, and the text is chosen by the item's
        /// runtime type. Key references (SendKeyKeyElement, ProtocolColumnElement) are shown by the
        /// Name of the descriptor or button they point to, falling back to the raw key, and an item
        /// of any other type is drawn with no text.
        /// </summary>
        private void lbDrawItem(Object sender, DrawItemEventArgs e)
        {
            ListBox lb = (ListBox)sender;
            e.DrawBackground();

            // DrawItem can arrive for an empty list or with Index -1. Only the background is drawn
            // then.
            if (lb.Items.Count == 0)
                return;

            int index = e.Index;

            if (!(index >= 0 && index < lb.Items.Count))
                return;


            string text = "";
            if (lb.Items[index] is SendKeyDescriptor)
            {
                text = (lb.Items[index] as SendKeyDescriptor).Name;
            }
            else if (lb.Items[index] is SendKeyButton)
            {
                text = (lb.Items[index] as SendKeyButton).Name;
            }
            else if (lb.Items[index] is Command)
            {
                // A command is shown as its name followed by its key in brackets, for example
                // "Start [S]".
                text = (lb.Items[index] as Command).Name.Text + " [" + (lb.Items[index] as Command).Key + "]";
            }
            else if (lb.Items[index] is SendKeyKeyElement)
            {
                string key = (lb.Items[index] as SendKeyKeyElement).Value;
                if (sendkeySection.Descriptors.ContainsKey(key))
                {
                    text = this.sendkeySection.Descriptors[key].Name;
                }
                else if (sendkeySection.Buttons.ContainsKey(key))
                {
                    text = this.sendkeySection.Buttons[key].Name;
                }
                else
                {
                    text = key;
                }
            }
            else if (lb.Items[index] is PortName)
            {
                text = (lb.Items[index] as PortName).Name;

            }
            else if (lb.Items[index] is string)
            {
                text = (lb.Items[index] as string);

            }
            else if (lb.Items[index] is ProtocolDescriptor)
            {
                text = (lb.Items[index] as ProtocolDescriptor).Name;
            }
            else if (lb.Items[index] is sytetoBTASettings.ProtocolColumnElement)
            {
                string key = (lb.Items[index] as sytetoBTASettings.ProtocolColumnElement).Value;
                if (protocolSection.Descriptors.ContainsKey(key))
                {
                    text = this.protocolSection.Descriptors[key].Name;
                }
                else
                {
                    text = key;
                }
            }
            // The text is always drawn in black at the top-left of the item bounds. Selection is
            // shown only by the background that DrawBackground paints.
            e.Graphics.DrawString(text, this.Font, Brushes.Black, new Point(e.Bounds.X, e.Bounds.Y));
        }
        /// <summary>
        /// Owner-draw handler for the two layout combo boxes: a layout is shown by its Description
        /// text, and an item of any other type draws no text.
        /// </summary>
        private void cbDrawItem(Object sender, DrawItemEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;

            e.DrawBackground();

            if (cb.Items.Count == 0)
                return;

            int index = e.Index;

            if (!(index >= 0 && index < cb.Items.Count))
                return;


            string text = "";
            if (cb.Items[index] is SendKeyLayout)
            {
                text = (cb.Items[index] as SendKeyLayout).Description.Text;
            }
            else if (cb.Items[index] is ProtocolLayout)
            {
                text = (cb.Items[index] as ProtocolLayout).Description.Text;
            }

            e.Graphics.DrawString(text, this.Font, Brushes.Black, new Point(e.Bounds.X, e.Bounds.Y));
            cb.Text = text;
        }

        /// <summary>
        /// Switches sendkeySection.Active to the selected layout only long enough for
        /// sendkeySection.Layout to return that layout's keys, then restores it. The saved active
        /// layout therefore changes only in SaveSettings.
        /// </summary>
        private void cbKeyboardLayout_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                ComboBox cb = (ComboBox)sender;
                string active = sendkeySection.Active;
                // When the selection is cleared, SelectedItem is null and reading Key throws
                // before Active changes. The catch logs it.
                sendkeySection.Active = (cb.SelectedItem as SendKeyLayout).Key;
                this.lbLayout.Items.Clear();

                for (int cnt = 0; cnt < sendkeySection.Layout.Keys.Count; cnt++)
                {
                    this.lbLayout.Items.Add(sendkeySection.Layout.Keys[cnt]);
                }
                sendkeySection.Active = active;
            }
            catch (Exception ex)
            {
                if (sytetoBTASettings.Logger.IsErrorEnabled)
                {
                    Logger.L.Error(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                }

            }
        }
        /// <summary>
        /// Search start: the search button shows the stop text, sending is disabled and the device
        /// list and both logs are emptied.
        /// </summary>
        private void OnBeginDiscover(object sender, EventArgs e)
        {
            // Invoke blocks the device thread until the UI thread has run the handler. Every
            // device-event handler here uses the same pattern.
            if (this.InvokeRequired)
            {
                EventHandler callback = new EventHandler(OnBeginDiscover);
                this.Invoke(callback, new object[] { sender, e });

                return;
            }

            this.btSearch.Text = this.resources.STOP;
            btSend.Enabled = false;
            this.lvDevices.Items.Clear();
            // Check boxes stay off during the search, and OnEndDiscover turns them back on.
            this.lvDevices.CheckBoxes = false;
            this.PrintStatus(this.resources.SEARCH_DEVICES);
            
            this.statusBar.Visible = true;
            this.lvProtocolData.Items.Clear();
            this.lvProtocolMessage.Items.Clear();
        }

        /// <summary>
        /// Restores the UI after a search. The message box is modal, so the Invoke on the raising
        /// thread returns only after the user closes it.
        /// </summary>
        private void OnEndDiscover(object sender, EventArgs e)
        {


            if (this.InvokeRequired)
            {
                EventHandler callback = new EventHandler(OnEndDiscover);
                this.Invoke(callback, new object[] { sender, e });
                return;
            }
            this.btSearch.Text = this.resources.SEARCH;
            this.lvDevices.CheckBoxes = true;
            this.statusLabel.Text = "";
            this.statusBar.Visible = false;

            if (this.lvDevices.Items.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show(this.resources.NO_DEVICES_FOUND);
            }
        }

        /// <summary>
        /// Each device found adds one row through DeviceAdd.
        /// </summary>
        private void OnDiscover(object sender, DiscoverEventArgs e)
        {
            if (this.InvokeRequired)
            {
                DiscoverEventHandler callback = new DiscoverEventHandler(OnDiscover);
                this.Invoke(callback, new object[] { sender, e });
                return;
            }

            DeviceAdd(e.Name, e.Port, e.Type);
        }

        /// <summary>
        /// An identified device adds a row the same way as OnDiscover does.
        /// </summary>
        private void OnIdentification(object sender, DiscoverEventArgs e)
        {
            if (this.InvokeRequired)
            {
                DiscoverEventHandler callback = new DiscoverEventHandler(OnIdentification);
                this.Invoke(callback, new object[] { sender, e });
                return;
            }

            DeviceAdd(e.Name, e.Port, e.Type);

        }
        /// <summary>
        /// Adds a row with the name and port cells and the image key of the type plus "D". For type
        /// "X" the key is "XD". Property then adds the number, type and update-time cells and may
        /// change the image.
        /// </summary>
        private void DeviceAdd(String name, String port, string type)
        {
            lock (LaserDevicesForm.deviceAdd_lock)
            {
                ListViewItem item = this.lvDevices.Items.Add(new ListViewItem(new String[] { name, port }, type + "D"));
                // Later lookups such as SubItems["device_port"] depend on these cell names.
                item.SubItems[0].Name = "device_name";
                item.SubItems[1].Name = "device_port";
                item.Checked = false;
                this.Property(port);
            }

        }
        /// <summary>
        /// Removes at most one row, the last one whose item Name equals the argument, walking
        /// backwards so that RemoveAt does not shift the rows still to be checked.
        /// </summary>
        private void DeviceRemove(String name)
        {
            lock (LaserDevicesForm.deviceRemove_lock)
            {
                for (int ndx = this.lvDevices.Items.Count - 1; ndx >= 0; ndx--)
                {
                    if (this.lvDevices.Items[ndx].Name.Equals(name))
                    {
                        this.lvDevices.Items.RemoveAt(ndx);
                        break;
                    }
                }

            }

        }


        /// <summary>
        /// Shows which port is being checked in the status bar.
        /// </summary>
        private void OnBeginMonitor(object sender, MonitorEventArgs e)
        {

            if (this.InvokeRequired)
            {
                MonitorEventHandler callback = new MonitorEventHandler(OnBeginMonitor);
                this.Invoke(callback, new object[] { sender, e });
                return;
            }

            this.PrintStatus(String.Format(this.resources.CONNECTION_CHECK_AT, e.Port));
        }

        /// <summary>
        /// Clears the status text when a check ends.
        /// </summary>
        private void OnEndMonitor(object sender, MonitorEventArgs e)
        {
            if (this.InvokeRequired)
            {
                MonitorEventHandler callback = new MonitorEventHandler(OnEndMonitor);
                this.Invoke(callback, new object[] { sender, e });
                return;
            }

            this.PrintStatus("");
        }

        /// <summary>
        /// Refreshes the row of the checked port through Property.
        /// </summary>
        private void OnMonitor(object sender, MonitorEventArgs e)
        {

            if (this.InvokeRequired)
            {
                MonitorEventHandler callback = new MonitorEventHandler(OnMonitor);
                this.Invoke(callback, new object[] { sender, e });
                return;
            }

            this.Property(e.Port);
        }


        private void RemoveLines(RichTextBox rtBox)
        {

            // Find out how many lines we have to delete
            int lines = System.Convert.ToInt16(baseSection.Base["protocol_lines_max"].Value);
            int removeLines = rtBox.Lines.Length - lines;

            // Exit if we have nothing to delete
            if (removeLines <= 0)
            {
                return;
            }
            try
            {
                // Prepare some key variable
                int linesDelete = 0;
                int linesDeleteLen = rtBox.Text.Length;

                // Get the line length from the tail
                for (int i = rtBox.Lines.Length - 1; i >= rtBox.Lines.Length - removeLines; i--)
                {
                    linesDeleteLen -= rtBox.Lines[i].Length + 1;
                }

                // Remove lines from tail
                linesDelete = rtBox.Text.Length - linesDeleteLen;
                rtBox.Select(linesDeleteLen, linesDelete);
                rtBox.SelectedText = "";

            }
            catch (Exception e)
            {
                if (sytetoBTASettings.Logger.IsErrorEnabled)
                {
                    Logger.L.Error(System.Reflection.MethodBase.GetCurrentMethod().Name, e);
                }
            }
        }

        /// <summary>
        /// Stores the row in protocolDataItems as well as drawing it.
        /// </summary>
        private void AddProtocolDataItem(Dictionary<string, string> param)
        {
            AddProtocolDataItem(param, true);
        }
        /// <summary>
        /// Inserts one row at the top of the data grid. Every cell starts as NN and is then
        /// overwritten from param by matching column names. For example, columns [time,
        /// device_value] and {device_value:"1.23", port:"COM1"} give the row NN, 1.23, and "port"
        /// is ignored because no column has that name.
        /// </summary>
        private void AddProtocolDataItem(Dictionary<string, string> param, bool insert)
        {
            lock (LaserDevicesForm.addProtocolDataItem_lock)
            {
                // Reads the saved setting, not cbProtocolData, so changing the check box takes
                // effect only after the settings are applied.
                if (!Convert.ToBoolean(baseSection.Base["enable_protocol_data"].Value))
                    return;
                if (insert)
                {
                    if (this.protocolDataItems == null)
                    {
                        this.protocolDataItems = new List<Dictionary<string, string>>();
                    }
                    // Index 0 always holds the newest entry.
                    this.protocolDataItems.Insert(0, param);
                }

                ListViewItem lvitem = this.lvProtocolData.Items.Insert(0, new ListViewItem());
                for (int cnt = 1; cnt < this.lvProtocolData.Columns.Count; cnt++)
                {
                    ListViewItem.ListViewSubItem subitem = lvitem.SubItems.Add(resources.NN);
                    subitem.Name = this.lvProtocolData.Columns[cnt].Name;
                }

                // The first column is the item's own text, so its value comes from param here
                // rather than from a subitem.
                lvitem.Name = this.lvProtocolData.Columns[0].Name;
                lvitem.Text = ((param.ContainsKey(lvitem.Name)) ? (param[lvitem.Name]) : resources.NN);
                foreach (KeyValuePair<string, string> kvp in param)
                {
                    if (this.lvProtocolData.Columns.ContainsKey(kvp.Key))
                    {
                        // IndexOfKey of the first column returns 0, which addresses the item's own
                        // text, so a key for the first column lands there too.
                        lvitem.SubItems[this.lvProtocolData.Columns.IndexOfKey(kvp.Key)].Name = kvp.Key;
                        lvitem.SubItems[this.lvProtocolData.Columns.IndexOfKey(kvp.Key)].Text = kvp.Value;
                    }
                }
                // The limit comes from the global Settings.Base, not from the cached baseSection.
                // With a limit of 100 and 101 rows, the bottom row is removed.
                int count = System.Convert.ToInt32(sytetoBTASettings.Settings.Base.Base["protocol_lines_max"].Value);
                // The grid keeps at most protocol_lines_max rows and drops the oldest at the
                // bottom. protocolDataItems itself is not trimmed.
                while (count < this.lvProtocolData.Items.Count)
                {
                    this.lvProtocolData.Items.RemoveAt(this.lvProtocolData.Items.Count - 1);
                }
            }
        }

        /// <summary>
        /// Inserts one message at the top, stamped with the current date and time. The enum value n
        /// picks image n-1 in ilProtocolMessagesSmall, so value 1 uses the first image.
        /// </summary>
        private void AddProtocolMessageItem(string port, string message, MessageEventArgs.MessageEventType type)
        {

            lock (LaserDevicesForm.addProtocolMessageItem_lock)
            {
                ListViewItem lvitem = this.lvProtocolMessage.Items.Insert(0, new ListViewItem());
                lvitem.ImageIndex = ((byte)type) - 1;
                for (int cnt = 1; cnt < this.lvProtocolMessage.Columns.Count; cnt++)
                {
                    ListViewItem.ListViewSubItem subitem = lvitem.SubItems.Add(resources.NN);
                    subitem.Name = this.lvProtocolMessage.Columns[cnt].Name;
                }
                lvitem.Name = this.lvProtocolMessage.Columns[0].Name;
                lvitem.Text = sytetoBTASettings.SystemSettings.Date + " " + sytetoBTASettings.SystemSettings.Time;
                // The "device" and "message" cells exist because the loop above names each subitem
                // after its column.
                lvitem.SubItems["device"].Text = port;
                lvitem.SubItems["message"].Text = message;
                int count = System.Convert.ToInt32(sytetoBTASettings.Settings.Base.Base["protocol_lines_max"].Value);
                // Same limit as the data grid: at most protocol_lines_max messages are kept.
                while (count < this.lvProtocolMessage.Items.Count)
                {
                    this.lvProtocolMessage.Items.RemoveAt(this.lvProtocolMessage.Items.Count - 1);
                }
            }
        }
        /// <summary>
        /// The text is indented by two spaces in the status bar.
        /// </summary>
        private void PrintStatus(string l)
        {
            lock (LaserDevicesForm.printStatus_lock)
            {
                this.statusLabel.Text = "  " + l;
            }
        }

        /// <summary>
        /// The row is added before LaserValueReceived is raised, so it stays even if parsing the
        /// value throws. An exception thrown on the UI thread is rethrown by Invoke on the thread
        /// that raised the event.
        /// </summary>
        private void OnData(object sender, DataEventArgs e)
        {
            if (this.InvokeRequired)
            {
                DataEventHandler callback = new DataEventHandler(OnData);
                this.Invoke(callback, new object[] { sender, e });
                return;
            }
            
            this.AddProtocolDataItem(e.Param);
            if (this.LaserValueReceived != null)
            {
                this.LaserValueReceived(getCmValue(e.Param));
            }
        }
        /// <summary>
        /// Passes device key presses on to COM clients through LaserKeyPressed.
        /// </summary>
        private void OnKeyPressed(object sender, KeyPressedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                KeyPressedEventHandler callback = new KeyPressedEventHandler(OnKeyPressed);
                this.Invoke(callback, new object[] { sender, e });
                return;
            }

            if (this.LaserKeyPressed != null)
            {
                this.LaserKeyPressed(e.KeyCode, e.PortName);
            }
        }
        /// <summary>
        /// Throws when the data has no device_value entry. double.Parse uses the current culture,
        /// so the decimal separator must match it: under a culture that uses a comma, "1.5" does
        /// not mean one and a half.
        /// </summary>
        private double getCmValue(Dictionary<string, string> data)
        {
            return double.Parse(data["device_value"]);
        }

        private void OnDistance(object sender, DoubleDataEventArgs e)
        {
            if (this.InvokeRequired)
            {
                DoubleDataEventHandler callback = new DoubleDataEventHandler(OnDistance);
                this.Invoke(callback, new object[] { sender, e });
            }

        }
        private void OnTemperature(object sender, DoubleDataEventArgs e)
        {
            if (this.InvokeRequired)
            {
                DoubleDataEventHandler callback = new DoubleDataEventHandler(OnTemperature);
                this.Invoke(callback, new object[] { sender, e });
            }

        }

        /// <summary>
        /// Every message is logged. A MONITOR_END message also switches the status text to the
        /// search-at-port text.
        /// </summary>
        private void OnMessage(object sender, MessageEventArgs e)
        {
            if (this.InvokeRequired)
            {
                MessageEventHandler callback = new MessageEventHandler(OnMessage);
                this.Invoke(callback, new object[] { sender, e });
                return;
            }

            this.AddProtocolMessageItem(e.Port, e.Value, e.Type);
            switch (e.Type)
            {
                case MessageEventArgs.MessageEventType.MONITOR_END:
                    {
                        this.PrintStatus(String.Format(this.resources.SEARCH_DEVICES_AT, e.Port));

                        break;
                    }
            }
        }

        /// <summary>
        /// Enables the timer so that, once the search ends, TAutoConnect_Tick connects the only
        /// device found.
        /// </summary>
        private void btSearch_Click(object sender, EventArgs e)
        {
            btConn.Enabled = false;

            TAutoConnect.Enabled = true;
            Discover();
        }
        /// <summary>
        /// Creates devItf and subscribes all handlers the first time only. Later calls return at
        /// once.
        /// </summary>
        private void Init()
        {
            if (devItf != null)
                return;

            // Gets the device string table that LoadSettingsXML has loaded.
            this.devItf = new sytetoBTADevice.DeviceInterface(resourcesDevice);
            this.devItf.onBeginDiscover += new EventHandler(OnBeginDiscover);
            this.devItf.onEndDiscover += new EventHandler(OnEndDiscover);
            this.devItf.onDiscover += new DiscoverEventHandler(OnDiscover);
            this.devItf.onIdentification += new DiscoverEventHandler(OnIdentification);
            this.devItf.onMonitor += new MonitorEventHandler(OnMonitor);
            this.devItf.onBeginMonitor += new MonitorEventHandler(OnBeginMonitor);
            this.devItf.onEndMonitor += new MonitorEventHandler(OnEndMonitor);

            this.devItf.onMessage += new MessageEventHandler(OnMessage);

            this.devItf.onDistance += new DoubleDataEventHandler(OnDistance);
            this.devItf.onTemperature += new DoubleDataEventHandler(OnTemperature);

            this.devItf.onData += new DataEventHandler(OnData);
            this.devItf.onKeyPressed += new KeyPressedEventHandler(OnKeyPressed);
        }
        /// <summary>
        /// SearchingLaser is set before the search starts so that the timer waits. OnEndDiscover2
        /// is added once per search after OnEndDiscover and removes itself, so it runs once at the
        /// end of each search.
        /// </summary>
        private void Discover()
        {
            Init();
            SearchingLaser = true;
            this.devItf.onEndDiscover += new EventHandler(OnEndDiscover2);
            this.devItf.Discover();
        }
        public void OnEndDiscover2(object sender, EventArgs e)
        {
            // A new delegate for the same target and method compares equal, so this removes the
            // subscription made in Discover.
            this.devItf.onEndDiscover -= new EventHandler(OnEndDiscover2);
            SearchingLaser = false;
        }
        private void btBeenden_Click(object sender, EventArgs e)
        {
            Abort();
            Close();
        }

        private void EnableDevices()
        {
            for (int ndx = 0; ndx < this.lvDevices.Items.Count; ndx++)
            {
                ListViewItem lvitem = this.lvDevices.Items[ndx];
                this.devItf.EnableDevice(lvitem.SubItems["device_port"].Text, lvitem.Checked);
            }
        }
        /// <summary>
        /// Set by AutoConnectDevices(bool) while it changes cbAutoconnect from code, so the
        /// CheckedChanged pass does nothing and the overload pushes the value itself.
        /// </summary>
        bool skipAutoConnectChanged = false;
        /// <summary>
        /// Applies the check box state to the port of every listed row. With no rows, devItf is not
        /// touched.
        /// </summary>
        private void AutoConnectDevices()
        {
            if (this.skipAutoConnectChanged)
                return;
            for (int ndx = 0; ndx < this.lvDevices.Items.Count; ndx++)
            {
                ListViewItem lvitem = this.lvDevices.Items[ndx];
                this.devItf.AutoConnectDevice(lvitem.SubItems["device_port"].Text, this.cbAutoconnect.Checked);
            }
        }
        /// <summary>
        /// Updates the check box, which raises CheckedChanged only when the value really changes,
        /// then pushes doAutoconnect to every listed port.
        /// </summary>
        private void AutoConnectDevices(bool doAutoconnect)
        {
            this.skipAutoConnectChanged = true;
            this.cbAutoconnect.Checked = doAutoconnect;
            this.skipAutoConnectChanged = false;

            for (int ndx = 0; ndx < this.lvDevices.Items.Count; ndx++)
            {
                ListViewItem lvitem = this.lvDevices.Items[ndx];
                this.devItf.AutoConnectDevice(lvitem.SubItems["device_port"].Text, doAutoconnect);
            }
        }

        /// <summary>
        /// Updates the row of the given port from the device's state: the number, type and time
        /// cells, the tooltip, the open or closed image (which may raise LaserConnectionChanged),
        /// the auto-connect flag and the button states. An unknown port changes nothing.
        /// </summary>
        private void Property(string port)
        {
            lock ("Property")
            {
                DeviceItem device = this.devItf.Device(port);
                if (device != null)
                {
                    foreach (ListViewItem item in this.lvDevices.Items)
                    {
                        if (item.SubItems.ContainsKey("device_port")
                            && item.SubItems["device_port"].Text.Equals(port))
                        {
                            if (!item.SubItems.ContainsKey("device_number"))
                            {
                                // DeviceAdd created cells 0 and 1, so adding number, type and time
                                // here lines them up with the designer's third to fifth columns.
                                item.SubItems.Add(device.DeviceNumber).Name = "device_number";
                            }
                            if (!item.SubItems.ContainsKey("device_type"))
                            {
                                item.SubItems.Add(device.DeviceType).Name = "device_type";
                            }
                            if (!item.SubItems.ContainsKey("device_update_time"))
                            {
                                item.SubItems.Add(device.Time).Name = "device_update_time";
                            }
                            item.SubItems["device_number"].Text = device.DeviceNumber;
                            item.SubItems["device_type"].Text = device.DeviceType;
                            item.SubItems["device_update_time"].Text = device.Time;

                            item.ToolTipText = device.Tooltip;
                            try
                            {
                                // The image key is the device type plus C (open) or D (closed). A
                                // type with no image in the row's list falls back to
                                // IMAGES_DEFAULT_KEY.
                                String key = device.DeviceType + ((device.IsOpen) ? "C" : "D");
                                // item.ImageList is the list used by the current view. For type
                                // "X" with the device open the key is "XC", and when that list has
                                // no "XC" image the default key plus "C" is used.
                                if (!item.ImageList.Images.ContainsKey(key))
                                {
                                    key = resources.IMAGES_DEFAULT_KEY + ((device.IsOpen) ? "C" : "D");
                                }
                                // Events fire only on a change. A new row already holds type+"D",
                                // so a closed device with its own image raises nothing, while an
                                // open one switches to "C", records lastConnectedPort and raises
                                // the event with true.
                                if (item.ImageKey != key)
                                {
                                    item.ImageKey = key;

                                    // The port is recorded before the event is raised, so a
                                    // subscriber that throws does not keep it from being recorded.
                                    if (!device.IsOpen)
                                    {
                                        lastDisconnectedPort = device.PortName;
                                    }
                                    else
                                    {
                                        lastConnectedPort = device.PortName;
                                    }
                                    if (this.LaserConnectionChanged != null)
                                    {
                                        this.LaserConnectionChanged(device.IsOpen);
                                    }
                                }

                            }
                            catch
                            { }
                            break;
                        }
                    }

                    // Runs on every update, even when no row matched the port.
                    this.devItf.AutoConnectDevice(port, this.cbAutoconnect.Checked);
                    ListView.SelectedListViewItemCollection selection = this.lvDevices.SelectedItems;

                    // The connect button is enabled only for a single selected row with a port
                    // cell. Its text changes only when that row is the port being updated.
                    btConn.Enabled = (selection != null && selection.Count == 1 && selection[0].SubItems.ContainsKey("device_port"));
                    if (btConn.Enabled && selection[0].SubItems["device_port"].Text.Equals(port))// aktuelles markiertes Gerät
                    {
                        btConn.Text = (device.IsOpen) ? resources.DEVICE_DISCONNECT : resources.DEVICE_CONNECT;
                    }

                    // Sending is possible as soon as any device is listed.
                    btSend.Enabled = (this.lvDevices.Items.Count > 0);
                }
            }
        }

        /// <summary>
        /// Stops a running send thread, unhooks all device handlers and calls devItf.Abort.
        /// FormClosing and FormClosed both call it, and removing a handler that is not subscribed
        /// does nothing.
        /// </summary>
        private void Abort()
        {
            if (this.sendIntervalThread != null)
            {
                if (this.sendIntervalThread.IsAlive)
                {
                    this.sendIntervalThread.Abort();
                }
            }
            if (this.devItf != null)
            {
                // event handler entfernen
                this.devItf.onBeginDiscover -= new EventHandler(OnBeginDiscover);
                this.devItf.onEndDiscover -= new EventHandler(OnEndDiscover);
                this.devItf.onDiscover -= new DiscoverEventHandler(OnDiscover);
                this.devItf.onIdentification -= new DiscoverEventHandler(OnIdentification);
                this.devItf.onMonitor -= new MonitorEventHandler(OnMonitor);
                this.devItf.onBeginMonitor -= new MonitorEventHandler(OnBeginMonitor);
                this.devItf.onEndMonitor -= new MonitorEventHandler(OnEndMonitor);
                this.devItf.onMessage -= new MessageEventHandler(OnMessage);
                this.devItf.onData -= new DataEventHandler(OnData);
                this.devItf.onKeyPressed -= new KeyPressedEventHandler(OnKeyPressed);

                this.devItf.onDistance -= new DoubleDataEventHandler(OnDistance);
                this.devItf.onTemperature -= new DoubleDataEventHandler(OnTemperature);

                this.devItf.Abort();
            }

        }
        /// <summary>
        /// When DoClose is false the close is cancelled and the form only hides, keeping devItf and
        /// its handlers alive. Saving and Abort happen only on a real close.
        /// </summary>
        private void LaserDevicesForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!this._doClose)
            {
                e.Cancel = true;

                this.Hide();

                return;
            }
            if (this._saveSettingsOnClosing)
            {
                this.SaveSettings(false, false);
            }


            Abort();
        }

        /// <summary>
        /// Toggles repeated sending: with no live thread, a new one starts with the command text
        /// and the interval read at that moment. Otherwise the running thread is aborted.
        /// </summary>
        private void btSend_Click(object sender, EventArgs e)
        {
            if (this.sendIntervalThread == null ||
                !this.sendIntervalThread.IsAlive)
            {

                // Reading SendInterval may change nudS, raising a value under two seconds to 2.
                this.sendIntervalThread = new SendIntervalThread(
                        new PortCommand(this.tbCommand.Text),
                        this.SendInterval);
                this.sendIntervalThread.onPortCommand += new PortCommandEventHandler(OnPortCommand);
                this.sendIntervalThread.onPortCommandBeginSend += new PortCommandEventHandler(OnPortCommandBeginSend);
                this.sendIntervalThread.onPortCommandEndSend += new PortCommandEventHandler(OnPortCommandEndSend);
                this.sendIntervalThread.Start();
            }
            else
            {
                sendIntervalThread.Abort();
            }

        }

        /// <summary>
        /// Tab 0 is the data grid. Its stored rows are dropped as well, so a later
        /// InitializeProtocolView has nothing to redraw.
        /// </summary>
        private void btDataClear_Click(object sender, EventArgs e)
        {
            if (this.tcProtocol.SelectedIndex == 0)
            {
                this.protocolDataItems = null;
                this.lvProtocolData.Items.Clear();
            }
            else
            {
                this.lvProtocolMessage.Items.Clear();
            }
        }
        /// <summary>
        /// Stops the auto-connect timer so that it does not act after a manual connect, then opens
        /// or closes the selected device. TAutoConnect_Tick also calls this after selecting the
        /// only row.
        /// </summary>
        private void btConn_Click(object sender, EventArgs e)
        {
            try
            {
                TAutoConnect.Enabled = false;
                // btConn.Enabled stands for a single selected row with a port cell, so
                // selection[0] exists here.
                if (btConn.Enabled)
                {
                    ListView.SelectedListViewItemCollection selection = this.lvDevices.SelectedItems;
                    DeviceItem device = this.devItf.Device(selection[0].SubItems["device_port"].Text);
                    if (device != null)
                    {
                        device.Toggle();
                    }
                }
            }
            catch (Exception ex)
            {
                if (Logger.IsErrorEnabled)
                {
                    Logger.L.Error(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                }
            }

        }

        /// <summary>
        /// Sends the command to the port of every checked row, one call per port. Unchecked rows
        /// are skipped.
        /// </summary>
        private void Send(sytetoBTADevice.PortCommand cmd)
        {
            if (this.devItf == null)
                return;

            foreach (ListViewItem lvitem in this.lvDevices.CheckedItems)
            {
                // The string indexer returns null when no cell has that name, so rows without a
                // port cell are skipped.
                if (lvitem.SubItems["device_port"] != null)
                {
                    this.devItf.Send(lvitem.SubItems["device_port"].Text, new sytetoBTADevice.PortCommand[] { cmd });
                }
            }

        }

        /// <summary>
        /// Raised by the send thread on each cycle. On the UI thread the command goes to all
        /// checked devices.
        /// </summary>
        private void OnPortCommand(object sender, sytetoBTADevice.PortCommandEventArgs e)
        {
            if (this.InvokeRequired)
            {
                sytetoBTADevice.PortCommandEventHandler callback = new sytetoBTADevice.PortCommandEventHandler(OnPortCommand);
                this.Invoke(callback, new object[] { sender, e });
                return;
            }

            if (Logger.IsDebugEnabled)
            {
                Logger.L.Debug("Invoke command send '" + e.Cmd.cmd + "'.");
            }

            this.Send(e.Cmd);
        }
        /// <summary>
        /// While sending, the stop text is shown and the interval box is locked.
        /// </summary>
        private void OnPortCommandBeginSend(object sender, sytetoBTADevice.PortCommandEventArgs e)
        {
            if (this.InvokeRequired)
            {
                sytetoBTADevice.PortCommandEventHandler callback = new sytetoBTADevice.PortCommandEventHandler(OnPortCommandBeginSend);
                this.Invoke(callback, new object[] { sender, e });
                return;
            }
            this.btSend.Text = resources.SEND_STOP;
            this.cbSendInterval.Enabled = false;
            this.statusBar.Visible = true;
        }
        /// <summary>
        /// Restores the send button and the interval box when the thread finishes.
        /// </summary>
        private void OnPortCommandEndSend(object sender, sytetoBTADevice.PortCommandEventArgs e)
        {
            if (this.InvokeRequired)
            {
                sytetoBTADevice.PortCommandEventHandler callback = new sytetoBTADevice.PortCommandEventHandler(OnPortCommandEndSend);
                this.Invoke(callback, new object[] { sender, e });
                return;
            }
            // Send-Interval abgeschlossen
            this.btSend.Text = resources.SEND_START;
            this.cbSendInterval.Enabled = true;
            this.statusBar.Visible = false;
        }
        /// <summary>
        /// The interval in milliseconds, or -1 when the interval box is unchecked or the
        /// computation fails. For example, 1 h 2 min 3 s gives 3,600,000 + 120,000 + 3,000 =
        /// 3,723,000, and 0 h 0 min 1 s gives 1,000, which is raised to 2,000 with nudS set to 2.
        /// </summary>
        private decimal SendInterval
        {
            get
            {
                this._sendInterval = -1;

                if (this.cbSendInterval.Checked)
                {
                    try
                    {
                        this._sendInterval = this.nudH.Value * 60 * 60 * 1000;
                        this._sendInterval += this.nudM.Value * 60 * 1000;
                        this._sendInterval += this.nudS.Value * 1000;

                        // Below 2,000 the hours and minutes are both zero, so setting only nudS to
                        // 2 makes the boxes match the value.
                        if (this._sendInterval < 2000)
                        {
                            this.nudS.Value = 2;
                            this._sendInterval = 2000;
                        }
                    }
                    catch (Exception e)
                    {
                        if (Logger.IsErrorEnabled)
                        {
                            Logger.L.Error(System.Reflection.MethodBase.GetCurrentMethod().Name, e);

                        }
                        this._sendInterval = -1;
                    }
                }

                return this._sendInterval;
            }
        }

        /// <summary>
        /// Win32 message numbers. WM_ACTIVATEAPP arrives when the application gains or loses
        /// activation, with a non-zero WParam when it is being activated.
        /// </summary>
        const int WM_SETFOCUS = 0x07;
        const int WM_ACTIVATEAPP = 0x1C;

        /// <summary>
        /// In standalone mode Active follows the activation of the whole application, not just this
        /// window. base.WndProc still runs, so Activated and Deactivate fire as usual.
        /// </summary>
        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        protected override void WndProc(ref Message m)
        {
            if (_standalone)
            {
                switch (m.Msg)
                {
                    case WM_ACTIVATEAPP:
                        Active = (m.WParam != System.IntPtr.Zero);
                        this.Invalidate();
                        break;
                }
            }
            base.WndProc(ref m);
        }


        /// <summary>
        /// Also raised when code sets Checked. AutoConnectDevices skips that pass while
        /// skipAutoConnectChanged is set.
        /// </summary>
        private void cbAutoconnect_CheckedChanged(object sender, EventArgs e)
        {
            this.AutoConnectDevices();
        }

        /// <summary>
        /// Before the first search devItf is null and the value stays only in the check box.
        /// </summary>
        private void cbTransfer_CheckedChanged(object sender, EventArgs e)
        {
            if (this.devItf == null)
                return;

            this.devItf.EnableSendKey = this.cbTransfer.Checked;

        }

        /// <summary>
        /// Together with Deactivate, this keeps Active, and so devItf.CanSendKey, in step with the
        /// form's focus.
        /// </summary>
        private void LaserDevicesForm_Activated(object sender, EventArgs e)
        {
            this.Active = true;
        }

        private void LaserDevicesForm_Deactivate(object sender, EventArgs e)
        {
            this.Active = false;
        }

        /// <summary>
        /// Every data row received, newest first. InitializeProtocolView redraws from it after the
        /// columns change.
        /// </summary>
        List<Dictionary<string, string>> protocolDataItems;

        /// <summary>
        /// Rows exist only after a search, so devItf is set whenever a row can be selected. When
        /// the selected port is no longer known to devItf, the connect button is disabled.
        /// </summary>
        private void lvDevices_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection selection = this.lvDevices.SelectedItems;

            this.btConn.Enabled = (selection != null && selection.Count == 1 && selection[0].SubItems.ContainsKey("device_port"));
            if (this.btConn.Enabled)// aktuelles markiertes Gerät
            {
                DeviceItem device = this.devItf.Device(selection[0].SubItems["device_port"].Text);
                if (device != null)
                {
                    this.btConn.Text = (device.IsOpen) ? resources.DEVICE_DISCONNECT : resources.DEVICE_CONNECT;

                }
                else
                {
                    this.btConn.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Only the list changes. The layout in the settings is rewritten from this list by
        /// SaveSettings.
        /// </summary>
        private void btDelLayoutKey_Click(object sender, EventArgs e)
        {
            ListBox lb = this.lbLayout;
            if (lb.SelectedIndex >= 0)
                lb.Items.RemoveAt(lb.SelectedIndex);
        }

        /// <summary>
        /// Appends the chosen element, then moves it to just below the selected row. With [A,B,C],
        /// A selected and X added, the list goes [A,B,C,X], then [A,B,C,C], then [A,B,B,C], and
        /// finally [A,X,B,C].
        /// </summary>
        private void btAddLayoutKey_Click(object sender, EventArgs e)
        {
            ListBox lb = this.lbLayoutElement;
            if (lb.SelectedIndex >= 0)
            {
                this.lbLayout.Items.Add(lb.Items[lb.SelectedIndex]);

                if (this.lbLayout.SelectedIndex >= 0 && this.lbLayout.Items.Count - 1 != this.lbLayout.SelectedIndex)
                {
                    object buffer = this.lbLayout.Items[this.lbLayout.Items.Count - 1];
                    for (int cnt = this.lbLayout.Items.Count - 1; cnt > this.lbLayout.SelectedIndex + 1; cnt--)
                    {
                        this.lbLayout.Items[cnt] = this.lbLayout.Items[cnt - 1];
                    }
                    this.lbLayout.Items[this.lbLayout.SelectedIndex + 1] = buffer;
                }
            }
        }

        /// <summary>
        /// Swaps the selected entry with the one above it and moves the selection along with it.
        /// </summary>
        private void btUpLayoutKey_Click(object sender, EventArgs e)
        {
            ListBox lb = this.lbLayout;
            if (lb.SelectedIndex > 0)
            {
                object buffer = lb.Items[lb.SelectedIndex - 1];
                lb.Items[lb.SelectedIndex - 1] = lb.Items[lb.SelectedIndex];
                lb.Items[lb.SelectedIndex] = buffer;
                lb.SelectedIndex -= 1;
            }
        }

        /// <summary>
        /// Swaps the selected entry with the one below it. The last entry cannot move down.
        /// </summary>
        private void btDownLayoutKey_Click(object sender, EventArgs e)
        {
            ListBox lb = this.lbLayout;
            if (lb.SelectedIndex >= 0 && lb.SelectedIndex + 1 < lb.Items.Count)
            {
                object buffer = lb.Items[lb.SelectedIndex + 1];
                lb.Items[lb.SelectedIndex + 1] = lb.Items[lb.SelectedIndex];
                lb.Items[lb.SelectedIndex] = buffer;
                lb.SelectedIndex += 1;
            }
        }

        /// <summary>
        /// 0 shows details and 1 shows large icons. Any other index leaves the view as it is. The
        /// combo box is hidden, but LoadSettings still sets it from view_devicelist.
        /// </summary>
        private void cbLVType_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch ((sender as ComboBox).SelectedIndex)
            {
                case 0:
                    {
                        lvDevices.View = View.Details;
                    }
                    break;
                case 1:
                    {
                        lvDevices.View = View.LargeIcon;
                    }
                    break;

            }
        }

        /// <summary>
        /// Writes the controls into Settings.Config and saves it. The lock covers only the write,
        /// and the reload runs after it, even when saving failed.
        /// </summary>
        private void SaveSettings(bool reload, bool confirm)
        {
            lock (LaserDevicesForm.saveSettings_lock)
            {
                try
                {
                    //default layout (keyboard input and output)

                    System.Configuration.Configuration config = sytetoBTASettings.Settings.Config;

                    (config.Sections["baseSettings"] as BaseSection).Base["enable_autoconnect"].Value = Convert.ToString(this.cbAutoconnect.Checked);
                    (config.Sections["baseSettings"] as BaseSection).Base["enable_sendkey"].Value = Convert.ToString(this.cbTransfer.Checked);

                    (config.Sections["baseSettings"] as BaseSection).Base["enable_protocol_data"].Value = Convert.ToString(this.cbProtocolData.Checked);
                    (config.Sections["deviceSettings"] as DeviceSection).PortNamesPreferred.Clear();
                    // The preferred ports are written from lbPortNamesPreferred.
                    foreach (PortName portName in this.lbPortNamesPreferred.Items)
                    {
                        (config.Sections["deviceSettings"] as DeviceSection).PortNamesPreferred.Add(new string[] { portName.Name });
                    }

                    // Layouts present in the combo box but missing from the config are added, and
                    // config layouts not in the combo box are removed. For example, config {L1,L2}
                    // with combo box {L1,L3} becomes {L1,L3}.
                    List<String> sl = new List<String>();
                    for (int cnt = 0; cnt < cbSendKeyLayout.Items.Count; cnt++)
                    {
                        if (!(config.Sections["sendKeySettings"] as SendKeySection).Layouts.ContainsKey((cbSendKeyLayout.Items[cnt] as SendKeyLayout).Key))
                        {
                            (config.Sections["sendKeySettings"] as SendKeySection).Layouts.Add(cbSendKeyLayout.Items[cnt] as SendKeyLayout);
                        }
                        sl.Add((cbSendKeyLayout.Items[cnt] as SendKeyLayout).Key);
                    }
                    // Walks backwards so that RemoveAt does not shift the entries still to be
                    // checked.
                    for (int cnt = (config.Sections["sendKeySettings"] as SendKeySection).Layouts.Count - 1; cnt >= 0; cnt--)
                    {
                        if (!sl.Contains((config.Sections["sendKeySettings"] as SendKeySection).Layouts[cnt].Key))
                        {
                            (config.Sections["sendKeySettings"] as SendKeySection).Layouts.RemoveAt(cnt);
                        }
                    }
                    // The selected layout becomes the active one. With no selection, SelectedItem
                    // is null and the catch reports the error. Only this layout's keys are
                    // rewritten, and the other layouts keep their stored keys.
                    string active = (this.cbSendKeyLayout.SelectedItem as SendKeyLayout).Key;
                    (config.Sections["sendKeySettings"] as SendKeySection).Active = active;
                    (config.Sections["sendKeySettings"] as SendKeySection).Layouts[active].Keys.Clear();
                    // Keys are renumbered from "10" in list order, so three entries get "10", "11"
                    // and "12".
                    int count = 10;
                    for (int cnt = 0; cnt < this.lbLayout.Items.Count; cnt++)
                    {
                        string value = null;
                        int type = -1;
                        if (this.lbLayout.Items[cnt] is SendKeyDescriptor)
                        {
                            value = (this.lbLayout.Items[cnt] as SendKeyDescriptor).Key;
                            type = 1;
                        }
                        else if (this.lbLayout.Items[cnt] is SendKeyButton)
                        {
                            value = (this.lbLayout.Items[cnt] as SendKeyButton).Key;
                            type = 2;

                        }
                        else if (this.lbLayout.Items[cnt] is SendKeyKeyElement)
                        {
                            value = (this.lbLayout.Items[cnt] as SendKeyKeyElement).Value;
                            type = (this.lbLayout.Items[cnt] as SendKeyKeyElement).Type;
                        }
                        // An entry whose type could not be determined is skipped and uses no
                        // number.
                        if (type != -1 && value != null)
                        {
                            (config.Sections["sendKeySettings"] as SendKeySection).Layouts[active].Keys[Convert.ToString(count)] = new SendKeyKeyElement(Convert.ToString(count), type, value);
                            count++;
                        }
                    }

                    //default protocol layout (data in the grid)

                    sl = new List<String>();
                    // Same add-and-remove step for the protocol layouts, keyed by the keys listed
                    // in cbProtocolLayout.
                    for (int cnt = 0; cnt < cbProtocolLayout.Items.Count; cnt++)
                    {
                        if (!(config.Sections["protocolSettings"] as ProtocolSection).Layouts.ContainsKey((cbProtocolLayout.Items[cnt] as ProtocolLayout).Key))
                        {
                            (config.Sections["protocolSettings"] as ProtocolSection).Layouts.Add(cbProtocolLayout.Items[cnt] as ProtocolLayout);
                        }
                        sl.Add((cbProtocolLayout.Items[cnt] as ProtocolLayout).Key);
                    }
                    for (int cnt = (config.Sections["protocolSettings"] as ProtocolSection).Layouts.Count - 1; cnt >= 0; cnt--)
                    {
                        if (!sl.Contains((config.Sections["protocolSettings"] as ProtocolSection).Layouts[cnt].Key))
                        {
                            (config.Sections["protocolSettings"] as ProtocolSection).Layouts.RemoveAt(cnt);
                        }
                    }
                    active = (this.cbProtocolLayout.SelectedItem as ProtocolLayout).Key;
                    (config.Sections["protocolSettings"] as ProtocolSection).Active = active;
                    (config.Sections["protocolSettings"] as ProtocolSection).Layouts[active].Columns.Clear();
                    // Columns are renumbered from "10" in list order, replacing the empty keys
                    // that btAddProtocolColumn gives new columns.
                    count = 10;
                    for (int cnt = 0; cnt < this.lbProtocolColumns.Items.Count; cnt++)
                    {
                        string value = (this.lbProtocolColumns.Items[cnt] as ProtocolColumnElement).Value;
                        string key = Convert.ToString(count);
                        if (value != null)
                        {
                            (config.Sections["protocolSettings"] as ProtocolSection).Layouts[active].Columns[key] = new ProtocolColumnElement(key, value);
                            count++;
                        }
                    }

                    // Only the first element "100" counts as success. Otherwise the first two
                    // elements are shown in the error message.
                    string[] retVal = Settings.Save(config);

                    // When confirm is false, success shows nothing, but an exception still shows
                    // the error box from the catch.
                    if (confirm)
                    {
                        if (!retVal[0].Equals("100"))
                        {

                            MessageBox.Show(String.Format(resources.ERROR_SAVE_SETTINGS, retVal[0] + " " + retVal[1]), resources.SAVE_SETTINGS, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            MessageBox.Show(resources.INFO_SAVE_SETTINGS, resources.SAVE_SETTINGS, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show(String.Format(resources.ERROR_SAVE_SETTINGS, e.Message), resources.SAVE_SETTINGS, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    if (sytetoBTASettings.Logger.IsErrorEnabled)
                    {
                        Logger.L.Error("Could not save settings!", e);
                    }
                }
            }
            // Re-reads the sections, resources and XML file into the controls, so the lists show
            // what was actually stored.
            if (reload)
            {
                InitializeUserSettings();
            }
        }

        /// <summary>
        /// Apply saves with a confirmation message and reloads afterwards.
        /// </summary>
        private void btApplySettings_Click(object sender, EventArgs e)
        {
            this.SaveSettings(true, true);
        }

        /// <summary>
        /// Asks for a name and adds a new send key layout with the smallest free key from
        /// sendkeyLayout1 to sendkeyLayout100. With 1 and 3 taken, the key is sendkeyLayout2. When
        /// all 100 keys are taken, nothing is added.
        /// </summary>
        private void btAddConfig_Click(object sender, EventArgs e)
        {
            string value = resources.SETTINGS_KEYBOARD_LAYOUT;
            if (sytetoBTA.InputBox.Execute(resources.SETTINGS_NEW_CONFIG, resources.NAME, ref value) == DialogResult.OK)
            {
                string key = null;
                for (int cnt = 1; cnt <= 100; cnt++)
                {
                    bool conflict = false;
                    for (int itemcnt = 0; itemcnt < this.cbSendKeyLayout.Items.Count; itemcnt++)
                    {
                        if ((this.cbSendKeyLayout.Items[itemcnt] as SendKeyLayout).Key.Equals("sendkeyLayout" + cnt))
                        {
                            conflict = true;
                            break;
                        }
                    }
                    if (!conflict)
                    {
                        key = "sendkeyLayout" + cnt;
                        break;
                    }
                }
                if (key != null)
                {
                    SendKeyLayout layout = new SendKeyLayout(key, value);
                    this.cbSendKeyLayout.SelectedIndex = this.cbSendKeyLayout.Items.Add(layout);
                }
            }
        }

        /// <summary>
        /// Removes the layout from the combo box only. SaveSettings then drops it from the config.
        /// The first remaining layout is selected.
        /// </summary>
        private void btRemoveSendKeyLayout_Click(object sender, EventArgs e)
        {
            if (this.cbSendKeyLayout.SelectedIndex < 0)
                return;
            this.cbSendKeyLayout.Items.RemoveAt(this.cbSendKeyLayout.SelectedIndex);
            if (this.cbSendKeyLayout.Items.Count > 0)
            {
                this.cbSendKeyLayout.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Removes the tray icon and stops the devices once the form has really closed.
        /// </summary>
        private void LaserDevicesForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            ClearApplicationSettings();
            Abort();
        }
        /// <summary>
        /// When the form is hidden, stores the save flag and shows it modally on the calling
        /// thread. When it is visible, the call closes or hides it according to DoClose.
        /// </summary>
        [ComVisible(true)]
        public void LaserExecute(bool saveSettingsOnClosing)
        {

            if (!this.Visible)
            {
                this._saveSettingsOnClosing = saveSettingsOnClosing;
                ShowDialog();
            }
            else
            {
                if (DoClose)
                {
                    Close();
                }
                else
                {
                    Hide();
                }
            }
        }

        /// <summary>
        /// Appends the selected command's key to the command text, putting the configured delimiter
        /// in front unless the text is empty or already ends with it. With ";", "A" becomes "A;B",
        /// "A;" becomes "A;B" and "" becomes "B". An empty delimiter makes sep[0] throw, which is
        /// logged.
        /// </summary>
        private void btCommandAdd_Click(object sender, EventArgs e)
        {
            ListBox lb = this.lbCommands;
            if (lb.SelectedIndex < 0)
                return;

            try
            {
                Command c = lb.SelectedItem as Command;
                String sep = baseSection.Send["delimiter"].Value;
                String cmd = this.tbCommand.Text;
                String[] scmd = cmd.Split(sep.ToCharArray());
                if (scmd.Length >= 1 && cmd.Length > 0
                    && cmd[cmd.Length - 1] != sep[0])
                {
                    this.tbCommand.Text += sep;
                }

                this.tbCommand.Text += c.Key;
            }
            catch (Exception ex)
            {
                if (sytetoBTASettings.Logger.IsErrorEnabled)
                {
                    Logger.L.Error(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                }
            }
        }

        /// <summary>
        /// Adds a port name typed by the user unless an entry with exactly the same name is already
        /// there. The comparison is case-sensitive.
        /// </summary>
        private void btComAdd_Click(object sender, EventArgs e)
        {
            string value = resources.SETTINGS_PREFERRED_COM;
            if (sytetoBTA.InputBox.Execute(resources.SETTINGS_NEW_COM, resources.NAME, ref value) == DialogResult.OK)
            {
                bool conflict = false;
                foreach (PortName portName in this.lbPortNamesPreferred.Items)
                {
                    if (portName.Name.Equals(value))
                    {
                        conflict = true;
                        break;
                    }
                }
                if (!conflict)
                    this.lbPortNamesPreferred.Items.Add(new PortName(value));

            }
        }

        /// <summary>
        /// Removes the selected preferred port from the list. The settings change when they are
        /// saved.
        /// </summary>
        private void btComDel_Click(object sender, EventArgs e)
        {
          
            ListBox lb = this.lbPortNamesPreferred;
            if (lb.SelectedIndex < 0)
                return;
            lb.Items.RemoveAt(lb.SelectedIndex);
        }

        /// <summary>
        /// Copies the selected system port to the preferred list unless it is already listed.
        /// </summary>
        private void btComAppend_Click(object sender, EventArgs e)
        {
            ListBox lb = this.lbPortNamesSystem;
            if (lb.SelectedIndex < 0)
                return;
            // LoadSystemSettings fills this list with plain strings.
            string value = (string)lb.Items[lb.SelectedIndex];
            bool conflict = false;
            foreach (PortName portName in this.lbPortNamesPreferred.Items)
            {
                if (portName.Name.Equals(value))
                {
                    conflict = true;
                    break;
                }
            }
            if (!conflict)
                this.lbPortNamesPreferred.Items.Add(new PortName(value));

        }

        private void btComSystemRefresh_Click(object sender, EventArgs e)
        {
            LoadSystemSettings();
        }
        /// <summary>
        /// The device's Enabled flag follows the row's check box. Rows without a port cell, or
        /// whose port devItf does not know, are ignored.
        /// </summary>
        private void lvDevices_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (this.devItf == null)
                return;

            ListViewItem lvitem = e.Item;
            if (lvitem.SubItems.ContainsKey("device_port"))
            {
                DeviceItem device = this.devItf.Device(lvitem.SubItems["device_port"].Text);

                if (device != null)
                    device.Enabled = lvitem.Checked;
            }
        }
        /// <summary>
        /// Runs the double-click action through Invoke on the form's thread, with arguments that
        /// carry this form.
        /// </summary>
        private void TrayIconDoubleClick(object sender, System.EventArgs e)
        {
            this.Invoke(new TrayiconMenuItemEventHandler(ViewDoubleClick), new object[] { sender, new TrayiconMenuItemEventArgs(this) });
        }
        /// <summary>
        /// Toggles the window. Showing it also brings it to the front and activates it.
        /// </summary>
        private static void ViewClick(Object sender,
            TrayiconMenuItemEventArgs e)
        {

            if (!e.Form.Visible)
            {
                e.Form.Show();
                e.Form.BringToFront();
                e.Form.Activate();
            }
            else
            {
                e.Form.Hide();
            }
        }
        /// <summary>
        /// Always ends with the form shown, in front and active. Unlike ViewClick, it never hides
        /// it.
        /// </summary>
        private static void ViewDoubleClick(Object sender,
        TrayiconMenuItemEventArgs e)
        {

            if (!e.Form.Visible)
            {
                e.Form.Show();
            }
            e.Form.BringToFront();
            e.Form.Activate();

        }
        /// <summary>
        /// Setting DoClose first lets LaserDevicesForm_FormClosing let the close through when
        /// Application.Exit closes the open forms, so the settings are saved when
        /// SaveSettingsOnClosing is set.
        /// </summary>
        private static void ExitClick(Object sender,
            TrayiconMenuItemEventArgs e)
        {
            LaserDevicesForm form = (LaserDevicesForm)e.Form;
            form.DoClose = true;
            Application.Exit();
        }

        /// <summary>
        /// Keeps the tray menu text in line with the window: hide while it is visible, show while
        /// it is hidden.
        /// </summary>
        private void LaserDevicesForm_VisibleChanged(object sender, EventArgs e)
        {
            if (trayicon != null)
            {
                Form f = (Form)sender;
                if (f.Visible)
                {
                    trayicon.ContextMenu.MenuItems["mi_ti_view"].Text = this.resources.MI_HIDE;
                }
                else
                {
                    trayicon.ContextMenu.MenuItems["mi_ti_view"].Text = this.resources.MI_SHOW;

                }

            }
        }

        /// <summary>
        /// Same temporary switch of Active as cbKeyboardLayout_SelectedIndexChanged, here to list
        /// the selected protocol layout's columns.
        /// </summary>
        private void cbProtocolLayout_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                ComboBox cb = (ComboBox)sender;
                string active = protocolSection.Active;
                protocolSection.Active = (cb.SelectedItem as ProtocolLayout).Key;
                this.lbProtocolColumns.Items.Clear();

                for (int cnt = 0; cnt < protocolSection.Layout.Columns.Count; cnt++)
                {
                    this.lbProtocolColumns.Items.Add(protocolSection.Layout.Columns[cnt]);
                }
                protocolSection.Active = active;
            }
            catch (Exception ex)
            {
                if (sytetoBTASettings.Logger.IsErrorEnabled)
                {
                    Logger.L.Error(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                }
            }
        }

        /// <summary>
        /// Adds a protocol layout with the smallest free key from protocolLayout1 to
        /// protocolLayout100, with the same rule as btAddConfig_Click.
        /// </summary>
        private void btAddProtocolLayout_Click(object sender, EventArgs e)
        {
            string value = resources.SETTINGS_PROTOCOL_LAYOUT;
            if (sytetoBTA.InputBox.Execute(resources.SETTINGS_PROTOCOL_NEW, resources.NAME, ref value) == DialogResult.OK)
            {
                string key = null;
                for (int cnt = 1; cnt <= 100; cnt++)
                {
                    bool conflict = false;
                    for (int itemcnt = 0; itemcnt < this.cbProtocolLayout.Items.Count; itemcnt++)
                    {
                        if ((this.cbProtocolLayout.Items[itemcnt] as ProtocolLayout).Key.Equals("protocolLayout" + cnt))
                        {
                            conflict = true;
                            break;
                        }
                    }
                    if (!conflict)
                    {
                        key = "protocolLayout" + cnt;
                        break;
                    }
                }
                if (key != null)
                {
                    ProtocolLayout layout = new ProtocolLayout(key, value);
                    this.cbProtocolLayout.SelectedIndex = this.cbProtocolLayout.Items.Add(layout);
                }
            }
        }

        /// <summary>
        /// Removes the layout from the combo box only and selects the first remaining one.
        /// </summary>
        private void btRemoveProtocolLayout_Click(object sender, EventArgs e)
        {
            if (this.cbProtocolLayout.SelectedIndex < 0)
                return;
            this.cbProtocolLayout.Items.RemoveAt(this.cbProtocolLayout.SelectedIndex);
            if (this.cbProtocolLayout.Items.Count > 0)
            {
                this.cbProtocolLayout.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Adds the selected descriptor as a column unless a column with its key already exists,
        /// then moves it below the selected column as btAddLayoutKey_Click does.
        /// </summary>
        private void btAddProtocolColumn_Click(object sender, EventArgs e)
        {
            if (this.lbProtocolColumnDescriptors.SelectedIndex >= 0)
            {
                ProtocolDescriptor d = this.lbProtocolColumnDescriptors.Items[this.lbProtocolColumnDescriptors.SelectedIndex]
                    as ProtocolDescriptor;
                bool conflict = false;
                for (int cnt = 0; cnt < this.lbProtocolColumns.Items.Count; cnt++)
                {
                    if ((lbProtocolColumns.Items[cnt] as ProtocolColumnElement).Value.Equals(d.Key))
                    {
                        conflict = true;
                        break;
                    }
                }
                if (conflict)
                {
                    return;
                }
                // The empty key is replaced by a number when SaveSettings renumbers the columns.
                this.lbProtocolColumns.Items.Add(new ProtocolColumnElement("",d.Key ));

                if (this.lbProtocolColumns.SelectedIndex >= 0 && this.lbProtocolColumns.Items.Count - 1 != this.lbProtocolColumns.SelectedIndex)
                {
                    object buffer = this.lbProtocolColumns.Items[this.lbProtocolColumns.Items.Count - 1];
                    for (int cnt = this.lbProtocolColumns.Items.Count - 1; cnt > this.lbProtocolColumns.SelectedIndex + 1; cnt--)
                    {
                        this.lbProtocolColumns.Items[cnt] = this.lbProtocolColumns.Items[cnt - 1];
                    }
                    this.lbProtocolColumns.Items[this.lbProtocolColumns.SelectedIndex + 1] = buffer;
                }
            }
        }
        /// <summary>
        /// Removes the selected column from the list. The layout changes on save.
        /// </summary>
        private void btRemoveProtocolColumn_Click(object sender, EventArgs e)
        {
            ListBox lb = this.lbProtocolColumns;
            if (lb.SelectedIndex >= 0)
                lb.Items.RemoveAt(lb.SelectedIndex);
        }

        /// <summary>
        /// Moves the selected column up one place.
        /// </summary>
        private void btUpProtocolColumns_Click(object sender, EventArgs e)
        {
            ListBox lb = this.lbProtocolColumns;
            if (lb.SelectedIndex > 0)
            {
                object buffer = lb.Items[lb.SelectedIndex - 1];
                lb.Items[lb.SelectedIndex - 1] = lb.Items[lb.SelectedIndex];
                lb.Items[lb.SelectedIndex] = buffer;
                lb.SelectedIndex -= 1;
            }
        }

        /// <summary>
        /// Moves the selected column down one place.
        /// </summary>
        private void btDownProtocolColumns_Click(object sender, EventArgs e)
        {
            ListBox lb = this.lbProtocolColumns;
            if (lb.SelectedIndex >= 0 && lb.SelectedIndex + 1 < lb.Items.Count)
            {
                object buffer = lb.Items[lb.SelectedIndex + 1];
                lb.Items[lb.SelectedIndex + 1] = lb.Items[lb.SelectedIndex];
                lb.Items[lb.SelectedIndex] = buffer;
                lb.SelectedIndex += 1;
            }
        }

        /// <summary>
        /// Double-clicking a command works like the add button.
        /// </summary>
        private void lbCommands_DoubleClick(object sender, System.EventArgs e)
        {
            btCommandAdd_Click(sender, e);
        }

        /// <summary>
        /// Tab 0 saves the data grid and any other tab saves the message list.
        /// </summary>
        private void btProtocolSave_Click(object sender, EventArgs e)
        {
            if (this.tcProtocol.SelectedIndex == 0)
            {
                this.SaveProtocolView(this.lvProtocolData, this.resources.PROTOCOL_DATA_FILENAME, this.resources.PROTOCOL_DATA_TITLE);
            }
            else
            {
                this.SaveProtocolView(this.lvProtocolMessage, this.resources.PROTOCOL_MESSAGE_FILENAME, this.resources.PROTOCOL_MESSAGE_TITLE);
            }
        }
        [ComVisible(true)]
        public void LaserReconnect()
        {
            // Only a closed device is opened again. This needs devItf, which exists only after a
            // search.
            if (!string.IsNullOrEmpty(this.lastDisconnectedPort))
            {
                DeviceItem device = this.devItf.Device(this.lastDisconnectedPort);
                // Toggle is called only for a closed device, so calling this again does not close
                // it.
                if (device != null && !device.IsOpen)
                {
                    device.Toggle();
                }
            }
        }
        /// <summary>
        /// Closes the device of lastConnectedPort without checking its state. The port stays
        /// recorded afterwards.
        /// </summary>
        [ComVisible(true)]
        public void LaserDisconnect()
        {
            if (!string.IsNullOrEmpty(this.lastConnectedPort))
            {
                DeviceItem device = this.devItf.Device(this.lastConnectedPort);

                if (device != null)
                {
                    device.Close();
                }
            }
        }
        [ComVisible(true)]
        public void getLaserInfo(string portName, out string deviceName, out string deviceType, out bool connected)
        {
            // An unknown port reports an empty name and type with connected false, as does any
            // port before the first search, when there is no devItf yet.
            deviceType = "";
            deviceName = "";
            connected = false;
            if (this.devItf == null)
                return;

            DeviceItem device = this.devItf.Device(portName);
            if (device != null)
            {
                deviceType = device.DeviceType;
                deviceName = device.DeviceName;
                connected = device.IsOpen;
            }
        }
        [ComVisible(true)]
        public string[] getLaserPortNames()
        {
            // Before the first search there is no devItf and no port.
            if (this.devItf == null)
                return new string[0];
            // The port names come from devItf as they are.
            return this.devItf.PortNames;
        }
        /// <summary>
        /// Set by Discover and cleared by OnEndDiscover2. TAutoConnect_Tick waits while it is true.
        /// </summary>
        bool SearchingLaser = false;
        /// <summary>
        /// On the first tick after a search the timer stops itself. Only when exactly one device
        /// was found is that row selected and connected. With zero or several devices nothing
        /// happens.
        /// </summary>
        private void TAutoConnect_Tick(object sender, EventArgs e)
        {
            if (SearchingLaser)
            {
                return;
            }
            this.TAutoConnect.Enabled = false;
            if (this.lvDevices.Items.Count == 1)
            {
                this.lvDevices.Items[0].Selected = true;
                // btConn_Click acts only when the selection has enabled btConn.
                btConn_Click(this.btConn, new EventArgs());

            }
        }

        /// <summary>
        /// Goes through LaserDevicesForm_FormClosing, so with DoClose false the form is only
        /// hidden.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Lock objects, one per method. They are static, so all instances share them.
        /// </summary>
        static string loadSystemSettings_lock = "LoadSystemSettings";
        static string loadSettingsSections_lock = "LoadSettingsSections";
        static string loadSettings_lock = "LoadSettings";
        static string saveSettings_lock = "SaveSettings";
        static string deviceAdd_lock = "DeviceAdd";
        static string deviceRemove_lock = "DeviceRemove";
        static string printStatus_lock = "PrintStatus";
        static string addProtocolMessageItem_lock = "AddProtocolMessageItem";
        static string addProtocolDataItem_lock = "AddProtocolDataItem";

        /// <summary>
        /// Holds the designer components created with it, such as the image lists and the timer,
        /// and Dispose releases them.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer setup. Besides the layout, it wires the event handlers used above (owner-draw,
        /// check boxes, buttons, form events). The SD filter order fixes the FilterIndex values in
        /// SaveProtocolView, and the lvDevices columns match the cell names used in Property.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LaserDevicesForm));
            this.tcMain = new System.Windows.Forms.TabControl();
            this.tpDevices = new System.Windows.Forms.TabPage();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lvDevices = new System.Windows.Forms.ListView();
            this.device_name = new System.Windows.Forms.ColumnHeader();
            this.device_port = new System.Windows.Forms.ColumnHeader();
            this.device_number = new System.Windows.Forms.ColumnHeader();
            this.device_type = new System.Windows.Forms.ColumnHeader();
            this.device_update_time = new System.Windows.Forms.ColumnHeader();
            this.ilDevicesLarge = new System.Windows.Forms.ImageList(this.components);
            this.ilDevicesSmall = new System.Windows.Forms.ImageList(this.components);
            this.panel5 = new System.Windows.Forms.Panel();
            this.btOK = new System.Windows.Forms.Button();
            this.cbDevicesType = new System.Windows.Forms.ComboBox();
            this.btConn = new System.Windows.Forms.Button();
            this.btSearch = new System.Windows.Forms.Button();
            this.tpSettings = new System.Windows.Forms.TabPage();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.label5 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.btComSystemRefresh = new System.Windows.Forms.Button();
            this.btComDel = new System.Windows.Forms.Button();
            this.btComAdd = new System.Windows.Forms.Button();
            this.btComAppend = new System.Windows.Forms.Button();
            this.lbPortNamesSystem = new System.Windows.Forms.ListBox();
            this.lbPortNamesPreferred = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbAutoconnect = new System.Windows.Forms.CheckBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.label6 = new System.Windows.Forms.Label();
            this.btUpLayoutKey = new System.Windows.Forms.Button();
            this.btDownLayoutKey = new System.Windows.Forms.Button();
            this.btDelLayoutKey = new System.Windows.Forms.Button();
            this.btAddLayoutKey = new System.Windows.Forms.Button();
            this.lbLayoutElement = new System.Windows.Forms.ListBox();
            this.lbLayout = new System.Windows.Forms.ListBox();
            this.label4 = new System.Windows.Forms.Label();
            this.btRemoveSendKeyLayout = new System.Windows.Forms.Button();
            this.btAddSendKeyLayout = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.cbSendKeyLayout = new System.Windows.Forms.ComboBox();
            this.cbTransfer = new System.Windows.Forms.CheckBox();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.label7 = new System.Windows.Forms.Label();
            this.btUpProtocolColumns = new System.Windows.Forms.Button();
            this.btDownProtocolColumns = new System.Windows.Forms.Button();
            this.btRemoveProtocolColumn = new System.Windows.Forms.Button();
            this.btAddProtocolColumn = new System.Windows.Forms.Button();
            this.lbProtocolColumnDescriptors = new System.Windows.Forms.ListBox();
            this.lbProtocolColumns = new System.Windows.Forms.ListBox();
            this.label8 = new System.Windows.Forms.Label();
            this.btRemoveProtocolLayout = new System.Windows.Forms.Button();
            this.btAddProtocolLayout = new System.Windows.Forms.Button();
            this.label10 = new System.Windows.Forms.Label();
            this.cbProtocolLayout = new System.Windows.Forms.ComboBox();
            this.cbProtocolData = new System.Windows.Forms.CheckBox();
            this.panel6 = new System.Windows.Forms.Panel();
            this.btApplySettings = new System.Windows.Forms.Button();
            this.tpProtocol = new System.Windows.Forms.TabPage();
            this.panel8 = new System.Windows.Forms.Panel();
            this.tcProtocol = new System.Windows.Forms.TabControl();
            this.tpProtocolData = new System.Windows.Forms.TabPage();
            this.lvProtocolData = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.tpConsole = new System.Windows.Forms.TabPage();
            this.lvProtocolMessage = new System.Windows.Forms.ListView();
            this.time = new System.Windows.Forms.ColumnHeader();
            this.device = new System.Windows.Forms.ColumnHeader();
            this.message = new System.Windows.Forms.ColumnHeader();
            this.type = new System.Windows.Forms.ColumnHeader();
            this.ilProtocolMessagesSmall = new System.Windows.Forms.ImageList(this.components);
            this.panel7 = new System.Windows.Forms.Panel();
            this.btProtocolSave = new System.Windows.Forms.Button();
            this.btProtocolClear = new System.Windows.Forms.Button();
            this.tpFunction = new System.Windows.Forms.TabPage();
            this.panel3 = new System.Windows.Forms.Panel();
            this.tabControl2 = new System.Windows.Forms.TabControl();
            this.tabPage6 = new System.Windows.Forms.TabPage();
            this.label9 = new System.Windows.Forms.Label();
            this.btSend = new System.Windows.Forms.Button();
            this.nudS = new System.Windows.Forms.NumericUpDown();
            this.nudM = new System.Windows.Forms.NumericUpDown();
            this.nudH = new System.Windows.Forms.NumericUpDown();
            this.cbSendInterval = new System.Windows.Forms.CheckBox();
            this.label11 = new System.Windows.Forms.Label();
            this.tbCommand = new System.Windows.Forms.TextBox();
            this.btCommandAdd = new System.Windows.Forms.Button();
            this.lbCommands = new System.Windows.Forms.ListBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.statusBar = new System.Windows.Forms.ToolStripProgressBar();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.SD = new System.Windows.Forms.SaveFileDialog();
            this.TAutoConnect = new System.Windows.Forms.Timer(this.components);
            this.tcMain.SuspendLayout();
            this.tpDevices.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel5.SuspendLayout();
            this.tpSettings.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.panel6.SuspendLayout();
            this.tpProtocol.SuspendLayout();
            this.panel8.SuspendLayout();
            this.tcProtocol.SuspendLayout();
            this.tpProtocolData.SuspendLayout();
            this.tpConsole.SuspendLayout();
            this.panel7.SuspendLayout();
            this.tpFunction.SuspendLayout();
            this.panel3.SuspendLayout();
            this.tabControl2.SuspendLayout();
            this.tabPage6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudS)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudM)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudH)).BeginInit();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // tcMain
            // 
            this.tcMain.Controls.Add(this.tpDevices);
            this.tcMain.Controls.Add(this.tpSettings);
            this.tcMain.Controls.Add(this.tpProtocol);
            this.tcMain.Controls.Add(this.tpFunction);
            this.tcMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcMain.Location = new System.Drawing.Point(2, 2);
            this.tcMain.Name = "tcMain";
            this.tcMain.SelectedIndex = 0;
            this.tcMain.Size = new System.Drawing.Size(536, 316);
            this.tcMain.TabIndex = 0;
            // 
            // tpDevices
            // 
            this.tpDevices.Controls.Add(this.panel1);
            this.tpDevices.Controls.Add(this.panel5);
            this.tpDevices.Location = new System.Drawing.Point(4, 22);
            this.tpDevices.Name = "tpDevices";
            this.tpDevices.Padding = new System.Windows.Forms.Padding(8);
            this.tpDevices.Size = new System.Drawing.Size(528, 290);
            this.tpDevices.TabIndex = 0;
            this.tpDevices.Text = velriBex.Properties.Resources.DEVICES;
            this.tpDevices.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lvDevices);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(8, 8);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(512, 230);
            this.panel1.TabIndex = 27;
            // 
            // lvDevices
            // 
            this.lvDevices.CheckBoxes = true;
            this.lvDevices.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.device_name,
            this.device_port,
            this.device_number,
            this.device_type,
            this.device_update_time});
            this.lvDevices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvDevices.LargeImageList = this.ilDevicesLarge;
            this.lvDevices.Location = new System.Drawing.Point(0, 0);
            this.lvDevices.MultiSelect = false;
            this.lvDevices.Name = "lvDevices";
            this.lvDevices.ShowItemToolTips = true;
            this.lvDevices.Size = new System.Drawing.Size(512, 230);
            this.lvDevices.SmallImageList = this.ilDevicesSmall;
            this.lvDevices.TabIndex = 26;
            this.lvDevices.UseCompatibleStateImageBehavior = false;
            this.lvDevices.View = System.Windows.Forms.View.Details;
            this.lvDevices.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lvDevices_ItemChecked);
            this.lvDevices.SelectedIndexChanged += new System.EventHandler(this.lvDevices_SelectedIndexChanged);
            // 
            // device_name
            // 
            this.device_name.Text = "Name";
            this.device_name.Width = 100;
            // 
            // device_port
            // 
            this.device_port.Text = "Port";
            this.device_port.Width = 50;
            // 
            // device_number
            // 
            this.device_number.Text = "Nummer";
            // 
            // device_type
            // 
            this.device_type.Text = "Typ";
            this.device_type.Width = 50;
            // 
            // device_update_time
            // 
            this.device_update_time.Text = "Kontrolle";
            this.device_update_time.Width = 120;
            // 
            // ilDevicesLarge
            // 
            this.ilDevicesLarge.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilDevicesLarge.ImageStream")));
            this.ilDevicesLarge.TransparentColor = System.Drawing.Color.Transparent;
            this.ilDevicesLarge.Images.SetKeyName(0, "device_64x64_connected.png");
            this.ilDevicesLarge.Images.SetKeyName(1, "device_64x64_disconnected.png");
            // 
            // ilDevicesSmall
            // 
            this.ilDevicesSmall.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilDevicesSmall.ImageStream")));
            this.ilDevicesSmall.TransparentColor = System.Drawing.Color.Transparent;
            this.ilDevicesSmall.Images.SetKeyName(0, "device_16x16_connected.png");
            this.ilDevicesSmall.Images.SetKeyName(1, "device_16x16_disconnected.png");
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.btOK);
            this.panel5.Controls.Add(this.cbDevicesType);
            this.panel5.Controls.Add(this.btConn);
            this.panel5.Controls.Add(this.btSearch);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel5.Location = new System.Drawing.Point(8, 238);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(512, 44);
            this.panel5.TabIndex = 26;
            // 
            // btOK
            // 
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.Location = new System.Drawing.Point(411, 6);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(96, 23);
            this.btOK.TabIndex = 29;
            this.btOK.Text = "OK";
            this.btOK.UseVisualStyleBackColor = false;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // cbDevicesType
            // 
            this.cbDevicesType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDevicesType.FormattingEnabled = true;
            this.cbDevicesType.Items.AddRange(new object[] {
            "Details",
            "Symbole"});
            this.cbDevicesType.Location = new System.Drawing.Point(3, 3);
            this.cbDevicesType.Name = "cbDevicesType";
            this.cbDevicesType.Size = new System.Drawing.Size(96, 21);
            this.cbDevicesType.TabIndex = 28;
            this.cbDevicesType.Visible = false;
            this.cbDevicesType.SelectedIndexChanged += new System.EventHandler(this.cbLVType_SelectedIndexChanged);
            // 
            // btConn
            // 
            this.btConn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btConn.Enabled = false;
            this.btConn.Location = new System.Drawing.Point(207, 6);
            this.btConn.Name = "btConn";
            this.btConn.Size = new System.Drawing.Size(96, 23);
            this.btConn.TabIndex = 3;
            this.btConn.Text = "Verbinden";
            this.btConn.UseVisualStyleBackColor = true;
            this.btConn.Click += new System.EventHandler(this.btConn_Click);
            // 
            // btSearch
            // 
            this.btSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btSearch.Location = new System.Drawing.Point(309, 6);
            this.btSearch.Name = "btSearch";
            this.btSearch.Size = new System.Drawing.Size(96, 23);
            this.btSearch.TabIndex = 2;
            this.btSearch.Text = "Finden";
            this.btSearch.UseVisualStyleBackColor = false;
            this.btSearch.Click += new System.EventHandler(this.btSearch_Click);
            // 
            // tpSettings
            // 
            this.tpSettings.Controls.Add(this.tabControl1);
            this.tpSettings.Controls.Add(this.panel6);
            this.tpSettings.Location = new System.Drawing.Point(4, 22);
            this.tpSettings.Name = "tpSettings";
            this.tpSettings.Padding = new System.Windows.Forms.Padding(8);
            this.tpSettings.Size = new System.Drawing.Size(528, 290);
            this.tpSettings.TabIndex = 1;
            this.tpSettings.Text = "Einstellungen";
            this.tpSettings.UseVisualStyleBackColor = true;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage5);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(8, 8);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(512, 230);
            this.tabControl1.TabIndex = 7;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.label5);
            this.tabPage1.Controls.Add(this.label3);
            this.tabPage1.Controls.Add(this.btComSystemRefresh);
            this.tabPage1.Controls.Add(this.btComDel);
            this.tabPage1.Controls.Add(this.btComAdd);
            this.tabPage1.Controls.Add(this.btComAppend);
            this.tabPage1.Controls.Add(this.lbPortNamesSystem);
            this.tabPage1.Controls.Add(this.lbPortNamesPreferred);
            this.tabPage1.Controls.Add(this.label1);
            this.tabPage1.Controls.Add(this.cbAutoconnect);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3, 12, 3, 3);
            this.tabPage1.Size = new System.Drawing.Size(504, 204);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Verbindung";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(8, 44);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(31, 13);
            this.label5.TabIndex = 29;
            this.label5.Text = "Ports";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(241, 44);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(41, 13);
            this.label3.TabIndex = 28;
            this.label3.Text = "System";
            // 
            // btComSystemRefresh
            // 
            this.btComSystemRefresh.Image = Images.reload;
            this.btComSystemRefresh.Location = new System.Drawing.Point(379, 60);
            this.btComSystemRefresh.Margin = new System.Windows.Forms.Padding(2);
            this.btComSystemRefresh.Name = "btComSystemRefresh";
            this.btComSystemRefresh.Size = new System.Drawing.Size(24, 24);
            this.btComSystemRefresh.TabIndex = 27;
            this.btComSystemRefresh.UseVisualStyleBackColor = true;
            this.btComSystemRefresh.Click += new System.EventHandler(this.btComSystemRefresh_Click);
            // 
            // btComDel
            // 
            this.btComDel.Image = Images.remove;
            this.btComDel.Location = new System.Drawing.Point(215, 88);
            this.btComDel.Margin = new System.Windows.Forms.Padding(2);
            this.btComDel.Name = "btComDel";
            this.btComDel.Size = new System.Drawing.Size(24, 24);
            this.btComDel.TabIndex = 26;
            this.btComDel.UseVisualStyleBackColor = true;
            this.btComDel.Click += new System.EventHandler(this.btComDel_Click);
            // 
            // btComAdd
            // 
            this.btComAdd.Image = Images.add;
            this.btComAdd.Location = new System.Drawing.Point(215, 60);
            this.btComAdd.Margin = new System.Windows.Forms.Padding(2);
            this.btComAdd.Name = "btComAdd";
            this.btComAdd.Size = new System.Drawing.Size(24, 24);
            this.btComAdd.TabIndex = 25;
            this.btComAdd.UseVisualStyleBackColor = true;
            this.btComAdd.Click += new System.EventHandler(this.btComAdd_Click);
            // 
            // btComAppend
            // 
            this.btComAppend.Image = Images.left;
            this.btComAppend.Location = new System.Drawing.Point(215, 131);
            this.btComAppend.Margin = new System.Windows.Forms.Padding(2);
            this.btComAppend.Name = "btComAppend";
            this.btComAppend.Size = new System.Drawing.Size(24, 24);
            this.btComAppend.TabIndex = 24;
            this.btComAppend.UseVisualStyleBackColor = true;
            this.btComAppend.Click += new System.EventHandler(this.btComAppend_Click);
            // 
            // lbPortNamesSystem
            // 
            this.lbPortNamesSystem.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.lbPortNamesSystem.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lbPortNamesSystem.FormattingEnabled = true;
            this.lbPortNamesSystem.Location = new System.Drawing.Point(244, 60);
            this.lbPortNamesSystem.Name = "lbPortNamesSystem";
            this.lbPortNamesSystem.Size = new System.Drawing.Size(130, 134);
            this.lbPortNamesSystem.TabIndex = 23;
            this.lbPortNamesSystem.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbDrawItem);
            // 
            // lbPortNamesPreferred
            // 
            this.lbPortNamesPreferred.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.lbPortNamesPreferred.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lbPortNamesPreferred.FormattingEnabled = true;
            this.lbPortNamesPreferred.Location = new System.Drawing.Point(80, 60);
            this.lbPortNamesPreferred.Name = "lbPortNamesPreferred";
            this.lbPortNamesPreferred.Size = new System.Drawing.Size(130, 134);
            this.lbPortNamesPreferred.TabIndex = 22;
            this.lbPortNamesPreferred.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbDrawItem);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(80, 44);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(51, 13);
            this.label1.TabIndex = 21;
            this.label1.Text = "Favoriten";
            // 
            // cbAutoconnect
            // 
            this.cbAutoconnect.AutoSize = true;
            this.cbAutoconnect.Location = new System.Drawing.Point(9, 15);
            this.cbAutoconnect.Name = "cbAutoconnect";
            this.cbAutoconnect.Size = new System.Drawing.Size(165, 17);
            this.cbAutoconnect.TabIndex = 4;
            this.cbAutoconnect.Text = "automatisch wieder herstellen";
            this.cbAutoconnect.UseVisualStyleBackColor = true;
            this.cbAutoconnect.CheckedChanged += new System.EventHandler(this.cbAutoconnect_CheckedChanged);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.label6);
            this.tabPage2.Controls.Add(this.btUpLayoutKey);
            this.tabPage2.Controls.Add(this.btDownLayoutKey);
            this.tabPage2.Controls.Add(this.btDelLayoutKey);
            this.tabPage2.Controls.Add(this.btAddLayoutKey);
            this.tabPage2.Controls.Add(this.lbLayoutElement);
            this.tabPage2.Controls.Add(this.lbLayout);
            this.tabPage2.Controls.Add(this.label4);
            this.tabPage2.Controls.Add(this.btRemoveSendKeyLayout);
            this.tabPage2.Controls.Add(this.btAddSendKeyLayout);
            this.tabPage2.Controls.Add(this.label2);
            this.tabPage2.Controls.Add(this.cbSendKeyLayout);
            this.tabPage2.Controls.Add(this.cbTransfer);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3, 12, 3, 3);
            this.tabPage2.Size = new System.Drawing.Size(504, 204);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Messwert";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(80, 68);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(65, 13);
            this.label6.TabIndex = 27;
            this.label6.Text = "Datenformat";
            // 
            // btUpLayoutKey
            // 
            this.btUpLayoutKey.Image = Images.up;
            this.btUpLayoutKey.Location = new System.Drawing.Point(264, 140);
            this.btUpLayoutKey.Margin = new System.Windows.Forms.Padding(2);
            this.btUpLayoutKey.Name = "btUpLayoutKey";
            this.btUpLayoutKey.Size = new System.Drawing.Size(24, 24);
            this.btUpLayoutKey.TabIndex = 26;
            this.btUpLayoutKey.UseVisualStyleBackColor = true;
            this.btUpLayoutKey.Click += new System.EventHandler(this.btUpLayoutKey_Click);
            // 
            // btDownLayoutKey
            // 
            this.btDownLayoutKey.Image = Images.down;
            this.btDownLayoutKey.Location = new System.Drawing.Point(265, 168);
            this.btDownLayoutKey.Margin = new System.Windows.Forms.Padding(2);
            this.btDownLayoutKey.Name = "btDownLayoutKey";
            this.btDownLayoutKey.Size = new System.Drawing.Size(24, 24);
            this.btDownLayoutKey.TabIndex = 25;
            this.btDownLayoutKey.UseVisualStyleBackColor = true;
            this.btDownLayoutKey.Click += new System.EventHandler(this.btDownLayoutKey_Click);
            // 
            // btDelLayoutKey
            // 
            this.btDelLayoutKey.Image = Images.right;
            this.btDelLayoutKey.Location = new System.Drawing.Point(265, 112);
            this.btDelLayoutKey.Margin = new System.Windows.Forms.Padding(2);
            this.btDelLayoutKey.Name = "btDelLayoutKey";
            this.btDelLayoutKey.Size = new System.Drawing.Size(24, 24);
            this.btDelLayoutKey.TabIndex = 24;
            this.btDelLayoutKey.UseVisualStyleBackColor = true;
            this.btDelLayoutKey.Click += new System.EventHandler(this.btDelLayoutKey_Click);
            // 
            // btAddLayoutKey
            // 
            this.btAddLayoutKey.Image = Images.left;
            this.btAddLayoutKey.Location = new System.Drawing.Point(265, 84);
            this.btAddLayoutKey.Margin = new System.Windows.Forms.Padding(2);
            this.btAddLayoutKey.Name = "btAddLayoutKey";
            this.btAddLayoutKey.Size = new System.Drawing.Size(24, 24);
            this.btAddLayoutKey.TabIndex = 23;
            this.btAddLayoutKey.UseVisualStyleBackColor = true;
            this.btAddLayoutKey.Click += new System.EventHandler(this.btAddLayoutKey_Click);
            // 
            // lbLayoutElement
            // 
            this.lbLayoutElement.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.lbLayoutElement.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lbLayoutElement.FormattingEnabled = true;
            this.lbLayoutElement.Location = new System.Drawing.Point(293, 84);
            this.lbLayoutElement.Name = "lbLayoutElement";
            this.lbLayoutElement.Size = new System.Drawing.Size(180, 108);
            this.lbLayoutElement.TabIndex = 22;
            this.lbLayoutElement.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbDrawItem);
            // 
            // lbLayout
            // 
            this.lbLayout.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.lbLayout.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lbLayout.FormattingEnabled = true;
            this.lbLayout.Location = new System.Drawing.Point(80, 84);
            this.lbLayout.Name = "lbLayout";
            this.lbLayout.Size = new System.Drawing.Size(180, 108);
            this.lbLayout.TabIndex = 21;
            this.lbLayout.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbDrawItem);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 68);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(39, 13);
            this.label4.TabIndex = 20;
            this.label4.Text = "Layout";
            // 
            // btRemoveSendKeyLayout
            // 
            this.btRemoveSendKeyLayout.Image = Images.remove;
            this.btRemoveSendKeyLayout.Location = new System.Drawing.Point(293, 36);
            this.btRemoveSendKeyLayout.Margin = new System.Windows.Forms.Padding(2);
            this.btRemoveSendKeyLayout.Name = "btRemoveSendKeyLayout";
            this.btRemoveSendKeyLayout.Size = new System.Drawing.Size(24, 24);
            this.btRemoveSendKeyLayout.TabIndex = 19;
            this.btRemoveSendKeyLayout.UseVisualStyleBackColor = true;
            this.btRemoveSendKeyLayout.Click += new System.EventHandler(this.btRemoveSendKeyLayout_Click);
            // 
            // btAddSendKeyLayout
            // 
            this.btAddSendKeyLayout.Image = Images.add;
            this.btAddSendKeyLayout.Location = new System.Drawing.Point(265, 36);
            this.btAddSendKeyLayout.Margin = new System.Windows.Forms.Padding(2);
            this.btAddSendKeyLayout.Name = "btAddSendKeyLayout";
            this.btAddSendKeyLayout.Size = new System.Drawing.Size(24, 24);
            this.btAddSendKeyLayout.TabIndex = 18;
            this.btAddSendKeyLayout.UseVisualStyleBackColor = true;
            this.btAddSendKeyLayout.Click += new System.EventHandler(this.btAddConfig_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 42);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(69, 13);
            this.label2.TabIndex = 17;
            this.label2.Text = "Konfiguration";
            // 
            // cbSendKeyLayout
            // 
            this.cbSendKeyLayout.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbSendKeyLayout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSendKeyLayout.FormattingEnabled = true;
            this.cbSendKeyLayout.Location = new System.Drawing.Point(80, 38);
            this.cbSendKeyLayout.Name = "cbSendKeyLayout";
            this.cbSendKeyLayout.Size = new System.Drawing.Size(180, 21);
            this.cbSendKeyLayout.TabIndex = 16;
            this.cbSendKeyLayout.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cbDrawItem);
            this.cbSendKeyLayout.SelectedIndexChanged += new System.EventHandler(this.cbKeyboardLayout_SelectedIndexChanged);
            // 
            // cbTransfer
            // 
            this.cbTransfer.AutoSize = true;
            this.cbTransfer.Location = new System.Drawing.Point(9, 15);
            this.cbTransfer.Name = "cbTransfer";
            this.cbTransfer.Size = new System.Drawing.Size(135, 17);
            this.cbTransfer.TabIndex = 5;
            this.cbTransfer.Text = "an Eingabefeld senden";
            this.cbTransfer.UseVisualStyleBackColor = true;
            this.cbTransfer.CheckedChanged += new System.EventHandler(this.cbTransfer_CheckedChanged);
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.label7);
            this.tabPage5.Controls.Add(this.btUpProtocolColumns);
            this.tabPage5.Controls.Add(this.btDownProtocolColumns);
            this.tabPage5.Controls.Add(this.btRemoveProtocolColumn);
            this.tabPage5.Controls.Add(this.btAddProtocolColumn);
            this.tabPage5.Controls.Add(this.lbProtocolColumnDescriptors);
            this.tabPage5.Controls.Add(this.lbProtocolColumns);
            this.tabPage5.Controls.Add(this.label8);
            this.tabPage5.Controls.Add(this.btRemoveProtocolLayout);
            this.tabPage5.Controls.Add(this.btAddProtocolLayout);
            this.tabPage5.Controls.Add(this.label10);
            this.tabPage5.Controls.Add(this.cbProtocolLayout);
            this.tabPage5.Controls.Add(this.cbProtocolData);
            this.tabPage5.Location = new System.Drawing.Point(4, 22);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Padding = new System.Windows.Forms.Padding(3, 12, 3, 3);
            this.tabPage5.Size = new System.Drawing.Size(504, 204);
            this.tabPage5.TabIndex = 2;
            this.tabPage5.Text = "Protokoll";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(80, 68);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(43, 13);
            this.label7.TabIndex = 39;
            this.label7.Text = "Spalten";
            // 
            // btUpProtocolColumns
            // 
            this.btUpProtocolColumns.Image = Images.up;
            this.btUpProtocolColumns.Location = new System.Drawing.Point(264, 140);
            this.btUpProtocolColumns.Margin = new System.Windows.Forms.Padding(2);
            this.btUpProtocolColumns.Name = "btUpProtocolColumns";
            this.btUpProtocolColumns.Size = new System.Drawing.Size(24, 24);
            this.btUpProtocolColumns.TabIndex = 38;
            this.btUpProtocolColumns.UseVisualStyleBackColor = true;
            this.btUpProtocolColumns.Click += new System.EventHandler(this.btUpProtocolColumns_Click);
            // 
            // btDownProtocolColumns
            // 
            this.btDownProtocolColumns.Image = Images.down;
            this.btDownProtocolColumns.Location = new System.Drawing.Point(265, 168);
            this.btDownProtocolColumns.Margin = new System.Windows.Forms.Padding(2);
            this.btDownProtocolColumns.Name = "btDownProtocolColumns";
            this.btDownProtocolColumns.Size = new System.Drawing.Size(24, 24);
            this.btDownProtocolColumns.TabIndex = 37;
            this.btDownProtocolColumns.UseVisualStyleBackColor = true;
            this.btDownProtocolColumns.Click += new System.EventHandler(this.btDownProtocolColumns_Click);
            // 
            // btRemoveProtocolColumn
            // 
            this.btRemoveProtocolColumn.Image = Images.right;
            this.btRemoveProtocolColumn.Location = new System.Drawing.Point(265, 112);
            this.btRemoveProtocolColumn.Margin = new System.Windows.Forms.Padding(2);
            this.btRemoveProtocolColumn.Name = "btRemoveProtocolColumn";
            this.btRemoveProtocolColumn.Size = new System.Drawing.Size(24, 24);
            this.btRemoveProtocolColumn.TabIndex = 36;
            this.btRemoveProtocolColumn.UseVisualStyleBackColor = true;
            this.btRemoveProtocolColumn.Click += new System.EventHandler(this.btRemoveProtocolColumn_Click);
            // 
            // btAddProtocolColumn
            // 
            this.btAddProtocolColumn.Image = Images.left;
            this.btAddProtocolColumn.Location = new System.Drawing.Point(265, 84);
            this.btAddProtocolColumn.Margin = new System.Windows.Forms.Padding(2);
            this.btAddProtocolColumn.Name = "btAddProtocolColumn";
            this.btAddProtocolColumn.Size = new System.Drawing.Size(24, 24);
            this.btAddProtocolColumn.TabIndex = 35;
            this.btAddProtocolColumn.UseVisualStyleBackColor = true;
            this.btAddProtocolColumn.Click += new System.EventHandler(this.btAddProtocolColumn_Click);
            // 
            // lbProtocolColumnDescriptors
            // 
            this.lbProtocolColumnDescriptors.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.lbProtocolColumnDescriptors.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lbProtocolColumnDescriptors.FormattingEnabled = true;
            this.lbProtocolColumnDescriptors.Location = new System.Drawing.Point(293, 84);
            this.lbProtocolColumnDescriptors.Name = "lbProtocolColumnDescriptors";
            this.lbProtocolColumnDescriptors.Size = new System.Drawing.Size(180, 108);
            this.lbProtocolColumnDescriptors.TabIndex = 34;
            this.lbProtocolColumnDescriptors.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbDrawItem);
            // 
            // lbProtocolColumns
            // 
            this.lbProtocolColumns.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.lbProtocolColumns.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lbProtocolColumns.FormattingEnabled = true;
            this.lbProtocolColumns.Location = new System.Drawing.Point(80, 84);
            this.lbProtocolColumns.Name = "lbProtocolColumns";
            this.lbProtocolColumns.Size = new System.Drawing.Size(180, 108);
            this.lbProtocolColumns.TabIndex = 33;
            this.lbProtocolColumns.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbDrawItem);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(6, 68);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(42, 13);
            this.label8.TabIndex = 32;
            this.label8.Text = "Tabelle";
            // 
            // btRemoveProtocolLayout
            // 
            this.btRemoveProtocolLayout.Image = Images.remove;
            this.btRemoveProtocolLayout.Location = new System.Drawing.Point(293, 36);
            this.btRemoveProtocolLayout.Margin = new System.Windows.Forms.Padding(2);
            this.btRemoveProtocolLayout.Name = "btRemoveProtocolLayout";
            this.btRemoveProtocolLayout.Size = new System.Drawing.Size(24, 24);
            this.btRemoveProtocolLayout.TabIndex = 31;
            this.btRemoveProtocolLayout.UseVisualStyleBackColor = true;
            this.btRemoveProtocolLayout.Click += new System.EventHandler(this.btRemoveProtocolLayout_Click);
            // 
            // btAddProtocolLayout
            // 
            this.btAddProtocolLayout.Image = Images.add;
            this.btAddProtocolLayout.Location = new System.Drawing.Point(265, 36);
            this.btAddProtocolLayout.Margin = new System.Windows.Forms.Padding(2);
            this.btAddProtocolLayout.Name = "btAddProtocolLayout";
            this.btAddProtocolLayout.Size = new System.Drawing.Size(24, 24);
            this.btAddProtocolLayout.TabIndex = 30;
            this.btAddProtocolLayout.UseVisualStyleBackColor = true;
            this.btAddProtocolLayout.Click += new System.EventHandler(this.btAddProtocolLayout_Click);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(6, 42);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(69, 13);
            this.label10.TabIndex = 29;
            this.label10.Text = "Konfiguration";
            // 
            // cbProtocolLayout
            // 
            this.cbProtocolLayout.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbProtocolLayout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbProtocolLayout.FormattingEnabled = true;
            this.cbProtocolLayout.Location = new System.Drawing.Point(80, 38);
            this.cbProtocolLayout.Name = "cbProtocolLayout";
            this.cbProtocolLayout.Size = new System.Drawing.Size(180, 21);
            this.cbProtocolLayout.TabIndex = 28;
            this.cbProtocolLayout.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cbDrawItem);
            this.cbProtocolLayout.SelectedIndexChanged += new System.EventHandler(this.cbProtocolLayout_SelectedIndexChanged);
            // 
            // cbProtocolData
            // 
            this.cbProtocolData.AutoSize = true;
            this.cbProtocolData.Location = new System.Drawing.Point(9, 15);
            this.cbProtocolData.Name = "cbProtocolData";
            this.cbProtocolData.Size = new System.Drawing.Size(134, 17);
            this.cbProtocolData.TabIndex = 0;
            this.cbProtocolData.Text = "Daten mitprotokollieren";
            this.cbProtocolData.UseVisualStyleBackColor = true;
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.btApplySettings);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel6.Location = new System.Drawing.Point(8, 238);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(512, 44);
            this.panel6.TabIndex = 6;
            // 
            // btApplySettings
            // 
            this.btApplySettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btApplySettings.Location = new System.Drawing.Point(413, 3);
            this.btApplySettings.Name = "btApplySettings";
            this.btApplySettings.Size = new System.Drawing.Size(96, 23);
            this.btApplySettings.TabIndex = 0;
            this.btApplySettings.Text = "Übernehmen";
            this.btApplySettings.UseVisualStyleBackColor = true;
            this.btApplySettings.Click += new System.EventHandler(this.btApplySettings_Click);
            // 
            // tpProtocol
            // 
            this.tpProtocol.Controls.Add(this.panel8);
            this.tpProtocol.Controls.Add(this.panel7);
            this.tpProtocol.Location = new System.Drawing.Point(4, 22);
            this.tpProtocol.Name = "tpProtocol";
            this.tpProtocol.Padding = new System.Windows.Forms.Padding(8);
            this.tpProtocol.Size = new System.Drawing.Size(528, 290);
            this.tpProtocol.TabIndex = 3;
            this.tpProtocol.Text = "Protokoll";
            this.tpProtocol.UseVisualStyleBackColor = true;
            // 
            // panel8
            // 
            this.panel8.Controls.Add(this.tcProtocol);
            this.panel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel8.Location = new System.Drawing.Point(8, 8);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(512, 230);
            this.panel8.TabIndex = 1;
            // 
            // tcProtocol
            // 
            this.tcProtocol.Controls.Add(this.tpProtocolData);
            this.tcProtocol.Controls.Add(this.tpConsole);
            this.tcProtocol.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcProtocol.Location = new System.Drawing.Point(0, 0);
            this.tcProtocol.Name = "tcProtocol";
            this.tcProtocol.SelectedIndex = 0;
            this.tcProtocol.Size = new System.Drawing.Size(512, 230);
            this.tcProtocol.TabIndex = 21;
            // 
            // tpProtocolData
            // 
            this.tpProtocolData.Controls.Add(this.lvProtocolData);
            this.tpProtocolData.Location = new System.Drawing.Point(4, 22);
            this.tpProtocolData.Name = "tpProtocolData";
            this.tpProtocolData.Size = new System.Drawing.Size(504, 204);
            this.tpProtocolData.TabIndex = 0;
            this.tpProtocolData.Text = "Daten";
            this.tpProtocolData.UseVisualStyleBackColor = true;
            // 
            // lvProtocolData
            // 
            this.lvProtocolData.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lvProtocolData.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.lvProtocolData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvProtocolData.Location = new System.Drawing.Point(0, 0);
            this.lvProtocolData.Name = "lvProtocolData";
            this.lvProtocolData.Size = new System.Drawing.Size(504, 204);
            this.lvProtocolData.TabIndex = 0;
            this.lvProtocolData.UseCompatibleStateImageBehavior = false;
            this.lvProtocolData.View = System.Windows.Forms.View.Details;
            // 
            // tpConsole
            // 
            this.tpConsole.Controls.Add(this.lvProtocolMessage);
            this.tpConsole.Location = new System.Drawing.Point(4, 22);
            this.tpConsole.Name = "tpConsole";
            this.tpConsole.Size = new System.Drawing.Size(504, 204);
            this.tpConsole.TabIndex = 1;
            this.tpConsole.Text = "Meldungen";
            this.tpConsole.UseVisualStyleBackColor = true;
            // 
            // lvProtocolMessage
            // 
            this.lvProtocolMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lvProtocolMessage.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.time,
            this.device,
            this.message,
            this.type});
            this.lvProtocolMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvProtocolMessage.Location = new System.Drawing.Point(0, 0);
            this.lvProtocolMessage.Name = "lvProtocolMessage";
            this.lvProtocolMessage.Size = new System.Drawing.Size(504, 204);
            this.lvProtocolMessage.SmallImageList = this.ilProtocolMessagesSmall;
            this.lvProtocolMessage.TabIndex = 1;
            this.lvProtocolMessage.UseCompatibleStateImageBehavior = false;
            this.lvProtocolMessage.View = System.Windows.Forms.View.Details;
            // 
            // time
            // 
            this.time.Text = "Zeit";
            // 
            // device
            // 
            this.device.Text = "Gerät";
            // 
            // message
            // 
            this.message.Text = "";
            this.message.Width = 320;
            // 
            // type
            // 
            this.type.Text = "Typ";
            // 
            // ilProtocolMessagesSmall
            // 
            this.ilProtocolMessagesSmall.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilProtocolMessagesSmall.ImageStream")));
            this.ilProtocolMessagesSmall.TransparentColor = System.Drawing.Color.Transparent;
            this.ilProtocolMessagesSmall.Images.SetKeyName(0, "error.png");
            this.ilProtocolMessagesSmall.Images.SetKeyName(1, "message.png");
            this.ilProtocolMessagesSmall.Images.SetKeyName(2, "success.png");
            this.ilProtocolMessagesSmall.Images.SetKeyName(3, "command.png");
            this.ilProtocolMessagesSmall.Images.SetKeyName(4, "status.png");
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this.btProtocolSave);
            this.panel7.Controls.Add(this.btProtocolClear);
            this.panel7.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel7.Location = new System.Drawing.Point(8, 238);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(512, 44);
            this.panel7.TabIndex = 0;
            // 
            // btProtocolSave
            // 
            this.btProtocolSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btProtocolSave.Location = new System.Drawing.Point(311, 3);
            this.btProtocolSave.Name = "btProtocolSave";
            this.btProtocolSave.Size = new System.Drawing.Size(96, 23);
            this.btProtocolSave.TabIndex = 3;
            this.btProtocolSave.Text = "Speichern";
            this.btProtocolSave.UseVisualStyleBackColor = true;
            this.btProtocolSave.Click += new System.EventHandler(this.btProtocolSave_Click);
            // 
            // btProtocolClear
            // 
            this.btProtocolClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btProtocolClear.Location = new System.Drawing.Point(413, 3);
            this.btProtocolClear.Name = "btProtocolClear";
            this.btProtocolClear.Size = new System.Drawing.Size(96, 23);
            this.btProtocolClear.TabIndex = 2;
            this.btProtocolClear.Text = "Löschen";
            this.btProtocolClear.UseVisualStyleBackColor = true;
            this.btProtocolClear.Click += new System.EventHandler(this.btDataClear_Click);
            // 
            // tpFunction
            // 
            this.tpFunction.Controls.Add(this.panel3);
            this.tpFunction.Controls.Add(this.panel2);
            this.tpFunction.Location = new System.Drawing.Point(4, 22);
            this.tpFunction.Name = "tpFunction";
            this.tpFunction.Padding = new System.Windows.Forms.Padding(8);
            this.tpFunction.Size = new System.Drawing.Size(528, 290);
            this.tpFunction.TabIndex = 4;
            this.tpFunction.Text = "Funktionen";
            this.tpFunction.UseVisualStyleBackColor = true;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.tabControl2);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(8, 8);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(512, 230);
            this.panel3.TabIndex = 1;
            // 
            // tabControl2
            // 
            this.tabControl2.Controls.Add(this.tabPage6);
            this.tabControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl2.Location = new System.Drawing.Point(0, 0);
            this.tabControl2.Name = "tabControl2";
            this.tabControl2.SelectedIndex = 0;
            this.tabControl2.Size = new System.Drawing.Size(512, 230);
            this.tabControl2.TabIndex = 1;
            // 
            // tabPage6
            // 
            this.tabPage6.Controls.Add(this.label9);
            this.tabPage6.Controls.Add(this.btSend);
            this.tabPage6.Controls.Add(this.nudS);
            this.tabPage6.Controls.Add(this.nudM);
            this.tabPage6.Controls.Add(this.nudH);
            this.tabPage6.Controls.Add(this.cbSendInterval);
            this.tabPage6.Controls.Add(this.label11);
            this.tabPage6.Controls.Add(this.tbCommand);
            this.tabPage6.Controls.Add(this.btCommandAdd);
            this.tabPage6.Controls.Add(this.lbCommands);
            this.tabPage6.Location = new System.Drawing.Point(4, 22);
            this.tabPage6.Name = "tabPage6";
            this.tabPage6.Padding = new System.Windows.Forms.Padding(3, 12, 3, 3);
            this.tabPage6.Size = new System.Drawing.Size(504, 204);
            this.tabPage6.TabIndex = 0;
            this.tabPage6.Text = "Befehle senden";
            this.tabPage6.UseVisualStyleBackColor = true;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(293, 16);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(74, 13);
            this.label9.TabIndex = 35;
            this.label9.Text = "Std. Min. Sek.";
            // 
            // btSend
            // 
            this.btSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btSend.Enabled = false;
            this.btSend.Location = new System.Drawing.Point(293, 167);
            this.btSend.Name = "btSend";
            this.btSend.Size = new System.Drawing.Size(96, 23);
            this.btSend.TabIndex = 34;
            this.btSend.Text = "Senden";
            this.btSend.UseVisualStyleBackColor = true;
            this.btSend.Click += new System.EventHandler(this.btSend_Click);
            // 
            // nudS
            // 
            this.nudS.Location = new System.Drawing.Point(248, 12);
            this.nudS.Maximum = new decimal(new int[] {
            59,
            0,
            0,
            0});
            this.nudS.Name = "nudS";
            this.nudS.Size = new System.Drawing.Size(39, 20);
            this.nudS.TabIndex = 33;
            // 
            // nudM
            // 
            this.nudM.Location = new System.Drawing.Point(203, 12);
            this.nudM.Maximum = new decimal(new int[] {
            59,
            0,
            0,
            0});
            this.nudM.Name = "nudM";
            this.nudM.Size = new System.Drawing.Size(39, 20);
            this.nudM.TabIndex = 32;
            // 
            // nudH
            // 
            this.nudH.Location = new System.Drawing.Point(158, 12);
            this.nudH.Maximum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nudH.Name = "nudH";
            this.nudH.Size = new System.Drawing.Size(39, 20);
            this.nudH.TabIndex = 31;
            // 
            // cbSendInterval
            // 
            this.cbSendInterval.AutoSize = true;
            this.cbSendInterval.Location = new System.Drawing.Point(55, 15);
            this.cbSendInterval.Name = "cbSendInterval";
            this.cbSendInterval.Size = new System.Drawing.Size(97, 17);
            this.cbSendInterval.TabIndex = 29;
            this.cbSendInterval.Text = "im Intervall von";
            this.cbSendInterval.UseVisualStyleBackColor = true;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(6, 38);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(43, 13);
            this.label11.TabIndex = 28;
            this.label11.Text = "Befehle";
            // 
            // tbCommand
            // 
            this.tbCommand.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tbCommand.Location = new System.Drawing.Point(55, 169);
            this.tbCommand.Name = "tbCommand";
            this.tbCommand.Size = new System.Drawing.Size(232, 20);
            this.tbCommand.TabIndex = 27;
            // 
            // btCommandAdd
            // 
            this.btCommandAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btCommandAdd.Image = Images.down;
            this.btCommandAdd.Location = new System.Drawing.Point(263, 139);
            this.btCommandAdd.Name = "btCommandAdd";
            this.btCommandAdd.Size = new System.Drawing.Size(24, 24);
            this.btCommandAdd.TabIndex = 25;
            this.btCommandAdd.UseVisualStyleBackColor = true;
            this.btCommandAdd.Click += new System.EventHandler(this.btCommandAdd_Click);
            // 
            // lbCommands
            // 
            this.lbCommands.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.lbCommands.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lbCommands.FormattingEnabled = true;
            this.lbCommands.Location = new System.Drawing.Point(55, 38);
            this.lbCommands.Name = "lbCommands";
            this.lbCommands.Size = new System.Drawing.Size(232, 95);
            this.lbCommands.TabIndex = 24;
            this.lbCommands.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbDrawItem);
            this.lbCommands.DoubleClick += new System.EventHandler(this.lbCommands_DoubleClick);
            // 
            // panel2
            // 
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(8, 238);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(512, 44);
            this.panel2.TabIndex = 0;
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusBar,
            this.statusLabel});
            this.statusStrip.Location = new System.Drawing.Point(2, 296);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(536, 22);
            this.statusStrip.SizingGrip = false;
            this.statusStrip.TabIndex = 1;
            // 
            // statusBar
            // 
            this.statusBar.Margin = new System.Windows.Forms.Padding(12, 3, 1, 3);
            this.statusBar.MarqueeAnimationSpeed = 50;
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new System.Drawing.Size(100, 16);
            this.statusBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.statusBar.Visible = false;
            // 
            // statusLabel
            // 
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(0, 17);
            // 
            // SD
            // 
            this.SD.DefaultExt = "csv";
            this.SD.FileName = "protokoll";
            this.SD.Filter = "Csv-Dateien (*.csv)|*.csv|Excel-Datei (*.xls)|*.xls";
            this.SD.Title = "Protokoll speichern...";
            // 
            // TAutoConnect
            // 
            this.TAutoConnect.Tick += new System.EventHandler(this.TAutoConnect_Tick);
            // 
            // LaserDevicesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(540, 320);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.tcMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(556, 356);
            this.Name = "LaserDevicesForm";
            this.Padding = new System.Windows.Forms.Padding(2);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Deactivate += new System.EventHandler(this.LaserDevicesForm_Deactivate);
            this.Activated += new System.EventHandler(this.LaserDevicesForm_Activated);
            this.VisibleChanged += new System.EventHandler(this.LaserDevicesForm_VisibleChanged);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.LaserDevicesForm_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LaserDevicesForm_FormClosing);
            this.tcMain.ResumeLayout(false);
            this.tpDevices.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.tpSettings.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.tabPage5.ResumeLayout(false);
            this.tabPage5.PerformLayout();
            this.panel6.ResumeLayout(false);
            this.tpProtocol.ResumeLayout(false);
            this.panel8.ResumeLayout(false);
            this.tcProtocol.ResumeLayout(false);
            this.tpProtocolData.ResumeLayout(false);
            this.tpConsole.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.tpFunction.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.tabControl2.ResumeLayout(false);
            this.tabPage6.ResumeLayout(false);
            this.tabPage6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudS)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudM)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudH)).EndInit();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TabControl tcMain;
        private System.Windows.Forms.TabPage tpDevices;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel statusLabel;
        /// <summary>
        /// Marquee bar that is shown during a search and while interval sending runs.
        /// </summary>
        private System.Windows.Forms.ToolStripProgressBar statusBar;
        private System.Windows.Forms.ImageList ilDevicesLarge;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Button btSearch;
        private System.Windows.Forms.TabPage tpSettings;
        private System.Windows.Forms.Button btConn;
        private System.Windows.Forms.ImageList ilDevicesSmall;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Button btApplySettings;
        private System.Windows.Forms.TabPage tpProtocol;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Button btProtocolClear;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.ComboBox cbDevicesType;
        private System.Windows.Forms.TabPage tpFunction;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Button btComSystemRefresh;
        private System.Windows.Forms.Button btComDel;
        private System.Windows.Forms.Button btComAdd;
        private System.Windows.Forms.Button btComAppend;
        private System.Windows.Forms.ListBox lbPortNamesSystem;
        private System.Windows.Forms.ListBox lbPortNamesPreferred;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox cbAutoconnect;
        private System.Windows.Forms.CheckBox cbTransfer;
        private System.Windows.Forms.Button btRemoveSendKeyLayout;
        private System.Windows.Forms.Button btAddSendKeyLayout;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbSendKeyLayout;
        private System.Windows.Forms.Button btUpLayoutKey;
        private System.Windows.Forms.Button btDownLayoutKey;
        private System.Windows.Forms.Button btDelLayoutKey;
        private System.Windows.Forms.Button btAddLayoutKey;
        private System.Windows.Forms.ListBox lbLayoutElement;
        private System.Windows.Forms.ListBox lbLayout;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TabControl tcProtocol;
        private System.Windows.Forms.TabPage tpProtocolData;
        private System.Windows.Forms.TabPage tpConsole;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TabPage tabPage5;
        /// <summary>
        /// Its columns are replaced by InitializeProtocolView from the active protocol layout.
        /// </summary>
        private System.Windows.Forms.ListView lvProtocolData;
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// Rows carry the cells device_name and device_port, plus device_number, device_type and
        /// device_update_time once Property has run.
        /// </summary>
        private System.Windows.Forms.ListView lvDevices;
        private System.Windows.Forms.ColumnHeader device_name;
        private System.Windows.Forms.ColumnHeader device_port;
        private System.Windows.Forms.ColumnHeader device_number;
        private System.Windows.Forms.ColumnHeader device_type;
        private System.Windows.Forms.ColumnHeader device_update_time;
        private System.Windows.Forms.CheckBox cbProtocolData;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button btUpProtocolColumns;
        private System.Windows.Forms.Button btDownProtocolColumns;
        private System.Windows.Forms.Button btRemoveProtocolColumn;
        private System.Windows.Forms.Button btAddProtocolColumn;
        private System.Windows.Forms.ListBox lbProtocolColumnDescriptors;
        private System.Windows.Forms.ListBox lbProtocolColumns;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button btRemoveProtocolLayout;
        private System.Windows.Forms.Button btAddProtocolLayout;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ComboBox cbProtocolLayout;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.TabControl tabControl2;
        private System.Windows.Forms.TabPage tabPage6;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox tbCommand;
        private System.Windows.Forms.Button btCommandAdd;
        private System.Windows.Forms.ListBox lbCommands;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.CheckBox cbSendInterval;
        /// <summary>
        /// With hours up to 2 and minutes and seconds up to 59, SendInterval reaches at most
        /// 10,799,000 ms (2 h 59 min 59 s).
        /// </summary>
        private System.Windows.Forms.NumericUpDown nudH;
        private System.Windows.Forms.NumericUpDown nudS;
        private System.Windows.Forms.NumericUpDown nudM;
        private System.Windows.Forms.Button btSend;
        private System.Windows.Forms.Label label9;
        /// <summary>
        /// Its designer columns are replaced by the three fixed columns from
        /// InitializeProtocolView.
        /// </summary>
        private System.Windows.Forms.ListView lvProtocolMessage;
        private System.Windows.Forms.ColumnHeader time;
        private System.Windows.Forms.ColumnHeader device;
        private System.Windows.Forms.ColumnHeader message;
        private System.Windows.Forms.ColumnHeader type;
        /// <summary>
        /// Shared by both protocol exports. Its filter order decides the format in
        /// SaveProtocolView.
        /// </summary>
        private System.Windows.Forms.SaveFileDialog SD;
        private System.Windows.Forms.Button btProtocolSave;
        private System.Windows.Forms.ImageList ilProtocolMessagesSmall;
        /// <summary>
        /// Enabled by btSearch_Click. It stops itself on the first tick after the search ends, and
        /// btConn_Click stops it as well.
        /// </summary>
        private System.Windows.Forms.Timer TAutoConnect;
        private System.Windows.Forms.Button btOK;
    }
}
