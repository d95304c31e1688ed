/*
 * Topmost information dialog: the caller sets Message, shows it, and after OK reads whether the
 * "don't show again" box was ticked.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ConfigCentral
{
    public partial class UserInfo : Form
    {
        public UserInfo()
        {
            InitializeComponent();
            this.pb_Icon.Image = SystemIcons.Information.ToBitmap();
        }

        public bool DontShowMessageAgain => this.cb_not_show.Checked;

        /// <summary>
        /// Write-only; the label has a fixed size, so long text is clipped rather than growing the
        /// dialog.
        /// </summary>
        public string Message { set => this.labelText.Text = value; }
    }
}
