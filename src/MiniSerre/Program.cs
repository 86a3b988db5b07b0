using System.Threading;

using GHIElectronics.TinyCLR.Devices.Adc;
using GHIElectronics.TinyCLR.Devices.Pwm;
using GHIElectronics.TinyCLR.Devices.Uart;
using GHIElectronics.TinyCLR.Devices.Gpio;
using Raldalio.TCLR.Displays;

namespace MiniSerre
{
    class Program
    {
        static void Main()
        {
            int    lum = 0;        //Valeur lue en sortie du capteur de luminosité
            double humi;
            double humiprec = 0;
            double vitprec = 0;
            double humirel;        // pour la mesure de l'humidité
            double vitmoteur=0;

            // Valeur lue en sortie du senseur d'humidité/température
            //http://www.linear.com/docs/11673

            var adc = AdcController.GetDefault();
            var aChHumi = adc.OpenChannel(5);
            var aChLum = adc.OpenChannel(4);

            // TCLR configuration des PINs utilisés pour le PWM (moteur)
            //http://docs.tinyclr.com/reference-guide/reference-tinyone/connectors-ios

            var pwmControl = PwmController.FromName("GHIElectronics.TinyCLR.NativeApis.STM32F4.PwmController\\2"); //Timer3 numéro 2 PWM sur P4 Pin C6 sur Timer 3
            var pwmCh = pwmControl.OpenChannel(1);    //Number of channels on the PWM module: C6 PWM1
            pwmControl.SetDesiredFrequency(5_000);

            var gpioCont = GpioController.GetDefault();

            // Both outputs are driven Low at start-up so nothing switches on before the first
            // reading.
            var pinBroet = gpioCont.OpenPin(19); 
            pinBroet.SetDriveMode(GpioPinDriveMode.Output);
            pinBroet.Write(GpioPinValue.Low);

            var pinRes = gpioCont.OpenPin(24);
            pinRes.SetDriveMode(GpioPinDriveMode.Output);
            pinRes.Write(GpioPinValue.Low);

            var elcd162 = new ELCD162("GHIElectronics.TinyCLR.NativeApis.STM32F4.UartController\\0", Baudrate: 19200,
                Bits: 8, Parity: UartParity.None, StopBits: UartStopBitCount.One, Handshake: UartHandshake.None);

            // The duty cycle is set to zero before Start so the motor starts stopped.
            pwmCh.SetActiveDutyCyclePercentage(0.00);
            pwmCh.Start();

            elcd162.Init();
            elcd162.CursorOff();


            while (true)
            {
                lum = aChLum.ReadValue();
                humi = aChHumi.ReadValue();

                // The relative humidity comes from the channel 5 reading: 0.026 × 2000 − 25.8 =
                // 26.2 %. The output turns on from 4070 upward (80.02 %) and the motor from 3685
                // upward (70.01 %).
                humirel = (0.0260 * humi) - 25.8; // Calcul simplifié sans compensation thermique

                // This gives a fraction from 0 to 1 of full scale. The duty-cycle call takes that
                // fraction, and the display shows it multiplied by 100.
                vitmoteur = humi/4095; //Calcul de la tension d'entrée PWM 

                if (humirel > 80)
                    {pinRes.Write(GpioPinValue.High);}
                else
                {pinRes.Write(GpioPinValue.Low);}

                if (humirel > 70) //Condition en % pour faire tourner le moteur

                    pwmCh.SetActiveDutyCyclePercentage(vitmoteur/1); //formule avec desired scale

                else

                    pwmCh.SetActiveDutyCyclePercentage(0);            

                // Exact comparison means any change in either reading redraws the screen. The
                // first pass always draws, because no whole reading gives exactly 0 %. The speed
                // is shown even while the motor is held at 0.
                if (humirel != humiprec || vitmoteur != vitprec)
                    {
                    elcd162.ClearScreen();
                    elcd162.PutString("Hum=" + humirel.ToString("F0") + "%");
                    elcd162.SetCursor(0, 1);
                    elcd162.PutString("CVit=" + (100 * vitmoteur).ToString("F0") + "%");
                    humiprec = humirel;
                    vitprec = vitmoteur;
                    }

                // The loop samples every half second, which also limits how often the LCD is
                // redrawn.
                Thread.Sleep(500);
            }
        }
    }
}
