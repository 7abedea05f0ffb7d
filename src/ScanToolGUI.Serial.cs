/*
 * Polls sp on a form timer and turns incoming bytes into live sensor strings, status labels and
 * trouble-code lists, using the protocol chosen in cbType. The ELM path reads one character at a
 * time. It counts each ">" prompt in numberOfPromptsSinceInit to step through a fixed chain of AT
 * setup commands, and it parses each finished reply line by the OBD mode 01 PID text it contains.
 * The QD3, QD2 and ISR paths read whole chunks and wait for a one-byte handshake. They then call
 * SETUPHonda, which builds the live list and sets ecuIsAvailable, and they answer each later chunk
 * with the next one-byte request, arming tmrSerialTimeout after every write. For QD2 the request
 * order lives in ProcessQD2, which reads the shared cmd field to learn what the byte just received
 * stands for and sets cmd before sending the next request. Decoded values are kept as strings in
 * shared fields such as lrpm, lmap and lect, and updateDs and updatelist run after each processed
 * chunk.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.IO.Ports;
using System.Management;
using System.Windows.Forms;
using System.Linq;

using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition;
using PluginContracts;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Text;
using System.Threading;

namespace ScanTool
{
    public partial class ScanToolGUI : System.Windows.Forms.Form
    {
        #region Serial data events

        /// <summary>
        /// This function runs on the timer. 
        /// The port is tested for a proper connection, then the received
        /// data is processed for the selected interface type.
        /// </summary>
        /// <param name="sender">The object which issued the command.</param>
        /// <param name="e">The event that occurred.</param>
        private void tmrSerialEvent_Tick(object sender, EventArgs e)
        {
            // Validate the serial port
            if (sp == null)
            {
                // With no sp object the form goes back to its pre-connect state on every tick, and
                // nothing is read.
                SetupFormForPreConnect();
            }
            // Validate the serial port connection
            else if (sp.IsOpen == false)
            {
                // A closed sp also resets the form, so a connection that drops mid-session ends up
                // here on the next tick.
                SetupFormForPreConnect();

            }
            else
            {
                // The index picks the path: 0 ELM text, 1 QD3, 2 QD2, 3 ISR. Any other index,
                // including -1 when nothing is selected, reads nothing on this tick.
                switch (cbType.SelectedIndex)
                {
                    case 0: 
                        #region ELM

                        // The loop drains every waiting byte on this tick one at a time, so the
                        // prompt counting and the line detection below see each character in
                        // order.
                        while (sp.IsOpen && sp.BytesToRead > 0)
                        {
                            // This runs once per byte read, so the form switches to its connected
                            // layout as soon as any data arrives.
                            SetupFormForPostConnect();
                            // Each byte becomes a one-character string. ASCII decoding turns bytes
                            // above 127 into "?".
                            string currentByte = Encoding.ASCII.GetChars(new[] { (byte)sp.ReadByte() })[0].ToString();
                            // The ">" prompt ends a reply: the count goes up, the count picks the
                            // next setup command, and the buffer is cleared rather than appended
                            // to.
                            if (currentByte == ">")
                            {
                                // Counts prompts since the connection began. Counts 1 to 12 may
                                // each send one follow-up command, so only one command is in
                                // flight per prompt. From 13 on, a prompt only clears the buffer.
                                numberOfPromptsSinceInit++;

                                if (numberOfPromptsSinceInit == 1)
                                {
                                    // First time here, reset the device before doing anything
                                    sp.Write("ATZ\r");
                                }
                                else if (numberOfPromptsSinceInit == 2)
                                {
                                    //This is the result of the reset command
                                    if (serialBuffer.ToString().Contains("ELM327"))
                                    {
                                        // Echo is turned off only when the reset reply carries the
                                        // identity text. Otherwise nothing is written at this
                                        // step, so no further prompt is asked for.
                                        sp.Write("ATE0\r");
                                    }
                                }
                                else if (numberOfPromptsSinceInit == 3)
                                {
                                    // With line feeds off, reply lines end in "\r" alone, which
                                    // the line detection below still treats as the end of a line.
                                    sp.Write("ATL0\r");
                                }
                                else if (numberOfPromptsSinceInit == 4)
                                {
                                    // With headers on, reply lines carry header bytes before the
                                    // "41 xx" data. That is why the parsers below split on the PID
                                    // text instead of reading fixed offsets.
                                    sp.Write("ATH1\r");
                                }
                                else if (numberOfPromptsSinceInit == 5)
                                {
                                    // ATSP0 sets automatic protocol selection; ATI then asks for
                                    // the identity string that is checked at prompt 7.
                                    sp.Write("ATSP0\r");
                                }
                                else if (numberOfPromptsSinceInit == 6)
                                {
                                    sp.Write("ATI\r");
                                }
                                else if (numberOfPromptsSinceInit == 7)
                                {
                                    // This is the result of the device identity command.
                                    // If the result is null then the port connection failed, otherwise log the result.
                                    if (serialBuffer.ToString().Contains("ELM327"))
                                    {
                                        // serialBuffer still holds the ATI reply here, because it
                                        // is cleared only after this whole prompt branch.
                                        Log("Connected to " + serialBuffer);
                                        // AT@1 asks for the device description; when at2 is set,
                                        // AT@2 is sent in its place. One command gives one prompt,
                                        // so its reply is logged at prompt 8.
                                        sp.Write(at2 ? "AT@2\r" : "AT@1\r");
                                    }
                                    else
                                    {
                                        // If the identity text is missing, the attempt ends: the
                                        // port named in cbPort is logged and the connection is
                                        // torn down.
                                        LogError(SETLANG("NCDF") + cbPort.Text);
                                        DisconnectAndTidyUp();
                                    }
                                }
                                else if (numberOfPromptsSinceInit == 8)
                                {
                                    // The description reply is shown in descPort with an "ECU: "
                                    // prefix. ATRV then asks for the supply voltage, which is read
                                    // at prompt 9.
                                    Log(SETLANG("LDD") + serialBuffer);
                                    descPort.Text = "ECU: " + serialBuffer;
                                    sp.Write("ATRV\r");
                                }
                                else if (numberOfPromptsSinceInit == 9)
                                {
                                    Log(SETLANG("VV") + serialBuffer);
                                    descRate.Text = SETLANG("VV") + serialBuffer;
                                    descType.Text = "";
                                    // "0100" requests the supported-PID bitmap (mode 01, PID 00);
                                    // its reply is judged at prompt 10.
                                    sp.Write("0100\r");
                                }
                                else if (numberOfPromptsSinceInit == 10)
                                {
                                    // Both flags are set before the reply is checked, so they are
                                    // already set when either failure branch below disconnects.
                                    ecuIsAvailable = true;
                                    connected = 1;
                                    if (serialBuffer.ToString().Contains("UNABLE TO CONNECT"))
                                    {
                                        // One retry: at2 is set and the connection is rebuilt
                                        // through OBD2(), which makes the identity step send AT@2.
                                        // On the second failure at2 is cleared so the next connect
                                        // starts without it, and the failure is logged.
                                        if (!at2)
                                        {
                                            at2 = true;
                                            DisconnectAndTidyUp();
                                            OBD2();
                                        }
                                        else
                                        {
                                            at2 = false;
                                            LogError(SETLANG("END"));
                                            DisconnectAndTidyUp();
                                        }
                                    }
                                    else
                                    {
                                        // On success ELMState runs and ATDP asks for the protocol
                                        // name, which becomes the status line at prompt 11.
                                        Log(SETLANG("RFC"));
                                        ELMState();
                                        sp.Write("ATDP\r");
                                    }
                                }
                                else if (numberOfPromptsSinceInit == 11)
                                {
                                    //This is the result of the ATDP, adopt PP as the status message.
                                    Log(SETLANG("CWU") + serialBuffer);
                                    StatusLabel.Text = SETLANG("CP") + RemoveSpecialCharacters(serialBuffer.ToString());
                                    // Mode 01 PID 01 is requested. Its reply comes back at prompt
                                    // 12, and as a finished line it also passes through the "CEL"
                                    // parse further down.
                                    sp.Write("0101" + "\r");
                                }
                                else if (numberOfPromptsSinceInit == 12)
                                {
                                    // This is the result of the initial request for PIDs we can monitor. 
                                    #region Get CEL Count and Freeze Frame Supported

                                    string s = serialBuffer.ToString();
                                    // Line breaks become spaces and the ends are trimmed, so the
                                    // reply splits into byte tokens. Split(' ') keeps empty
                                    // entries, so doubled spaces change the token count.
                                    s = s.Replace("\r", " ").Trim();
                                    var list = s.Split(' ').ToList();

                                    // Any other count, such as a multi-line or NO DATA reply, is
                                    // logged as an error together with the raw text; the request
                                    // below is still sent.
                                    if (list.Count != 8 /*4 header bytes and 4 data bytes*/)
                                    {
                                        LogError(SETLANG("MDP")); // Need at least one chunk of PIDs
                                        LogError("log: " + s);
                                    }
                                    else
                                    {
                                        var mil = (Convert.ToByte(list[4], 16) & 0x80) > 0;
                                    }
                                    // 0101 is sent again in both cases. Its prompt is number 13,
                                    // where this method sends nothing more.
                                    sp.Write("0101" + "\r");

                                    #endregion
                                }

                                // The buffer is cleared only at a prompt, so it holds every line
                                // of a reply until ">" arrives, and the line parsers below see
                                // earlier lines of the same reply too.
                                serialBuffer.Clear();
                            }
                            else
                            {
                                serialBuffer.Append(currentByte);
                            }

                            // A line has ended exactly when the byte just added was a tab, CR or
                            // LF, because the stripped text is then unchanged since the previous
                            // byte. Example: "41 0D 32" sets lastcmd; the next "\r" leaves the
                            // stripped text equal, so the line is processed.
                            string strBufferJustChars = Regex.Replace(serialBuffer.ToString(), @"\t|\n|\r", "");
                            // Buffers of zero or one character are skipped, so a lone line break
                            // right after a prompt never counts as a finished line.
                            if (serialBuffer.ToString().Length > 1)
                            {
                                if (strBufferJustChars == lastcmd)
                                {
                                    Log(serialBuffer.ToString());
                                    // cmd is a shared field and is not reset per line. A line that
                                    // matches none of the checks below keeps the cmd of an earlier
                                    // line, and the switch then runs that case again on this
                                    // buffer.
                                    if (serialBuffer.ToString().Contains("ELM327"))
                                        cmd = "ELM";
                                    // Any "V" or "." with a digit makes this read a battery value.
                                    // The regex keeps only the first run of digits, so "12.6V"
                                    // gives "12" and the fraction is lost. A buffer with no digits,
                                    // and the SEARCHING... progress text with or without a frame
                                    // behind it, is not read.
                                    if (serialBuffer.ToString().Contains("V") && Regex.IsMatch(serialBuffer.ToString(), @"\d") && !serialBuffer.ToString().Contains("SEARCHING"))
                                    {
                                        lBattery = serialBuffer.Replace("V", "").ToString();
                                        lBattery = float.Parse(Regex.Match(lBattery, @"\d+").Value).ToString();
                                    }
                                    // Both checks can fire on one buffer; the second only repeats
                                    // the same result, e.g. "12.6" also gives "12".
                                    if (serialBuffer.ToString().Contains(".") && Regex.IsMatch(serialBuffer.ToString(), @"\d") && !serialBuffer.ToString().Contains("SEARCHING"))
                                    {
                                        lBattery = serialBuffer.Replace("V", "").ToString();
                                        lBattery = float.Parse(Regex.Match(lBattery, @"\d+").Value).ToString();
                                    }
                                    // The checks run in order and later matches overwrite cmd.
                                    if (serialBuffer.ToString().Contains("41 0B"))
                                        cmd = "MAP";

                                    if (serialBuffer.ToString().Contains("41 0C"))
                                        cmd = "RPM";

                                    if (serialBuffer.ToString().Contains("41 11"))
                                        cmd = "TPS";

                                    if (serialBuffer.ToString().Contains("41 0D"))
                                        cmd = "Speed";

                                    if (serialBuffer.ToString().Contains("41 14"))
                                        cmd = "O2";

                                    if (serialBuffer.ToString().Contains("41 05"))
                                        cmd = "ECT";

                                    if (serialBuffer.ToString().Contains("41 0F"))
                                        cmd = "IAT";

                                    if (serialBuffer.ToString().Contains("41 00"))
                                        cmd = "PIDLIST";

                                    // Because the buffer keeps every line until the prompt, a PID
                                    // text that is checked later wins wherever it appears. A
                                    // buffer holding both a "41 00" line and a "41 01" line ends
                                    // with cmd "CEL".
                                    if (serialBuffer.ToString().Contains("41 01"))
                                        cmd = "CEL";

                                    if (serialBuffer.ToString().Contains("41 0E"))
                                        cmd = "TA";

                                    if (serialBuffer.ToString().Contains("41 04"))
                                        cmd = "EL";

                                    if (serialBuffer.ToString().Contains("41 03"))
                                        cmd = "FSS";

                                    if (serialBuffer.ToString().Contains("41 13"))
                                        cmd = "OSP";

                                    if (serialBuffer.ToString().Contains("41 1C"))
                                        cmd = "OC";

                                    if (serialBuffer.ToString().Contains("41 06"))
                                        cmd = "FT";

                                    //ELM STOPPED
                                    if (serialBuffer.ToString().Contains("STOPPED"))
                                        cmd = "BUFFEROF";

                                    // Every parse runs inside this try. A failure such as a
                                    // missing PID text is swallowed by the empty catch and leaves
                                    // earlier values in place: with a stale cmd, Split returns one
                                    // part and parts[1] throws. A bad hex pair fails the same way.
                                    try
                                    {
                                        //MAP | RPM | TPS | SPEED | O2 | ECT | IAT | PIDLIST | CEL | TA | EL | FSS | OSP | OC |
                                        switch (cmd)
                                        {
                                            case "ELM":

                                                // The tests run in the order listed and the first
                                                // text found wins. Any text not listed, such as
                                                // "v2.3", falls to 1.1.
                                                if (serialBuffer.ToString().Contains("ELM327 v1.0"))
                                                {
                                                    ELMVER = 1.0;

                                                }
                                                else if (serialBuffer.ToString().Contains("ELM327 v1.3a"))
                                                {
                                                    ELMVER = 1.3;
                                                }
                                                else if (serialBuffer.ToString().Contains("ELM327 v1.4b"))
                                                {
                                                    ELMVER = 1.4;
                                                }
                                                else if (serialBuffer.ToString().Contains("ELM327 v1.5"))
                                                {
                                                    ELMVER = 1.5;
                                                }
                                                else if (serialBuffer.ToString().Contains("ELM327 v2.1"))
                                                {
                                                    ELMVER = 2.1;
                                                }
                                                else if (serialBuffer.ToString().Contains("ELM327 v2.2"))
                                                {
                                                    ELMVER = 2.2;
                                                }
                                                else
                                                {
                                                    ELMVER = 1.1;
                                                }
                                                string Message = "";
                                                // label3 is set to FSO first; only the 2.2 case
                                                // below overwrites it with FFS.
                                                label3.Text = SETLANG("FSO");

                                                // A switch on a double matches these constants
                                                // exactly. That holds here because ELMVER was just
                                                // set to one of the same literals.
                                                switch (ELMVER)
                                                {
                                                    case 1.0: Message = SETLANG("ONE"); break;
                                                    case 1.1: Message = SETLANG("CC"); break;
                                                    case 1.3: Message = SETLANG("CC"); break;
                                                    case 1.4: Message = SETLANG("CC"); break;
                                                    case 1.5: Message = SETLANG("CC"); break;
                                                    case 2.1: Message = SETLANG("FK"); break;
                                                    case 2.2:
                                                        Message = SETLANG("TWO");
                                                        // Removing tabFlash and adding it again places it as
                                                        // the last tab of ScanTabs.
                                                        ScanTabs.TabPages.Remove(tabFlash);
                                                        ScanTabs.TabPages.Add(tabFlash);
                                                        label3.Text = SETLANG("FFS");
                                                        break;
                                                }

                                                // ELMVER is joined to the text with the current
                                                // culture's number format, so 1.5 shows as "1,5"
                                                // under cultures that use a comma.
                                                label2.Text = SETLANG("A") + " ELM " + ELMVER + Message;

                                                // Clearing cmd keeps later lines that match no check
                                                // from running this case again.
                                                cmd = "";
                                                break;

                                            case "BUFFEROF":

                                                // Each STOPPED line adds 50 to trackBar1. A value
                                                // past its Maximum makes the setter throw, and the
                                                // catch below absorbs that.
                                                trackBar1.Value = trackBar1.Value + 50;
                                                break;

                                            case "CLEARDTC":
                                                txtDTCD.Text = SETLANG("CSC");
                                                listBoxCEL.Items.Clear();
                                                break;

                                            case "PIDLIST":

                                                // Only buffers longer than seven characters rebuild
                                                // listBoxPIDs: PIDSupport gets the whole buffer
                                                // text, then SETPIDLIST runs.
                                                if (serialBuffer.ToString().Length > 7)
                                                {
                                                    listBoxPIDs.Items.Clear();
                                                    PIDSupport(serialBuffer.ToString(), 0);
                                                    SETPIDLIST();

                                                }

                                                break;

                                            case "CEL":

                                                // Here lastcmd equals the stripped buffer, so this
                                                // branch needs the whole buffer to read "NO DATA".
                                                // That can only happen when cmd is still "CEL" from
                                                // an earlier line.
                                                if (lastcmd == "NO DATA")
                                                {
                                                    listBoxCEL.Items.Clear();
                                                    listBoxCEL.Items.Add(SETLANG("NCC"));
                                                }
                                                else
                                                {
                                                    filtercodes(serialBuffer.ToString());
                                                }

                                                break;

                                            case "MAP":
                                                {
                                                    // Splitting on "41 0B " skips any header bytes, and
                                                    // the first two characters after it are byte A.
                                                    // Example: "41 0B 64" gives 0x64 = 100.
                                                    string[] parts = Regex.Split(serialBuffer.ToString(), "41 0B ");
                                                    lmap = parts[1].Substring(0, 2);
                                                    lmap = Convert.ToInt32(lmap, 16).ToString();
                                                    break;
                                                }
                                            case "RPM":
                                                {
                                                    string[] parts = Regex.Split(serialBuffer.ToString(), "41 0C ");
                                                    // Bytes A and B sit at offsets 0 and 3 after the
                                                    // split, with the space between them skipped. "41 0C
                                                    // 1A F8" gives 26*256+248 = 6904, and 6904/4 = 1726
                                                    // by integer division.
                                                    int quarterRpm = Convert.ToInt32(parts[1].Substring(0, 2), 16) * 256 + Convert.ToInt32(parts[1].Substring(3, 2), 16);
                                                    lrpm = (quarterRpm / 4).ToString();
                                                    break;
                                                }
                                            case "TPS":
                                                {
                                                    string[] parts = Regex.Split(serialBuffer.ToString(), "41 11 ");
                                                    ltps = parts[1].Substring(0, 2);
                                                    // Integer math truncates: A = 0x80 gives 128*100/255
                                                    // = 50.
                                                    ltps = (Convert.ToInt32(ltps, 16) * 100 / 255).ToString();
                                                    break;
                                                }
                                            case "Speed":
                                                {
                                                    string[] parts = Regex.Split(serialBuffer.ToString(), "41 0D ");
                                                    lspeed = parts[1].Substring(0, 2);


                                                    // Speed is byte A as a plain number: 0x32 gives 50.
                                                    lspeed = Convert.ToInt32(lspeed, 16).ToString();

                                                    break;
                                                }
                                            case "O2":
                                                {
                                                    string[] parts = Regex.Split(serialBuffer.ToString(), "41 14 ");

                                                    // Byte A is divided by 200: 0x5A = 90 gives 0.45.
                                                    lo2 = (int.Parse(parts[1].Substring(0, 2), NumberStyles.HexNumber)).ToString();
                                                    lo2 = ((float.Parse(lo2)) / 200.0).ToString();
                                                    break;
                                                }
                                            case "IAT":
                                                {
                                                    string[] parts = Regex.Split(serialBuffer.ToString(), "41 0F ");
                                                    liat = parts[1].Substring(0, 2);
                                                    // Byte A minus 40: 0x50 = 80 gives 40. ECT below
                                                    // uses the same rule, so 0x28 gives 0.
                                                    liat = (Convert.ToInt32(liat, 16) - 40).ToString();
                                                    break;
                                                }
                                            case "ECT":
                                                {
                                                    string[] parts = Regex.Split(serialBuffer.ToString(), "41 05 ");
                                                    lect = parts[1].Substring(0, 2);
                                                    lect = (Convert.ToInt32(lect, 16) - 40).ToString();
                                                    break;
                                                }
                                            case "FT":
                                                {
                                                    string[] parts = Regex.Split(serialBuffer.ToString(), "41 06 ");

                                                    FT = (int.Parse(parts[1].Substring(0, 2), NumberStyles.HexNumber)).ToString();
                                                    // A/1.28 - 100 in double math: 0x80 = 128 gives
                                                    // about 0, 0x00 gives -100, and the result is
                                                    // printed at full precision.
                                                    FT = ((int.Parse(FT) / 1.28) - 100).ToString();
                                                    break;
                                                }
                                            case "TA":
                                                {
                                                    string[] parts = Regex.Split(serialBuffer.ToString(), "41 0E ");
                                                    TA = (int.Parse(parts[1].Substring(0, 2), NumberStyles.HexNumber)).ToString();
                                                    // The /2 is integer division done before the offset:
                                                    // 0x91 = 145 gives 72 - 64 = 8.
                                                    TA = (int.Parse(TA) / 2 - 64).ToString();


                                                    break;
                                                }
                                            case "EL":
                                                {
                                                    string[] parts = Regex.Split(serialBuffer.ToString(), "41 04 ");

                                                    EL = (int.Parse(parts[1].Substring(0, 2), NumberStyles.HexNumber)).ToString();
                                                    // A/2.55 is printed with at most two decimals: 0x80
                                                    // = 128 gives 50.2.
                                                    EL = ((float.Parse(EL)) / 2.55).ToString("0.##");
                                                    break;
                                                }
                                            case "FSS":
                                                {
                                                    string[] parts = Regex.Split(serialBuffer.ToString(), "41 03 ");
                                                    // Allowmsg makes these message boxes one-shot. The
                                                    // first matching line shows one box and clears the
                                                    // flag, and later lines show none until Allowmsg is
                                                    // true again.
                                                    if (Allowmsg)
                                                    {
                                                        Allowmsg = false;
                                                        // The hex byte text is matched as-is, so the value 16
                                                        // is "10".
                                                        switch (parts[1].Substring(0, 2))
                                                        {
                                                            // Only the five listed hex pairs show a message. Any
                                                            // other value, including combinations such as "03",
                                                            // shows nothing.
                                                            case "01": MessageBox.Show(SETLANG("O21")); break;
                                                            case "02": MessageBox.Show(SETLANG("O22")); break;
                                                            case "04": MessageBox.Show(SETLANG("O24")); break;
                                                            case "08": MessageBox.Show(SETLANG("O28")); break;
                                                            case "10": MessageBox.Show(SETLANG("O16")); break;
                                                        }
                                                    }

                                                    break;
                                                }
                                            case "OSP":
                                                {
                                                    string[] parts = Regex.Split(serialBuffer.ToString(), "41 13 ");
                                                    if (Allowmsg)
                                                    {
                                                        Allowmsg = false;
                                                        // The two hex characters of byte A are appended as
                                                        // raw text, not converted to a number.
                                                        MessageBox.Show(SETLANG("NO2") + parts[1].Substring(0, 2));
                                                    }

                                                    break;
                                                }
                                            case "OC":
                                                {
                                                    string[] parts = Regex.Split(serialBuffer.ToString(), "41 1C ");
                                                    if (Allowmsg)
                                                    {
                                                        Allowmsg = false;
                                                        MessageBox.Show(SETLANG("OBDC") + parts[1].Substring(0, 2));
                                                    }
                                                    break;
                                                }
                                        }

                                    }
                                    catch
                                    {
                                    }

                                    // Clearing lastcmd after processing makes a second line break
                                    // right after the first only record the text, so the same line
                                    // is not processed twice.
                                    lastcmd = "";
                                }
                                else
                                {
                                    // Any byte that changes the stripped text is just recorded for
                                    // the next comparison.
                                    lastcmd = strBufferJustChars;
                                }
                            }
                        }

                        #endregion

                        break;
                    case 1: 
                        #region QD3

                        // Unlike the ELM path, each pass reads everything waiting as one chunk, so
                        // how replies are grouped depends on when the bytes arrive.
                        while (sp.IsOpen && sp.BytesToRead > 0)
                        {
                            SetupFormForPostConnect();
                            byte[] readBuffer = new byte[sp.BytesToRead];
                            sp.Read(readBuffer, 0, readBuffer.Length);

                            StringBuilder sb = new StringBuilder();

                            for (int i = 0; i < readBuffer.Length; i++)
                            {
                                // Each byte becomes two uppercase hex digits and a space, so a
                                // single byte 0xBC gives "BC ".
                                sb.AppendFormat("{0:X2} ", readBuffer[i]);
                            }

                            string datatouse = sb.ToString();

                            Log(datatouse);

                            // The handshake matches only when the chunk is exactly that one byte.
                            // If it arrives together with other bytes, the chunk falls through to
                            // the branches below.
                            if (datatouse == "BC ")
                            {
                                StatusLabel.Text = SETLANG("C2QD3");
                                label3.Text = SETLANG("FETS");
                                label2.Text = SETLANG("ASTTL");
                                descPort.Text = SETLANG("ECUG");
                                // SETUPHonda sets ecuIsAvailable, so every later chunk goes to the
                                // processing branch.
                                addpid();
                                SETUPHonda();
                                LogSuccess(SETLANG("C2QD3s"));

                                byte[] buffer = { 0x46 };

                                // The first 0x46 request goes out right after setup, and
                                // tmrSerialTimeout is armed after this and every later write in
                                // this path.
                                sp.Write(buffer, 0, buffer.Length);
                                //timer 
                                tmrSerialTimeout.Enabled = true;
                            }
                            else if (!ecuIsAvailable)
                            {

                                // Before the handshake, any other chunk is answered with 0xAB.
                                byte[] buffer = { 0xAB };

                                sp.Write(buffer, 0, buffer.Length);
                                //timer 
                                tmrSerialTimeout.Enabled = true;
                            }
                            else
                            {
                                Log("QD3: " + datatouse);
                                //CEPP Live Data reading
                                tmrSerialTimeout.Enabled = false;
                                // The timer stays off while ProcessQD3 decodes the whole chunk.
                                // The same 0x46 request is then sent again, so only one request is
                                // outstanding at a time.
                                ProcessQD3(readBuffer);

                                //Update Datastack
                                updateDs();
                                updatelist();
                                byte[] buffer = { 0x46 };

                                sp.Write(buffer, 0, buffer.Length);
                                //timer 
                                tmrSerialTimeout.Enabled = true;
                            }
                        }

                        #endregion
                        break;
                    case 2: 
                        #region QD2

                        while (sp.IsOpen && sp.BytesToRead > 0)
                        {
                            SetupFormForPostConnect();
                            byte[] readBuffer = new byte[sp.BytesToRead];
                            sp.Read(readBuffer, 0, readBuffer.Length);

                            StringBuilder sb = new StringBuilder();

                            for (int i = 0; i < readBuffer.Length; i++)
                            {
                                sb.AppendFormat("{0:X2} ", readBuffer[i]);
                            }

                            string datatouse = sb.ToString();

                            Log(datatouse);

                            // QD2 and ISR use the same "CD " handshake byte; the cbType index
                            // decides which path reads it.
                            if (datatouse == "CD ")
                            {
                                StatusLabel.Text = SETLANG("C2QD2");
                                label3.Text = SETLANG("FETS");
                                label2.Text = SETLANG("ASTTL");
                                descPort.Text = SETLANG("ECUP");
                                SETUPHonda();
                                addpid();
                                LogSuccess(SETLANG("C2QD"));

                                byte[] buffer = { 0x10 };
                                // cmd must be set before the write; ProcessQD2 uses it to tell
                                // what the incoming byte stands for.
                                cmd = "RPMLOW";
                                sp.Write(buffer, 0, buffer.Length);
                                //timer 
                                tmrSerialTimeout.Enabled = true;
                            }
                            else if (!ecuIsAvailable)
                            {

                                // Before the handshake, any other chunk is answered with 0xAB, as
                                // in QD3.
                                byte[] buffer = { 0xAB };

                                sp.Write(buffer, 0, buffer.Length);
                                //timer 
                                tmrSerialTimeout.Enabled = true;
                            }
                            else
                            {
                                Log("QD2: " + datatouse);
                                //CEPP Live Data reading
                                tmrSerialTimeout.Enabled = false;
                                // No request is sent here; ProcessQD2 sends the next one, chosen
                                // by the current sensor step.
                                ProcessQD2(readBuffer, cmd);

                                //Update Datastack
                                updateDs();
                                // The lists are refreshed after every byte step, not only once per
                                // full sensor cycle.
                                updatelist();
                            }
                        }

                        #endregion

                        break;

                    case 3: 
                        #region ISR

                        while (sp.IsOpen && sp.BytesToRead > 0)
                        {
                            SetupFormForPostConnect();
                            byte[] readBuffer = new byte[sp.BytesToRead];
                            sp.Read(readBuffer, 0, readBuffer.Length);

                            StringBuilder sb = new StringBuilder();

                            for (int i = 0; i < readBuffer.Length; i++)
                            {
                                sb.AppendFormat("{0:X2} ", readBuffer[i]);
                            }

                            string datatouse = sb.ToString();

                            Log(datatouse);

                            // Same handshake test as QD2. Here 0x20 is the only request byte, sent
                            // both after the handshake and after each processed chunk.
                            if (datatouse == "CD ")
                            {
                                StatusLabel.Text = SETLANG("C2ISR");
                                label3.Text = SETLANG("FETS");
                                label2.Text = SETLANG("ASTTL");
                                descPort.Text = SETLANG("ECUE");
                                SETUPHonda();
                                addpid();
                                LogSuccess(SETLANG("C2ISR"));
                                byte[] buffer = { 0x20 };

                                sp.Write(buffer, 0, buffer.Length);
                                //timer 
                                tmrSerialTimeout.Enabled = true;
                            }
                            else if (!ecuIsAvailable)
                            {

                                //Reset
                                byte[] buffer = { 0x10 };
                                // Before the handshake the ISR path answers with 0x10 rather than
                                // 0xAB.
                                sp.Write(buffer, 0, buffer.Length);
                                //timer 
                                tmrSerialTimeout.Enabled = true;
                            }
                            else
                            {
                                Log("ISR: " + datatouse);
                                //CEPP Live Data reading
                                tmrSerialTimeout.Enabled = false;
                                // ProcessISR receives the whole chunk while the timeout timer is
                                // off, and the timer is armed again after the next 0x20 is
                                // written.
                                ProcessISR(readBuffer);

                                //Update Datastack
                                updateDs();
                                updatelist();

                                //Read Data
                                byte[] buffer = { 0x20 };

                                sp.Write(buffer, 0, buffer.Length);
                                //timer 
                                tmrSerialTimeout.Enabled = true;
                            }
                        }

                        #endregion

                        break;
                }
            }
        }
        #endregion Serial data events

        #region Setup Form


        /// <summary>
        /// Prepares the form for the QD3, QD2 and ISR paths, and the three handshake branches above
        /// call it. It clears the live list, sets ecuIsAvailable and connected to 1, switches
        /// button and list states, and calls ELMState. It then fills listViewLive with twelve rows
        /// and finishes with addd2list. Setting ecuIsAvailable here is what routes later chunks to
        /// the processing branches.
        /// </summary>
        void SETUPHonda()
        {
            listViewLive.Items.Clear();
            descRate.Text = "";
            descType.Text = "";
            // The timeout timer is stopped here; each caller arms it again right after writing its
            // first request.
            tmrSerialTimeout.Enabled = false;
            ecuIsAvailable = true;
            listBoxPIDs.Enabled = false;
            trackBar1.Enabled = true;
            button2.Enabled = false;
            ButtonReadCEL.Enabled = false;
            PrintReport.Enabled = true;
            ClearDTC.Enabled = true;
            connected = 1;
            ELMState();
            {
                // Each row's item text is a two-character hex code, and its subitems are the name
                // plus three "000" cells. The first eight codes (0B, 0C, 11, 0D, 14, 0F, 05, 0E)
                // are the same PID bytes the ELM path matches after "41".
                string[] row = { "MAP", "000", "000", "000" };
                listViewLive.Items.Add("0B").SubItems.AddRange(row); //MAP
            }
            {
                string[] row = { "RPM", "000", "000", "000" };
                listViewLive.Items.Add("0C").SubItems.AddRange(row); //RPM
            }
            {
                string[] row = { "TPS", "000", "000", "000" };
                listViewLive.Items.Add("11").SubItems.AddRange(row); //TPS
            }
            {
                string[] row = { "Speed", "000", "000", "000" };
                listViewLive.Items.Add("0D").SubItems.AddRange(row); //Speed
            }
            {
                string[] row = { "O2", "000", "000", "000" };
                listViewLive.Items.Add("14").SubItems.AddRange(row); //O2
            }
            {
                string[] row = { "IAT", "000", "000", "000" };
                listViewLive.Items.Add("0F").SubItems.AddRange(row); //IAT
            }
            {
                string[] row = { "ECT", "000", "000", "000" };
                listViewLive.Items.Add("05").SubItems.AddRange(row); //ECT
            }
            {
                string[] row = { "BTDC", "000", "000", "000" };
                listViewLive.Items.Add("0E").SubItems.AddRange(row); //BTDC
            }
            {
                string[] row = { "RETARD", "000", "000", "000" };
                listViewLive.Items.Add("B2").SubItems.AddRange(row); //RETARD
            }
            {
                string[] row = { "BATTERY", "000", "000", "000" };
                listViewLive.Items.Add("9A").SubItems.AddRange(row); //BATTERY
            }
            {
                string[] row = { "Inj-Duty", "000", "000", "000" };
                listViewLive.Items.Add("5D").SubItems.AddRange(row); //INJDUTY
            }
            {
                string[] row = { "Inj-MS", "000", "000", "000" };
                listViewLive.Items.Add("C5").SubItems.AddRange(row); //INJTS
            }
            // addd2list runs only after all twelve rows exist.
            addd2list();
        }
        #endregion Setup Form

        #region Serial Parsing
        /// <summary>
        /// Decodes one reply byte per call and sends the next request. Sensor is the cmd value that
        /// was set when the request went out; it selects the decode, then cmd is set to the next
        /// step before the write. Only byteData[0] is read, so extra bytes in the chunk are
        /// ignored, and an empty array throws IndexOutOfRangeException.
        /// </summary>
        private void ProcessQD2(byte[] byteData, string Sensor)
        {

            // Full order: RPMLOW, RPM, O2, IGN, then back to RPMLOW on every other IGN. Otherwise
            // VSS, MAP, TPS, KNOCK, then back on every other KNOCK. Otherwise IAT, ECT, BATT,
            // INJHIGH, INJLOW, then back on ten INJLOW passes out of eleven. Otherwise CEL1 to
            // CEL4, then back. So RPM, O2 and timing are read most often.
            if (Sensor == "RPMLOW")
            {
                // The low byte is held in qd2rpmlow because RPM is computed only when the high
                // byte arrives in the next step.
                qd2rpmlow = byteData[0];
                //RPMHigh
                cmd = "RPM";
                byte[] buffer = { 0x08 };
                sp.Write(buffer, 0, buffer.Length);
                //timer 
                tmrSerialTimeout.Enabled = true;
            }
            else if (Sensor == "RPM")
            {
                qd2rpmhigh = byteData[0];
                // Integer division happens before the float assignment. High 0x03 and low 0xE8
                // give 3*256+232 = 1000, and 1875000/1000 = 1875. If both bytes are zero the
                // divisor is zero and the division throws.
                float RPML = (1875000 / ((qd2rpmhigh * 256) + qd2rpmlow));
                lrpm = Math.Round(RPML, 0).ToString();

                //O2
                cmd = "O2";
                byte[] buffer = { 0x20 };
                sp.Write(buffer, 0, buffer.Length);
                //timer 
                tmrSerialTimeout.Enabled = true;
            }
            else if (Sensor == "O2")
            {
                // Raw 0x33 = 51 gives 1.0, and 255 gives 5.0.
                double O2 = ((byteData[0] / 51.0));

                lo2 = Math.Round(O2, 2).ToString();
               
                cmd = "IGN";
                byte[] buffer = { 0x19 };
                sp.Write(buffer, 0, buffer.Length);
                //timer 
                tmrSerialTimeout.Enabled = true;
            }
            else if (Sensor == "IGN")
            {
                // Raw 0x40 = 64 gives 64*0.25 - 6 = 10; zero gives -6.
                double Timing = ((byteData[0] * 0.25) - 6);
                TA = Timing.ToString();

                //speed
                if (qd2fast == 0)
                {
                    // qd2fast flips each time IGN is read. On one pass the loop restarts at
                    // RPMLOW, and on the next it goes on to VSS.
                    qd2fast = 1;
                    cmd = "RPMLOW";
                    byte[] buffer = { 0x10 };
                    sp.Write(buffer, 0, buffer.Length);
                    tmrSerialTimeout.Enabled = true;
                }
                else
                {
                    qd2fast = 0;
                    cmd = "VSS";
                    byte[] buffer = { 0x1C };
                    sp.Write(buffer, 0, buffer.Length);
                    //timer 
                    tmrSerialTimeout.Enabled = true;
                }
            }
            else if (Sensor == "VSS")
            {
                // Speed is the raw byte written as a decimal number.
                lspeed = byteData[0].ToString();


                //MAP
                cmd = "MAP";
                byte[] buffer = { 0x14 };
                sp.Write(buffer, 0, buffer.Length);
                //timer 
                tmrSerialTimeout.Enabled = true;
            }
            else if (Sensor == "MAP")
            {

                // Raw 0x66 = 102 gives 2.0.
                float MAP = (byteData[0] / 51f);

                lmap = Math.Round(MAP, 2).ToString();

                //TPS
                cmd = "TPS";
                byte[] buffer = { 0x15 };
                sp.Write(buffer, 0, buffer.Length);
                //timer 
                tmrSerialTimeout.Enabled = true;
            }
            else if (Sensor == "TPS")
            {
                // A linear scale with a negative offset: 100 gives 47.2637 - 11.46119 = 35.8, and
                // small raw values such as 24 give a slightly negative -0.12.
                double TPS = (((0.472637) * byteData[0]) - (11.46119));
                ltps = Math.Round(TPS, 2).ToString();

                //KNOCK
                cmd = "KNOCK";
                byte[] buffer = { 0x1A };
                sp.Write(buffer, 0, buffer.Length);
                //timer 
                tmrSerialTimeout.Enabled = true;
            }
            else if (Sensor == "KNOCK")
            {
                // A quarter per count: 8 gives 2.
                double Knock = (0.25 * byteData[0]);
                lKnock = Knock.ToString();

                if (qd2pass == 0)
                {
                    // qd2pass alternates the same way as qd2fast, so IAT and the steps after it
                    // run only on every second KNOCK.
                    qd2pass = 1;
                    cmd = "RPMLOW";
                    byte[] buffer = { 0x10 };
                    sp.Write(buffer, 0, buffer.Length);
                    tmrSerialTimeout.Enabled = true;
                }
                else
                {
                    qd2pass = 0;
                    //IAT
                    cmd = "IAT";
                    byte[] buffer = { 0x1B };
                    sp.Write(buffer, 0, buffer.Length);
                    //timer 
                    tmrSerialTimeout.Enabled = true;
                }
            }
            else if (Sensor == "IAT")
            {
                double d = byteData[0];
                d /= 51;
                // The byte is scaled to byte/51 and run through a sixth-degree polynomial, then
                // (d-32)*5/9 converts Fahrenheit to Celsius. Raw 51 gives 1.0, polynomial
                // 152.9675, result 67.2. Raw 0 gives 284.24, which becomes 140.13.
                d = 0.1423 * Math.Pow(d, 6) - 2.4938 * Math.Pow(d, 5) + 17.837 * Math.Pow(d, 4) - 68.698 * Math.Pow(d, 3) + 154.69 * Math.Pow(d, 2) - 232.75 * d + 284.24;

                d = (d - 32) * 5 / 9;
                
                liat = Math.Round(d,2).ToString();
                cmd = "ECT";
                byte[] buffer = { 0x1D };
                sp.Write(buffer, 0, buffer.Length);
                //timer 
                tmrSerialTimeout.Enabled = true;
            }
            else if (Sensor == "ECT")
            {
                // ECT repeats the IAT conversion exactly, so the same raw byte gives the same
                // reading.
                double d = byteData[0];
                d /= 51;
                d = 0.1423 * Math.Pow(d, 6) - 2.4938 * Math.Pow(d, 5) + 17.837 * Math.Pow(d, 4) - 68.698 * Math.Pow(d, 3) + 154.69 * Math.Pow(d, 2) - 232.75 * d + 284.24;

                //temp in c has now been obtained
                d = (d - 32) * 5 / 9;

                lect = Math.Round(d,2).ToString();
                cmd = "BATT";
                byte[] buffer = { 0x1F };
                sp.Write(buffer, 0, buffer.Length);
                //timer 
                tmrSerialTimeout.Enabled = true;
            }
            else if (Sensor == "BATT")
            {
                // Full scale 255 gives 26.0, and 0x80 = 128 gives 3328/255 = 13.05.
                double Batt = (26.0 * byteData[0] / 255);
                lBattery = Math.Round(Batt,2).ToString();
                //inj high
                cmd = "INJHIGH";
                byte[] buffer = { 0x18 };
                sp.Write(buffer, 0, buffer.Length);
                //timer 
                tmrSerialTimeout.Enabled = true;
            }
            else if (Sensor == "INJHIGH")
            {
                // The high byte is held until the low byte arrives in the INJLOW step.
                qd2injhigh = byteData[0];
                cmd = "INJLOW";
                byte[] buffer = { 0x17 };
                sp.Write(buffer, 0, buffer.Length);
                //timer 
                tmrSerialTimeout.Enabled = true;
            }
            else if (Sensor == "INJLOW")
            {
                qd2injlow = byteData[0];
                // Example: high 0x01 and low 0x18 give (256 + 24 - 24)/4/100 = 0.64. The duty
                // figure uses lrpm from this cycle's RPM step, which always runs before INJLOW:
                // 1875 * 0.64 / 1200 = 1, rounded away from zero.
                double ms = (((qd2injhigh * 256.0) + qd2injlow - 24) / 4) / 100;
                double l = Math.Round((double.Parse(lrpm) * (ms)) / 1200, 0, MidpointRounding.AwayFromZero);
                lduty = l.ToString();
                lms =Math.Round(ms,2).ToString(); 

                // errorno counts INJLOW passes. Values 0 to 9 return to RPMLOW and add one, so the
                // eleventh pass, at errorno 10, resets it and reads the trouble-code bytes
                // instead.
                if (errorno < 10)
                {
                    errorno++;
                    cmd = "RPMLOW";
                    byte[] buffer = { 0x10 };
                    sp.Write(buffer, 0, buffer.Length);
                    //timer 
                    tmrSerialTimeout.Enabled = true;

                }
                else
                {
                    errorno = 0;
                    cmd = "CEL1";
                    byte[] buffer = { 0x25 };
                    sp.Write(buffer, 0, buffer.Length);
                    //timer 
                    tmrSerialTimeout.Enabled = true;
                }
            }
            else if (Sensor == "CEL1")
            {
                // Each code byte becomes eight characters with bit 0 first: 0x05 is "00000101",
                // reversed to "10100000".
                qd2cel1 = Reverse(ToBitsString(byteData[0]));
                cmd = "CEL2";
                byte[] buffer = { 0x26 };
                sp.Write(buffer, 0, buffer.Length);
                //timer 
                tmrSerialTimeout.Enabled = true;
            }
            else if (Sensor == "CEL2")
            {
                qd2cel2 = Reverse(ToBitsString(byteData[0]));
                cmd = "CEL3";
                byte[] buffer = { 0x27 };
                sp.Write(buffer, 0, buffer.Length);
                //timer 
                tmrSerialTimeout.Enabled = true;
            }
            else if (Sensor == "CEL3")
            {
                qd2cel3 = Reverse(ToBitsString(byteData[0]));
                cmd = "CEL4";
                byte[] buffer = { 0x28 };
                sp.Write(buffer, 0, buffer.Length);
                //timer 
                tmrSerialTimeout.Enabled = true;
            }
            else if (Sensor == "CEL4")
            {
                qd2cel4 = Reverse(ToBitsString(byteData[0]));

                // The four bytes form a 32-character string, CEL1 first, where index i holds bit
                // i%8 of byte i/8.
                string cel = qd2cel1 + qd2cel2 + qd2cel3 + qd2cel4;


                // A pattern equal to emptyerror shows the no-code message. olddtc is updated in
                // both branches, so a pattern that has not changed never rebuilds the list.
                if (cel == emptyerror)
                {
                    listBoxCEL.Items.Clear();
                    listBoxCEL.Items.Add(SETLANG("NCC"));
                    olddtc = cel;
                }
                else
                {
                    // The list is rebuilt only when the pattern differs from the one shown last.
                    if (cel != olddtc)
                    {
                        listBoxCEL.Items.Clear();
                        char[] cArray = cel.ToCharArray();
                        // All 32 bits are scanned. Bit i shows as code i+1.
                        for (int i = 0; i < 32;i++)
                        {
                            if (cArray[i].ToString() == "1")
                            {
                                // Codes are 1-based bit positions: CEL1 = 0x05 gives codes 1 and
                                // 3, and bit 0 of CEL2 gives code 9.
                                listBoxCEL.Items.Add(i + 1);
                            }
                        }

                        olddtc = cel;
                    }
                }
                // After the fourth code byte the loop starts over at RPMLOW.
                cmd = "RPMLOW";
                byte[] buffer = { 0x10 };
                sp.Write(buffer, 0, buffer.Length);
                //timer 
                tmrSerialTimeout.Enabled = true;
            }
            else
            {
                // Any unrecognized Sensor value, including null or empty, restarts the loop at
                // RPMLOW without decoding the byte.
                cmd = "RPMLOW";
                byte[] buffer = { 0x10 };
                sp.Write(buffer, 0, buffer.Length);
                //timer 
                tmrSerialTimeout.Enabled = true;

            }

        }
        #endregion Serial Parsing
        /// <summary>
        /// Returns the byte as eight binary digits, most significant first: Convert.ToString(5, 2)
        /// is "101", which is padded to "00000101".
        /// </summary>
        public static string ToBitsString(byte value)
        {
            return Convert.ToString(value, 2).PadLeft(8, '0');
        }
        /// <summary>
        /// Reverses the characters of text. Null gives null and an empty string gives an empty
        /// string; ProcessQD2 uses it to put bit 0 first.
        /// </summary>
        public string Reverse(string text)
        {
            if (text == null) return null;

            char[] array = text.ToCharArray();
            Array.Reverse(array);
            return new String(array);
        }
    }
}
