using System.Windows.Forms;

namespace ConfigCentral
{
    public partial class EnterPassword : Form
    {
        public EnterPassword()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The typed password, unchecked; the caller validates it.
        /// </summary>
        public string password => this.tb_Senha.Text;
    }
}
