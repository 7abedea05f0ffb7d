/*
 * Runs the plug-in against a simulated QD3 ECU and checks the Graph tab: four live charts fed from
 * ECU, dyno and injector sources all draw, a double-click opens one full-screen graph fed with the
 * chart's value, and Stop halts both feeds. A separate test checks PerfChart's two scale modes by
 * finding the topmost lime pixel the chart draws. The tests talk to the window through the Session
 * and Ui helpers, so all drawing and control access runs on the shared UI thread.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SpPerfChart;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace ScanTool.Tests
{
    /// <summary>Job 13: live graphs, the full-screen graph and GraphOut's scaling.</summary>
    public class GraphTests
    {
        /// <summary>
        /// Lime is taken as the plot line's colour, so a chart with no line drawn yet, only grid
        /// and background, yields false.
        /// </summary>
        private static bool Draws(Control chart) => Ui.Run(() =>
        {
            using (var picture = new Bitmap(chart.Width, chart.Height))
            {
                chart.DrawToBitmap(picture, new Rectangle(0, 0, chart.Width, chart.Height));
                for (var x = 0; x < picture.Width; x++)
                    for (var y = 0; y < picture.Height; y++)
                        if (picture.GetPixel(x, y).ToArgb() == Color.Lime.ToArgb())
                            return true;
                return false;
            }
        });

        /// <summary>Opens the full-screen graph of one chart, reads the value it is fed, closes it.</summary>
        private static int FullGraph(Session s, int chart, string title)
        {
            // Raises the protected OnDoubleClick directly, since no real mouse input reaches the
            // form in a test.
            s.Raise("livegraph" + chart, "OnDoubleClick", System.EventArgs.Empty);
            var lineG = Ui.Run(() => Application.OpenForms.OfType<LineG>().Single());
            Assert.Equal(title, Ui.Run(() => lineG.Text));
            // The pause after this wait gives the feed time to write this chart's value into
            // fullgraphvalue before it is read.
            Ui.WaitUntil(() => ScanToolGUI.fullgraphs == chart);
            System.Threading.Thread.Sleep(300);
            var value = ScanToolGUI.fullgraphvalue;
            Ui.Run(() => lineG.Close());
            // Checked right after Close returns, so closing the full-screen graph must reset
            // fullgraphs to 0 synchronously.
            Assert.Equal(0, ScanToolGUI.fullgraphs);
            return value;
        }

        [Fact]
        public void FourChartsDrawTheirSourcesAndOneFullScreenGraphOpens()
        {
            using (var ecu = new Ecu("qd3 rpm=1500 map=1.2 tps=30 speed=60 o2=0.5 iat=30 ect=85 timing=15 knock=2 volts=13.8 inj=2.5"))
            using (var s = new Session())
            {
                s.Connect(1, ecu);
                Ui.Run(() => s.Get<CheckBox>("logtoguage").Checked = true);
                // Waiting for the ECU's 1500 rpm to reach the window means data is flowing before
                // the graphs start, so every chart has a source value.
                Ui.WaitUntil(() => s.Get<float>("DRPM") == 1500);
                s.Show("tabGraph");
                Ui.Run(() =>
                {
                    s.Get<ComboBox>("Graph1").SelectedItem = "RPM";
                    s.Get<ComboBox>("Graph2").SelectedItem = "MAP";
                    s.Get<ComboBox>("Graph3").SelectedItem = "HP [Dyno]";
                    s.Get<ComboBox>("Graph4").SelectedItem = "Inj-MS";
                });
                Assert.Equal("HP [Dyno]", s.Text("G3L"));
                s.Click("Gstart");
                Assert.Equal("Stop", s.Text("Gstart"));
                Assert.True(Ui.Run(() => ScanTool.dynodata.Enabled));
                // One second of graph updates lets each chart collect enough points to draw a
                // visible line.
                System.Threading.Thread.Sleep(1000);
                for (var chart = 1; chart <= 4; chart++)
                    Assert.True(Draws(s.Get<Control>("livegraph" + chart)), "chart " + chart);

                Assert.Equal(1500, FullGraph(s, 1, "RPM"));
                // Below 2 a MAP reading counts as a fraction: 1.2 V draws as 120.
                Assert.Equal(120, FullGraph(s, 2, "MAP"));
                // The host's 3000 rpm and 150 Nm.
                Assert.Equal(64, FullGraph(s, 3, "HP [Dyno]"));
                // Injector values are scaled by 100: 2.5 ms draws as 250.
                Assert.Equal(250, FullGraph(s, 4, "Inj-MS"));

                // A second double-click while one full-screen graph is open must not open another:
                // exactly one LineG remains.
                s.Raise("livegraph1", "OnDoubleClick", System.EventArgs.Empty);
                s.Raise("livegraph2", "OnDoubleClick", System.EventArgs.Empty);
                Assert.Single(Ui.Run(() => Application.OpenForms.OfType<LineG>().ToArray()));
                Ui.Run(() => Application.OpenForms.OfType<LineG>().Single().Close());

                s.Click("Gstart");
                Assert.Equal("Start", s.Text("Gstart"));
                // Stop turns off both the graph timer and the dyno data timer that feeds the HP
                // chart.
                Assert.False(Ui.Run(() => s.Get<Timer>("livegraph").Enabled || ScanTool.dynodata.Enabled));
                s.Raise("livegraph1", "OnDoubleClick", System.EventArgs.Empty);
                Assert.Empty(Ui.Run(() => Application.OpenForms.OfType<LineG>().ToArray()));
            }
        }

        [Fact]
        public void RelativeScaleTakesTheLargestValueOnShowAsItsTop()
        {
            int TopOfLine(ScaleMode mode) => Ui.Run(() =>
            {
                using (var chart = new PerfChart { ScaleMode = mode, Size = new Size(100, 101) })
                using (var picture = new Bitmap(100, 101))
                {
                    chart.AddValue(10);
                    chart.AddValue(40);
                    chart.AddValue(40);
                    chart.DrawToBitmap(picture, new Rectangle(0, 0, 100, 101));
                    // Rows are scanned from the top, so the first lime pixel gives the line's
                    // highest point. With values 10, 40 and 40 in a chart 101 pixels high,
                    // Absolute scaling on 0 to 100 puts 40 at about row 100 − 40 = 60. Relative
                    // scaling stretches the largest value, 40, to the top row, 0.
                    for (var y = 0; y < 101; y++)
                        for (var x = 0; x < 100; x++)
                            if (picture.GetPixel(x, y).ToArgb() == Color.Lime.ToArgb())
                                return y;
                    return -1;
                }
            });

            Assert.InRange(TopOfLine(ScaleMode.Relative), 0, 1);
            Assert.InRange(TopOfLine(ScaleMode.Absolute), 59, 61);
        }
    }
}
