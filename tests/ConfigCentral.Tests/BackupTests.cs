/*
 * Drives backup and restore on the Configurador window against PanelStandIn. It checks the file
 * written, the dialog texts and the RX lines PanelStandIn logs for each frame it receives. The
 * constructor empties the recorded dialogs and that log first, so each wait matches only output of
 * the running test. Sharing the "Program" collection with BellTests stops xUnit from running the
 * two classes in parallel.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ConfigCentral.Tests
{
    [Collection("Program")]
    public class BackupTests
    {
        public BackupTests() { Dialogs.Clear(); StandIn.ClearLog(); }

        /// <summary>
        /// Deletes a file left by an earlier run (File.Delete ignores a missing file), so the
        /// checks read only this test's output.
        /// </summary>
        static string Arquivo(string nome) { string p = Path.Combine(Path.GetTempPath(), nome); File.Delete(p); return p; }

        [Fact]
        public void BackupWritesInfoAndOneLinePerRecord()
        {
            Configurador conf = Login.Open();
            string path = Arquivo("cc-backup.bak");
            // 000000 is sent as the BCD bytes 00 00 00, which follow index 01 in the user read
            // checked below.
            Ui.Run(() => Ui.Get<TextBox>(conf, "tb_Bck_Senha").Text = "000000");
            Dialogs.ChooseFile(path);
            Ui.Click(conf, "bt_Bck_Gerar", 180);
            Assert.NotNull(Dialogs.WaitFor("Backup gerado com sucesso"));
            // Split('"')[3] takes the typebck value from the pieces {, typebck, :, value. Distinct
            // keeps first-seen order, so the expected list also fixes the order of the groups in
            // the file. A trailing newline would leave an empty last line, on which [3] throws.
            string[] lines = File.ReadAllText(path).Split('\n');
            Assert.StartsWith("{\"typebck\":\"Info\",\"mac\":\"00:1A:2B:3C:4D:5E\",\"ip\":\"127.0.0.1\",\"modelo\":\"CWR-32i\",", lines[0]);
            Assert.Contains("\"backup\":[\"zonas\",\"particoes\",\"usuarios\",\"pgm\",\"sirenes\",\"keypads\",\"sistema\",\"monitoramento\",\"rede\",\"horario\"]", lines[0]);
            // 32 zones, 2 partitions, 4 PGMs, 32 users, 5 sirens, 4 keypads, 2 system, 13 monitoring, 2 time, 1 network
            Assert.Equal(new[] { "Info", "Zona", "Particao", "Pgm", "Usuario", "Sirene", "Keypad", "Sistema", "Monitoramento", "Horario", "Rede" },
                lines.Select(l => l.Split('"')[3]).Distinct());
            // The Info line plus the 97 records counted above: 32+2+4+32+5+4+2+13+2+1.
            Assert.Equal(98, lines.Length);
            // The installer (user 1) is read with the installer's password typed for the backup.
            Assert.NotNull(StandIn.WaitForLine("RX 82 00 04 00 00 00 00 01 00 00 00"));
            // Integer division gives 100 only when Value equals Maximum; a Value of 97 with a
            // Maximum of 98 gives 98.
            Assert.Equal(100, Ui.Run(() => Ui.Get<ProgressBar>(conf, "pb_Bck_Andamento").Value * 100 / Ui.Get<ProgressBar>(conf, "pb_Bck_Andamento").Maximum));
        }

        [Fact]
        public void BackupPasswordOfOwnProfileIsRefused()
        {
            Configurador conf = Login.Open();
            // 123456 (BCD 12 34 56, as in the BellTests frames) must be refused before any zone
            // read 80 00 goes out.
            Ui.Run(() => Ui.Get<TextBox>(conf, "tb_Bck_Senha").Text = "123456");
            Ui.Click(conf, "bt_Bck_Gerar");
            Assert.NotNull(Dialogs.WaitFor("A senha informada não é de um usuário Instalador."));
            Assert.Null(StandIn.WaitForLine("RX 80 00", 1));
        }

        /// <summary>A file as a backup writes it: Info line, then the records in backup order.</summary>
        static string ArquivoBackup(string modelo)
        {
            string path = Arquivo("cc-restauro.bak");
            // The records hold get replies (80 00, 83 00, 85 1F, 84 00), and the Info list names
            // only these four groups.
            File.WriteAllText(path, string.Join("\n",
                "{\"typebck\":\"Info\",\"mac\":\"00:1A:2B:3C:4D:5E\",\"ip\":\"127.0.0.1\",\"modelo\":\"" + modelo + "\",\"firmware\":\"1.5.0\",\"hardware\":\"1.0\",\"backup\":[\"zonas\",\"pgm\",\"monitoramento\",\"rede\"],\"datageracao\":\"01-02-2025\"}",
                "{\"typebck\":\"Zona\",\"zona\":0,\"data\":[0x80,0x00,0x1C,0x00,0x00,0x00,0x00,0x00,0x01,0x41,0x00,0x01,0x34,0x12,0x00,0x50,0x6F,0x72,0x74,0x61,0x20,0x73,0x61,0x6C,0x61,0x00,0x00,0x00,0x00,0x00,0x00,0x03,0x00,0x00,0x00]}",
                "{\"typebck\":\"Pgm\",\"pgm\":0,\"data\":[0x83,0x00,0x12,0x00,0x00,0x00,0x00,0x00,0x01,0x2C,0x01,0x82,0x00,0x05,0x00,0x01,0x00,0x05,0x2E,0x01,0x00,0x00,0x02,0x01,0x02]}",
                "{\"typebck\":\"Monitoramento\",\"cmd\":\"GprsPIN\",\"data\":[0x85,0x1F,0x02,0x00,0x00,0x00,0x00,0xD2,0x04]}",
                "{\"typebck\":\"Rede\",\"data\":[0x84,0x00,0x13,0x00,0x00,0x00,0x00,0x00,0x32,0x01,0xA8,0xC0,0x00,0xFF,0xFF,0xFF,0x01,0x01,0xA8,0xC0,0x08,0x08,0x08,0x08,0x3C,0x00]}"));
            return path;
        }

        [Fact]
        public void RestoreSendsOnlyTheTickedGroups()
        {
            Configurador conf = Login.Open();
            Dialogs.ChooseFile(ArquivoBackup("CWR-32i"));
            Ui.Click(conf, "bt_Res_Abrir");
            // usuarios is absent from the Info list, so its box is both unticked and disabled.
            Assert.True(Ui.Run(() => conf.bckRes_zonas && conf.bckRes_pgm && conf.bckRes_rede && !conf.bckRes_usuarios && !Ui.Get<CheckBox>(conf, "cb_Res_usuarios").Enabled));
            Ui.Run(() => { conf.bckRes_pgm = false; Ui.Get<TextBox>(conf, "tb_Res_Senha").Text = "000000"; });
            // Cleared after the file is opened, so the sequence below starts at the restore's
            // first frame.
            StandIn.ClearLog();
            Ui.Click(conf, "bt_Res_Restaurar");
            Assert.NotNull(Dialogs.WaitFor("Backup restaurado com sucesso"));
            // 88 with password 00 00 00 comes first. Then one set is sent per ticked record, in
            // file order, each with its get subcommand plus one (85 1F becomes 85 20). No 83 is
            // sent, because the PGMs were unticked.
            Assert.Equal(new[] { "RX 88 00 03 00 00 00 00 00 00 00", "RX 80 01", "RX 85 20", "RX 84 01" }, StandIn.Lines.Where(l => l.StartsWith("RX")).Select(l => l.StartsWith("RX 88") ? l : l.Substring(0, 8)));
            // len 05 counts the three password bytes plus the stored D2 04.
            Assert.NotNull(StandIn.WaitForLine("RX 85 20 05 00 00 00 00 00 00 00 D2 04"));
            // 0x18 = 24 bytes: password 00 00 00, then 1F 00 00 00, then the 19 stored data bytes
            // less the last two (3C 00), so 3+4+17.
            Assert.NotNull(StandIn.WaitForLine("RX 84 01 18 00 00 00 00 00 00 00 1F 00 00 00 00 32 01 A8 C0 00 FF FF FF 01 01 A8 C0 08 08 08 08"));
        }

        [Fact]
        public void RestoreFileOfAnotherModelIsRefused()
        {
            Configurador conf = Login.Open();
            Dialogs.ChooseFile(ArquivoBackup("CWR-128"));
            Ui.Click(conf, "bt_Res_Abrir");
            Assert.NotNull(Dialogs.WaitFor("Falha, o arquivo de backup(CWR-128) não corresponde ao modelo da central atual (CWR-32i)."));
            // A refused file leaves the groups unticked and disabled; the zone box is checked as
            // the sample.
            Assert.False(Ui.Run(() => conf.bckRes_zonas || Ui.Get<CheckBox>(conf, "cb_Res_zonas").Enabled));
        }
    }
}
