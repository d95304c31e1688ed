/*
 * Exercises the Partições tab: loading a chosen partition, saving edits, the checks that refuse
 * bad input, the two resets and the walk test. Every request frame carries the partition number
 * followed by the password bytes 12 34 56 packed from "123456", e.g. "... 00 01 12 34 56" for
 * partition 1. The refusal tests wait one second for a set frame ("RX 81 01") and expect none.
 */
using System.Windows.Forms;
using Xunit;

namespace ConfigCentral.Tests
{
    [Collection("Program")]
    public class ParticoesTests
    {
        public ParticoesTests() { Dialogs.Clear(); StandIn.ClearLog(); }

        /// <summary>Logs in, shows the Partições tab (the reply's reload clicks Load only on a visible tab) and loads the partition.</summary>
        static Configurador OpenLoaded(int particao)
        {
            Configurador conf = Login.Open();
            // The ID is set before the click so that Load asks for that partition.
            Ui.Run(() => { Ui.Get<TabControl>(conf, "tabControlConf").SelectedTab = Ui.Get<TabPage>(conf, "tabParticoes"); conf.particoesID = particao; });
            Ui.Click(conf, "bt_ParticoesLoad");
            StandIn.ClearLog();
            return conf;
        }

        [Fact]
        public void LoadShowsPartitionTimesDaysAccountAndName()
        {
            Configurador conf = OpenLoaded(1);
            // Assert.Equal on object arrays also compares element types, so text fields must stay
            // strings and the mode fields ints; "20" would not match 20.
            Assert.Equal(new object[] { "Garagem", "ABCD", "20", "30", "23:00", "09:30", "17:45", "150", 3, 6, 3, "06:00", true, true, true },
                Ui.Run(() => new object[] { conf.partNome, conf.partConta, conf.partTempoEntrada1, conf.partTempoSaida, conf.partHorAutoArme,
                    conf.partInicioAutoArme, conf.partTerminoAutoArme, conf.partPeriodoInatAutoArme, conf.partModoAutoArmeHor,
                    conf.partModoAutoArmeInat, conf.partAutoBypassAlarms, conf.partHorAutoDesarme, conf.partTimeDay_0, conf.partIdleDay_6, conf.partPart_p1 }));
            Assert.Equal("Comando executado com sucesso.", Ui.Run(() => Ui.Get<Label>(conf, "lb_Feedback").Text));
        }

        [Fact]
        public void SaveSendsEditedFieldsAndReloads()
        {
            Configurador conf = OpenLoaded(0);
            // The auto-arm time is typed as four digits, HHMM. "2145" reaches the frame as 15 2D,
            // that is 21 and 45.
            Ui.Run(() => { conf.partNome = "Loja"; conf.partHorAutoArme = "2145"; conf.partDisarmDay_0 = true; });
            Ui.Click(conf, "bt_ParticoesSave");
            // The new name is followed by zero bytes that fill its fixed width in the frame.
            Assert.NotNull(StandIn.WaitForLine("RX 81 01 36 00 00 00 00 00 12 34 56 FF FF 0F 00 01 31 32 33 34 1E 00 2D 00 3C 00 0A 00 15 2D 08 00 12 00 3C 03 01 00 02 4C 6F 6A 61 00 00 00 00 00 00 00 00 00 00 00 00 05 3E 41 07 0F 3F"));
            Assert.NotNull(StandIn.WaitForLine("RX 81 00 04 00 00 00 00 00 12 34 56"));
        }

        [Fact]
        public void BadAutoArmTimeIsRefusedAndNothingSent()
        {
            Configurador conf = OpenLoaded(0);
            // Hour 25 must fail validation before anything is sent.
            Ui.Run(() => conf.partHorAutoArme = "2500");
            Ui.Click(conf, "bt_ParticoesSave");
            Assert.Equal("Falha na informação", Dialogs.WaitFor("Horário inválido").Caption);
            Assert.Null(StandIn.WaitForLine("RX 81 01", 1));
        }

        [Fact]
        public void ShortAccountIsRefused()
        {
            Configurador conf = OpenLoaded(0);
            // The account needs four characters, and "12" has two.
            Ui.Run(() => conf.partConta = "12");
            Ui.Click(conf, "bt_ParticoesSave");
            Assert.NotNull(Dialogs.WaitFor("O campo 'Conta' deve conter 4"));
            Assert.Null(StandIn.WaitForLine("RX 81 01", 1));
        }

        [Fact]
        public void ResetOneAndAllSendAndReload()
        {
            Configurador conf = OpenLoaded(1);
            Ui.Click(conf, "bt_ParticoesReset");
            Assert.NotNull(StandIn.WaitForLine("RX 81 04 04 00 00 00 00 01 12 34 56"));
            // Resetting one partition is followed by a reload of that same partition.
            Assert.NotNull(StandIn.WaitForLine("RX 81 00 04 00 00 00 00 01"));
            StandIn.ClearLog();
            Ui.Click(conf, "bt_ParticoesResetAll");
            Assert.NotNull(StandIn.WaitForLine("RX 81 05 04 00 00 00 00 00 12 34 56"));
            // After a reset of all partitions, the reload still asks for partition 1, the one
            // selected.
            Assert.NotNull(StandIn.WaitForLine("RX 81 00 04 00 00 00 00 01"));
        }

        [Fact]
        public void WalkTestOnAndOffShowMessages()
        {
            Configurador conf = OpenLoaded(0);
            Ui.Click(conf, "bt_ParticoesWalkTestOn");
            // The last byte is 01 to start the walk test and 00 to end it.
            Assert.NotNull(StandIn.WaitForLine("RX 81 03 05 00 00 00 00 00 12 34 56 01"));
            Assert.NotNull(Dialogs.WaitFor("O modo de teste dos sensores foi iniciado."));
            Ui.Click(conf, "bt_ParticoesWalkTestOff");
            Assert.NotNull(StandIn.WaitForLine("RX 81 03 05 00 00 00 00 00 12 34 56 00"));
            Assert.NotNull(Dialogs.WaitFor("O modo de teste dos sensores foi encerrado."));
        }
    }
}
