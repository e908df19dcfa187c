// Stand-in for VoiceAttack, the Windows program that loads the plugin: it calls VA_Init1, then
// VA_Invoke1 for each typed line "context name=value ...", and prints each command that the plugin
// executes with its text. Only the proxy members that the plugin calls are here.
using System;
using System.Collections.Generic;
using System.Globalization;
using tormeria;

namespace VoiceAttack
{
    public class Proxy
    {
        public string Context;
        public Dictionary<string, string> variables = new Dictionary<string, string>();
        Dictionary<string, string> texts = new Dictionary<string, string>();

        public decimal? GetDecimal(string name)
        {
            string value;
            return variables.TryGetValue(name, out value) ? decimal.Parse(value, CultureInfo.InvariantCulture) : (decimal?)null;
        }

        public int? GetInt(string name)
        {
            string value;
            return variables.TryGetValue(name, out value) ? int.Parse(value, CultureInfo.InvariantCulture) : (int?)null;
        }

        public void SetText(string name, string text)
        {
            texts[name] = text;
        }

        public void ExecuteCommand(string name)
        {
            string text;
            Console.WriteLine(texts.TryGetValue(name, out text) ? name + ": " + text : name);
        }
    }

    class Program
    {
        static void Main()
        {
            Proxy proxy = new Proxy();
            VoiceAttackPlugin.VA_Init1(proxy);
            Console.WriteLine(VoiceAttackPlugin.VA_DisplayName());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                proxy.Context = words[0];
                proxy.variables.Clear();
                for (int i = 1; i < words.Length; i++)
                {
                    string[] pair = words[i].Split('=');
                    proxy.variables[pair[0]] = pair[1];
                }
                VoiceAttackPlugin.VA_Invoke1(proxy);
            }
            VoiceAttackPlugin.VA_Exit1(proxy);
        }
    }
}
