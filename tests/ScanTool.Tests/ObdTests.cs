/*
 * Exercises the ELM327 path, connection type 0, from port listing through connecting, live
 * logging, trouble codes, one-shot status queries and the HTML report. Each test builds an Ecu
 * from a spec that starts with "elm327", most of them from Car, and drives the window's controls
 * by name through Session. Ui.WaitUntil covers the replies and timers that update the window
 * later. Actions that open a modal message box are sent with post: true, so the click returns and
 * Ui.AnswerMessageBox can read the box's text and dismiss it.
 */
using System.IO;
using System.Linq;
using System.Threading;
using Timer = System.Windows.Forms.Timer;
using System.Windows.Forms;
using Xunit;

namespace ScanTool.Tests
{
    /// <summary>Jobs 4 to 8 and 12: the ELM327 adapter (type 0) through the stand-in.</summary>
    public class ObdTests
    {
        /// <summary>
        /// Version 1.5 gives no flash tab. The two codes are expected in this order in the code
        /// list, and volts=12.6 is what the voltage label shows.
        /// </summary>
        private const string Car = "elm327 version=1.5 rpm=1726 map=100 tps=50 speed=88 ect=90 iat=30 o2=0.45 timing=10 load=40 stft=0 volts=12.6 fuelstatus=02 o2sensors=03 obd=01 codes=P0133,P0420";


        /// <summary>
        /// Column 2 is the current value. Columns 3 and 4 are the two extremes the live view keeps,
        /// which are both 1726 while rpm stays constant.
        /// </summary>
        private static string Row(Session s, string name, int column) => s.Rows().First(r => r[1] == name)[column];

        [Fact]
        public void PortListShowsNewPortAndKeepsTheSavedOne()
        {
            using (var first = new Ecu(Car))
            using (var s = new Session())
            {
                // The port list is refreshed on a timer, so each new Ecu port has to be waited
                // for.
                Ui.WaitUntil(() => s.Get<ComboBox>("cbPort").Items.Contains(first.Port));
                var index = Ui.Run(() => s.Get<ComboBox>("cbPort").Items.IndexOf(first.Port));
                Ui.Run(() => s.Get<ComboBox>("cbPort").SelectedIndex = index);
                using (var second = new Ecu(Car))
                {
                    Ui.WaitUntil(() => s.Get<ComboBox>("cbPort").Items.Contains(second.Port));
                    // Adding a second port must not move the selection off the first one.
                    Assert.Equal(first.Port, s.Text("cbPort"));
                }
            }
        }

        [Fact]
        public void ConnectShowsAdapterVoltageProtocolAndPids()
        {
            using (var ecu = new Ecu(Car))
            using (var s = new Session())
            {
                s.ConnectElm327(ecu);
                Assert.Equal("Protocol: AUTOISO91412", s.Text("StatusLabel"));
                Assert.Equal("Adapter: ELM 1.5, compatible", s.Text("label2"));
                Assert.Equal("Voltage: 12.6", s.Text("descRate").Trim());
                // Once the voltage text is set, the port and rate labels must not overlap.
                Assert.False(Ui.Run(() => s.Get<Label>("descPort").Bounds.IntersectsWith(s.Get<Label>("descRate").Bounds)));
                // The "--Loggable--" and "--Status--" headings split the sensors that can be
                // logged from the one-shot status queries.
                Assert.Equal(new[] { "--Loggable--", "Battery", "MAP", "RPM", "O2", "TPS", "Speed", "IAT", "ECT", "Timing Advance", "Engine Load", "Short Term Fuel Trim", "--Status--", "Fuel System Status", "Oxygen Sensors Present", "OBD Compliance" }, s.Items("listBoxPIDs"));
                // Version 1.5 gives no flash tab, in contrast to Version22ShowsFlashTab.
                Assert.DoesNotContain("tabFlash", s.Tabs());

                // Clicking "work" while connected disconnects and closes the port.
                s.Click("work");
                Ui.WaitUntil(() => s.Text("StatusLabel") == "Disconnected");
                Assert.False(s.Get<System.IO.Ports.SerialPort>("sp").IsOpen);
                Assert.Empty(Ui.Errors);
            }
        }

        [Fact]
        public void Version22ShowsFlashTab()
        {
            using (var ecu = new Ecu("elm327 version=2.2 rpm=800"))
            using (var s = new Session())
            {
                s.Connect(0, ecu);
                Ui.WaitUntil(() => s.Tabs().Contains("tabFlash"));
                Assert.Equal("Flash: supported", s.Text("label3"));
                Assert.Equal("Adapter: ELM 2.2, version 2.2: flashing supported", s.Text("label2"));
            }
        }

