/*
 * Builds a borderless splash window, centred on screen and kept off the taskbar, filled by one
 * centred label naming the product; with no title bar, the code that shows it must also close it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RENBEVO
{
    /// <summary>
    /// Shown while the main window opens the libraries.
    /// </summary>
    public class FrmLoading : Form
    {
        public FrmLoading()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(260, 60);
            ShowInTaskbar = false;
            Controls.Add(new Label { Text = "Loading " + Application.ProductName + "...", TextAlign = ContentAlignment.MiddleCenter, Dock = DockStyle.Fill });
        }
    }
}
