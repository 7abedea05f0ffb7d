/*
 * Event handlers and helpers for the scan tool's main form. Four connect routines share one
 * toggle: each opens the serial port chosen in cbPort/cbBaud and starts the serial timers, or
 * tears the link down, with the shared connected field tracking the state. cbType.SelectedIndex
 * picks the protocol branch: index 0 takes the OBD-II path (queued commands, description table,
 * live PID rows), while indices 1 to 3 take the other path, which uses DtcOBD1H and has a 20 ms
 * minimum refresh. Trouble codes move from listBoxCEL to the description box and to an HTML
 * report. Live PID rows in listViewLive feed the polling list (livelist) and the four graph
 * selectors, whose labels GraphOut turns into numbers on each livegraph tick.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ScanTool.Properties;

namespace ScanTool
{
    public partial class ScanToolGUI : Form
    {
        /// <summary>
        /// Toggles the link. When idle (connected 0) it marks the link as connecting (3), opens the
        /// port at 8 data bits, no parity, one stop bit, writes the single byte 171 and arms the
        /// poll and timeout timers. Any other state disconnects.
        /// </summary>
        private void OBD1QD3()
        {
            label3.Text = SETLANG("F");
            // Only 0 starts a connection. Both 1 and the connecting value 3 fall through to the
            // same teardown below, so a second click while connecting cancels the attempt.
            if (connected == 0)
            {
                connected = 3;
                errorno = 0;
                ELMState();
                connectingInProgress = true;
                try
                {
                    // int.Parse throws on non-numeric baud text, and so does opening a missing or
                    // busy port. Both land in the catch, which restores state 0.
                    sp = new SerialPort(cbPort.Text, int.Parse(cbBaud.Text), Parity.None, 8, StopBits.One);
                    sp.Open();
                    byte[] bytes = {171};
                    // The poll timer starts before the byte goes out, so a reply that comes back
                    // right after the write is already being watched.
                    tmrSerialEvent.Interval = 50;
                    tmrSerialEvent.Enabled = true;
                    sp.Write(bytes, 0, bytes.Length);
                    // The timeout timer is armed only after the write has succeeded, so a failed
                    // open never leaves a timeout running.
                    tmrSerialTimeout.Enabled = true;
                    SetupFormForPostConnect();
                }
                catch
                {
                    // sp can still hold a port from this or an earlier attempt. Closing it
                    // releases the port name so the next click can open it again.
                    if (sp != null) sp.Close();
                    MessageBox.Show(SETLANG("SWWP"));
                    connected = 0;
                    ELMState();
                }
            }
            else if (connected == 1)
            {
                DisconnectAndTidyUp();
                connected = 0;
                ELMState();
            }
            else
            {
                DisconnectAndTidyUp();
                connected = 0;
                ELMState();
            }
        }

        /// <summary>
        /// Same toggle as OBD1QD3 with the same states, timers and failure handling. The only
        /// difference is the opening byte, which here is 16.
        /// </summary>
        private void OBD1ISR()
        {
            label3.Text = SETLANG("F");
            if (connected == 0)
            {
                connected = 3;
                errorno = 0;
                ELMState();
                connectingInProgress = true;
                try
                {
                    sp = new SerialPort(cbPort.Text, int.Parse(cbBaud.Text), Parity.None, 8, StopBits.One);
                    sp.Open();
                    byte[] bytes = {16};
                    tmrSerialEvent.Interval = 50;
                    tmrSerialEvent.Enabled = true;
                    sp.Write(bytes, 0, bytes.Length);
                    tmrSerialTimeout.Enabled = true;
                    SetupFormForPostConnect();
                }
                catch
                {
                    if (sp != null) sp.Close();
                    MessageBox.Show(SETLANG("SWWP"));
                    connected = 0;
                    ELMState();
                }
            }
            else if (connected == 1)
            {
                DisconnectAndTidyUp();
                connected = 0;
                ELMState();
            }
            else
            {
                DisconnectAndTidyUp();
                connected = 0;
                ELMState();
            }
        }

        /// <summary>
        /// Identical in every step to OBD1QD3, including the single opening byte 171. Only the
        /// caller differs.
        /// </summary>
        private void OBD1QD2()
        {
            label3.Text = SETLANG("F");
            if (connected == 0)
            {
                connected = 3;
                errorno = 0;
                ELMState();
                connectingInProgress = true;
                try
                {
                    sp = new SerialPort(cbPort.Text, int.Parse(cbBaud.Text), Parity.None, 8, StopBits.One);
                    sp.Open();
                    byte[] bytes = {171};
                    tmrSerialEvent.Interval = 50;
                    tmrSerialEvent.Enabled = true;
                    sp.Write(bytes, 0, bytes.Length);
                    tmrSerialTimeout.Enabled = true;
                    SetupFormForPostConnect();
                }
                catch
                {
                    if (sp != null) sp.Close();
                    MessageBox.Show(SETLANG("SWWP"));
                    connected = 0;
                    ELMState();
                }
            }
            else if (connected == 1)
            {
                DisconnectAndTidyUp();
                connected = 0;
                ELMState();
            }
            else
            {
                DisconnectAndTidyUp();
                connected = 0;
                ELMState();
            }
        }

        /// <summary>
        /// Connect toggle for the OBD-II path. It first clears the live PID rows and enables the
        /// live-data, DTC and report controls. This happens even when the call ends up
        /// disconnecting, because these steps run before the state check.
        /// </summary>
        private void OBD2()
        {
            listViewLive.Items.Clear();
            listBoxPIDs.Enabled = true;
            trackBar1.Enabled = true;
            button2.Enabled = true;
            ButtonReadCEL.Enabled = true;
            PrintReport.Enabled = true;
            ClearDTC.Enabled = true;
            label3.Text = SETLANG("F");
            if (connected == 0)
            {
                connected = 3;
                errorno = 0;
                ELMState();
                connectingInProgress = true;
                try
                {
                    sp = new SerialPort(cbPort.Text, int.Parse(cbBaud.Text), Parity.None, 8, StopBits.One);
                    sp.Open();
                    // The prompt counter and receive buffer are reset before anything is written,
                    // so that counting of the reply starts from zero with no leftover bytes from a
                    // previous session.
                    numberOfPromptsSinceInit = 0;
                    serialBuffer.Clear();
                    tmrSerialEvent.Interval = 50;
                    tmrSerialEvent.Enabled = true;
                    // Sends the ATWS AT command terminated by a carriage return, the command
                    // terminator of ELM327-style adapters. Unlike the other connect routines, no
                    // timeout timer is armed here.
                    sp.Write("ATWS\r");
                    SetupFormForPostConnect();
                }
                catch
                {
                    if (sp != null) sp.Close();
                    MessageBox.Show(SETLANG("SWWP"));
                    connected = 0;
                    ELMState();
                }
            }
            else if (connected == 1)
            {
                DisconnectAndTidyUp();
                connected = 0;
                ELMState();
            }
            else
            {
                DisconnectAndTidyUp();
                connected = 0;
                ELMState();
            }
        }

        private void buttonclear_Click(object sender, EventArgs e)
        {
            lvLog.Items.Clear();
        }

        private void button14_Click(object sender, EventArgs e)
        {
            CommandQ(textBox3.Text);
        }

        /// <summary>
        /// Adds an entry with image index 1 to the debug log, but only when debug mode is on.
        /// Otherwise the message is dropped.
        /// </summary>
        private void Log(string Message)
        {
            if (debug)
            {
                lvLog.Items.Add(new ListViewItem(Message, 1));
            }
        }

        /// <summary>
        /// Same as Log but uses image index 0, the success icon. It is also shown only in debug
        /// mode.
        /// </summary>
        private void LogSuccess(string Message)
        {
            if (debug)
            {
                lvLog.Items.Add(new ListViewItem(Message, 0));
            }
        }

        /// <summary>
        /// Errors always reach the log with image index 2, whatever the debug flag says.
        /// </summary>
        private void LogError(string Message)
        {
            lvLog.Items.Add(new ListViewItem(Message, 2));
        }

        /// <summary>
        /// Empties the code list and description, then queues OBD-II service 03, the request for
        /// stored diagnostic trouble codes.
        /// </summary>
        private void ButtonReadCEL_Click(object sender, EventArgs e)
        {
            txtDTCD.Text = "";
            listBoxCEL.Items.Clear();
            CommandQ("03");
        }

        /// <summary>
        /// For type 0, a Yes in the confirmation queues OBD-II service 04, which clears stored
        /// codes in the ECU. For types 1 to 3, nothing is sent: only the local list and the olddtc
        /// memory are cleared. Answering No on type 0 matches neither branch, so nothing happens.
        /// </summary>
        private void ClearDTC_Click(object sender, EventArgs e)
        {
            if (cbType.SelectedIndex == 0 && MessageBox.Show(SETLANG("AUSCC"), "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question) ==
                DialogResult.Yes)
            {
                CommandQ("04");
                return;
            }
            if (cbType.SelectedIndex == 1 || cbType.SelectedIndex == 2 || cbType.SelectedIndex == 3)
            {
                olddtc = "";
                listBoxCEL.Items.Clear();
            }
        }

        /// <summary>
        /// Shows the description of the selected code, using the OBD-II table for type 0 and
        /// DtcOBD1H for types 1 to 3. A null SelectedItem, for example when nothing is selected,
        /// throws in ToString and is swallowed by the empty catch.
        /// </summary>
        private void listBoxCEL_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (cbType.SelectedIndex == 0)
                {
                    txtDTCD.Text = DtcDescriptions(listBoxCEL.SelectedItem.ToString());
                    // A code with no entry in the table (the UC text) is removed from the list.
                    // The box then shows "No Codes" instead of the unknown-code message.
                    if (txtDTCD.Text == SETLANG("UC"))
                    {
                        listBoxCEL.Items.Remove(listBoxCEL.SelectedItem);
                        txtDTCD.Text = "No Codes";
                    }
                }
                else if (cbType.SelectedIndex == 1 || cbType.SelectedIndex == 2 || cbType.SelectedIndex == 3)
                {
                    txtDTCD.Text = DtcOBD1H(listBoxCEL.SelectedItem.ToString());
                }
            }
            catch
            {
            }
        }

        private void button15_Click(object sender, EventArgs e)
        {
            CommandQ("0100");
        }

        /// <summary>
        /// Adds the PID selected in listBoxPIDs as a live row, but only on type 0 and while live
        /// polling is stopped, so the polling list built by button2 cannot go out of step with the
        /// rows. The graph selectors are rebuilt whatever happens.
        /// </summary>
        private void addpid()
        {
            if (!livedata.Enabled && cbType.SelectedIndex == 0)
            {
                var row = 0;
                foreach (ListViewItem item in listViewLive.Items)
                {
                    // Duplicate check: the row's short label is widened back to the list name
                    // (BTDC becomes Timing Advance, Load% becomes Engine Load, STFT becomes Short
                    // Term Fuel). Containment is used because "Short Term Fuel" is only a prefix
                    // of "Short Term Fuel Trim". If the selected name contains any existing row's
                    // name, the method returns without adding.
                    var sb = new StringBuilder(listViewLive.Items[row].SubItems[1].Text);
                    var b = sb.Replace("BTDC", "Timing Advance").Replace("Load%", "Engine Load").Replace("STFT", "Short Term Fuel").ToString();
                    if (listBoxPIDs.GetItemText(listBoxPIDs.SelectedItem).Contains(b))
                    {
                        return;
                    }
                    row++;
                }
                // Each known name adds a row with the request code in column 0, the short label
                // that GraphOut matches in column 1, and three "000" value columns. For example,
                // "RPM" becomes the row 0C, RPM, 000, 000, 000.
                if (listBoxPIDs.GetItemText(listBoxPIDs.SelectedItem) == "MAP")
                {
                    string[] items = {"MAP", "000", "000", "000"};
                    listViewLive.Items.Add("0B").SubItems.AddRange(items);
                }
                else if (listBoxPIDs.GetItemText(listBoxPIDs.SelectedItem) == "RPM")
                {
                    string[] items = {"RPM", "000", "000", "000"};
                    listViewLive.Items.Add("0C").SubItems.AddRange(items);
                }
                else if (listBoxPIDs.GetItemText(listBoxPIDs.SelectedItem) == "TPS")
                {
                    string[] items = {"TPS", "000", "000", "000"};
                    listViewLive.Items.Add("11").SubItems.AddRange(items);
                }
                else if (listBoxPIDs.GetItemText(listBoxPIDs.SelectedItem) == "Speed")
                {
                    string[] items = {"Speed", "000", "000", "000"};
                    listViewLive.Items.Add("0D").SubItems.AddRange(items);
                }
                else if (listBoxPIDs.GetItemText(listBoxPIDs.SelectedItem) == "O2")
                {
                    string[] items = {"O2", "000", "000", "000"};
                    listViewLive.Items.Add("14").SubItems.AddRange(items);
                }
                else if (listBoxPIDs.GetItemText(listBoxPIDs.SelectedItem) == "IAT")
                {
                    string[] items = {"IAT", "000", "000", "000"};
                    listViewLive.Items.Add("0F").SubItems.AddRange(items);
                }
                else if (listBoxPIDs.GetItemText(listBoxPIDs.SelectedItem) == "ECT")
                {
                    string[] items = {"ECT", "000", "000", "000"};
                    listViewLive.Items.Add("05").SubItems.AddRange(items);
                }
                else if (listBoxPIDs.GetItemText(listBoxPIDs.SelectedItem) == "Short Term Fuel Trim")
                {
                    string[] items = {"STFT", "000", "000", "000"};
                    listViewLive.Items.Add("06").SubItems.AddRange(items);
                }
                else if (listBoxPIDs.GetItemText(listBoxPIDs.SelectedItem) == "Timing Advance")
                {
                    string[] items = {"BTDC", "000", "000", "000"};
                    listViewLive.Items.Add("0E").SubItems.AddRange(items);
                }
                else if (listBoxPIDs.GetItemText(listBoxPIDs.SelectedItem) == "Engine Load")
                {
                    string[] items = {"Load%", "000", "000", "000"};
                    listViewLive.Items.Add("04").SubItems.AddRange(items);
                }
                else if (listBoxPIDs.GetItemText(listBoxPIDs.SelectedItem) == "Battery")
                {
                    string[] items = {"Battery", "000", "000", "000"};
                    listViewLive.Items.Add("9A").SubItems.AddRange(items);
                }
                else if (listBoxPIDs.GetItemText(listBoxPIDs.SelectedItem) == "Fuel System Status")
                {
                    // These three entries add no row. They set Allowmsg and queue a one-off
                    // request (service 01 PIDs 03, 13 and 1C) whose answer is meant to be reported
                    // rather than polled.
                    Allowmsg = true;
                    CommandQ("0103");
                }
                else if (listBoxPIDs.GetItemText(listBoxPIDs.SelectedItem) == "Oxygen Sensors Present")
                {
                    Allowmsg = true;
                    CommandQ("0113");
                }
                else if (listBoxPIDs.GetItemText(listBoxPIDs.SelectedItem) == "OBD Compliance")
                {
                    Allowmsg = true;
                    CommandQ("011C");
                }
                else
                {
                    // Any other name is reported to the user and nothing is added.
                    MessageBox.Show(listBoxPIDs.GetItemText(listBoxPIDs.SelectedItem) + SETLANG("DSLAM"));
                }
            }
            // Also reached when the guard above skipped everything, so the graph selectors always
            // reflect the current rows.
            addd2list();
        }

        /// <summary>
        /// Rebuilds the four graph selectors from scratch: the three dyno entries first, then the
        /// column-1 label of every live row. Each label must be one that GraphOut knows, or that
        /// graph plots 0.
        /// </summary>
        private void addd2list()
        {
            const string hp = "HP [Dyno]";
            const string rpm = "RPM [Dyno]";
            const string nm = "NM [Dyno]";
            Graph1.Items.Clear();
            Graph2.Items.Clear();
            Graph3.Items.Clear();
            Graph4.Items.Clear();
            Graph1.Items.Add(hp);
            Graph1.Items.Add(rpm);
            Graph1.Items.Add(nm);
            Graph2.Items.Add(hp);
            Graph2.Items.Add(rpm);
            Graph2.Items.Add(nm);
            Graph3.Items.Add(hp);
            Graph3.Items.Add(rpm);
            Graph3.Items.Add(nm);
            Graph4.Items.Add(hp);
            Graph4.Items.Add(rpm);
            Graph4.Items.Add(nm);
            try
            {
                // Any failure while copying labels is swallowed, which leaves the lists holding
                // whatever was added up to that point.
                for (var i = 0; i < listViewLive.Items.Count; i++)
                {
                    Graph1.Items.Add(listViewLive.Items[i].SubItems[1].Text);
                    Graph2.Items.Add(listViewLive.Items[i].SubItems[1].Text);
                    Graph3.Items.Add(listViewLive.Items[i].SubItems[1].Text);
                    Graph4.Items.Add(listViewLive.Items[i].SubItems[1].Text);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removes the first selected live row, only on types other than 1 to 3 and only while
        /// polling is stopped. With nothing selected, SelectedItems[0] throws and the empty catch
        /// ignores it.
        /// </summary>
        private void rempid()
        {
            if (cbType.SelectedIndex != 1 && cbType.SelectedIndex != 2 && cbType.SelectedIndex != 3 && !livedata.Enabled)
            {
                try
                {
                    listViewLive.SelectedItems[0].Remove();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Sets the poll interval in milliseconds from the slider. Types 1 to 3 are held at 20 or
        /// more: a value of 10, for example, snaps the slider back to 20 and the label is
        /// rewritten.
        /// </summary>
        private void trackBar1_Scroll(object sender, EventArgs e)
        {
            label8.Text = SETLANG("RR") + trackBar1.Value;
            if (cbType.SelectedIndex == 1 || cbType.SelectedIndex == 2 || cbType.SelectedIndex == 3)
            {
                if (trackBar1.Value < 20)
                {
                    trackBar1.Value = 20;
                    label8.Text = SETLANG("RR") + trackBar1.Value;
                }
            }
            // This replaces the 50 ms interval set when connecting, so the slider takes effect
            // right away, even during a session.
            tmrSerialEvent.Interval = trackBar1.Value;
        }

        /// <summary>
        /// Three-state button keyed on its own text. CLB clears the polling list and becomes SLG.
        /// When polling is stopped, or the text reads SLG, it builds the list and starts polling
        /// (STLG). Otherwise it stops polling and shows CLB. Because livelist is only appended to
        /// when starting, the clear step after a stop is what keeps codes from being queued twice
        /// on the next start.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            SaveSettings();
            livedata.Interval = trackBar1.Value;
            label8.Text = SETLANG("RR") + trackBar1.Value;
            if (button2.Text == SETLANG("CLB"))
            {
                livelist.Clear();
                button2.Text = SETLANG("SLG");
                return;
            }
            if (!livedata.Enabled || button2.Text == SETLANG("SLG"))
            {
                // Polling with no rows would give the poll timer an empty list, so at least one
                // PID row is required.
                if (listViewLive.Items.Count < 1)
                {
                    MessageBox.Show(SETLANG("N1PID"));
                    return;
                }
                var row = 0;
                foreach (ListViewItem item in listViewLive.Items)
                {
                    // Only the PID codes from column 0 are queued. The livelistIndex reset below
                    // makes the cycle start from the first one.
                    livelist.Add(listViewLive.Items[row].SubItems[0].Text);
                    row++;
                }
                livelistIndex = 0;
                livedata.Enabled = true;
                button2.Text = SETLANG("STLG");
            }
            else
            {
                // Stopping resets the index so a later start, after the clear step, begins at the
                // first code again.
                livelistIndex = 0;
                livedata.Enabled = false;
                button2.Text = SETLANG("CLB");
            }
        }

        /// <summary>
        /// Builds a lookup from OBD2DTCODE on every call, one "code,description" entry per line,
        /// and returns the description for dtc or the UC text when the code is absent.
        /// </summary>
        private string DtcDescriptions(string dtc)
        {
             var keyValues = new Dictionary<string, string>();
            string str;
			try
			{
                var dtcodes = OBD2DTCODE.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
                var i = 0;
                // The catch sits outside the loop. So the first line with no comma (an empty
                // trailing line, say) or a repeated code stops the parse, and only entries read
                // before it stay searchable.
                foreach (var _ in dtcodes)
                {
                    var dtcode = dtcodes[i].Split(',');
                    keyValues.Add(dtcode[0], dtcode[1]);
                    i++;
                }
            }
			catch
			{
			}
            return keyValues.TryGetValue(dtc, out str) ? str : SETLANG("UC");
        }

        /// <summary>
        /// Blocks the scan, flash and live tabs while no ECU is available, unless debug mode is on.
        /// The warning box appears only once because warn is set to 1 after the first showing.
        /// </summary>
        private void Selecting(object sender, TabControlCancelEventArgs e)
        {
            if (!ecuIsAvailable && !debug && (e.TabPage.Name == "tabScan" || e.TabPage.Name == "tabFlash" || e.TabPage.Name == "tabLive"))
            {
                e.Cancel = true;
                if (warn != 0)
                {
                    return;
                }
                MessageBox.Show(SETLANG("CTEF"));
                warn = 1;
            }
            else if (e.TabPage.Name == "tabFlash" && label3.Text == SETLANG("FSO"))
            {
                // Even with an ECU present, the flash tab stays closed while label3 shows the FSO
                // text.
                e.Cancel = true;
                MessageBox.Show(SETLANG("NFSS"));
            }
        }

        private void LicenceKey_TextChanged(object sender, EventArgs e)
        {
            Licencecheck();
        }
        /// <summary>
        /// Runs on every keystroke in the key box and on every agreement toggle. It first disables
        /// all licensed feature controls, then sets the label to the invalid text (red) for any
        /// non-empty key or the default text (black) for an empty one, and finally re-enables
        /// features only when the key matches one of two built-in values and the agreement box is
        /// checked.
        /// </summary>
        private void Licencecheck()
        {
            if (agree.Checked)
            {
               LicenceKey.Enabled = true;
               licencelbl.Enabled = true;
            }
            else
            {
                LicenceKey.Enabled = false;
                licencelbl.Enabled = false;
            }
            // Resetting everything first means a key edited away from a valid value loses its
            // features on the very next keystroke.
            SpeedCut.Enabled = false;
            ClosedLoop.Enabled = false;
            O2Error.Enabled = false;
            DisableTCC.Enabled = false;
            ResetABS.Enabled = false;
            revlimitlbl.Enabled = false;
            revlimit.Enabled = false;
            RFlash.Enabled = false;
            SFlash.Enabled = false;
            HFlash.Enabled = false;
            if (LicenceKey.Text != "")
            {
                licencelbl.Text = SETLANG("FLIV");
                licencelbl.ForeColor = System.Drawing.Color.Red;
            }
            else
            {
                licencelbl.ForeColor = System.Drawing.Color.Black;
                licencelbl.Text = SETLANG("FLDF");
            }
            // The first accepted key enables every feature control except HFlash, shows the ANH
            // message and saves the settings.
            if (LicenceKey.Text == "bralaviaA123" && agree.Checked)
            {
               licencelbl.Text = SETLANG("FLOBA");
               licencelbl.ForeColor = System.Drawing.Color.Green;
               SpeedCut.Enabled = true;
               ClosedLoop.Enabled = true;
               O2Error.Enabled = true;
               DisableTCC.Enabled = true;
               ResetABS.Enabled = true;
               revlimitlbl.Enabled = true;
               revlimit.Enabled = true;
               RFlash.Enabled = true;
               SFlash.Enabled = true;
                HFlash.Enabled = false;
                MessageBox.Show(SETLANG("ANH"));
               SaveSettings();
            }

            // The second accepted key enables all feature controls, including HFlash, and saves
            // without a message box.
            if (LicenceKey.Text == "bralaviaB123" && agree.Checked)
            {
                licencelbl.Text = SETLANG("FLOBB");
                licencelbl.ForeColor = System.Drawing.Color.Green;
                SpeedCut.Enabled = true;
                ClosedLoop.Enabled = true;
                O2Error.Enabled = true;
                DisableTCC.Enabled = true;
                ResetABS.Enabled = true;
                revlimitlbl.Enabled = true;
                revlimit.Enabled = true;
                RFlash.Enabled = true;
                SFlash.Enabled = true;
                HFlash.Enabled = true;
                SaveSettings();
            }
        }

        /// <summary>
        /// Writes the code list to obd2report.htm next to the assembly as an HTML table (shared
        /// head, one row per code, footer) and opens it with the shell's default handler. If the
        /// list is empty or starts with the NCC entry, the NECR message is shown instead.
        /// </summary>
        private void PrintReport_Click(object sender, EventArgs e)
        {
            if (listBoxCEL.Items.Count > 0)
            {
                if (listBoxCEL.Items[0].ToString() == SETLANG("NCC"))
                {
                    MessageBox.Show(SETLANG("NECR"));
                    return;
                }
                // Selecting the first entry raises the selection handler, which fills the
                // description box and, on type 0, removes that entry if its code is unknown,
                // before the rows are built.
                listBoxCEL.SetSelected(0, true);
                var dtcData = "";
                var tablefooter =
                    "\r\n</tbody>\r\n</table>\r\n<div class='footer'>\r\n<p>Scantool plugin written by bralavia<br></p>\r\n</div>\r\n</body>\r\n</html>";
                var code = 0;
                if (listBoxCEL.Items.Count == 0)
                {
                    MessageBox.Show(SETLANG("NECR"));
                    return;
                }
                // code and listitem advance together, so Items[code] is always the current entry.
                // Its description comes from the table that matches the selected protocol type.
                foreach (var listitem in listBoxCEL.Items)
                {
                    if (cbType.SelectedIndex == 0)
                    {
                        // listitem and Items[code] are the same entry. Type 0 uses the OBD2
                        // description table and the other types use DtcOBD1H.
                        dtcData = dtcData + "<tr><td>" + listitem + "</td>\r\n<td>" + DtcDescriptions(listBoxCEL.Items[code].ToString()) +
                            "</td></tr>\r\n";
                    }
                    else
                    {
                        dtcData = dtcData + "<tr><td>" + listitem + "</td>\r\n<td>" + DtcOBD1H(listBoxCEL.Items[code].ToString()) + "</td></tr>\r\n";
                    }
                    code++;
                }
                File.WriteAllText(AssemblyDirectory + "/obd2report.htm", htmlhead + dtcData + tablefooter);
                Process.Start(AssemblyDirectory + "/obd2report.htm");
                return;
            }
            MessageBox.Show(SETLANG("NECR"));
        }

        /// <summary>
        /// Closing never destroys the form: settings are saved, the form is hidden and detached,
        /// and the close is cancelled, so the same instance can be shown again. The report file is
        /// deleted, and any failure to delete is ignored.
        /// </summary>
        private void ScanToolGUI_Closing(object sender, FormClosingEventArgs e)
        {
            SaveSettings();
            Hide();
            Parent = null;
            e.Cancel = true;
            try
            {
                File.Delete(AssemblyDirectory + "\\obd2report.htm");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Resets the last two value columns (indexes 3 and 4) of every live row back to "000" and
        /// leaves the request code and label alone.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            var row = 0;
            foreach (ListViewItem item in listViewLive.Items)
            {
                listViewLive.Items[row].SubItems[3].Text = "000";
                listViewLive.Items[row].SubItems[4].Text = "000";
                row++;
            }
        }

        /// <summary>
        /// Re-runs the licence check so ticking or clearing the agreement immediately enables or
        /// disables features, then saves the settings.
        /// </summary>
        private void agree_CheckedChanged(object sender, EventArgs e)
        {
            Licencecheck();
            SaveSettings();
        }

        /// <summary>
        /// Turns on debug mode, which lifts the tab block in Selecting and lets Log and LogSuccess
        /// write. Each page is removed before it is added, so no page appears twice and the three
        /// end up last in the order table, flash, debug.
        /// </summary>
        private void debugshow(object sender, MouseEventArgs e)
        {
            debug = true;
            ScanTabs.TabPages.Remove(tabTable);
            ScanTabs.TabPages.Add(tabTable);
            ScanTabs.TabPages.Remove(tabFlash);
            ScanTabs.TabPages.Add(tabFlash);
            ScanTabs.TabPages.Remove(tabDebug);
            ScanTabs.TabPages.Add(tabDebug);
        }

        private void ForceFlash(object sender, MouseEventArgs e)
        {
        }

        private void tmrOtherTimeout_Tick(object sender, EventArgs e)
        {
        }

        private void cbType_SelectedIndexChanged(object sender, EventArgs e)
        {
            SaveSettings();
            ConHelp();
        }

        /// <summary>
        /// Type 0 shows the T1 help text and types 1 to 3 share T2. Any other index leaves the text
        /// as it is.
        /// </summary>
        private void ConHelp()
        {
            switch (cbType.SelectedIndex)
            {
                case 0:
                    h2.Text = SETLANG("T1");
                    return;
                case 1:
                    h2.Text = SETLANG("T2");
                    return;
                case 2:
                    h2.Text = SETLANG("T2");
                    return;
                case 3:
                    h2.Text = SETLANG("T2");
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Saves the debug log to a text file chosen by the user, one line per entry taken from its
        /// first column. A cancelled dialog or an empty file name writes nothing.
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {
            var sPath = "";
            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.Title = SETLANG("SL2F");
            saveFileDialog.Filter = "Text File (.txt) | *.txt";
            if (saveFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            sPath = saveFileDialog.FileName;
            if (sPath == "")
            {
                return;
            }
            using (var streamWriter = new StreamWriter(sPath))
            {
                foreach (ListViewItem item in lvLog.Items)
                {
                    streamWriter.WriteLine("{0}", item.SubItems[0].Text);
                }
            }
        }

        private void RFlash_Click(object sender, EventArgs e)
        {
        }

        private void SFlash_Click(object sender, EventArgs e)
        {
        }

        private void HFlash_Click(object sender, EventArgs e)
        {
        }

        private void tmrSerialPortListUpdate_Tick(object sender, EventArgs e)
        {
            refreshports();
        }

        /// <summary>
        /// Called by a timer to keep the port list current. The combo is rebuilt only when the
        /// sorted system list differs in count or in any position, so an unchanged list does not
        /// disturb the user's selection every tick.
        /// </summary>
        private void refreshports()
        {
            var list = SerialPort.GetPortNames().ToList();
            // The sort is a string sort, so COM10 comes before COM2. The saved index used below
            // refers to that same ordering.
            list.Sort();
            var changed = false;
            if (list.Count == cbPort.Items.Count)
            {
                for (var i = 0; i < list.Count; i++)
                {
                    if (list[i] != cbPort.Items[i].ToString())
                    {
                        changed = true;
                    }
                }
            }
            else
            {
                changed = true;
            }
            if (changed)
            {
                cbPort.Items.Clear();
                cbPort.Items.AddRange(list.ToArray());
                try
                {
                    // Restores the saved port index after a rebuild. An index beyond the new list
                    // throws and is ignored, which leaves nothing selected.
                    cbPort.SelectedIndex = Settings.Default.Port;
                }
                catch
                {
                }
            }
        }

        private void cbPort_SelectedIndexChanged(object sender, EventArgs e)
        {
            SaveSettings();
        }

        private void cbBaud_SelectedIndexChanged(object sender, EventArgs e)
        {
            SaveSettings();
        }

        private void logtoguage_CheckedChanged(object sender, EventArgs e)
        {
            SaveSettings();
        }

        /// <summary>
        /// Return adds the selected PID on key down.
        /// </summary>
        private void PIDKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                addpid();
            }
        }

        /// <summary>
        /// Return removes the selected live row on key up.
        /// </summary>
        private void PIDKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                rempid();
            }
        }

        /// <summary>
        /// Turns a graph label into the integer to plot. Unknown labels, and any conversion
        /// failure, give 0.
        /// </summary>
        private int GraphOut(string sensor)
        {
            try
            {
                switch (sensor)
                {
                    case "MAP":
                        {
                            // Values below 2 after rounding are taken as fractions and scaled by
                            // 100. Convert.ToInt32 rounds half to even, so 0.85 rounds to 1 and
                            // plots as 85, 1.49 plots as 149, while 1.5 rounds to 2 and plots as
                            // 2.
                            var value = Convert.ToInt32(DMAP);
                            if (Convert.ToInt32(DMAP) < 2)
                            {
                                value = Convert.ToInt32(DMAP * 100f);
                            }
                            return value;
                        }
                    case "RPM":
                        return Convert.ToInt32(DRPM);
                    case "TPS":
                        return Convert.ToInt32(DTPS);
                    case "Speed":
                        return Convert.ToInt32(DSpeed);
                    case "O2":
                        {
                            var value = Convert.ToInt32(DO2);
                            if (Convert.ToInt32(DO2) < 2)
                            {
                                value = Convert.ToInt32(DO2 * 100f);
                            }
                            return value;
                        }
                    case "IAT":
                        return Convert.ToInt32(DIAT);
                    case "ECT":
                        return Convert.ToInt32(DECT);
                    case "BTDC":
                        return Convert.ToInt32(DTimingAdvance);
                    case "Battery":
                        return Convert.ToInt32(DBattery);
                    case "BATTERY":
                        return Convert.ToInt32(DBattery);
                    case "STFT":
                        // FT is parsed as text. A non-integer string such as "3.5" throws and,
                        // through the catch, plots 0.
                        return int.Parse(FT);
                    case "Load%":
                        return Convert.ToInt32(DEngineLoad);
                    case "HP [Dyno]":
                        return Convert.ToInt32(ScanTool.DynoHorsepower);
                    case "RPM [Dyno]":
                        return Convert.ToInt32(ScanTool.DynoRpm);
                    case "NM [Dyno]":
                        return Convert.ToInt32(ScanTool.DynoTorque);
                    case "RETARD":
                        return Convert.ToInt32(DKnock);
                    case "Inj-Duty":
                        // Both injector values are scaled by 100 before rounding, so a duty of
                        // 0.42 plots as 42.
                        return Convert.ToInt32(DDuty * 100f);
                    case "Inj-MS":
                        return Convert.ToInt32(DMS * 100f);
                    default:
                        return 0;
                }
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Pushes one sample to each of the four graphs from its selector's current label. When a
        /// full-screen view is open (fullgraphs 1 to 4), the value of the graph it mirrors is also
        /// stored in fullgraphvalue.
        /// </summary>
        private void livegraph_Tick(object sender, EventArgs e)
        {
            livegraph1.AddValue(GraphOut(Graph1.Text));
            livegraph2.AddValue(GraphOut(Graph2.Text));
            livegraph3.AddValue(GraphOut(Graph3.Text));
            livegraph4.AddValue(GraphOut(Graph4.Text));
            switch (fullgraphs)
            {
                case 1:
                    fullgraphvalue = GraphOut(Graph1.Text);
                    return;
                case 2:
                    fullgraphvalue = GraphOut(Graph2.Text);
                    return;
                case 3:
                    fullgraphvalue = GraphOut(Graph3.Text);
                    return;
                case 4:
                    fullgraphvalue = GraphOut(Graph4.Text);
                    return;
                default:
                    return;
            }
        }


        /// <summary>
        /// Toggles graph sampling and the dyno data timer together, keyed on the button text, so
        /// both start and stop as a pair.
        /// </summary>
        private void Gstart_Click(object sender, EventArgs e)
        {
            if (Gstart.Text == SETLANG("Gstarts"))
            {
                livegraph.Enabled = true;
                ScanTool.dynodata.Enabled = true;
                Gstart.Text = SETLANG("Gstartst");
                return;
            }
            Gstart.Text = SETLANG("Gstarts");
            livegraph.Enabled = false;
            ScanTool.dynodata.Enabled = false;
        }

        private void dclick(object sender, MouseEventArgs e)
        {
            addpid();
        }

        private void drempid(object sender, EventArgs e)
        {
            rempid();
        }

        private void Graph1_SelectedIndexChanged(object sender, EventArgs e)
        {
            G1L.Text = Graph1.Text;
        }

        private void Graph2_SelectedIndexChanged(object sender, EventArgs e)
        {
            G2L.Text = Graph2.Text;
        }

        private void Graph3_SelectedIndexChanged(object sender, EventArgs e)
        {
            G3L.Text = Graph3.Text;
        }

        private void Graph4_SelectedIndexChanged(object sender, EventArgs e)
        {
            G4L.Text = Graph4.Text;
        }

        /// <summary>
        /// Opens a full-screen LineG view at this form's position, only while graph sampling runs
        /// and no full view is already recorded. fullgraphstring and fullgraphs are set first, so
        /// the tick handler starts feeding fullgraphvalue for graph gn.
        /// </summary>
        private void gofullscreen(string gs, int gn)
        {
            if (livegraph.Enabled && fullgraphs == 0)
            {
                fullgraphstring = gs;
                fullgraphs = gn;
                var lineG = new LineG
                {
                    StartPosition = FormStartPosition.Manual,
                    Location = new System.Drawing.Point(Location.X, Location.Y)
                };
                lineG.Show();
            }
        }

        private void LINEG1(object sender, EventArgs e)
        {
            gofullscreen(Graph1.Text, 1);
        }

        private void LineG2(object sender, EventArgs e)
        {
            gofullscreen(Graph2.Text, 2);
        }

        private void LineG3(object sender, EventArgs e)
        {
            gofullscreen(Graph3.Text, 3);
        }

        private void LineG4(object sender, EventArgs e)
        {
            gofullscreen(Graph4.Text, 4);
        }
    }
}
