/*
 * Turns requested radio settings for the sa342 into ImportCommand objects and hands each one to
 * VoiceAttackPlugin.SetImportFIle, one call per switch step or button press. The channel rotary is
 * stepped one notch at a time toward the wanted channel. The uniform frequency is typed digit by
 * digit on keypad buttons, then padded with zeros and followed by two PREV presses. The ADF
 * frequency is set by stepping its hundreds, tens and units wheels, using GetValue to pick each
 * wheel's direction.
 */
using System;
using System.Globalization;
using System.Threading;

namespace tormeria
{
    class sa342
    {
        /// <summary>
        /// Sends one ROTARY command per channel of difference, reusing the same command object each
        /// time. For example, current 3 and target 6 gives number 3 and three commands with value
        /// 1.
        /// </summary>
        public static  void Tune_FoxmikeChannel(int currentChannel, int SetChannel, dynamic vaProxy)
        {
            var c = new ImportCommand();
            c.type = "ROTARY";
            c.device = (int)DCS_General.Devices.RADIO_RT471RCP4;
            c.command = (int)DCS_General.DeviceCommand.Function_Switch;
            c.step = .143;
            c.arg_number = (int)DCS_General.KeyboardArgument.AxisPlus;
            int number = 0;
            // When the channels are equal, neither branch runs, so number stays 0 and the guard
            // below returns without sending anything.
            if (currentChannel > SetChannel)
            {
                number = currentChannel - SetChannel;
                c.value = -1;
            }
            else if (currentChannel < SetChannel)
            {
                number = SetChannel - currentChannel;
                c.value = 1;
            }

            if (number == 0) return;


            for (int i = 1; i <= number; i++)
            {
                VoiceAttackPlugin.SetImportFIle(c, true);
            }
        }

        /// <summary>
        /// _currentfreqstring and vaProxy's other members are not read here, so the keypad entry is
        /// the same whatever the radio currently shows.
        /// </summary>
        public static void Tune_uniform(double _setFreq,string _currentfreqstring, dynamic vaProxy)
        {
            ImportCommand c;
            string _setFrequency = _setFreq.ToString(CultureInfo.InvariantCulture);

            // Only values from 243 up to, but not including, 399 go on. Any other value shows a
            // system message and sends nothing.
            if(_setFreq <243 || _setFreq >= 399)
            {
                vaProxy.SetText("SYSTEM_MESSAGE", "Invalid Frequency");
                vaProxy.ExecuteCommand("SYSTEM_MESSAGE");
                return;
            }


            // Inside the accepted range the integer part always has three digits, so index 3 is
            // the decimal point. For example, 251.5 becomes "251.5" and presses 2, 5, 1, 5.
            for (int i = 0; i < _setFrequency.Length; i++)
            {
                int command = 0;
                if (i == 3) continue;
                int digit = Int16.Parse(_setFrequency.Substring(i, 1));

                switch (digit)
                {
                    case 0:
                        command = (int)DCS_General.rt171radioButton.rt171_Button0;
                        break;
                    case 1:
                        command = (int)DCS_General.rt171radioButton.rt171_Button1;
                        break;
                    case 2:
                        command = (int)DCS_General.rt171radioButton.rt171_Button2;
                        break;

                    case 3:
                        command = (int)DCS_General.rt171radioButton.rt171_Button3;
                        break;

                    case 4:
                        command = (int)DCS_General.rt171radioButton.rt171_Button4;
                        break;

                    case 5:
                        command = (int)DCS_General.rt171radioButton.rt171_Button5;
                        break;

                    case 6:
                        command = (int)DCS_General.rt171radioButton.rt171_Button6;
                        break;

                    case 7:
                        command = (int)DCS_General.rt171radioButton.rt171_Button7;
                        break;

                    case 8:
                        command = (int)DCS_General.rt171radioButton.rt171_Button8;
                        break;

                    case 9:
                        command = (int)DCS_General.rt171radioButton.rt171_Button9;
                        break;

                }
                // Device 31 is passed here as a literal number, while the other methods take their
                // devices from DCS_General.Devices.
                c = new ImportCommand("BUTTON", 31, command);
                VoiceAttackPlugin.SetImportFIle(c, true);
            }


            string setFreqValidated = _setFrequency.Replace(".","");
            // Pads the entry to six digits with Button0 presses. "2515" gets two more presses,
            // making 251500, and a whole number like 250 gets three.
            for (int i = setFreqValidated.Length; i < 6; i++)
            {
                c = new ImportCommand("BUTTON", 31, (int)DCS_General.rt171radioButton.rt171_Button0);
                VoiceAttackPlugin.SetImportFIle(c, true);
            }
            



            c = new ImportCommand("BUTTON", 31, (int)DCS_General.rt171radioButton.rt171_ButtonPREV);
            VoiceAttackPlugin.SetImportFIle(c, true);

            c = new ImportCommand("BUTTON", 31, (int)DCS_General.rt171radioButton.rt171_ButtonPREV);
            VoiceAttackPlugin.SetImportFIle(c, true);

        }


