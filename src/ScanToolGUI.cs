/*
 * Main form of a serial scan tool. On load it reads code tables, language texts and a report
 * header from a zip archive beside the program, taking any that are missing from an embedded copy,
 * then builds a text lookup that labels the controls and tooltips. The port, adapter type, baud
 * rate and other settings are restored at load and saved again when the application exits.
 * Connection state lives in the connected counter and a few flags. Disconnecting, or a serial
 * timeout, closes the port, clears buffers and lists, and resets the form through ELMState and
 * SetupFormForPreConnect. A separate method builds the list of loggable values from per-value
 * support flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.IO.Ports;
using System.ComponentModel;
using System.ComponentModel.Composition.Hosting;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ScanTool
{
    public partial class ScanToolGUI : Form
    {

        #region Public Static Variables
        public static int fullgraphvalue;
        #endregion
        #region Private Variables

        /// <summary>
        /// Set by loadDAT when the external archive holds the matching entry (OBD2.txt, OBD1H.txt,
        /// REPORT.txt, LANG.txt). loadinternal fills only the texts whose flag is still false.
        /// </summary>
        private bool obd2 = false;
        private bool obd1 = false;
        private bool rep = false;
        private bool lang = false;
        private bool debug;
        private string emptyerror = "00000000000000000000000000000000";
        private bool Allowmsg;
        private bool at2;
        private string cmd = "";
        /// <summary>
        /// Connection state read by ELMState: 0 shows disconnected, 1 shows connected, and any
        /// other value shows connecting.
        /// </summary>
        private int connected = 0;
        private bool connectingInProgress = false;
        private readonly List<string> livelist = new List<string>();
        private string EL = "0";
        private string FT = "0";
        public float DECT = 0;
        public float DEngineLoad = 0;
        private string lect = "0";
        public float DIAT = 0;
        private string liat = "0";
        public float DMAP = 0;
        private string lmap = "000";
        public float DO2 = 0;
        private string lo2 = "0";
        public float DRPM = 0;
        private string lrpm = "000";
        public float DKnock = 0;
        private string lKnock = "0";
        public float DBattery = 0;
        private string lBattery = "0";
        public float DSpeed = 0;
        private string lspeed = "0";
        public float DTimingAdvance = 0;
        private string TA = "0";
        public float DTPS = 0;
        private string ltps = "0";
        public float DDuty = 0;
        private string lduty = "0";
        public float DMS = 0;
        private string lms = "0";
        private bool ecuIsAvailable = false;
        private double ELMVER = 0.0;
        private int errorno = 0;
        private int livelistIndex = 0;
        private string lastcmd;
        private int numberOfPromptsSinceInit;
        /// <summary>
        /// Raw texts filled by appending in loadDAT and loadinternal. DtcOBD1H parses OBD1DTCODE as
        /// one code,text pair per line, and BuildLang parses LANG as one key||text pair per line.
        /// </summary>
        private string OBD2DTCODE;
        private string OBD1DTCODE;
        private string LANG;
        private string olddtc;
        /// <summary>
        /// Whole content of REPORT.txt. Unlike the code and language texts it is replaced, not
        /// appended, so the last matching entry read is the one kept.
        /// </summary>
        private string htmlhead;
        private float qd2rpmlow;
        private float qd2rpmhigh;
        private float qd2injlow;
        private float qd2injhigh;
        private int qd2pass;
        private int qd2fast;
        private string qd2cel1;
        private string qd2cel2;
        private string qd2cel3;
        private string qd2cel4;
        /// <summary>
        /// Support flags for the values listed by SETPIDLIST. Only a value of exactly 1 adds the
        /// matching entry; 0 or any other number leaves it out.
        /// </summary>
        private int PID03;
        private int PID04;
        private int PID05;
        private int PID06;
        private int PID0B;
        private int PID0C;
        private int PID0D;
        private int PID0E;
        private int PID0F;
        private int PID11;
        private int PID13;
        private int PID14;
        private int PID1C;
        private ArrayList graphsensors = new ArrayList();

        /// <summary>
        /// Closed by DisconnectAndTidyUp. If it is still null at that point, Close throws a
        /// NullReferenceException, which OnApplicationExit catches.
        /// </summary>
        private SerialPort sp;

        /// <summary>
        /// Holds received serial text between reads. It is emptied on disconnect so that a partial
        /// reply from one session cannot be joined to the next.
        /// </summary>
        private readonly StringBuilder serialBuffer = new StringBuilder();



        /// <summary>
        /// Reset to 0 by every call to ELMState, whichever state it shows.
        /// </summary>
        private int warn = 0;

        #endregion

        #region Controls

        private IContainer components;
        private GroupBox gbConnection;
        private Label h2;
        private Label descRate;
        private Label descPort;
        private ComboBox cbBaud;
        private ComboBox cbPort;
        private TabControl ScanTabs;
        private TabPage tabConnect;
        private TabPage tabScan;
        private TabPage tabLive;
        private Timer tmrSerialTimeout;
        private Timer tmrSerialEvent;
        private Label StatusLabel;
        private TextBox txtDTCD;
        private Button ClearDTC;
        private Button ButtonReadCEL;
        private ListBox listBoxCEL;
        private Button button2;
        private TrackBar trackBar1;
        private Label label8;
        private ListBox listBoxPIDs;
        private Timer livedata;
        private Button work;
        private TabPage tabDebug;
        private GroupBox gbStatus;
        private ListView lvLog;
        private ColumnHeader chLog;
        private Button button14;
        private TextBox textBox3;
        private Button buttonclear;
        private Label label3;
        private Label label2;
        private ListView listViewLive;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader5;
        private Button PrintReport;
        private TabPage tabFlash;
        private Button HFlash;
        private Label revlimitlbl;
        private MaskedTextBox revlimit;
        private CheckBox ResetABS;
        private CheckBox DisableTCC;
        private CheckBox O2Error;
        private CheckBox ClosedLoop;
        private CheckBox SpeedCut;
        private Button SFlash;
        private Label advlabel;
        private Label licencelbl2;
        private Button RFlash;
        private TextBox LicenceKey;
        private Label licencelbl;
        private CheckBox agree;
        private Label warm2;
        private Label warning1;
        private CheckBox logtoguage;
        private Button button1;
        private ToolTip toolTip1;
        private ComboBox cbType;
        private Label descType;
        private Timer tmrOtherTimeout;
        private Button button5;
        private Timer tmrSerialPortListUpdate;
        private TabPage tabGraph;
        private Button Gstart;
        private SpPerfChart.PerfChart livegraph1;
        private ComboBox Graph4;
        private ComboBox Graph3;
        private ComboBox Graph2;
        private ComboBox Graph1;
        private Timer livegraph;
        private SpPerfChart.PerfChart livegraph4;
        private SpPerfChart.PerfChart livegraph3;
        private SpPerfChart.PerfChart livegraph2;
        private Label G4L;
        private Label G3L;
        private Label G2L;
        private Label G1L;
        private GroupBox groupBox1;
        private CheckBox TEMPAS;
        private CheckBox SPEEDAS;
        private CheckBox O2AFR;
        private CheckBox MAPAS;
        private TabPage tabTable;
        private GroupBox groupBox2;
        private ComboBox comboY;
        private Label labely;
        private ComboBox comboX;
        private Label labelx;
        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn Column2;
        private DataGridViewTextBoxColumn Column3;
        private DataGridViewTextBoxColumn Column4;
        private DataGridViewTextBoxColumn Column5;
        private DataGridViewTextBoxColumn Column6;
        private DataGridViewTextBoxColumn Column7;
        private DataGridViewTextBoxColumn Column8;
        private DataGridViewTextBoxColumn Column9;
        private DataGridViewTextBoxColumn Column10;
        private Button ClearTable;
        private Button StopTable;
        private Button StartTable;
        private Button SaveTable;
        private Button LoadTable;
        private Button LoadTableTemp;
        private ComboBox comboV;
        private Label labelL;
        private CheckBox BlueTooth;
        private Label TTS;
        private Timer trace;

        #endregion

        /// <summary>
        /// Hooking Application.ApplicationExit, not a form event, ties the disconnect and the
        /// settings save to the application shutting down.
        /// </summary>
        public ScanToolGUI()
        {
            Application.ApplicationExit += OnApplicationExit;
            InitializeComponent();
        }




        public static string AssemblyDirectory
        {
            get
            {
                var codeBase = Assembly.GetExecutingAssembly().CodeBase;
                var uri = new UriBuilder(codeBase);
                var path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }

        /// <summary>
        /// Runs at shutdown. Setting connected to 0 and calling ELMState again leaves the form in
        /// its disconnected look. Any exception from the disconnect is swallowed, so SaveSettings
        /// still runs afterwards.
        /// </summary>
        private void OnApplicationExit(object sender, EventArgs e)
        {
            try
            { DisconnectAndTidyUp();
               connected = 0;
               ELMState();
            }
            catch
            {
                // ignored
            }
            SaveSettings();
        }

        /// <summary>
        /// Copies the current control values into the user settings and writes them out. It is
        /// called at exit and, per the note in ScanToolGUI_Load, from the pickers' change handlers.
        /// </summary>
        private void SaveSettings()
        {
            Properties.Settings.Default.LogGauges = logtoguage.Checked;
            Properties.Settings.Default.RefreshRate = trackBar1.Value;
            Properties.Settings.Default.FlashAgree = agree.Checked;
            Properties.Settings.Default.FlashLicence = LicenceKey.Text;


            // An index of -1 means nothing is picked. Skipping it keeps the last valid choice
            // stored instead of a value that could not be restored.
            if (cbPort.SelectedIndex!=-1)
            Properties.Settings.Default.Port = cbPort.SelectedIndex;
            if(cbType.SelectedIndex!=-1)
                Properties.Settings.Default.ConType = cbType.SelectedIndex;
            if (cbBaud.SelectedIndex != -1)
                Properties.Settings.Default.Baud = cbBaud.SelectedIndex;

            //save these settings!
            Properties.Settings.Default.Save();
        }


        /// <summary>
        /// The order matters. loadDAT must fill LANG before BuildLang parses it, and BuildLang must
        /// run before controllang and every later SETLANG call, or they all get the fallback text.
        /// </summary>
        private void ScanToolGUI_Load(object sender, EventArgs e)
        {
            loadDAT();
            BuildLang();
            controllang();
            // Read before any picker is set: each picker's change handler saves every setting
            // from the controls, which still hold their designer values here.
            var logGauges = Properties.Settings.Default.LogGauges;
            var refreshRate = Properties.Settings.Default.RefreshRate;
            var flashLicence = Properties.Settings.Default.FlashLicence;
            var flashAgree = Properties.Settings.Default.FlashAgree;
            refreshports();
            addd2list();
            // These three tabs start hidden. Only the flash tab can come back here, and only when
            // label3 already reads the FFS text; DisconnectAndTidyUp removes it again.
            ScanTabs.TabPages.Remove(tabDebug);
            ScanTabs.TabPages.Remove(tabFlash);
            ScanTabs.TabPages.Remove(tabTable);
            if (label3.Text == SETLANG("FFS"))
            {
                ScanTabs.TabPages.Add(tabFlash);
            }
            logtoguage.Checked = logGauges;
            // label8 is refreshed by hand right after, so it shows the restored rate.
            trackBar1.Value = refreshRate;
            label8.Text = SETLANG("RR") + trackBar1.Value;
            LicenceKey.Text = flashLicence;
            agree.Checked = flashAgree;
            // Setting SelectedIndex beyond the current item count throws, for example when fewer
            // ports exist than when the index was saved. The catch keeps loading going; only the
            // port failure is logged.
            try {cbPort.SelectedIndex = Properties.Settings.Default.Port;}
            catch {Log(SETLANG("ELPS"));}
            try { cbType.SelectedIndex = Properties.Settings.Default.ConType; }
            catch{}
            try { cbBaud.SelectedIndex = Properties.Settings.Default.Baud; } catch { }
            Licencecheck();
            // Started only now: its port pick saves the settings, which must be restored first.
            tmrSerialPortListUpdate.Enabled = true;
        }


        /// <summary>
        /// Replaces each control caption and tooltip with its entry from the language lookup. A key
        /// that is missing shows the fallback text instead. Tooltips are switched off while their
        /// texts are replaced and switched on again at the end.
        /// </summary>
        private void controllang()
        {
            button2.Text =SETLANG("SLG");
            gbConnection.Text = SETLANG("gbConnection");
            work.Text = SETLANG("work");
            ButtonReadCEL.Text = SETLANG("ButtonReadCEL");
            PrintReport.Text = SETLANG("PrintReport");
            BlueTooth.Text = SETLANG("BlueTooth");
            ClearDTC.Text = SETLANG("ClearDTC");
            button1.Text = SETLANG("button1");
            logtoguage.Text = SETLANG("logtoguage");
            MAPAS.Text = SETLANG("MAPAS");
            O2AFR.Text = SETLANG("O2AFR");
            SPEEDAS.Text = SETLANG("SPEEDAS");
            TEMPAS.Text = SETLANG("TEMPAS");
            Gstart.Text = SETLANG("Gstarts");
            groupBox2.Text = SETLANG("groupBox2");
            LoadTableTemp.Text = SETLANG("LoadTableTemp");
            LoadTable.Text = SETLANG("LoadTable");
            SaveTable.Text = SETLANG("SaveTable");
            labelx.Text = SETLANG("labelx");
            labely.Text = SETLANG("labely");
            labelL.Text = SETLANG("labelv");
            ClearTable.Text = SETLANG("ClearTable");
            StopTable.Text = SETLANG("StopTable");
            StartTable.Text = SETLANG("StartTable");
            SpeedCut.Text = SETLANG("SpeedCut");
            ClosedLoop.Text = SETLANG("ClosedLoop");
            O2Error.Text = SETLANG("O2Error");
            DisableTCC.Text = SETLANG("DisableTCC");
            ResetABS.Text = SETLANG("ResetABS");
            RFlash.Text = SETLANG("RFlash");
            SFlash.Text = SETLANG("SFlash");
            HFlash.Text = SETLANG("HFlash");
            warning1.Text = SETLANG("warning1");
            warm2.Text = SETLANG("warm2");
            licencelbl2.Text = SETLANG("licencelbl2");
            licencelbl.Text = SETLANG("licencelbl");
            agree.Text = SETLANG("agree");
            label2.Text = SETLANG("A");
            label3.Text = SETLANG("F");
            StatusLabel.Text = SETLANG("D");
            groupBox1.Text = SETLANG("groupBox1");

            descPort.Text = SETLANG("P");
            descRate.Text = SETLANG("R");
            descType.Text = SETLANG("T");
            TTS.Text = SETLANG("TTS");
            //tooltips
            toolTip1.Active = false;
            toolTip1.SetToolTip(TTS, SETLANG("TTStt"));
            toolTip1.SetToolTip(BlueTooth, SETLANG("BlueToothtt"));
            toolTip1.SetToolTip(cbPort, SETLANG("cbPorttt"));
            toolTip1.SetToolTip(work, SETLANG("worktt"));
            toolTip1.SetToolTip(cbBaud, SETLANG("cbBaudtt"));
            toolTip1.SetToolTip(cbType, SETLANG("cbTypett"));
            toolTip1.SetToolTip(label2, SETLANG("label2tt"));
            toolTip1.SetToolTip(label3, SETLANG("label3tt"));
            toolTip1.SetToolTip(StatusLabel, SETLANG("StatusLabeltt"));
            toolTip1.SetToolTip(listBoxCEL, SETLANG("listBoxCELtt"));
            toolTip1.SetToolTip(txtDTCD, SETLANG("txtDTCDtt"));
            toolTip1.SetToolTip(ButtonReadCEL, SETLANG("ButtonReadCELtt"));
            toolTip1.SetToolTip(PrintReport, SETLANG("PrintReporttt"));
            toolTip1.SetToolTip(ClearDTC, SETLANG("ClearDTCtt"));
            toolTip1.SetToolTip(listBoxPIDs, SETLANG("listBoxPIDstt"));
            toolTip1.SetToolTip(listViewLive, SETLANG("listViewLivett"));
            toolTip1.SetToolTip(button1, SETLANG("button1tt"));
            toolTip1.SetToolTip(logtoguage, SETLANG("logtoguagett"));
            toolTip1.SetToolTip(button2, SETLANG("button2tt"));
            toolTip1.SetToolTip(trackBar1, SETLANG("trackBar1tt"));
            toolTip1.SetToolTip(MAPAS, SETLANG("MAPAStt"));
            toolTip1.SetToolTip(O2AFR, SETLANG("O2AFRtt"));
            toolTip1.SetToolTip(SPEEDAS, SETLANG("SPEEDAStt"));
            toolTip1.SetToolTip(TEMPAS, SETLANG("TEMPAStt"));
            toolTip1.SetToolTip(Graph1, SETLANG("Graph1tt"));
            toolTip1.SetToolTip(Graph2, SETLANG("Graph2tt"));
            toolTip1.SetToolTip(Graph3, SETLANG("Graph3tt"));
            toolTip1.SetToolTip(Graph4, SETLANG("Graph4tt"));
            toolTip1.SetToolTip(Gstart, SETLANG("Gstarttt"));
            toolTip1.SetToolTip(LoadTableTemp, SETLANG("LoadTableTemptt"));
            toolTip1.SetToolTip(LoadTable, SETLANG("LoadTablett"));
            toolTip1.SetToolTip(SaveTable, SETLANG("SaveTablett"));
            toolTip1.SetToolTip(comboX, SETLANG("comboXtt"));
            toolTip1.SetToolTip(comboY, SETLANG("comboYtt"));
            toolTip1.SetToolTip(comboV, SETLANG("comboVtt"));
            toolTip1.SetToolTip(ClearTable, SETLANG("ClearTablett"));
            toolTip1.SetToolTip(StopTable, SETLANG("StopTablett"));
            toolTip1.SetToolTip(StartTable, SETLANG("StartTablett"));
            toolTip1.SetToolTip(SpeedCut, SETLANG("SpeedCuttt"));
            toolTip1.SetToolTip(ClosedLoop, SETLANG("ClosedLooptt"));
            toolTip1.SetToolTip(O2Error, SETLANG("O2Errortt"));
            toolTip1.SetToolTip(DisableTCC, SETLANG("DisableTCCtt"));
            toolTip1.SetToolTip(ResetABS, SETLANG("ResetABStt"));
            toolTip1.SetToolTip(revlimit, SETLANG("revlimittt"));
            toolTip1.SetToolTip(RFlash, SETLANG("RFlashtt"));
            toolTip1.SetToolTip(SFlash, SETLANG("SFlashtt"));
            toolTip1.SetToolTip(HFlash, SETLANG("HFlashtt"));
            toolTip1.SetToolTip(LicenceKey, SETLANG("LicenceKeytt"));
            toolTip1.SetToolTip(agree, SETLANG("agreett"));
            toolTip1.Active = true;


        }

        /// <summary>
        /// Static lookup into StringLookup. It must run after BuildLang, otherwise every key returns the
        /// fallback text. "&lt;NL&gt;" in a text becomes a real line break, so one archive line can
        /// hold several.
        /// </summary>
        private static string SETLANG(string lan)
        {
            string res;
            if (StringLookup.TryGetValue(lan, out res))
            {
                return Regex.Replace(res, "<NL>", Environment.NewLine);
            }
            return "No Lang File";
        }


        /// <summary>
        /// Looks up the text for a code in OBD1DTCODE. It rebuilds the code-to-text dictionary on
        /// every call and falls back to the UC text when the code is not found.
        /// </summary>
        private string DtcOBD1H(string dtc)
        {
            Dictionary<string, string> tempFT1 = new Dictionary<string, string>();
            string res;
            try
            {
                // One try wraps the whole loop. A line with no comma, or a code already added,
                // throws and ends the parse there, while pairs added before that line stay usable.
                // A trailing empty line ends it harmlessly at the end. Only the first two comma
                // fields are used, so "12,Text" maps "12" to "Text", and any text after a second
                // comma is dropped.
                string[] lines = OBD1DTCODE.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
                int line = 0;
                foreach (string _ in lines)
                {
                    string[] code = lines[line].Split(new[] { "," }, StringSplitOptions.None);
                    tempFT1.Add(code[0], code[1]);
                    line++;
                }
            }
            catch
            {
                // ignored
            }

            // The lookup is exact and case-sensitive on the first field, so stray spaces around a
            // code in the file stop it from matching.
            if (tempFT1.TryGetValue(dtc, out res))
            {
                return res;
            }
            return SETLANG("UC");
        }

        /// <summary>
        /// Parses LANG into the static StringLookup, one key||text pair per line. For example,
        /// "KEY||First&lt;NL&gt;Second" stores KEY with that text, and SETLANG later turns
        /// &lt;NL&gt; into a line break.
        /// </summary>
        private void BuildLang()
        {
            string[] lines = LANG.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
            int line = 0;
            foreach (string _ in lines)
            {
                // Any text after a second "||" is dropped, because only code[0] and code[1] are
                // stored.
                string[] code = lines[line].Split(new[] { "||" }, StringSplitOptions.None);
                try
                {
                    // The try sits inside the loop, so a line with no "||" or a repeated key is
                    // skipped on its own. The first text given for a key is kept.
                    StringLookup.Add(code[0], code[1]);
                }
                catch
                {
                    // ignored
                }

                line++;
            }
        }

        /// <summary>
        /// Fills the four texts from SCANTOOL.DAT next to the program when the file exists. Entries
        /// are decoded as ISO-8859-1, and any text still missing afterwards comes from the embedded
        /// archive.
        /// </summary>
        private void loadDAT()
        {
            string extDAT = AssemblyDirectory + "\\" + "SCANTOOL.DAT";
            if (File.Exists(extDAT))
            {
                using (FileStream zipToOpen = new FileStream(extDAT, FileMode.Open, FileAccess.Read))
                {
                    using (ZipArchive archive = new ZipArchive(zipToOpen, ZipArchiveMode.Read))
                    {


                        // Entries are matched by file name only, so an entry in a subfolder of the
                        // archive counts too. Several matching entries are concatenated, since
                        // each read is appended.
                        foreach (ZipArchiveEntry entry in archive.Entries)
                        {
                            if (entry.Name == "OBD2.txt")
                            {
                                obd2 = true;
                                using (Stream s = entry.Open())
                                {
                                    using (StreamReader sr = new StreamReader(s, Encoding.GetEncoding("iso-8859-1")))
                                    {
                                        OBD2DTCODE += sr.ReadToEnd();
                                    }
                                }
                            }

                            if (entry.Name == "OBD1H.txt")
                            {
                                obd1 = true;
                                using (Stream s = entry.Open())
                                {
                                    using (StreamReader sr = new StreamReader(s, Encoding.GetEncoding("iso-8859-1")))
                                    {
                                        OBD1DTCODE += sr.ReadToEnd();
                                    }
                                }
                            }
                            if (entry.Name == "LANG.txt")
                            {
                                lang = true;
                                using (Stream s = entry.Open())
                                {
                                    using (StreamReader sr = new StreamReader(s, Encoding.GetEncoding("iso-8859-1")))
                                    {
                                        LANG += sr.ReadToEnd();
                                    }
                                }
                            }
                            if (entry.Name == "REPORT.txt")
                            {
                                rep = true;
                                var line = "";
                                using (Stream s = entry.Open())
                                {
                                    using (StreamReader sr = new StreamReader(s, Encoding.GetEncoding("iso-8859-1")))
                                    {
                                        line += sr.ReadToEnd();
                                    }
                                }

                                htmlhead = line;
                                line = "";
                            }

                        }
                    }
                }
                // If even one of the four texts was absent, the embedded archive is opened. Thanks
                // to the flags, it adds only the missing texts and leaves the ones read from the
                // external file untouched.
                if (!obd2 || !obd1 || !rep || !lang)
                {
                    loadinternal();
                }
            }
            else
            {
                loadinternal();
            }


        }

        /// <summary>
        /// Reads the same four entries from the SCANTOOL resource bytes, skipping any whose flag
        /// loadDAT already set. Unlike loadDAT, it leaves the flags unchanged.
        /// </summary>
        private void loadinternal()
        {

            using (ZipArchive archive = new ZipArchive(new MemoryStream(Properties.Resources.SCANTOOL), ZipArchiveMode.Read))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    if (entry.Name == "OBD2.txt" && !obd2)
                    {
                        using (Stream s = entry.Open())
                        {
                            // No encoding is passed here, so StreamReader decodes as UTF-8 unless
                            // a byte order mark says otherwise. The external file, by contrast, is
                            // read as ISO-8859-1.
                            using (StreamReader sr = new StreamReader(s))
                            {
                                OBD2DTCODE += sr.ReadToEnd();
                            }
                        }
                    }

                    if (entry.Name == "OBD1H.txt" && !obd1)
                    {
                        using (Stream s = entry.Open())
                        {
                            using (StreamReader sr = new StreamReader(s))
                            {
                                OBD1DTCODE += sr.ReadToEnd();
                            }
                        }
                    }
                    if (entry.Name == "LANG.txt" && !lang)
                    {
                        using (Stream s = entry.Open())
                        {
                            using (StreamReader sr = new StreamReader(s))
                            {
                                LANG += sr.ReadToEnd();
                            }
                        }
                    }
                    if (entry.Name == "REPORT.txt" && !rep)
                    {
                        var line = "";
                        using (Stream s = entry.Open())
                        {
                            using (StreamReader sr = new StreamReader(s))
                            {
                                line += sr.ReadToEnd();
                            }
                        }

                        htmlhead = line;
                        line = "";
                    }

                }
            }
        }
        #region Serial

        /// <summary>
        /// Fires when the serial timeout timer runs out and switches the timer off, so each start
        /// produces one timeout.
        /// </summary>
        private void tmrSerialTimeout_Tick(object sender, EventArgs e)
        {
            LogError(SETLANG("STO")); /* connection timeout-resetting */
            tmrSerialTimeout.Enabled = false;
            ScanTabs.SelectedIndex = 0; /* jump back to the connection tab */
            DisconnectAndTidyUp();
            // Set after DisconnectAndTidyUp on purpose, because that call goes through ELMState,
            // which sets the title to the STD text. Setting it earlier would be overwritten.
            Text = SETLANG("STTO");
        }
        /// <summary>
        /// Closes the port and returns every connection flag, display list and picker to the
        /// pre-connect state. It is used by the serial timeout and at application exit.
        /// </summary>
        private void DisconnectAndTidyUp()
        {
            sp.Close();
            serialBuffer.Clear();
            connectingInProgress = false;
            ecuIsAvailable = false;
            // connected must be 0 before ELMState runs, so that ELMState takes its disconnected
            // branch: it stops the livedata and tmrOtherTimeout timers and shows the pickers
            // again.
            connected = 0;
            // Adapter types 0 to 3 all refresh the state display. With no type picked (index -1),
            // ELMState is not called here.
            switch (cbType.SelectedIndex)
            {
                case 0:
                    ELMState();
                    break;
                case 1:
                    ELMState();
                    break;
                case 2:
                    ELMState();
                    break;
                case 3:
                    ELMState();
                    break;
            }


            
            // Clearing olddtc together with the code list and description means the next read
            // starts from nothing.
            olddtc = "";
            txtDTCD.Text = "";
            listBoxCEL.Items.Clear();
            listBoxPIDs.Items.Clear();
            SetupFormForPreConnect();
            label2.Text = SETLANG("A");
            ScanTabs.TabPages.Remove(tabFlash);
        }
        /// <summary>
        /// Shows the port, baud and type pickers again. h2 gets the T1 text for type 0 and the T2
        /// text for types 1 to 3; with no type picked it is left unchanged. SetupFormForPostConnect
        /// is its counterpart.
        /// </summary>
        private void SetupFormForPreConnect()
        {

            cbBaud.Visible = true;
            cbPort.Visible = true;
            cbType.Visible = true;
            switch (cbType.SelectedIndex)
            {
                case 0:
                    h2.Text = SETLANG("T1");
                    break;
                case 1:
                    h2.Text = SETLANG("T2");
                    break;
                case 2:
                    h2.Text = SETLANG("T2");
                    break;
                case 3:
                    h2.Text = SETLANG("T2");
                    break;
            }
            descPort.Text = SETLANG("P");
            descRate.Text = SETLANG("R");
            descType.Text = SETLANG("T");
        }


        /// <summary>
        /// Maps connected to the title, the status label and the timers. Only a connected session
        /// with adapter type 0 runs tmrOtherTimeout; the other two branches switch it off.
        /// </summary>
        private void ELMState()
        {
            // Disconnected: the livedata timer is stopped and the pickers are shown, so a new
            // port, baud rate or type can be chosen.
            if (connected == 0)
            {
                Text = SETLANG("STD");
                livedata.Enabled = false;
                cbBaud.Visible = true;
                cbPort.Visible = true;
                cbType.Visible = true;

                StatusLabel.Text = SETLANG("D");
                label3.Text = SETLANG("F");
                tmrOtherTimeout.Enabled = false;
            }
            else if (connected == 1)
            {
                Text = SETLANG("STC");
                StatusLabel.Text = SETLANG("C");
                if (cbType.SelectedIndex == 0)
                {
                    tmrOtherTimeout.Enabled = true;
                }
            }
            else
            {
                StatusLabel.Text = SETLANG("CING");
                Text = SETLANG("CING");
                tmrOtherTimeout.Enabled = false;
            }

            warn = 0;
        }


        /// <summary>
        /// Hides the port, baud and type pickers and sets h2 to the connected text: CT1 for type 0,
        /// CT2 for types 1 to 3. SetupFormForPreConnect shows the pickers again.
        /// </summary>
        private void SetupFormForPostConnect()
        {

            cbBaud.Visible = false;
            cbPort.Visible = false;
            cbType.Visible = false;
            switch (cbType.SelectedIndex)
            {
                case 0:
                    h2.Text = SETLANG("CT1");
                    break;
                case 1:
                    h2.Text = SETLANG("CT2");
                    break;
                case 2:
                    h2.Text = SETLANG("CT2");
                    break;
                case 3:
                    h2.Text = SETLANG("CT2");
                    break;
            }

        }

        #endregion


        /// <summary>
        /// Keeps only ASCII letters, digits, '.' and '_'. For example, "A-1 b.c" becomes "A1b.c".
        /// Accented letters and spaces are dropped, an empty string gives an empty string, and a
        /// null string throws when the loop starts.
        /// </summary>
        public static string RemoveSpecialCharacters(string str)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in str)
            {
                if (c >= '0' && c <= '9' || c >= 'A' && c <= 'Z' || c >= 'a' && c <= 'z' || c == '.' || c == '_')
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Rebuilds the value list from scratch each call, so flags changed since the last call are
        /// reflected.
        /// </summary>
        private void SETPIDLIST()
        {
            listBoxPIDs.Items.Clear();
            // The two header rows are list items like any other, so index 0 is "--Loggable--"
            // rather than a value, and Battery is listed without any flag check.
            listBoxPIDs.Items.Add("--Loggable--");
            listBoxPIDs.Items.Add("Battery");
            if (PID0B == 1) { listBoxPIDs.Items.Add("MAP"); }
            if (PID0C == 1) { listBoxPIDs.Items.Add("RPM"); }
            if (PID14 == 1) { listBoxPIDs.Items.Add("O2"); }
            if (PID11 == 1) { listBoxPIDs.Items.Add("TPS"); }
            if (PID0D == 1) { listBoxPIDs.Items.Add("Speed"); }
            if (PID0F == 1) { listBoxPIDs.Items.Add("IAT"); }
            if (PID05 == 1) { listBoxPIDs.Items.Add("ECT"); }
            if (PID0E == 1) { listBoxPIDs.Items.Add("Timing Advance"); }
            if (PID04 == 1) { listBoxPIDs.Items.Add("Engine Load"); }
            if (PID06 == 1) { listBoxPIDs.Items.Add("Short Term Fuel Trim"); }
            listBoxPIDs.Items.Add("--Status--");
            if (PID03 == 1) { listBoxPIDs.Items.Add("Fuel System Status"); }
            if (PID13 == 1) { listBoxPIDs.Items.Add("Oxygen Sensors Present"); }
            if (PID1C == 1) { listBoxPIDs.Items.Add("OBD Compliance"); }
        }
    }
}
