/*
 * Exercises the Sirenes tab. OpenLoaded logs in, selects the tab, sets bellID, clicks Load and
 * then clears PanelStandIn's log, so each test sees only frames caused by its own action. The
 * checks read bound properties, the priority grid, the feedback label and raw RX frames. Siren
 * commands 0x8B carry the siren index at offset 7, followed by the password 12 34 56 (BCD of
 * 123456). Their length byte counts index, password and data, so a plain get has 04.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace ConfigCentral.Tests
{
    [Collection("Program")]
    public class BellTests
    {
        public BellTests() { Dialogs.Clear(); StandIn.ClearLog(); }

        /// <summary>Logs in, shows the Sirenes tab (the reply's reload clicks Load only on a visible tab) and loads the siren.</summary>
        static Configurador OpenLoaded(int bell)
        {
            Configurador conf = Login.Open();
            Ui.Run(() => { Ui.Get<TabControl>(conf, "tabControlConf").SelectedTab = Ui.Get<TabPage>(conf, "tabBell"); conf.bellID = bell; });
            Ui.Click(conf, "b_Bell_Load");
            StandIn.ClearLog();
            return conf;
        }

        static string Feedback(Configurador conf) => Ui.Run(() => Ui.Get<Label>(conf, "lb_Feedback").Text);

        /// <summary>
        /// Reads the first cell of each priority row, from top to bottom.
        /// </summary>
        static string[] Order(Configurador conf) => Ui.Run(() =>
            Ui.Get<DataGridView>(conf, "datagrid_BellPrio").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value).ToArray());

        [Fact]
        public void LoadShowsEachSirenAndThePriorityOrder()
        {
            Configurador conf = OpenLoaded(0);
            Assert.Equal(new object[] { true, true, false, true, 0, false, true },
                Ui.Run(() => new object[] { conf.bellEnable, conf.bellEmbeddedEnabled, conf.bellBeep, conf.bellOnboardPrio, conf.bellPartition,
                    conf.bellCadEnable, Ui.Get<ComboBox>(conf, "cb_Bell_Embedded").Visible }));
            Assert.Equal(new[] { "Sirene 3", "Sirene 1", "Sirene 4", "Sirene 2" }, Order(conf));
            Ui.Run(() => conf.bellID = 1);
            Ui.Click(conf, "b_Bell_Load");
            Assert.Equal(new object[] { true, true, true, 1, true, "1193046", "Sirene sem fio" },
                Ui.Run(() => new object[] { conf.bellEnable, conf.bellBeep, conf.bellSupervision, conf.bellPartition, conf.bellCadEnable,
                    Ui.Get<MaskedTextBox>(conf, "mt_Bell_ID").Text, Ui.Get<MaskedTextBox>(conf, "mt_Bell_Type").Text }));
            Assert.Equal("Comando executado com sucesso.", Feedback(conf));
        }

        [Fact]
        public void DraggedOrderIsSavedWithTheSiren()
        {
            Configurador conf = OpenLoaded(0);
            Ui.Run(() =>
            {
                DataGridView grid = Ui.Get<DataGridView>(conf, "datagrid_BellPrio");
                // Row 3 is dropped on row 0. DragEventArgs takes screen coordinates, hence the
                // PointToScreen, while MouseEventArgs takes grid coordinates.
                Rectangle from = grid.GetRowDisplayRectangle(3, false), to = grid.GetRowDisplayRectangle(0, false);
                Ui.Call(conf, "datagrid_BellPrio_MouseDown", grid, new MouseEventArgs(MouseButtons.Left, 1, from.X + 5, from.Y + 5, 0));
                Point drop = grid.PointToScreen(new Point(to.X + 5, to.Y + 5));
                Ui.Call(conf, "datagrid_BellPrio_DragDrop", grid, new DragEventArgs(new DataObject(grid.Rows[3]), 0, drop.X, drop.Y, DragDropEffects.Move, DragDropEffects.Move));
            });
            // The bottom siren moves to the top, so 3,1,4,2 becomes 2,3,1,4.
            Assert.Equal(new[] { "Sirene 2", "Sirene 3", "Sirene 1", "Sirene 4" }, Order(conf));
            Ui.Click(conf, "b_Bell_Save");
            // Saving sends 8B 01 with len 0E (index 00, password and 10 data bytes), then reloads
            // siren 0 with 8B 00.
            Assert.NotNull(StandIn.WaitForLine("RX 8B 01 0E 00 00 00 00 00 12 34 56 DF 00 00 00 F9 00 86 57 00 00"));
            Assert.NotNull(StandIn.WaitForLine("RX 8B 00 04 00 00 00 00 00 12 34 56"));
        }

        [Fact]
        public void PairingShowsHintThenSavesAndUnlocks()
        {
            // Resets NotShow under HKCU, so a value left by an earlier run does not affect the
            // hint this test waits for.
            Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Lorrevio\ConfigCentral").SetValue("NotShow", 0);
            Configurador conf = OpenLoaded(1);
            Ui.Click(conf, "b_Bell_Cad");
            // Pairing starts with 8B 02 for siren 1, and the parameter box and Default button stay
            // disabled while it runs.
            Assert.NotNull(StandIn.WaitForLine("RX 8B 02 04 00 00 00 00 01 12 34 56"));
            Assert.False(Ui.Run(() => Ui.Get<GroupBox>(conf, "gb_Bell_Param").Enabled || Ui.Get<Button>(conf, "b_Bell_Default").Enabled));
            Assert.NotNull(Dialogs.WaitFor("LED deve piscar"));
            // After the hint, the paired siren is saved with 8B 01 (len 0A). Then the controls
            // come back and the pairing bar returns to 0.
            Assert.NotNull(StandIn.WaitForLine("RX 8B 01 0A 00 00 00 00 01 12 34 56"));
            Assert.True(Ui.WaitUntil(() => Ui.Get<GroupBox>(conf, "gb_Bell_Param").Enabled && Ui.Get<Button>(conf, "b_Bell_AllDefault").Enabled
                && Ui.Get<ProgressBar>(conf, "pb_Bell_Cad").Value == 0));
        }

        [Fact]
        public void PairingAlreadyRegisteredDeviceIsReportedAndNotSaved()
        {
            Configurador conf = OpenLoaded(3);
            Ui.Click(conf, "b_Bell_Cad");
            // The pairing reply for siren 3 names siren 2 as already holding the device, so an
            // "Erro" dialog appears and no save 8B 01 follows.
            Assert.Equal("Erro", Dialogs.WaitFor("Este dispositivo já está cadastrado na sirene sem fio número 2.").Caption);
            Assert.Null(StandIn.WaitForLine("RX 8B 01", 1));
        }

        [Fact]
        public void UnansweredPairingTimesOutWithErrorFeedback()
        {
            Configurador conf = OpenLoaded(4);
            // A smaller Maximum lets the pairing bar fill in fewer steps before the failure is
            // reported.
            Ui.Run(() => Ui.Get<ProgressBar>(conf, "pb_Bell_Cad").Maximum = 4);
            Ui.Click(conf, "b_Bell_Cad");
            Assert.True(Ui.WaitUntil(() => Ui.Get<ComboBox>(conf, "cb_Bell").Enabled && Feedback(conf) == "Falha ao executar o comando."));
            // After the timeout, the controls that were disabled during pairing are enabled again.
            Assert.True(Ui.Run(() => Ui.Get<GroupBox>(conf, "gb_Bell_Param").Enabled && Ui.Get<Button>(conf, "b_Bell_Default").Enabled));
        }

        [Fact]
        public void UnpairSendsZeroDeviceId()
        {
            Configurador conf = OpenLoaded(1);
            Ui.Click(conf, "b_Bell_Descad");
            // Unpairing is a save, 8B 01 with len 0E like the save of siren 0, not a command of
            // its own.
            Assert.NotNull(StandIn.WaitForLine("RX 8B 01 0E 00 00 00 00 01 12 34 56 67 01 00 00 07 00 00 00 01 00"));
        }

        [Fact]
        public void ResetOneAndAllSendAndReload()
        {
            Configurador conf = OpenLoaded(1);
            Ui.Click(conf, "b_Bell_Default");
            // Default resets one siren with 8B 04 on index 01, then reloads that siren.
            Assert.NotNull(StandIn.WaitForLine("RX 8B 04 04 00 00 00 00 01 12 34 56"));
            Assert.NotNull(StandIn.WaitForLine("RX 8B 00 04 00 00 00 00 01"));
            // Cleared so the second reload wait cannot match the first reload's line.
            StandIn.ClearLog();
            Ui.Click(conf, "b_Bell_AllDefault");
            // Reset all uses 8B 05 with index 00 rather than the selected siren's index, and it
            // still reloads siren 1.
            Assert.NotNull(StandIn.WaitForLine("RX 8B 05 04 00 00 00 00 00 12 34 56"));
            Assert.NotNull(StandIn.WaitForLine("RX 8B 00 04 00 00 00 00 01"));
        }
    }
}
