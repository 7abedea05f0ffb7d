using System;
using System.Drawing;
using System.Windows.Forms;

namespace ScanTool
{
    /// <summary>
    /// The full-screen graph of one source: titled with ScanToolGUI.fullgraphstring and fed
    /// ScanToolGUI.fullgraphvalue on its own timer. Closing it lets another one open.
    /// </summary>
    public class LineG : Form
    {
        private readonly SpPerfChart.PerfChart chart = new SpPerfChart.PerfChart();
        private readonly Timer feed = new Timer();

        public LineG()
        {
            Text = ScanToolGUI.fullgraphstring;
            ClientSize = new Size(800, 400);
            chart.Dock = DockStyle.Fill;
            chart.ScaleMode = SpPerfChart.ScaleMode.Relative;
            Controls.Add(chart);
            feed.Interval = 100;
            feed.Tick += (sender, e) => chart.AddValue(ScanToolGUI.fullgraphvalue);
            feed.Enabled = true;
            FormClosed += LineG_FormClosed;
        }

        private void LineG_FormClosed(object sender, FormClosedEventArgs e)
        {
            feed.Enabled = false;
            feed.Dispose();
            ScanToolGUI.fullgraphs = 0;
        }
    }
}
