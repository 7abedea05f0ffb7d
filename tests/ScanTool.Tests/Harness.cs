using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DynoHost;
using PluginContracts;
using Xunit;

// One window and one serial line at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ScanTool.Tests
{
    /// <summary>One Windows Forms thread for the whole run; tests hand their work to it.</summary>
    public static class Ui
    {
        private static readonly Control Marshal;

        /// <summary>Exceptions that escaped an event handler of the window (a user would see them in a dialog).</summary>
        public static readonly System.Collections.Generic.List<Exception> Errors = new System.Collections.Generic.List<Exception>();

        static Ui()
        {
            var ready = new ManualResetEventSlim();
            Control control = null;
            Application.ThreadException += (sender, e) => Errors.Add(e.Exception);
            var thread = new Thread(() =>
            {
                control = new Control();
                control.CreateControl();
                ready.Set();
                Application.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.Wait();
            Marshal = control;
        }

        /// <summary>Runs work on the UI thread; a modal box left open fails the test instead of hanging it.</summary>
        public static T Run<T>(Func<T> work)
        {
            if (!Marshal.InvokeRequired)
                return work();
            var call = Marshal.BeginInvoke(work);
            if (!call.AsyncWaitHandle.WaitOne(20000))
                throw new TimeoutException("the UI thread is blocked, most likely by a message box: " + string.Join(", ",
                    Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + " " + f.Text + " " +
                        f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(f))));
            return (T)Marshal.EndInvoke(call);
        }

        public static void Run(Action work) => Run(() => { work(); return true; });

        /// <summary>For work that may open a modal box: it returns at once.</summary>
        public static void Post(Action work) => Marshal.BeginInvoke(work);

        public static void WaitUntil(Func<bool> condition, int timeoutMs = 10000)
        {
            var clock = Stopwatch.StartNew();
            while (!Run(condition))
            {
                if (clock.ElapsedMilliseconds > timeoutMs)
                    throw new TimeoutException("condition not met in " + timeoutMs + " ms; open: " + string.Join(", ",
                        Run(() => Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name).ToArray())));
                Thread.Sleep(50);
            }
        }

        /// <summary>Waits for a modal form of the given type name (MessageBoxForm, DialogForm).</summary>
        public static Form WaitForModal(string typeName, int timeoutMs = 10000)
        {
            Form found = null;
            WaitUntil(() => (found = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == typeName && f.Visible)) != null, timeoutMs);
            return found;
        }

        /// <summary>Waits for a message box, answers it and gives back its text.</summary>
        public static string AnswerMessageBox(DialogResult answer = DialogResult.OK, int timeoutMs = 10000)
        {
            var box = WaitForModal("MessageBoxForm", timeoutMs);
            return Run(() =>
            {
                var text = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
                box.DialogResult = answer;
                return text;
            });
        }

        public static int OpenMessageBoxes() =>
            Run(() => Application.OpenForms.Cast<Form>().Count(f => f.GetType().Name == "MessageBoxForm" && f.Visible));
    }

    /// <summary>The ECU stand-in answering on a pty link of its own (socat, as the README starts it).</summary>
    public sealed class Ecu : IDisposable
    {
        private static int next = 20;
        private readonly Process socat;
        public readonly string Port;

        public Ecu(string arguments)
        {
            Port = "/dev/ttyUSB" + next++;
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EcuSimulator.exe");
            socat = Process.Start(new ProcessStartInfo("socat", "pty,link=" + Port + ",raw,echo=0 \"exec:mono " + exe + " " + arguments.Replace(",", "\\,") + "\"")
            {
                UseShellExecute = false
            });
            var clock = Stopwatch.StartNew();
            while (!File.Exists(Port) && clock.ElapsedMilliseconds < 10000)
                Thread.Sleep(50);
            Thread.Sleep(300);
        }

        public void Dispose()
        {
            // SIGTERM, so that socat removes its link.
            Process.Start("kill", socat.Id.ToString()).WaitForExit();
            if (!socat.WaitForExit(5000))
                socat.Kill();
        }
    }

    /// <summary>
    /// The host example with the plug-in loaded through its MEF catalog over the test's folder,
    /// and the plug-in's window opened from the host's menu entry, as a user opens it.
    /// </summary>
    public sealed class Session : IDisposable
    {
        public readonly DynoHostForm Host;
        public readonly IDataIOProvider Plugin;
        public readonly Form Window;

        /// <param name="openAfterMs">how long the host runs before the user opens the window</param>
        public Session(int openAfterMs = 0)
        {
            Ui.Errors.Clear();
            Ui.Run(() =>
            {
                var host = new DynoHostForm(AppDomain.CurrentDomain.BaseDirectory);
                host.Show();
                return host;
            });
            Host = Ui.Run(() => Application.OpenForms.OfType<DynoHostForm>().Last());
            Plugin = Host.Plugins.Single();
            Thread.Sleep(openAfterMs);
            Ui.Run(() => Plugin.pluginMenuEntry.PerformClick());
            Window = (Form)Plugin.GetType().GetField("ScanToolGUI", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Plugin);
            Ui.WaitUntil(() => Window.Visible);
        }

        /// <summary>A field of the window (controls go by their field names).</summary>
        public T Get<T>(string name) => Ui.Run(() => (T)Window.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Window));

        public string Text(string control) => Ui.Run(() => Get<Control>(control).Text);

        /// <summary>Raises a control's event the way a click, double-click or key does.</summary>
        public void Raise(string control, string onEvent, EventArgs args, bool post = false)
        {
            var target = Get<Control>(control);
            Action raise = () => target.GetType().GetMethod(onEvent, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { args.GetType() }, null)
                .Invoke(target, new object[] { args });
            if (post) Ui.Post(raise); else Ui.Run(raise);
        }

        public void Click(string control, bool post = false) => Raise(control, "OnClick", EventArgs.Empty, post);

        public void DoubleClick(string control, bool post = false) =>
            Raise(control, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 5, 5, 0), post);

        public string[] Items(string listBox) => Ui.Run(() => Get<ListBox>(listBox).Items.Cast<object>().Select(o => o.ToString()).ToArray());

        /// <summary>Live rows as PID, name, value, low, high.</summary>
        public string[][] Rows() => Ui.Run(() => Get<ListView>("listViewLive").Items.Cast<ListViewItem>()
            .Select(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray()).ToArray());

        public string[] Tabs() => Ui.Run(() => Get<TabControl>("ScanTabs").TabPages.Cast<TabPage>().Select(t => t.Name).ToArray());

        public string[] Log() => Ui.Run(() => Get<ListView>("lvLog").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray());

        /// <summary>Picks a tab as a click on it does (the tab guard may refuse it).</summary>
        public void Show(string tab, bool post = false)
        {
            Action pick = () => Get<TabControl>("ScanTabs").SelectedTab = Get<TabPage>(tab);
            if (post) Ui.Post(pick); else Ui.Run(pick);
        }

        /// <summary>Picks the connection type and port, then presses Connect.</summary>
        public void Connect(int type, Ecu ecu)
        {
            Ui.Run(() =>
            {
                Get<ComboBox>("cbType").SelectedIndex = type;
                Get<ComboBox>("cbPort").Text = ecu.Port;
            });
            Click("work");
        }

        /// <summary>Connects to an ELM327 and waits for the end of its init sequence.</summary>
        public void ConnectElm327(Ecu ecu)
        {
            Connect(0, ecu);
            Ui.WaitUntil(() => Get<ListBox>("listBoxPIDs").Items.Contains("--Status--") && Text("StatusLabel").StartsWith("Protocol:"));
        }

        /// <summary>Adds a sensor to the live list as a double-click on it does.</summary>
        public void AddPid(string name, bool post = false)
        {
            Ui.Run(() => Get<ListBox>("listBoxPIDs").SelectedItem = name);
            DoubleClick("listBoxPIDs", post);
        }

        public void Dispose()
        {
            Ui.Run(() =>
            {
                foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                    box.DialogResult = DialogResult.Cancel;
                foreach (var timer in new[] { "tmrSerialEvent", "tmrSerialTimeout", "livedata", "livegraph", "trace", "tmrOtherTimeout" })
                    Get<System.Windows.Forms.Timer>(timer).Enabled = false;
                var port = Get<System.IO.Ports.SerialPort>("sp");
                if (port != null && port.IsOpen) port.Close();
                ScanTool.dynodata.Enabled = false;
                Window.Dispose();
                Host.Dispose();
            });
        }
    }
}
