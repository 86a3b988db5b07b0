// Stand-in for the TinyCLR board's drivers (Adc, Pwm, Gpio, Uart): there is no board here, so the
// ADC readings come from the environment and every output prints what the board would do.
using System;
using System.Globalization;
using System.Text;

namespace GHIElectronics.TinyCLR.Devices.Adc
{
    public class AdcController
    {
        public static AdcController GetDefault() => new AdcController();

        // ADC<channel>=v1,v2,... : each read takes the next value, the last one repeats.
        public AdcChannel OpenChannel(int channel) => new AdcChannel(Environment.GetEnvironmentVariable("ADC" + channel) ?? "0");
    }

    public class AdcChannel
    {
        private readonly string[] _values;
        private int _next;

        internal AdcChannel(string values)
        {
            _values = values.Split(',');
        }

        public int ReadValue()
        {
            int value = int.Parse(_values[_next], CultureInfo.InvariantCulture);
            _next = Math.Min(_next + 1, _values.Length - 1);
            return value;
        }
    }
}

namespace GHIElectronics.TinyCLR.Devices.Pwm
{
    public class PwmController
    {
        public static PwmController FromName(string name) => new PwmController();

        /// <summary>
        /// Returns the requested frequency unchanged, whereas the board returns the frequency it
        /// actually reached.
        /// </summary>
        public double SetDesiredFrequency(double frequency)
        {
            Console.WriteLine(FormattableString.Invariant($"PWM {frequency} Hz"));
            return frequency;
        }

        public PwmChannel OpenChannel(int channel) => new PwmChannel(channel);
    }

    public class PwmChannel
    {
        private readonly int _channel;
        private double? _duty;

        internal PwmChannel(int channel)
        {
            _channel = channel;
        }

        public void SetActiveDutyCyclePercentage(double duty)
        {
            if (_duty != duty)
                Console.WriteLine(FormattableString.Invariant($"PWM {_channel} duty {duty}"));
            _duty = duty;
        }

        public void Start() => Console.WriteLine($"PWM {_channel} started");
    }
}

namespace GHIElectronics.TinyCLR.Devices.Gpio
{
    public enum GpioPinDriveMode { Output }

    public enum GpioPinValue { Low, High }

    public class GpioController
    {
        public static GpioController GetDefault() => new GpioController();

        public GpioPin OpenPin(int pin) => new GpioPin(pin);
    }

    public class GpioPin
    {
        private readonly int _pin;
        private GpioPinValue? _value;

        internal GpioPin(int pin)
        {
            _pin = pin;
        }

        /// <summary>
        /// Empty in this stub, so the mode is ignored; on the board this sets the pin's direction.
        /// </summary>
        public void SetDriveMode(GpioPinDriveMode mode)
        {
        }

        public void Write(GpioPinValue value)
        {
            if (_value != value)
                Console.WriteLine($"GPIO {_pin} {value}");
            _value = value;
        }
    }
}

namespace GHIElectronics.TinyCLR.Devices.Uart
{
    public enum UartParity { None }

    public enum UartStopBitCount { One }

    public enum UartHandshake { None }

    public class UartController
    {
        public static UartController FromName(string name) => new UartController();

        public void SetActiveSettings(int baudRate, int dataBits, UartParity parity, UartStopBitCount stopBits, UartHandshake handshaking)
        {
            Console.WriteLine(FormattableString.Invariant($"UART {baudRate} {dataBits} {parity} {stopBits} {handshaking}"));
        }

        /// <summary>
        /// Empty in this stub, so writes print whether or not this was called, while on the board
        /// Enable starts the port.
        /// </summary>
        public void Enable()
        {
        }

        // Printable ASCII as characters, every other byte as <XX> in hex.
        public int Write(byte[] buffer, int offset, int length)
        {
            var line = new StringBuilder("UART ");
            for (int i = offset; i < offset + length; i++)
                line.Append(buffer[i] >= 0x20 && buffer[i] < 0x7F ? ((char)buffer[i]).ToString() : $"<{buffer[i]:X2}>");
            Console.WriteLine(line);
            return length;
        }
    }
}
