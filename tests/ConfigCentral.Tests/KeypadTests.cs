/*
 * Tests the Teclados tab of a Configurador. Each test logs in, loads a keypad through OpenLoaded
 * and clears the log. It then clicks one tab button and waits for either the frames the panel
 * process reports receiving or an error dialog. Load, save, pair, unpair, single default and
 * all-default are covered. One test also checks that a refused unpair leaves no trace in the next
 * save.
 */
using System.Windows.Forms;
using Xunit;

namespace ConfigCentral.Tests
{
    [Collection("Program")]
    public class KeypadTests
    {
        public KeypadTests() { Dialogs.Clear(); StandIn.ClearLog(); }

        /// <summary>Logs in, shows the Teclados tab (the replies' follow-ups click only on a visible tab) and loads
        /// the keypad of combo index (the panel's keypad index+1: this model has no onboard keypad).</summary>
        static Configurador OpenLoaded(int index)
        {
            Configurador conf = Login.Open();
            Ui.Run(() => { Ui.Get<TabControl>(conf, "tabControlConf").SelectedTab = Ui.Get<TabPage>(conf, "tabKeypad"); conf.keypadID = index; });
            Ui.Click(conf, "b_Keypad_Load");
            // Clearing after the load leaves only the frames of the action under test in the log.
            StandIn.ClearLog();
            return conf;
        }

        [Fact]
        public void LoadShowsTheKeypadAndTheMessageLines()
        {
            Configurador conf = OpenLoaded(0);
            Assert.Equal(new object[] { true, true, false, 3, true, false, "66051", "Casa Silva", "Ligue 190" },
                Ui.Run(() => new object[] { conf.keypadEnable, conf.keypadBuzzer, conf.keypadEntryBuzzer, conf.keypadBacklight,
                    conf.keypadPart1, conf.keypadPart2, Ui.Get<MaskedTextBox>(conf, "mt_Keypad_ID").Text, conf.sisMessageLine1, conf.sisMessageLine2 }));
            // The log was cleared only after the first load, so the frame awaited below can come
            // only from this second load.
            Ui.Run(() => conf.keypadID = 1);
            Ui.Click(conf, "b_Keypad_Load");
            Assert.Equal(new object[] { false, true, 5, true, "658188" }, Ui.Run(() => new object[] { conf.keypadBuzzer, conf.keypadEntryBuzzer,
                conf.keypadBacklight, conf.keypadPart2, Ui.Get<MaskedTextBox>(conf, "mt_Keypad_ID").Text }));
            Assert.NotNull(StandIn.WaitForLine("RX 8C 00 04 00 00 00 00 02 12 34 56"));
        }

        [Fact]
        public void SaveSendsTheKeypadThenTheSystemWithTheMessageLines()
        {
            Configurador conf = OpenLoaded(1);
            Ui.Run(() => { conf.keypadBuzzer = true; conf.sisMessageLine1 = "Casa Nova"; });
            Ui.Click(conf, "b_Keypad_Save");
            // Expected after keypadBuzzer and sisMessageLine1 were changed. WaitForLine matches
            // substrings, so each expected frame may be followed by further bytes.
            Assert.NotNull(StandIn.WaitForLine("RX 8C 01 0B 00 00 00 00 02 12 34 56 4F 00 00 00 2F 00 03"));
            Assert.NotNull(StandIn.WaitForLine("RX 87 01 15 00 00 00 00 12 34 56 FF 7F 00 00 05 0A 0A 0C 01 00 01 03 04 0F 05 14 1E 02"));
            Assert.NotNull(StandIn.WaitForLine("RX 87 03 23 00 00 00 00 12 34 56 43 61 73 61 20 4E 6F 76 61 00"));
            // A short prefix: any received frame that starts with these bytes satisfies this
            // check.
            Assert.NotNull(StandIn.WaitForLine("RX 87 00"));
        }

