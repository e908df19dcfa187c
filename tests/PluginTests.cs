/*
 * Drives the plugin end to end over its real socket. The static constructor starts the plugin,
 * connects to it as DCS and runs a background reader. That reader records every command the plugin
 * sends and, when a test asks, writes a new state line after the command of a given index. Each
 * test calls Run to send a state, invoke one context and wait. It then compares Sent() and the
 * proxy's messages with what it expects. commands and answers are shared with the reader thread,
 * so they are touched only under lock (commands).
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json;
using tormeria;
using Xunit;

// The plugin's link is static and its port fixed, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tormeria.Tests
{
    // What VoiceAttack hands the plugin: the context, its variables and the messages it shows.
    public class Proxy
    {
        public string Context;
        public decimal? frequency;
        public int? number;
        public List<string> messages = new List<string>();
        string text;

        /// <summary>
        /// Only the two names that VA_Invoke1 reads are answered; any other name gives null.
        /// </summary>
        public decimal? GetDecimal(string name) { return name == "frequency" ? frequency : null; }
        public int? GetInt(string name) { return name == "number" ? number : null; }
        /// <summary>
        /// SetText keeps only the latest text and ExecuteCommand records it, so messages holds one
        /// entry per message shown, in order.
        /// </summary>
        public void SetText(string name, string value) { text = value; }
        public void ExecuteCommand(string name) { messages.Add(text); }
    }

    public class PluginTests
    {
        // DCS's side of the link: it reads the commands and, after the command of a given index,
        // answers with a new state line.
        static readonly StreamWriter dcs;
        /// <summary>
        /// Each entry reads "type device command value", for example "RADIO 22 2 -1"; Run clears
        /// it.
        /// </summary>
        static readonly List<string> commands = new List<string>();
        /// <summary>
        /// Maps a command index, 0 for the first, to the state line sent once that command is
        /// recorded; an index such as -1 never matches, so nothing is answered.
        /// </summary>
        static Dictionary<int, string> answers = new Dictionary<int, string>();

        static PluginTests()
        {
            // The plugin must be started first so that its server is listening for the TcpClient
            // below.
            VoiceAttackPlugin.VA_Init1(new Proxy());
            TcpClient client = new TcpClient("127.0.0.1", 6331);
            // AutoFlush sends each WriteLine at once, so a state line reaches the plugin before
            // the test invokes it.
            dcs = new StreamWriter(client.GetStream()) { AutoFlush = true };
            StreamReader reader = new StreamReader(client.GetStream());
            new Thread(() =>
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    ImportCommand c = JsonConvert.DeserializeObject<ImportCommand>(line);
                    lock (commands)
                    {
                        commands.Add(c.type + " " + c.device + " " + c.command + " " + c.value);
                        // Count - 1 is the index of the command just added, so an answer keyed 1
                        // goes out right after the second command.
                        if (answers.ContainsKey(commands.Count - 1))
                            dcs.WriteLine(answers[commands.Count - 1]);
                    }
                }
            }) { IsBackground = true }.Start();
            Thread.Sleep(300);
        }

        static string State(string unit, double uniform = 243.0, double foxmike = 30.0, int channel = 3,
            bool adfOn = true, int signal = 95, double adf0 = 300.0, double adf1 = 0.0, int esbr = 0, int pod = 1)
        {
            // One state line shaped as the plugin reads it: the unit, radios named uniform and
            // foxmike, the ADF's power, signal and two frequencies, and the Mi-8 selector and pod
            // variant.
            return JsonConvert.SerializeObject(new
            {
                unit,
                radios = new object[] { new { name = "uniform", freq = uniform, on = true }, new { name = "foxmike", freq = foxmike, channel, on = true } },
                adf = new { ison = adfOn, signal, adffreq = new[] { new { freq = adf0 }, new { freq = adf1 } } },
                mi8 = new { esbrSelector = esbr, podvariant = pod }
            });
        }

        static Proxy Run(string state, string context, decimal? frequency = null, int? number = null, Dictionary<int, string> answer = null)
        {
            // Clearing and swapping under the lock keeps the reader from matching an index against
            // the previous test's answers.
            lock (commands)
            {
                commands.Clear();
                answers = answer ?? new Dictionary<int, string>();
            }
            dcs.WriteLine(state);
            // Lets the state line arrive before VA_Invoke1 reads it.
            Thread.Sleep(150);
            Proxy proxy = new Proxy { Context = context, frequency = frequency, number = number };
            VoiceAttackPlugin.VA_Invoke1(proxy);
            // Lets the last commands reach the reader before Sent() copies them.
            Thread.Sleep(200);
            return proxy;
        }

        static string[] Sent()
        {
            // Copying under the lock keeps the reader from adding while the array is built.
            lock (commands)
                return commands.ToArray();
        }

        static IEnumerable<string> Times(int n, string command)
        {
            return Enumerable.Repeat(command, n);
        }

        [Fact]
        public void Uh1hUniformTurnsTheThreeKnobs()
        {
            Run(State("UH-1H", uniform: 243.0), "uniform", 251.35m);
            Assert.Equal(Times(1, "RADIO 22 2 -1").Concat(Times(2, "RADIO 22 3 1")).Concat(Times(7, "RADIO 22 4 -1")), Sent());
        }

        [Fact]
        public void Uh1hFoxmikeTurnsTheFourKnobs()
        {
            Run(State("UH-1H", foxmike: 30.0), "foxmike", 42.55m);
            Assert.Equal(Times(1, "ROTARY 23 1 1").Concat(Times(2, "ROTARY 23 2 1")).Concat(Times(5, "ROTARY 23 3 1")).Concat(Times(1, "ROTARY 23 4 1")), Sent());
        }

        // A fractional difference is rounded to whole clicks; from 850 a click is 10 units.
        [Theory]
        [InlineData(300.4, 302, 1, 2, -1)]
        [InlineData(900.0, 850, 4, 5, 1)]
        public void Uh1hAdfTunesAndFindsTheSignal(double current, int set, int answerAfter, int clicks, int value)
        {
            // answerAfter is clicks - 1, so the strong-signal state arrives just after the last
            // tuning click and nothing beyond the clicks is sent.
            Proxy proxy = Run(State("UH-1H", adf0: current), "adf", set,
                answer: new Dictionary<int, string> { { answerAfter, State("UH-1H", adf0: set, signal: 95) } });
            Assert.Equal(Times(clicks, "RADIO 27 3 " + value), Sent());
            Assert.Equal(new[] { "Got It" }, proxy.messages);
        }

        [Fact]
        public void Uh1hAdfMovesTheBandSwitchFirst()
        {
            // 400 needs only the band switch: after that one click, index 0, the answered state
            // already reads 400 with signal 95.
            Proxy proxy = Run(State("UH-1H", adf0: 300.0), "adf", 400m,
                answer: new Dictionary<int, string> { { 0, State("UH-1H", adf0: 400.0, signal: 95) } });
            Assert.Equal(new[] { "ROTARY 27 2 1" }, Sent());
            Assert.Equal(new[] { "Got It" }, proxy.messages);
        }

        // After tuning to a weak signal the plugin steps 5 down, then 10 up, rereading after each.
        [Theory]
        [InlineData(2, 70, 3, "Got a weak signal")]
        [InlineData(7, 95, 8, "Got It")]
        [InlineData(-1, 0, 17, "No signal in that frequency")]
        public void Uh1hAdfSearchesForTheSignal(int answerAfter, int signal, int sent, string message)
        {
            // The answer after index 1, the second tuning click, holds signal 50 and starts the
            // search. The second answer decides where it stops: index 2 gives 70 on the first down
            // step, and index 7 gives 95 on the first up step. With -1 no index matches, so all 2
            // + 5 + 10 = 17 commands go out.
            Proxy proxy = Run(State("UH-1H", adf0: 300.0), "adf", 302m, answer: new Dictionary<int, string>
            {
                { 1, State("UH-1H", adf0: 302.0, signal: 50) },
                { answerAfter, State("UH-1H", adf0: 302.0, signal: signal) }
            });
            // Take(sent) cuts the full 17-command sequence where the search stopped.
            Assert.Equal(Times(2, "RADIO 27 3 -1").Concat(Times(5, "RADIO 27 3 -1")).Concat(Times(10, "RADIO 27 3 1")).Take(sent), Sent());
            Assert.Equal(new[] { message }, proxy.messages);
        }

        [Theory]
        [InlineData("uniform", "UH-1H", 150)]
        [InlineData("uniform", "UH-1H", 251.33)]
        [InlineData("foxmike", "UH-1H", 42.53)]
        [InlineData("uniform", "SA342M", 200)]
        [InlineData("uniform", "Mi-8MT", 175)]
        public void InvalidFrequencySendsNothing(string context, string unit, double frequency)
        {
            // None of these frequencies is accepted for its radio, so the only effect is the
            // message.
            Proxy proxy = Run(State(unit), context, (decimal)frequency);
            Assert.Empty(Sent());
            Assert.Equal(new[] { "Invalid Frequency" }, proxy.messages);
        }

        [Fact]
        public void Uh1hFoxmikeOffSendsNothing()
        {
            // A foxmike frequency of 0 counts as the radio being off even though its on flag is
            // true.
            Proxy proxy = Run(State("UH-1H", foxmike: 0.0), "foxmike", 42.55m);
            Assert.Empty(Sent());
            Assert.Equal(new[] { "FM radio is OFf" }, proxy.messages);
        }

        // Typed under a culture whose decimal separator is a comma.
        [Fact]
        public void Sa342UniformTypesTheFrequency()
        {
            CultureInfo before = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Run(State("SA342M"), "uniform", 251.5m);
            }
            finally
            {
                // Restoring the culture in finally keeps a failure here from leaving later tests
                // under the comma culture.
                Thread.CurrentThread.CurrentCulture = before;
            }
            // Read with DCS_General.rt171radioButton these are 2, 5, 1, 5, 0, 0 and then PREV
            // twice: the digits of 251.500 with no separator press, even under the comma culture.
            Assert.Equal(new[] { 7, 10, 6, 10, 15, 15, 3, 3 }.Select(b => "BUTTON 31 " + b + " 1"), Sent());
        }

        [Fact]
        public void Sa342ChannelTurnsTheSelector()
        {
            Run(State("SA342L", channel: 3), "channel", number: 5);
            // Device 28 and command 2 are the FM radio and its channel selector in DCS_General;
            // channel 3 to 5 is two clicks forward.
            Assert.Equal(Times(2, "ROTARY 28 2 1"), Sent());
        }

        [Fact]
        public void Sa342AdfSetsManualAndTurnsTheWheels()
        {
            Run(State("SA342Mistral", adfOn: false, adf0: 300.3), "adf", 415m);
            // Device 21 is the ADF in DCS_General: ModeMANUAL (3) is pressed, then from 300 to 415
            // Hundreds (5) and Tens (6) turn once each and Units (7) five times.
            Assert.Equal(new[] { "RADIO 21 3 1", "RADIO 21 5 1", "RADIO 21 6 1" }.Concat(Times(5, "RADIO 21 7 1")), Sent());
        }

        // A state line that reaches the plugin in two reads is read whole.
        [Fact]
        public void LineSplitAcrossReadsIsReadWhole()
        {
            string sa342 = State("SA342L", channel: 3);
            // The first write ends the UH-1H line and sends only the first 40 characters of the
            // SA342L line; GetFile reads that much and Run sends the rest, so the SA342 result
            // holds only if the two pieces are joined.
            dcs.Write(State("UH-1H") + "\n" + sa342.Substring(0, 40));
            Thread.Sleep(150);
            VoiceAttackPlugin.GetFile(new Proxy());
            Run(sa342.Substring(40), "channel", number: 5);
            Assert.Equal(Times(2, "ROTARY 28 2 1"), Sent());
        }

        [Fact]
        public void Mi8UniformTurnsTheR863Knobs()
        {
            Run(State("Mi-8MT", uniform: 125.5), "uniform", 251.525m);
            Assert.Equal(Times(6, "RADIO 38 6 1").Concat(Times(4, "RADIO 38 7 -1")).Concat(Times(1, "RADIO 38 9 1")), Sent());
        }

        [Theory]
        [InlineData(2, 4, new[] { "ROTARY 39 1 1", "ROTARY 39 1 1", "BUTTON 39 3 1" })]
        [InlineData(3, 3, new string[0])]
        public void Mi8ChannelTurnsAndPresses(int current, int set, string[] sent)
        {
            // From 2 to 4 the selector turns twice and a button press follows; at the same channel
            // nothing is sent.
            Run(State("Mi-8MT", channel: current), "channel", number: set);
            Assert.Equal(sent, Sent());
        }

        [Fact]
        public void Mi8AdfSwitchesOnAndTurnsTheKnobs()
        {
            // The ADF is off in this state, so the switch-on command RADIO 40 3 1 leads; the
            // current frequency here is in the second adffreq entry.
            Run(State("Mi-8MT", adfOn: false, adf0: 0.0, adf1: 853.0), "adf", 1062m);
            Assert.Equal(new[] { "RADIO 40 3 1", "RADIO 40 7 0", "ROTARY 40 8 1", "ROTARY 40 8 1", "ROTARY 40 9 1", "ROTARY 40 7 -1" }, Sent());
        }

        [Theory]
        [InlineData(853, 851, -1)]
        [InlineData(851, 853, 1)]
        public void Mi8AdfThirdKnobTurnsBothWays(double current, int set, int value)
        {
            // Either way the same RADIO 40 7 0 comes first, then two clicks of knob 7 toward the
            // target.
            Run(State("Mi-8MT", adf0: 0.0, adf1: current), "adf", set);
            Assert.Equal(new[] { "RADIO 40 7 0" }.Concat(Times(2, "ROTARY 40 7 " + value)), Sent());
        }

        [Fact]
        public void Mi8WeaponsRunsTheSequence()
        {
            Run(State("Mi-8MT"), "weapons");
            Assert.Equal(new[] { "MOMENTARY 1 22 1", "MOMENTARY 1 23 1", "MOMENTARY 1 24 1", "BUTTON 12 30 1", "BUTTON 12 76 1", "BUTTON 12 27 1" }, Sent());
        }

        [Fact]
        public void Mi8PodTurnsTheVariantKnob()
        {
            Run(State("Mi-8MT", pod: 1), "pod", number: 3);
            Assert.Equal(Times(2, "ROTARY 12 13 1"), Sent());
        }

        // Selector 0 to 2 steps twice; 14 to 2 passes 15, where the step back to 0 is a button.
        [Theory]
        [InlineData(0, new[] { "ROTARY 12 29 1", "ROTARY 12 29 1" })]
        [InlineData(14, new[] { "ROTARY 12 29 1", "BUTTON 12 29 0", "ROTARY 12 29 1", "ROTARY 12 29 1" })]
        public void Mi8JettisonStepsTheSelector(int selector, string[] steps)
        {
            // The test expects two releases, then the pod knob from 3 down to 1, then the selector
            // steps to 2, then the firing presses and releases, and finally the pod knob back to
            // 3.
            Run(State("Mi-8MT", esbr: selector, pod: 3), "jettison", number: 2);
            string[] podTo1 = { "ROTARY 12 13 -1", "ROTARY 12 13 -1" };
            string[] fire = { "BUTTON 12 28 1", "BUTTON 12 2 1", "ROTARY 12 29 1", "BUTTON 12 28 -1", "BUTTON 12 2 -1" };
            string[] podBack = { "ROTARY 12 13 1", "ROTARY 12 13 1" };
            Assert.Equal(new[] { "BUTTON 12 2 -1", "BUTTON 12 28 -1" }.Concat(podTo1).Concat(steps).Concat(fire).Concat(podBack), Sent());
        }
    }
}
