/*
 * Static state shared by all ScanToolGUI instances: a graph string, a graph count, and a
 * string-to-string lookup table.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO.Compression;
using System.Collections.Generic;

namespace ScanTool
{
    public partial class ScanToolGUI : Form
    {
        public static string fullgraphstring = "";
        public static int fullgraphs;
        static Dictionary<string, string> StringLookup = new Dictionary<string, string>();

    }
}
