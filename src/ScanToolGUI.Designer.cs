namespace ScanTool
{
    partial class ScanToolGUI
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gbConnection = new System.Windows.Forms.GroupBox();
            this.h2 = new System.Windows.Forms.Label();
            this.descRate = new System.Windows.Forms.Label();
            this.descPort = new System.Windows.Forms.Label();
            this.cbBaud = new System.Windows.Forms.ComboBox();
            this.cbPort = new System.Windows.Forms.ComboBox();
            this.ScanTabs = new System.Windows.Forms.TabControl();
            this.tabConnect = new System.Windows.Forms.TabPage();
            this.tabScan = new System.Windows.Forms.TabPage();
            this.tabLive = new System.Windows.Forms.TabPage();
            this.tmrSerialTimeout = new System.Windows.Forms.Timer(this.components);
            this.tmrSerialEvent = new System.Windows.Forms.Timer(this.components);
            this.StatusLabel = new System.Windows.Forms.Label();
            this.txtDTCD = new System.Windows.Forms.TextBox();
            this.ClearDTC = new System.Windows.Forms.Button();
            this.ButtonReadCEL = new System.Windows.Forms.Button();
            this.listBoxCEL = new System.Windows.Forms.ListBox();
            this.button2 = new System.Windows.Forms.Button();
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.label8 = new System.Windows.Forms.Label();
            this.listBoxPIDs = new System.Windows.Forms.ListBox();
            this.livedata = new System.Windows.Forms.Timer(this.components);
            this.work = new System.Windows.Forms.Button();
            this.tabDebug = new System.Windows.Forms.TabPage();
            this.gbStatus = new System.Windows.Forms.GroupBox();
            this.lvLog = new System.Windows.Forms.ListView();
            this.chLog = new System.Windows.Forms.ColumnHeader();
            this.button14 = new System.Windows.Forms.Button();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.buttonclear = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.listViewLive = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.PrintReport = new System.Windows.Forms.Button();
            this.tabFlash = new System.Windows.Forms.TabPage();
            this.HFlash = new System.Windows.Forms.Button();
            this.revlimitlbl = new System.Windows.Forms.Label();
            this.revlimit = new System.Windows.Forms.MaskedTextBox();
            this.ResetABS = new System.Windows.Forms.CheckBox();
            this.DisableTCC = new System.Windows.Forms.CheckBox();
            this.O2Error = new System.Windows.Forms.CheckBox();
            this.ClosedLoop = new System.Windows.Forms.CheckBox();
            this.SpeedCut = new System.Windows.Forms.CheckBox();
            this.SFlash = new System.Windows.Forms.Button();
            this.advlabel = new System.Windows.Forms.Label();
            this.licencelbl2 = new System.Windows.Forms.Label();
            this.RFlash = new System.Windows.Forms.Button();
            this.LicenceKey = new System.Windows.Forms.TextBox();
            this.licencelbl = new System.Windows.Forms.Label();
            this.agree = new System.Windows.Forms.CheckBox();
            this.warm2 = new System.Windows.Forms.Label();
            this.warning1 = new System.Windows.Forms.Label();
            this.logtoguage = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cbType = new System.Windows.Forms.ComboBox();
            this.descType = new System.Windows.Forms.Label();
            this.tmrOtherTimeout = new System.Windows.Forms.Timer(this.components);
            this.button5 = new System.Windows.Forms.Button();
            this.tmrSerialPortListUpdate = new System.Windows.Forms.Timer(this.components);
            this.tabGraph = new System.Windows.Forms.TabPage();
            this.Gstart = new System.Windows.Forms.Button();
            this.livegraph1 = new SpPerfChart.PerfChart();
            this.Graph4 = new System.Windows.Forms.ComboBox();
            this.Graph3 = new System.Windows.Forms.ComboBox();
            this.Graph2 = new System.Windows.Forms.ComboBox();
            this.Graph1 = new System.Windows.Forms.ComboBox();
            this.livegraph = new System.Windows.Forms.Timer(this.components);
            this.livegraph4 = new SpPerfChart.PerfChart();
            this.livegraph3 = new SpPerfChart.PerfChart();
            this.livegraph2 = new SpPerfChart.PerfChart();
            this.G4L = new System.Windows.Forms.Label();
            this.G3L = new System.Windows.Forms.Label();
            this.G2L = new System.Windows.Forms.Label();
            this.G1L = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.TEMPAS = new System.Windows.Forms.CheckBox();
            this.SPEEDAS = new System.Windows.Forms.CheckBox();
            this.O2AFR = new System.Windows.Forms.CheckBox();
            this.MAPAS = new System.Windows.Forms.CheckBox();
            this.tabTable = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.comboY = new System.Windows.Forms.ComboBox();
            this.labely = new System.Windows.Forms.Label();
            this.comboX = new System.Windows.Forms.ComboBox();
            this.labelx = new System.Windows.Forms.Label();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column10 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ClearTable = new System.Windows.Forms.Button();
            this.StopTable = new System.Windows.Forms.Button();
            this.StartTable = new System.Windows.Forms.Button();
            this.SaveTable = new System.Windows.Forms.Button();
            this.LoadTable = new System.Windows.Forms.Button();
            this.LoadTableTemp = new System.Windows.Forms.Button();
            this.comboV = new System.Windows.Forms.ComboBox();
            this.labelL = new System.Windows.Forms.Label();
            this.BlueTooth = new System.Windows.Forms.CheckBox();
            this.TTS = new System.Windows.Forms.Label();
            this.trace = new System.Windows.Forms.Timer(this.components);
            this.gbConnection.SuspendLayout();
            this.ScanTabs.SuspendLayout();
            this.tabConnect.SuspendLayout();
            this.tabScan.SuspendLayout();
            this.tabLive.SuspendLayout();
            this.tabDebug.SuspendLayout();
            this.gbStatus.SuspendLayout();
            this.tabFlash.SuspendLayout();
            this.tabGraph.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabTable.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // gbConnection
            // 
            this.gbConnection.Controls.Add(this.h2);
            this.gbConnection.Controls.Add(this.cbBaud);
            this.gbConnection.Controls.Add(this.cbPort);
            this.gbConnection.Controls.Add(this.work);
            this.gbConnection.Controls.Add(this.cbType);
            this.gbConnection.Controls.Add(this.descRate);
            this.gbConnection.Controls.Add(this.descPort);
            this.gbConnection.Controls.Add(this.descType);
            this.gbConnection.Controls.Add(this.BlueTooth);
            this.gbConnection.Location = new System.Drawing.Point(8, 8);
            this.gbConnection.Name = "gbConnection";
            this.gbConnection.Size = new System.Drawing.Size(400, 240);
            this.gbConnection.TabIndex = 0;
            this.gbConnection.TabStop = false;
            // 
            // h2
            // 
            this.h2.Location = new System.Drawing.Point(10, 20);
            this.h2.Name = "h2";
            this.h2.Size = new System.Drawing.Size(380, 50);
            this.h2.TabIndex = 0;
            // 
            // descRate
            // 
            this.descRate.Location = new System.Drawing.Point(10, 110);
            this.descRate.Name = "descRate";
            this.descRate.Size = new System.Drawing.Size(380, 20);
            this.descRate.TabIndex = 3;
            // 
            // descPort
            // 
            this.descPort.Location = new System.Drawing.Point(10, 80);
            this.descPort.Name = "descPort";
            this.descPort.Size = new System.Drawing.Size(380, 20);
            this.descPort.TabIndex = 1;
            // 
            // cbBaud
            // 
            this.cbBaud.Location = new System.Drawing.Point(110, 107);
            this.cbBaud.Name = "cbBaud";
            this.cbBaud.Size = new System.Drawing.Size(160, 21);
            this.cbBaud.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBaud.FormattingEnabled = true;
            this.cbBaud.Items.AddRange(new object[] {
                        "9600",
                        "19200",
                        "38400",
                        "57600",
                        "115200"});
            this.cbBaud.TabIndex = 4;
            this.cbBaud.SelectedIndexChanged += new System.EventHandler(this.cbBaud_SelectedIndexChanged);
            // 
            // cbPort
            // 
            this.cbPort.Location = new System.Drawing.Point(110, 77);
            this.cbPort.Name = "cbPort";
            this.cbPort.Size = new System.Drawing.Size(160, 21);
            this.cbPort.FormattingEnabled = true;
            this.cbPort.TabIndex = 2;
            this.cbPort.SelectedIndexChanged += new System.EventHandler(this.cbPort_SelectedIndexChanged);
            // 
            // ScanTabs
            // 
            this.ScanTabs.Controls.Add(this.tabConnect);
            this.ScanTabs.Controls.Add(this.tabScan);
            this.ScanTabs.Controls.Add(this.tabLive);
            this.ScanTabs.Controls.Add(this.tabDebug);
            this.ScanTabs.Controls.Add(this.tabFlash);
            this.ScanTabs.Controls.Add(this.tabGraph);
            this.ScanTabs.Controls.Add(this.tabTable);
            this.ScanTabs.Location = new System.Drawing.Point(0, 0);
            this.ScanTabs.Name = "ScanTabs";
            this.ScanTabs.Size = new System.Drawing.Size(640, 440);
            this.ScanTabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ScanTabs.SelectedIndex = 0;
            this.ScanTabs.TabIndex = 0;
            this.ScanTabs.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.Selecting);
            // 
            // tabConnect
            // 
            this.tabConnect.Controls.Add(this.gbConnection);
            this.tabConnect.Controls.Add(this.gbStatus);
            this.tabConnect.Controls.Add(this.TTS);
            this.tabConnect.Location = new System.Drawing.Point(4, 22);
            this.tabConnect.Name = "tabConnect";
            this.tabConnect.Size = new System.Drawing.Size(632, 414);
            this.tabConnect.Padding = new System.Windows.Forms.Padding(3);
            this.tabConnect.TabIndex = 0;
            this.tabConnect.Text = "Connect";
            this.tabConnect.UseVisualStyleBackColor = true;
            // 
            // tabScan
            // 
            this.tabScan.Controls.Add(this.txtDTCD);
            this.tabScan.Controls.Add(this.ClearDTC);
            this.tabScan.Controls.Add(this.ButtonReadCEL);
            this.tabScan.Controls.Add(this.listBoxCEL);
            this.tabScan.Controls.Add(this.PrintReport);
            this.tabScan.Location = new System.Drawing.Point(4, 22);
            this.tabScan.Name = "tabScan";
            this.tabScan.Size = new System.Drawing.Size(632, 414);
            this.tabScan.Padding = new System.Windows.Forms.Padding(3);
            this.tabScan.TabIndex = 1;
            this.tabScan.Text = "Scan";
            this.tabScan.UseVisualStyleBackColor = true;
            // 
            // tabLive
            // 
            this.tabLive.Controls.Add(this.button2);
            this.tabLive.Controls.Add(this.trackBar1);
            this.tabLive.Controls.Add(this.label8);
            this.tabLive.Controls.Add(this.listBoxPIDs);
            this.tabLive.Controls.Add(this.listViewLive);
            this.tabLive.Controls.Add(this.logtoguage);
            this.tabLive.Controls.Add(this.button1);
            this.tabLive.Location = new System.Drawing.Point(4, 22);
            this.tabLive.Name = "tabLive";
            this.tabLive.Size = new System.Drawing.Size(632, 414);
            this.tabLive.Padding = new System.Windows.Forms.Padding(3);
            this.tabLive.TabIndex = 2;
            this.tabLive.Text = "Live";
            this.tabLive.UseVisualStyleBackColor = true;
            // 
            // tmrSerialTimeout
            // 
            this.tmrSerialTimeout.Interval = 3000;
            this.tmrSerialTimeout.Tick += new System.EventHandler(this.tmrSerialTimeout_Tick);
            // 
            // tmrSerialEvent
            // 
            this.tmrSerialEvent.Interval = 50;
            this.tmrSerialEvent.Tick += new System.EventHandler(this.tmrSerialEvent_Tick);
            // 
            // StatusLabel
            // 
            this.StatusLabel.Location = new System.Drawing.Point(10, 20);
            this.StatusLabel.Name = "StatusLabel";
            this.StatusLabel.Size = new System.Drawing.Size(190, 60);
            this.StatusLabel.TabIndex = 0;
            this.StatusLabel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.debugshow);
            // 
            // txtDTCD
            // 
            this.txtDTCD.Location = new System.Drawing.Point(216, 8);
            this.txtDTCD.Name = "txtDTCD";
            this.txtDTCD.Size = new System.Drawing.Size(408, 340);
            this.txtDTCD.Multiline = true;
            this.txtDTCD.ReadOnly = true;
            this.txtDTCD.TabIndex = 1;
            // 
            // ClearDTC
            // 
            this.ClearDTC.Location = new System.Drawing.Point(136, 360);
            this.ClearDTC.Name = "ClearDTC";
            this.ClearDTC.Size = new System.Drawing.Size(120, 30);
            this.ClearDTC.TabIndex = 3;
            this.ClearDTC.UseVisualStyleBackColor = true;
            this.ClearDTC.Click += new System.EventHandler(this.ClearDTC_Click);
            // 
            // ButtonReadCEL
            // 
            this.ButtonReadCEL.Location = new System.Drawing.Point(8, 360);
            this.ButtonReadCEL.Name = "ButtonReadCEL";
            this.ButtonReadCEL.Size = new System.Drawing.Size(120, 30);
            this.ButtonReadCEL.TabIndex = 2;
            this.ButtonReadCEL.UseVisualStyleBackColor = true;
            this.ButtonReadCEL.Click += new System.EventHandler(this.ButtonReadCEL_Click);
            // 
            // listBoxCEL
            // 
            this.listBoxCEL.Location = new System.Drawing.Point(8, 8);
            this.listBoxCEL.Name = "listBoxCEL";
            this.listBoxCEL.Size = new System.Drawing.Size(200, 340);
            this.listBoxCEL.FormattingEnabled = true;
            this.listBoxCEL.TabIndex = 0;
            this.listBoxCEL.SelectedIndexChanged += new System.EventHandler(this.listBoxCEL_SelectedIndexChanged);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(186, 316);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(120, 30);
            this.button2.TabIndex = 2;
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // trackBar1
            // 
            this.trackBar1.Location = new System.Drawing.Point(186, 352);
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size(300, 45);
            this.trackBar1.LargeChange = 50;
            this.trackBar1.Maximum = 2000;
            this.trackBar1.Minimum = 20;
            this.trackBar1.SmallChange = 10;
            this.trackBar1.TabIndex = 5;
            this.trackBar1.TickFrequency = 100;
            this.trackBar1.Value = 350;
            this.trackBar1.Scroll += new System.EventHandler(this.trackBar1_Scroll);
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(492, 362);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(132, 20);
            this.label8.TabIndex = 6;
            // 
            // listBoxPIDs
            // 
            this.listBoxPIDs.Location = new System.Drawing.Point(8, 8);
            this.listBoxPIDs.Name = "listBoxPIDs";
            this.listBoxPIDs.Size = new System.Drawing.Size(170, 340);
            this.listBoxPIDs.FormattingEnabled = true;
            this.listBoxPIDs.TabIndex = 0;
            this.listBoxPIDs.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.dclick);
            this.listBoxPIDs.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PIDKeyDown);
            // 
            // livedata
            // 
            this.livedata.Interval = 350;
            this.livedata.Tick += new System.EventHandler(this.livedata_Tick);
            // 
            // work
            // 
            this.work.Location = new System.Drawing.Point(110, 200);
            this.work.Name = "work";
            this.work.Size = new System.Drawing.Size(160, 30);
            this.work.TabIndex = 8;
            this.work.UseVisualStyleBackColor = true;
            this.work.Click += new System.EventHandler(this.work_Click);
            // 
            // tabDebug
            // 
            this.tabDebug.Controls.Add(this.lvLog);
            this.tabDebug.Controls.Add(this.button14);
            this.tabDebug.Controls.Add(this.textBox3);
            this.tabDebug.Controls.Add(this.buttonclear);
            this.tabDebug.Controls.Add(this.button5);
            this.tabDebug.Location = new System.Drawing.Point(4, 22);
            this.tabDebug.Name = "tabDebug";
            this.tabDebug.Size = new System.Drawing.Size(632, 414);
            this.tabDebug.Padding = new System.Windows.Forms.Padding(3);
            this.tabDebug.TabIndex = 6;
            this.tabDebug.Text = "Debug";
            this.tabDebug.UseVisualStyleBackColor = true;
            // 
            // gbStatus
            // 
            this.gbStatus.Controls.Add(this.StatusLabel);
            this.gbStatus.Controls.Add(this.label3);
            this.gbStatus.Controls.Add(this.label2);
            this.gbStatus.Location = new System.Drawing.Point(416, 8);
            this.gbStatus.Name = "gbStatus";
            this.gbStatus.Size = new System.Drawing.Size(208, 240);
            this.gbStatus.TabIndex = 1;
            this.gbStatus.TabStop = false;
            this.gbStatus.Text = "Status";
            // 
            // lvLog
            // 
            this.lvLog.Location = new System.Drawing.Point(8, 8);
            this.lvLog.Name = "lvLog";
            this.lvLog.Size = new System.Drawing.Size(616, 340);
            this.lvLog.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                        this.chLog});
            this.lvLog.HideSelection = false;
            this.lvLog.TabIndex = 0;
            this.lvLog.UseCompatibleStateImageBehavior = false;
            this.lvLog.View = System.Windows.Forms.View.Details;
            // 
            // chLog
            // 
            this.chLog.Text = "Log";
            this.chLog.Width = 590;
            // 
            // button14
            // 
            this.button14.Location = new System.Drawing.Point(544, 356);
            this.button14.Name = "button14";
            this.button14.Size = new System.Drawing.Size(80, 26);
            this.button14.TabIndex = 4;
            this.button14.Text = "Send";
            this.button14.UseVisualStyleBackColor = true;
            this.button14.Click += new System.EventHandler(this.button14_Click);
            // 
            // textBox3
            // 
            this.textBox3.Location = new System.Drawing.Point(184, 359);
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new System.Drawing.Size(352, 20);
            this.textBox3.TabIndex = 3;
            // 
            // buttonclear
            // 
            this.buttonclear.Location = new System.Drawing.Point(8, 356);
            this.buttonclear.Name = "buttonclear";
            this.buttonclear.Size = new System.Drawing.Size(80, 26);
            this.buttonclear.TabIndex = 1;
            this.buttonclear.Text = "Clear";
            this.buttonclear.UseVisualStyleBackColor = true;
            this.buttonclear.Click += new System.EventHandler(this.buttonclear_Click);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(10, 160);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(190, 60);
            this.label3.TabIndex = 2;
            this.label3.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.ForceFlash);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(10, 90);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(190, 60);
            this.label2.TabIndex = 1;
            // 
            // listViewLive
            // 
            this.listViewLive.Location = new System.Drawing.Point(186, 8);
            this.listViewLive.Name = "listViewLive";
            this.listViewLive.Size = new System.Drawing.Size(438, 300);
            this.listViewLive.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                        this.columnHeader1,
                        this.columnHeader2,
                        this.columnHeader3,
                        this.columnHeader4,
                        this.columnHeader5});
            this.listViewLive.FullRowSelect = true;
            this.listViewLive.HideSelection = false;
            this.listViewLive.TabIndex = 1;
            this.listViewLive.UseCompatibleStateImageBehavior = false;
            this.listViewLive.View = System.Windows.Forms.View.Details;
            this.listViewLive.DoubleClick += new System.EventHandler(this.drempid);
            this.listViewLive.KeyUp += new System.Windows.Forms.KeyEventHandler(this.PIDKeyUp);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "PID";
            this.columnHeader1.Width = 50;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Name";
            this.columnHeader2.Width = 110;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Value";
            this.columnHeader3.Width = 90;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Low";
            this.columnHeader4.Width = 90;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "High";
            this.columnHeader5.Width = 90;
            // 
            // PrintReport
            // 
            this.PrintReport.Location = new System.Drawing.Point(264, 360);
            this.PrintReport.Name = "PrintReport";
            this.PrintReport.Size = new System.Drawing.Size(120, 30);
            this.PrintReport.TabIndex = 4;
            this.PrintReport.UseVisualStyleBackColor = true;
            this.PrintReport.Click += new System.EventHandler(this.PrintReport_Click);
            // 
            // tabFlash
            // 
            this.tabFlash.Controls.Add(this.HFlash);
            this.tabFlash.Controls.Add(this.revlimitlbl);
            this.tabFlash.Controls.Add(this.revlimit);
            this.tabFlash.Controls.Add(this.ResetABS);
            this.tabFlash.Controls.Add(this.DisableTCC);
            this.tabFlash.Controls.Add(this.O2Error);
            this.tabFlash.Controls.Add(this.ClosedLoop);
            this.tabFlash.Controls.Add(this.SpeedCut);
            this.tabFlash.Controls.Add(this.SFlash);
            this.tabFlash.Controls.Add(this.advlabel);
            this.tabFlash.Controls.Add(this.licencelbl2);
            this.tabFlash.Controls.Add(this.RFlash);
            this.tabFlash.Controls.Add(this.LicenceKey);
            this.tabFlash.Controls.Add(this.licencelbl);
            this.tabFlash.Controls.Add(this.agree);
            this.tabFlash.Controls.Add(this.warm2);
            this.tabFlash.Controls.Add(this.warning1);
            this.tabFlash.Location = new System.Drawing.Point(4, 22);
            this.tabFlash.Name = "tabFlash";
            this.tabFlash.Size = new System.Drawing.Size(632, 414);
            this.tabFlash.Padding = new System.Windows.Forms.Padding(3);
            this.tabFlash.TabIndex = 5;
            this.tabFlash.Text = "Flash";
            this.tabFlash.UseVisualStyleBackColor = true;
            // 
            // HFlash
            // 
            this.HFlash.Location = new System.Drawing.Point(268, 300);
            this.HFlash.Name = "HFlash";
            this.HFlash.Size = new System.Drawing.Size(120, 30);
            this.HFlash.TabIndex = 16;
            this.HFlash.UseVisualStyleBackColor = true;
            this.HFlash.Click += new System.EventHandler(this.HFlash_Click);
            // 
            // revlimitlbl
            // 
            this.revlimitlbl.Location = new System.Drawing.Point(308, 256);
            this.revlimitlbl.Name = "revlimitlbl";
            this.revlimitlbl.Size = new System.Drawing.Size(90, 20);
            this.revlimitlbl.TabIndex = 12;
            this.revlimitlbl.Text = "Rev limit";
            // 
            // revlimit
            // 
            this.revlimit.Location = new System.Drawing.Point(400, 253);
            this.revlimit.Name = "revlimit";
            this.revlimit.Size = new System.Drawing.Size(80, 20);
            this.revlimit.Mask = "0000";
            this.revlimit.TabIndex = 13;
            // 
            // ResetABS
            // 
            this.ResetABS.Location = new System.Drawing.Point(8, 252);
            this.ResetABS.Name = "ResetABS";
            this.ResetABS.Size = new System.Drawing.Size(290, 24);
            this.ResetABS.TabIndex = 11;
            this.ResetABS.UseVisualStyleBackColor = true;
            // 
            // DisableTCC
            // 
            this.DisableTCC.Location = new System.Drawing.Point(308, 224);
            this.DisableTCC.Name = "DisableTCC";
            this.DisableTCC.Size = new System.Drawing.Size(290, 24);
            this.DisableTCC.TabIndex = 10;
            this.DisableTCC.UseVisualStyleBackColor = true;
            // 
            // O2Error
            // 
            this.O2Error.Location = new System.Drawing.Point(8, 224);
            this.O2Error.Name = "O2Error";
            this.O2Error.Size = new System.Drawing.Size(290, 24);
            this.O2Error.TabIndex = 9;
            this.O2Error.UseVisualStyleBackColor = true;
            // 
            // ClosedLoop
            // 
            this.ClosedLoop.Location = new System.Drawing.Point(308, 196);
            this.ClosedLoop.Name = "ClosedLoop";
            this.ClosedLoop.Size = new System.Drawing.Size(290, 24);
            this.ClosedLoop.TabIndex = 8;
            this.ClosedLoop.UseVisualStyleBackColor = true;
            // 
            // SpeedCut
            // 
            this.SpeedCut.Location = new System.Drawing.Point(8, 196);
            this.SpeedCut.Name = "SpeedCut";
            this.SpeedCut.Size = new System.Drawing.Size(290, 24);
            this.SpeedCut.TabIndex = 7;
            this.SpeedCut.UseVisualStyleBackColor = true;
            // 
            // SFlash
            // 
            this.SFlash.Location = new System.Drawing.Point(138, 300);
            this.SFlash.Name = "SFlash";
            this.SFlash.Size = new System.Drawing.Size(120, 30);
            this.SFlash.TabIndex = 15;
            this.SFlash.UseVisualStyleBackColor = true;
            this.SFlash.Click += new System.EventHandler(this.SFlash_Click);
            // 
            // advlabel
            // 
            this.advlabel.Location = new System.Drawing.Point(8, 170);
            this.advlabel.Name = "advlabel";
            this.advlabel.Size = new System.Drawing.Size(200, 20);
            this.advlabel.TabIndex = 6;
            this.advlabel.Text = "Options";
            // 
            // licencelbl2
            // 
            this.licencelbl2.Location = new System.Drawing.Point(424, 128);
            this.licencelbl2.Name = "licencelbl2";
            this.licencelbl2.Size = new System.Drawing.Size(200, 40);
            this.licencelbl2.TabIndex = 5;
            // 
            // RFlash
            // 
            this.RFlash.Location = new System.Drawing.Point(8, 300);
            this.RFlash.Name = "RFlash";
            this.RFlash.Size = new System.Drawing.Size(120, 30);
            this.RFlash.TabIndex = 14;
            this.RFlash.UseVisualStyleBackColor = true;
            this.RFlash.Click += new System.EventHandler(this.RFlash_Click);
            // 
            // LicenceKey
            // 
            this.LicenceKey.Location = new System.Drawing.Point(216, 125);
            this.LicenceKey.Name = "LicenceKey";
            this.LicenceKey.Size = new System.Drawing.Size(200, 20);
            this.LicenceKey.TabIndex = 4;
            this.LicenceKey.TextChanged += new System.EventHandler(this.LicenceKey_TextChanged);
            // 
            // licencelbl
            // 
            this.licencelbl.Location = new System.Drawing.Point(8, 128);
            this.licencelbl.Name = "licencelbl";
            this.licencelbl.Size = new System.Drawing.Size(200, 20);
            this.licencelbl.TabIndex = 3;
            // 
            // agree
            // 
            this.agree.Location = new System.Drawing.Point(8, 96);
            this.agree.Name = "agree";
            this.agree.Size = new System.Drawing.Size(400, 24);
            this.agree.TabIndex = 2;
            this.agree.UseVisualStyleBackColor = true;
            this.agree.CheckedChanged += new System.EventHandler(this.agree_CheckedChanged);
            // 
            // warm2
            // 
            this.warm2.Location = new System.Drawing.Point(8, 52);
            this.warm2.Name = "warm2";
            this.warm2.Size = new System.Drawing.Size(616, 40);
            this.warm2.TabIndex = 1;
            // 
            // warning1
            // 
            this.warning1.Location = new System.Drawing.Point(8, 8);
            this.warning1.Name = "warning1";
            this.warning1.Size = new System.Drawing.Size(616, 40);
            this.warning1.TabIndex = 0;
            // 
            // logtoguage
            // 
            this.logtoguage.Location = new System.Drawing.Point(442, 320);
            this.logtoguage.Name = "logtoguage";
            this.logtoguage.Size = new System.Drawing.Size(180, 24);
            this.logtoguage.TabIndex = 4;
            this.logtoguage.UseVisualStyleBackColor = true;
            this.logtoguage.CheckedChanged += new System.EventHandler(this.logtoguage_CheckedChanged);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(314, 316);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(120, 30);
            this.button1.TabIndex = 3;
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // cbType
            // 
            this.cbType.Location = new System.Drawing.Point(110, 137);
            this.cbType.Name = "cbType";
            this.cbType.Size = new System.Drawing.Size(160, 21);
            this.cbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbType.FormattingEnabled = true;
            this.cbType.Items.AddRange(new object[] {
                        "ELM327 (OBD2)",
                        "QD3 (Honda OBD1)",
                        "QD2 (Honda OBD1)",
                        "ISR (Honda OBD1)"});
            this.cbType.TabIndex = 6;
            this.cbType.SelectedIndexChanged += new System.EventHandler(this.cbType_SelectedIndexChanged);
            // 
            // descType
            // 
            this.descType.Location = new System.Drawing.Point(10, 140);
            this.descType.Name = "descType";
            this.descType.Size = new System.Drawing.Size(380, 20);
            this.descType.TabIndex = 5;
            // 
            // tmrOtherTimeout
            // 
            this.tmrOtherTimeout.Interval = 1000;
            this.tmrOtherTimeout.Tick += new System.EventHandler(this.tmrOtherTimeout_Tick);
            // 
            // button5
            // 
            this.button5.Location = new System.Drawing.Point(96, 356);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(80, 26);
            this.button5.TabIndex = 2;
            this.button5.Text = "Save log";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new System.EventHandler(this.button5_Click);
            // 
            // tmrSerialPortListUpdate
            // 
            this.tmrSerialPortListUpdate.Interval = 1000;
            this.tmrSerialPortListUpdate.Tick += new System.EventHandler(this.tmrSerialPortListUpdate_Tick);
            // 
            // tabGraph
            // 
            this.tabGraph.Controls.Add(this.Gstart);
            this.tabGraph.Controls.Add(this.livegraph1);
            this.tabGraph.Controls.Add(this.Graph4);
            this.tabGraph.Controls.Add(this.Graph3);
            this.tabGraph.Controls.Add(this.Graph2);
            this.tabGraph.Controls.Add(this.Graph1);
            this.tabGraph.Controls.Add(this.livegraph4);
            this.tabGraph.Controls.Add(this.livegraph3);
            this.tabGraph.Controls.Add(this.livegraph2);
            this.tabGraph.Controls.Add(this.G4L);
            this.tabGraph.Controls.Add(this.G3L);
            this.tabGraph.Controls.Add(this.G2L);
            this.tabGraph.Controls.Add(this.G1L);
            this.tabGraph.Controls.Add(this.groupBox1);
            this.tabGraph.Location = new System.Drawing.Point(4, 22);
            this.tabGraph.Name = "tabGraph";
            this.tabGraph.Size = new System.Drawing.Size(632, 414);
            this.tabGraph.Padding = new System.Windows.Forms.Padding(3);
            this.tabGraph.TabIndex = 3;
            this.tabGraph.Text = "Graph";
            this.tabGraph.UseVisualStyleBackColor = true;
            // 
            // Gstart
            // 
            this.Gstart.Location = new System.Drawing.Point(8, 396);
            this.Gstart.Name = "Gstart";
            this.Gstart.Size = new System.Drawing.Size(100, 26);
            this.Gstart.TabIndex = 12;
            this.Gstart.UseVisualStyleBackColor = true;
            this.Gstart.Click += new System.EventHandler(this.Gstart_Click);
            // 
            // livegraph1
            // 
            this.livegraph1.Location = new System.Drawing.Point(8, 36);
            this.livegraph1.Name = "livegraph1";
            this.livegraph1.Size = new System.Drawing.Size(300, 160);
            this.livegraph1.ScaleMode = SpPerfChart.ScaleMode.Relative;
            this.livegraph1.TabIndex = 2;
            this.livegraph1.DoubleClick += new System.EventHandler(this.LINEG1);
            // 
            // Graph4
            // 
            this.Graph4.Location = new System.Drawing.Point(320, 204);
            this.Graph4.Name = "Graph4";
            this.Graph4.Size = new System.Drawing.Size(150, 21);
            this.Graph4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Graph4.FormattingEnabled = true;
            this.Graph4.TabIndex = 9;
            this.Graph4.SelectedIndexChanged += new System.EventHandler(this.Graph4_SelectedIndexChanged);
            // 
            // Graph3
            // 
            this.Graph3.Location = new System.Drawing.Point(8, 204);
            this.Graph3.Name = "Graph3";
            this.Graph3.Size = new System.Drawing.Size(150, 21);
            this.Graph3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Graph3.FormattingEnabled = true;
            this.Graph3.TabIndex = 6;
            this.Graph3.SelectedIndexChanged += new System.EventHandler(this.Graph3_SelectedIndexChanged);
            // 
            // Graph2
            // 
            this.Graph2.Location = new System.Drawing.Point(320, 8);
            this.Graph2.Name = "Graph2";
            this.Graph2.Size = new System.Drawing.Size(150, 21);
            this.Graph2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Graph2.FormattingEnabled = true;
            this.Graph2.TabIndex = 3;
            this.Graph2.SelectedIndexChanged += new System.EventHandler(this.Graph2_SelectedIndexChanged);
            // 
            // Graph1
            // 
            this.Graph1.Location = new System.Drawing.Point(8, 8);
            this.Graph1.Name = "Graph1";
            this.Graph1.Size = new System.Drawing.Size(150, 21);
            this.Graph1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Graph1.FormattingEnabled = true;
            this.Graph1.TabIndex = 0;
            this.Graph1.SelectedIndexChanged += new System.EventHandler(this.Graph1_SelectedIndexChanged);
            // 
            // livegraph
            // 
            this.livegraph.Interval = 100;
            this.livegraph.Tick += new System.EventHandler(this.livegraph_Tick);
            // 
            // livegraph4
            // 
            this.livegraph4.Location = new System.Drawing.Point(320, 232);
            this.livegraph4.Name = "livegraph4";
            this.livegraph4.Size = new System.Drawing.Size(300, 160);
            this.livegraph4.ScaleMode = SpPerfChart.ScaleMode.Relative;
            this.livegraph4.TabIndex = 11;
            this.livegraph4.DoubleClick += new System.EventHandler(this.LineG4);
            // 
            // livegraph3
            // 
            this.livegraph3.Location = new System.Drawing.Point(8, 232);
            this.livegraph3.Name = "livegraph3";
            this.livegraph3.Size = new System.Drawing.Size(300, 160);
            this.livegraph3.ScaleMode = SpPerfChart.ScaleMode.Relative;
            this.livegraph3.TabIndex = 8;
            this.livegraph3.DoubleClick += new System.EventHandler(this.LineG3);
            // 
            // livegraph2
            // 
            this.livegraph2.Location = new System.Drawing.Point(320, 36);
            this.livegraph2.Name = "livegraph2";
            this.livegraph2.Size = new System.Drawing.Size(300, 160);
            this.livegraph2.ScaleMode = SpPerfChart.ScaleMode.Relative;
            this.livegraph2.TabIndex = 5;
            this.livegraph2.DoubleClick += new System.EventHandler(this.LineG2);
            // 
            // G4L
            // 
            this.G4L.Location = new System.Drawing.Point(478, 207);
            this.G4L.Name = "G4L";
            this.G4L.Size = new System.Drawing.Size(140, 18);
            this.G4L.TabIndex = 10;
            // 
            // G3L
            // 
            this.G3L.Location = new System.Drawing.Point(166, 207);
            this.G3L.Name = "G3L";
            this.G3L.Size = new System.Drawing.Size(140, 18);
            this.G3L.TabIndex = 7;
            // 
            // G2L
            // 
            this.G2L.Location = new System.Drawing.Point(478, 11);
            this.G2L.Name = "G2L";
            this.G2L.Size = new System.Drawing.Size(140, 18);
            this.G2L.TabIndex = 4;
            // 
            // G1L
            // 
            this.G1L.Location = new System.Drawing.Point(166, 11);
            this.G1L.Name = "G1L";
            this.G1L.Size = new System.Drawing.Size(140, 18);
            this.G1L.TabIndex = 1;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.TEMPAS);
            this.groupBox1.Controls.Add(this.SPEEDAS);
            this.groupBox1.Controls.Add(this.O2AFR);
            this.groupBox1.Controls.Add(this.MAPAS);
            this.groupBox1.Location = new System.Drawing.Point(116, 390);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(508, 34);
            this.groupBox1.TabIndex = 13;
            this.groupBox1.TabStop = false;
            // 
            // TEMPAS
            // 
            this.TEMPAS.Location = new System.Drawing.Point(383, 12);
            this.TEMPAS.Name = "TEMPAS";
            this.TEMPAS.Size = new System.Drawing.Size(120, 20);
            this.TEMPAS.TabIndex = 3;
            this.TEMPAS.UseVisualStyleBackColor = true;
            // 
            // SPEEDAS
            // 
            this.SPEEDAS.Location = new System.Drawing.Point(258, 12);
            this.SPEEDAS.Name = "SPEEDAS";
            this.SPEEDAS.Size = new System.Drawing.Size(120, 20);
            this.SPEEDAS.TabIndex = 2;
            this.SPEEDAS.UseVisualStyleBackColor = true;
            // 
            // O2AFR
            // 
            this.O2AFR.Location = new System.Drawing.Point(133, 12);
            this.O2AFR.Name = "O2AFR";
            this.O2AFR.Size = new System.Drawing.Size(120, 20);
            this.O2AFR.TabIndex = 1;
            this.O2AFR.UseVisualStyleBackColor = true;
            // 
            // MAPAS
            // 
            this.MAPAS.Location = new System.Drawing.Point(8, 12);
            this.MAPAS.Name = "MAPAS";
            this.MAPAS.Size = new System.Drawing.Size(120, 20);
            this.MAPAS.TabIndex = 0;
            this.MAPAS.UseVisualStyleBackColor = true;
            // 
            // tabTable
            // 
            this.tabTable.Controls.Add(this.groupBox2);
            this.tabTable.Controls.Add(this.dataGridView1);
            this.tabTable.Location = new System.Drawing.Point(4, 22);
            this.tabTable.Name = "tabTable";
            this.tabTable.Size = new System.Drawing.Size(632, 414);
            this.tabTable.Padding = new System.Windows.Forms.Padding(3);
            this.tabTable.TabIndex = 4;
            this.tabTable.Text = "Table";
            this.tabTable.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.comboY);
            this.groupBox2.Controls.Add(this.labely);
            this.groupBox2.Controls.Add(this.comboX);
            this.groupBox2.Controls.Add(this.labelx);
            this.groupBox2.Controls.Add(this.ClearTable);
            this.groupBox2.Controls.Add(this.StopTable);
            this.groupBox2.Controls.Add(this.StartTable);
            this.groupBox2.Controls.Add(this.SaveTable);
            this.groupBox2.Controls.Add(this.LoadTable);
            this.groupBox2.Controls.Add(this.LoadTableTemp);
            this.groupBox2.Controls.Add(this.comboV);
            this.groupBox2.Controls.Add(this.labelL);
            this.groupBox2.Location = new System.Drawing.Point(8, 312);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(616, 100);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            // 
            // comboY
            // 
            this.comboY.Location = new System.Drawing.Point(242, 16);
            this.comboY.Name = "comboY";
            this.comboY.Size = new System.Drawing.Size(120, 21);
            this.comboY.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboY.FormattingEnabled = true;
            this.comboY.TabIndex = 3;
            // 
            // labely
            // 
            this.labely.Location = new System.Drawing.Point(190, 20);
            this.labely.Name = "labely";
            this.labely.Size = new System.Drawing.Size(50, 20);
            this.labely.TabIndex = 2;
            // 
            // comboX
            // 
            this.comboX.Location = new System.Drawing.Point(60, 16);
            this.comboX.Name = "comboX";
            this.comboX.Size = new System.Drawing.Size(120, 21);
            this.comboX.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboX.FormattingEnabled = true;
            this.comboX.TabIndex = 1;
            // 
            // labelx
            // 
            this.labelx.Location = new System.Drawing.Point(8, 20);
            this.labelx.Name = "labelx";
            this.labelx.Size = new System.Drawing.Size(50, 20);
            this.labelx.TabIndex = 0;
            // 
            // dataGridView1
            // 
            this.dataGridView1.Location = new System.Drawing.Point(8, 8);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new System.Drawing.Size(616, 300);
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                        this.Column1,
                        this.Column2,
                        this.Column3,
                        this.Column4,
                        this.Column5,
                        this.Column6,
                        this.Column7,
                        this.Column8,
                        this.Column9,
                        this.Column10});
            this.dataGridView1.TabIndex = 0;
            // 
            // Column1
            // 
            this.Column1.HeaderText = "11";
            this.Column1.Name = "Column1";
            this.Column1.Width = 50;
            // 
            // Column2
            // 
            this.Column2.HeaderText = "20";
            this.Column2.Name = "Column2";
            this.Column2.Width = 50;
            // 
            // Column3
            // 
            this.Column3.HeaderText = "28";
            this.Column3.Name = "Column3";
            this.Column3.Width = 50;
            // 
            // Column4
            // 
            this.Column4.HeaderText = "42";
            this.Column4.Name = "Column4";
            this.Column4.Width = 50;
            // 
            // Column5
            // 
            this.Column5.HeaderText = "58";
            this.Column5.Name = "Column5";
            this.Column5.Width = 50;
            // 
            // Column6
            // 
            this.Column6.HeaderText = "75";
            this.Column6.Name = "Column6";
            this.Column6.Width = 50;
            // 
            // Column7
            // 
            this.Column7.HeaderText = "87";
            this.Column7.Name = "Column7";
            this.Column7.Width = 50;
            // 
            // Column8
            // 
            this.Column8.HeaderText = "92";
            this.Column8.Name = "Column8";
            this.Column8.Width = 50;
            // 
            // Column9
            // 
            this.Column9.HeaderText = "98";
            this.Column9.Name = "Column9";
            this.Column9.Width = 50;
            // 
            // Column10
            // 
            this.Column10.HeaderText = "100";
            this.Column10.Name = "Column10";
            this.Column10.Width = 50;
            // 
            // ClearTable
            // 
            this.ClearTable.Location = new System.Drawing.Point(308, 56);
            this.ClearTable.Name = "ClearTable";
            this.ClearTable.Size = new System.Drawing.Size(96, 30);
            this.ClearTable.TabIndex = 9;
            this.ClearTable.UseVisualStyleBackColor = true;
            // 
            // StopTable
            // 
            this.StopTable.Location = new System.Drawing.Point(508, 56);
            this.StopTable.Name = "StopTable";
            this.StopTable.Size = new System.Drawing.Size(96, 30);
            this.StopTable.TabIndex = 11;
            this.StopTable.UseVisualStyleBackColor = true;
            this.StopTable.Click += new System.EventHandler(this.StopTable_Click);
            // 
            // StartTable
            // 
            this.StartTable.Location = new System.Drawing.Point(408, 56);
            this.StartTable.Name = "StartTable";
            this.StartTable.Size = new System.Drawing.Size(96, 30);
            this.StartTable.TabIndex = 10;
            this.StartTable.UseVisualStyleBackColor = true;
            this.StartTable.Click += new System.EventHandler(this.StartTable_Click);
            // 
            // SaveTable
            // 
            this.SaveTable.Location = new System.Drawing.Point(208, 56);
            this.SaveTable.Name = "SaveTable";
            this.SaveTable.Size = new System.Drawing.Size(96, 30);
            this.SaveTable.TabIndex = 8;
            this.SaveTable.UseVisualStyleBackColor = true;
            // 
            // LoadTable
            // 
            this.LoadTable.Location = new System.Drawing.Point(108, 56);
            this.LoadTable.Name = "LoadTable";
            this.LoadTable.Size = new System.Drawing.Size(96, 30);
            this.LoadTable.TabIndex = 7;
            this.LoadTable.UseVisualStyleBackColor = true;
            // 
            // LoadTableTemp
            // 
            this.LoadTableTemp.Location = new System.Drawing.Point(8, 56);
            this.LoadTableTemp.Name = "LoadTableTemp";
            this.LoadTableTemp.Size = new System.Drawing.Size(96, 30);
            this.LoadTableTemp.TabIndex = 6;
            this.LoadTableTemp.UseVisualStyleBackColor = true;
            this.LoadTableTemp.Click += new System.EventHandler(this.LoadTableTemp_Click);
            // 
            // comboV
            // 
            this.comboV.Location = new System.Drawing.Point(424, 16);
            this.comboV.Name = "comboV";
            this.comboV.Size = new System.Drawing.Size(120, 21);
            this.comboV.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboV.FormattingEnabled = true;
            this.comboV.TabIndex = 5;
            // 
            // labelL
            // 
            this.labelL.Location = new System.Drawing.Point(372, 20);
            this.labelL.Name = "labelL";
            this.labelL.Size = new System.Drawing.Size(50, 20);
            this.labelL.TabIndex = 4;
            // 
            // BlueTooth
            // 
            this.BlueTooth.Location = new System.Drawing.Point(110, 167);
            this.BlueTooth.Name = "BlueTooth";
            this.BlueTooth.Size = new System.Drawing.Size(200, 24);
            this.BlueTooth.TabIndex = 7;
            this.BlueTooth.UseVisualStyleBackColor = true;
            this.BlueTooth.CheckedChanged += new System.EventHandler(this.BlueTooth_CheckedChanged);
            // 
            // TTS
            // 
            this.TTS.Location = new System.Drawing.Point(8, 260);
            this.TTS.Name = "TTS";
            this.TTS.Size = new System.Drawing.Size(200, 20);
            this.TTS.TabIndex = 2;
            this.TTS.Click += new System.EventHandler(this.ToolTipsStuck);
            // 
            // trace
            // 
            this.trace.Interval = 100;
            this.trace.Tick += new System.EventHandler(this.trace_Tick);
            // 
            // ScanToolGUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 460);
            this.Controls.Add(this.ScanTabs);
            this.Name = "ScanToolGUI";
            this.Text = "Scan Tool";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ScanToolGUI_Closing);
            this.Load += new System.EventHandler(this.ScanToolGUI_Load);
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.tabTable.ResumeLayout(false);
            this.tabTable.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabGraph.ResumeLayout(false);
            this.tabGraph.PerformLayout();
            this.tabFlash.ResumeLayout(false);
            this.tabFlash.PerformLayout();
            this.gbStatus.ResumeLayout(false);
            this.gbStatus.PerformLayout();
            this.tabDebug.ResumeLayout(false);
            this.tabDebug.PerformLayout();
            this.tabLive.ResumeLayout(false);
            this.tabLive.PerformLayout();
            this.tabScan.ResumeLayout(false);
            this.tabScan.PerformLayout();
            this.tabConnect.ResumeLayout(false);
            this.tabConnect.PerformLayout();
            this.ScanTabs.ResumeLayout(false);
            this.gbConnection.ResumeLayout(false);
            this.gbConnection.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
