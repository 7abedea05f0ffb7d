using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ScanTool.Tests
{
    /// <summary>Job 3: a SCANTOOL.DAT beside the plug-in, and the rules its texts are read by.</summary>
    public class LanguageTests
    {
        /// <summary>The texts are kept in one static table that the first window fills.</summary>
        private static void ForgetTexts() =>
            ((Dictionary<string, string>)typeof(ScanToolGUI).GetField("StringLookup", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();

        [Fact]
        public void DatFileTextsWinAndMissingEntriesFallBack()
        {
            var dat = Path.Combine(ScanToolGUI.AssemblyDirectory, "SCANTOOL.DAT");
            var embedded = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LANG.txt"));
            using (var zip = ZipFile.Open(dat, ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("LANG.txt").Open()))
                writer.Write("work||Go\nwork||Second\nD||Off<NL>line\nUC||Not in the table\n" + embedded);
            try
            {
                Ui.Run(ForgetTexts);
                // The file is open in another reader that lets nobody write to it, so it can be read but not written.
                using (File.Open(dat, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (var ecu = new Ecu("elm327 rpm=800 codes=P0133,P1234"))
                using (var s = new Session())
                {
                    Assert.Equal("Go", s.Text("work"));
                    Assert.Equal("Off" + Environment.NewLine + "line", s.Text("StatusLabel"));
                    Assert.Equal("Port:", s.Text("descPort"));

                    s.Connect(0, ecu);
                    Ui.WaitUntil(() => s.Get<ListBox>("listBoxPIDs").Items.Contains("--Status--"));
                    s.Show("tabScan");
                    s.Click("ButtonReadCEL");
                    Ui.WaitUntil(() => s.Items("listBoxCEL").Length == 2);
                    Assert.Equal("O2 Sensor Circuit Slow Response Bank 1 Sensor 1", s.Text("txtDTCD"));
                    // A code the table lacks gets the UC text, so it is dropped from the list.
                    Ui.Run(() => s.Get<ListBox>("listBoxCEL").SelectedIndex = 1);
                    Assert.Equal(new[] { "P0133" }, s.Items("listBoxCEL"));
                    Assert.Equal("No Codes", s.Text("txtDTCD"));
                }
            }
            finally
            {
                File.Delete(dat);
                Ui.Run(ForgetTexts);
            }
        }
    }
}
