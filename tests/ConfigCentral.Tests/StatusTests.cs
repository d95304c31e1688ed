/*
 * Presses Status Load and checks the three status grids (zones, sirens and keypads) for cell text
 * and back colours. The colours are the ones the grids use for an open zone (red), a bypassed zone
 * (blue) and, as here, a 95 % reading (green).
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace ConfigCentral.Tests
{
    [Collection("Program")]
    public class StatusTests
    {
        public StatusTests() { Dialogs.Clear(); StandIn.ClearLog(); }

        static readonly Color Red = Color.FromArgb(240, 185, 190), Blue = Color.FromArgb(207, 210, 252), Green = Color.FromArgb(217, 252, 207);

        /// <summary>
        /// Reads a cell's value as text on the UI thread; a cell with no value throws here.
        /// </summary>
        static string Cell(DataGridView g, int row, int col) => Ui.Run(() => g.Rows[row].Cells[col].Value.ToString());
        static Color Back(DataGridView g, int row, int col) => Ui.Run(() => g.Rows[row].Cells[col].Style.BackColor);

        [Fact]
        public void RefreshFillsTheThreeGridsWithColours()
        {
            Configurador conf = Login.Open();
            Ui.Click(conf, "bt_StatusLoad");
            DataGridView zonas = Ui.Get<DataGridView>(conf, "dgv_StatusZonas");
            // StandIn reports two zones.
            Assert.Equal(2, Ui.Run(() => zonas.Rows.Count));
            Assert.Equal("ABERTA", Cell(zonas, 0, 2));
            Assert.Equal(Red, Back(zonas, 0, 2));
            Assert.Equal("DISPAROU", Cell(zonas, 1, 3));
            Assert.Equal("ANULADA", Cell(zonas, 1, 5));
            Assert.Equal(Blue, Back(zonas, 1, 5));
            Assert.Equal("-45 dBm", Cell(zonas, 0, 6));
            Assert.Equal("95 %", Cell(zonas, 1, 8));
            Assert.Equal(Green, Back(zonas, 1, 8));
            DataGridView sirenes = Ui.Get<DataGridView>(conf, "dgv_StatusSirenes");
            // The siren grid uses the same percent format as the zone grid.
            Assert.Equal("100 %", Cell(sirenes, 0, 7));
            DataGridView teclados = Ui.Get<DataGridView>(conf, "dgv_StatusTeclados");
            // Keypad voltages are shown with one decimal and a "V" unit.
            Assert.Equal("2.8 V", Cell(teclados, 1, 6));
            Assert.Equal("Comando executado com sucesso.", Ui.Run(() => Ui.Get<Label>(conf, "lb_Feedback").Text));
        }
    }
}
