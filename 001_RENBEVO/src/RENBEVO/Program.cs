/*
 * Starts the agent. With the /addini argument it writes the application name and update links into
 * RENBEVO_Agent.ini beside the executable, then exits. Otherwise it opens the FrmAbout window, but
 * only if that file exists and no other process holds the named mutex.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace RENBEVO
{
    static class Program
    {
        private static OBNENO.IniFile MainProIni;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            if (Array.Exists(args, s => s.Equals("/addini")))
            {
                string _MainProIni_Path = Application.StartupPath + "\\RENBEVO_Agent.ini";
                MainProIni = new OBNENO.IniFile(_MainProIni_Path);
                MainProIni.IniWriteValue("Header", "AppName", (RENBEVOUtility.Utility.GetProductname() + " " + RENBEVOUtility.Utility.GetProductVersion()));
                MainProIni.IniWriteValue("LinkServer", "URL_UpdateIni", "https://updates.example/Download/pdwupdate_ini");
                MainProIni.IniWriteValue("LinkServer", "URL_UpdateSetup", "https://updates.example/Download/pdw_agent_setup");
                return;
            }
            else
            {//Check have RENBEVO_Agent.ini ?
                // Without the ini file the program exits silently and shows no message.
                if (!File.Exists(Application.StartupPath + "\\RENBEVO_Agent.ini"))
                {
                    return;
                }

                bool firstinstance;
                // Creating the named mutex with initial ownership tells whether another process
                // already holds it; in that case firstinstance comes back false.
                System.Threading.Mutex instancemutex = new System.Threading.Mutex(true, "RENBEVO_Agent", out firstinstance);

                if (!firstinstance)
                {
                    MessageBox.Show(Application.ProductName + " is running!", Application.ProductName + " - Warning", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                else
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    Application.Run(new FrmAbout());
                    // Keeps the mutex reachable until Run returns, so it is not collected and
                    // released while the window is open.
                    System.GC.KeepAlive(instancemutex);
                }
            }
        }
    }
}
