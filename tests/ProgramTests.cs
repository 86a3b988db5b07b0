/*
 * Runs the built program once for all tests, through the Lazy field, with fixed ADC readings in
 * its environment, and keeps the lines the stub board prints. The first eight lines are start-up.
 * The other tests check what comes after them: pin writes, PWM duties and display bytes beside
 * each humidity drawing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace MiniSerre.Tests
{
    // Runs the built program as a user would, on the stand-in board: the humidity on channel 5 crosses
    // 80 % (4070/4069) and 70 % (3685/3684) and holds 4070 twice; the light on channel 4 reads 2000.
    public class ProgramTests
    {
        private static readonly Lazy<List<string>> _output = new Lazy<List<string>>(Run);

        private static List<string> Run()
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "MiniSerre.dll"))
            {
                RedirectStandardOutput = true
            };
            start.Environment["ADC4"] = "2000";
            start.Environment["ADC5"] = "4070,4070,4069,3685,3684";
            var lines = new List<string>();
            using var program = Process.Start(start);
            // The fourth drawing is the last one expected: the last reading then repeats.
            while (lines.Count(l => l.StartsWith("UART CVit=")) < 4)
            {
                var read = program.StandardOutput.ReadLineAsync();
                // Stops after ten seconds without a line or at the end of output, so a hung or
                // early-exiting program gives a short list and failed asserts, not a stuck run.
                if (!read.Wait(TimeSpan.FromSeconds(10)) || read.Result == null)
                    break;
                lines.Add(read.Result);
            }
            program.Kill();
            return lines;
        }

        // The lines after start-up that begin with the prefix, beside each "Hum=" drawn.
        private static IEnumerable<string> Trace(string prefix) =>
            _output.Value.Skip(8).Where(l => l.StartsWith(prefix) || l.StartsWith("UART Hum="));

        [Fact]
        public void StartUpDrivesEverythingLowAndHidesTheCursor()
        {
            Assert.Equal(new[]
            {
                "PWM 5000 Hz", "GPIO 19 Low", "GPIO 24 Low", "UART 19200 8 None One None",
                "PWM 1 duty 0", "PWM 1 started", "UART <A0>", "UART <A3><0C>"
            }, _output.Value.Take(8));
        }

        [Fact]
        public void Gpio24IsHighAbove80Percent()
        {
            // The stub prints a pin write only when the level changes, so just the two switches
            // appear.
            Assert.Equal(new[] { "GPIO 24 High", "UART Hum=80%", "GPIO 24 Low", "UART Hum=80%", "UART Hum=70%", "UART Hum=70%" },
                Trace("GPIO"));
        }

        [Fact]
        public void MotorRunsAbove70PercentAtTheChannel5Fraction()
        {
            // Each duty is the reading over 4095, for example 4070 / 4095 = 0.9938949938949939;
            // the duty is 0 once the reading is 3684.
            Assert.Equal(new[]
            {
                "PWM 1 duty 0.9938949938949939", "UART Hum=80%", "PWM 1 duty 0.9936507936507937", "UART Hum=80%",
                "PWM 1 duty 0.8998778998778999", "UART Hum=70%", "PWM 1 duty 0", "UART Hum=70%"
            },
                Trace("PWM"));
        }

        [Fact]
        public void DisplayIsRedrawnOnlyWhenAReadingChanges()
        {
            // Five readings give four drawings: the second 4070 draws nothing, while 4069 redraws
            // even though the shown values stay 80 and 99.
            var drawn = new[] { ("80", "99"), ("80", "99"), ("70", "90"), ("70", "90") }.SelectMany(value => new[]
            {
                "UART <A3><01>", "UART <A2>", "UART Hum=" + value.Item1 + "%", "UART <00>",
                "UART <A1>", "UART <00><01>", "UART <A2>", "UART CVit=" + value.Item2 + "%", "UART <00>"
            });
            // The final <00> is dropped because reading stops at the fourth CVit line, before that
            // byte is read.
            Assert.Equal(drawn.SkipLast(1), _output.Value.Skip(8).Where(l => l.StartsWith("UART")));
        }
    }
}
