/*
 * Tests the Zonas tab of Configurador against the simulated panel. Loading a zone fills the form's
 * fields. Saving, pairing, unpairing and resetting each send a frame whose exact bytes are matched
 * in the StandIn's "RX" log lines, and most are followed by a reload request. OpenLoaded gives
 * each test a logged-in form with a zone already loaded and the log cleared, so assertions see
 * only frames from the action under test. The pairing tests cover the progress display, the hint
 * dialog, a sensor that is already registered, and a pairing that gets no answer.
 */
using System.Windows.Forms;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ConfigCentral.Tests
{
    [Collection("Program")]
    public class ZonasTests
    {
        public ZonasTests() { Dialogs.Clear(); StandIn.ClearLog(); }

        /// <summary>Logs in, shows the Zonas tab (the reply's reload clicks Load only on a visible tab) and loads the zone.</summary>
        static Configurador OpenLoaded(int zona)
        {
            Configurador conf = Login.Open();
            // Runs on the UI thread: it selects the tab and the zone index before Load is clicked.
            Ui.Run(() => { Ui.Get<TabControl>(conf, "tabControlConf").SelectedTab = Ui.Get<TabPage>(conf, "tabZonas"); conf.zonasID = zona; });
            Ui.Click(conf, "bt_ZonasLoad");
            // Drops the load frames so that later WaitForLine calls cannot match them.
            StandIn.ClearLog();
            return conf;
        }

        static string Feedback(Configurador conf) => Ui.Run(() => Ui.Get<Label>(conf, "lb_Feedback").Text);

        [Fact]
        public void LoadShowsZoneAndItsBatteryAndRssi()
        {
            Configurador conf = OpenLoaded(1);
            // Expected values in order are name, type, partition, Intelizona flag, sensor type,
            // sensor ID, bind, battery, RSSI and PIR sensitivity.
            Assert.Equal(new object[] { "Corredor", 11, 1, true, "PIR915", "43981", 3, "95 %", "-60 dBm", 2 },
                Ui.Run(() => new object[] { conf.zonasNome, conf.zonasTipo, conf.zonasParticao, conf.zonasIntelizona,
                    Ui.Get<MaskedTextBox>(conf, "mt_Zonas_TipoSensor").Text, Ui.Get<MaskedTextBox>(conf, "mt_Zonas_SensorID").Text,
                    conf.zonasBind, Ui.Get<Label>(conf, "lb_Zonas_Bateria").Text, Ui.Get<Label>(conf, "lb_Zonas_RssiRx").Text, conf.zonasPIRSensibilidade }));
            // A loaded zone enables Save and shows the PIR options panel.
            Assert.True(Ui.Run(() => Ui.Get<Button>(conf, "bt_ZonasSave").Enabled && Ui.Get<Panel>(conf, "pn_Zonas_PIROptions").Visible));
        }

        [Fact]
        public void WiredZoneOfAReplyWithoutByte33Loads()
        {
            // A CHR-128, the model with wired zones, whose reply for zone 1 (wired bit set) ends at byte 32.
            using (StandIn.Variant("127.0.0.2", d =>
            {
                d["panel.json"]["identity"]["model"] = "CHR-128";
                d["zonas.json"]["replies"]["80 00 00"] = new JArray("80 00 1A 00 00 00 00 00 01 49 00 01 34 12 00 50 6F 72 74 61 20 73 61 6C 61 00 00 00 00 00 00 03 00");
                // Requests without a page query get the same answer as page 0, for zones and for
                // users.
                d["zonas.json"]["http"]["/zone.json"] = d["zonas.json"]["http"]["/zone.json?page=0"];
                d["usuarios.json"]["http"]["/user.json"] = d["usuarios.json"]["http"]["/user.json?page=0"];
            }))
            {
                Configurador conf = Login.Open("123456", "127.0.0.2");
                Ui.Run(() => conf.zonasID = 0);
                Ui.Click(conf, "bt_ZonasLoad");
                Assert.True(Ui.WaitUntil(() => conf.zonasNome == "Porta sala"));
                // The wired flag from the short reply reaches zonasPorFio.
                Assert.Equal(1, Ui.Run(() => conf.zonasPorFio));
                // The shorter reply must not raise the failure dialog within the short wait.
                Assert.Null(Dialogs.WaitFor("Falha na resposta", 1));
            }
        }

        [Fact]
        public void SaveSendsEditedFieldsAndReloads()
        {
            Configurador conf = OpenLoaded(0);
            // Edits the name and clears the Anulavel flag, so the save frame must carry both
            // changes.
            Ui.Run(() => { conf.zonasNome = "Sala"; conf.zonasAnulavel = false; });
            Ui.Click(conf, "bt_ZonasSave");
            Assert.NotNull(StandIn.WaitForLine("RX 80 01 1F 00 00 00 00 00 12 34 56 FF F9 C7 03 01 40 00 53 61 6C 61 00 00 00 00 00 00 00 00 00 00 00 00 03 00 04 1A"));
            Assert.NotNull(StandIn.WaitForLine("RX 80 00 04 00 00 00 00 00 12 34 56"));
            // The reload replaces the local edit with the name the simulated panel still holds.
            Assert.True(Ui.WaitUntil(() => conf.zonasNome == "Porta sala"));
        }

        [Fact]
        public void NewSelectionDisablesSaveUntilLoaded()
        {
            Configurador conf = OpenLoaded(0);
            // Changes the selection without loading it.
            Ui.Run(() => conf.zonasID = 1);
            Assert.False(Ui.Run(() => Ui.Get<Button>(conf, "bt_ZonasSave").Enabled || Ui.Get<Button>(conf, "bt_ZonasParear").Enabled));
        }

        [Fact]
        public void PairingShowsProgressThenHintAndSaves()
        {
            // Sets NotShow to 0 under the current user, so the pairing hint dialog is expected to
            // appear.
            Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Lorrevio\ConfigCentral").SetValue("NotShow", 0);
            Configurador conf = OpenLoaded(0);
            Ui.Click(conf, "bt_ZonasParear");
            Assert.NotNull(StandIn.WaitForLine("RX 80 02 04 00 00 00 00 00 12 34 56"));
            // While pairing runs, the progress bar advances and the parameter group is disabled.
            Assert.True(Ui.WaitUntil(() => Ui.Get<ProgressBar>(conf, "pb_ZonasParear").Value > 0 && !Ui.Get<GroupBox>(conf, "gb_Zonas_Param").Enabled));
            Assert.Contains("TAMPER", Dialogs.WaitFor("LED deve piscar").Text);
            // A successful pairing is followed by a save frame.
            Assert.NotNull(StandIn.WaitForLine("RX 80 01"));
            // Afterwards the group is enabled again and the progress is back at 0.
            Assert.True(Ui.WaitUntil(() => Ui.Get<GroupBox>(conf, "gb_Zonas_Param").Enabled && Ui.Get<ProgressBar>(conf, "pb_ZonasParear").Value == 0));
        }

        [Fact]
        public void PairingAlreadyRegisteredSensorIsReportedAndNotSaved()
        {
            Configurador conf = OpenLoaded(1);
            Ui.Click(conf, "bt_ZonasParear");
            // Zone 1 already holds the sensor, so the error dialog names that zone.
            Assert.Equal("Erro", Dialogs.WaitFor("O sensor já está cadastrado na zona 1.").Caption);
            // No save frame may follow within the short wait.
            Assert.Null(StandIn.WaitForLine("RX 80 01", 1));
        }

        [Fact]
        public void UnansweredPairingTimesOutWithErrorFeedback()
        {
            Configurador conf = OpenLoaded(2);
            // A maximum of 4 lets the progress reach its end after only a few steps.
            Ui.Run(() => Ui.Get<ProgressBar>(conf, "pb_ZonasParear").Maximum = 4);
            Ui.Click(conf, "bt_ZonasParear");
            // Zone 2 gets no pairing answer. At the end the zone combo is enabled again and the
            // failure text is shown.
            Assert.True(Ui.WaitUntil(() => Ui.Get<ComboBox>(conf, "cb_Zonas").Enabled && Feedback(conf) == "Falha ao executar o comando."));
            Assert.True(Ui.Run(() => Ui.Get<GroupBox>(conf, "gb_Zonas_Param").Enabled && Ui.Get<Button>(conf, "bt_ZonasLoad").Enabled));
        }

        [Fact]
        public void UnpairSendsZeroSensorAndMarksIt()
        {
            Configurador conf = OpenLoaded(0);
            Ui.Click(conf, "bt_ZonasDesparear");
            // The unpair request goes out as a save frame for the zone.
            Assert.NotNull(StandIn.WaitForLine("RX 80 01 23 00 00 00 00 00 12 34 56 FF FF C7 03 01 41 00 00 00 00 00 50 6F 72 74 61 20 73 61 6C 61"));
        }

        [Fact]
        public void ResetOneAndAllSendAndReload()
        {
            Configurador conf = OpenLoaded(1);
            Ui.Click(conf, "bt_ZonasReset");
            // Resets the loaded zone, and the reload request follows.
            Assert.NotNull(StandIn.WaitForLine("RX 80 04 04 00 00 00 00 01 12 34 56"));
            Assert.NotNull(StandIn.WaitForLine("RX 80 00 04 00 00 00 00 01"));
            // Clearing here means the next reload line must come from the reset-all action.
            StandIn.ClearLog();
            Ui.Click(conf, "bt_ZonasResetAll");
            Assert.NotNull(StandIn.WaitForLine("RX 80 05 04 00 00 00 00 00 12 34 56"));
            Assert.NotNull(StandIn.WaitForLine("RX 80 00 04 00 00 00 00 01"));
        }
    }
}
