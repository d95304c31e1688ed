/*
 * Fills three status grids for an alarm panel (zones, bells and keypads) from JSON objects, one
 * method per grid, each rebuilding its grid from scratch. Each method reads per-unit bitmasks,
 * skips units whose enabled bit is clear, and clones one row per remaining unit from the grid's
 * new-row template. It then colours each cell red, yellow, blue or green for a reported condition,
 * or with an alternating white/gray stripe otherwise. RSSI and battery values come from per-unit
 * arrays indexed by the bit position. Every method switches AllowUserToAddRows on before building
 * and off afterwards, on success and on failure, and reports a failure only through the log and a
 * false return.
 */
using ConfigCentral.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ConfigCentral.Controller
{
    class Status
    {
        /// <summary>
        /// Builds one row per enabled zone across 32-zone groups, taking group g's masks from the
        /// matching ZoneJson argument. Returns true when every group parsed, even if no zone was
        /// enabled. On any exception it logs and returns false, and any rows added before the
        /// failure stay in the grid.
        /// </summary>
        public static bool AlimentaTabZoneStatus(JObject ZoneJson0, JObject ZoneJson1, JObject ZoneJson2, JObject ZoneJson3, DataGridView dgv_Status, Configurador conf)
        {
            // The same palette is declared as locals in each of the three methods, so a colour
            // change has to be repeated in all of them; the light blue is only used by this
            // method's bypass column.
            Color COLOR_LIGHT_RED = Color.FromArgb(240, 185, 190);
            Color COLOR_LIGHT_YELLOW = Color.FromArgb(249, 252, 175);
            Color COLOR_LIGHT_BLUE = Color.FromArgb(207, 210, 252);
            Color COLOR_LIGHT_GREEN = Color.FromArgb(217, 252, 207);
            Color COLOR_LIGHT_GRAY = Color.FromArgb(246, 253, 251);
            Color COLOR_WHITE = Color.White;

            // Must stay true until the rows are built, because every row is cloned from the
            // new-row template. If it were false, the template would not exist and the clone
            // would throw.
            dgv_Status.AllowUserToAddRows = true;

            try
            {
                JObject ZoneJson;
                Color color;
                int val;
                // The group count is floored: 64 zones gives 2 groups, read from ZoneJson0 and
                // ZoneJson1, while fewer than 32 zones gives 0 groups, an empty grid and a true
                // result.
                int groups = conf.CentralParameters.ZonesNumber / 32;
                // Rows are cleared only after the template flag is set, so the template row exists
                // from the first clone onward.
                dgv_Status.Rows.Clear();
                for (int group = 0; group < groups; group++)
                {
                    // Groups 0 to 2 take their own object, and every group index from 3 upward
                    // reads ZoneJson3.
                    if (group == 0)
                        ZoneJson = ZoneJson0;
                    else if (group == 1)
                        ZoneJson = ZoneJson1;
                    else if (group == 2)
                        ZoneJson = ZoneJson2;
                    else
                        ZoneJson = ZoneJson3;

                    // Zone masks arrive as hex strings parsed as 32-bit values, with bit i
                    // standing for zone i+1 of the group; "0000000F" is 15 and enables zones 1 to
                    // 4. Eight hex digits fit, so bit 31 can be set. A missing key makes ToString
                    // throw, which lands in the catch.
                    int enabled = Convert.ToInt32(ZoneJson["enabled"].ToString(), 16);
                    int open = Convert.ToInt32(ZoneJson["open"].ToString(), 16);
                    int alarmed = Convert.ToInt32(ZoneJson["alarmed"].ToString(), 16);
                    int tamper = Convert.ToInt32(ZoneJson["tamper"].ToString(), 16);
                    int bypass = Convert.ToInt32(ZoneJson["bypass"].ToString(), 16);

                    for (int i = 0; i < 32; i++)
                    {
                        // Disabled zones get no row, so the grid lists only enabled zones, in
                        // ascending bit order.
                        if ((enabled & (1 << i)) == 0) continue;
                        // Cloning the template keeps the grid's column layout and cell types; the
                        // clone is filled off-grid and only added at the end of the iteration.
                        DataGridViewRow dataRow = (DataGridViewRow)dgv_Status.Rows[dgv_Status.NewRowIndex].Clone();
                        // The zone number is 1-based across groups: group 1, bit 4 gives 4 + 32 +
                        // 1 = 37.
                        dataRow.Cells[0].Value = i + (group * 32) + 1;

                        // The names, rssi_rx, rssi_tx and battery arrays are indexed by bit
                        // position within the group, not by zone number.
                        dataRow.Cells[1].Value = ZoneJson["names"][i];

                        // The stripe colour follows the parity of bit index i, not the row's
                        // position in the grid, so after skipped zones two neighbouring rows can
                        // share a shade.
                        if ((open & (1 << i)) != 0)
                            dataRow.Cells[2].Style.BackColor = COLOR_LIGHT_RED;
                        else
                            dataRow.Cells[2].Style.BackColor = (i % 2 == 0) ? COLOR_WHITE : COLOR_LIGHT_GRAY;

                        // Each flag column pairs its colour with a text: the flag's word when the
                        // bit is set, "-" when clear.
                        dataRow.Cells[2].Value = ((open & (1 << i)) != 0) ? "ABERTA" : "-";

                        if ((alarmed & (1 << i)) != 0)
                            dataRow.Cells[3].Style.BackColor = COLOR_LIGHT_RED;
                        else
                            dataRow.Cells[3].Style.BackColor = (i % 2 == 0) ? COLOR_WHITE : COLOR_LIGHT_GRAY;

                        dataRow.Cells[3].Value = ((alarmed & (1 << i)) != 0) ? "DISPAROU" : "-";

                        if ((tamper & (1 << i)) != 0)
                            dataRow.Cells[4].Style.BackColor = COLOR_LIGHT_RED;
                        else
                            dataRow.Cells[4].Style.BackColor = (i % 2 == 0) ? COLOR_WHITE : COLOR_LIGHT_GRAY;

                        dataRow.Cells[4].Value = ((tamper & (1 << i)) != 0) ? "ABERTO" : "-";

                        // Bypass is the only condition shown in blue; open, alarmed and tamper use
                        // red.
                        if ((bypass & (1 << i)) != 0)
                            dataRow.Cells[5].Style.BackColor = COLOR_LIGHT_BLUE;
                        else
                            dataRow.Cells[5].Style.BackColor = (i % 2 == 0) ? COLOR_WHITE : COLOR_LIGHT_GRAY;

                        dataRow.Cells[5].Value = ((bypass & (1 << i)) != 0) ? "ANULADA" : "-";

                        // RSSI values are positive magnitudes displayed with a leading minus: 95
                        // shows "-95 dBm" on yellow, 110 or more is red, and below 90 is green.
                        // Zero or less counts as no reading and shows "-" on the stripe colour,
                        // whatever colour was chosen above.
                        val = Convert.ToInt32(ZoneJson["rssi_rx"][i]);
                        if (val >= 110)
                            color = COLOR_LIGHT_RED;
                        else if (val >= 90 && val < 110)
                            color = COLOR_LIGHT_YELLOW;
                        else
                            color = COLOR_LIGHT_GREEN;

                        if (val > 0)
                            dataRow.Cells[6].Style.BackColor = color;
                        else
                            dataRow.Cells[6].Style.BackColor = (i % 2 == 0) ? COLOR_WHITE : COLOR_LIGHT_GRAY;

                        if (val > 0)
                            dataRow.Cells[6].Value = string.Format("-{0} dBm", val > 0 ? val.ToString() : "");
                        else
                            dataRow.Cells[6].Value = "-";

                        // The transmit RSSI uses the same thresholds and display rule, in column
                        // 7.
                        val = Convert.ToInt32(ZoneJson["rssi_tx"][i]);
                        if (val >= 110)
                            color = COLOR_LIGHT_RED;
                        else if (val >= 90 && val < 110)
                            color = COLOR_LIGHT_YELLOW;
                        else
                            color = COLOR_LIGHT_GREEN;
                        if (val > 0)
                            dataRow.Cells[7].Style.BackColor = color;
                        else
                            dataRow.Cells[7].Style.BackColor = (i % 2 == 0) ? COLOR_WHITE : COLOR_LIGHT_GRAY;

                        if (val > 0)
                            dataRow.Cells[7].Value = string.Format("-{0} dBm", val > 0 ? val.ToString() : "");
                        else
                            dataRow.Cells[7].Value = "-";

                        // Zone battery is shown as a raw percentage without conversion: 20 or more
                        // is green, 6 to 19 yellow, 1 to 5 red, and 0 or less shows "-" on the
                        // stripe colour.
                        val = Convert.ToInt32(ZoneJson["battery"][i]);
                        if (val >= 20)
                            color = COLOR_LIGHT_GREEN;
                        else if (val > 5 && val < 20)
                            color = COLOR_LIGHT_YELLOW;
                        else
                            color = COLOR_LIGHT_RED;
                        if (val > 0)
                            dataRow.Cells[8].Style.BackColor = color;
                        else
                            dataRow.Cells[8].Style.BackColor = (i % 2 == 0) ? COLOR_WHITE : COLOR_LIGHT_GRAY;

                        if (val > 0)
                            dataRow.Cells[8].Value = string.Format("{0} %", val);
                        else
                            dataRow.Cells[8].Value = "-";

                        dgv_Status.Rows.Add(dataRow);
                    }
                    // This runs after each group, clearing any selection that adding rows produced
                    // before the grid is shown.
                    dgv_Status.ClearSelection();
                }
                // Switching the flag off removes the blank template row from view once no more
                // clones are needed.
                dgv_Status.AllowUserToAddRows = false;
                return true;
            }
            catch (Exception ex)
            {
                // The flag is reset here too, so a failed parse leaves the grid without the
                // template row, like a successful one.
                Utils.Utils.Log(" Exception: " + ex.Message);
                Utils.Utils.Log("Falha ao receber informações de Status da central !");
                dgv_Status.AllowUserToAddRows = false;
                return false;
            }
        }

        /// <summary>
        /// Builds one row per enabled bell, for up to eight bells, with bit i standing for bell
        /// i+1. Returns anyEnabled, which is false both when no bell is enabled and when parsing
        /// fails, so the return value alone does not tell the two apart.
        /// </summary>
        public static bool AlimentaTabBellStatus(JObject BellJson, DataGridView dgv_Status)
        {
            Color COLOR_LIGHT_RED = Color.FromArgb(240, 185, 190);
            Color COLOR_LIGHT_YELLOW = Color.FromArgb(249, 252, 175);
            Color COLOR_LIGHT_BLUE = Color.FromArgb(207, 210, 252);
            Color COLOR_LIGHT_GREEN = Color.FromArgb(217, 252, 207);
            Color COLOR_LIGHT_GRAY = Color.FromArgb(246, 253, 251);
            Color COLOR_WHITE = Color.White;

            Color color;
            bool anyEnabled = false;

            dgv_Status.AllowUserToAddRows = true;

            try
            {
                int val = 0;
                dgv_Status.Rows.Clear();

                // Unlike the zone masks, these are read as plain numeric tokens. A missing key
                // yields a null token, which Convert.ToInt32 turns into 0; a missing "enabled"
                // therefore produces no rows and a false result.
                int ac = Convert.ToInt32(BellJson["ac"]);
                int enabled = Convert.ToInt32(BellJson["enabled"]);
                int lowbat = Convert.ToInt32(BellJson["lowbat"]);
                int open = Convert.ToInt32(BellJson["open"]);
                int _short = Convert.ToInt32(BellJson["short"]);
                int supervision = Convert.ToInt32(BellJson["supervision"]);

                for (int i = 0; i < 8; i++)
                {
                    // Units with the bit clear are skipped, and anyEnabled records whether any row
                    // was added.
                    if ((enabled & (1 << i)) == 0) continue;
                    anyEnabled = true;
                    // The row number is just i + 1, since bells have no groups.
                    DataGridViewRow dataRow = (DataGridViewRow)dgv_Status.Rows[dgv_Status.NewRowIndex].Clone();
                    dataRow.Cells[0].Value = i + 1;

                    // For ac, lowbat and supervision, a set bit means a fault and shows the text
                    // on red; a clear bit shows "OK" on the stripe colour.
                    if ((ac & (1 << i)) != 0)
                    {
                        dataRow.Cells[1].Value = "Falha";
                        dataRow.Cells[1].Style.BackColor = COLOR_LIGHT_RED;
                    }
                    else
                    {
                        dataRow.Cells[1].Value = "OK";
                        dataRow.Cells[1].Style.BackColor = (i % 2 == 0) ? COLOR_WHITE : COLOR_LIGHT_GRAY;
                    }

                    if ((lowbat & (1 << i)) != 0)
                    {
                        dataRow.Cells[2].Value = "Falha/Bateria baixa";
                        dataRow.Cells[2].Style.BackColor = COLOR_LIGHT_RED;
                    }
                    else
                    {
                        dataRow.Cells[2].Value = "OK";
                        dataRow.Cells[2].Style.BackColor = (i % 2 == 0) ? COLOR_WHITE : COLOR_LIGHT_GRAY;
                    }

                    if ((supervision & (1 << i)) != 0)
                    {
                        dataRow.Cells[3].Value = "Falha";
                        dataRow.Cells[3].Style.BackColor = COLOR_LIGHT_RED;
                    }
                    else
                    {
                        dataRow.Cells[3].Value = "OK";
                        dataRow.Cells[3].Style.BackColor = (i % 2 == 0) ? COLOR_WHITE : COLOR_LIGHT_GRAY;
                    }

                    // Open is tested before short, so a bell with both bits set shows "Aberta";
                    // "Curto" appears only when the open bit is clear.
                    if ((open & (1 << i)) != 0)
                    {
                        dataRow.Cells[4].Value = "Aberta";
                        dataRow.Cells[4].Style.BackColor = COLOR_LIGHT_RED;
                    }
                    else if ((_short & (1 << i)) != 0)
                    {
                        dataRow.Cells[4].Value = "Curto";
                        dataRow.Cells[4].Style.BackColor = COLOR_LIGHT_RED;
                    }
                    else
                    {
                        dataRow.Cells[4].Value = "OK";
                        dataRow.Cells[4].Style.BackColor = (i % 2 == 0) ? COLOR_WHITE : COLOR_LIGHT_GRAY;
                    }

                    // The same RSSI rule as for zones, but in columns 5 and 6, because bells have
                    // the extra wiring column 4. A missing rssi array throws on indexing and lands
                    // in the catch.
                    val = Convert.ToInt32(BellJson["rssi_rx"][i]);
                    if (val >= 110)
                        color = COLOR_LIGHT_RED;
                    else if (val >= 90 && val < 110)
                        color = COLOR_LIGHT_YELLOW;
                    else
                        color = COLOR_LIGHT_GREEN;
                    if (val > 0)
                        dataRow.Cells[5].Style.BackColor = color;
                    else
                        dataRow.Cells[5].Style.BackColor = (i % 2 == 0) ? COLOR_WHITE : COLOR_LIGHT_GRAY;

                    if (val > 0)
                        dataRow.Cells[5].Value = string.Format("-{0} dBm", val > 0 ? val.ToString() : "");
                    else
                        dataRow.Cells[5].Value = "-";

                    val = Convert.ToInt32(BellJson["rssi_tx"][i]);
                    if (val >= 110)
                        color = COLOR_LIGHT_RED;
                    else if (val >= 90 && val < 110)
                        color = COLOR_LIGHT_YELLOW;
                    else
                        color = COLOR_LIGHT_GREEN;
                    if (val > 0)
                        dataRow.Cells[6].Style.BackColor = color;
                    else
                        dataRow.Cells[6].Style.BackColor = (i % 2 == 0) ? COLOR_WHITE : COLOR_LIGHT_GRAY;

                    if (val > 0)
                        dataRow.Cells[6].Value = string.Format("-{0} dBm", val > 0 ? val.ToString() : "");
                    else
                        dataRow.Cells[6].Value = "-";

                    // Bell battery is converted from a raw reading as (raw − 150) × 2. Raw 160
                    // gives 20 % (green), 155 gives 10 % (yellow) and 152 gives 4 % (red). Raw 150
                    // or below gives 0 or less, shown as "-".
                    val = (Convert.ToInt32(BellJson["battery"][i]) - 150) * 2;
                    if (val >= 20)
                        color = COLOR_LIGHT_GREEN;
                    else if (val > 5 && val < 20)
                        color = COLOR_LIGHT_YELLOW;
                    else
                        color = COLOR_LIGHT_RED;
                    if (val > 0)
                        dataRow.Cells[7].Style.BackColor = color;
                    else
                        dataRow.Cells[7].Style.BackColor = (i % 2 == 0) ? COLOR_WHITE : COLOR_LIGHT_GRAY;

                    if (val > 0)
                        dataRow.Cells[7].Value = string.Format("{0} %", val);
                    else
                        dataRow.Cells[7].Value = "-";

                    dgv_Status.Rows.Add(dataRow);
                }
                // Selection is cleared once after all eight bits, and the template row is hidden
                // again before returning.
                dgv_Status.ClearSelection();
                dgv_Status.AllowUserToAddRows = false;
                return anyEnabled;
            }
            catch (Exception ex)
            {
                // The same failure handling as the zone method: log, hide the template row and
                // return false.
                Utils.Utils.Log(" Exception: " + ex.Message);
                Utils.Utils.Log("Falha ao receber informações de Status das sirenes !");
                dgv_Status.AllowUserToAddRows = false;
                return false;
            }
        }

        /// <summary>
        /// Builds keypad rows the same way as bell rows, but without the open/short column, so RSSI
        /// sits in columns 4 and 5 and battery in column 6. It returns anyEnabled with the same
        /// meaning as the bell method.
        /// </summary>
        public static bool AlimentaTabKeypadStatus(JObject KeypadJson, DataGridView dgv_Status)
        {
            Color COLOR_LIGHT_RED = Color.FromArgb(240, 185, 190);
            Color COLOR_LIGHT_YELLOW = Color.FromArgb(249, 252, 175);
            Color COLOR_LIGHT_BLUE = Color.FromArgb(207, 210, 252);
            Color COLOR_LIGHT_GREEN = Color.FromArgb(217, 252, 207);
            Color COLOR_LIGHT_GRAY = Color.FromArgb(246, 253, 251);
            Color COLOR_WHITE = Color.White;

            Color color;
            bool anyEnabled = false;

            dgv_Status.AllowUserToAddRows = true;

            try
            {
                int val = 0;
                dgv_Status.Rows.Clear();

                // Missing mask keys read as 0 here too, so an absent "enabled" gives an empty grid
                // and false.
                int ac = Convert.ToInt32(KeypadJson["ac"]);
                int enabled = Convert.ToInt32(KeypadJson["enabled"]);
                int lowbat = Convert.ToInt32(KeypadJson["lowbat"]);
                int supervision = Convert.ToInt32(KeypadJson["supervision"]);

                for (int i = 0; i < 8; i++)
                {
                    if ((enabled & (1 << i)) == 0) continue;
                    anyEnabled = true;

                    DataGridViewRow dataRow = (DataGridViewRow)dgv_Status.Rows[dgv_Status.NewRowIndex].Clone();
                    dataRow.Cells[0].Value = i + 1;

                    if ((ac & (1 << i)) != 0)
                    {
                        dataRow.Cells[1].Value = "Falha";
                        dataRow.Cells[1].Style.BackColor = COLOR_LIGHT_RED;
                    }
                    else
                    {
                        dataRow.Cells[1].Value = "OK";
                        dataRow.Cells[1].Style.BackColor = (i % 2 == 0) ? COLOR_WHITE : COLOR_LIGHT_GRAY;
                    }

                    if ((lowbat & (1 << i)) != 0)
                    {
                        dataRow.Cells[2].Value = "Falha/Bateria baixa";
                        dataRow.Cells[2].Style.BackColor = COLOR_LIGHT_RED;
                    }
                    else
                    {
                        dataRow.Cells[2].Value = "OK";
                        dataRow.Cells[2].Style.BackColor = (i % 2 == 0) ? COLOR_WHITE : COLOR_LIGHT_GRAY;
                    }

                    if ((supervision & (1 << i)) != 0)
                    {
                        dataRow.Cells[3].Value = "Falha";
                        dataRow.Cells[3].Style.BackColor = COLOR_LIGHT_RED;
                    }
                    else
                    {
                        dataRow.Cells[3].Value = "OK";
                        dataRow.Cells[3].Style.BackColor = (i % 2 == 0) ? COLOR_WHITE : COLOR_LIGHT_GRAY;
                    }

                    val = Convert.ToInt32(KeypadJson["rssi_rx"][i]);
                    if (val >= 110)
                        color = COLOR_LIGHT_RED;
                    else if (val >= 90 && val < 110)
                        color = COLOR_LIGHT_YELLOW;
                    else
                        color = COLOR_LIGHT_GREEN;
                    if (val > 0)
                        dataRow.Cells[4].Style.BackColor = color;
                    else
                        dataRow.Cells[4].Style.BackColor = (i % 2 == 0) ? COLOR_WHITE : COLOR_LIGHT_GRAY;

                    if (val > 0)
                        dataRow.Cells[4].Value = string.Format("-{0} dBm", val > 0 ? val.ToString() : "");
                    else
                        dataRow.Cells[4].Value = "-";

                    val = Convert.ToInt32(KeypadJson["rssi_tx"][i]);
                    if (val >= 110)
                        color = COLOR_LIGHT_RED;
                    else if (val >= 90 && val < 110)
                        color = COLOR_LIGHT_YELLOW;
                    else
                        color = COLOR_LIGHT_GREEN;
                    if (val > 0)
                        dataRow.Cells[5].Style.BackColor = color;
                    else
                        dataRow.Cells[5].Style.BackColor = (i % 2 == 0) ? COLOR_WHITE : COLOR_LIGHT_GRAY;

                    if (val > 0)
                        dataRow.Cells[5].Value = string.Format("-{0} dBm", val > 0 ? val.ToString() : "");
                    else
                        dataRow.Cells[5].Value = "-";

                    // The colour thresholds test the raw battery value, while the text shows a
                    // voltage of raw × 2 / 100. Raw 650 shows "13 V" and raw 625 shows "12.5 V",
                    // using the current culture's decimal separator.
                    val = Convert.ToInt32(KeypadJson["battery"][i]);
                    if (val >= 20)
                        color = COLOR_LIGHT_GREEN;
                    else if (val > 5 && val < 20)
                        color = COLOR_LIGHT_YELLOW;
                    else
                        color = COLOR_LIGHT_RED;
                    if (val > 0)
                        dataRow.Cells[6].Style.BackColor = color;
                    else
                        dataRow.Cells[6].Style.BackColor = (i % 2 == 0) ? COLOR_WHITE : COLOR_LIGHT_GRAY;

                    if (val > 0)
                        dataRow.Cells[6].Value = string.Format("{0} V", val * 2 / 100.0f);
                    else
                        dataRow.Cells[6].Value = "-";
                    dgv_Status.Rows.Add(dataRow);
                }
                dgv_Status.ClearSelection();
                dgv_Status.AllowUserToAddRows = false;

                return anyEnabled;
            }
            catch (Exception ex)
            {
                // Logs and hides the template row like the other methods, then returns false.
                Utils.Utils.Log(" Exception: " + ex.Message);
                Utils.Utils.Log("Falha ao receber informações de Status das sirenes !");
                dgv_Status.AllowUserToAddRows = false;
                return false;
            }
        }

    }
}
