/*
 * Bridges VoiceAttack and DCS. VA_Init1 opens the socket link and runs the Mi-8 startup, and
 * VA_Exit1 closes the link. Each VA_Invoke1 first pulls the latest cockpit state with GetFile,
 * then hands the spoken frequency or number to the routine chosen by the aircraft in mainData and
 * the command's context. SetImportFIle serializes an ImportCommand to JSON for DCS and pauses
 * after slow ones. Because mainData is static, every call sees the state from the latest read.
 */
using System;
using System.Threading;
using Newtonsoft.Json;

namespace tormeria
{
    /// <summary>
    /// The class that VoiceAttack loads: it keeps the cockpit state that DCS sends and runs the
    /// procedure that a voice command's context names for the aircraft in that state.
    /// </summary>
    public class VoiceAttackPlugin
    {
        /// <summary>
        /// VA_Invoke1 branches on its unit and passes its radio, ADF and Mi-8 values to the tuning
        /// routines.
        /// </summary>
        public static AircraftData mainData = new AircraftData();

        public static string VA_DisplayName()
        {
            return "tormeria";
        }

        public static string VA_DisplayInfo()
        {
            return "tormeria: radios, direction finders and Mi-8 weapons of the UH-1H, SA342 and Mi-8MT by voice.";
        }

        public static Guid VA_Id()
        {
            return new Guid("091add29-6a1a-491a-86ad-4e94b7b82a65");
        }

        public static void VA_Init1(dynamic vaProxy)
        {
            // Opens the link on load; the tests connect to it as DCS on port 6331 right after this
            // call.
            SocketController.ConnectServer();
            MI8.MainStartup(vaProxy);
        }

        public static void VA_Exit1(dynamic vaProxy)
        {
            SocketController.Disconnect();
        }

        public static void VA_StopCommand()
        {
        }

        public static void VA_Invoke1(dynamic vaProxy)
        {
            // Read the state first, so the unit check and the current radio values below are those
            // DCS sent last rather than those of the previous command.
            GetFile(vaProxy);
            string context = vaProxy.Context;
            decimal? frequency = vaProxy.GetDecimal("frequency");
            int? number = vaProxy.GetInt("number");
            // A missing variable becomes 0 here, so a context that needs no frequency or number
            // still runs.
            double freq = (double)frequency.GetValueOrDefault();
            int num = number.GetValueOrDefault();

            // UH-1H and Mi-8MT must match exactly, while any unit beginning with SA342 (SA342M,
            // SA342L and SA342Mistral in the tests) takes the Gazelle branch; an unknown unit or
            // context sends nothing.
            if (mainData.unit == "UH-1H")
            {
                switch (context)
                {
                    case "uniform": UH1H.Tune_uniform(freq, Radio("uniform").freq, vaProxy); break;
                    case "foxmike": UH1H.Tune_foxmike(freq, Radio("foxmike").freq, vaProxy); break;
                    // The ADF's current frequency is the first adffreq entry.
                    case "adf": UH1H.Tune_adf(freq, mainData.adf.adffreq[0].freq, vaProxy); break;
                }
            }
            else if (mainData.unit.StartsWith("SA342"))
            {
                switch (context)
                {
                    case "uniform": sa342.Tune_uniform(freq, Radio("uniform").freq.ToString(), vaProxy); break;
                    case "channel": sa342.Tune_FoxmikeChannel(Radio("foxmike").channel, num, vaProxy); break;
                    case "adf": sa342.Tune_adf(freq, mainData.adf.adffreq[0].freq, vaProxy); break;
                }
            }
            else if (mainData.unit == "Mi-8MT")
            {
                switch (context)
                {
                    case "uniform": MI8.Tune_uniform(freq, Radio("uniform").freq.ToString(), vaProxy); break;
                    case "channel": MI8.Tune_FoxmikeChannels(Radio("foxmike").channel, num, vaProxy); break;
                    case "adf": MI8.Tune_adf(freq, vaProxy); break;
                    case "weapons": MI8.ActivateWeaponsSystems(vaProxy); break;
                    case "pod": MI8.Set_pod_variant(mainData.mi8.podvariant, num, vaProxy); break;
                    case "jettison": MI8.Jettison(mainData.mi8.esbrSelector, mainData.mi8.podvariant, num, vaProxy); break;
                }
            }
        }

        //the radio of that name in the cockpit state
        static Radios Radio(string name)
        {
            // List.Find returns the first radio with that name, or null when none has it.
            return mainData.radios.Find(r => r.name == name);
        }

        //Send one command to DCS; a slow one waits so that the simulator takes it before the next.
        public static void SetImportFIle(ImportCommand cmd, bool fast)
        {
            // One JSON object per command; the tests read each back as an ImportCommand with type,
            // device, command and value.
            SocketController.Broadcast(JsonConvert.SerializeObject(cmd), SocketController.clientDcs);
            // The pause blocks the calling thread, so seven slow clicks take at least 0.7 s.
            if (!fast)
                Thread.Sleep(100);
        }

        //Read the next cockpit state from DCS.
        public static void GetFile(dynamic vaProxy)
        {
            // Called at the start of every VA_Invoke1; the tests also call it alone to take in
            // half of a state line.
            SocketController.SocketLoop();
        }
    }
}
