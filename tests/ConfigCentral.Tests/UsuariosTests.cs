/*
 * Exercises the Usuários tab: loading a user, what each login may see, saving, changing one's own
 * password, pairing and unpairing a remote, and the resets. The password passed to OpenLoaded is
 * the login. "123456" and "000000" lead to different views, and the second sees only user 1,
 * "Instalador". Every request frame carries the user number and the login's packed password, so a
 * changed own password shows up in the requests that follow.
 */
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace ConfigCentral.Tests
{
    [Collection("Program")]
    public class UsuariosTests
    {
        public UsuariosTests() { Dialogs.Clear(); StandIn.ClearLog(); }

        /// <summary>Logs in, shows the Usuários tab (the replies' reload clicks Load only on a visible tab) and loads the user.</summary>
        static Configurador OpenLoaded(int usuario, string senha = "123456")
        {
            Configurador conf = Login.Open(senha);
            Ui.Run(() => { Ui.Get<TabControl>(conf, "tabControlConf").SelectedTab = Ui.Get<TabPage>(conf, "tabUsuarios"); conf.usuariosID = usuario; });
            Ui.Click(conf, "bt_UsuariosLoad");
            StandIn.ClearLog();
            return conf;
        }

        /// <summary>
        /// Reads Enabled on the UI thread; the name must be a control on the form.
        /// </summary>
        static bool Enabled(Configurador conf, string name) => Ui.Run(() => Ui.Get<Control>(conf, name).Enabled);

        [Fact]
        public void LoadShowsUserFields()
        {
            Configurador conf = OpenLoaded(2);
            // The types are mixed: masked boxes and labels are read as text, and the privilege and
            // button functions as ints.
            Assert.Equal(new object[] { "Joao", 0, true, false, true, true, "CR 433MHz", "703710", 1, 3, "Função do botão 1:", "07:30", "22:15", true, false, true },
                Ui.Run(() => new object[] { conf.usuNome, conf.usuPrivilegio, conf.usuPermPgm1, conf.usuPermByp, conf.usuPermDuress, conf.usuPart_p2,
                    Ui.Get<MaskedTextBox>(conf, "mt_Usu_TipoRemoto").Text, Ui.Get<MaskedTextBox>(conf, "mt_Usu_RemotoID").Text,
                    conf.usuFuncBot1, conf.usuFuncBot3, Ui.Get<Label>(conf, "lb_Usu_Bt0").Text, conf.usuStartTime, conf.usuStopTime,
                    conf.usuWeekday_0, conf.usuWeekday_1, conf.usuWeekday_6 }));
            Assert.True(Enabled(conf, "bt_UsuariosSave") && Enabled(conf, "gb_Usuarios_Param"));
        }

        [Fact]
        public void NewSelectionDisablesEditingUntilLoaded()
        {
            Configurador conf = OpenLoaded(0);
            // Changing the selection without loading must lock saving and editing, so the old
            // fields can't be saved under the new user.
            Ui.Run(() => conf.usuariosID = 2);
            Assert.False(Enabled(conf, "bt_UsuariosSave") || Enabled(conf, "gb_Usuarios_Param"));
        }

        [Fact]
        public void MasterIsRefusedTheInstallerUser()
        {
            // With the 123456 login, loading user 1 brings up a failure dialog and saving stays
            // off.
            Configurador conf = OpenLoaded(1);
            Assert.NotNull(Dialogs.WaitFor("Falha no retorno da resposta"));
            Assert.False(Enabled(conf, "bt_UsuariosSave"));
        }

        [Fact]
        public void InstallerSeesOnlyItsOwnUser()
        {
            // The 000000 login selects user 1 and locks the user list and the permission and
            // pairing groups.
            Configurador conf = OpenLoaded(1, "000000");
            Assert.Equal(new object[] { 1, false, "Instalador", 2, false, false },
                Ui.Run(() => new object[] { conf.usuariosID, Ui.Get<ComboBox>(conf, "cb_Usuarios").Enabled, conf.usuNome, conf.usuPrivilegio,
                    Ui.Get<GroupBox>(conf, "gb_Usu_Permissao").Enabled, Ui.Get<GroupBox>(conf, "gb_Usu_Parear").Enabled }));
        }

        [Fact]
        public void SaveSendsChangedNameAndPermissionAndReloads()
        {
            Configurador conf = OpenLoaded(2);
            Ui.Run(() => { conf.usuNome = "Maria"; conf.usuPermPgm2 = true; });
            Ui.Click(conf, "bt_UsuariosSave");
            // The new name is followed by zero bytes that fill its fixed width.
            Assert.NotNull(StandIn.WaitForLine("RX 82 01 19 00 00 00 00 02 12 34 56 02 40 00 00 37 4D 61 72 69 61 00 00 00 00 00 00 00 00 00 00 00"));
            Assert.NotNull(StandIn.WaitForLine("RX 82 00 04 00 00 00 00 02 12 34 56"));
            // The reload brings back the panel's name, since StandIn still holds the old one.
            Assert.True(Ui.WaitUntil(() => conf.usuNome == "Joao"));
        }

        [Fact]
        public void OwnNewPasswordIsUsedByTheNextRequests()
        {
            // User 0 is the logged-in user here. After its password changes to 135790, the
            // reload's password bytes become 13 57 90 instead of 12 34 56.
            Configurador conf = OpenLoaded(0);
            Ui.Run(() => conf.usuSenha = "135790");
            Ui.Click(conf, "bt_UsuariosSave");
            Assert.NotNull(StandIn.WaitForLine("RX 82 01 0B 00 00 00 00 00 12 34 56 20 00 00 00 13 57 90"));
            Assert.NotNull(StandIn.WaitForLine("RX 82 00 04 00 00 00 00 00 13 57 90"));
        }

        [Fact]
        public void PairingShowsProgressThenHintAndSaves()
        {
            // Writes NotShow = 0 under the current user's key before the form opens, so the run
            // doesn't depend on what is stored there; the hint dialog is expected below.
            Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Lorrevio\ConfigCentral").SetValue("NotShow", 0);
            Configurador conf = OpenLoaded(2);
            Ui.Click(conf, "bt_UsuariosParear");
            Assert.NotNull(StandIn.WaitForLine("RX 82 02 04 00 00 00 00 02 12 34 56"));
            // While pairing, the progress bar moves and the user list is locked.
            Assert.True(Ui.WaitUntil(() => Ui.Get<ProgressBar>(conf, "pb_UsuariosParear").Value > 0 && !Ui.Get<ComboBox>(conf, "cb_Usuarios").Enabled));
            Assert.NotNull(Dialogs.WaitFor("controle remoto está cadastrado"));
            // After the hint, the paired remote is saved with a set frame for user 2.
            Assert.NotNull(StandIn.WaitForLine("RX 82 01 08 00 00 00 00 02 12 34 56 00 00 00 00"));
            Assert.True(Ui.WaitUntil(() => Ui.Get<GroupBox>(conf, "gb_Usuarios_Param").Enabled && Ui.Get<ProgressBar>(conf, "pb_UsuariosParear").Value == 0));
        }

        [Fact]
        public void PairingAlreadyRegisteredRemoteIsReportedAndNotSaved()
        {
            Configurador conf = OpenLoaded(3);
            Ui.Click(conf, "bt_UsuariosParear");
            Assert.Equal("Erro", Dialogs.WaitFor("O controle remoto já está cadastrado para o usuário 3.").Caption);
            // The error for user 3 comes with no set frame.
            Assert.Null(StandIn.WaitForLine("RX 82 01", 1));
        }

        [Fact]
        public void UnansweredPairingTimesOutWithErrorFeedback()
        {
            Configurador conf = OpenLoaded(4);
            // Maximum is lowered to 4 before the click; the test relies on this to reach the end
            // of the unanswered pairing quickly.
            Ui.Run(() => Ui.Get<ProgressBar>(conf, "pb_UsuariosParear").Maximum = 4);
            Ui.Click(conf, "bt_UsuariosParear");
            Assert.True(Ui.WaitUntil(() => Ui.Get<ComboBox>(conf, "cb_Usuarios").Enabled && Ui.Get<Label>(conf, "lb_Feedback").Text == "Falha ao executar o comando."));
            // After the timeout, the editing group and the Load button are enabled again.
            Assert.True(Enabled(conf, "gb_Usuarios_Param") && Enabled(conf, "bt_UsuariosLoad"));
        }

        [Fact]
        public void UnpairSendsZeroRemoteTypeAndId()
        {
            Configurador conf = OpenLoaded(2);
            Ui.Click(conf, "bt_UsuariosDesparear");
            // The remote type and ID bytes are all zero.
            Assert.NotNull(StandIn.WaitForLine("RX 82 01 0C 00 00 00 00 02 12 34 56 18 00 00 00 00 00 00 00"));
        }

        [Fact]
        public void ResetOneAndAllSendAndReload()
        {
            Configurador conf = OpenLoaded(2);
            Ui.Click(conf, "bt_UsuariosReset");
            Assert.NotNull(StandIn.WaitForLine("RX 82 04 04 00 00 00 00 02 12 34 56"));
            // Resetting one user is followed by a reload of that same user.
            Assert.NotNull(StandIn.WaitForLine("RX 82 00 04 00 00 00 00 02"));
            StandIn.ClearLog();
            Ui.Click(conf, "bt_UsuariosResetAll");
            Assert.NotNull(StandIn.WaitForLine("RX 82 05 04 00 00 00 00 00 12 34 56"));
            // After a reset of all users, the reload still asks for user 2, the one selected.
            Assert.NotNull(StandIn.WaitForLine("RX 82 00 04 00 00 00 00 02"));
        }
    }
}
