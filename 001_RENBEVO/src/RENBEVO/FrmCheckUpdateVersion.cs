/*
 * Builds a fixed-size, centred dialog that shows the running product version beside the version
 * INIUpdate.IniGetVersion returns, with a one-line verdict under them. Both versions are read
 * once, while the constructor runs, and nothing on the form reads them again.
 */
using System.Drawing;
using System.Windows.Forms;
using RENBEVO.UpdateVersion;

namespace RENBEVO
{
    /// <summary>
    /// Shows this version and the one that the update ini at URL_UpdateIni names.
    /// </summary>
    public class FrmCheckUpdateVersion : Form
    {
        public FrmCheckUpdateVersion()
        {
            Text = Application.ProductName + " - Check for updates";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(340, 130);

            string current = RENBEVOUtility.Utility.GetProductVersion();
            string latest = INIUpdate.IniGetVersion();
            string verdict = latest == "" ? "The update server could not be read."
                : current.StartsWith(latest + ".") ? "This is the latest version."
                : "Version " + latest + " is available.";
            Label lbCurrent = new Label { Name = "lbCurrent", Text = "This version: " + current, Bounds = new Rectangle(12, 12, 316, 20) };
            Label lbLatest = new Label { Name = "lbLatest", Text = "Latest version: " + (latest == "" ? "-" : latest), Bounds = new Rectangle(12, 36, 316, 20) };
            Label lbVerdict = new Label { Name = "lbVerdict", Text = verdict, Bounds = new Rectangle(12, 60, 316, 20) };
            Button btnClose = new Button { Text = "Close", DialogResult = DialogResult.OK, Bounds = new Rectangle(248, 92, 80, 28) };
            Controls.AddRange(new Control[] { lbCurrent, lbLatest, lbVerdict, btnClose });
            AcceptButton = btnClose;
        }
    }
}
