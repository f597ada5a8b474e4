/*
 * Reads and writes single values by rewriting the whole file. Each call reads every line, finds
 * the section header, and then finds the key's line between that header and the next line that
 * starts with "[". A write replaces, inserts or removes that line and writes all lines back as
 * UTF-8 without a byte-order mark.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace OBNENO
{
    /// <summary>
    /// Reads and writes one INI file ("[Section]" lines, then "Key=Value" lines). Section and key
    /// names match without regard to case, values are trimmed, and a missing file, section or key
    /// reads as "". A write creates the file, the section or the key as needed. One read or write
    /// runs at a time, since the passport library's threads and the service's share RDComp.ini.
    /// </summary>
    class IniFile
    {
        /// <summary>
        /// Static, so it is shared by every instance, even instances with different paths.
        /// </summary>
        private static readonly object fileLock = new object();
        public string path;

        public IniFile(string INIPath)
        {
            path = INIPath;
        }

        public void IniWriteValue(string Section, string Key, string Value)
        {
            lock (fileLock) WriteValue(Section, Key, Value);
        }

        private void WriteValue(string Section, string Key, string Value)
        {
            List<string> lines = File.Exists(path) ? new List<string>(File.ReadAllLines(path, Encoding.UTF8)) : new List<string>();
            int sectionLine = FindSection(lines, Section);
            if (sectionLine < 0)
            {
                lines.Add("[" + Section + "]");
                sectionLine = lines.Count - 1;
            }
            // A new key is inserted at the end of its section, just before the next header. A null
            // Value deletes an existing key and inserts nothing, but a section header appended
            // above is still written.
            int end = SectionEnd(lines, sectionLine);
            int keyLine = FindKey(lines, sectionLine + 1, end, Key);
            string entry = Key + "=" + Value;
            if (keyLine >= 0 && Value == null) lines.RemoveAt(keyLine);
            else if (keyLine >= 0) lines[keyLine] = entry;
            else if (Value != null) lines.Insert(end, entry);
            File.WriteAllLines(path, lines.ToArray(), new UTF8Encoding(false));
        }

        public string IniReadValue(string Section, string Key)
        {
            lock (fileLock) return ReadValue(Section, Key);
        }

        private string ReadValue(string Section, string Key)
        {
            if (!File.Exists(path)) return "";
            string[] lines = File.ReadAllLines(path, Encoding.UTF8);
            int sectionLine = FindSection(lines, Section);
            if (sectionLine < 0) return "";
            int keyLine = FindKey(lines, sectionLine + 1, SectionEnd(lines, sectionLine), Key);
            // The value is everything after the first '=', so "Url=a=b" reads "a=b".
            return keyLine < 0 ? "" : lines[keyLine].Substring(lines[keyLine].IndexOf('=') + 1).Trim();
        }

        public string boolToString(bool value)
        {
            return value ? "True" : "False";
        }

        public bool StringToBool(string value)
        {
            // "True" in any letter case, or "1", gives true; anything else, null included, gives
            // false.
            return value != null && (value.Trim().Equals("True", StringComparison.OrdinalIgnoreCase) || value.Trim() == "1");
        }

        private static int FindSection(IList<string> lines, string Section)
        {
            for (int i = 0; i < lines.Count; i++)
                if (string.Equals(lines[i].Trim(), "[" + Section + "]", StringComparison.OrdinalIgnoreCase)) return i;
            return -1;
        }

        private static int SectionEnd(IList<string> lines, int sectionLine)
        {
            int end = sectionLine + 1;
            while (end < lines.Count && !lines[end].TrimStart().StartsWith("[")) end++;
            return end;
        }

        private static int FindKey(IList<string> lines, int start, int end, string Key)
        {
            for (int i = start; i < end; i++)
            {
                int eq = lines[i].IndexOf('=');
                // eq > 0 means a line without '=' or starting with '=' is never a key. With
                // duplicate keys, the first one wins.
                if (eq > 0 && string.Equals(lines[i].Substring(0, eq).Trim(), Key, StringComparison.OrdinalIgnoreCase)) return i;
            }
            return -1;
        }
    }
}
