/*
 * Translates a string table per source name: Trans returns a cached table for the current Path, or
 * saves Content under dictSource, parses the matching key=value file from the dict folder, and
 * overlays its entries onto a copy of the given table. Path and Content must be set before each
 * call. Across calls, AllText keeps every key's latest value, and changed values are logged to
 * dictDiff.txt.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;

namespace Slime_Rancher.Chinese
{
    public class Translation
    {
        /// <summary>
        /// Caches each finished table by path, so later calls with that path ignore their new
        /// argument.
        /// </summary>
        static Dictionary<string, object> AllLang = new Dictionary<string, object>();
        /// <summary>
        /// Holds the latest translated value of each key across all paths.
        /// </summary>
        static Dictionary<string, string> AllText = new Dictionary<string, string>();

        static string path = null, content = null;
        public static string Path { get { return path; } set { path = value; } }
        public static string Content { get { return content; } set { content = value; } }
        public static void Load()
        {
        }

        public static Dictionary<string, string> Trans(Dictionary<string, string> original)
        {
            if (AllLang.ContainsKey(path))
                return AllLang[path] as Dictionary<string, string>;

            if (!Directory.Exists("./SlimeRancher_Data/Managed/dict"))
                Directory.CreateDirectory("./SlimeRancher_Data/Managed/dict");
            if (!Directory.Exists("./dictSource"))
                Directory.CreateDirectory("./dictSource");
            // Saves the current Content on every uncached call, even when no translation file
            // exists.
            File.WriteAllText("./dictSource/" + path + ".txt", content);
            Dictionary<string, string> dict = new Dictionary<string, string>();
            try
            {
                string dictPath = string.Format("./SlimeRancher_Data/Managed/dict/{0}.txt", path);
                if (File.Exists(dictPath))
                {
                    string raw = File.ReadAllText(dictPath);
                    List<string> lines = new List<string>();
                    char[] delimiterChars = { '\n' };
                    // Joins continuation lines by removing a backslash, its line break and the
                    // next line's leading spaces or tabs, so "a=b\" plus "  c" becomes "a=bc"; the
                    // split leaves a trailing \r, which Trim removes later.
                    string[] rows = Regex.Replace(raw, @"\\(\r\n|\n|\r)[ \t]*", string.Empty).Split(delimiterChars);

                    for (int i = 0; i < rows.Length; i++)
                    {
                        lines.Add(rows[i]);
                    }
                    foreach (string line in lines)
                    {
                        // Skips empty lines, one-character lines and lines starting with '#'.
                        if (line.Length <= 1 || line[0] == '#') continue;
                        // Splits only at '=' not preceded by a backslash, so "a\=b = c" keeps
                        // "a\=b" as the key.
                        string[] pair = Regex.Split(line, @"(?<!(?<!\\)*\\)\=");
                        // Skips lines with no '=' or more than one unescaped '='; for duplicate
                        // keys, the last line wins.
                        if (pair.Length != 2) continue;
                        dict[pair[0].Replace("\\=", "=").Trim()] = pair[1].Replace("\\=", "=").Replace("\\n", "\n").Trim();
                    }
                }
            }
            finally
            {
                // Runs even if reading fails, but that exception still leaves Trans.
                if (dict.ContainsKey("l.version_watermark"))
                    dict["l.version_watermark"] = "汉化由TranslateTeam.example提供\n补丁由patchauthor提供v{0}";
            }
            Dictionary<string, string> result = new Dictionary<string, string>(original);
            try
            {
                foreach (var it in original)
                {
                    if (dict.ContainsKey(it.Key))
                    {
                        result[it.Key] = dict[it.Key];
                    }
                    else if (result.ContainsKey(it.Key))
                    {
                        result[it.Key] = it.Value;
                    }
                    else
                    {
                        result.Add(it.Key, it.Value);
                    }
                    // Compares the stored translated value with this call's original value, so key
                    // k saved as "X" and now arriving as "Y" logs V1:X V2:Y.
                    if (AllText.ContainsKey(it.Key))
                    {
                        if (AllText[it.Key] != it.Value)
                        {
                            File.AppendAllText("dictDiff.txt", string.Format(
                                "File:{0} Key:{1} V1:{2} V2:{3}\r\n",
                                path, it.Key, AllText[it.Key], it.Value)
                                );
                        }
                        AllText[it.Key] = result[it.Key];
                    }
                    else
                    {
                        AllText.Add(it.Key, result[it.Key]);
                    }
                }
                // Caches only after the loop finishes; a caught exception returns the partly
                // filled table uncached.
                if (!AllLang.ContainsKey(path))
                    AllLang.Add(path, result);
            }
            catch (Exception ex)
            {
                File.AppendAllText("err.txt", ex.Message);
            }
            return result;
        }
    }
}
