// Opens a Configurador the way a user does: password and IP typed in Principal, "Configurar IP" clicked.
using System.Linq;
using System.Windows.Forms;

namespace ConfigCentral.Tests
{
    public static class Login
    {
        static Principal principal;

        /// <summary>Principal, created and shown once on the UI thread (its discovery runs as at start-up).</summary>
        public static Principal Main => Ui.Run(() =>
        {
            if (principal == null) { principal = new Principal(); principal.Show(); }
            return principal;
        });

        /// <summary>Closes any open Configurador, types password and ip in Principal and runs CustomConfigButton_Click;
        /// returns the Configurador it showed, or null. Its messages (role, errors) land in Dialogs.</summary>
        public static Configurador Open(string password = "123456", string ip = "127.0.0.1")
        {
            Principal p = Main;
            // Mono takes a closed form out of OpenForms only later: the new window is the one not there before.
            var before = Ui.Run(() =>
            {
                foreach (Configurador c in Application.OpenForms.OfType<Configurador>().ToList()) c.Close();
                Ui.Get<TextBox>(p, "textCustomIP").Text = ip;
                Ui.Get<TextBox>(p, "tbSenha").Text = password;
                return Application.OpenForms.OfType<Configurador>().ToList();
            });
            Ui.Click(p, "CustomConfigButton");
            return Ui.Run(() => Application.OpenForms.OfType<Configurador>().Except(before).LastOrDefault());
        }
    }
}
