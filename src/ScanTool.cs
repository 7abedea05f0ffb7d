using System;
using System.ComponentModel.Composition;
using PluginContracts;
using DataConnection;
using System.Windows.Forms;

namespace ScanTool
{
    [Export(typeof(IDataIOProvider))]
    public class ScanTool : IDataIOProvider
    {
        public static float DynoRpm;
        public static float DynoHorsepower;
        public static float DynoTorque;
        private DynoDataConnection dynoDataConnection;
        public event ConfigChangeEventHandler OnConfigurationChange;

        public string name { get { return "Scan Tool"; } }

        public string pluginDescription {
            get {
                return
@"Provides a interface between ECU datalogging and dyno software,
#  MADE  BY            
#    / \ / \ / \ / \ / \  / \ 
#   ( t )( u )( n )( e )( r )( s )
#    \_/\_/\_/\_/\_/\_/ 2019";
            }
        }

        public string version { get { return "1.0"; } }

        public void initDynoDataConnection(DynoDataConnection d)
        {
            this.dynoDataConnection = d;
            this.dynoDataConnection.OnDynoDataReceived += new DynoDataReceivedEventHandler(DynoDataReceivedEventHandler);
        }

        private OnePlugInDataConnection MAP = new OnePlugInDataConnection();
        private OnePlugInDataConnection RPM = new OnePlugInDataConnection();
        private OnePlugInDataConnection O2 = new OnePlugInDataConnection();
        private OnePlugInDataConnection TPS = new OnePlugInDataConnection();
        private OnePlugInDataConnection Speed = new OnePlugInDataConnection();
        private OnePlugInDataConnection IAT = new OnePlugInDataConnection();
        private OnePlugInDataConnection ECT = new OnePlugInDataConnection();
        private OnePlugInDataConnection TimingAdvance = new OnePlugInDataConnection();
        private OnePlugInDataConnection EngineLoad = new OnePlugInDataConnection();
        private OnePlugInDataConnection Battery = new OnePlugInDataConnection();
        private OnePlugInDataConnection Knock = new OnePlugInDataConnection();
        private OnePlugInDataConnection Duty = new OnePlugInDataConnection();
        private OnePlugInDataConnection MS = new OnePlugInDataConnection();

        ScanToolGUI ScanToolGUI = new ScanToolGUI();

        public ToolStripMenuItem pluginMenuEntry { get; } = new ToolStripMenuItem();
        public System.Collections.Generic.List<OnePlugInDataConnection> pluginDataConnections { get; } = new System.Collections.Generic.List<OnePlugInDataConnection>();
        public static System.Windows.Forms.Timer dynodata = new System.Windows.Forms.Timer();

