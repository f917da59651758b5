using System.Collections.Generic;
using System.IO;

namespace Interop.Office.Core
{
    /// <summary>
    /// Settings in Config.ini in the program's folder, one KEY=value a line.
    /// </summary>
    internal class cfgInfo
    {
        private string FilePath = Path.Combine(AllData.StartUpPath, "Config.ini");

        internal string getValue(string key)
        {
            if (!File.Exists(FilePath))
            {
                return "";
            }
            foreach (string line in File.ReadAllLines(FilePath))
            {
                if (line.StartsWith(key + "="))
                {
                    return line.Substring(key.Length + 1);
                }
            }
            return "";
        }

        internal void setValue(string key, string value)
        {
            List<string> lines = new List<string>();
            if (File.Exists(FilePath))
            {
                lines.AddRange(File.ReadAllLines(FilePath));
            }
            int index = lines.FindIndex(line => line.StartsWith(key + "="));
            if (index < 0)
            {
                lines.Add(key + "=" + value);
            }
            else
            {
                lines[index] = key + "=" + value;
            }
            File.WriteAllLines(FilePath, lines);
        }
    }
}