        [Fact]
        public void UnableToConnectIsRetriedOnceThenEndsInErrorAndDisconnects()
        {
            // The first Ecu refuses every attempt, so after the retry the session ends
            // disconnected, with the port closed and no PIDs. The second refuses only once, so the
            // retry succeeds.
            using (var ecu = new Ecu("elm327 unable rpm=800"))
            using (var once = new Ecu("elm327 unable=1 rpm=800 volts=12.6"))
            using (var s = new Session())
            {
                s.Connect(0, ecu);
                Ui.WaitUntil(() => s.Log().Contains("Unable to connect to the ECU. Check the ignition and the cable."));
                Ui.WaitUntil(() => s.Text("StatusLabel") == "Disconnected" && !s.Get<System.IO.Ports.SerialPort>("sp").IsOpen);
                Assert.Empty(s.Items("listBoxPIDs"));

                s.ConnectElm327(once);
                Assert.Equal("Protocol: AUTOISO91412", s.Text("StatusLabel"));
                Assert.Equal("Voltage: 12.6", s.Text("descRate").Trim());
            }
        }

        [Fact]
        public void PortThatCannotOpenWarns()
        {
            using (var s = new Session())
            {
                // The port name does not exist. post: true lets the warning box be answered.
                Ui.Run(() => s.Get<ComboBox>("cbPort").Text = "/dev/ttyUSB99");
                s.Click("work", post: true);
                Assert.StartsWith("Something went wrong opening the port", Ui.AnswerMessageBox());
                Assert.Equal("Disconnected", s.Text("StatusLabel"));
            }
        }

        [Fact]
        public void LiveDataFillsRowsKeepsLowHighAndCycles()
        {
            using (var ecu = new Ecu(Car))
            using (var s = new Session())
            {
                s.ConnectElm327(ecu);
                s.Show("tabLive");
                s.AddPid("RPM");
                s.AddPid("MAP");
                // Ticking logtoguage makes the window fill its DRPM, DMAP and DBattery fields,
                // which the next wait reads.
                Ui.Run(() => s.Get<CheckBox>("logtoguage").Checked = true);
                s.Click("button2");
                Ui.WaitUntil(() => s.Get<float>("DRPM") == 1726 && s.Get<float>("DMAP") == 100);
                // Battery is 12 here, although the spec gives volts=12.6; the row at 310 shows
                // "12" as well.
                Assert.Equal(12, s.Get<float>("DBattery"));
                // button2 cycles through Start logging, Stop logging and Clear log. These two
                // clicks stop logging and then clear the log, and the rows stay in place.
                s.Click("button2");
                s.Click("button2");
                // RPM is already a row, so adding it again leaves three rows, not four.
                s.AddPid("Battery");
                s.AddPid("RPM");
                Assert.Equal(new[] { "RPM", "MAP", "Battery" }, s.Rows().Select(r => r[1]));

                Ui.Run(() => s.Get<TrackBar>("trackBar1").Value = 100);
                // Setting Value does not raise the scroll event, so OnScroll is raised by hand to
                // update the label and the timer interval checked at 312.
                s.Raise("trackBar1", "OnScroll", System.EventArgs.Empty);
                Assert.Equal("Refresh rate (ms): 100", s.Text("label8"));

                s.Click("button2");
                Assert.Equal("Stop logging", s.Text("button2"));
                Ui.WaitUntil(() => Row(s, "RPM", 2) == "1726" && Row(s, "MAP", 2) == "100" && Row(s, "Battery", 2) == "12");
                Assert.Equal(new[] { "1726", "1726" }, new[] { Row(s, "RPM", 3), Row(s, "RPM", 4) });
                Assert.Equal(100, Ui.Run(() => s.Get<Timer>("livedata").Interval));

                s.Click("button1");
                Ui.WaitUntil(() => Row(s, "MAP", 3) == "100");

                // Stopping logging turns the button into "Clear log" and disables the livedata
                // timer.
                s.Click("button2");
                Assert.Equal("Clear log", s.Text("button2"));
                Assert.False(Ui.Run(() => s.Get<Timer>("livedata").Enabled));
                // Each removal selects index 1: double-clicking removes MAP, and pressing Return
                // on the new index 1 removes Battery.
                Ui.Run(() => s.Get<ListView>("listViewLive").Items[1].Selected = true);
                s.Raise("listViewLive", "OnDoubleClick", System.EventArgs.Empty);
                Assert.Equal(new[] { "RPM", "Battery" }, s.Rows().Select(r => r[1]));
                Ui.Run(() => s.Get<ListView>("listViewLive").Items[1].Selected = true);
                s.Raise("listViewLive", "OnKeyUp", new KeyEventArgs(Keys.Return));
                Assert.Equal(new[] { "RPM" }, s.Rows().Select(r => r[1]));
                s.Click("button2");
                Assert.Equal("Start logging", s.Text("button2"));
                Assert.Empty(Ui.Errors);
            }
        }

        [Fact]
        public void LiveDataMistakesWarn()
        {
            using (var ecu = new Ecu(Car))
            using (var s = new Session())
            {
                s.ConnectElm327(ecu);
                // Starting without sensors warns. A heading line cannot be added as a sensor and
                // leaves no row.
                s.Click("button2", post: true);
                Assert.Equal("Add at least one sensor before you start logging.", Ui.AnswerMessageBox());
                s.AddPid("--Loggable--", post: true);
                Assert.Equal("--Loggable-- is a heading: pick a sensor under it.", Ui.AnswerMessageBox());
                Assert.Empty(s.Rows());
            }
        }

