using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SpPerfChart
{
    /// <summary>
    /// Draws the latest values given to AddValue as a line over a grid. The newest value is at the
    /// right edge and older ones move left as new ones arrive. Absolute scale runs from 0 to 100;
    /// Relative scale runs from 0 to the largest value on show.
    /// </summary>
    public class PerfChart : UserControl
    {
        private const int ValueSpacing = 5;
        private const int GridSpacing = 20;
        private readonly List<int> values = new List<int>();
        private int gridOffset;

        public PerfChart()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
            BackColor = Color.Black;
        }

        public ScaleMode ScaleMode { get; set; } = ScaleMode.Absolute;

        public void AddValue(int value)
        {
            values.Insert(0, value);
            // Only the values that fit across the control are kept.
            var fit = Width / ValueSpacing + 2;
            if (values.Count > fit)
                values.RemoveRange(fit, values.Count - fit);
            gridOffset = (gridOffset + ValueSpacing) % GridSpacing;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            using (var grid = new Pen(Color.DarkGreen))
            {
                for (var x = Width - 1 - gridOffset; x >= 0; x -= GridSpacing)
                    g.DrawLine(grid, x, 0, x, Height);
                for (var y = 0; y < Height; y += GridSpacing)
                    g.DrawLine(grid, 0, y, Width, y);
            }

            var top = 100;
            if (ScaleMode == ScaleMode.Relative)
            {
                top = 1;
                foreach (var v in values)
                    if (v > top) top = v;
            }

            using (var line = new Pen(Color.Lime, 2))
            {
                for (var i = 1; i < values.Count; i++)
                {
                    g.DrawLine(line, Width - 1 - (i - 1) * ValueSpacing, YOf(values[i - 1], top),
                        Width - 1 - i * ValueSpacing, YOf(values[i], top));
                }
            }
        }

        private int YOf(int value, int top)
        {
            if (value < 0) value = 0;
            if (value > top) value = top;
            // One pixel is kept clear at the top and bottom so that a line at either end shows.
            return Height - 2 - (int)((long)value * (Height - 3) / top);
        }
    }
}
