// Stand-in for the devices at the far end of the plug-in's serial line: an ELM327 OBD2 adapter
// (mode elm327) and a Honda OBD1 ECU behind a QD3, QD2 or ISR datalogging link (modes qd3, qd2,
// isr). It reads what the plug-in sends on stdin and answers on stdout (socat joins both to a
// pty), each answer encoded from the values given on the command line, for example:
//   EcuSimulator.exe elm327 version=1.5 rpm=1726 map=100 tps=50 speed=88 ect=90 iat=30 o2=0.45
//                    timing=10 load=40 stft=0 volts=12.6 codes=P0133,P0420
//   EcuSimulator.exe qd3 rpm=1500 map=2.5 tps=30 speed=60 o2=0.5 iat=30 ect=85 timing=15
//                    knock=2 volts=13.8 inj=2.5 codes=1,7,16
// Flags: unable[=N] (0100 answers UNABLE TO CONNECT, every time or the first N times), badsum
// (QD3 frames carry a wrong checksum), silent=N (no answer after N replies). For the Honda modes
// map is the sensor voltage (0-5).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace EcuSimulator
{
    public static class Program
    {
        private static readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        private static Stream output;
        private static int replies;
        private static bool echo = true;
        private static bool headers;
        private static bool searching;
        private static int unableReplies;
        private static List<string> codes = new List<string>();

        public static void Main(string[] args)
        {
            foreach (var arg in args.Skip(1))
            {
                var pair = arg.Split(new[] { '=' }, 2);
                Values[pair[0].ToLowerInvariant()] = pair.Length > 1 ? pair[1] : "";
            }
            if (Values.ContainsKey("codes"))
                codes = Values["codes"].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            var input = Console.OpenStandardInput();
            output = Console.OpenStandardOutput();
            var mode = args.Length > 0 ? args[0].ToLowerInvariant() : "elm327";
            var line = new StringBuilder();
            int b;
            while ((b = input.ReadByte()) != -1)
            {
                if (mode == "elm327")
                {
                    if (b == '\r')
                    {
                        // An empty line reaches Answer as an empty command and gets "?", whereas a
                        // real ELM327 repeats its previous command when it receives a bare
                        // carriage return.
                        Elm327(line.ToString().Trim().ToUpperInvariant());
                        line.Clear();
                    }
                    else if (b != '\n')
                        line.Append((char)b);
                }
                else if (mode == "qd3")
                    Qd3((byte)b);
                else if (mode == "qd2")
                    Qd2((byte)b);
                else if (mode == "isr")
                    Isr((byte)b);
            }
        }

        private static double Value(string name, double otherwise = 0)
        {
            string text;
            return Values.TryGetValue(name, out text) ? double.Parse(text, CultureInfo.InvariantCulture) : otherwise;
        }

        private static byte Byte(double value)
        {
            return (byte)Math.Max(0, Math.Min(255, Math.Round(value)));
        }

        private static void Send(byte[] data)
        {
            replies++;
            if (Values.ContainsKey("silent") && replies > (int)Value("silent"))
                return;
            output.Write(data, 0, data.Length);
            output.Flush();
        }

        #region ELM327

        private static void Elm327(string command)
        {
            var reply = new StringBuilder();
            // The echo is the trimmed, upper-cased command, while a real ELM327 echoes the
            // characters as it receives them, spaces and case included.
            if (echo)
                reply.Append(command).Append('\r');
            foreach (var answer in Answer(command.Replace(" ", "")))
                reply.Append(answer).Append('\r');
            reply.Append("\r>");
            Send(Encoding.ASCII.GetBytes(reply.ToString()));
        }

        private static IEnumerable<string> Answer(string command)
        {
            var version = "ELM327 v" + (Values.ContainsKey("version") ? Values["version"] : "1.5");
            switch (command)
            {
                case "ATWS":
                case "ATZ":
                    echo = true;
                    headers = false;
                    return new[] { version };
                case "ATI":
                    return new[] { version };
                case "ATE0":
                    echo = false;
                    return new[] { "OK" };
                case "ATE1":
                    echo = true;
                    return new[] { "OK" };
                case "ATH0":
                case "ATH1":
                    headers = command == "ATH1";
                    return new[] { "OK" };
                case "ATSP0":
                    searching = true;
                    return new[] { "OK" };
                case "ATL0":
                    return new[] { "OK" };
                case "AT@1":
                    return new[] { "OBDII to RS232 Interpreter" };
                case "ATRV":
                    return new[] { Value("volts", 12.6).ToString("0.0", CultureInfo.InvariantCulture) + "V" };
                case "ATDP":
                    return new[] { "AUTO, ISO 9141-2" };
                case "03":
                    return Mode03();
                case "04":
                    codes.Clear();
                    return new[] { Frame(0x44) };
            }
            // Only four-character mode 01 requests are decoded. A request with a trailing response
            // count, such as 010C1, which a real ELM327 accepts, gets "?" here.
            if (command.Length == 4 && command.StartsWith("01"))
            {
                // After ATSP0 the first request makes the adapter search for the protocol.
                var progress = searching ? new[] { "SEARCHING..." } : new string[0];
                searching = false;
                if (command == "0100" && Values.ContainsKey("unable") && (Values["unable"] == "" || unableReplies++ < Value("unable")))
                    return progress.Concat(new[] { "UNABLE TO CONNECT" });
                var data = Pid(Convert.ToByte(command.Substring(2), 16));
                if (data == null)
                    return progress.Concat(new[] { "NO DATA" });
                var frame = new List<byte> { 0x41, Convert.ToByte(command.Substring(2), 16) };
                frame.AddRange(data);
                return progress.Concat(new[] { Frame(frame.ToArray()) });
            }
            return new[] { "?" };
        }

        /// <summary>One reply frame as hex bytes, with the ISO 9141-2 header and checksum once ATH1 is on.</summary>
        private static string Frame(params byte[] data)
        {
            var bytes = new List<byte>();
            if (headers)
                bytes.AddRange(new byte[] { 0x48, 0x6B, 0x10 });
            bytes.AddRange(data);
            if (headers)
                bytes.Add((byte)bytes.Sum(x => x));
            return string.Join(" ", bytes.Select(x => x.ToString("X2")));
        }

        private static IEnumerable<string> Mode03()
        {
            if (codes.Count == 0)
                return new[] { "NO DATA" };
            var frames = new List<string>();
            for (var i = 0; i < codes.Count; i += 3)
            {
                // Three codes a frame, two bytes each, padded with 00 00.
                var frame = new List<byte> { 0x43 };
                for (var j = i; j < i + 3; j++)
                {
                    // Only the digits after the first character are encoded, so P0133 gives 01 33
                    // and a C, B or U code comes out the same as the P code with those digits. In
                    // SAE J2012 the letter sits in the top two bits of the first byte.
                    var code = j < codes.Count ? Convert.ToUInt16(codes[j].Substring(1), 16) : 0;
                    frame.Add((byte)(code >> 8));
                    frame.Add((byte)code);
                }
                frames.Add(Frame(frame.ToArray()));
            }
            return frames;
        }

        /// <summary>The mode 01 PIDs answered, each with the command-line value it encodes.</summary>
        private static readonly Dictionary<byte, string> PidNames = new Dictionary<byte, string> { { 0x03, "fuelstatus" }, { 0x04, "load" }, { 0x05, "ect" }, { 0x06, "stft" }, { 0x0B, "map" }, { 0x0C, "rpm" }, { 0x0D, "speed" }, { 0x0E, "timing" }, { 0x0F, "iat" }, { 0x11, "tps" }, { 0x13, "o2sensors" }, { 0x14, "o2" }, { 0x1C, "obd" } };

        /// <summary>The data bytes of a mode 01 PID in the SAE J1979 encoding, or null if no value was given.</summary>
        private static byte[] Pid(byte pid)
        {
            switch (pid)
            {
                case 0x00:
                    uint map = 1u << 31; // PID 01 is always there
                    foreach (var v in PidNames)
                        if (Values.ContainsKey(v.Value))
                            map |= 1u << (32 - v.Key);
                    return new[] { (byte)(map >> 24), (byte)(map >> 16), (byte)(map >> 8), (byte)map };
                case 0x01:
                    // Byte A follows J1979, with the MIL bit plus the code count, so two codes
                    // give 0x82. Bytes B, C and D are fixed at 07 65 04, whereas a real ECU
                    // reports its own readiness-test status there.
                    return new[] { (byte)((codes.Count > 0 ? 0x80 : 0) | codes.Count), (byte)0x07, (byte)0x65, (byte)0x04 };
            }
            if (!PidNames.ContainsKey(pid) || !Values.ContainsKey(PidNames[pid]))
                return null;
            var value = Value(PidNames[pid]);
            switch (pid)
            {
                case 0x03:
                    return new[] { Convert.ToByte(Values["fuelstatus"], 16), (byte)0 };
                case 0x0C:
                    var quarter = (int)Math.Round(value * 4);
                    return new[] { (byte)(quarter >> 8), (byte)quarter };
                case 0x04:
                case 0x11:
                    return new[] { Byte(value * 255 / 100) };
                case 0x05:
                case 0x0F:
                    return new[] { Byte(value + 40) };
                case 0x06:
                    return new[] { Byte((value + 100) * 1.28) };
                case 0x0E:
                    return new[] { Byte((value + 64) * 2) };
                case 0x13:
                case 0x1C:
                    return new[] { Convert.ToByte(Values[PidNames[pid]], 16) };
                case 0x14:
                    return new[] { Byte(value * 200), (byte)0xFF };
                default:
                    return new[] { Byte(value) };
            }
        }

        #endregion

        #region Honda

        private static bool linked;
        private static readonly Dictionary<int, int> IsrCodePosition = new Dictionary<int, int> { { 30, 24 }, { 31, 25 }, { 36, 26 }, { 41, 27 }, { 43, 28 }, { 45, 29 }, { 48, 30 } };

        /// <summary>Rpm as the period count that the ECU reports: 1875000 / rpm.</summary>
        private static int Period()
        {
            return (int)Math.Round(1875000 / Value("rpm", 1000));
        }

        /// <summary>The temperature sensor byte whose curve comes closest to the given degrees C.</summary>
        private static byte Temperature(double celsius)
        {
            byte best = 0;
            var bestError = double.MaxValue;
            for (var raw = 0; raw < 256; raw++)
            {
                var v = raw / 51.0;
                var f = 0.1423 * Math.Pow(v, 6) - 2.4938 * Math.Pow(v, 5) + 17.837 * Math.Pow(v, 4) - 68.698 * Math.Pow(v, 3) + 154.69 * Math.Pow(v, 2) - 232.75 * v + 284.24;
                var error = Math.Abs((f - 32) * 5 / 9 - celsius);
                if (error < bestError)
                {
                    bestError = error;
                    best = (byte)raw;
                }
            }
            return best;
        }

        private static byte Tps()
        {
            return Byte((Value("tps") + 11.46119) / 0.472637);
        }

        /// <summary>The four code bytes: code n sets bit (n-1)%8 of byte (n-1)/8.</summary>
        private static byte[] CodeBytes(bool isr)
        {
            var bytes = new byte[4];
            foreach (var text in codes)
            {
                var code = int.Parse(text, CultureInfo.InvariantCulture);
                var position = isr && IsrCodePosition.ContainsKey(code) ? IsrCodePosition[code] : code;
                if (position >= 1 && position <= 32)
                    bytes[(position - 1) / 8] |= (byte)(1 << ((position - 1) % 8));
            }
            return bytes;
        }

        private static void Qd3(byte request)
        {
            if (request == 0xAB)
            {
                Send(new byte[] { 0xBC });
                return;
            }
            if (request != 0x46)
                return;
            var frame = new byte[41];
            var period = Period();
            frame[2] = (byte)period;
            frame[3] = (byte)(period >> 8);
            var injector = (int)Math.Round(Value("inj") * 57 * 4 + 24);
            frame[7] = (byte)injector;
            frame[8] = (byte)(injector >> 8);
            frame[9] = Byte((Value("timing") + 6) * 4);
            frame[10] = Byte(Value("knock") * 4);
            frame[11] = Byte(Value("o2") * 51);
            frame[20] = Byte(Value("speed"));
            frame[21] = Byte(Value("volts", 13.8) * 275 / 26);
            frame[22] = Byte(Value("map") * 51);
            frame[24] = Tps();
            frame[25] = Temperature(Value("iat", 25));
            frame[33] = Temperature(Value("ect", 85));
            CodeBytes(false).CopyTo(frame, 36);
            var sum = 0;
            for (var i = 0; i < 40; i++)
                sum += frame[i];
            frame[40] = (byte)(sum + (Values.ContainsKey("badsum") ? 1 : 0));
            Send(frame);
        }

        private static void Qd2(byte request)
        {
            if (request == 0xAB)
            {
                linked = true;
                Send(new byte[] { 0xCD });
                return;
            }
            if (!linked)
                return;
            var period = Period();
            var injector = (int)Math.Round(Value("inj") * 400 + 24);
            var codeBytes = CodeBytes(false);
            byte answer;
            switch (request)
            {
                case 0x10: answer = (byte)period; break;
                case 0x08: answer = (byte)(period >> 8); break;
                case 0x20: answer = Byte(Value("o2") * 51); break;
                case 0x19: answer = Byte((Value("timing") + 6) * 4); break;
                case 0x1C: answer = Byte(Value("speed")); break;
                case 0x14: answer = Byte(Value("map") * 51); break;
                case 0x15: answer = Tps(); break;
                case 0x1A: answer = Byte(Value("knock") * 4); break;
                case 0x1B: answer = Temperature(Value("iat", 25)); break;
                case 0x1D: answer = Temperature(Value("ect", 85)); break;
                case 0x1F: answer = Byte(Value("volts", 13.8) * 255 / 26); break;
                case 0x18: answer = (byte)(injector >> 8); break;
                case 0x17: answer = (byte)injector; break;
                case 0x25: case 0x26: case 0x27: case 0x28: answer = codeBytes[request - 0x25]; break;
                default: return;
            }
            Send(new[] { answer });
        }

        private static void Isr(byte request)
        {
            if (request == 0x10)
            {
                Send(new byte[] { 0xCD });
                return;
            }
            if (request != 0x20)
                return;
            var frame = new byte[26];
            var period = Period();
            frame[0] = Temperature(Value("ect", 85));
            frame[1] = Temperature(Value("iat", 25));
            frame[2] = Byte(Value("o2") * 51);
            frame[4] = Byte(Value("map") * 51);
            frame[5] = Tps();
            frame[6] = (byte)period;
            frame[7] = (byte)(period >> 8);
            frame[10] = Byte(Value("knock") * 4);
            CodeBytes(true).CopyTo(frame, 12);
            frame[16] = Byte(Value("speed"));
            var pulse = (int)Math.Round(Value("inj") * 1000 / 3.2);
            frame[17] = (byte)pulse;
            frame[18] = (byte)(pulse >> 8);
            frame[19] = Byte((Value("timing") + 6) * 4);
            frame[25] = Byte(Value("volts", 13.8) * 270 / 26);
            Send(frame);
        }

        #endregion
    }
}
