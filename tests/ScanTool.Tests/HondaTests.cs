/*
 * Checks that the window decodes live data and trouble codes from a Honda OBD1 ECU over the three
 * Honda links, chosen by the number passed to Session.Connect: 1 for QD3, 2 for QD2 and 3 for ISR.
 * Each test builds an Ecu from a spec string that starts with the link name and adds the shared
 * Engine settings. It then connects and waits until the live rows fill, and compares them through
 * AssertRows. Two tests also hand-built frames straight to ProcessQD3 or ProcessISR to reach cases
 * the spec-driven frames do not cover, and the last test checks that a silent ECU ends the
 * connection.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ScanTool.Tests
{
    /// <summary>Jobs 9, 10, 11 and 15: a Honda OBD1 ECU behind a QD3, QD2 or ISR link (types 1 to 3).</summary>
    public class HondaTests
    {
        /// <summary>
        /// Sensor settings shared by every Honda test. The shown values are not always the spec
        /// numbers exactly: map=2.5 is expected to show as "2.51" and tps=30 as "30.13".
        /// </summary>
        private const string Engine = "rpm=1500 map=2.5 tps=30 speed=60 o2=0.5 iat=30 ect=85 timing=15 knock=2 volts=13.8 inj=2.5";

        /// <summary>
        /// Column 1 of a row is the sensor name and column 2 its value. First throws when no row
        /// has the name, so a missing row fails the test instead of giving null.
        /// </summary>
        private static string Value(Session s, string name) => s.Rows().First(r => r[1] == name)[2];

        /// <summary>
        /// The row order is the same for all three links. Only battery and knock differ: QD3
        /// expects 13.8, QD2 13.76 and ISR 13.77, and ISR expects retard "0" where the others
        /// expect "2". IAT and ECT are compared as numbers rounded to 0 places, so any fraction in
        /// their text does not matter.
        /// </summary>
        private static void AssertRows(Session s, string battery, string knock)
        {
            Assert.Equal(new[] { "MAP", "RPM", "TPS", "Speed", "O2", "IAT", "ECT", "BTDC", "RETARD", "BATTERY", "Inj-Duty", "Inj-MS" }, s.Rows().Select(r => r[1]));
            Assert.Equal("2.51", Value(s, "MAP"));
            Assert.Equal("30.13", Value(s, "TPS"));
            Assert.Equal("60", Value(s, "Speed"));
            Assert.Equal("0.51", Value(s, "O2"));
            Assert.Equal(30, double.Parse(Value(s, "IAT")), 0);
            Assert.Equal(85, double.Parse(Value(s, "ECT")), 0);
            Assert.Equal("15", Value(s, "BTDC"));
            Assert.Equal(knock, Value(s, "RETARD"));
            Assert.Equal(battery, Value(s, "BATTERY"));
            Assert.Equal("3", Value(s, "Inj-Duty"));
            Assert.Equal("2.5", Value(s, "Inj-MS"));
        }

        [Fact]
        public void Qd3FramesFillRowsAndCodesWithDescriptions()
        {
            using (var ecu = new Ecu("qd3 " + Engine + " codes=1,7,16"))
            using (var s = new Session())
            {
                s.Connect(1, ecu);
                // Waiting for RPM as well as the row count matters because the rows exist before
                // the first good frame fills them; the bad-checksum test sees them still at "000".
                Ui.WaitUntil(() => s.Rows().Length == 12 && Value(s, "RPM") == "1500");
                Assert.Equal("ECU: QD3", s.Text("descPort"));
                AssertRows(s, "13.8", "2");
                // The code list fills separately from the live rows, so it gets its own wait.
                Ui.WaitUntil(() => s.Items("listBoxCEL").Length == 3);
                Assert.Equal(new[] { "1", "7", "16" }, s.Items("listBoxCEL"));
                s.Show("tabScan");
                // Index 1 is code 7, whose description must appear in txtDTCD.
                Ui.Run(() => s.Get<ListBox>("listBoxCEL").SelectedIndex = 1);
                Assert.Equal("Throttle position sensor", s.Text("txtDTCD"));
                // Clicking clear and reading the list in one UI call captures it empty before the
                // next frame can refill it. The wait that follows expects the same three codes
                // back, because the ECU keeps sending them.
                Assert.Empty(Ui.Run(() => { s.Click("ClearDTC"); return s.Items("listBoxCEL"); }));
                Ui.WaitUntil(() => s.Items("listBoxCEL").Length == 3);
                // A frame with no codes set, then the ECU's frames with the same codes again.
                var noCodes = new byte[41];
                noCodes[2] = 0xE2;
                noCodes[3] = 4;
                noCodes[40] = 0xE6;
                // Only bytes 2, 3 and 40 of the 41-byte frame are set. Fed straight to ProcessQD3,
                // it replaces the list with the single "No codes stored" entry.
                Assert.Equal(new[] { "No codes stored" }, Ui.Run(() => { ((ScanToolGUI)s.Window).ProcessQD3(noCodes); return s.Items("listBoxCEL"); }));
                Ui.WaitUntil(() => s.Items("listBoxCEL").Length == 3);
                // Ui.Errors must stay empty, so nothing in the run may have thrown.
                Assert.Empty(Ui.Errors);
            }
        }

        [Fact]
        public void Qd3FrameWithBadChecksumIsLoggedAndDropped()
        {
            // With "badsum", every frame fails its checksum.
            using (var ecu = new Ecu("qd3 badsum " + Engine))
            using (var s = new Session())
            {
                s.Connect(1, ecu);
                // Two log lines prove that more than one frame was dropped. The rows then still
                // hold their "000" and "0" placeholders.
                Ui.WaitUntil(() => s.Log().Count(l => l == "QD3 CheckSum Missmatch") >= 2);
                Assert.Equal(new[] { "000", "000", "0" }, new[] { Value(s, "MAP"), Value(s, "RPM"), Value(s, "Speed") });
            }
        }

        [Fact]
        public void Qd2PollingFillsRowsAndReadsCodesEveryTenCycles()
        {
            using (var ecu = new Ecu("qd2 " + Engine + " codes=4,23"))
            using (var s = new Session())
            {
                s.Connect(2, ecu);
                Ui.WaitUntil(() => s.Rows().Length == 12 && Value(s, "Inj-MS") == "2.5");
                Assert.Equal("ECU: QD2", s.Text("descPort"));
                Assert.Equal("1500", Value(s, "RPM"));
                AssertRows(s, "13.76", "2");
                // Codes come later than live values on QD2, so this wait allows up to 60 seconds.
                Ui.WaitUntil(() => s.Items("listBoxCEL").Length == 2, 60000);
                Assert.Equal(new[] { "4", "23" }, s.Items("listBoxCEL"));
            }
        }

        [Fact]
        public void IsrFramesFillRowsAndMapCodeNumbers()
        {
            using (var ecu = new Ecu("isr " + Engine + " codes=3,30,31,36,41,43,45,48"))
            using (var s = new Session())
            {
                s.Connect(3, ecu);
                Ui.WaitUntil(() => s.Rows().Length == 12 && Value(s, "RPM") == "1500");
                Assert.Equal("ECU: ISR", s.Text("descPort"));
                AssertRows(s, "13.77", "0");
                Ui.WaitUntil(() => s.Items("listBoxCEL").Length == 8);
                // ISR code numbers in the 30 to 48 range are listed as given. Index 7 below is 48,
                // whose description is checked.
                Assert.Equal(new[] { "3", "30", "31", "36", "41", "43", "45", "48" }, s.Items("listBoxCEL"));
                s.Show("tabScan");
                Ui.Run(() => s.Get<ListBox>("listBoxCEL").SelectedIndex = 7);
                Assert.Equal("Linear air-fuel sensor", s.Text("txtDTCD"));
                // With the engine stopped the rpm period is 0; the rest of the frame still counts.
                var stopped = new byte[26];
                stopped[25] = 135;
                // Apart from a single value in its last byte, the 26-byte frame is all zero.
                // ProcessISR must still show the voltage from that byte and report rpm as "0".
                Assert.Equal(new[] { "Voltage: 13", "0" }, Ui.Run(() => { ((ScanToolGUI)s.Window).ProcessISR(stopped); return new[] { s.Text("descRate"), s.Get<string>("lrpm") }; }));
            }
        }

        [Fact]
        public void SilentEcuEndsInTimeout()
        {
            using (var ecu = new Ecu("qd3 silent=3 " + Engine))
            using (var s = new Session())
            {
                s.Connect(1, ecu);
                Ui.WaitUntil(() => s.Rows().Length == 12);
                // Moving to tabLive first makes the reset's return to tab 0, the Connect tab,
                // observable.
                s.Show("tabLive");
                // The timeout can take a while, so the wait allows 15 seconds. After it the title,
                // selected tab, status label and closed port are checked.
                Ui.WaitUntil(() => s.Log().Contains("Connection timeout, resetting."), 15000);
                Assert.Equal("Scan Tool - connection timed out", Ui.Run(() => s.Window.Text));
                Assert.Equal(0, Ui.Run(() => s.Get<TabControl>("ScanTabs").SelectedIndex));
                Assert.Equal("Disconnected", s.Text("StatusLabel"));
                Assert.False(s.Get<System.IO.Ports.SerialPort>("sp").IsOpen);
            }
        }
    }
}
