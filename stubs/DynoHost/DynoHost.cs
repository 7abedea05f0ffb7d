// Stand-in for the dyno program that loads the Scan Tool plug-in. It does the host's part and no
// more: a MEF DirectoryCatalog over the plug-in folder, each plug-in's menu entry in a "Plugins"
// menu, one DynoDataConnection handed to each plug-in, a timer that fills polledDataSet from the
// RPM and torque typed into the window and raises OnDynoDataReceived, and a list of every
// plug-in data connection refreshed after each event.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DataConnection;
using PluginContracts;

namespace DynoHost
{
    public class DynoHostForm : Form
    {
        [ImportMany(typeof(IDataIOProvider))]
        public List<IDataIOProvider> Plugins = new List<IDataIOProvider>();

        public readonly DynoDataConnection Connection = new DynoDataConnection();
        public readonly ToolStripMenuItem PluginsMenu = new ToolStripMenuItem("Plugins");
        public readonly ListView Channels = new ListView();
        private readonly TextBox rpm = new TextBox { Name = "rpm", Text = "3000" };
        private readonly TextBox torque = new TextBox { Name = "torque", Text = "150" };
        private readonly Label info = new Label { Name = "info" };
        private readonly Timer dyno = new Timer { Interval = 100 };

        public DynoHostForm(string pluginFolder)
        {
            Text = "Dyno host";
            ClientSize = new Size(520, 480);
            var menu = new MenuStrip();
            menu.Items.Add(PluginsMenu);
            MainMenuStrip = menu;

            var catalog = new DirectoryCatalog(pluginFolder, "*.dll");
            new CompositionContainer(catalog).ComposeParts(this);
            foreach (var plugin in Plugins)
            {
                PluginsMenu.DropDownItems.Add(plugin.pluginMenuEntry);
                info.Text += plugin.name + " " + plugin.version + Environment.NewLine + plugin.pluginDescription + Environment.NewLine;
                plugin.initDynoDataConnection(Connection);
            }
            Connection.OnDynoDataReceived += (sender, e) => RefreshChannels();

            info.SetBounds(8, 32, 504, 120);
            var rpmLabel = new Label { Text = "Engine RPM", Bounds = new Rectangle(8, 160, 100, 20) };
            rpm.Bounds = new Rectangle(110, 158, 80, 20);
            var torqueLabel = new Label { Text = "Torque (Nm)", Bounds = new Rectangle(200, 160, 100, 20) };
            torque.Bounds = new Rectangle(302, 158, 80, 20);
            Channels.Bounds = new Rectangle(8, 190, 504, 280);
            Channels.View = View.Details;
            Channels.Columns.Add("Channel", 260);
            Channels.Columns.Add("Unit", 80);
            Channels.Columns.Add("y", 140);
            Controls.AddRange(new Control[] { info, rpmLabel, rpm, torqueLabel, torque, Channels, menu });
            RefreshChannels();

            dyno.Tick += (sender, e) => PollDyno();
            dyno.Enabled = true;
        }

        /// <summary>What the dyno does on each sample: fill polledDataSet and raise the event.</summary>
        private void PollDyno()
        {
            double engineRpm, engineTorque;
            double.TryParse(rpm.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out engineRpm);
            double.TryParse(torque.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out engineTorque);
            Connection.polledDataSet.engineRPM = engineRpm;
            Connection.polledDataSet.engineTorque = engineTorque;
            // Metric horsepower from torque in Nm and engine speed in rpm.
            Connection.polledDataSet.engineHP = engineTorque * engineRpm / 7023.5;
            Connection.RaiseDynoDataReceived();
        }

        private void RefreshChannels()
        {
            Channels.BeginUpdate();
            Channels.Items.Clear();
            foreach (var plugin in Plugins)
                foreach (var c in plugin.pluginDataConnections)
                    Channels.Items.Add(new ListViewItem(new[] { c.name, c.unit, c.y.ToString(CultureInfo.InvariantCulture) }));
            Channels.EndUpdate();
        }

        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // As a Windows Forms program on .NET: an exception from an event handler is shown in a box
            // and the program goes on (Mono would end Application.Run without this handler).
            Application.ThreadException += (sender, e) => MessageBox.Show(e.Exception.Message, e.Exception.GetType().Name);
            var folder = args.Length > 0 ? args[0] : AppDomain.CurrentDomain.BaseDirectory;
            Application.Run(new DynoHostForm(folder));
        }
    }
}
