/*
 * Keeps the agent's settings in a four-line text file and loads them into the shared GL_SCR
 * fields. Createconfig writes the default values, Saveconfig writes given values, and Readconfig
 * parses the file, checks each value, falls back to a default and rewrites the file when a value
 * is out of range. Each line is a key and a value split at ':', and the first line holds the
 * product name and version. A version mismatch makes Readconfig recreate the file and read it once
 * more. Exceptions in these three methods are caught and printed only when GL_SCR.debugFlag is
 * set.
 */
using Newtonsoft.Json;
using System;
using RENBEVO;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

namespace RENBEVOUtility
{
    class Utility
    {
        /// <summary>
        /// Throws on null. An empty string is not a number.
        /// </summary>
        private static bool isNumber(string s)
        {
            for (int i = 0; i < s.Length; i++)
            {
                if (!Char.IsDigit(s[i]))
                    return false;
            }
            // Any non-digit has already returned false, so reaching here means every character is
            // a digit, and the length check alone rejects the empty string.
            return s.Length > 0;
        }

        public const string path = "/RENBEVOAgent";

        /// <summary>
        /// Default port, written by Createconfig and used by Readconfig whenever the stored port
        /// fails its checks.
        /// </summary>
        public const int _port = 14820;

        public const string appfileName = "RENBEVO_Agent";

        /// <summary>
        /// Each icon handle is made from its bitmap resource once, when the class is first used.
        /// </summary>
        public static nint Normal_32x32 = RENBEVO.Properties.Resources.PRIROVEXAgen_HawkEye_32x32.GetHicon();
        public static nint Error_32x32 = RENBEVO.Properties.Resources.PRIROVEXAgen_HawkEye_Error_32x32.GetHicon();
        public static nint Online_32x32 = RENBEVO.Properties.Resources.PRIROVEXAgen_HawkEye_Online_32x32.GetHicon();
        public static nint Pause_32x32 = RENBEVO.Properties.Resources.PRIROVEXAgen_HawkEye_Pause_32x32.GetHicon();
        /// <summary>
        /// Opened once and writable; OpenSubKey returns null if the key does not exist.
        /// </summary>
        public static RegistryKey registry = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);

