/*
 * Tests the paths from Principal to a Configurador. These cover panel discovery and choosing a
 * listed panel, which brings a password prompt and an Instalador notice. They also cover a typed
 * IP with a valid, short or wrong password, and an invalid IP.
 */
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace ConfigCentral.Tests
{
    [Collection("Program")]
    public class LoginTests
    {
        public LoginTests() { Dialogs.Clear(); StandIn.ClearLog(); }

        [Fact]
        public void DiscoveryListsTheStandInPanel()
        {
            Principal p = Login.Main;
            Ui.Click(p, "btLoadCentrais");
            Assert.True(Ui.WaitUntil(() => p.dataGridView1.Rows.Count == 1));
            Assert.Equal("CWR-32i", Ui.Run(() => p.dataGridView1.Rows[0].Cells[3].Value));
        }

        [Fact]
        public void ListedPanelAsksPasswordAndShowsInstaladorInfoThatCanBeMuted()
        {
            const string key = @"SOFTWARE\Lorrevio\ConfigCentral";
            // NotShow is set to 0 both before and after, so the notice is shown here and the key
            // is left as the other tests expect.
            Registry.CurrentUser.CreateSubKey(key).SetValue("NotShow", 0);
            Principal p = Login.Main;
            Assert.True(Ui.WaitUntil(() => p.dataGridView1.Rows.Count == 1));
            // Both handlers are registered before the click, because Dialogs answers each modal
            // form as soon as it opens.
            Dialogs.When<EnterPassword>(f => { Ui.Get<TextBox>(f, "tb_Senha").Text = "000000"; f.DialogResult = DialogResult.OK; });
            Dialogs.When<UserInfo>(f => { Ui.Get<CheckBox>(f, "cb_not_show").Checked = true; f.Close(); });
            // With the password box empty, the test expects the click to ask for the password
            // through EnterPassword.
            Ui.Run(() => Ui.Get<TextBox>(p, "tbSenha").Text = "");
            Ui.Call(p, "dataGridView1_CellMouseClick", p.dataGridView1,
                new DataGridViewCellMouseEventArgs(0, 0, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
            // The indexes rely on the constructor's Dialogs.Clear: the prompt is recorded first
            // and the notice second.
            Assert.Equal("EnterPassword", Dialogs.Shown[0].Type);
            Assert.Contains("logando como Instalador", Dialogs.Shown[1].Text);
            Assert.NotNull(Ui.Run(() => Application.OpenForms.OfType<Configurador>().LastOrDefault()));
            // Ticking cb_not_show is expected to leave 2 in NotShow.
            Assert.Equal(2, Registry.CurrentUser.OpenSubKey(key).GetValue("NotShow"));
            Registry.CurrentUser.CreateSubKey(key).SetValue("NotShow", 0);
        }

        [Fact]
        public void TypedIpWithMestrePasswordOpensConfiguradorWithRoleMessage()
        {
            Configurador conf = Login.Open("123456");
            Assert.NotNull(conf);
            Assert.Equal("Atenção", Dialogs.WaitFor("usuário Mestre").Caption);
            Assert.NotNull(StandIn.WaitForLine("RX 88 00"));
            Assert.Equal("1", Ui.Run(() => Ui.Get<TextBox>(conf, "tb_ChkUserID").Text));
        }

        [Fact]
        public void FourDigitPasswordFramesCountItsThreePaddedBytes()
        {
            Configurador conf = Login.Open("1234");
            // The login, the user load and the PGM load must each carry the four digits as 12 34
            // FF.
            Assert.NotNull(StandIn.WaitForLine("RX 88 00 03 00 00 00 00 12 34 FF"));
            Ui.Click(conf, "bt_UsuariosLoad");
            Assert.NotNull(StandIn.WaitForLine("RX 82 00 04 00 00 00 00 00 12 34 FF"));
            Ui.Click(conf, "bt_PgmLoad");
            Assert.NotNull(StandIn.WaitForLine("RX 83 00 04 00 00 00 00 00 12 34 FF"));
        }

        [Fact]
        public void WrongPasswordIsRefusedWithPrivilegeMessage()
        {
            // Open returns null when no new Configurador appears.
            Assert.Null(Login.Open("654321"));
            Assert.Equal("Privilégio Insuficiente", Dialogs.WaitFor("não possui privilégio").Caption);
        }

        [Fact]
        public void InvalidIpShowsMessage()
        {
            Assert.Null(Login.Open("123456", "abc"));
            // Single also fails if any dialog besides this one was recorded.
            Assert.Equal("Digite um IP válido!", Dialogs.Shown.Single().Text);
        }
    }
}
