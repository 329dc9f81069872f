// Stands in for the game, Slime Rancher, which loads the patch: not the game, only its part in calling it.
// For each bundle file named (ui.txt is the bundle "ui") it hands the file's key=value lines to
// Translation.Trans and prints the strings that come back. Run it in the game's folder.
using System;
using System.Collections.Generic;
using System.IO;
using Slime_Rancher.Chinese;

class Program
{
    static void Main(string[] args)
    {
        foreach (string file in args)
        {
            string text = File.ReadAllText(file);
            Dictionary<string, string> strings = new Dictionary<string, string>();
            foreach (string line in text.Split('\n'))
            {
                // Lines without '=' or with an empty key (at 0) are skipped; only the first '='
                // splits, so values may contain '='.
                int at = line.IndexOf('=');
                if (at > 0)
                    strings[line.Substring(0, at).Trim()] = line.Substring(at + 1).Trim();
            }
            // Trans reads Path and Content, so both are set for each bundle before its call.
            Translation.Path = Path.GetFileNameWithoutExtension(file);
            Translation.Content = text;
            foreach (var it in Translation.Trans(strings))
                Console.WriteLine("{0}={1}", it.Key, it.Value);
        }
    }
}