        public ScanTool() {
            this.pluginMenuEntry.Name = "menuEntry";
            this.pluginMenuEntry.Text = "Scan Tool";
            this.pluginMenuEntry.Click += new System.EventHandler(this.menuItem_Click);

            MAP.name = "MAP[ScanTool]";
            MAP.unit = "";
            MAP.graphPane = 1;
            MAP.isY2Axis = true;
            MAP.showGaugeInRunWindow = true;
            MAP.applyNoiseFiltering = true;
            this.pluginDataConnections.Add(MAP);

            RPM.name = "RPM[ScanTool]";
            RPM.unit = "RPM";
            RPM.graphPane = 1;
            RPM.isY2Axis = true;
            RPM.showGaugeInRunWindow = true;
            RPM.applyNoiseFiltering = true;
            this.pluginDataConnections.Add(RPM);

            O2.name = "O2[ScanTool]";
            O2.unit = "V";
            O2.graphPane = 1;
            O2.isY2Axis = true;
            O2.showGaugeInRunWindow = true;
            O2.applyNoiseFiltering = true;
            this.pluginDataConnections.Add(O2);

            TPS.name = "TPS[ScanTool]";
            TPS.unit = "%";
            TPS.graphPane = 1;
            TPS.isY2Axis = true;
            TPS.showGaugeInRunWindow = true;
            TPS.applyNoiseFiltering = true;
            this.pluginDataConnections.Add(TPS);

            Speed.name = "Speed[ScanTool]";
            Speed.unit = "KPH";
            Speed.graphPane = 1;
            Speed.isY2Axis = true;
            Speed.showGaugeInRunWindow = true;
            Speed.applyNoiseFiltering = true;
            this.pluginDataConnections.Add(Speed);

            IAT.name = "IAT[ScanTool]";
            IAT.unit = "C";
            IAT.graphPane = 1;
            IAT.isY2Axis = true;
            IAT.showGaugeInRunWindow = true;
            IAT.applyNoiseFiltering = true;
            this.pluginDataConnections.Add(IAT);

            ECT.name = "ECT[ScanTool]";
            ECT.unit = "C";
            ECT.graphPane = 1;
            ECT.isY2Axis = true;
            ECT.showGaugeInRunWindow = true;
            ECT.applyNoiseFiltering = true;
            this.pluginDataConnections.Add(ECT);

            TimingAdvance.name = "Timing Advance[ScanTool]";
            TimingAdvance.unit = "degree";
            TimingAdvance.graphPane = 1;
            TimingAdvance.isY2Axis = true;
            TimingAdvance.showGaugeInRunWindow = true;
            TimingAdvance.applyNoiseFiltering = true;
            this.pluginDataConnections.Add(TimingAdvance);

            Battery.name = "Battery[ScanTool]";
            Battery.unit = "V";
            Battery.graphPane = 1;
            Battery.isY2Axis = true;
            Battery.showGaugeInRunWindow = true;
            Battery.applyNoiseFiltering = true;
            this.pluginDataConnections.Add(Battery);

            Knock.name = "Knock[ScanTool]";
            Knock.unit = "";
            Knock.graphPane = 1;
            Knock.isY2Axis = true;
            Knock.showGaugeInRunWindow = true;
            Knock.applyNoiseFiltering = true;
            this.pluginDataConnections.Add(Knock);

            EngineLoad.name = "Engine Load[ScanTool]";
            EngineLoad.unit = "Load";
            EngineLoad.graphPane = 1;
            EngineLoad.isY2Axis = true;
            EngineLoad.showGaugeInRunWindow = true;
            EngineLoad.applyNoiseFiltering = true;
            this.pluginDataConnections.Add(EngineLoad);

            MS.name = "Injector ms[ScanTool]";
            MS.unit = "ms";
            MS.graphPane = 1;
            MS.isY2Axis = true;
            MS.showGaugeInRunWindow = true;
            MS.applyNoiseFiltering = true;
            this.pluginDataConnections.Add(MS);

            Duty.name = "Injector Duty[ScanTool]";
            Duty.unit = "%";
            Duty.graphPane = 1;
            Duty.isY2Axis = true;
            Duty.showGaugeInRunWindow = true;
            Duty.applyNoiseFiltering = true;
            this.pluginDataConnections.Add(Duty);

            ScanTool.dynodata.Interval = 50;
            ScanTool.dynodata.Tick += new System.EventHandler(this.dynodata_Tick);
            ScanTool.dynodata.Enabled = false;

            foreach (OnePlugInDataConnection c in this.pluginDataConnections)
            {
                c.pluginName = this.name;
            }

            MAP.y = 0;
            RPM.y = 0;
            O2.y = 0;
            TPS.y = 0;
            Speed.y = 0;
            IAT.y = 0;
            ECT.y = 0;
            TimingAdvance.y = 0;
            Battery.y = 0;
            Knock.y = 0;
            EngineLoad.y = 0;
            Duty.y = 0;
            MS.y = 0;
        }

        private void menuItem_Click(object sender, EventArgs e)
        {
            ScanToolGUI.StartPosition = FormStartPosition.CenterParent;
            ScanToolGUI.Show();
        }

        public void DynoDataReceivedEventHandler(object sender, OnDataReceivedEventArgs e)
        {
            this.MAP.y = this.ScanToolGUI.DMAP;
            this.RPM.y = this.ScanToolGUI.DRPM;
            this.O2.y = this.ScanToolGUI.DO2;
            this.TPS.y = this.ScanToolGUI.DTPS;
            this.Speed.y = this.ScanToolGUI.DSpeed;
            this.IAT.y = this.ScanToolGUI.DIAT;
            this.ECT.y = this.ScanToolGUI.DECT;
            this.TimingAdvance.y = this.ScanToolGUI.DTimingAdvance;
            this.Battery.y = this.ScanToolGUI.DBattery;
            this.Knock.y = this.ScanToolGUI.DKnock;
            this.EngineLoad.y = this.ScanToolGUI.DEngineLoad;
            this.Duty.y = this.ScanToolGUI.DDuty;
            this.MS.y = this.ScanToolGUI.DMS;
        }
        private void dynodata_Tick(object sender, EventArgs e)
        {
            if (this.dynoDataConnection != null)
            {
                ScanTool.DynoRpm = (float)dynoDataConnection.polledDataSet.engineRPM;
                ScanTool.DynoHorsepower = (float)dynoDataConnection.polledDataSet.engineHP;
                ScanTool.DynoTorque = (float)dynoDataConnection.polledDataSet.engineTorque;
            }
        }
    }
}
