using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ScanTool.Tests
{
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
                Assert.DoesNotContain(Ui.Run(() => AllTexts(s.Window)), t => t.Contains("No Lang File"));
            }
        }

        private static string[] AllTexts(Control c) =>
            new[] { c.Text }.Concat(c.Controls.Cast<Control>().SelectMany(AllTexts)).ToArray();
    }
}
