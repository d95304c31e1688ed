/*
 * Drives the Monitoramento tab of a logged-in Configurador against StandIn, and checks both the
 * fields shown and the frames StandIn logs as "RX" lines. OpenLoaded logs in, shows the tab,
 * presses Ler and then clears the log, so each test sees only the frames its own clicks cause.
 * Save and reset are expected to end with a reload request, "RX 85 00", except when the panel
 * refuses a set.
 */
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ConfigCentral.Tests
{
    /// <summary>
    /// Tests in the "Program" collection run one after another. They need this because they share
    /// the form, the Dialogs record and StandIn's log.
    /// </summary>
    [Collection("Program")]
    public class MonitoramentoTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with an empty dialog
        /// list and an empty frame log.
        /// </summary>
        public MonitoramentoTests() { Dialogs.Clear(); StandIn.ClearLog(); }

        static Configurador OpenLoaded(string ip = "127.0.0.1")
        {
            Configurador conf = Login.Open("123456", ip);
            // Shown as a user would: reloads press the Ler button, which only clicks while visible.
            Ui.Run(() => Ui.Get<TabControl>(conf, "tabControlConf").SelectedTab = Ui.Get<TabPage>(conf, "tabMonitoramento"));
            Ui.Click(conf, "bt_MonitoramentoLoad");
            StandIn.ClearLog();
            return conf;
        }

        [Fact]
        public void LoadShowsEveryFrameOfTheModel()
        {
            Configurador conf = OpenLoaded();
            Assert.True(Ui.Run(() => conf.monitM1Hab && !conf.monitM2Hab && !conf.monitModOp && conf.monitHabRadio && conf.monitHabGprs));
            Assert.Equal("mon1.exemplo.com.br:9000 mon2.exemplo.com.br:9001 zap.vivo.com.br vivo 1234",
                Ui.Run(() => conf.monitM1Url + ":" + conf.monitM1Porta + " " + conf.monitM2Url + ":" + conf.monitM2Porta + " " + conf.monitGPRS_APN + " " + conf.monitGPRS_Login + " " + conf.monitGPRS_PIN));
            Assert.Empty(Dialogs.Shown.Where(d => d.Text.Contains("Falha na resposta") || d.Text.Contains("Falha ao montar")));
        }

        [Fact]
        public void SaveSendsOnlyChangedSettingsThenReloads()
        {
            Configurador conf = OpenLoaded();
            Ui.Run(() => { conf.monitM1Url = "novo.exemplo.com"; conf.monitM1Porta = "9100"; });
            Ui.Click(conf, "bt_MonitoramentoSave");
            // Waiting for the reload first means both set frames are already logged when the list
            // below is read.
            Assert.NotNull(StandIn.WaitForLine("RX 85 00"));
            // Only the first station's URL and port changed, so exactly these two set frames, in
            // this order, must appear. A frame for any unchanged setting would fail the
            // comparison.
            Assert.Equal(new[] { "RX 85 03 13 00 00 00 00 12 34 56 6E 6F 76 6F 2E 65 78 65 6D 70 6C 6F 2E 63 6F 6D", "RX 85 05 05 00 00 00 00 12 34 56 8C 23" },
                StandIn.Lines.Where(l => l.StartsWith("RX 85") && !l.StartsWith("RX 85 00")));
        }

        [Fact]
        public void RefusedSetIsReportedAsFailureWithoutReload()
        {
            // A panel that answers the second station's port set with 0xFF.
            using (StandIn.Variant("127.0.0.2", d => d["monitoramento.json"]["replies"]["85 0C"] = new JArray("FF")))
            {
                Configurador conf = OpenLoaded("127.0.0.2");
                Ui.Run(() => conf.monitM2Porta = "9200");
                Ui.Click(conf, "bt_MonitoramentoSave");
                Assert.True(Ui.WaitUntil(() => Ui.Get<Label>(conf, "lb_Feedback").Text == "Falha ao executar o comando."));
                // A reload would put back the panel's port.
                Assert.False(Ui.WaitUntil(() => conf.monitM2Porta != "9200", 2));
            }
        }

        [Fact]
        public void ResetSendsAndReloads()
        {
            Configurador conf = OpenLoaded();
            Ui.Click(conf, "bt_MonitoramentoDefault");
            // A reset is expected to be followed by a reload of the tab.
            Assert.NotNull(StandIn.WaitForLine("RX 85 12 03 00 00 00 00 12 34 56"));
            Assert.NotNull(StandIn.WaitForLine("RX 85 00"));
        }
    }
}