        [Fact]
        public void PairingLocksTheTabThenSavesAndUnlocks()
        {
            Configurador conf = OpenLoaded(1);
            Ui.Click(conf, "b_Keypad_Cad");
            // Read right after the click, while pairing still holds the tab locked.
            Assert.False(Ui.Run(() => Ui.Get<GroupBox>(conf, "gb_Keypad_Param").Enabled || Ui.Get<Button>(conf, "b_Keypad_Default").Enabled));
            Assert.NotNull(StandIn.WaitForLine("RX 8C 02 04 00 00 00 00 02 12 34 56"));
            Assert.NotNull(StandIn.WaitForLine("RX 8C 01 0B 00 00 00 00 02"));
            // WaitUntil polls on the UI thread, for up to 10 s, until the re-enabled controls and
            // the reset progress bar are all seen.
            Assert.True(Ui.WaitUntil(() => Ui.Get<GroupBox>(conf, "gb_Keypad_Message").Enabled && Ui.Get<Button>(conf, "b_Keypad_AllDefault").Enabled
                && Ui.Get<ProgressBar>(conf, "pb_Keypad_Cad").Value == 0));
        }

        [Fact]
        public void PairingAlreadyRegisteredDeviceIsReportedAndNotSaved()
        {
            Configurador conf = OpenLoaded(3);
            Ui.Click(conf, "b_Keypad_Cad");
            Assert.Equal("Erro", Dialogs.WaitFor("já está cadastrado no teclado sem fio número 2.").Caption);
            // The save frames awaited in the other tests start with 8C 01, so seeing none within
            // one second means nothing was saved.
            Assert.Null(StandIn.WaitForLine("RX 8C 01", 1));
        }

        [Fact]
        public void UnpairSavesAZeroDeviceId()
        {
            Configurador conf = OpenLoaded(1);
            Ui.Click(conf, "b_Keypad_Descad");
            Assert.NotNull(StandIn.WaitForLine("RX 8C 01 0E 00 00 00 00 02 12 34 56 CF 00 00 00 2D 00 03 00 00 00"));
        }

        [Fact]
        public void RefusedUnpairIsNotCarriedByTheNextSave()
        {
            // Unlike OpenLoaded, no load comes before the unpair here; the test expects the panel
            // to refuse it.
            Configurador conf = Login.Open();
            Ui.Run(() => { Ui.Get<TabControl>(conf, "tabControlConf").SelectedTab = Ui.Get<TabPage>(conf, "tabKeypad"); conf.keypadID = 1; });
            Ui.Click(conf, "b_Keypad_Descad");
            Assert.NotNull(Dialogs.WaitFor("Parâmetros inválidos"));
            Ui.Click(conf, "b_Keypad_Load");
            StandIn.ClearLog();
            Ui.Click(conf, "b_Keypad_Save");
            // Carries the same 0B byte as an ordinary save, not the 0E awaited in
            // UnpairSavesAZeroDeviceId.
            Assert.NotNull(StandIn.WaitForLine("RX 8C 01 0B 00 00 00 00 02 12 34 56 4F 00 00 00 2D 00 03"));
            Assert.Null(StandIn.WaitForLine("RX 8C 01 0E", 1));
        }

        [Fact]
        public void DefaultResetsTheSelectedKeypadAndReloads()
        {
            Configurador conf = OpenLoaded(1);
            Ui.Click(conf, "b_Keypad_Default");
            Assert.NotNull(StandIn.WaitForLine("RX 8C 04 04 00 00 00 00 02 12 34 56"));
            Assert.NotNull(StandIn.WaitForLine("RX 8C 00 04 00 00 00 00 02"));
        }

        [Fact]
        public void AllDefaultResetsEveryKeypadAndReloads()
        {
            Configurador conf = OpenLoaded(0);
            Ui.Click(conf, "b_Keypad_AllDefault");
            Assert.NotNull(StandIn.WaitForLine("RX 8C 05 04 00 00 00 00 00 12 34 56"));
            // The reload is expected for the keypad chosen by OpenLoaded(0).
            Assert.NotNull(StandIn.WaitForLine("RX 8C 00 04 00 00 00 00 01"));
        }
    }
}