        public static void Createconfig(string fileName)
        {
            try
            {
                using (FileStream fs = File.Create(fileName))
                {
                    // The lines are joined with a leading CRLF and no trailing newline, giving the
                    // same four lines in the same order that Readconfig expects at indexes 0 to 3.
                    Byte[] title = new UTF8Encoding(true)
                        .GetBytes(GetProductname() + ":" + GetProductVersion());
                    fs.Write(title, 0, title.Length);

                    byte[] port = new UTF8Encoding(true).GetBytes("\r\nPort:" + _port.ToString());
                    fs.Write(port, 0, port.Length);

                    byte[] autoRunbit = new UTF8Encoding(true).GetBytes("\r\nAutoStart:1");
                    fs.Write(autoRunbit, 0, autoRunbit.Length);

                    byte[] AutoUpdateLicense = new UTF8Encoding(true).GetBytes("\r\nAutoupdateLicense:1");
                    fs.Write(AutoUpdateLicense, 0, AutoUpdateLicense.Length);

                    fs.Close();
                    fs.Dispose();


                }
            }
            catch (Exception ex)
            {
                if (GL_SCR.debugFlag) Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Replaces the whole file, writing the values exactly as given with no checks, one per
        /// line in the order Readconfig reads them.
        /// </summary>
        public static void Saveconfig(string fileName, string Port, string autoRunbit, string AutoUpdateLicense)
        {
            try
            {
                using (StreamWriter outputFile = new StreamWriter(fileName))
                {
                    outputFile.WriteLine(GetProductname() + ":" + GetProductVersion());
                    outputFile.WriteLine("Port:" + Port);
                    outputFile.WriteLine("AutoStart:" + autoRunbit);
                    outputFile.WriteLine("AutoupdateLicense:" + AutoUpdateLicense);
                    outputFile.Close();
                    outputFile.Dispose();
                }
            }
            catch (Exception ex)
            {
                if (GL_SCR.debugFlag) Console.WriteLine(ex.ToString());
            }
        }

        public static void Readconfig(string fileName)
       {

            try
            {
                using (StreamReader sr = File.OpenText(fileName))  //Read while opening
                {
                    int line = 0;
                    // The array holds up to four lines plus the null that ends the loop; a fifth
                    // line indexes past it, and the catch ends the read before any setting
                    // changes.
                    string[] stringArr = new string[5];

                    while ((stringArr[line] = sr.ReadLine()) != null)
                    {
                        line++;
                    }
                    sr.Close();
                    sr.Dispose();

                    string[] str = stringArr[0].Split(':');

                    // If the name differs, nothing is set and the GL_SCR fields keep their prior
                    // values.
                    if (str[0] == Application.ProductName)
                    {
                        if (str[1] == GetProductVersion())
                        {
                            string[] portPara = stringArr[1].Split(':');
                            // isNumber accepts any Unicode digit. int.Parse then throws on those, or
                            // overflows on a long digit run, and the catch handles it.
                            if (isNumber(portPara[1]))
                            {
                                // For example, "Port:8080" sets glport to 8080, while "Port:0" or
                                // "Port:70000" falls back to 14820.
                                if (int.Parse(portPara[1]) >= 1 && int.Parse(portPara[1]) <= 65535)
                                {
                                    GL_SCR.glport = int.Parse(portPara[1]);
                                }
                                else
                                {
                                    GL_SCR.glport = _port;
                                    // The flags written here are the file's own, as they stand on
                                    // their lines; they are parsed below.
                                    Saveconfig(Application.StartupPath + "\\" + appfileName + ".conf", _port.ToString(), stringArr[2].Split(':')[1], stringArr[3].Split(':')[1]);
                                }
                            }
                            else
                            {
                                GL_SCR.glport = _port;
                                Saveconfig(Application.StartupPath + "\\" + appfileName + ".conf", _port.ToString(), stringArr[2].Split(':')[1], stringArr[3].Split(':')[1]);
                            }

                            string[] autoRunPara = stringArr[2].Split(':');
                            if (isNumber(autoRunPara[1]))
                            {
                                // Only "0" and "1" are kept. For example, "AutoStart:2" is
                                // rewritten as 1 and glAutoRunApp becomes 1.
                                if ((autoRunPara[1] != "0") && (autoRunPara[1] != "1"))
                                {
                                    // The license line has not been parsed yet, so this write
                                    // stores the AutoUpdateLicense_Flag value GL_SCR held before,
                                    // not the file's.
                                    Saveconfig(Application.StartupPath + "\\" + appfileName + ".conf", GL_SCR.glport.ToString(), "1", GL_SCR.AutoUpdateLicense_Flag.ToString());
                                    GL_SCR.glAutoRunApp = 1;
                                }
                                else
                                {
                                    GL_SCR.glAutoRunApp = int.Parse(autoRunPara[1]);
                                }
                            }
                            else
                            {
                                Saveconfig(Application.StartupPath + "\\" + appfileName + ".conf", GL_SCR.glport.ToString(), "1", GL_SCR.AutoUpdateLicense_Flag.ToString());
                                GL_SCR.glAutoRunApp = 1;
                            }

                            string[] LicensePara = stringArr[3].Split(':');
                            if (isNumber(LicensePara[1]))
                            {
                                if ((LicensePara[1] != "0") && (LicensePara[1] != "1"))
                                {
                                    // glAutoRunApp is already set by this point, so this write
                                    // keeps the auto-start value chosen above.
                                    Saveconfig(Application.StartupPath + "\\" + appfileName + ".conf", GL_SCR.glport.ToString(), GL_SCR.glAutoRunApp.ToString(), "1");
                                    GL_SCR.AutoUpdateLicense_Flag = 1;
                                }
                                else { GL_SCR.AutoUpdateLicense_Flag = int.Parse(LicensePara[1]); }
                            }
                            else
                            {
                                Saveconfig(Application.StartupPath + "\\" + appfileName + ".conf", GL_SCR.glport.ToString(), GL_SCR.glAutoRunApp.ToString(), "1");
                                GL_SCR.AutoUpdateLicense_Flag = 1;

                            }



                        }
                        else
                        {
                            // Createconfig writes the current version, so the second read takes
                            // the matching branch. A file it could not replace keeps the old
                            // version and is not read again.
                            Createconfig(fileName);  // create new config file.
                            // Only the first line is compared, so the second call is made only if
                            // Createconfig actually wrote the current name and version.
                            if (File.ReadLines(fileName).First() == GetProductname() + ":" + GetProductVersion())
                                Readconfig(fileName);   // read again
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This also catches a missing file, a line without ':' (index 1 out of range) and
                // a digit run that int.Parse cannot take.
                if (GL_SCR.debugFlag) Console.WriteLine(ex.ToString());
            }
        }

        //Create log file.
        public static void WriteLog(string filename, string str_log)
        {
            // Local time is used, not UTC.
            DateTime dt = DateTime.Now;
            // "HH" is the 24-hour clock, so a 2 pm entry shows hour 14.
            String tt = dt.ToString("yyyy-MM-dd HH:mm:ss ") + str_log;
            //file is opend with each call.
            System.IO.File.AppendAllText(Application.StartupPath + "\\" + filename, tt + "\r\n");
        }

        //Code snipts needed for frequently used operations
        public static string GetProductname()
        {
            return Application.ProductName;
        }
        //Format: Major.Minor.Build.Rev
        public static string GetProductVersion()
        {
            string format = "";
            // The version comes from the executing assembly's metadata, so it changes when the
            // assembly version changes, and Readconfig then recreates the file.
            AssemblyName assemName = Assembly.GetExecutingAssembly().GetName();
            string fileVersion = "";

            fileVersion = fileVersion
                + assemName.Version.Major.ToString()
                + "." + assemName.Version.Minor.ToString()
                + "." + assemName.Version.Build.ToString();
            if (format != "")
            {
                if (assemName.Version.Revision != 0)
                {
                    fileVersion = fileVersion + format + assemName.Version.Revision.ToString();
                }
            }
            else
            {
                fileVersion = fileVersion + "." + assemName.Version.Revision.ToString();
            }
            return fileVersion;
        }
    }
}
