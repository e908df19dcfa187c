/*
 * Turns a requested frequency into a series of single-click knob commands for three radio panels.
 * Each click is queued through VoiceAttackPlugin.SetImportFIle, and any rejection is reported
 * through vaProxy's SYSTEM_MESSAGE command. Tune_uniform and Tune_foxmike never read the radio
 * back: they split both frequencies into digit groups and send one click per unit of difference,
 * with GetValue choosing the direction. Tune_adf instead clicks, calls VoiceAttackPlugin.GetFile
 * and re-reads VoiceAttackPlugin.mainData.adf until the reading matches, then nudges the knob
 * while watching the signal strength.
 */
using System;
using System.Threading;

namespace tormeria
{
    class UH1H
    {
		/// <summary>
		/// Steps device 22 from _currentfreq1 to _setFreq. currentDigits needs at least five
		/// digits, or Substring throws.
		/// </summary>
		public static void Tune_uniform(double _setFreq, double _currentfreq1, dynamic vaProxy)
		{
			int clicks = 0;
			// A value outside 200.0 to 399.95 is rejected before any click is sent.
			if (_setFreq < 200.0 || _setFreq > 399.95)
			{
				vaProxy.SetText("SYSTEM_MESSAGE", "Invalid Frequency");
				vaProxy.ExecuteCommand("SYSTEM_MESSAGE");
				return;
			}
			// Multiplying by 100 gives whole digits: 251.55 becomes "25155", which is split below
			// into "25", "1" and "55".
			string setDigits = int.Parse((_setFreq * 100.0).ToString()).ToString();
			string currentDigits = int.Parse((_currentfreq1 * 100.0).ToString()).ToString();
			// The last digit must be 0 or 5, so only 0.05 steps pass; 251.57 is rejected.
			if (setDigits.Substring(4, 1) != "0" && setDigits.Substring(4, 1) != "5")
			{
				vaProxy.SetText("SYSTEM_MESSAGE", "Invalid Frequency");
				vaProxy.ExecuteCommand("SYSTEM_MESSAGE");
				return;
			}
			// Clicks for the leading pair are the plain difference: going from 25 to 30 gives 5
			// clicks.
			clicks = Math.Abs(int.Parse(currentDigits.Substring(0, 2)) - int.Parse(setDigits.Substring(0, 2)));
			int value = GetValue(currentDigits.Substring(0, 2), setDigits.Substring(0, 2));
			for (int i = 0; i < clicks; i++)
			{
				// GetValue's direction is negated here, so raising a group sends -1 per click and
				// lowering it sends +1.
				ImportCommand cmd = new ImportCommand("RADIO", 22, 2, 0.1, value * -1);
				VoiceAttackPlugin.SetImportFIle(cmd, fast: true);
			}
			clicks = Math.Abs(int.Parse(currentDigits.Substring(2, 1)) - int.Parse(setDigits.Substring(2, 1)));
			value = GetValue(currentDigits.Substring(2, 1), setDigits.Substring(2, 1));
			for (int j = 0; j < clicks; j++)
			{
				ImportCommand cmd2 = new ImportCommand("RADIO", 22, 3, 0.1, value * -1);
				VoiceAttackPlugin.SetImportFIle(cmd2, fast: true);
			}
			clicks = Math.Abs(int.Parse(currentDigits.Substring(3, 2)) - int.Parse(setDigits.Substring(3, 2)));
			value = GetValue(currentDigits.Substring(3, 2), setDigits.Substring(3, 2));
			// The last two digits move in 0.05 steps, so their difference is divided by 5: going
			// from 251.00 to 251.55 gives 55 / 5 = 11 clicks.
			clicks /= 5;
			for (int k = 0; k < clicks; k++)
			{
				ImportCommand cmd3 = new ImportCommand("RADIO", 22, 4, 0.1, value * -1);
				VoiceAttackPlugin.SetImportFIle(cmd3, fast: true);
			}
		}
		/// <summary>
		/// One ImportCommand for device 23 is reused, with command, arg_number and value rewritten
		/// before each group of clicks. Unlike Tune_uniform, GetValue's direction is sent
		/// unnegated.
		/// </summary>
		public static void Tune_foxmike(double _setFreq, double _currentfrequency, dynamic vaProxy)
		{
			ImportCommand cmd = new ImportCommand();
			cmd.type = "ROTARY";
			cmd.device = 23;
			cmd.step = 0.1;

			if (_setFreq < 30.0 || _setFreq >= 76.0)
			{
				vaProxy.SetText("SYSTEM_MESSAGE", "Invalid Frequency");
				vaProxy.ExecuteCommand("SYSTEM_MESSAGE");
				return;
			}

			// 42.55 becomes "4255". The accepted range keeps the product at four digits (3000 to
			// 7595), which also fits the short cast.
			string setFreq = ((short)int.Parse((_setFreq * 100.0).ToString())).ToString();
			// A current reading of 0 means the radio is off, so the method stops before any click.
			if (_currentfrequency == 0)
			{
				vaProxy.SetText("SYSTEM_MESSAGE", "FM radio is OFf");
				vaProxy.ExecuteCommand("SYSTEM_MESSAGE");
				return;
			}
			double cFreq = _currentfrequency * 100.0;
			string currentFreq = ((short)int.Parse(cFreq.ToString())).ToString();

			if (setFreq.Substring(3, 1) != "0" && setFreq.Substring(3, 1) != "5")
			{
				vaProxy.SetText("SYSTEM_MESSAGE", "Invalid Frequency");
				vaProxy.ExecuteCommand("SYSTEM_MESSAGE");
				return;
			}

			// For targets in the 70s the second digit is stepped before the first; for every other
			// target the first digit goes first. Only the order differs between the two branches,
			// not the click counts.
			if (setFreq.Substring(0, 1) == "7")
			{
				cmd.command = 2;
				cmd.arg_number = 32;
				cmd.value = GetValue(currentFreq.Substring(1, 1), setFreq.Substring(1, 1));
				int mhzClicks = Math.Abs(int.Parse(currentFreq.Substring(1, 1)) - int.Parse(setFreq.Substring(1, 1)));
				for (int j = 0; j < mhzClicks; j++)
				{
					VoiceAttackPlugin.SetImportFIle(cmd, fast: true);
				}
				cmd.command = 1;
				cmd.arg_number = 31;
				cmd.value = GetValue(currentFreq.Substring(0, 1), setFreq.Substring(0, 1));
				mhzClicks = Math.Abs(int.Parse(currentFreq.Substring(0, 1)) - int.Parse(setFreq.Substring(0, 1)));
				for (int k = 0; k < mhzClicks; k++)
				{
					VoiceAttackPlugin.SetImportFIle(cmd, fast: true);
				}
			}
			else
			{
				cmd.command = 1;
				cmd.arg_number = 31;
				cmd.value = GetValue(currentFreq.Substring(0, 1), setFreq.Substring(0, 1));
				int mhzClicks = Math.Abs(int.Parse(currentFreq.Substring(0, 1)) - int.Parse(setFreq.Substring(0, 1)));
				for (int l = 0; l < mhzClicks; l++)
				{
					VoiceAttackPlugin.SetImportFIle(cmd, fast: true);
				}
				cmd.command = 2;
				cmd.arg_number = 32;
				cmd.value = GetValue(currentFreq.Substring(1, 1), setFreq.Substring(1, 1));
				mhzClicks = Math.Abs(int.Parse(currentFreq.Substring(1, 1)) - int.Parse(setFreq.Substring(1, 1)));
				for (int m = 0; m < mhzClicks; m++)
				{
					VoiceAttackPlugin.SetImportFIle(cmd, fast: true);
				}
			}
			cmd.command = 3;
			cmd.arg_number = 33;
			cmd.value = GetValue(currentFreq.Substring(2, 1), setFreq.Substring(2, 1));
			int khzClicks = Math.Abs(int.Parse(currentFreq.Substring(2, 1)) - int.Parse(setFreq.Substring(2, 1)));
			for (int n = 0; n < khzClicks; n++)
			{
				VoiceAttackPlugin.SetImportFIle(cmd, fast: true);
			}
			cmd.command = 4;
			cmd.arg_number = 34;
			cmd.value = GetValue(currentFreq.Substring(3, 1), setFreq.Substring(3, 1));
			khzClicks = Math.Abs(int.Parse(currentFreq.Substring(3, 1)) - int.Parse(setFreq.Substring(3, 1)));
			// When both last digits are 0 or 5, their difference is 0 or 5, so dividing by 5 gives
			// 0 or 1 click.
			khzClicks /= 5;
			for (int i = 0; i < khzClicks; i++)
			{
				VoiceAttackPlugin.SetImportFIle(cmd, fast: true);
			}
		}
		/// <summary>
		/// Band -1 covers values below 400, band 0 covers 400 up to 850, and band 1 covers 850 and
		/// above. The band switch is moved first, then the unit is switched on if needed, then the
		/// frequency knob is stepped with read-backs.
		/// </summary>
		public static void Tune_adf(double setFreq, double current_freq, dynamic vaProxy)
		{
			ImportCommand cmd = new ImportCommand();
			int currentBand = 0;
			int setBand = 0;
			if (current_freq < 400.0)
			{
				currentBand = -1;
			}
			else if (current_freq < 850.0)
			{
				currentBand = 0;
			}
			else
			{
				currentBand = 1;
			}
			if (setFreq < 400.0)
			{
				setBand = -1;
			}
			else if (setFreq < 850.0)
			{
				setBand = 0;
			}
			else
			{
				setBand = 1;
			}
			// Going from 300 (band -1) to 900 (band 1) gives GetValue("-1", "1") = 1 and two
			// clicks, each followed by a 600 ms pause. GetFile runs before the loop below reads
			// mainData.
			if (setBand != currentBand)
			{
				cmd.type = "ROTARY";
				cmd.device = 27;
				cmd.step = 1;
				cmd.command = 2;
				cmd.arg_number = 38;
				cmd.value = GetValue(currentBand.ToString(), setBand.ToString());
				int bandClicks = Math.Abs(currentBand - setBand);
				for (int i = 0; i < bandClicks; i++)
				{
					VoiceAttackPlugin.SetImportFIle(cmd, fast: false);
					Thread.Sleep(600);
				}
				VoiceAttackPlugin.GetFile(vaProxy);
				Thread.Sleep(200);
			}
			// If mainData shows the unit off, one click on command 1 is sent before tuning.
			if (!VoiceAttackPlugin.mainData.adf.ison)
			{
				cmd = new ImportCommand("RADIO", 27, 1, 0.1, 1);
				VoiceAttackPlugin.SetImportFIle(cmd, fast: false);
				Thread.Sleep(50);
			}

			do
			{
				// A difference that is not a whole number is rounded to the nearest click.
				int clicks = (int)Math.Round(Math.Abs(VoiceAttackPlugin.mainData.adf.adffreq[0].freq - setFreq));
				// The direction comes from the read-back. A reading above the target sends +1 per
				// click, matching the negated convention in Tune_uniform.
				int value;
				if (VoiceAttackPlugin.mainData.adf.adffreq[0].freq > setFreq)
				{
					value = 1;
				}
				else
				{
					value = -1;
				}
				if (setFreq >= 850)
				{
					// From 850 the knob is treated as 10 units per click, and the loop ends once
					// the frequency is within 10 of the target instead of matching it exactly.
					clicks /= 10;
				}
				for (int j = 0; j < clicks; j++)
				{
					cmd = new ImportCommand("RADIO", 27, 3, 0.02, value);
					VoiceAttackPlugin.SetImportFIle(cmd, fast: false);
					Thread.Sleep(100);
				}
				// After each batch the code waits, calls GetFile and repeats until the reading
				// equals setFreq exactly. For example, a reading of 402 against a target of 400
				// gives 2 clicks and another check.
				Thread.Sleep(400);
				VoiceAttackPlugin.GetFile(vaProxy);
				if (setFreq >= 850)
				{
					if (Math.Abs(VoiceAttackPlugin.mainData.adf.adffreq[0].freq - setFreq) < 10.0)
					{
						break;
					}
				}
			}
			while (VoiceAttackPlugin.mainData.adf.adffreq[0].freq > setFreq || VoiceAttackPlugin.mainData.adf.adffreq[0].freq < setFreq);
			// A signal of exactly 90 matches neither branch, so no message is sent.
			if (VoiceAttackPlugin.mainData.adf.signal > 90)
			{
				vaProxy.SetText("SYSTEM_MESSAGE", "Got It");
				vaProxy.ExecuteCommand("SYSTEM_MESSAGE");
			}
			else if (VoiceAttackPlugin.mainData.adf.signal < 90)
			{
				// Up to five fine clicks are tried in the -1 direction, then up to ten in the +1
				// direction, with the signal checked after each. A signal above 90 reports a lock,
				// one above 60 reports a weak signal, and either result ends the method.
				for (int k = 0; k < 5; k++)
				{
					cmd = new ImportCommand("RADIO", 27, 3, 0.01, -1);
					VoiceAttackPlugin.SetImportFIle(cmd, fast: true);
					Thread.Sleep(200);
					VoiceAttackPlugin.GetFile(vaProxy);
					if (VoiceAttackPlugin.mainData.adf.signal > 90)
					{
						vaProxy.SetText("SYSTEM_MESSAGE", "Got It");
						vaProxy.ExecuteCommand("SYSTEM_MESSAGE");
						return;
					}
					if (VoiceAttackPlugin.mainData.adf.signal > 60)
					{
						vaProxy.SetText("SYSTEM_MESSAGE", "Got a weak signal");
						vaProxy.ExecuteCommand("SYSTEM_MESSAGE");
						return;
					}
				}
				for (int j = 0; j < 10; j++)
				{
					cmd = new ImportCommand("RADIO", 27, 3, 0.01, 1);
					VoiceAttackPlugin.SetImportFIle(cmd, fast: true);
					Thread.Sleep(200);
					VoiceAttackPlugin.GetFile(vaProxy);

					if (VoiceAttackPlugin.mainData.adf.signal > 90)
					{
						vaProxy.SetText("SYSTEM_MESSAGE", "Got It");
						vaProxy.ExecuteCommand("SYSTEM_MESSAGE");
						return;
					}
					if (VoiceAttackPlugin.mainData.adf.signal > 60)
					{
						vaProxy.SetText("SYSTEM_MESSAGE", "Got a weak signal");
						vaProxy.ExecuteCommand("SYSTEM_MESSAGE");
						return;
					}
				}
				// Reached only after all fifteen fine clicks pass without the signal rising above
				// 60.
				vaProxy.SetText("SYSTEM_MESSAGE", "No signal in that frequency");
				vaProxy.ExecuteCommand("SYSTEM_MESSAGE");
			}
		}
		/// <summary>
		/// Compares the two strings as integers: it returns -1 when the current value is larger, 1
		/// when it is smaller and 0 when they are equal. Signed text such as "-1" parses too, which
		/// the band switch relies on.
		/// </summary>
		public static int GetValue(string _current, string _setvalue)
        {
            if (int.Parse(_current) > int.Parse(_setvalue))
            {
                return -1;
            }
            else if (int.Parse(_current) < int.Parse(_setvalue))
            {
                return 1;
            }
            else
                return 0;
        }
    }
}