        [Fact]
        public void ReadCodesWithDescriptionsThenClearThem()
        {
            using (var ecu = new Ecu(Car))
            using (var s = new Session())
            {
                s.ConnectElm327(ecu);
                s.Click("ButtonReadCEL");
                Ui.WaitUntil(() => s.Items("listBoxCEL").Length == 2);
                Assert.Equal(new[] { "P0133", "P0420" }, s.Items("listBoxCEL"));
                // The description of the first code is shown without any selection being made.
                Assert.Equal("O2 Sensor Circuit Slow Response Bank 1 Sensor 1", s.Text("txtDTCD"));
                Ui.Run(() => s.Get<ListBox>("listBoxCEL").SelectedIndex = 1);
                Assert.Equal("Catalyst System Efficiency Below Threshold Bank 1", s.Text("txtDTCD"));
                // Two modules answer, the first with no codes.
                Ui.Run(() =>
                {
                    // The list is cleared first, so only what filtercodes adds remains. Of the two
                    // reply lines, only the second carries a nonzero pair, 01 33, which is listed
                    // as P0133; the all-zero pairs add nothing.
                    s.Get<ListBox>("listBoxCEL").Items.Clear();
                    ((ScanToolGUI)s.Window).filtercodes("48 6B 18 43 00 00 00 00 00 00 0E\r48 6B 10 43 01 33 00 00 00 00 3A\r");
                });
                Assert.Equal(new[] { "P0133" }, s.Items("listBoxCEL"));

                // The clear asks for confirmation, and answering Yes leads to the cleared message.
                s.Click("ClearDTC", post: true);
                Assert.StartsWith("Are you sure you want to clear the trouble codes?", Ui.AnswerMessageBox(DialogResult.Yes));
                Ui.WaitUntil(() => s.Text("txtDTCD") == "The trouble codes were cleared.");

                s.Click("ButtonReadCEL");
                // After the clear, reading again gives the single "No codes stored" entry.
                Ui.WaitUntil(() => s.Items("listBoxCEL").SequenceEqual(new[] { "No codes stored" }));
            }
        }

        [Fact]
        public void StatusQueriesShowTheirMessageOnce()
        {
            using (var ecu = new Ecu(Car))
            using (var s = new Session())
            {
                s.ConnectElm327(ecu);
                // Each status query shows one message box and adds no live row.
                s.AddPid("Fuel System Status", post: true);
                Assert.Equal("Fuel system: closed loop, using the oxygen sensor", Ui.AnswerMessageBox());
                s.AddPid("Oxygen Sensors Present", post: true);
                Assert.Equal("Oxygen sensors present: 03", Ui.AnswerMessageBox());
                s.AddPid("OBD Compliance", post: true);
                Assert.Equal("OBD standard: 01", Ui.AnswerMessageBox());
                // The pause gives any second box time to appear before the count is checked.
                Thread.Sleep(500);
                Assert.Equal(0, Ui.OpenMessageBoxes());
                Assert.Empty(s.Rows());
            }
        }

        [Fact]
        public void ReportListsEachCodeWithItsDescription()
        {
            using (var ecu = new Ecu(Car))
            using (var s = new Session())
            {
                var report = Path.Combine(ScanToolGUI.AssemblyDirectory, "obd2report.htm");
                // The old report is deleted so the file read below must be a new one.
                File.Delete(report);
                s.ConnectElm327(ecu);
                s.Click("ButtonReadCEL");
                Ui.WaitUntil(() => s.Items("listBoxCEL").Length == 2);
                s.Show("tabScan");
                // Debian's Mono 6.8 will not hand a document to xdg-open (mono/mono#19836).
                var opener = Record.Exception(() => s.Click("PrintReport"));
                // The assertion needs an exception whose base message contains "Access denied";
                // with no exception, the fallback text "opened" fails it. The file is read after
                // the exception, so the report is written before the opener is tried.
                Assert.Contains("Access denied", opener?.GetBaseException().Message ?? "opened");
                var html = File.ReadAllText(report);
                Assert.StartsWith("<!DOCTYPE html>", html);
                // Each code row spans two lines joined by "\r\n".
                Assert.Contains("<tr><td>P0133</td>\r\n<td>O2 Sensor Circuit Slow Response Bank 1 Sensor 1</td></tr>", html);
                Assert.Contains("<tr><td>P0420</td>\r\n<td>Catalyst System Efficiency Below Threshold Bank 1</td></tr>", html);
                Assert.EndsWith("</html>", html);

                Ui.Run(() => s.Get<ListBox>("listBoxCEL").Items.Clear());
                s.Click("PrintReport", post: true);
                // With the list empty, the report is refused with a warning.
                Assert.Equal("There are no codes to put in a report.", Ui.AnswerMessageBox());
            }
        }
    }
}
