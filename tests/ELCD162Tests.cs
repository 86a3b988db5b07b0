/*
 * Checks the bytes each ELCD162 command writes to the UART. Console.Out is swapped for a
 * StringWriter while the command runs, since the stub board prints each UART write as one line.
 */
using System;
using System.IO;
using Raldalio.TCLR.Displays;
using Xunit;

namespace MiniSerre.Tests
{
    // The bytes each driver command puts on the UART, as the stand-in board prints them.
    public class ELCD162Tests
    {
        private static string Sent(Action<ELCD162> command)
        {
            var lcd = new ELCD162();
            var sent = new StringWriter();
            var console = Console.Out;
            Console.SetOut(sent);
            try
            {
                command(lcd);
            }
            finally
            {
                Console.SetOut(console);
            }
            // Line breaks become bars so the expected text is the same on every platform; each
            // written line, the last included, ends with one bar.
            return sent.ToString().Replace(Environment.NewLine, "|");
        }

        [Fact]
        public void CommandsSendTheirCodes()
        {
            Assert.Equal("UART <A0>|", Sent(lcd => lcd.Init()));
            Assert.Equal("UART <A3><01>|", Sent(lcd => lcd.ClearScreen()));
            Assert.Equal("UART <A3><0E>|", Sent(lcd => lcd.CursorOn()));
            Assert.Equal("UART <A3><0C>|", Sent(lcd => lcd.CursorOff()));
            Assert.Equal("UART <A1>|UART <0F><01>|", Sent(lcd => lcd.SetCursor(15, 1)));
        }

        [Fact]
        public void PutStringSendsUtf8BetweenA2And00()
        {
            Assert.Equal("UART <A2>|UART Hum=81%|UART <00>|", Sent(lcd => lcd.PutString("Hum=81%")));
            // UTF-8 gives two bytes, C3 A9, for each é, while the printable t between them appears
            // as itself.
            Assert.Equal("UART <A2>|UART <C3><A9>t<C3><A9>|UART <00>|", Sent(lcd => lcd.PutString("été")));
        }
    }
}
