/*
 * Turns requested cockpit settings for the MI8 into sequences of ImportCommand objects, each
 * handed to VoiceAttackPlugin.SetImportFIle, mostly as one knob step per command. Radio tuning
 * compares the current and wanted value one digit group at a time and sends as many +1 or -1 steps
 * as the difference. The position lists it uses are filled by MainStartup and stay empty until
 * that runs. Tune_adf first asks VoiceAttackPlugin for fresh state and reads the current frequency
 * from mainData, while the weapon methods send fixed command sequences with Thread.Sleep pauses
 * between some steps. A bad requested frequency is reported through the SYSTEM_MESSAGE text and
 * command on vaProxy.
 */
using System;
using System.Collections.Generic;

namespace tormeria
{
    /// <summary>
    /// Holds only static members; the two lists are state shared between MainStartup and the
    /// frequency position lookups.
    /// </summary>
    class MI8
    {
        /// <summary>
        /// Two-digit leading prefixes in knob order. A prefix's index is its number of knob steps
        /// from the first position, so the difference of two indexes is the step count Tune_uniform
        /// sends. Empty until MainStartup runs, so GetMI8MhzPos returns -1 before then.
        /// </summary>
        public static List<string> c_100mhz = new List<string>();
        /// <summary>
        /// Final two-digit groups for the finest knob, e.g. "25" at index 1; a group not in the
        /// list makes GetMI81khzPos return -1.
        /// </summary>
        public static List<string> c_1khz = new List<string>();
        /// <summary>
        /// Turns in one direction by the channel difference, then presses device 39 command 3.
        /// Example: current 3, set 7 gives four +1 steps and then the button. When the channels
        /// match, the method returns before the button as well.
        /// </summary>
        public static void Tune_FoxmikeChannels(int currentChannel, int SetChannel, dynamic vaProxy)
        {
            ImportCommand c = new ImportCommand();
            c.type = "ROTARY";
            c.device = 39;
            c.command = 1;
            c.step = 0.1;
            c.arg_number = 735;
            int i = 0;
            // The sign of value gives the turn direction; i stays 0 when both channels are equal.
            if (currentChannel > SetChannel) { i = currentChannel - SetChannel; c.value = -1; }
            else if (currentChannel < SetChannel) { i = SetChannel - currentChannel; c.value = 1; }
            if (i == 0) { return; }
            for (int a = 1; a <= i; a++)
            {
                VoiceAttackPlugin.SetImportFIle(c, true);
            }
            // A new object, so the rotary settings held in c do not carry over into the button
            // press, which is sent only after every step.
            c = new ImportCommand("BUTTON", 39, 3);
            VoiceAttackPlugin.SetImportFIle(c, true);
        }
        /// <summary>
        /// Tunes four digit groups from coarsest to finest: the two-digit prefix via c_100mhz, the
        /// third integer digit, the first digit after the separator, and the final pair via c_1khz.
        /// Each group sends |set - current| steps on device 38, commands 6 to 9 in that order. A
        /// missing set position stops the finer groups but leaves the coarser steps already sent.
        /// Example: 251.5 gives indexes 8, 1, 5, 0.
        /// </summary>
        public static void Tune_uniform(double _setFreq, string _currentfreqstring, dynamic vaProxy)
        {
            ImportCommand c;
            // The fixed Substring positions in the lookups rely on three integer digits before the
            // separator, which the range check below ensures.
            string _setfreqstring = _setFreq.ToString();
            //Inv. Freq.
            if (_setFreq < 100 || _setFreq >= 400)
            {
                vaProxy.SetText("SYSTEM_MESSAGE", "Invalid Frequency");
                vaProxy.ExecuteCommand("SYSTEM_MESSAGE");
                return;
            }
            //Set VHF
            int _currentmhzindex = GetMI8MhzPos(_currentfreqstring, vaProxy);
            int _setmhzindex = GetMI8MhzPos(_setfreqstring, vaProxy);
            if (_setmhzindex < 0)
            {
                vaProxy.SetText("SYSTEM_MESSAGE", "Invalid Frequency");
                vaProxy.ExecuteCommand("SYSTEM_MESSAGE");
            }
            else
            {
                if (_setmhzindex > _currentmhzindex)
                {
                    // Example: current 243 (prefix "24", index 7) and set 251.5 (prefix "25",
                    // index 8) give one +1 step on command 6.
                    double _indexdiff = _setmhzindex - _currentmhzindex;
                    for (int i = 0; i < _indexdiff; i++)
                    {
                        c = new ImportCommand("RADIO", 38, 6, .1, 1);
                        VoiceAttackPlugin.SetImportFIle(c, true);
                    }
                }
                else if (_setmhzindex < _currentmhzindex)
                {
                    double _indexdiff = _currentmhzindex - _setmhzindex;
                    for (int i = 0; i < _indexdiff; i++)
                    {
                        c = new ImportCommand("RADIO", 38, 6, .1, -1);
                        VoiceAttackPlugin.SetImportFIle(c, true);
                    }
                }
                //Set khz.
                int _currentmhz1index = GetMI81MhzPos(_currentfreqstring, vaProxy);
                int _setmhz1index = GetMI81MhzPos(_setfreqstring, vaProxy);
                if (_setmhz1index < 0)
                {
                    vaProxy.SetText("SYSTEM_MESSAGE", "Invalid Frequency");
                    vaProxy.ExecuteCommand("SYSTEM_MESSAGE");
                }
                else
                {
                    if (_setmhz1index > _currentmhz1index)
                    {
                        double _indexdiff = _setmhz1index - _currentmhz1index;
                        for (int i = 0; i < _indexdiff; i++)
                        {
                            c = new ImportCommand("RADIO", 38, 7, .1, 1);
                            VoiceAttackPlugin.SetImportFIle(c, true);
                        }
                    }
                    else if (_setmhz1index < _currentmhz1index)
                    {
                        double _indexdiff = _currentmhz1index - _setmhz1index;
                        for (int i = 0; i < _indexdiff; i++)
                        {
                            c = new ImportCommand("RADIO", 38, 7, .1, -1);
                            VoiceAttackPlugin.SetImportFIle(c, true);
                        }
                    }
                    //set 100khz
                    int _currentmhz100kindex = GetMI8100khzPos(_currentfreqstring, vaProxy);
                    int _setmhz100kindex = GetMI8100khzPos(_setfreqstring, vaProxy);
                    if (_setmhz100kindex < 0)
                    {
                        vaProxy.SetText("SYSTEM_MESSAGE", "Invalid Frequency");
                        vaProxy.ExecuteCommand("SYSTEM_MESSAGE");
                    }
                    else
                    {
                        if (_setmhz100kindex > _currentmhz100kindex)
                        {
                            double _indexdiff = _setmhz100kindex - _currentmhz100kindex;
                            for (int i = 0; i < _indexdiff; i++)
                            {
                                c = new ImportCommand("RADIO", 38, 8, .1, 1);
                                VoiceAttackPlugin.SetImportFIle(c, true);
                            }
                        }
                        else if (_setmhz100kindex < _currentmhz100kindex)
                        {
                            double _indexdiff = _currentmhz100kindex - _setmhz100kindex;
                            for (int i = 0; i < _indexdiff; i++)
                            {
                                c = new ImportCommand("RADIO", 38, 8, .1, -1);
                                VoiceAttackPlugin.SetImportFIle(c, true);
                            }
                        }
                        //set 1k
                        int _currentmhz1kindex = GetMI81khzPos(_currentfreqstring, vaProxy);
                        int _setmhz1kindex = GetMI81khzPos(_setfreqstring, vaProxy);
                        if (_setmhz1kindex < 0)
                        {
                            vaProxy.SetText("SYSTEM_MESSAGE", "Invalid Frequency");
                            vaProxy.ExecuteCommand("SYSTEM_MESSAGE");
                        }
                        else
                        {
                            if (_setmhz1kindex > _currentmhz1kindex)
                            {
                                double _indexdiff = _setmhz1kindex - _currentmhz1kindex;
                                for (int i = 0; i < _indexdiff; i++)
                                {
                                    c = new ImportCommand("RADIO", 38, 9, .1, 1);
                                    VoiceAttackPlugin.SetImportFIle(c, true);
                                }
                            }
                            else if (_setmhz1kindex < _currentmhz1kindex)
                            {
                                double _indexdiff = _currentmhz1kindex - _setmhz1kindex;
                                for (int i = 0; i < _indexdiff; i++)
                                {
                                    c = new ImportCommand("RADIO", 38, 9, .1, -1);
                                    VoiceAttackPlugin.SetImportFIle(c, true);
                                }
                            }

                        }

                    }
                }


            }
        }
        /// <summary>
        /// Linear search for the first two characters. Example: "22" returns 5 because the five 1x
        /// entries come first; an unknown prefix returns -1.
        /// </summary>
        public static int GetMI8MhzPos(string _freq, dynamic vaProxy)
        {
            string _mhz = _freq.Substring(0, 2);
            int _mhzpos = 0;
            foreach (string value in c_100mhz)
            {
                if (value == _mhz)
                {
                    return _mhzpos;
                }
                _mhzpos++;
            }
            return -1;
        }
        /// <summary>
        /// The length branches cover strings with zero, one or two digits after the separator at
        /// position 3; a single digit is padded with a trailing "0".
        /// </summary>
        public static int GetMI81khzPos(string _freq, dynamic vaProxy)
        {
            string _khz;
            if (_freq.Length < 6)
            {
                _khz = "00";
            }
            else if (_freq.Length < 7)
            {
                _khz = _freq.Substring(5, 1) + "0";
            }
            else
            {
                _khz = _freq.Substring(5, 2);
            }
            int _khzpos = 0;
            foreach (string value in c_1khz)
            {
                if (value == _khz)
                {
                    return _khzpos;
                }
                _khzpos++;
            }
            return -1;
        }
        /// <summary>
        /// Returns the digit itself as the knob position.
        /// </summary>
        public static int GetMI81MhzPos(string _freq, dynamic vaProxy)
        {
            string _mhz = _freq.Substring(2, 1);
            int _mhzpos = Int16.Parse(_mhz);
            return _mhzpos;
        }
        /// <summary>
        /// Uses the digit at position 4, just after the separator; when the string ends before it,
        /// the position is 0.
        /// </summary>
        public static int GetMI8100khzPos(string _freq, dynamic vaProxy)
        {
            string _khz;
            if (_freq.Length >= 5)
            {
                _khz = _freq.Substring(4, 1);
            }
            else
            {
                _khz = "0";

            }
            int _khzpos = Int16.Parse(_khz);
            return _khzpos;
        }
        /// <summary>
        /// Switches the unit on if mainData says it is off, then sends command 7 on device 40,
        /// calls GetFile and waits, so adffreq[1] is read after that refresh. Both values are
        /// handled as four-digit strings, so 450 becomes "0450". It then steps the two-digit
        /// prefix, digit 2 and digit 3, each by its absolute difference in the direction GetValue
        /// picks. Example: current 1210, set 450 gives eight -1 steps on command 8 ("12" to "04"),
        /// four +1 steps on command 9 and none on command 7.
        /// </summary>
        public static void Tune_adf(double setFreq, dynamic vaProxy)
        {

            string setFreqString, curFreqString;
            int diff = 0;
            ImportCommand comm = new ImportCommand();
            if (!VoiceAttackPlugin.mainData.adf.ison)
            {
                comm = new ImportCommand("RADIO", 40, 3, .1, 1);
                VoiceAttackPlugin.SetImportFIle(comm, true);
                System.Threading.Thread.Sleep(200);
            }
            comm = new ImportCommand("RADIO", 40, 7, 0.0, 0);
            VoiceAttackPlugin.SetImportFIle(comm, true);
            VoiceAttackPlugin.GetFile(vaProxy);
            System.Threading.Thread.Sleep(400);
            setFreqString = setFreq.ToString();
            // Padding keeps the Substring positions aligned to four digits; a value of 1000 or
            // more is used unchanged.
            if (setFreq < 1000)
            {
                setFreqString = "0" + setFreqString;
            }
            curFreqString = VoiceAttackPlugin.mainData.adf.adffreq[1].freq.ToString();
            if (VoiceAttackPlugin.mainData.adf.adffreq[1].freq < 1000)
            {
                curFreqString = "0" + curFreqString;
            }

            //check 100kHz
            diff = Math.Abs(int.Parse(setFreqString.Substring(0, 2)) - int.Parse(curFreqString.Substring(0, 2)));
            for (int i = 0; i < diff; i++)
            {
                int up_down = 0;
                up_down = GetValue(int.Parse(curFreqString.Substring(0, 2)), int.Parse(setFreqString.Substring(0, 2)));
                // comm still holds the object created for command 7; each field is overwritten
                // here so nothing from it carries into the step.
                comm.type = "ROTARY";
                comm.device = 40;
                comm.command = 8;
                comm.step = 0.05;
                comm.arg_number = 678;
                comm.value = up_down;
                VoiceAttackPlugin.SetImportFIle(comm, true);
            }

            //1khz
            diff = Math.Abs(int.Parse(setFreqString.Substring(2, 1)) - int.Parse(curFreqString.Substring(2, 1)));
            for (int i = 0; i < diff; i++)
            {
                int up_down = 0;
                up_down = GetValue(int.Parse(curFreqString.Substring(2, 1)), int.Parse(setFreqString.Substring(2, 1)));
                comm.type = "ROTARY";
                comm.device = 40;
                comm.command = 9;
                comm.step = 0.1;
                comm.arg_number = 452;
                comm.value = up_down;
                VoiceAttackPlugin.SetImportFIle(comm, true);
            }
            //100Hz
            diff = Math.Abs(int.Parse(setFreqString.Substring(3, 1)) - int.Parse(curFreqString.Substring(3, 1)));
            for (int i = 0; i < diff; i++)
            {
                comm.type = "ROTARY";
                comm.device = 40;
                comm.command = 7;
                comm.step = .02;
                comm.arg_number = 451;
                // The direction is recomputed on each pass from strings that never change, so it
                // stays the same for the whole loop.
                comm.value = GetValue(int.Parse(curFreqString.Substring(3, 1)), int.Parse(setFreqString.Substring(3, 1)));
                VoiceAttackPlugin.SetImportFIle(comm, true);
            }
        }
        /// <summary>
        /// Runs a fixed sequence with no input and no state read: three MOMENTARY commands on
        /// device 1 (22, 23, 24) passed with false, each followed by 400 ms, then BUTTON commands
        /// 30, 76 and 27 on device 12 with pauses of 200 ms and 300 ms between them.
        /// </summary>
        public static void ActivateWeaponsSystems(dynamic vaProxy)
        {
            ImportCommand comm = new ImportCommand();

            comm = new ImportCommand("MOMENTARY", 1, 22);
            VoiceAttackPlugin.SetImportFIle(comm, false);
            System.Threading.Thread.Sleep(400);

            comm = new ImportCommand("MOMENTARY", 1, 23);
            VoiceAttackPlugin.SetImportFIle(comm, false);
            System.Threading.Thread.Sleep(400);

            comm = new ImportCommand("MOMENTARY", 1, 24);
            VoiceAttackPlugin.SetImportFIle(comm, false);
            System.Threading.Thread.Sleep(400);

            comm = new ImportCommand("BUTTON", 12, 30);
            VoiceAttackPlugin.SetImportFIle(comm, true);
            System.Threading.Thread.Sleep(200);

            comm = new ImportCommand("BUTTON", 12, 76);
            VoiceAttackPlugin.SetImportFIle(comm, true);
            System.Threading.Thread.Sleep(300);

            comm = new ImportCommand("BUTTON", 12, 27);
            VoiceAttackPlugin.SetImportFIle(comm, true);
        }
        /// <summary>
        /// Rotates by |current - set| steps, -1 when current is larger and +1 otherwise; equal
        /// values give diff 0, so nothing is sent. Example: 4 to 2 sends two -1 steps.
        /// </summary>
        public static void Set_pod_variant(int currentPodVariant, int setPodVariant, dynamic vaProxy)
        {
            ImportCommand comm = new ImportCommand();

            int diff = Math.Abs(currentPodVariant - setPodVariant);
            if (currentPodVariant > setPodVariant)
            {
                comm.value = -1;
            }
            else
            {
                comm.value = 1;
            }
            for (int i = 0; i < diff; i++)
            {
                comm.type = "ROTARY";
                comm.device = 12;
                comm.command = 13;
                comm.step = .1;
                comm.arg_number = 719;
                VoiceAttackPlugin.SetImportFIle(comm, true);
            }
        }
        /// <summary>
        /// Steps in order: buttons 2 and 28 set to -1, pod variant turned to 1, selector moved
        /// forward to setJettison, a pause, buttons 28 and 2 set to 1, one extra selector step, a
        /// pause, both buttons back to -1, then pod variant turned from 1 back to
        /// currentPodVariant. The selector is only ever stepped forward.
        /// </summary>
        public static void Jettison(int currentesbrSelector, int currentPodVariant, int setJettison, dynamic vaProxy)
        {
            ImportCommand comm = new ImportCommand();

            //begin
            comm = new ImportCommand("BUTTON", 12, 2);
            comm.value = -1;
            VoiceAttackPlugin.SetImportFIle(comm, true);
            comm = new ImportCommand("BUTTON", 12, 28);
            comm.value = -1;
            VoiceAttackPlugin.SetImportFIle(comm, true);

            // Same stepping as Set_pod_variant with 1 as the target; the button object in comm is
            // reused with its fields replaced.
            int diff = Math.Abs(currentPodVariant - 1);
            for (int i = 0; i < diff; i++)
            {
                if (currentPodVariant > 1)
                {
                    comm.value = -1;
                }
                else
                {
                    comm.value = 1;
                }
                comm.type = "ROTARY";
                comm.device = 12;
                comm.command = 13;
                comm.step = .1;
                comm.arg_number = 719;
                VoiceAttackPlugin.SetImportFIle(comm, true);
            }

            // The selector is treated as 16 positions, 0 to 15, with wraparound. Example: current
            // 14, set 2 gives 16 - 14 + 2 = 4 steps.
            if (currentesbrSelector < setJettison)
            {
                diff = setJettison - currentesbrSelector;
            }
            else if (currentesbrSelector > setJettison)
            {
                diff = 16 - currentesbrSelector + setJettison;
            }
            else
            {
                diff = 0;
            }
            int tmpesbr = currentesbrSelector;
            for (int i = 0; i < diff; i++)
            {
                // From position 15 the next step is BUTTON command 29 with value 0 instead of a
                // rotary step, and the tracked position restarts at 0. Tracing 14 to 2: rotary to
                // 15, button to 0, rotary to 1, rotary to 2.
                if (tmpesbr >= 15)
                {
                    comm = new ImportCommand("BUTTON", 12, 29);
                    comm.value = 0;
                    VoiceAttackPlugin.SetImportFIle(comm, true);
                    tmpesbr = 0;
                }
                else
                {
                    comm.value = 1;
                    comm.type = "ROTARY";
                    comm.device = 12;
                    comm.command = 29;
                    comm.step = 0.0555;
                    comm.arg_number = 730;
                    VoiceAttackPlugin.SetImportFIle(comm, true);
                    tmpesbr++;
                }
            }
            System.Threading.Thread.Sleep(500);

            // Reverses the opening button order, this time with value 1.
            comm = new ImportCommand("BUTTON", 12, 28);
            comm.value = 1;
            VoiceAttackPlugin.SetImportFIle(comm, true);
            comm = new ImportCommand("BUTTON", 12, 2);
            comm.value = 1;
            VoiceAttackPlugin.SetImportFIle(comm, true);

            System.Threading.Thread.Sleep(500);

            // comm is the button object from just above, turned into one more forward rotary step
            // of the selector; it sits outside the counted loop, so tmpesbr does not track it and
            // no wraparound is applied.
            comm.value = 1;
            comm.type = "ROTARY";
            comm.device = 12;
            comm.command = 29;
            comm.step = 0.0555;
            comm.arg_number = 730;
            VoiceAttackPlugin.SetImportFIle(comm, true);

            System.Threading.Thread.Sleep(1000);

            comm = new ImportCommand("BUTTON", 12, 28);
            comm.value = -1;
            VoiceAttackPlugin.SetImportFIle(comm, true);
            comm = new ImportCommand("BUTTON", 12, 2);
            comm.value = -1;
            VoiceAttackPlugin.SetImportFIle(comm, true);

            // Mirrors the first pod loop with the directions flipped, so the variant returns from
            // 1 to currentPodVariant. Example: 3 gives two +1 steps.
            diff = Math.Abs(currentPodVariant - 1);
            for (int i = 0; i < diff; i++)
            {
                if (currentPodVariant > 1)
                {
                    comm.value = 1;
                }
                else
                {
                    comm.value = -1;
                }
                comm.type = "ROTARY";
                comm.device = 12;
                comm.command = 13;
                comm.step = .1;
                comm.arg_number = 719;
                VoiceAttackPlugin.SetImportFIle(comm, true);
            }
        }
        /// <summary>
        /// Rebuilds both lists, so calling it again resets them instead of appending. c_100mhz ends
        /// with 23 entries: "10" to "14" at indexes 0-4 and "22" to "39" at 5-22. It must run
        /// before Tune_uniform.
        /// </summary>
        public static void MainStartup(dynamic vaProxy)
        {
            // R-863 knob positions in knob order: 100-149 and 220-399 MHz, then the 1 kHz pairs.
            c_100mhz = new List<string> { "10", "11", "12", "13", "14" };
            for (int i = 22; i <= 39; i++)
            {
                c_100mhz.Add(i.ToString());
            }
            c_1khz = new List<string> { "00", "25", "50", "75" };
        }
        /// <summary>
        /// Returns the sign of set minus current: 1 when set is larger, -1 when it is smaller, and
        /// 0 when they are equal.
        /// </summary>
        public static int GetValue(int _current, int _setvalue)
        {
            if (_current > _setvalue)
            {
                return -1;
            }
            else if (_current < _setvalue)
            {
                return 1;
            }
            return 0;
        }
    }
}
