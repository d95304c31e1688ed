/*
 * Drives the cloud-link button of a Configurador against the local panel process. A wrong password
 * must bring up the service's error and send no create request. A password holding a quote and a
 * backslash must link the central.
 */
using System.Configuration;
using System.Windows.Forms;
using Xunit;

namespace ConfigCentral.Tests
{
    [Collection("Program")]
    public class CloudTests
    {
        [Fact]
        public void VincularLinksThePanelOrShowsTheServiceError()
        {
            // The cloud URLs are settings: point them at the stand-in, as stubs/run.sh does.
            var settings = (ApplicationSettingsBase)typeof(Configurador).Assembly.GetType("ConfigCentral.Properties.Settings").GetProperty("Default").GetValue(null);
            settings["GoogleApiUrl"] = "http://127.0.0.1/cloud/signin";
            settings["LorrevioApiUrl"] = "http://127.0.0.1/cloud/central/create";
            // Clearing after Login.Open drops its role message and login frames, so the later
            // waits see only what the linking produced.
            Configurador conf = Login.Open();
            Dialogs.Clear();
            StandIn.ClearLog();
            Ui.Run(() => { Ui.Get<TextBox>(conf, "textEmailCloud").Text = "instalador@example.com"; Ui.Get<TextBox>(conf, "textSenhaCloud").Text = "errada"; });
            Ui.Click(conf, "VincularButton");
            Assert.Equal("Vincular Monitoramento", Dialogs.WaitFor("E-mail ou senha inválidos.").Caption);
            // With a timeout of 0, WaitForLine checks the log exactly once, because its loop body
            // runs before the deadline is tested.
            Assert.Null(StandIn.WaitForLine("/cloud/central/create", 0));

            // A quote and a backslash in the password must reach the service as typed.
            Ui.Run(() => Ui.Get<TextBox>(conf, "textSenhaCloud").Text = "nuvem\"12\\3");
            Ui.Click(conf, "VincularButton");
            Assert.NotNull(Dialogs.WaitFor("Central vinculada ao monitoramento Monitoramento Exemplo."));
            // 123456 is the password Login.Open typed by default when it opened this Configurador.
            Assert.NotNull(StandIn.WaitForLine("GET /token.json?p=123456"));
            Assert.NotNull(StandIn.WaitForLine("HTTP POST /cloud/central/create"));
        }
    }
}
