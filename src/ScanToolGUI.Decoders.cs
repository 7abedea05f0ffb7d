/*
 * Decodes engine data for display and logging. ProcessQD3 and ProcessISR turn fixed-layout binary
 * frames into display strings. PIDSupport, filtercodes and filldtclist parse text replies to
 * OBD-II mode 01 PID 00 and mode 43 requests. The decoders write shared string fields (lmap, lrpm,
 * ltps and the rest). updatelist copies those strings into the live table and keeps per-row
 * minimum and maximum. updateDs turns them into numbers. On each tick, livedata_Tick requests the
 * next row's PID and then runs updateDs and updatelist, so the table always shows the most
 * recently decoded values. CommandQ sends requests and counts write failures; the fifth failure
 * marks the link disconnected.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ScanTool
{
    public partial class ScanToolGUI : Form
    {
        /// <summary>
        /// Decodes one QD3 frame. It reads indexes 0 to 40, so the frame needs at least 41 bytes. A
        /// shorter array throws IndexOutOfRangeException before the checksum is tested, and the
        /// outer catch logs it. Values are written to the shared display fields only when the
        /// checksum matches; on a mismatch they keep the previous frame's values.
        /// </summary>
        public void ProcessQD3(byte[] byteData)
        {
            try
            {//QD3
                // RPM is a 16-bit value with byte 2 as the low byte and byte 3 as the high byte.
                // The DTC flags come from four consecutive bytes, 36 to 39.
                byte A = byteData[2];//rpm
                byte B = byteData[3];//rpm
                byte C = byteData[9];//sparkadv
                byte D = byteData[11];//o2
                byte E = byteData[19];//bits 1
                byte F = byteData[20];//speed
                byte G = byteData[21];//battery
                byte H = byteData[22];//map
                byte I = byteData[24];//tps
                byte J = byteData[25];//iat
                byte K = byteData[33];//coolant
                byte L = byteData[7];//injduty
                byte M = byteData[8];//injduty
                byte N = byteData[10];//knock
                byte O = byteData[36];//dtc
                byte P = byteData[37];//dtc
                byte Q = byteData[38];//dtc
                byte R = byteData[39];//dtc


                // The checksum is the low byte of the sum of bytes 0 to 39, compared with byte 40.
                // The int sum cannot overflow: at most 40 × 255 = 10200. For example, a sum of
                // 0x1A3 must match a byte 40 of 0xA3.
                int Sum = byteData[0];
                for (int i = 1; i <= 39; i++) { Sum = byteData[i] + Sum; }
                if (((byte)(Sum & 0xff)) == byteData[40])
                {

                    // Integer division happens before the float conversion, so the result is
                    // whole. For example, a period of 1250 (B=4, A=226) gives 1875000 / 1250 =
                    // 1500 rpm. A period of 0, the engine stopped, gives 0 rpm.
                    float rpm = (B * 256 + A) == 0 ? 0 : 1875000 / (B * 256 + A);
                    // Injector value: (M*256 + L − 24) / 4 / 57. For example, M=0 and L=252 give
                    // 228 → 57 → 1.0. Raw values under 24 make it negative. Oduty then scales by
                    // rpm: round(1500 × 1.0 / 1200) = round(1.25) = 1, with halves rounded away
                    // from zero.
                    double injduty = ((M * 256) + L - 24);
                    injduty = injduty / 4;
                    injduty = injduty / 57;
                    //use injector size etc
                    double Oduty = Math.Round(rpm * injduty / 1200, 0, MidpointRounding.AwayFromZero);

                    // Knock and spark advance are quarter steps. C=40 gives 0.25 × 40 − 6 = 4; C=0
                    // gives −6.
                    double knock = 0.25 * N;
                    double SparkAdvance = 0.25 * C - 6;
                    // The O2 reading is D/51, so 255 maps to 5.0.
                    double o2 = D / 51.0;
                    // The linear TPS scale puts I=24 near zero (−0.12) and I=236 near 100
                    // (100.08).
                    double TPS = 0.472637 * I - 11.46119;
                    // Battery is 26·G/275; G=150 gives 14.18. ProcessISR uses 270 instead.
                    double BATT = 26.0 * G / 275.0; //volts

                    // BitArray built from one byte puts the least significant bit at index 0, so
                    // NACIAC is bit 0 of byte 19.
                    BitArray bits = new BitArray(new byte[] { E });
                    bool NACIAC = bits[0];

                    double vss = F;// speed
                    // MAP is scaled like O2: H/51, range 0 to 5.0.
                    float MAP = H / 51f;

                    // The raw byte is scaled to 0–5 and passed through a sixth-order polynomial.
                    // The last step is the standard Fahrenheit-to-Celsius conversion. J=0 gives
                    // 284.24 °F → 140.13 °C; J=255 gives about −21.07 °F → −29.48 °C.
                    double MAT = J;
                    MAT = MAT / 51;
                    MAT = 0.1423 * Math.Pow(MAT, 6) - 2.4938 * Math.Pow(MAT, 5) + 17.837 * Math.Pow(MAT, 4) - 68.698 * Math.Pow(MAT, 3) + 154.69 * Math.Pow(MAT, 2) - 232.75 * MAT + 284.24;
                    MAT = (MAT - 32) * 5 / 9;

                    // Coolant uses the same scaling and polynomial as intake air temperature, so
                    // the two readings agree for equal raw bytes.
                    double CLT = K;
                    CLT = CLT / 51;
                    CLT = 0.1423 * Math.Pow(CLT, 6) - 2.4938 * Math.Pow(CLT, 5) + 17.837 * Math.Pow(CLT, 4) - 68.698 * Math.Pow(CLT, 3) + 154.69 * Math.Pow(CLT, 2) - 232.75 * CLT + 284.24;
                    CLT = (CLT - 32) * 5 / 9;

                    // The four bit strings are joined in byte order O, P, Q, R. The loop below
                    // indexes 32 characters and tests each for '1', so each part must contribute 8
                    // characters. Character k maps to code k+1.
                    string dtc = Reverse(ToBitsString(O)) + Reverse(ToBitsString(P)) + Reverse(ToBitsString(Q)) + Reverse(ToBitsString(R));

                    // When the flags equal emptyerror, the list is replaced by the "no codes"
                    // message on every frame, and they are kept so returning codes are listed.
                    if (dtc == emptyerror)
                    {
                        listBoxCEL.Items.Clear();
                        listBoxCEL.Items.Add(SETLANG("NCC"));
                        olddtc = dtc;
                    }//clear code msgs
                    else
                    {
                        // Comparing with olddtc means the list is rebuilt only when the flags
                        // change, not on every frame with the same faults.
                        if (dtc != olddtc)
                        {
                            listBoxCEL.Items.Clear();
                            char[] list = dtc.ToCharArray();
                            // All 32 positions are examined.
                            for (int i = 0; i < 32; i++)
                            {
                                // Codes are added as int values equal to the bit position plus
                                // one. For example, a '1' in the fifth character lists code 5.
                                if (list[i] == '1')
                                    listBoxCEL.Items.Add(i + 1);
                            }
                            olddtc = dtc;
                        }
                    }


                    // These strings are the only hand-off to updatelist and updateDs. They are
                    // formatted with the current culture and parsed back the same way. Only MAP,
                    // TPS, O2, temperatures, battery and injector value are rounded to two places.
                    lmap = Math.Round(MAP, 2).ToString();
                    lrpm = rpm.ToString();
                    ltps = Math.Round(TPS, 2).ToString();//may need adjustment
                    lspeed = vss.ToString();
                    lo2 = Math.Round(o2, 2).ToString();
                    liat = Math.Round(MAT, 2).ToString();
                    lect = Math.Round(CLT, 2).ToString();
                    TA = SparkAdvance.ToString();
                    lKnock = knock.ToString();
                    lBattery = Math.Round(BATT, 2).ToString();
                    EL = "";
                    lduty = Oduty.ToString();
                    lms = Math.Round(injduty, 2).ToString();
                    // The status label shows a fixed English prefix here, while ProcessISR takes
                    // its prefix from SETLANG.
                    descRate.Text = @"Voltage: " + lBattery;
                }
                else
                { LogError("QD3 CheckSum Missmatch"); }
            }
            catch (Exception ex)
            {
                // Any exception, including an index past the end of a short frame, is logged and
                // swallowed. The display fields then keep their earlier values.
                LogError("Exception caught." + ex);
            }
        }

        /// <summary>
        /// Decodes one ISR frame. It verifies no checksum, and its highest index is 25, so any
        /// frame of at least 26 bytes is decoded. A shorter frame throws, and the catch logs it.
        /// The sensor formulas mostly match ProcessQD3, but the byte positions, battery divisor,
        /// knock and injector maths differ.
        /// </summary>
        public void ProcessISR(byte[] byteData)
        {
            //EX EVO 1g ISR12 E100177
            try
            {
                // RPM again uses a little-endian pair, here bytes 6 (low) and 7 (high). The DTC
                // flags are bytes 12 to 15.
                byte A = byteData[6];//rpm
                byte B = byteData[7];//rpm
                byte C = byteData[19];//sparkadv
                byte D = byteData[2];//o2
                byte E = byteData[23];//status bits
                byte F = byteData[16];//speed
                byte G = byteData[25];//battery
                // H is read into a float so the MAP division below is done in floating point
                // directly.
                float H = byteData[4];//map
                byte I = byteData[5];//tps
                byte J = byteData[1];//iat
                byte K = byteData[0];//coolant
                byte L = byteData[17];//injduty
                byte M = byteData[18];//injduty
                byte N = byteData[10];//knock
                byte O = byteData[12];//dtc
                byte P = byteData[13];//dtc
                byte Q = byteData[14];//dtc
                byte R = byteData[15];//dtc


                // As in ProcessQD3, the divide is integer before conversion to float, and a zero
                // period gives 0 rpm.
                float rpm = (B * 256 + A) == 0 ? 0 : 1875000 / (B * 256 + A);
                // Pulse width is the 16-bit value M*256+L scaled by the constant and divided by
                // 1000. A raw 1000 gives 3.2.
                double injpw = ((256 * M) + L) * 3.20000004768372 / 1000;
                // Duty is round(rpm × pulse width / 1200) with halves away from zero. For example,
                // 3000 rpm with pw 3.2 gives 9600/1200 = 8.
                double injduty = Math.Round(rpm * injpw / 1200, 0, MidpointRounding.AwayFromZero);


                // Multiplying by zero makes knock 0 for every ISR frame, so the knock row always
                // reads "0".
                double knock = 0 * N;
                double SparkAdvance = 0.25 * C - 6;
                double o2 = D / 51.0;
                double TPS = 0.472637 * I - 11.46119;
                // G=150 gives 26 × 150 / 270 = 14.44 here, versus 14.18 with ProcessQD3's 275.
                double BATT = 26.0 * G / 270.0; //volts
                float MAP = H / 51.0f;

                // Bit 0 (least significant) of byte 23 becomes NACIAC, as in ProcessQD3.
                BitArray bits = new BitArray(new byte[] { E });
                bool NACIAC = bits[0];

                double vss = F;// speed

                // Same polynomial and Fahrenheit-to-Celsius steps as ProcessQD3; only the source
                // bytes differ (1 for air, 0 for coolant).
                double MAT = J;
                MAT = MAT / 51;
                MAT = 0.1423 * Math.Pow(MAT, 6) - 2.4938 * Math.Pow(MAT, 5) + 17.837 * Math.Pow(MAT, 4) - 68.698 * Math.Pow(MAT, 3) + 154.69 * Math.Pow(MAT, 2) - 232.75 * MAT + 284.24;
                MAT = (MAT - 32) * 5 / 9;

                double CLT = K;
                CLT = CLT / 51;
                CLT = 0.1423 * Math.Pow(CLT, 6) - 2.4938 * Math.Pow(CLT, 5) + 17.837 * Math.Pow(CLT, 4) - 68.698 * Math.Pow(CLT, 3) + 154.69 * Math.Pow(CLT, 2) - 232.75 * CLT + 284.24;
                CLT = (CLT - 32) * 5 / 9;

                //listen for faults
                string dtc = Reverse(ToBitsString(O)) + Reverse(ToBitsString(P)) + Reverse(ToBitsString(Q)) + Reverse(ToBitsString(R));

                // Same clearing and change-detection rules as ProcessQD3, using the same olddtc
                // and emptyerror fields.
                if (dtc == emptyerror)
                {
                    listBoxCEL.Items.Clear();
                    listBoxCEL.Items.Add(SETLANG("NCC"));
                    olddtc = dtc;
                }//clear code msgs
                else
                {
                    if (dtc != olddtc)
                    {
                        listBoxCEL.Items.Clear();
                        char[] list = dtc.ToCharArray();
                        // This loop stops at i=30, so 31 positions are examined and the 32nd
                        // character is never listed.
                        for (int i = 0; i < 31; i++)
                        {
                            if (list[i] == '1')
                            {
                                // Positions 24 to 30 are translated to the listed codes (30, 31,
                                // 36, 41, 43, 45, 48) and added as strings. Positions 1 to 23 are
                                // added as their position number. For example, a '1' at index 25
                                // (position 26) lists "36".
                                switch (i + 1)
                                {
                                    case 24:
                                        listBoxCEL.Items.Add("30");
                                        break;
                                    case 25:
                                        listBoxCEL.Items.Add("31");
                                        break;
                                    case 26:
                                        listBoxCEL.Items.Add("36");
                                        break;
                                    case 27:
                                        listBoxCEL.Items.Add("41");
                                        break;
                                    case 28:
                                        listBoxCEL.Items.Add("43");
                                        break;
                                    case 29:
                                        listBoxCEL.Items.Add("45");
                                        break;
                                    case 30:
                                        listBoxCEL.Items.Add("48");
                                        break;
                                    default:
                                        listBoxCEL.Items.Add(i + 1);
                                        break;
                                }
                            }
                        }
                        // olddtc is stored after the rebuild, so an identical next frame leaves
                        // the list untouched.
                        olddtc = dtc;
                    }
                }


                // Same output fields as ProcessQD3. Here lduty is the rounded duty and lms the
                // pulse width rounded to two places.
                lmap = Math.Round(MAP, 2).ToString();
                lrpm = rpm.ToString();
                ltps = Math.Round(TPS, 2).ToString();//may need adjustment
                lspeed = vss.ToString();
                lo2 = Math.Round(o2, 2).ToString();
                liat = Math.Round(MAT, 2).ToString();
                lect = Math.Round(CLT, 2).ToString();
                TA = SparkAdvance.ToString();
                lKnock = knock.ToString();
                lBattery = Math.Round(BATT, 2).ToString();
                EL = "";
                lduty = injduty.ToString();
                lms = Math.Round(injpw, 2).ToString();
                // The voltage prefix comes from SETLANG("VV"), so it follows the selected
                // language.
                descRate.Text = SETLANG("VV") + lBattery;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, leaving the previous values displayed.
                LogError("Exception caught." + ex);
            }
        }

        /// <summary>
        /// Splits a block of mode 43 replies and hands each reply after a "43" marker to
        /// filldtclist. Text before the first marker is skipped because the loop starts at 1. For
        /// example, "43 01 33 00 00 00 00" yields " 01 33 00 00 00 00". Every exception, including
        /// null input, is swallowed and nothing is listed.
        /// </summary>
        public void filtercodes(string codes)
        {
            try
            {
                //split off mode 43 responses
                string[] split = Regex.Split(codes, @"43");
                for (int i = 1; i < split.Length; i++)
                { filldtclist(split[i]); }//fill listbox with the the strings
            }
            catch { }

        }

        /// <summary>
        /// Reads the 32-bit support bitmap from the reply to request 01 00 and stores one 0/1 flag
        /// per PID in the PIDxx fields. It runs only when V is 0. A reply without "41 00 ", or with
        /// fewer than 8 hex digits after it, throws and is reported through LogError.
        /// </summary>
        public void PIDSupport(string codes, int V)//Pids supported 0x0100 1S
        {
            if (V == 0)//dont run on bus init
            {
                try
                {//01 00,41 00 BF BF E8 13,01 20,41 20 80 01 80 01,01 40,41 40 40 00 00 00
                    // split[1] is the text after the first "41 00 ". Spaces are removed and the
                    // first 8 hex digits (four bytes) are kept. For the sample, that is
                    // "BFBFE813".
                    string[] split = Regex.Split(codes, @"41 00 ");
                    string data = split[1].Replace(" ", string.Empty);
                    data = data.Replace(" ", string.Empty).Substring(0, 8);

                    // Each hex digit is expanded to four bits. "0" must be replaced first and "1"
                    // second: every later replacement only produces 0s and 1s, which no later step
                    // touches, so no bit is expanded twice. Only uppercase A–F are converted.
                    data = data.Replace("0", "0000");
                    data = data.Replace("1", "0001");
                    data = data.Replace("2", "0010");
                    data = data.Replace("3", "0011");
                    data = data.Replace("4", "0100");
                    data = data.Replace("5", "0101");
                    data = data.Replace("6", "0110");
                    data = data.Replace("7", "0111");
                    data = data.Replace("8", "1000");
                    data = data.Replace("9", "1001");
                    data = data.Replace("A", "1010");
                    data = data.Replace("B", "1011");
                    data = data.Replace("C", "1100");
                    data = data.Replace("D", "1101");
                    data = data.Replace("E", "1110");
                    data = data.Replace("F", "1111");

                    // Character k of the 32-bit string is the flag for PID k+1, so PID 03 is at
                    // index 2 and PID 1C (28) at index 27. With "BFBFE813" the string is
                    // 10111111101111111110100000010011, giving PID03=1 and PID14=0.
                    PID03 = int.Parse(data.Substring(2, 1));
                    PID04 = int.Parse(data.Substring(3, 1));
                    PID05 = int.Parse(data.Substring(4, 1));
                    PID06 = int.Parse(data.Substring(5, 1));
                    PID0B = int.Parse(data.Substring(10, 1));
                    PID0C = int.Parse(data.Substring(11, 1));
                    PID0D = int.Parse(data.Substring(12, 1));
                    PID0E = int.Parse(data.Substring(13, 1));
                    PID0F = int.Parse(data.Substring(14, 1));
                    PID11 = int.Parse(data.Substring(16, 1));
                    PID13 = int.Parse(data.Substring(18, 1));
                    PID14 = int.Parse(data.Substring(19, 1));
                    PID1C = int.Parse(data.Substring(27, 1));
                }
                catch
                {
                    // Any parse or index failure is reported once with the SWW message, and the
                    // PID fields keep their earlier values.
                    LogError(SETLANG("SWW"));
                }
            }
        }

        /// <summary>
        /// Builds up to three codes from one mode 43 reply. Each code is "P" plus two consecutive
        /// space-separated words, starting at word 1, because word 0 is the empty text before the
        /// leading space. Missing words make that code "P0000". Codes containing "P0000" and codes
        /// already in the list are not added.
        /// </summary>
        private void filldtclist(string codes)
        {
            string[] words = codes.Split(' ');
            // The "NO DATA" defaults are always overwritten: each try either builds a code or sets
            // "P0000".
            string Code1 = "NO DATA";
            string Code2 = "NO DATA";
            string Code3 = "NO DATA";
            // For words "", "01", "33", "00", "00", ... this gives P0133, and the two "00 00"
            // pairs become P0000, which is skipped.
            try { Code1 = "P" + words[1] + words[2]; } catch { Code1 = "P0000"; }//byte high + Byte low make code
            try { Code2 = "P" + words[3] + words[4]; } catch { Code2 = "P0000"; }//byte 2 00 00 = no code
            try { Code3 = "P" + words[5] + words[6]; } catch { Code3 = "P0000"; }//byte 3 00 00 = no code

            //fill list box
            if (!listBoxCEL.Items.Contains(Code1) && !(Code1.Contains("P0000")))
            { listBoxCEL.Items.Add(Code1); }

            if (!listBoxCEL.Items.Contains(Code2) && !(Code2.Contains("P0000")))
            { listBoxCEL.Items.Add(Code2); }

            if (!listBoxCEL.Items.Contains(Code3) && !(Code3.Contains("P0000")))
            { listBoxCEL.Items.Add(Code3); }
            // After filling, the first entry is selected if the list has any items, including
            // items left from earlier replies.
            if (listBoxCEL.Items.Count > 0)
                listBoxCEL.SelectedIndex = 0;
        }

        /// <summary>
        /// Sends c followed by a carriage return to the serial port. It separately records a
        /// command label in cmd: "03" is recorded as "CEL", "04" as "CLEARDTC", and anything else
        /// as c plus carriage return. Each failed write increments errorno and shows a message with
        /// the count out of 5.
        /// </summary>
        private void CommandQ(string c)
        {

            // What is written to sp is always c + "\r"; cmd only records the label.
            cmd = c + "\r";
            switch (c)
            {
                case "03":
                    cmd = "CEL";
                    break;
                case "04":
                    cmd = "CLEARDTC";
                    break;
            }
            try
            { sp.Write(c + "\r"); }
            catch (Exception ex)
            {
                errorno++;
                MessageBox.Show(SETLANG("SWW2") + Environment.NewLine + Environment.NewLine + Environment.NewLine + ex + Environment.NewLine + Environment.NewLine + "Error #" + errorno + " of 5");
            }

            // This check runs after every call, successful or not. Once errorno reaches 5, each
            // further call sets connected to 0 and calls ELMState again.
            if (errorno >= 5)
            {
                connected = 0;
                ELMState();
            }
        }

        /// <summary>
        /// Copies the decoded strings into the live table, whose rows are keyed by the PID text in
        /// column 0. Column 2 gets the current value, column 3 the minimum and column 4 the
        /// maximum. The index i is advanced in step with the foreach, so row i is always the row
        /// being visited.
        /// </summary>
        private void updatelist()//Add items to list to display on gui
        {
            int i = 0;
            foreach (ListViewItem items in listViewLive.Items)
            {
                // Rows whose PID has no case are left unchanged.
                switch (listViewLive.Items[i].SubItems[0].Text)
                {
                    // This pattern repeats in every case. A min or max that reads "000", "" or
                    // exactly "0" is treated as unset and seeded with the current value. Then the
                    // min is lowered or the max raised by numeric comparison. For example, current
                    // 14.2 with max 14.1 sets max to 14.2. A min that reaches 0 is re-seeded on
                    // the next update.
                    case "0B": try//Intake Manifold Pressure
                        {
                            listViewLive.Items[i].SubItems[2].Text = lmap;
                            if (listViewLive.Items[i].SubItems[3].Text == "000" || (listViewLive.Items[i].SubItems[3].Text == "") || (listViewLive.Items[i].SubItems[3].Text == "0"))
                            { listViewLive.Items[i].SubItems[3].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (listViewLive.Items[i].SubItems[4].Text == "000" || (listViewLive.Items[i].SubItems[4].Text == "") || (listViewLive.Items[i].SubItems[4].Text == "0"))
                            { listViewLive.Items[i].SubItems[4].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (double.Parse(listViewLive.Items[i].SubItems[2].Text) < double.Parse(listViewLive.Items[i].SubItems[3].Text))
                            { listViewLive.Items[i].SubItems[3].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (double.Parse(listViewLive.Items[i].SubItems[2].Text) > double.Parse(listViewLive.Items[i].SubItems[4].Text))
                            { listViewLive.Items[i].SubItems[4].Text = listViewLive.Items[i].SubItems[2].Text; }
                        }
                        catch { }
                        break;
                    case "0C": try//RPM
                        {
                            listViewLive.Items[i].SubItems[2].Text = lrpm;
                            if (listViewLive.Items[i].SubItems[3].Text == "000" || (listViewLive.Items[i].SubItems[3].Text == "") || (listViewLive.Items[i].SubItems[3].Text == "0"))
                            { listViewLive.Items[i].SubItems[3].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (listViewLive.Items[i].SubItems[4].Text == "000" || (listViewLive.Items[i].SubItems[4].Text == "") || (listViewLive.Items[i].SubItems[4].Text == "0"))
                            { listViewLive.Items[i].SubItems[4].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (double.Parse(listViewLive.Items[i].SubItems[2].Text) < double.Parse(listViewLive.Items[i].SubItems[3].Text))
                            { listViewLive.Items[i].SubItems[3].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (double.Parse(listViewLive.Items[i].SubItems[2].Text) > double.Parse(listViewLive.Items[i].SubItems[4].Text))
                            { listViewLive.Items[i].SubItems[4].Text = listViewLive.Items[i].SubItems[2].Text; }
                        }
                        catch { }
                        break;
                    case "11": try//TPS
                        {
                            listViewLive.Items[i].SubItems[2].Text = ltps;
                            if (listViewLive.Items[i].SubItems[3].Text == "000" || (listViewLive.Items[i].SubItems[3].Text == "") || (listViewLive.Items[i].SubItems[3].Text == "0"))
                            { listViewLive.Items[i].SubItems[3].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (listViewLive.Items[i].SubItems[4].Text == "000" || (listViewLive.Items[i].SubItems[4].Text == "") || (listViewLive.Items[i].SubItems[4].Text == "0"))
                            { listViewLive.Items[i].SubItems[4].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (double.Parse(listViewLive.Items[i].SubItems[2].Text) < double.Parse(listViewLive.Items[i].SubItems[3].Text))
                            { listViewLive.Items[i].SubItems[3].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (double.Parse(listViewLive.Items[i].SubItems[2].Text) > double.Parse(listViewLive.Items[i].SubItems[4].Text))
                            { listViewLive.Items[i].SubItems[4].Text = listViewLive.Items[i].SubItems[2].Text; }
                        }
                        catch { }
                        break;
                    case "0D": try//Vehicle speed
                        {
                            listViewLive.Items[i].SubItems[2].Text = lspeed;
                            if (listViewLive.Items[i].SubItems[3].Text == "000" || (listViewLive.Items[i].SubItems[3].Text == "") || (listViewLive.Items[i].SubItems[3].Text == "0"))
                            { listViewLive.Items[i].SubItems[3].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (listViewLive.Items[i].SubItems[4].Text == "000" || (listViewLive.Items[i].SubItems[4].Text == "") || (listViewLive.Items[i].SubItems[4].Text == "0"))
                            { listViewLive.Items[i].SubItems[4].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (double.Parse(listViewLive.Items[i].SubItems[2].Text) < double.Parse(listViewLive.Items[i].SubItems[3].Text))
                            { listViewLive.Items[i].SubItems[3].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (double.Parse(listViewLive.Items[i].SubItems[2].Text) > double.Parse(listViewLive.Items[i].SubItems[4].Text))
                            { listViewLive.Items[i].SubItems[4].Text = listViewLive.Items[i].SubItems[2].Text; }
                        }
                        catch { }
                        break;
                    case "14": try//O2 volts
                        {
                            listViewLive.Items[i].SubItems[2].Text = lo2;
                            if (listViewLive.Items[i].SubItems[3].Text == "000" || (listViewLive.Items[i].SubItems[3].Text == "") || (listViewLive.Items[i].SubItems[3].Text == "0"))
                            { listViewLive.Items[i].SubItems[3].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (listViewLive.Items[i].SubItems[4].Text == "000" || (listViewLive.Items[i].SubItems[4].Text == "") || (listViewLive.Items[i].SubItems[4].Text == "0"))
                            { listViewLive.Items[i].SubItems[4].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (double.Parse(listViewLive.Items[i].SubItems[2].Text) < double.Parse(listViewLive.Items[i].SubItems[3].Text))
                            { listViewLive.Items[i].SubItems[3].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (double.Parse(listViewLive.Items[i].SubItems[2].Text) > double.Parse(listViewLive.Items[i].SubItems[4].Text))
                            { listViewLive.Items[i].SubItems[4].Text = listViewLive.Items[i].SubItems[2].Text; }
                        }
                        catch { }
                        break;
                    case "0F": try//Intake Air Temp
                        {
                            listViewLive.Items[i].SubItems[2].Text = liat;
                            if (listViewLive.Items[i].SubItems[3].Text == "000" || (listViewLive.Items[i].SubItems[3].Text == "") || (listViewLive.Items[i].SubItems[3].Text == "0"))
                            { listViewLive.Items[i].SubItems[3].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (listViewLive.Items[i].SubItems[4].Text == "000" || (listViewLive.Items[i].SubItems[4].Text == "") || (listViewLive.Items[i].SubItems[4].Text == "0"))
                            { listViewLive.Items[i].SubItems[4].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (double.Parse(listViewLive.Items[i].SubItems[2].Text) < double.Parse(listViewLive.Items[i].SubItems[3].Text))
                            { listViewLive.Items[i].SubItems[3].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (double.Parse(listViewLive.Items[i].SubItems[2].Text) > double.Parse(listViewLive.Items[i].SubItems[4].Text))
                            { listViewLive.Items[i].SubItems[4].Text = listViewLive.Items[i].SubItems[2].Text; }
                        }
                        catch { }
                        break;
                    case "05": try//Engine Coolant Temperature
                        {
                            listViewLive.Items[i].SubItems[2].Text = lect;
                            if (listViewLive.Items[i].SubItems[3].Text == "000" || (listViewLive.Items[i].SubItems[3].Text == "") || (listViewLive.Items[i].SubItems[3].Text == "0"))
                            { listViewLive.Items[i].SubItems[3].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (listViewLive.Items[i].SubItems[4].Text == "000" || (listViewLive.Items[i].SubItems[4].Text == "") || (listViewLive.Items[i].SubItems[4].Text == "0"))
                            { listViewLive.Items[i].SubItems[4].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (double.Parse(listViewLive.Items[i].SubItems[2].Text) < double.Parse(listViewLive.Items[i].SubItems[3].Text))
                            { listViewLive.Items[i].SubItems[3].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (double.Parse(listViewLive.Items[i].SubItems[2].Text) > double.Parse(listViewLive.Items[i].SubItems[4].Text))
                            { listViewLive.Items[i].SubItems[4].Text = listViewLive.Items[i].SubItems[2].Text; }
                        }
                        catch { }
                        break;
                    case "0E": try//Spark Advance
                        {
                            listViewLive.Items[i].SubItems[2].Text = TA;
                            if (listViewLive.Items[i].SubItems[3].Text == "000" || (listViewLive.Items[i].SubItems[3].Text == "") || (listViewLive.Items[i].SubItems[3].Text == "0"))
                            { listViewLive.Items[i].SubItems[3].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (listViewLive.Items[i].SubItems[4].Text == "000" || (listViewLive.Items[i].SubItems[4].Text == "") || (listViewLive.Items[i].SubItems[4].Text == "0"))
                            { listViewLive.Items[i].SubItems[4].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (double.Parse(listViewLive.Items[i].SubItems[2].Text) < double.Parse(listViewLive.Items[i].SubItems[3].Text))
                            { listViewLive.Items[i].SubItems[3].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (double.Parse(listViewLive.Items[i].SubItems[2].Text) > double.Parse(listViewLive.Items[i].SubItems[4].Text))
                            { listViewLive.Items[i].SubItems[4].Text = listViewLive.Items[i].SubItems[2].Text; }
                        }
                        catch { }
                        break;
                    // EL is empty after either Honda decoder, so this row's value is blank and the
                    // min/max comparison throws and is caught.
                    case "04": try//Engine Load
                        {
                            listViewLive.Items[i].SubItems[2].Text = EL;
                            if (listViewLive.Items[i].SubItems[3].Text == "000" || (listViewLive.Items[i].SubItems[3].Text == "") || (listViewLive.Items[i].SubItems[3].Text == "0"))
                            { listViewLive.Items[i].SubItems[3].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (listViewLive.Items[i].SubItems[4].Text == "000" || (listViewLive.Items[i].SubItems[4].Text == "") || (listViewLive.Items[i].SubItems[4].Text == "0"))
                            { listViewLive.Items[i].SubItems[4].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (double.Parse(listViewLive.Items[i].SubItems[2].Text) < double.Parse(listViewLive.Items[i].SubItems[3].Text))
                            { listViewLive.Items[i].SubItems[3].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (double.Parse(listViewLive.Items[i].SubItems[2].Text) > double.Parse(listViewLive.Items[i].SubItems[4].Text))
                            { listViewLive.Items[i].SubItems[4].Text = listViewLive.Items[i].SubItems[2].Text; }
                        }
                        catch { }
                        break;
                    // The knock row shows lKnock, which ProcessISR always sets to "0".
                    case "B2": try//Knock
                        {
                            listViewLive.Items[i].SubItems[2].Text = lKnock;
                            if (listViewLive.Items[i].SubItems[3].Text == "000" || (listViewLive.Items[i].SubItems[3].Text == "") || (listViewLive.Items[i].SubItems[3].Text == "0"))
                            { listViewLive.Items[i].SubItems[3].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (listViewLive.Items[i].SubItems[4].Text == "000" || (listViewLive.Items[i].SubItems[4].Text == "") || (listViewLive.Items[i].SubItems[4].Text == "0"))
                            { listViewLive.Items[i].SubItems[4].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (double.Parse(listViewLive.Items[i].SubItems[2].Text) < double.Parse(listViewLive.Items[i].SubItems[3].Text))
                            { listViewLive.Items[i].SubItems[3].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (double.Parse(listViewLive.Items[i].SubItems[2].Text) > double.Parse(listViewLive.Items[i].SubItems[4].Text))
                            { listViewLive.Items[i].SubItems[4].Text = listViewLive.Items[i].SubItems[2].Text; }
                        }
                        catch { }
                        break;
                    case "5D": try//Duty Cycle
                        {
                            listViewLive.Items[i].SubItems[2].Text = lduty;
                            if (listViewLive.Items[i].SubItems[3].Text == "000" || (listViewLive.Items[i].SubItems[3].Text == "") || (listViewLive.Items[i].SubItems[3].Text == "0"))
                            { listViewLive.Items[i].SubItems[3].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (listViewLive.Items[i].SubItems[4].Text == "000" || (listViewLive.Items[i].SubItems[4].Text == "") || (listViewLive.Items[i].SubItems[4].Text == "0"))
                            { listViewLive.Items[i].SubItems[4].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (double.Parse(listViewLive.Items[i].SubItems[2].Text) < double.Parse(listViewLive.Items[i].SubItems[3].Text))
                            { listViewLive.Items[i].SubItems[3].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (double.Parse(listViewLive.Items[i].SubItems[2].Text) > double.Parse(listViewLive.Items[i].SubItems[4].Text))
                            { listViewLive.Items[i].SubItems[4].Text = listViewLive.Items[i].SubItems[2].Text; }
                        }
                        catch { }
                        break;
                    case "C5": try//PW
                        {
                            listViewLive.Items[i].SubItems[2].Text = lms;
                            if (listViewLive.Items[i].SubItems[3].Text == "000" || (listViewLive.Items[i].SubItems[3].Text == "") || (listViewLive.Items[i].SubItems[3].Text == "0"))
                            { listViewLive.Items[i].SubItems[3].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (listViewLive.Items[i].SubItems[4].Text == "000" || (listViewLive.Items[i].SubItems[4].Text == "") || (listViewLive.Items[i].SubItems[4].Text == "0"))
                            { listViewLive.Items[i].SubItems[4].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (double.Parse(listViewLive.Items[i].SubItems[2].Text) < double.Parse(listViewLive.Items[i].SubItems[3].Text))
                            { listViewLive.Items[i].SubItems[3].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (double.Parse(listViewLive.Items[i].SubItems[2].Text) > double.Parse(listViewLive.Items[i].SubItems[4].Text))
                            { listViewLive.Items[i].SubItems[4].Text = listViewLive.Items[i].SubItems[2].Text; }
                        }
                        catch { }
                        break;
                    // The battery row is the one livedata_Tick requests with ATRV instead of a
                    // mode 01 command.
                    case "9A": try//Battery
                        {
                            listViewLive.Items[i].SubItems[2].Text = lBattery;
                            if (listViewLive.Items[i].SubItems[3].Text == "000" || (listViewLive.Items[i].SubItems[3].Text == "") || (listViewLive.Items[i].SubItems[3].Text == "0"))
                            { listViewLive.Items[i].SubItems[3].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (listViewLive.Items[i].SubItems[4].Text == "000" || (listViewLive.Items[i].SubItems[4].Text == "") || (listViewLive.Items[i].SubItems[4].Text == "0"))
                            { listViewLive.Items[i].SubItems[4].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (double.Parse(listViewLive.Items[i].SubItems[2].Text) < double.Parse(listViewLive.Items[i].SubItems[3].Text))
                            { listViewLive.Items[i].SubItems[3].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (double.Parse(listViewLive.Items[i].SubItems[2].Text) > double.Parse(listViewLive.Items[i].SubItems[4].Text))
                            { listViewLive.Items[i].SubItems[4].Text = listViewLive.Items[i].SubItems[2].Text; }
                        }
                        catch { }
                        break;
                    // FT is not written by any method here, so this row shows whatever FT already
                    // holds.
                    case "06": try//Short Term Fuel Correction
                        {
                            listViewLive.Items[i].SubItems[2].Text = FT;
                            if (listViewLive.Items[i].SubItems[3].Text == "000" || (listViewLive.Items[i].SubItems[3].Text == "") || (listViewLive.Items[i].SubItems[3].Text == "0"))
                            { listViewLive.Items[i].SubItems[3].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (listViewLive.Items[i].SubItems[4].Text == "000" || (listViewLive.Items[i].SubItems[4].Text == "") || (listViewLive.Items[i].SubItems[4].Text == "0"))
                            { listViewLive.Items[i].SubItems[4].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (double.Parse(listViewLive.Items[i].SubItems[2].Text) < double.Parse(listViewLive.Items[i].SubItems[3].Text))
                            { listViewLive.Items[i].SubItems[3].Text = listViewLive.Items[i].SubItems[2].Text; }
                            if (double.Parse(listViewLive.Items[i].SubItems[2].Text) > double.Parse(listViewLive.Items[i].SubItems[4].Text))
                            { listViewLive.Items[i].SubItems[4].Text = listViewLive.Items[i].SubItems[2].Text; }
                        }
                        catch { }
                        break;
                }
                i++;
            }
        }

        /// <summary>
        /// Sends one request per tick, walking the live table rows in order, then refreshes the
        /// numbers and the table. The timer is disabled for the duration and re-enabled at the end.
        /// An exception leaves it disabled, which stops polling.
        /// </summary>
        private void livedata_Tick(object sender, EventArgs e) //request next PID
        {
            try
            {
                livedata.Enabled = false;
                // The index wraps to 0 when it equals livelist's count. listViewLive is indexed
                // with it, so the two must have the same number of entries.
                if (livelistIndex == livelist.Count()) { livelistIndex = 0; }
                // The battery row goes straight to the port as ATRV, so its write failures reach
                // the catch below instead of CommandQ's error counter.
                if (listViewLive.Items[livelistIndex].SubItems[0].Text == "9A")
                {
                    sp.Write("ATRV" + "\r");
                }
                else
                {
                    // Other rows become a mode 01 request, such as "010C" for the row keyed "0C".
                    CommandQ("01" + listViewLive.Items[livelistIndex].SubItems[0].Text);
                }
                livelistIndex++;

                // updateDs runs before updatelist. Both read the fields as the last decoded frame
                // left them, not any reply to the request just sent.
                updateDs();
                updatelist();
                DEngineLoad = float.Parse(EL);
                // The interval is re-read from trackBar1 on every tick, so moving the slider takes
                // effect from the next request.
                livedata.Interval = trackBar1.Value;
                label8.Text = SETLANG("RR") + trackBar1.Value;
                livedata.Enabled = true;
            }
            catch (Exception ex)
            { 
                // A failure here leaves livedata disabled, resets button2's caption and restarts
                // the row index at 0, so the next start begins from the first row.
                MessageBox.Show(ex.Message);//Shows port problems instantly
                livedata.Enabled = false;
                button2.Text = SETLANG("CLB");
                livelistIndex = 0;
            }
        }

        /// <summary>
        /// Copies the display strings into numbers only when logtoguage is checked. Parsing stops
        /// at the first field that fails, leaving that field and every later one at its previous
        /// value. EL goes last: the Honda decoders leave it empty.
        /// </summary>
        private void updateDs()
        {
            if (logtoguage.Checked)
            {
                try
                {
                    // Each string is trimmed and parsed with the current culture, the same culture
                    // the decoders use in ToString.
                    DMAP = float.Parse(lmap.Trim());
                    DRPM = float.Parse(lrpm.Trim());
                    DTPS = float.Parse(ltps.Trim());
                    DSpeed = float.Parse(lspeed.Trim());
                    DO2 = float.Parse(lo2.Trim());
                    DIAT = float.Parse(liat.Trim());
                    DECT = float.Parse(lect.Trim());
                    DTimingAdvance = float.Parse(TA.Trim());
                    DDuty = float.Parse(lduty.Trim());
                    DMS = float.Parse(lms.Trim());
                    DBattery = float.Parse(lBattery.Trim());
                    DKnock = float.Parse(lKnock.Trim());
                    DEngineLoad = float.Parse(EL.Trim());
                }
                catch { }
            }
        }


        /// <summary>
        /// Sets the window title to the connecting text, then starts the connection routine chosen
        /// by cbType's index (0 to 3). Any other index, such as −1 with nothing selected, changes
        /// only the title.
        /// </summary>
        private void work_Click(object sender, EventArgs e)
        {
            Text = SETLANG("CING");
            switch (cbType.SelectedIndex)
            {
                case 0:
                    OBD2();
                    break;
                case 1:
                    OBD1QD3();
                    break;
                case 2:
                    OBD1QD2();
                    break;
                case 3:
                    OBD1ISR();
                    break;
            }
        }

    }
}
