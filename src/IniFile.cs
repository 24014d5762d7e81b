using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace renvofen.micaps3
{
    /// <summary>
    /// The module's settings file: [section] lines and key=value lines, read and written in
    /// Encoding.Default, as radStation.txt is read.
    /// </summary>
    public class IniFile
    {
        string path;

        public IniFile(string path)
        {
            this.path = path;
        }

        public string ReadString(string section, string key, string defaultValue)
        {
            string[] lines = File.ReadAllLines(path, Encoding.Default);
            int sectionEnd;
            int index = Find(lines, section, key, out sectionEnd);
            return index < 0 ? defaultValue : lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
        }

        /// <summary>A missing key, or a value that is not a number, gives the default.</summary>
        public int ReadInt(string section, string key, int defaultValue)
        {
            int value;
            return int.TryParse(ReadString(section, key, ""), out value) ? value : defaultValue;
        }

        public void WriteString(string section, string key, string value)
        {
            List<string> lines = new List<string>(File.ReadAllLines(path, Encoding.Default));
            int sectionEnd;
            int index = Find(lines, section, key, out sectionEnd);
            if (index >= 0)
                lines[index] = key + "=" + value;
            else if (sectionEnd >= 0)
                lines.Insert(sectionEnd, key + "=" + value);
            else
                lines.AddRange(new string[] { "[" + section + "]", key + "=" + value });
            File.WriteAllLines(path, lines.ToArray(), Encoding.Default);
        }

        /// <summary>
        /// The line of the key in the section, or -1; sectionEnd is the line after the section's last
        /// line that is not blank, or -1 when there is no such section.
        /// </summary>
        static int Find(IList<string> lines, string section, string key, out int sectionEnd)
        {
            string current = null;
            sectionEnd = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                    current = line.Substring(1, line.Length - 2).Trim();
                else if (current == section && line.Contains("=") && line.Substring(0, line.IndexOf('=')).Trim() == key)
                    return i;
                if (current == section && line != "")
                    sectionEnd = i + 1;
            }
            return -1;
        }
    }
}
