/*
 * Pins down the rules beneath the jobs. It covers how settings survive Settings.Save, how commands
 * are joined, how the send interval is floored and summed, where list entries are inserted and how
 * far they move, how the protocol grids are capped and saved, how a search is stopped, how
 * connection state responds to disconnects, reconnects and throwing subscribers, and what happens
 * with no subscribers. Most tests drive a LaserDevicesForm opened with Open and read results on
 * the UI thread through Ui; private members are reached by reflection or through Call.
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
    /// The rules, branches and error paths that the jobs rest on.
    /// </summary>
    public class RuleTests : GuiTest
    {
        /// <summary>
        /// Sections edited on one Configuration are saved. Settings.Config afterwards is a
        /// different instance, and it must return every edit: 7 protocol lines, /tmp/b as the
        /// second favourite, the new active layout and two protocol columns.
        /// </summary>
        [Fact]
        public void SettingsRoundTripThroughSave()
        {
            ResetSettings();
            System.Configuration.Configuration config = Settings.Config;
            ((BaseSection)config.Sections["baseSettings"]).Base["protocol_lines_max"].Value = "7";
            ((DeviceSection)config.Sections["deviceSettings"]).PortNamesPreferred.Add(new string[] { "/tmp/a", "/tmp/b" });
            SendKeyLayout layout = new SendKeyLayout("sendkeyLayout2", "Zwei");
            // The only key of the new layout: index "10", type 2, value {TAB}.
            layout.Keys["10"] = new SendKeyKeyElement("10", 2, "{TAB}");
            ((SendKeySection)config.Sections["sendKeySettings"]).Layouts.Add(layout);
            ((SendKeySection)config.Sections["sendKeySettings"]).Active = "sendkeyLayout2";
            ((ProtocolSection)config.Sections["protocolSettings"]).Layout.Columns.RemoveAt(0);
            // The first entry returned by Save is expected to be "100".
            Assert.Equal("100", Settings.Save(config)[0]);
            Assert.NotSame(config, Settings.Config);
            Assert.Equal("7", Settings.Base.Base["protocol_lines_max"].Value);
            Assert.Equal("/tmp/b", Settings.Device.PortNamesPreferred[1].Name);
            // Keys[0] and Keys["10"] both address the single added key, so its type and value are
            // read by position and by name.
            Assert.Equal("Zwei 2 {TAB}", Settings.SendKey.Layout.Description.Text + " " + Settings.SendKey.Layout.Keys[0].Type + " " + Settings.SendKey.Layout.Keys["10"].Value);
            Assert.Equal("device_port", Settings.Protocol.Layout.Columns[0].Value);
            // Removing the first default column leaves two, starting with device_port.
            Assert.Equal(2, Settings.Protocol.Layout.Columns.Count);
        }

        [Fact]
        public void CommandAddJoinsWithTheDelimiter()
        {
            LaserDevicesForm form = Open("");
            TextBox line = Get<TextBox>(form, "tbCommand");
            Ui(delegate { Get<ListBox>(form, "lbCommands").SelectedIndex = 0; });
            // With entry 0 (MEAS) selected: an empty line gives MEAS, "A" gives A;MEAS, and "A;"
            // also gives A;MEAS, because a trailing delimiter is not doubled.
            foreach (string[] pair in new string[][] { new string[] { "", "MEAS" }, new string[] { "A", "A;MEAS" }, new string[] { "A;", "A;MEAS" } })
            {
                Ui(delegate { line.Text = pair[0]; });
                Click(form, "btCommandAdd_Click");
                Assert.Equal(pair[1], line.Text);
            }
            // With nothing selected, adding leaves the line unchanged.
            Ui(delegate { Get<ListBox>(form, "lbCommands").SelectedIndex = -1; });
            Click(form, "btCommandAdd_Click");
            Assert.Equal("A;MEAS", line.Text);
            Close(form);
        }

        [Fact]
        public void SendIntervalIsOffHasAFloorAndAddsHoursMinutesSeconds()
        {
            LaserDevicesForm form = Open("");
            // SendInterval is a non-public instance property, so it is read by reflection; its
            // value is in milliseconds.
            Func<decimal> interval = delegate { return (decimal)typeof(LaserDevicesForm).GetProperty("SendInterval", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form, null); };
            // With the interval box unchecked, the value is -1.
            Assert.Equal(-1m, Ui(interval));
            Ui(delegate
            {
                Get<CheckBox>(form, "cbSendInterval").Checked = true;
                Get<NumericUpDown>(form, "nudS").Value = 1;
            });
            // Seconds have a floor of 2: setting nudS to 1 yields 2000 ms, and nudS itself then
            // reads 2.
            Assert.Equal(2000m, Ui(interval));
            Assert.Equal(2m, Get<NumericUpDown>(form, "nudS").Value);
            Ui(delegate
            {
                Get<NumericUpDown>(form, "nudH").Value = 1;
                Get<NumericUpDown>(form, "nudM").Value = 2;
            });
            // Hours, minutes and seconds are summed: 1 h, 2 min and 2 s give 3600 + 120 + 2 = 3722
            // s, which is 3722000 ms.
            Assert.Equal(3722000m, Ui(interval));
            Close(form);
        }

        [Fact]
        public void LayoutKeysAndColumnsGoAfterTheSelectionAndMoveWithinBounds()
        {
            LaserDevicesForm form = Open("");
            ListBox layout = Get<ListBox>(form, "lbLayout");
            ListBox columns = Get<ListBox>(form, "lbProtocolColumns");
            Ui(delegate
            {
                layout.SelectedIndex = 0;
                Get<ListBox>(form, "lbLayoutElement").SelectedIndex = 5;
            });
            Click(form, "btAddLayoutKey_Click");
            Click(form, "btUpLayoutKey_Click");
            Ui(delegate { layout.SelectedIndex = 2; });
            Click(form, "btDownLayoutKey_Click");
            // The {TAB} button is expected right behind the selected first entry. Neither the Up
            // nor the Down click changes the order, and the selection stays on the last index, 2.
            Assert.Equal("device_value {TAB} {ENTER} 2", Ui(delegate
            {
                return ((SendKeyKeyElement)layout.Items[0]).Value + " " + ((SendKeyButton)layout.Items[1]).Key + " " + ((SendKeyKeyElement)layout.Items[2]).Value + " " + layout.SelectedIndex;
            }));
            Ui(delegate
            {
                columns.SelectedIndex = 0;
                Get<ListBox>(form, "lbProtocolColumnDescriptors").SelectedIndex = 1;
            });
            Click(form, "btAddProtocolColumn_Click");
            Ui(delegate { Get<ListBox>(form, "lbProtocolColumnDescriptors").SelectedIndex = 6; });
            Click(form, "btAddProtocolColumn_Click");
            // The two adds give four columns in all, with device_temperature right behind the
            // selected first column.
            Assert.Equal("device_time device_temperature device_port device_value", Ui(delegate
            {
                List<string> keys = new List<string>();
                foreach (ProtocolColumnElement column in columns.Items)
                {
                    keys.Add(column.Value);
                }
                return string.Join(" ", keys.ToArray());
            }));
            Ui(delegate
            {
                layout.SelectedIndex = -1;
                columns.SelectedIndex = -1;
            });
            // With no selection, Down changes neither list.
            Click(form, "btDownLayoutKey_Click");
            Click(form, "btDownProtocolColumns_Click");
            Assert.Equal("device_value device_time", Ui(delegate { return ((SendKeyKeyElement)layout.Items[0]).Value + " " + ((ProtocolColumnElement)columns.Items[0]).Value; }));
            Close(form);
        }

        [Fact]
        public void ProtocolGridsKeepAtMostProtocolLinesMax()
        {
            LaserDevicesForm form = Open("");
            // A cap of 3 applies to both grids, and five rows are then added to each.
            Ui(delegate { Settings.Base.Base["protocol_lines_max"].Value = "3"; });
            for (int cnt = 0; cnt < 5; cnt++)
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param["device_value"] = cnt.ToString();
                Call(form, "AddProtocolDataItem", param);
                Call(form, "AddProtocolMessageItem", "p", "m" + cnt, sytetoBTADevice.MessageEventArgs.MessageEventType.MESSAGE);
            }
            // Newest rows come first, so the values 4, 3 and 2 remain. The data row's column 1
            // shows "-" because only device_value was supplied, and the message grid keeps 3 rows
            // with m4 on top.
            Assert.Equal("3 4 - 3 m4", Ui(delegate
            {
                ListView data = List(form, "lvProtocolData");
                ListView messages = List(form, "lvProtocolMessage");
                return data.Items.Count + " " + data.Items[0].SubItems[2].Text + " " + data.Items[0].SubItems[1].Text + " " + messages.Items.Count + " " + messages.Items[0].SubItems[2].Text;
            }));
            // Übernehmen redraws the stored readings: the same rows in the same order.
            Func<string> values = delegate
            {
                List<string> texts = new List<string>();
                foreach (ListViewItem item in List(form, "lvProtocolData").Items)
                {
                    texts.Add(item.SubItems[2].Text);
                }
                return string.Join(" ", texts.ToArray());
            };
            Assert.Equal("4 3 2", Ui(values));
            Answer(delegate(Form f) { f.Close(); });
            Click(form, "btApplySettings_Click");
            Assert.Equal("4 3 2", Ui(values));
            Close(form);
        }

        [Fact]
        public void MessagesSaveAsCsvAndXlsOneLineARow()
        {
            LaserDevicesForm form = Open("");
            Call(form, "AddProtocolMessageItem", "p1", "eins", sytetoBTADevice.MessageEventArgs.MessageEventType.ERROR);
            Call(form, "AddProtocolMessageItem", "p2", "zwei", sytetoBTADevice.MessageEventArgs.MessageEventType.SUCCESS);
            // Selecting the second protocol tab makes the save use the message grid.
            Ui(delegate { Get<TabControl>(form, "tcProtocol").SelectedIndex = 1; });
            // A single time text is used for both expected lines, so both messages must carry the
            // same time text.
            string time = Ui(delegate { return List(form, "lvProtocolMessage").Items[0].Text; });
            string dir = TempDir();
            // Format 1 gives time;port;text lines, newest first, followed by an empty last line.
            Assert.Equal(new string[] { time + ";p2;zwei", time + ";p1;eins", "" }, SaveProtocol(form, dir, 1));
            // Format 2 gives a header of Zeit, Gerät and Meldung, and each cell is preceded by a
            // tab and, in data rows, an apostrophe.
            Assert.Equal(new string[] { "\tZeit\tGerät\tMeldung", "\t'" + time + "\t'p2\t'zwei", "\t'" + time + "\t'p1\t'eins" }, SaveProtocol(form, dir, 2));
            Click(form, "btDataClear_Click");
            Assert.Equal(0, Ui(delegate { return List(form, "lvProtocolMessage").Items.Count; }));
            Close(form);
        }

        [Fact]
        public void SearchStopsOnASecondClickAndReportsNoDevices()
        {
            LaserDevicesForm form = Open("");
            using (LaserDevice first = new LaserDevice(100))
            using (LaserDevice second = new LaserDevice(100))
            {
                // Both devices receive the STOP signal, and their ports become the favourites the
                // search goes through.
                first.Signal("STOP");
                second.Signal("STOP");
                Favourites(first.Port, second.Port);
                bool reported = false;
                Answer(delegate(Form f) { reported = true; f.Close(); });
                Click(form, "btSearch_Click");
                // While searching, the button reads Stop; the second click ends the search, after
                // which a dialog and Finden are expected.
                Wait(delegate { return Get<Button>(form, "btSearch").Text == "Stop"; }, 2000);
                Click(form, "btSearch_Click");
                Wait(delegate { return reported && Get<Button>(form, "btSearch").Text == "Finden"; }, 5000);
                // The newest message starts with "Kein Gerät an" and the first port, and only the
                // text before the colon is compared; two messages are expected in all.
                Assert.Equal("Kein Gerät an " + first.Port, Ui(delegate { return List(form, "lvProtocolMessage").Items[0].SubItems["message"].Text; }).Split(':')[0]);
                Assert.Equal(2, Ui(delegate { return List(form, "lvProtocolMessage").Items.Count; }));
            }
            Close(form);
        }

        [Fact]
        public void ClosedDeviceStaysClosedAndReconnectKeepsAnOpenOne()
        {
            LaserDevicesForm form = Open("");
            List<string> status = new List<string>();
            // Each status label text is recorded as it changes, so that monitor checks can be
            // detected.
            Ui(delegate { Get<ToolStripStatusLabel>(form, "statusLabel").TextChanged += delegate(object s, EventArgs e) { status.Add(((ToolStripStatusLabel)s).Text); }; });
            using (LaserDevice device = new LaserDevice(100))
            {
                Connect(form, device);
                Ui(delegate { form.AutoConnect = true; });
                Ui(delegate { form.LaserDisconnect(); });
                Click(form, "btConn_Click");
                Ui(delegate { form.LaserReconnect(); });
                // After LaserReconnect, a status "  Verbindungskontrolle" with the port marks a
                // monitor check, and the row is expected to show as connected.
                Wait(delegate { return status.Contains("  Verbindungskontrolle " + device.Port); }, 8000);
                Assert.Equal("default_C", Ui(delegate { return List(form, "lvDevices").Items[0].ImageKey; }));
                Ui(delegate { form.LaserDisconnect(); });
                status.Clear();
                // After LaserDisconnect, even with autoconnect on, the next status of "  " must
                // find the row still disconnected.
                Wait(delegate { return status.Contains("  "); }, 8000);
                Assert.Equal("default_D", Ui(delegate { return List(form, "lvDevices").Items[0].ImageKey; }));
                string name, type;
                bool connected;
                form.getLaserInfo("/tmp/velriBexTestMissing", out name, out type, out connected);
                Assert.False(connected);
            }
            Close(form);
        }

        [Fact]
        public void ConnectionEventOnlyOnChangeAndPortRecordedWhenTheSubscriberThrows()
        {
            LaserDevicesForm form = Open("");
            int changes = 0;
            // The subscriber counts each call and then throws, every time.
            form.LaserConnectionChanged += delegate(bool connected) { changes++; throw new InvalidOperationException(); };
            using (LaserDevice device = new LaserDevice(100))
            {
                Connect(form, device);
                string checkedAt = Ui(delegate { return List(form, "lvDevices").Items[0].SubItems["device_update_time"].Text; });
                Wait(delegate { return List(form, "lvDevices").Items[0].SubItems["device_update_time"].Text != checkedAt; }, 8000);
                // Connecting raised two notifications, and a later monitor check that found the
                // state unchanged raised none.
                Assert.Equal(2, changes);
                Ui(delegate { form.LaserDisconnect(); });
                Ui(delegate { form.LaserReconnect(); });
                // A subscriber that throws does not stop the reconnect: the row shows as
                // connected.
                Assert.Equal("default_C", Ui(delegate { return List(form, "lvDevices").Items[0].ImageKey; }));
            }
            Close(form);
        }

        /// <summary>
        /// With no event handlers attached, a reading must leave velriBex.log at its previous
        /// length.
        /// </summary>
        [Fact]
        public void ReadingsAndKeysNeedNoSubscriber()
        {
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "velriBex.log");
            long before = File.Exists(log) ? new FileInfo(log).Length : 0;
            LaserDevicesForm form = Open("");
            using (LaserDevice device = new LaserDevice(100))
            {
                Connect(form, device);
                device.Press("m");
                Wait(delegate { return List(form, "lvProtocolData").Items.Count == 1; }, 5000);
            }
            Close(form);
            Assert.Equal(before, File.Exists(log) ? new FileInfo(log).Length : 0);
        }
    }
}
