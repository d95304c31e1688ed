/*
 * Exercises the PGM tab: loading two PGMs, saving edits, refusing a bad pulse time and the two
 * resets. Fields reads the PGM properties in a fixed order, so one array comparison covers the
 * whole screen. The expected arrays are what StandIn answers for PGM 1 and PGM 0.
 */
using System.Windows.Forms;
using Xunit;

namespace ConfigCentral.Tests
{
    [Collection("Program")]
    public class PgmTests
    {
        public PgmTests() { Dialogs.Clear(); StandIn.ClearLog(); }

        /// <summary>Logs in, shows the PGM tab (the reply's reload clicks Load only on a visible tab) and loads the PGM.</summary>
        static Configurador OpenLoaded(int pgm)
        {
            Configurador conf = Login.Open();
            Ui.Run(() => { Ui.Get<TabControl>(conf, "tabControlConf").SelectedTab = Ui.Get<TabPage>(conf, "tabPGM"); conf.pgmID = pgm; });
            Ui.Click(conf, "bt_PgmLoad");
            StandIn.ClearLog();
            return conf;
        }

        static string Feedback(Configurador conf) => Ui.Run(() => Ui.Get<Label>(conf, "lb_Feedback").Text);

        /// <summary>
        /// This order must match the expected arrays in the tests. Types matter too: pgmGenEvent is
        /// compared as a bool and the rest as ints.
        /// </summary>
        static object[] Fields(Configurador conf) => Ui.Run(() => new object[] { conf.pgmTipoContato, conf.pgmDurPulso, conf.pgmCodEvento,
            conf.pgmZonaUsu, conf.pgmParticao, conf.pgmActivMode, conf.pgmMode, conf.pgmGenEvent, conf.pgmCodEvento2, conf.pgmZonaUsu2,
            conf.pgmParticao2, conf.pgmActivMode2, conf.pgmAssignedBell });

        [Fact]
        public void LoadShowsEachPgmAndLeavesZoneTabAlone()
        {
            Configurador conf = OpenLoaded(1);
            Assert.Equal(new object[] { 0, 10, 2, 0, 0, 1, 2, false, 1, 3, 1, 0, 0 }, Fields(conf));
            // zonasTipo is set to 0 before a PGM is loaded, so the check below shows that loading
            // a PGM leaves the zone tab's field alone.
            Ui.Run(() => { conf.zonasTipo = 0; conf.pgmID = 0; });
            Ui.Click(conf, "bt_PgmLoad");
            Assert.Equal(new object[] { 1, 300, 6, 5, 1, 0, 1, true, 13, 0, 2, 1, 2 }, Fields(conf));
            Assert.Equal(0, Ui.Run(() => conf.zonasTipo));
            Assert.Equal("Comando executado com sucesso.", Feedback(conf));
        }

        [Fact]
        public void SaveSendsEditedFieldsAndReloads()
        {
            Configurador conf = OpenLoaded(0);
            // A pulse of 120 seconds appears in the frame as 78 00, low byte first.
            Ui.Run(() => { conf.pgmDurPulso = 120; conf.pgmGenEvent = false; conf.pgmAssignedBell = 4; });
            Ui.Click(conf, "bt_PgmSave");
            Assert.NotNull(StandIn.WaitForLine("RX 83 01 19 00 00 00 00 00 12 34 56 FF 0F 00 00 01 78 00 82 00 05 00 01 00 01 2E 01 00 00 02 01 04"));
            Assert.NotNull(StandIn.WaitForLine("RX 83 00 04 00 00 00 00 00 12 34 56"));
            // The reload brings back the panel's 300, since StandIn still holds the old value.
            Assert.True(Ui.WaitUntil(() => conf.pgmDurPulso == 300));
        }

        [Fact]
        public void SaveRefusesInvalidPulse()
        {
            Configurador conf = OpenLoaded(0);
            // 64801 is one over the 64800-second limit.
            Ui.Run(() => conf.pgmDurPulso = 64801);
            Ui.Click(conf, "bt_PgmSave");
            Assert.NotNull(Dialogs.WaitFor("Valores válidos de 0 a 64800 segundos"));
            // An empty box is refused earlier, with the generic message instead of the range
            // message.
            Ui.Run(() => Ui.Get<TextBox>(conf, "tb_Pgm_DurPulso").Text = "");
            Ui.Click(conf, "bt_PgmSave");
            Assert.NotNull(Dialogs.WaitFor("Parâmetros inválidos"));
            Assert.Null(StandIn.WaitForLine("RX 83 01", 1));
        }

        [Fact]
        public void ResetOneAndAllSendAndReload()
        {
            Configurador conf = OpenLoaded(1);
            Ui.Click(conf, "bt_PgmDefault");
            Assert.NotNull(StandIn.WaitForLine("RX 83 03 04 00 00 00 00 01 12 34 56"));
            Assert.NotNull(StandIn.WaitForLine("RX 83 00 04 00 00 00 00 01"));
            StandIn.ClearLog();
            Ui.Click(conf, "bt_PgmAllDefault");
            Assert.NotNull(StandIn.WaitForLine("RX 83 04 04 00 00 00 00 00 12 34 56"));
            Assert.NotNull(StandIn.WaitForLine("RX 83 00 04 00 00 00 00 01"));
        }
    }
}
