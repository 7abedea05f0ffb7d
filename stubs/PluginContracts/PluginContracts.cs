// Stand-in for the dyno program's plug-in contract (namespaces PluginContracts and
// DataConnection). The real contract ships with the dyno program, which no registry serves; this
// holds only the members that the Scan Tool plug-in and the host example (stubs/DynoHost) use.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DataConnection;

namespace PluginContracts
{
    public delegate void ConfigChangeEventHandler(object sender, EventArgs e);

    /// <summary>What the dyno program asks of a data plug-in that it loads through MEF.</summary>
    public interface IDataIOProvider
    {
        string name { get; }
        string pluginDescription { get; }
        string version { get; }
        ToolStripMenuItem pluginMenuEntry { get; }
        List<OnePlugInDataConnection> pluginDataConnections { get; }
        void initDynoDataConnection(DynoDataConnection d);
        event ConfigChangeEventHandler OnConfigurationChange;
    }

    /// <summary>One channel that a plug-in offers to the dyno program; y is its current value.</summary>
    public class OnePlugInDataConnection
    {
        public string name;
        public string unit;
        public int graphPane;
        public bool isY2Axis;
        public bool showGaugeInRunWindow;
        public bool applyNoiseFiltering;
        public string pluginName;
        public double y;
    }
}

namespace DataConnection
{
    public delegate void DynoDataReceivedEventHandler(object sender, OnDataReceivedEventArgs e);

    public class OnDataReceivedEventArgs : EventArgs
    {
    }

    /// <summary>The dyno's latest figures.</summary>
    public class PolledDataSet
    {
        public double engineRPM;
        public double engineHP;
        public double engineTorque;
    }

    /// <summary>The dyno program's data link: it fills polledDataSet and raises OnDynoDataReceived.</summary>
    public class DynoDataConnection
    {
        public PolledDataSet polledDataSet = new PolledDataSet();
        public event DynoDataReceivedEventHandler OnDynoDataReceived;

        public void RaiseDynoDataReceived()
        {
            OnDynoDataReceived?.Invoke(this, new OnDataReceivedEventArgs());
        }
    }
}
