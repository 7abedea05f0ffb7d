/*
 * Checks the plug-in as the host loads it: its name and version, its menu entry and the thirteen
 * data channels it registers, from MAP to Injector Duty. It also checks the window the menu opens,
 * with its first four tabs, its start texts and no "No Lang File" text on any control. Finally,
 * with logtoguage ticked during a QD3 connection, it checks that live values reach both the
 * plug-in's data connections and the host's channel list.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ScanTool.Tests
{
    /// <summary>
    /// Each test opens its own Session, which gives access to the host and the loaded plug-in.
    /// </summary>
    public class PluginTests
    {
        [Fact]
        public void HostLoadsPluginWithMenuEntryAndThirteenChannels()
        {
            using (var s = new Session())
            {
                Assert.Equal("Scan Tool", s.Plugin.name);
                Assert.Equal("1.0", s.Plugin.version);
                Assert.Contains("Scan Tool", Ui.Run(() => s.Host.PluginsMenu.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text).ToArray()));
                var names = Ui.Run(() => s.Host.Channels.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray());
                // There must be exactly 13 channels, each named with a "[ScanTool]" suffix.
                Assert.Equal(13, names.Length);
                Assert.Equal("MAP[ScanTool]", names.First());
                Assert.Equal("Injector Duty[ScanTool]", names.Last());
            }
        }

        [Fact]
        public void MenuEntryOpensWindowWithTabsAndTexts()
        {
            using (var s = new Session())
            {
                Assert.Equal(new[] { "tabConnect", "tabScan", "tabLive", "tabGraph" }, s.Tabs());
                Assert.Equal("Connect", s.Text("work"));
                Assert.Equal("Disconnected", s.Text("StatusLabel"));
                // AllTexts walks every control, so this checks that no text anywhere came out as
                // the missing-language placeholder.
                Assert.DoesNotContain(Ui.Run(() => AllTexts(s.Window)), t => t.Contains("No Lang File"));
            }
        }

        [Fact]
        public void LogToGaugesHandsLiveValuesToTheChannels()
        {
            using (var ecu = new Ecu("qd3 rpm=1500 map=2.5 tps=30 speed=60 o2=0.5 iat=30 ect=85 timing=15 knock=2 volts=13.8 inj=2.5"))
            using (var s = new Session())
            {
                s.Connect(1, ecu);
                Ui.Run(() => s.Get<CheckBox>("logtoguage").Checked = true);
                Ui.WaitUntil(() => s.Get<float>("DRPM") == 1500);
                var y = s.Plugin.pluginDataConnections;
                // Connection 1 carries RPM, so waiting on it shows that the values have been
                // handed over.
                Ui.WaitUntil(() => y[1].y == 1500);
                // The suffix is stripped so each value can be looked up by its plain sensor name.
                var byName = Ui.Run(() => y.ToDictionary(c => c.name.Replace("[ScanTool]", ""), c => c.y));
                Assert.Equal(2.51, byName["MAP"], 2);
                Assert.Equal(0.51, byName["O2"], 2);
                Assert.Equal(30.13, byName["TPS"], 2);
                Assert.Equal(60, byName["Speed"]);
                Assert.Equal(30, byName["IAT"], 0);
                Assert.Equal(85, byName["ECT"], 0);
                Assert.Equal(15, byName["Timing Advance"]);
                Assert.Equal(13.8, byName["Battery"], 2);
                Assert.Equal(2, byName["Knock"]);
                Assert.Equal(3, byName["Injector Duty"]);
                Assert.Equal(2.5, byName["Injector ms"], 2);
                // The host's channel row 1 shows the same RPM value as text in its third column.
                Assert.Equal("1500", Ui.Run(() => s.Host.Channels.Items[1].SubItems[2].Text));
            }
        }

        /// <summary>
        /// The text of the control itself comes first, followed by the texts of all its children,
        /// depth first.
        /// </summary>
        private static string[] AllTexts(Control c) =>
            new[] { c.Text }.Concat(c.Controls.Cast<Control>().SelectMany(AllTexts)).ToArray();
    }
}
