/*
 * Saves a chosen set of alarm-central settings to a backup file and restores them from it,
 * reporting progress and results on the Configurador form. For a backup, inicializa_Backup_Central
 * sizes the progress bar, clears the static dataResultBckStr buffer, writes an Info header line
 * and then runs the form's backup_*Load step for each selected section. The public
 * backupGravaResult* methods each append JSON objects, one per line, to that same buffer and
 * advance the bar. The buffer is written to disk only after every selected step has returned true.
 * For a restore, OpenFileName picks a file and trataRestauroInfo checks its model and flags the
 * sections it contains; inicializa_Restauro_Central then replays the records through the form's
 * restore_*Save methods, with the installer and master users held back until the end.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ConfigCentral.Controller
{
    /// <summary>
    /// All members are static and share one record buffer, so two backups that overlap in time
    /// would reset and mix each other's records.
    /// </summary>
    class Backup
    {
        private static byte[] CRYPTO_KEY       = new byte[16] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        /// <summary>
        /// Accumulates the backup as newline-separated JSON objects between the reset in
        /// inicializa_Backup_Central and the file write. Every backupGravaResult* method appends to
        /// it, so any record appended after the reset ends up in the file.
        /// </summary>
        private static string dataResultBckStr;

        /// <summary>
        /// Turns the backup text into the bytes that go to disk, using the machine's default text
        /// encoding. decryptography must use the same encoding, or non-ASCII text, such as from the
        /// form's text boxes, may not read back the same on a machine with a different default.
        /// </summary>
        private static byte[] encryptography(string strLine)
        {
            byte[] data;

            data = System.Text.Encoding.Default.GetBytes(strLine);

            return (data);
        }

        /// <summary>
        /// Inverse of encryptography: decodes the file bytes with Encoding.Default into the text
        /// that the restore code then splits on '\n' and parses line by line.
        /// </summary>
        public static string decryptography(byte[] dataResult)
        {
            string dados;

            dados = System.Text.Encoding.Default.GetString(dataResult);

            return (dados);
        }


        /// <summary>
        /// Asks the user where to save the backup and returns the chosen path, or String.Empty if
        /// the dialog is cancelled. It does not create the file.
        /// </summary>
        public static String SaveFileName(Configurador conf)
        {
            string pathFileName = String.Empty;

            // Resets the backup progress bar to zero steps before the dialog opens, so any earlier
            // run's progress is cleared.
            conf.InitializeBackupProgressBar(0);

            using (SaveFileDialog saveFile = new SaveFileDialog())
            {
                saveFile.FileName = "Document";
                // The suggested name is built from the form's MAC, IP, model, firmware and
                // hardware fields and today's date in dd-MM-yyyy form.
                saveFile.FileName = "Backup_" + conf.tbMac.Text + "_" + conf.tbIp.Text + "_" + conf.geralModelo + "_FW" + conf.tbFw.Text + "_HW" + conf.tbHw.Text + "_" + DateTime.Now.ToString("dd-MM-yyyy");
                // Colons, such as those in MAC or IPv6 text, are turned into dots because Windows
                // does not allow ':' in file names.
                saveFile.FileName = saveFile.FileName.Replace(':', '.');
                saveFile.DefaultExt = ".bck";
                saveFile.Filter = "Backup files (.bak)|*.bak";
                saveFile.RestoreDirectory = false;
                saveFile.Title = "Defina o nome e local do arquivo .bak";

                // Only an OK result sets the path, so a cancelled dialog leaves the empty string
                // for the caller to test.
                if (saveFile.ShowDialog() == DialogResult.OK)
                {
                    pathFileName = saveFile.FileName;
                }
            }

            return pathFileName;
        }

        /// <summary>
        /// Runs a full backup of the sections flagged in OpBackup into pathFileName. The steps run
        /// in a fixed order: size the progress bar, reset the buffer, write the Info header, run
        /// each selected load step, then write the file. The first step that fails stops the run
        /// through erroBackupCentral, and no file is written.
        /// </summary>
        public static void inicializa_Backup_Central(Configurador conf, BackupParameters OpBackup, String pathFileName, object sender, EventArgs e)
        {
            try
            {
                // With no section selected there is nothing to write, so it returns before the
                // progress bar or cursor are touched.
                if (OpBackup ==BackupParameters.None) return;

                // numTotLop is the number of progress steps expected. Each backupGravaResult* call
                // advances the bar once per record, so these counts have to match how many records
                // the load steps produce.
                int numTotLop = 0;
                if ((OpBackup & BackupParameters.Zones) != 0)           numTotLop += conf.CentralParameters.ZonesNumber;
                if ((OpBackup & BackupParameters.Partitions) != 0)      numTotLop += conf.CentralParameters.PartitionsNumber;
                if ((OpBackup & BackupParameters.Users) != 0)           numTotLop += conf.CentralParameters.UsersNumber;
                if ((OpBackup & BackupParameters.PGMs) != 0)            numTotLop += conf.CentralParameters.PGMsNumber;
                if ((OpBackup & BackupParameters.Bells) != 0)           numTotLop += conf.CentralParameters.BellsNumber;
                if ((OpBackup & BackupParameters.Keypads) != 0)         numTotLop += conf.CentralParameters.KeypadsNumber;
                if ((OpBackup & BackupParameters.System) != 0)
                {
                    numTotLop += 1;
                    // The System section always counts one record, plus a second one unless the
                    // model is CWR-32 with firmware at or below 784. For example, CWR-32 at 784
                    // gives 1 step, CWR-32 at 785 gives 2, and any other model gives 2. This
                    // second step matches the optional message-line record in
                    // backupGravaResultGetSistema.
                    if (conf.geralModelo != "CWR-32" || conf.geralFwVersion > 784) numTotLop += 1;       // 784 (0x0310)
                }
                if ((OpBackup & BackupParameters.Monitoring) != 0)
                {
                    // Eight fixed monitoring records. Four more are added when GPRS is supported,
                    // and one more for the PIN, which is written only with GPRS. Example: GPRS
                    // without PIN gives 12. These numbers mirror the branches in
                    // backupGravaResultGetMonitoramento.
                    numTotLop += 8;
                    if (conf.CentralParameters.GprsSupported) numTotLop += 4;
                    if (conf.CentralParameters.GprsSupported && conf.CentralParameters.GprsPINSupported) numTotLop += 1;
                }
                if ((OpBackup & BackupParameters.Network) != 0)         numTotLop += 1;
                // Time counts 2 because backupGravaResultGetSysTime always writes two records,
                // SysTime0 and SysTime1.
                if ((OpBackup & BackupParameters.Time) != 0)            numTotLop += 2;
                // With the total known, the bar can be sized before any record is collected.
                conf.InitializeBackupProgressBar(numTotLop);
                Cursor.Current = Cursors.WaitCursor;

                // The shared buffer is cleared here, so records left over from an earlier or
                // failed run never reach this file.
                dataResultBckStr = "";
                // The Info header must be the first line, because trataRestauroInfo reads the
                // model and section list from it before a restore.
                if (backupGravaInfo(conf, OpBackup) == false)
                {
                    erroBackupCentral(conf, pathFileName, "Informações");
                    return;
                }
                // The load steps run in this order: zones, partitions, PGMs, users, bells,
                // keypads, system, monitoring, time, network. The records appear in the file in
                // the same order. Each false result names the section in the error message and
                // ends the backup.
                if ((OpBackup & BackupParameters.Zones)      != 0) if (conf.backup_ZonasLoad(sender, e) == false)      { erroBackupCentral(conf, pathFileName, "Zonas");       return; }
                if ((OpBackup & BackupParameters.Partitions) != 0) if (conf.backup_ParticoesLoad(sender, e) == false)  { erroBackupCentral(conf, pathFileName, "Partições");  return; }
                if ((OpBackup & BackupParameters.PGMs)       != 0) if (conf.backup_PgmLoad(sender, e) == false)        { erroBackupCentral(conf, pathFileName, "PGM");         return; }
                if ((OpBackup & BackupParameters.Users)      != 0) if (conf.backup_UsuariosLoad(sender, e) == false)   { erroBackupCentral(conf, pathFileName, "Usuários");    return; }
                if ((OpBackup & BackupParameters.Bells)      != 0) if (conf.backup_BellLoad(sender, e) == false)       { erroBackupCentral(conf, pathFileName, "Sirenes");     return; }
                if ((OpBackup & BackupParameters.Keypads)    != 0) if (conf.backup_KeypadsLoad(sender, e) == false)    { erroBackupCentral(conf, pathFileName, "Keypads");     return; }
                if ((OpBackup & BackupParameters.System)     != 0) if (conf.backup_SistemaLoad(sender, e) == false)    { erroBackupCentral(conf, pathFileName, "Sistema");     return; }
                if ((OpBackup & BackupParameters.Monitoring) != 0) if (conf.backup_MonitoramentoLoad(sender, e) == false) { erroBackupCentral(conf, pathFileName, "Monitoramento"); return; }
                if ((OpBackup & BackupParameters.Time)       != 0) if (conf.backup_SysTimeLoad(sender, e) == false)    { erroBackupCentral(conf, pathFileName, "Horário");     return; }
                if ((OpBackup & BackupParameters.Network)    != 0) if (conf.backup_RedeLoad(sender, e) == false)       { erroBackupCentral(conf, pathFileName, "Rede");        return; }

                byte[] dataResult;
                // The last character of the buffer is always the '\n' that ends the final record,
                // and it is dropped here. Without this, splitting on '\n' during restore would
                // give an empty last line, and JObject.Parse would reject it. The Info header
                // guarantees the buffer is never empty at this point.
                dataResult = encryptography(dataResultBckStr.Substring(0, dataResultBckStr.Length - 1));
                // The file is written in one call only after every step succeeded, replacing any
                // file already at the path.
                File.WriteAllBytes(pathFileName, dataResult);

                Cursor.Current = Cursors.Default;

                MessageBox.Show("Backup gerado com sucesso!\n\nArquivo de backup gravado: " + pathFileName, "Backup gerado com sucesso", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch
            {
                MessageBox.Show("Falha ao gerar o arquivo de backup!, Tente novamente.", "Falha no retorno do comando", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                Cursor.Current = Cursors.Default;
            }
        }
        /// <summary>
        /// Shows which section failed, removes any file at the chosen path and resets the progress
        /// bar to zero. The failing run has not written its own file yet, so the deleted file is
        /// whatever was already at that path.
        /// </summary>
        private static void erroBackupCentral(Configurador conf, string pathFileName, string msgfalha)
        {
            MessageBox.Show("Falha na geração do backup!\n\nFalha ao gravar: " + msgfalha + ".", "Falha na geração do backup", MessageBoxButtons.OK, MessageBoxIcon.Information);
            if (File.Exists(pathFileName))
            {
                File.Delete(pathFileName);
            }
            conf.InitializeBackupProgressBar(0);
        }
        /// <summary>
        /// Appends the Info header line that lists the model, device identifiers, generation date
        /// and the names of the sections being backed up. It returns false if OpBackup is None or
        /// if building the line throws.
        /// </summary>
        private static bool backupGravaInfo(Configurador conf, BackupParameters OpBackup)
        {
            try
            {
                if (OpBackup==BackupParameters.None) return false;

                // Builds the JSON array contents for "backup". For example, Zones|Users gives
                // "zonas","usuarios" once the trailing comma is removed. These names are the same
                // strings trataRestauroInfo matches to set the restore flags.
                string elemBackup = "";
                if ((OpBackup & BackupParameters.Zones) != 0)           elemBackup += "\"zonas\",";
                if ((OpBackup & BackupParameters.Partitions) != 0)      elemBackup += "\"particoes\",";
                if ((OpBackup & BackupParameters.Users) != 0)           elemBackup += "\"usuarios\",";
                if ((OpBackup & BackupParameters.PGMs) != 0)            elemBackup += "\"pgm\",";
                if ((OpBackup & BackupParameters.Bells) != 0)           elemBackup += "\"sirenes\",";
                if ((OpBackup & BackupParameters.Keypads) != 0)         elemBackup += "\"keypads\",";
                if ((OpBackup & BackupParameters.System) != 0)          elemBackup += "\"sistema\",";
                if ((OpBackup & BackupParameters.Monitoring) != 0)      elemBackup += "\"monitoramento\",";
                if ((OpBackup & BackupParameters.Network) != 0)         elemBackup += "\"rede\",";
                if ((OpBackup & BackupParameters.Time) != 0)            elemBackup += "\"horario\",";

                // Strips the comma after the last name. If none of the listed flags is set,
                // elemBackup is empty, Substring throws, and the catch turns that into false.
                elemBackup = elemBackup.Substring(0, elemBackup.Length - 1);

                // The text-box values are inserted between quotes as they are. The "modelo" value
                // is what the restore compares against the connected central's model.
                dataResultBckStr += "{" +
                                     "\"typebck\":" + "\"Info\"" +
                                     ",\"mac\":" + "\"" + conf.tbMac.Text + "\"" +
                                     ",\"ip\":" + "\"" + conf.tbIp.Text + "\"" +
                                     ",\"modelo\":" + "\"" + conf.geralModelo + "\"" +
                                     ",\"firmware\":" + "\"" + conf.tbFw.Text + "\"" +
                                     ",\"hardware\":" + "\"" + conf.tbHw.Text + "\"" +
                                     ",\"backup\":" + "[" + elemBackup + "]" +
                                     ",\"datageracao\":" + "\"" + DateTime.Now.ToString("dd-MM-yyyy") + "\"" +
                                     "}" + "\n";
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Appends one zone record holding the raw bytes read for that zone number and advances the
        /// progress bar. It returns false if dataRec is null, because BitConverter.ToString throws
        /// and the catch reports it.
        /// </summary>
        public static bool backupGravaResultGetZonas(Configurador conf, byte[] dataRec, int zona)
        {
            try
            {
                // Renders the bytes as a list of hex literals. For example, {0x01, 0xA0} becomes
                // "01-A0" from BitConverter, then "01,0xA0" after the Replace, then "0x01,0xA0"
                // with the prefix. The restore reads these back with JObject.Parse and casts each
                // item to byte.
                string resp = "0x" + BitConverter.ToString(dataRec).Replace("-", ",0x");
                dataResultBckStr += "{" +
                                     "\"typebck\":" + "\"Zona\"" +
                                     ",\"zona\":" + zona.ToString() +
                                     ",\"data\":" + "[" + resp + "]" +
                                     "}" + "\n";
                // One increment per record keeps the bar in step with the per-item counts added in
                // inicializa_Backup_Central.
                conf.IncrementBackupProgressBar();
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same record layout as the zone method, tagged "Particao" with the partition number under
        /// "particao".
        /// </summary>
        public static bool backupGravaResultGetParticoes(Configurador conf, byte[] dataRec, int particao)
        {
            try
            {
                string resp = "0x" + BitConverter.ToString(dataRec).Replace("-", ",0x");
                dataResultBckStr += "{" +
                                     "\"typebck\":" + "\"Particao\"" +
                                     ",\"particao\":" + particao.ToString() +
                                     ",\"data\":" + "[" + resp + "]" +
                                     "}" + "\n";
                conf.IncrementBackupProgressBar();
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same record layout, tagged "Pgm" with the PGM number under "pgm".
        /// </summary>
        public static bool backupGravaResultGetPgm(Configurador conf, byte[] dataRec, int pgm)
        {
            try
            {
                string resp = "0x" + BitConverter.ToString(dataRec).Replace("-", ",0x");
                dataResultBckStr += "{" +
                                     "\"typebck\":" + "\"Pgm\"" +
                                     ",\"pgm\":" + pgm.ToString() +
                                     ",\"data\":" + "[" + resp + "]" +
                                     "}" + "\n";
                conf.IncrementBackupProgressBar();
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same record layout, tagged "Sirene" with the bell number under "sirene".
        /// </summary>
        public static bool backupGravaResultGetBell(Configurador conf, byte[] dataRec, int bell)
        {
            try
            {
                string resp = "0x" + BitConverter.ToString(dataRec).Replace("-", ",0x");
                dataResultBckStr += "{" +
                                     "\"typebck\":" + "\"Sirene\"" +
                                     ",\"sirene\":" + bell.ToString() +
                                     ",\"data\":" + "[" + resp + "]" +
                                     "}" + "\n";
                conf.IncrementBackupProgressBar();
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same record layout, tagged "Keypad" with the keypad number under "keypad".
        /// </summary>
        public static bool backupGravaResultGetKeypad(Configurador conf, byte[] dataRec, int keypad)
        {
            try
            {
                string resp = "0x" + BitConverter.ToString(dataRec).Replace("-", ",0x");
                dataResultBckStr += "{" +
                                     "\"typebck\":" + "\"Keypad\"" +
                                     ",\"keypad\":" + keypad.ToString() +
                                     ",\"data\":" + "[" + resp + "]" +
                                     "}" + "\n";
                conf.IncrementBackupProgressBar();
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same record layout, tagged "Usuario" with the user number under "usuario". The restore
        /// uses that number to hold back the installer and master users.
        /// </summary>
        public static bool backupGravaResultGetUsuarios(Configurador conf, byte[] dataRec, int usuario)
        {
            try
            {
                string resp = "0x" + BitConverter.ToString(dataRec).Replace("-", ",0x");
                dataResultBckStr += "{" +
                                     "\"typebck\":" + "\"Usuario\"" +
                                     ",\"usuario\":" + usuario.ToString() +
                                     ",\"data\":" + "[" + resp + "]" +
                                     "}" + "\n";
                conf.IncrementBackupProgressBar();
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Writes the system data as one "Sistema" record. A second "Sistema" record with the
        /// message-line data follows only when that data is present and starts with 0x87. The
        /// restore sends each of these records to restore_SistemaSave in file order.
        /// </summary>
        public static bool backupGravaResultGetSistema(Configurador conf, byte[] dataGetSystem, byte[] dataGetMessageLine)
        {
            try
            {
                string rsp = "0x" + BitConverter.ToString(dataGetSystem).Replace("-", ",0x");
                dataResultBckStr += "{" +
                                     "\"typebck\":" + "\"Sistema\"" +
                                     ",\"data\":" + "[" + rsp + "]" +
                                     "}" + "\n";
                conf.IncrementBackupProgressBar();

                // A null message line is allowed and simply skips the second record. In that case
                // the bar gets one increment, not two.
                if (dataGetMessageLine != null)
                {
                    // The second record, and its progress step, are written only when the first
                    // byte has this value. Any other leading byte leaves just the first record.
                    if (dataGetMessageLine[0] == 0x87)    // 135
                    {
                        rsp = "0x" + BitConverter.ToString(dataGetMessageLine).Replace("-", ",0x");
                        dataResultBckStr += "{" +
                                             "\"typebck\":" + "\"Sistema\"" +
                                             ",\"data\":" + "[" + rsp + "]" +
                                             "}" + "\n";
                        conf.IncrementBackupProgressBar();
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        private class Info
        {
            private string mac { get; set; }
            private string ip { get; set; }
            private string modelo { get; set; }
            private string[] backup { get; set; }
            private string datageracao { get; set; }
        }
        /// <summary>
        /// Holds the byte values for each monitoring setting, passed as one object to
        /// backupGravaResultGetMonitoramento. The Gprs* properties are read only when the central
        /// supports GPRS, and GprsPIN only when it also supports a PIN, so the others may be left
        /// unset in those cases.
        /// </summary>
        public class BckMonitoram
        {
            public byte[] EnableMonit1 { get; set; }
            public byte[] UrlMonit1 { get; set; }
            public byte[] PortMonit1 { get; set; }
            public byte[] EnableMonit2 { get; set; }
            public byte[] UrlMonit2 { get; set; }
            public byte[] PortMonit2 { get; set; }
            public byte[] OpMode { get; set; }
            public byte[] RadioEnable { get; set; }
            public byte[] GprsEnable { get; set; }
            public byte[] GprsApn { get; set; }
            public byte[] GprsLogin { get; set; }
            public byte[] GprsPwd { get; set; }
            public byte[] GprsPIN { get; set; }
        }
        /// <summary>
        /// Writes one "Monitoramento" record per setting, with the setting's name under "cmd".
        /// There are 8 fixed records, then 4 GPRS records, then the PIN record, following the
        /// central's GPRS and PIN support flags.
        /// </summary>
        public static bool backupGravaResultGetMonitoramento(Configurador conf, BckMonitoram monit)
        {
            try
            {
                string rsp = "0x" + BitConverter.ToString(monit.EnableMonit1).Replace("-", ",0x");
                // The records are collected in a local string and added to the shared buffer only
                // at the end. So if any property is null and BitConverter throws, no monitoring
                // records are written at all, even though the bar has already advanced for the
                // earlier ones.
                string monitbackup = "{" +
                                     "\"typebck\":" + "\"Monitoramento\"" +
                                     ",\"cmd\":" + "\"" + "EnableMonit1" + "\"" +
                                     ",\"data\":" + "[" + rsp + "]" +
                                     "}" + "\n";
                conf.IncrementBackupProgressBar();

                rsp = "0x" + BitConverter.ToString(monit.UrlMonit1).Replace("-", ",0x");
                monitbackup += "{" +
                                     "\"typebck\":" + "\"Monitoramento\"" +
                                     ",\"cmd\":" + "\"" + "UrlMonit1" + "\"" +
                                     ",\"data\":" + "[" + rsp + "]" +
                                     "}" + "\n";
                conf.IncrementBackupProgressBar();

                rsp = "0x" + BitConverter.ToString(monit.PortMonit1).Replace("-", ",0x");
                monitbackup += "{" +
                                     "\"typebck\":" + "\"Monitoramento\"" +
                                     ",\"cmd\":" + "\"" + "PortMoit1" + "\"" +
                                     ",\"data\":" + "[" + rsp + "]" +
                                     "}" + "\n";
                conf.IncrementBackupProgressBar();

                rsp = "0x" + BitConverter.ToString(monit.EnableMonit2).Replace("-", ",0x");
                monitbackup += "{" +
                                     "\"typebck\":" + "\"Monitoramento\"" +
                                     ",\"cmd\":" + "\"" + "EnableMonit2" + "\"" +
                                     ",\"data\":" + "[" + rsp + "]" +
                                     "}" + "\n";
                conf.IncrementBackupProgressBar();

                rsp = "0x" + BitConverter.ToString(monit.UrlMonit2).Replace("-", ",0x");
                monitbackup += "{" +
                                     "\"typebck\":" + "\"Monitoramento\"" +
                                     ",\"cmd\":" + "\"" + "UrlMonit2" + "\"" +
                                     ",\"data\":" + "[" + rsp + "]" +
                                     "}" + "\n";
                conf.IncrementBackupProgressBar();

                rsp = "0x" + BitConverter.ToString(monit.PortMonit2).Replace("-", ",0x");
                monitbackup += "{" +
                                     "\"typebck\":" + "\"Monitoramento\"" +
                                     ",\"cmd\":" + "\"" + "PortMoit2" + "\"" +
                                     ",\"data\":" + "[" + rsp + "]" +
                                     "}" + "\n";
                conf.IncrementBackupProgressBar();

                rsp = "0x" + BitConverter.ToString(monit.OpMode).Replace("-", ",0x");
                monitbackup += "{" +
                                     "\"typebck\":" + "\"Monitoramento\"" +
                                     ",\"cmd\":" + "\"" + "OpMode" + "\"" +
                                     ",\"data\":" + "[" + rsp + "]" +
                                     "}" + "\n";
                conf.IncrementBackupProgressBar();

                rsp = "0x" + BitConverter.ToString(monit.RadioEnable).Replace("-", ",0x");
                monitbackup += "{" +
                                     "\"typebck\":" + "\"Monitoramento\"" +
                                     ",\"cmd\":" + "\"" + "RadioEnable" + "\"" +
                                     ",\"data\":" + "[" + rsp + "]" +
                                     "}" + "\n";
                conf.IncrementBackupProgressBar();

                // The same support flags decide the count in inicializa_Backup_Central, so the two
                // places must be changed together.
                if (conf.CentralParameters.GprsSupported)
                {
                    rsp = "0x" + BitConverter.ToString(monit.GprsEnable).Replace("-", ",0x");
                    monitbackup += "{" +
                                         "\"typebck\":" + "\"Monitoramento\"" +
                                         ",\"cmd\":" + "\"" + "GprsEnable" + "\"" +
                                         ",\"data\":" + "[" + rsp + "]" +
                                         "}" + "\n";
                    conf.IncrementBackupProgressBar();

                    rsp = "0x" + BitConverter.ToString(monit.GprsApn).Replace("-", ",0x");
                    monitbackup += "{" +
                                         "\"typebck\":" + "\"Monitoramento\"" +
                                         ",\"cmd\":" + "\"" + "GprsApn" + "\"" +
                                         ",\"data\":" + "[" + rsp + "]" +
                                         "}" + "\n";
                    conf.IncrementBackupProgressBar();

                    rsp = "0x" + BitConverter.ToString(monit.GprsLogin).Replace("-", ",0x");
                    monitbackup += "{" +
                                         "\"typebck\":" + "\"Monitoramento\"" +
                                         ",\"cmd\":" + "\"" + "GprsLogin" + "\"" +
                                         ",\"data\":" + "[" + rsp + "]" +
                                         "}" + "\n";
                    conf.IncrementBackupProgressBar();

                    rsp = "0x" + BitConverter.ToString(monit.GprsPwd).Replace("-", ",0x");
                    monitbackup += "{" +
                                         "\"typebck\":" + "\"Monitoramento\"" +
                                         ",\"cmd\":" + "\"" + "GprsPwd" + "\"" +
                                         ",\"data\":" + "[" + rsp + "]" +
                                         "}" + "\n";
                    conf.IncrementBackupProgressBar();

                    // Nested inside the GPRS check, so a central that reports PIN support without
                    // GPRS support writes no PIN record.
                    if (conf.CentralParameters.GprsPINSupported)
                    {
                        rsp = "0x" + BitConverter.ToString(monit.GprsPIN).Replace("-", ",0x");
                        monitbackup += "{" +
                                             "\"typebck\":" + "\"Monitoramento\"" +
                                             ",\"cmd\":" + "\"" + "GprsPIN" + "\"" +
                                             ",\"data\":" + "[" + rsp + "]" +
                                             "}" + "\n";
                        conf.IncrementBackupProgressBar();
                    }
                }

                // Reached only if every record above was built without an exception.
                dataResultBckStr += monitbackup;
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Writes the two time values as "Horario" records named SysTime0 and SysTime1, advancing
        /// the bar once for each. Both arrays are required; a null one makes the method return
        /// false.
        /// </summary>
        public static bool backupGravaResultGetSysTime(Configurador conf, byte[] dataSysTime0, byte[] dataSysTime1)
        {
            try
            {
                string rsp = "0x" + BitConverter.ToString(dataSysTime0).Replace("-", ",0x");
                dataResultBckStr += "{" +
                                     "\"typebck\":" + "\"Horario\"" +
                                     ",\"cmd\":" + "\"" + "SysTime0" + "\"" +
                                     ",\"data\":" + "[" + rsp + "]" +
                                     "}" + "\n";
                conf.IncrementBackupProgressBar();
                rsp = "0x" + BitConverter.ToString(dataSysTime1).Replace("-", ",0x");
                dataResultBckStr += "{" +
                                     "\"typebck\":" + "\"Horario\"" +
                                     ",\"cmd\":" + "\"" + "SysTime1" + "\"" +
                                     ",\"data\":" + "[" + rsp + "]" +
                                     "}" + "\n";
                conf.IncrementBackupProgressBar();
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Writes the network data as a single "Rede" record. This matches the one step counted for
        /// Network in inicializa_Backup_Central.
        /// </summary>
        public static bool backupGravaResultGetRede(Configurador conf, byte[] dataRec)
        {
            try
            {
                string resp = "0x" + BitConverter.ToString(dataRec).Replace("-", ",0x");
                dataResultBckStr += "{" +
                                     "\"typebck\":" + "\"Rede\"" +
                                     ",\"data\":" + "[" + resp + "]" +
                                     "}" + "\n";
                conf.IncrementBackupProgressBar();
            }
            catch
            {
                return false;
            }
            return true;
        }
        // Restauração do conteúdo do arquivo de backup
        public static String OpenFileName(Configurador conf)
        {
            // Lets the user pick a backup file and returns its path, or String.Empty on cancel.
            // When a file is chosen, trataRestauroInfo reads its header before this method
            // returns.
            string pathFileName = String.Empty;

            // Clears the restore progress bar before a new file is chosen.
            conf.InitializeRestauroProgressBar(0);

            using (OpenFileDialog openFile = new OpenFileDialog())
            {
                openFile.FileName = "Document";
                openFile.DefaultExt = ".bck";
                openFile.Filter = "Backup files (.bak)|*.bak";
                openFile.RestoreDirectory = false;
                openFile.Title = "Selecione o arquivo de backup (.bak) para ser restaurado";
                
                if (openFile.ShowDialog() == DialogResult.OK)
                {
                    pathFileName = openFile.FileName;
                }
                // The path is returned whether or not the header check passed. The outcome shows
                // only in the message boxes and in the bckRes flags that trataRestauroInfo sets.
                if (pathFileName.Length > 0)
                {
                    trataRestauroInfo(conf, pathFileName);
                }
            }

            return pathFileName;
        }
        /// <summary>
        /// Restores the sections flagged in OpRestore from the file at pathFileName in several
        /// passes. The first pass only counts matching records to size the bar. The second sends
        /// each selected record to its restore_*Save method and holds back the installer and master
        /// users. A third pass rewrites zones the form listed in BindZonesBackupList. Last, the
        /// held-back users are written. The first failure shows a message and stops, leaving what
        /// was already written in place.
        /// </summary>
        public static void inicializa_Restauro_Central(object sender, EventArgs e, Configurador conf, BackupParameters OpRestore, String pathFileName)
        {
            try
            {
                // User 1 is handled as the installer. Its record, like the master user's, is
                // written only after every other record.
                int InstallUserID = 1;
                JObject jsonDataInstall = null;
                int MasterUserID = conf.RestoreUsuMasterID;
                JObject jsonDataMaster = null;
                Cursor.Current = Cursors.WaitCursor;
                byte[] dataResult;

                // The whole file is read and decoded again here, independently of
                // trataRestauroInfo, so its model check does not block this method on its own.
                dataResult = File.ReadAllBytes(pathFileName);

                string[] lines = decryptography(dataResult).Split('\n');

                // Counts only the records whose type is both present in the file and selected in
                // OpRestore. The Info line matches no type, so it is never counted. Any line that
                // is not valid JSON throws here and goes to the generic failure message.
                int qtdTot = 0;
                foreach (String line in lines)
                {
                    String typebck = JObject.Parse(line)["typebck"].ToString();
                    if (((typebck == "Zona") && ((OpRestore & BackupParameters.Zones) != 0)) ||
                        ((typebck == "Particao") && ((OpRestore & BackupParameters.Partitions) != 0)) ||
                        ((typebck == "Usuario") && ((OpRestore & BackupParameters.Users) != 0)) ||
                        ((typebck == "Pgm") && ((OpRestore & BackupParameters.PGMs) != 0)) ||
                        ((typebck == "Sirene") && ((OpRestore & BackupParameters.Bells) != 0)) ||
                        ((typebck == "Keypad") && ((OpRestore & BackupParameters.Keypads) != 0)) ||
                        ((typebck == "Sistema") && ((OpRestore & BackupParameters.System) != 0)) ||
                        ((typebck == "Monitoramento") && ((OpRestore & BackupParameters.Monitoring) != 0)) ||
                        ((typebck == "Horario") && ((OpRestore & BackupParameters.Time) != 0)) ||
                        ((typebck == "Rede") && ((OpRestore & BackupParameters.Network) != 0)))
                    {
                        qtdTot += 1;
                    }

                }
                // The bar is sized before any write, so the user sees progress against the real
                // number of selected records.
                conf.InitializeRestauroProgressBar(qtdTot);

                // The form collects zone numbers into this list during the zone saves; clearing it
                // and the done flag starts each restore fresh. The list is checked again after
                // this pass.
                conf.BindZonesBackupList.Clear();
                conf.BindZonesListDone = false;
                foreach (String line in lines)
                {
                    // Lines under 60 characters are not parsed. They only advance the bar, then
                    // the loop moves on to the next line.
                    if (line.Length < 60) 
                    {
                        conf.IncrementRestauroProgressBar();
                        continue;
                    }

                    JObject jsonData = JObject.Parse(line);
                    if ((jsonData["typebck"].ToString() == "Zona") && ((OpRestore & BackupParameters.Zones) != 0))
                    {
                        int zona = jsonData["zona"].Value<int>();
                        JArray jsonArr = JArray.FromObject(jsonData["data"]);
                        // Each JSON number in "data" is cast back to a byte, which reverses the
                        // hex list written at backup time.
                        byte[] dataRestore = jsonArr.Select(jv => (byte)jv).ToArray();
                        if (conf.restore_ZonasSave(sender, e, zona, dataRestore) == false)
                        {
                            MessageBox.Show("Falha ao restaurar a central!\n\nFalha ao restaurar: Zonas.", "Falha ao restaurar a central", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            Cursor.Current = Cursors.Default;
                            return;
                        }
                    }
                    else if ((jsonData["typebck"].ToString() == "Particao") && ((OpRestore & BackupParameters.Partitions) != 0))
                    {
                        int particao = jsonData["particao"].Value<int>();
                        JArray jsonArr = JArray.FromObject(jsonData["data"]);
                        byte[] dataRestore = jsonArr.Select(jv => (byte)jv).ToArray();
                        if (conf.restore_ParticoesSave(sender, e, particao, dataRestore) == false)
                        {
                            MessageBox.Show("Falha ao restaurar a central!\n\nFalha ao restaurar: Partições.", "Falha ao restaurar a central", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            Cursor.Current = Cursors.Default;
                            return;
                        }
                    }
                    else if ((jsonData["typebck"].ToString() == "Pgm") && ((OpRestore & BackupParameters.PGMs) != 0))
                    {
                        int pgm = jsonData["pgm"].Value<int>();
                        JArray jsonArr = JArray.FromObject(jsonData["data"]);
                        byte[] dataRestore = jsonArr.Select(jv => (byte)jv).ToArray();
                        if (conf.restore_PgmSave(sender, e, pgm, dataRestore) == false)
                        {
                            MessageBox.Show("Falha ao restaurar a central!\n\nFalha ao restaurar: PGM.", "Falha ao restaurar a central", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            Cursor.Current = Cursors.Default;
                            return;
                        }
                    }
                    else if ((jsonData["typebck"].ToString() == "Sirene") && ((OpRestore & BackupParameters.Bells) != 0))
                    {
                        int sirene = jsonData["sirene"].Value<int>();
                        JArray jsonArr = JArray.FromObject(jsonData["data"]);
                        byte[] dataRestore = jsonArr.Select(jv => (byte)jv).ToArray();
                        if (conf.restore_BellSave(sender, e, sirene, dataRestore) == false)
                        {
                            MessageBox.Show("Falha ao restaurar a central!\n\nFalha ao restaurar: Sirene.", "Falha ao restaurar a central", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            Cursor.Current = Cursors.Default;
                            return;
                        }
                    }
                    else if ((jsonData["typebck"].ToString() == "Keypad") && ((OpRestore & BackupParameters.Keypads) != 0))
                    {
                        int keypad = jsonData["keypad"].Value<int>();
                        JArray jsonArr = JArray.FromObject(jsonData["data"]);
                        byte[] dataRestore = jsonArr.Select(jv => (byte)jv).ToArray();
                        if (conf.restore_KeypadSave(sender, e, keypad, dataRestore) == false)
                        {
                            MessageBox.Show("Falha ao restaurar a central!\n\nFalha ao restaurar: Keypad.", "Falha ao restaurar a central", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            Cursor.Current = Cursors.Default;
                            return;
                        }
                    }
                    else if ((jsonData["typebck"].ToString() == "Usuario") && ((OpRestore & BackupParameters.Users) != 0))
                    {
                        int usuario = jsonData["usuario"].Value<int>();
                        // Records for the master or installer user are only stored here. Writing
                        // them after everything else keeps those users as they were until the end.
                        // If the master ID is also 1, the record is kept as the master.
                        if ((MasterUserID == usuario) || (InstallUserID == usuario))
                        {
                            if (MasterUserID == usuario) jsonDataMaster = jsonData;
                            else jsonDataInstall = jsonData;
                        }
                        else
                        {
                            JArray jsonArr = JArray.FromObject(jsonData["data"]);
                            byte[] dataRestore = jsonArr.Select(jv => (byte)jv).ToArray();
                            if (conf.restore_UsuariosSave(sender, e, usuario, dataRestore) == false)
                            {
                                MessageBox.Show("Falha ao restaurar a central!\n\nFalha ao restaurar: Usuários.", "Falha ao restaurar a central", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                Cursor.Current = Cursors.Default;
                                return;
                            }
                        }
                    }
                    else if ((jsonData["typebck"].ToString() == "Sistema") && ((OpRestore & BackupParameters.System) != 0))
                    {
                        JArray jsonArr = JArray.FromObject(jsonData["data"]);
                        byte[] dataRestore = jsonArr.Select(jv => (byte)jv).ToArray();
                        if (conf.restore_SistemaSave(sender, e, dataRestore) == false)
                        {
                            MessageBox.Show("Falha ao restaurar a central!\n\nFalha ao restaurar: Sistema.", "Falha ao restaurar a central", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            Cursor.Current = Cursors.Default;
                            return;
                        }
                    }
                    else if ((jsonData["typebck"].ToString() == "Monitoramento") && ((OpRestore & BackupParameters.Monitoring) != 0))
                    {
                        JArray jsonArr = JArray.FromObject(jsonData["data"]);
                        byte[] dataRestore = jsonArr.Select(jv => (byte)jv).ToArray();
                        if (conf.restore_MonitoramentoSave(sender, e, dataRestore) == false)
                        {
                            MessageBox.Show("Falha ao restaurar a central!\n\nFalha ao restaurar: monitoramento.", "Falha ao restaurar a central", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            Cursor.Current = Cursors.Default;
                            return;
                        }
                    }
                    else if ((jsonData["typebck"].ToString() == "Horario") && ((OpRestore & BackupParameters.Time) != 0))
                    {
                        JArray jsonArr = JArray.FromObject(jsonData["data"]);
                        byte[] dataRestore = jsonArr.Select(jv => (byte)jv).ToArray();
                        if (conf.restore_SysTimeSave(sender, e, dataRestore) == false)
                        {
                            MessageBox.Show("Falha ao restaurar a central!\n\nFalha ao restaurar: Horário.", "Falha ao restaurar a central", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            Cursor.Current = Cursors.Default;
                            return;
                        }
                    }
                    else if ((jsonData["typebck"].ToString() == "Rede") && ((OpRestore & BackupParameters.Network) != 0))
                    {
                        JArray jsonArr = JArray.FromObject(jsonData["data"]);
                        byte[] dataRestore = jsonArr.Select(jv => (byte)jv).ToArray();
                        if (conf.restore_RedeSave(sender, e, dataRestore) == false)
                        {
                            MessageBox.Show("Falha ao restaurar a central!\n\nFalha ao restaurar: Rede.", "Falha ao restaurar a central", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            Cursor.Current = Cursors.Default;
                            return;
                        }
                    }
                    else
                    {
                        // Records of types not selected, and the Info line, are skipped without
                        // advancing the bar. This keeps the count equal to qtdTot.
                        continue;
                    }
                    // Reached after each record that was written or held back. Held-back users are
                    // counted here and do not advance the bar again when they are written later.
                    conf.IncrementRestauroProgressBar();
                }
                // If any zone numbers were collected during the first pass, those zones are
                // written a second time from the same file lines. BindZonesListDone is set first
                // so the form can tell this pass from the first.
                if (conf.BindZonesBackupList.Count > 0)
                {
                    conf.BindZonesListDone = true;
                    // This pass parses every line, including short ones, and matches zones only by
                    // membership in the list, without checking OpRestore.
                    foreach (String line in lines)
                    {
                        JObject jsonData = JObject.Parse(line);
                        if ((jsonData["typebck"].ToString() == "Zona") && (conf.BindZonesBackupList.IndexOf(jsonData["zona"].Value<int>()) > -1))
                        {
                            int zona = jsonData["zona"].Value<int>();
                            JArray jsonArr = JArray.FromObject(jsonData["data"]);
                            byte[] dataRestore = jsonArr.Select(jv => (byte)jv).ToArray();
                            if (conf.restore_ZonasSave(sender, e, zona, dataRestore) == false)
                            {
                                MessageBox.Show("Falha ao restaurar a central!\n\nFalha ao restaurar: Zonas.", "Falha ao restaurar a central", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                Cursor.Current = Cursors.Default;
                                return;
                            }
                        }
                    }
                }
                // The installer user is written before the master user. Each is skipped if the
                // file had no record for it.
                if (jsonDataInstall != null)
                {
                    int usuario = jsonDataInstall["usuario"].Value<int>();
                    JArray jsonArr = JArray.FromObject(jsonDataInstall["data"]);
                    byte[] dataRestore = jsonArr.Select(jv => (byte)jv).ToArray();
                    if (conf.restore_UsuariosSave(sender, e, usuario, dataRestore) == false)
                    {
                        MessageBox.Show("Falha ao restaurar a central!\n\nFalha ao restaurar: Usuário Instalador.", "Falha ao restaurar a central", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        Cursor.Current = Cursors.Default;
                        return;
                    }
                }
                if (jsonDataMaster != null)
                {
                    int usuario = jsonDataMaster["usuario"].Value<int>();
                    JArray jsonArr = JArray.FromObject(jsonDataMaster["data"]);
                    byte[] dataRestore = jsonArr.Select(jv => (byte)jv).ToArray();
                    if (conf.restore_UsuariosSave(sender, e, usuario, dataRestore) == false)
                    {
                        MessageBox.Show("Falha ao restaurar a central!\n\nFalha ao restaurar: Usuário Mestre.", "Falha ao restaurar a central", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        Cursor.Current = Cursors.Default;
                        return;
                    }
                }
                // Invoke runs each refresh on the thread that owns the form, which lets this
                // method be called from another thread. Only zones, partitions and users get a
                // view refresh here.
                if ((OpRestore & BackupParameters.Zones) != 0)          conf.Invoke(new MethodInvoker(() => Zonas.inicializaZonas(conf, true)));
                if ((OpRestore & BackupParameters.Partitions) != 0)     conf.Invoke(new MethodInvoker(() => Particoes.inicializaParticoes(conf, true)));
                if ((OpRestore & BackupParameters.Users) != 0)          conf.Invoke(new MethodInvoker(() => Usuarios.inicializaUsuarios(conf, true)));
                
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Backup restaurado com sucesso!\n\nRestauração de backup gravado: " + pathFileName, "Restauro executado com sucesso", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch
            {
                // Parse errors, file errors and exceptions from the save calls all end up here.
                // The cursor is not reset in this path.
                MessageBox.Show("Falha ao restaurar o arquivo de backup!, Tente novamente.", "Falha na restauração do backup", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }
        /// <summary>
        /// Clears every section's restore option and its enabled state on the form.
        /// trataRestauroInfo only ever sets these to true, so this must run before it for the flags
        /// to show only the current file's sections.
        /// </summary>
        public static void inicializaOpcoesRestauro(Configurador conf)
        {
            conf.bckRes_zonas                   = false;
            conf.bckRes_zonas_Enable            = false;
            conf.bckRes_particoes               = false;
            conf.bckRes_particoes_Enable        = false;
            conf.bckRes_usuarios                = false;
            conf.bckRes_usuarios_Enable         = false;
            conf.bckRes_pgm                     = false;
            conf.bckRes_pgm_Enable              = false;
            conf.bckRes_sirenes                 = false;
            conf.bckRes_sirenes_Enable          = false;
            conf.bckRes_keypads                 = false;
            conf.bckRes_keypads_Enable          = false;
            conf.bckRes_sistema                 = false;
            conf.bckRes_sistema_Enable          = false;
            conf.bckRes_monitoramento           = false;
            conf.bckRes_monitoramento_Enable    = false;
            conf.bckRes_rede                    = false;
            conf.bckRes_rede_Enable             = false;
            conf.bckRes_horario                 = false;
            conf.bckRes_horario_Enable          = false;
        }
        /// <summary>
        /// Reads the file's Info header, checks that its model matches the connected central, and
        /// flags each section it lists as available and chosen for restore. It returns true only
        /// when an Info line is found and the models match.
        /// </summary>
        private static bool trataRestauroInfo(Configurador conf, String pathFileName)
        {
            try
            {
                byte[] dataResult;
                dataResult = File.ReadAllBytes(pathFileName);

                // The text is split on '\n', the same separator the backup used between records.
                string[] lines = decryptography(dataResult).Split('\n');

                foreach (String line in lines)
                {
                    JObject jsonData = JObject.Parse(line);
                    // Lines are parsed in order and the method returns at the first Info line. A
                    // file written by this class has that line first, so the rest is usually not
                    // parsed. A line that fails to parse before it is reached throws to the catch.
                    if (jsonData["typebck"].ToString() == "Info")
                    {
                        // The model text must match exactly. A mismatch stops the restore options
                        // from being set at all, so no section becomes selectable.
                        if (conf.geralModelo != jsonData["modelo"].ToString())
                        {
                            MessageBox.Show("Falha, o arquivo de backup(" + jsonData["modelo"].ToString() + ") não corresponde ao modelo da central atual (" + conf.geralModelo + ").\n" +
                                            "Para efetuar a recuperação, os modelos da central atual e backup devem ser iguais.", "Falha na restauração do backup", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            return false;
                        }
                        // Each name matches one written by backupGravaInfo. Unknown names are
                        // ignored, and a section not listed keeps whatever state it had before.
                        foreach (JToken item in jsonData["backup"])
                        {
                            string itemBackup = (string)item;

                            if      (itemBackup == "zonas")             { conf.bckRes_zonas = true; conf.bckRes_zonas_Enable = true; }
                            else if (itemBackup == "particoes")         { conf.bckRes_particoes = true; conf.bckRes_particoes_Enable = true; }
                            else if (itemBackup == "usuarios")          { conf.bckRes_usuarios = true; conf.bckRes_usuarios_Enable = true; }
                            else if (itemBackup == "pgm")               { conf.bckRes_pgm = true; conf.bckRes_pgm_Enable = true; }
                            else if (itemBackup == "sirenes")           { conf.bckRes_sirenes = true; conf.bckRes_sirenes_Enable = true; }
                            else if (itemBackup == "keypads")           { conf.bckRes_keypads = true; conf.bckRes_keypads_Enable = true; }
                            else if (itemBackup == "sistema")           { conf.bckRes_sistema = true; conf.bckRes_sistema_Enable = true; }
                            else if (itemBackup == "monitoramento")     { conf.bckRes_monitoramento = true; conf.bckRes_monitoramento_Enable = true; }
                            else if (itemBackup == "rede")              { conf.bckRes_rede = true; conf.bckRes_rede_Enable = true; }
                            else if (itemBackup == "horario")           { conf.bckRes_horario = true; conf.bckRes_horario_Enable = true; }
                        }
                        return true;
                    }
                }
                // Returned when no line has typebck "Info". No message is shown in this case.
                return false;
            }
            catch
            {
                // Reading or parsing failures, including a missing "modelo" or "backup" field, are
                // reported as a bad file format and return false.
                MessageBox.Show("Falha no formato de informações do arquivo de backup!, Tente novamente.", "Falha na restauração do backup", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
            }
        }
    }
}
