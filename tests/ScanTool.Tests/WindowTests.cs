/*
 * Tests select tabs by name through Session and read the selected tab back with Selected.
 * Double-clicking StatusLabel reveals the extra tabs, tabTable, tabFlash and tabDebug. Reflection
 * is used to fill in and press the save dialog's private controls, and to read, reload and reset
 * the settings object. That object keeps its values across Sessions, so the close test resets it
 * in a finally block, and the licence test likewise clears its key and agreement in a finally
 * block.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace ScanTool.Tests
{
    /// <summary>Jobs 16 to 20: tab guard, debug tab, fuel table, flash licence gate, close.</summary>
    public class WindowTests
    {
        /// <summary>
        /// rpm=2100 and map=45 put the fuel table trace on row 5, column 4.
        /// </summary>
        private const string Car = "elm327 version=1.5 rpm=2100 map=45 volts=12.6";

        /// <summary>
        /// Selected gives the name of the tab that is selected.
        /// </summary>
        private static string Selected(Session s) => Ui.Run(() => s.Get<TabControl>("ScanTabs").SelectedTab.Name);


        [Fact]
        public void TabsNeedAnEcuAndFlashNeedsSupport()
        {
            using (var ecu = new Ecu(Car))
            using (var s = new Session())
            {
                // Before any connection, the Scan tab warns and then returns to Connect.
                s.Show("tabScan", post: true);
                Assert.Equal("Connect to an ECU first.", Ui.AnswerMessageBox());
                Ui.WaitUntil(() => Selected(s) == "tabConnect");
                // The Live tab is refused as well, but without a box, and the selection stays on
                // Connect.
                s.Show("tabLive");
                Assert.Equal(0, Ui.OpenMessageBoxes());
                Assert.Equal("tabConnect", Selected(s));

                s.ConnectElm327(ecu);
                // Double-clicking reveals tabFlash. With version 1.5 it warns and returns to
                // Connect, while tabScan is now allowed because an ECU is connected.
                s.DoubleClick("StatusLabel");
                s.Show("tabFlash", post: true);
                Assert.Equal("This adapter does not support flashing.", Ui.AnswerMessageBox());
                Ui.WaitUntil(() => Selected(s) == "tabConnect");
                s.Show("tabScan");
                Assert.Equal("tabScan", Selected(s));
            }
        }

        [Fact]
        public void DebugTabLogsClearsSavesAndSends()
        {
            using (var ecu = new Ecu(Car))
            using (var s = new Session())
            {
                s.DoubleClick("StatusLabel");
                // After the double-click, the three extra tabs follow the four normal ones.
                Assert.Equal(new[] { "tabConnect", "tabScan", "tabLive", "tabGraph", "tabTable", "tabFlash", "tabDebug" }, s.Tabs());
                s.ConnectElm327(ecu);
                Assert.Contains(s.Log(), l => l.StartsWith("Connected to ELM327 v1.5"));
                s.Show("tabDebug");
                // Clearing the log empties it of the connection lines checked just before.
                s.Click("buttonclear");
                Assert.Empty(s.Log());

                Ui.Run(() => s.Get<TextBox>("textBox3").Text = "ATRV");
                // button14 sends the text in textBox3 as a command; its reply, 12.6V, appears in
                // the log.
                s.Click("button14");
                Ui.WaitUntil(() => s.Log().Any(l => l.StartsWith("12.6V")));

                var file = Path.Combine(Path.GetTempPath(), "scantool-log.txt");
                File.Delete(file);
                // The save dialog is modal, so the click is posted and the test waits for the
                // dialog.
                s.Click("button5", post: true);
                var dialog = Ui.WaitForModal("DialogForm");
                Ui.Run(() =>
                {
                    // "owner", "fileNameComboBox" and "openSaveButton" are private fields of the
                    // dialog. Typing the path and pressing the button saves the log as a user
                    // would.
                    var owner = dialog.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                    T Part<T>(string name) => (T)typeof(FileDialog).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
                    Part<ComboBox>("fileNameComboBox").Text = file;
                    Part<Button>("openSaveButton").PerformClick();
                });
                Ui.WaitUntil(() => File.Exists(file));
                Assert.Contains("12.6V", File.ReadAllText(file));
            }
        }

        [Fact]
        public void FuelTableFollowsTheLiveCell()
        {
            using (var ecu = new Ecu(Car))
            using (var s = new Session())
            {
                s.ConnectElm327(ecu);
                s.Show("tabLive");
                s.AddPid("RPM");
                s.AddPid("MAP");
                // Ticking logtoguage fills DRPM and DMAP, which the fuel table trace follows.
                Ui.Run(() => s.Get<CheckBox>("logtoguage").Checked = true);
                s.Click("button2");
                Ui.WaitUntil(() => s.Get<float>("DRPM") == 2100 && s.Get<float>("DMAP") == 45);

                s.DoubleClick("StatusLabel");
                s.Show("tabTable");
                s.Click("LoadTableTemp");
                var grid = s.Get<DataGridView>("dataGridView1");
                // The row count leaves out the blank new-row line when AllowUserToAddRows is on,
                // giving 17 rows headed 500 to 8000.
                Assert.Equal(17, Ui.Run(() => grid.Rows.Count - (grid.AllowUserToAddRows ? 1 : 0)));
                Assert.Equal("500", Ui.Run(() => grid.Rows[0].HeaderCell.Value));
                Assert.Equal("8000", Ui.Run(() => grid.Rows[16].HeaderCell.Value));
                Assert.Equal(Color.AliceBlue, Ui.Run(() => grid.Rows[0].Cells[0].Style.BackColor));
                Assert.Equal(Color.LightPink, Ui.Run(() => grid.Rows[0].Cells[9].Style.BackColor));

                s.Click("StartTable");
                // The trace moves the current cell to row 5, column 4 for 2100 rpm and a MAP of
                // 45.
                Ui.WaitUntil(() => grid.CurrentCell != null && grid.CurrentCell.RowIndex == 5 && grid.CurrentCell.ColumnIndex == 4);
                s.Click("StopTable");
                Assert.False(Ui.Run(() => s.Get<Timer>("trace").Enabled));

                // Above 7500 rpm the trace picks the last row, 8000.
                s.Click("button2");
                Ui.Run(() => ((ScanToolGUI)s.Window).DRPM = 7800);
                s.Click("StartTable");
                Ui.WaitUntil(() => grid.CurrentCell.RowIndex == 16);
            }
        }

        [Fact]
        public void FlashOptionsStayLockedWithoutAValidKey()
        {
            using (var s = new Session())
            {
                s.DoubleClick("StatusLabel");
                try
                {
                    // Ticking agree enables the key box. An empty key and an invalid key each give
                    // their own message.
                    Ui.Run(() => s.Get<CheckBox>("agree").Checked = true);
                    Assert.True(Ui.Run(() => s.Get<TextBox>("LicenceKey").Enabled));
                    Assert.Equal("Enter a licence key.", s.Text("licencelbl"));
                    Ui.Run(() => s.Get<TextBox>("LicenceKey").Text = "not-a-key");
                    Assert.Equal("Invalid licence key.", s.Text("licencelbl"));
                    // The option name is passed as the failure message, so a failure shows which
                    // control was enabled.
                    foreach (var option in new[] { "SpeedCut", "ClosedLoop", "O2Error", "DisableTCC", "ResetABS", "revlimit", "RFlash", "SFlash", "HFlash" })
                        Assert.False(Ui.Run(() => s.Get<Control>(option).Enabled), option);
                }
                finally
                {
                    // The key and agree are cleared so that they do not carry into later use of
                    // the window.
                    Ui.Run(() =>
                    {
                        s.Get<TextBox>("LicenceKey").Text = "";
                        s.Get<CheckBox>("agree").Checked = false;
                    });
                }
            }
        }

        [Fact]
        public void CloseHidesTheWindowKeepsItsStateAndSavesSettings()
        {
            var report = Path.Combine(ScanToolGUI.AssemblyDirectory, "obd2report.htm");
            using (var s = new Session())
            {
                Ui.Run(() =>
                {
                    // Index 2 is "QD2 (Honda OBD1)" and index 4 is 115200, as the checks after
                    // reopening and restarting show.
                    s.Get<ComboBox>("cbType").SelectedIndex = 2;
                    s.Get<ComboBox>("cbBaud").SelectedIndex = 4;
                    s.Get<TrackBar>("trackBar1").Value = 500;
                    s.Get<CheckBox>("logtoguage").Checked = true;
                });
                File.WriteAllText(report, "old report");
                // Closing only hides the window and deletes the report file.
                Ui.Run(() => s.Window.Close());
                Assert.False(Ui.Run(() => s.Window.Visible || s.Window.IsDisposed));
                Assert.False(File.Exists(report));

                // The menu entry shows the same window again, with its choices intact.
                Ui.Run(() => s.Plugin.pluginMenuEntry.PerformClick());
                Assert.True(Ui.Run(() => s.Window.Visible));
                Assert.Equal("QD2 (Honda OBD1)", s.Text("cbType"));
            }

            // What was saved on disk is what the next start reads, even when the host runs past a
            // tick of the port list timer (with a port to list) before the window is opened.
            var settings = Type.GetType("ScanTool.Properties.Settings, ScanTool").GetProperty("Default").GetValue(null);
            // Reload before each read makes the value come from what was saved on disk, not from
            // memory.
            object Saved(string name)
            {
                settings.GetType().GetMethod("Reload").Invoke(settings, null);
                return settings.GetType().GetProperty(name).GetValue(settings);
            }
            // Reload first, so the new Session starts from the saved settings.
            settings.GetType().GetMethod("Reload").Invoke(settings, null);
            try
            {
                using (new Ecu(Car))
                using (var s = new Session(openAfterMs: 2500))
                {
                    Assert.Equal("QD2 (Honda OBD1)", s.Text("cbType"));
                    Assert.Equal("115200", s.Text("cbBaud"));
                    Assert.Equal(500, Ui.Run(() => s.Get<TrackBar>("trackBar1").Value));
                    Assert.True(Ui.Run(() => s.Get<CheckBox>("logtoguage").Checked));
                    Assert.Equal(500, Saved("RefreshRate"));
                    Assert.Equal(true, Saved("LogGauges"));
                }
            }
            finally
            {
                // Reset puts the settings back to their defaults, so later tests do not start with
                // these choices.
                settings.GetType().GetMethod("Reset").Invoke(settings, null);
            }
        }
    }
}
