/*
 * Reads settings from an INI text downloaded over HTTP. Each public read first calls
 * InitializeINIUpdate, which takes the download address from the local RENBEVO_Agent.ini when that
 * file gives one. It then fetches the remote text, keeps it in GL_SCR.IniFiles, and splits it into
 * parallel static arrays of section headers and their key lines. FindSectionKeys looks a section
 * up in those arrays. The arrays are replaced only after a download succeeds, so a failed fetch
 * leaves the previous results in place.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using RENBEVO;

namespace RENBEVO.UpdateVersion
{
    class INIUpdate
    {
        private static WebClient Webini = null;
        private static string[] ArrSection = null;
        private static string[][] ArrKey = null;
        private static string[][] Arrvalue = null;
        static OBNENO.IniFile agentIni;
        /// <summary>
        /// A line counts as a section header if it contains a bracketed run anywhere, such as
        /// "[Version]". A key line needs at least one character before an '='.
        /// </summary>
        private static string pattnSection = @"(\[.+\])";
        private static string pattnKey = @"(.+=)";

        public static string URL_UpdateIni = "https://updates.example/Download/pdwupdate_ini";
        public static string URL_UpdateSetup = "https://updates.example/Download/pdw_agent_setup";

        private static void InitializeINIUpdate()
        {
            try
            {
                agentIni = new OBNENO.IniFile(GL_SCR.startupPath + "\\RENBEVO_Agent.ini");
                string iniPath = agentIni.IniReadValue("LinkServer", "URL_UpdateIni");
                if (iniPath != "") URL_UpdateIni = iniPath;
            }
            catch { }
            try
            {
                Webini = new WebClient();
                GL_SCR.IniFiles = Webini.DownloadString(URL_UpdateIni);

                MatchCollection matches = Regex.Matches(GL_SCR.IniFiles, pattnSection);
                ArrSection = new string[matches.Count];
                ArrKey = new string[matches.Count][];
                Arrvalue = new string[matches.Count][];
                // The text is split on '\r' alone, so in CRLF text every later line starts with
                // '\n'. The TrimStart calls below drop that '\n', and lines left empty are
                // skipped.
                string[] IniLine = GL_SCR.IniFiles.Split('\r');
                int i_sec = -1;
                bool FirstTime = false;
                string buff_key = string.Empty;
                foreach (string strIni in IniLine)
                {
                    if (strIni.TrimStart('\n') != "")
                    {
                        if (Regex.IsMatch(strIni.TrimStart('\n'), pattnSection))
                        {
                            // The key lines gathered since the previous header sit in buff_key,
                            // joined by '\r', and are stored under that header here. A header with
                            // no key lines beneath it leaves its ArrKey slot null.
                            if (buff_key != "")
                            {
                                ArrKey[i_sec] = buff_key.Split('\r');
                                buff_key = string.Empty;
                            }
                            i_sec++;
                            ArrSection[i_sec] = strIni.TrimStart('\n');
                            FirstTime = true;
                        }
                        else    //Is Key
                        {
                            // FirstTime is set only for the first key after a header, so that key
                            // starts a fresh buffer and each later key is appended after a '\r'.
                            if (FirstTime)
                            {
                                buff_key = strIni.TrimStart('\n');
                            }
                            else
                            {
                                buff_key += '\r' + strIni.TrimStart('\n');
                            }
                            FirstTime = false;
                        }
                    }
                }
                // The last section has no header after it to trigger storing, so its buffered keys
                // are stored here.
                if (buff_key != "" && i_sec >= 0)
                {
                    ArrKey[i_sec] = buff_key.Split('\r');
                }
            }
            catch (Exception)
            {
                
            }
        }

        private static string[] FindSectionKeys(string Section)
        {
            string[] sections = ArrSection;
            string[][] keys = ArrKey;
            if (sections == null || keys == null) return null;
            // The lookup compares exactly against the stored header line, so "Version" finds only
            // a line that reads "[Version]" with no extra spaces.
            int index = Array.IndexOf(sections, "[" + Section + "]");
            if (index < 0 || index >= keys.Length) return null;
            return keys[index];
        }

        /// <summary>
        /// Returns "" when the section or key is missing. The comparison is case-sensitive and
        /// untrimmed, and every matching line overwrites the result, so the last occurrence of a
        /// key wins.
        /// </summary>
        public static string IniReadValue(string Section, string Key)
        {
            InitializeINIUpdate();
            string PathIni = string.Empty;
            string[] sectionKeys = FindSectionKeys(Section);
            if (sectionKeys == null) return PathIni;
            foreach (string strkey in sectionKeys)
            {
                if (Regex.IsMatch(strkey, pattnKey))
                {
                    string[] keyValue = strkey.Split('=');
                    if(keyValue[0] == Key)
                    {
                        PathIni = keyValue[1];
                    }
                }
            }
            return PathIni;
        }

        /// <summary>
        /// Returns the section's raw "key=value" lines, or null when the section is missing or has
        /// no keys.
        /// </summary>
        public static string[] IniReadKeyValuePairs(string Section)
        {
            InitializeINIUpdate();
            string[] PathIniKey = null;

            PathIniKey = FindSectionKeys(Section);
            return PathIniKey;
        }

        public static string IniGetVersion()
        {
            string _major, _minor, _sub;
            string _beta;
            string PathIniValue = IniReadValue("Version", "AppVersion");     // read version :: from URL_UpdateIni
            // Any value shorter than seven characters gives "", and so does a missing key, since
            // IniReadValue returns "" for it.
            if (PathIniValue == null || PathIniValue.Length < 7)
            {
                return string.Empty;
            }

            _major = PathIniValue.Substring(0, 1);
            _minor = PathIniValue.Substring(2, 1);
            _sub = PathIniValue.Substring(4, 1);
            _beta = PathIniValue.Substring(6, 1);

            string Text = "";
            Text += _major + "." + _minor + "." + _sub;
            if (_beta != "0")
            {
                Text += " Beta" + _beta;
            }
            return Text;
        }

        public static async void WriteIniValue(string Section, string Key, string Value)
        {
            InitializeINIUpdate();
            string str = string.Empty;

            string[] sectionKeys = FindSectionKeys(Section);
            if (sectionKeys == null) return;
            foreach (string strkey in sectionKeys)
            {
                if (Regex.IsMatch(strkey, pattnKey))
                {
                    string[] keyValue = strkey.Split('=');
                    if (keyValue[0] == Key)
                    {
                        keyValue[1] = Value;
                    }
                }
            }
            string[] strTemp = new string[ArrSection.Length];
            string std_Temp = "";
            for (int i = 0; i < ArrSection.Length; i++)
            {
                std_Temp += ArrSection[i];
                std_Temp += ArrKey[i];
            }
        }
    }
}
