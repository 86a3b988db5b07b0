/*
 * Drives a character display over a UART by sending fixed command byte sequences held in fields,
 * some followed by caller data. The constructor looks up the controller by name and applies the
 * serial settings. Init is the only method that enables the port, so it comes before the other
 * calls. Each command write ends with a short sleep.
 */
using System.Text;

using GHIElectronics.TinyCLR.Devices.Uart;
using System.Threading;

namespace Raldalio.TCLR.Displays
{
    public class ELCD162
    {
        private UartController _uart;
        private string _portCOM;
        private ushort _baudrate;
        private ushort _bits;
        private UartParity _parity;
        private UartStopBitCount _stopbits;
        private UartHandshake _handshake;

        private readonly byte[] _init = { 0xA0 };
        private readonly byte[] writeBytes = { 0xA2 };
        private readonly byte[] _zero = { 0x00 };
        private readonly byte[] _clearScreen = { 0xA3, 0x01 };
        private readonly byte[] _cursorOn = { 0xA3, 0x0E };
        private readonly byte[] _cursorOff = { 0xA3, 0x0C };
        private readonly byte[] _putcursorXY = { 0xA1 };

        public ELCD162(string PortCOM = "GHIElectronics.TinyCLR.NativeApis.STM32F4.UartController\\0",
            ushort Baudrate = 19200, ushort Bits = 8, UartParity Parity = UartParity.None, 
            UartStopBitCount StopBits = UartStopBitCount.One, UartHandshake Handshake = UartHandshake.None)
        {
            _portCOM = PortCOM;
            _baudrate = Baudrate;
            _bits = Bits;
            _parity = Parity;
            _stopbits = StopBits;
            _handshake = Handshake;

            // The settings are applied here, but the port stays disabled and nothing is sent until
            // Init.
            _uart = UartController.FromName(_portCOM);
            _uart.SetActiveSettings(_baudrate, _bits, _parity, _stopbits, _handshake);
        }

        public void Init()
        {
            _uart.Enable();
            _uart.Write(_init, 0, _init.Length);
            // Gives a 100 ms pause after the init byte before any later command can be written.
            Thread.Sleep(100);
        }

        /// <summary>
        /// Sends the write command byte, then the UTF-8 bytes of the string, then a zero byte that
        /// ends the text; a character outside ASCII, such as "é", takes two or more bytes.
        /// </summary>
        public void PutString(string str) {
            byte[] _str = UTF8Encoding.UTF8.GetBytes(str);
            _uart.Write(writeBytes, 0, writeBytes.Length);
            _uart.Write(_str, 0, _str.Length);
            _uart.Write(_zero, 0, _zero.Length);
            Thread.Sleep(1);
        }
        public void ClearScreen()
        {
            _uart.Write(_clearScreen, 0, _clearScreen.Length);
            Thread.Sleep(1);
        }

        public void CursorOn()
        {
            _uart.Write(_cursorOn, 0, _cursorOn.Length);
            Thread.Sleep(1);
        }

        public void CursorOff()
        {
            _uart.Write(_cursorOff, 0, _cursorOff.Length);
            Thread.Sleep(1);
        }

        /// <summary>
        /// Sends the position command, then x and y as raw bytes, with no check against the
        /// display's size.
        /// </summary>
        public void SetCursor(byte x_pos, byte y_pos)
        {
            byte[] _bytes = { x_pos, y_pos };
            _uart.Write(_putcursorXY, 0, _putcursorXY.Length);
            _uart.Write(_bytes, 0, _bytes.Length);
            Thread.Sleep(1);
        }
    }
}
