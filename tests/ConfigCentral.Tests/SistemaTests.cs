/*
 * Exercises the Sistema tab: load, save with its warnings and checks, reset, bell calibration and
 * the RSSI reading. A load fills the settings and the message line from two reply parts. A save
 * sends the settings frame (87 01), then the message-line frame (87 03), then reloads (87 00).
 * Refusals are checked with NothingSent once the refusal dialog has been seen.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ConfigCentral.Tests
{
    [Collection("Program")]
    public class SistemaTests
    {
        public SistemaTests() { Dialogs.Clear(); StandIn.ClearLog(); }

        /// <summary>Logs in, shows the Sistema tab (the reset reply reloads only on a visible tab) and loads it.</summary>
        static Configurador OpenLoaded()
        {
            Configurador conf = Login.Open();
            Ui.Run(() => Ui.Get<TabControl>(conf, "tabControlConf").SelectedTab = Ui.Get<TabPage>(conf, "tabSistema"));
            Ui.Click(conf, "bt_SistemaLoad");
            StandIn.ClearLog();
            return conf;
        }

        /// <summary>
        /// It reads the log once without waiting, so it only means something after the dialog that
        /// ends the save has appeared.
        /// </summary>
        static bool NothingSent() => !StandIn.Lines.Any(l => l.StartsWith("RX 87 01"));

        [Fact]
        public void LoadShowsBothReplyParts()
        {
            Configurador conf = OpenLoaded();
            // The array order and element types must match the properties: the times are strings,
            // and the delays, password length and channel are ints.
            Assert.Equal(new object[] { "5", "10", "10", "12", "60", "15", 20, 30, true, false, true, 3, true, false, true, false, true, "Ligue 190" },
                Ui.Run(() => new object[] { conf.sisBellInt, conf.sisBellTestInt, conf.sisKeepAliveArm, conf.sisKeepAliveDis, conf.sisPeriodicTest,
                    conf.sisAcFailureDelay, conf.sisETHFailureDelay, conf.sisBindedZonesInterval, conf.sisTampAlarm, conf.sisSupAlarm, conf.sisPassLeng,
                    conf.sisChannel, conf.sisTeclado, conf.sisControle, conf.sisApp, conf.sisResetLock, conf.sis433RadioengeMode, conf.sisMessageLine2 }));
            Assert.Equal("Comando executado com sucesso.", Ui.Run(() => Ui.Get<Label>(conf, "lb_Feedback").Text));
        }

        [Fact]
        public void SaveSendsSettingsWithResetLockAnd433ModeThenMessageLinesAndReloads()
        {
            Configurador conf = OpenLoaded();
            // Enabling the reset lock makes the save show a warning before it sends.
            Ui.Run(() => { conf.sisBellInt = "7"; conf.sisResetLock = true; });
            Ui.Click(conf, "bt_SistemaSave");
            Assert.Equal("Atenção", Dialogs.WaitFor("bloqueio de reset está habilitado").Caption);
            // The bell time of 7 minutes appears as 07 in the frame.
            Assert.NotNull(StandIn.WaitForLine("RX 87 01 15 00 00 00 00 12 34 56 FF 7F 00 00 07 0A 0A 0C 01 00 01 03 04 0F 05 14 1E 03"));
            Assert.NotNull(StandIn.WaitForLine("RX 87 03 23 00 00 00 00 12 34 56 43 61 73 61 20 53 69 6C 76 61 00"));
            Assert.NotNull(StandIn.WaitForLine("RX 87 00"));
        }

        [Fact]
        public void OutOfRangeValueIsRefused()
        {
            Configurador conf = OpenLoaded();
            // 20 is over the 15-minute limit.
            Ui.Run(() => conf.sisBellInt = "20");
            Ui.Click(conf, "bt_SistemaSave");
            Assert.Equal("Falha na informação", Dialogs.WaitFor("alarme da sirene de 1 a 15 minutos").Caption);
            Assert.True(NothingSent());
        }

        [Fact]
        public void NonNumericDelayIsRefused()
        {
            Configurador conf = OpenLoaded();
            // The text is typed straight into the box, so the non-numeric value reaches
            // validation.
            Ui.Run(() => Ui.Get<TextBox>(conf, "tb_Sis_ETHFailureDelay").Text = "x");
            Ui.Click(conf, "bt_SistemaSave");
            Assert.NotNull(Dialogs.WaitFor("Parâmetros inválidos"));
            Assert.True(NothingSent());
        }

        [Fact]
        public void ChannelChangeDeclinedSendsNothing()
        {
            Configurador conf = OpenLoaded();
            // Set before the click, so the confirmation about the channel change is answered No.
            Dialogs.Answer = DialogResult.No;
            Ui.Run(() => conf.sisChannel = 5);
            Ui.Click(conf, "bt_SistemaSave");
            Assert.NotNull(Dialogs.WaitFor("canal de operação será alterado"));
            Assert.True(NothingSent());
        }

        [Fact]
        public void DefaultResetsAndReloads()
        {
            Configurador conf = OpenLoaded();
            Ui.Click(conf, "bt_SistemaDefault");
            Assert.NotNull(StandIn.WaitForLine("RX 87 04 03 00 00 00 00 12 34 56"));
            Assert.NotNull(StandIn.WaitForLine("RX 87 00"));
        }

        [Fact]
        public void BellCalibrationShowsItsMessage()
        {
            Configurador conf = OpenLoaded();
            Ui.Click(conf, "bt_SistemaCalibBell");
            // The wait message is shown for the calibration, and the command is sent.
            Assert.Equal("Aguarde", Dialogs.WaitFor("Aguarde 1 minuto").Caption);
            Assert.NotNull(StandIn.WaitForLine("RX 87 05 03 00 00 00 00 12 34 56"));
        }

        [Fact]
        public void RssiShowsTheReadValue()
        {
            Configurador conf = OpenLoaded();
            Ui.Click(conf, "bt_SistemaReadRssi");
            // The value read is shown with its unit and no space between them.
            Assert.True(Ui.WaitUntil(() => Ui.Get<TextBox>(conf, "tb_Sis_ChannelRSSI").Text == "-72dBm"));
        }
    }
}