        /// <summary>
        /// Works on ten times each frequency, with a leading "0" when the value is below 100. Only
        /// characters 0 to 2 are compared, so 35.5 becomes "0355" and its last digit is never set.
        /// </summary>
        public static void Tune_adf(double setFreq,double current_freq, dynamic vaProxy)
        {


            string Frequency = string.Empty;
            string current_freq_string = string.Empty;

            int valcount = 0;
            ImportCommand c = new ImportCommand();

            // If the ADF reports it is off, one ModeMANUAL command is sent with false as the
            // second argument, then the thread pauses 50 ms before any wheel command is queued.
            if (!VoiceAttackPlugin.mainData.adf.ison)
            {
                c = new ImportCommand("RADIO", (int)DCS_General.Devices.RADIO_RT446SCA32, (int)DCS_General.rt446Radiobutton.ModeMANUAL , 0.66,1);
                VoiceAttackPlugin.SetImportFIle(c, false);
                Thread.Sleep(50);
            }


            Frequency = (setFreq * 10).ToString();

            if(setFreq < 100)
            {
                Frequency = "0" + Frequency;
            }

            current_freq_string =  (current_freq * 10).ToString(); 

            if (current_freq < 100)
            {
                current_freq_string = "0" + current_freq_string;
            }

            // Each wheel gets as many steps as its digits differ. For a target of 35.5 and a
            // current 120, hundreds compares 0 with 1, giving one step of -1.
            valcount = Math.Abs(Int32.Parse(Frequency.Substring(0, 1)) - Int32.Parse(current_freq_string.Substring(0, 1)));
            for (int i = 0; i < valcount; i++)
            {
                int up_down = 0;
                // The strings are not changed inside the loop, so every step on a wheel goes the
                // same way.
                up_down = GetValue(Int32.Parse(current_freq_string.Substring(0, 1)), Int32.Parse(Frequency.Substring(0, 1)));
                c = new ImportCommand("RADIO", (int)DCS_General.Devices.RADIO_RT446SCA32, (int)DCS_General.rt446Radiobutton.Hundreds, .1, up_down);
                VoiceAttackPlugin.SetImportFIle(c, true);             
            }

            valcount = Math.Abs(Int32.Parse(Frequency.Substring(1, 1)) - Int32.Parse(current_freq_string.Substring(1, 1)));
            for (int i = 0; i < valcount; i++)
            {
                int up_down = 0;
                up_down = GetValue(Int32.Parse(current_freq_string.Substring(1, 1)), Int32.Parse(Frequency.Substring(1, 1)));
                c = new ImportCommand("RADIO", (int)DCS_General.Devices.RADIO_RT446SCA32, (int)DCS_General.rt446Radiobutton.Tens, .1, up_down);
                VoiceAttackPlugin.SetImportFIle(c, true);
            }

            // Units wheel, taken from character 2.
            valcount = Math.Abs(Int32.Parse(Frequency.Substring(2, 1)) - Int32.Parse(current_freq_string.Substring(2, 1)));
            for (int i = 0; i < valcount; i++)
            {
                int up_down = 0;
                up_down = GetValue(Int32.Parse(current_freq_string.Substring(2, 1)), Int32.Parse(Frequency.Substring(2, 1)));
                c = new ImportCommand("RADIO", (int)DCS_General.Devices.RADIO_RT446SCA32, (int)DCS_General.rt446Radiobutton.Units, .1, up_down);
                VoiceAttackPlugin.SetImportFIle(c, true);

            }




        }

        /// <summary>
        /// Returns -1 when the current digit is above the target, 1 when it is below, and 0 when
        /// they match.
        /// </summary>
        public static int GetValue(int _current ,int _setvalue)
        {
            if (_current > _setvalue)
            {
                return -1;
            }
            else if (_current < _setvalue)
            {
                return 1;
            }
            else return 0;
        }
    }
}
