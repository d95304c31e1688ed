/*
 * Drives backup and restore of the panel from the form. Both buttons first check the password of
 * the other user profile with ChecaSenhaBck. A backup then goes to Controller.Backup with every
 * group flag, and a restore goes with the flags of the ticked boxes and the file picked by the
 * open button. Controller.Backup calls back into the backup_*Load and restore_*Save methods, which
 * all follow one pattern: resetCmd, set param fields and command flags, connectTcp, then wait for
 * the reply in dataRec or in the Controller caches. The progress bar methods let that work report
 * its progress through Invoke.
 */
using System;
using System.Windows.Forms;

namespace ConfigCentral
{
    public partial class Configurador : Form
    {
        /// <summary>
        /// Restore choices: each getter is the tick of its box, and the _Enable setters only grey
        /// the box out.
        /// </summary>
        public bool bckRes_zonas
        {
            get
            { return (cb_Res_zonas.Checked == true); }
            set { cb_Res_zonas.Checked = value; }
        }

        public bool bckRes_zonas_Enable
        {
            set { cb_Res_zonas.Enabled = value; }
        }

        public bool bckRes_particoes
        {
            get
            { return (cb_Res_particoes.Checked == true); }
            set { cb_Res_particoes.Checked = value; }
        }

        public bool bckRes_particoes_Enable
        {
            set { cb_Res_particoes.Enabled = value; }
        }

        public bool bckRes_usuarios
        {
            get
            { return (cb_Res_usuarios.Checked == true); }
            set { cb_Res_usuarios.Checked = value; }
        }

        public bool bckRes_usuarios_Enable
        {
            set { cb_Res_usuarios.Enabled = value; }
        }
        public bool bckRes_pgm
        {
            get
            { return (cb_Res_pgm.Checked == true); }
            set { cb_Res_pgm.Checked = value; }
        }

        /// <summary>
        /// Progress of backup and restore. Invoke runs the update on the form's thread from any
        /// thread; Update repaints while the caller keeps the form's thread busy.
        /// </summary>
        public void InitializeBackupProgressBar(int max)
        {
            // A new maximum always restarts the bar at 0, so each run begins empty; with max 32,
            // thirty-two calls of the increment method fill it.
            pb_Bck_Andamento.Invoke(new MethodInvoker(() => { pb_Bck_Andamento.Maximum = max; pb_Bck_Andamento.Value = 0; }));
        }

        public void IncrementBackupProgressBar()
        {
            pb_Bck_Andamento.Invoke(new MethodInvoker(() => { pb_Bck_Andamento.Increment(1); pb_Bck_Andamento.Update(); }));
        }

        public void InitializeRestauroProgressBar(int max)
        {
            pb_Res_Andamento.Invoke(new MethodInvoker(() => { pb_Res_Andamento.Maximum = max; pb_Res_Andamento.Value = 0; }));
        }

        public void IncrementRestauroProgressBar()
        {
            pb_Res_Andamento.Invoke(new MethodInvoker(() => { pb_Res_Andamento.Increment(1); pb_Res_Andamento.Update(); }));
        }

        // Arquivo escolhido em "Abrir arquivo..." para a restauração
        private string restauroPathFileName = "";

        /// <summary>
        /// The master user's record is restored last (Backup.inicializa_Restauro_Central): the
        /// logged-in user for a master, the user of the checked password for an installer.
        /// </summary>
        public int RestoreUsuMasterID
        {
            // Meaningful only after ChecaSenhaBck has filled both user records and
            // param.usuprivilege. With any privilege label other than "Mestre", the checked user's
            // ID is returned.
            get { return param.usuprivilege == "Mestre" ? UsuarioBckLogado.usuarioID : UsuarioBckChk.usuarioID; }
        }

        /// <summary>
        /// Checks with the panel (0x88) the password typed for the other profile: reads and writes
        /// of that profile's settings use it. Fills UsuarioBckChk and UsuarioBckLogado.
        /// </summary>
        private bool ChecaSenhaBck(string senha)
        {
            // The logged-in user's privilege index is turned into its label. That label decides
            // both the ID RestoreUsuMasterID returns and which profile the typed password must
            // belong to.
            param.usuprivilege = chkPrivilegeArr[UsuarioChk.privilege];
            UsuarioBckLogado.privilege = param.usuprivilege;
            UsuarioBckLogado.usuarioID = UsuarioChk.usuarioID;
            UsuarioBckChk.senhaVerif = senha;
            // The password must belong to the opposite profile: a master types an installer's
            // password, and any other login types a master's.
            string outro = param.usuprivilege == "Mestre" ? "Instalador" : "Mestre";
            resetCmd();
            // One request combines the user, privilege-check and backup-get flags, with the typed
            // password stored in UsuarioBckChk.senhaVerif above.
            cmdUsuario = cmdCheckPrivilege = cmdBckGet = true;
            connectTcp();
            // Accepted only when the wait succeeds and the reply is a 0x88 frame of more than 8
            // bytes whose byte 8, mapped through chkPrivilegeArr, names the expected profile; byte
            // 7 is kept as that user's ID. Because of the && order, a failed wait never reads
            // dataRec.
            if (WaitForMultipleResponse() && dataRec[0] == 0x88 && dataRec.Length > 8 && chkPrivilegeArr[dataRec[8]] == outro)
            {
                UsuarioBckChk.privilege = dataRec[8];
                UsuarioBckChk.usuarioID = dataRec[7];
                return true;
            }
            // Every failure ends here with the same message: no reply, another frame, or a
            // password of the same profile.
            MessageBox.Show("A senha informada não é de um usuário " + outro + ".", "Senha inválida", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            return false;
        }

        // Backup: every group this panel has (the tab exists only where all of them do).
        private void bt_Bck_Gerar_Click(object sender, EventArgs e)
        {
            // The password is checked before the file dialog, so a refused password never asks for
            // a file.
            if (!ChecaSenhaBck(bckBck_senha)) return;
            param.bckSenha = bckBck_senha;
            string pathFileName = Controller.Backup.SaveFileName(this);
            // An empty name from SaveFileName stops the backup before any panel read.
            if (pathFileName == "") return;
            // All ten groups are asked for. The flags are combined with |, so BackupParameters
            // works as a bit set.
            Controller.Backup.inicializa_Backup_Central(this, BackupParameters.Zones | BackupParameters.Partitions | BackupParameters.Users |
                BackupParameters.PGMs | BackupParameters.Bells | BackupParameters.Keypads | BackupParameters.System |
                BackupParameters.Monitoring | BackupParameters.Network | BackupParameters.Time, pathFileName, sender, e);
        }

        private void bt_Res_Abrir_Click(object sender, EventArgs e)
        {
            // Restore options are set up before the file is chosen. The chosen name stays in
            // restauroPathFileName until Restaurar uses it, and an empty name is shown as no file
            // selected.
            Controller.Backup.inicializaOpcoesRestauro(this);
            restauroPathFileName = Controller.Backup.OpenFileName(this);
            lb_Res_Arquivo.Text = restauroPathFileName == "" ? "Nenhum arquivo selecionado" : restauroPathFileName;
        }

        private void bt_Res_Restaurar_Click(object sender, EventArgs e)
        {
            // Same check as the backup, with the restore password.
            if (!ChecaSenhaBck(bckRes_senha)) return;
            param.restSenha = bckRes_senha;
            // The flags start empty and each ticked box adds its group; for example, zones and
            // users ticked give Zones | Users, and nothing ticked passes None.
            BackupParameters op = BackupParameters.None;
            if (bckRes_zonas) op |= BackupParameters.Zones;
            if (bckRes_particoes) op |= BackupParameters.Partitions;
            if (bckRes_usuarios) op |= BackupParameters.Users;
            if (bckRes_pgm) op |= BackupParameters.PGMs;
            if (bckRes_sirenes) op |= BackupParameters.Bells;
            if (bckRes_keypads) op |= BackupParameters.Keypads;
            if (bckRes_sistema) op |= BackupParameters.System;
            if (bckRes_monitoramento) op |= BackupParameters.Monitoring;
            if (bckRes_rede) op |= BackupParameters.Network;
            if (bckRes_horario) op |= BackupParameters.Time;
            Controller.Backup.inicializa_Restauro_Central(sender, e, this, op, restauroPathFileName);
        }

        /// <summary>
        /// Reads records 0..total-1 of one group with the backup password; seleciona sets the
        /// record index and the entity flag, grava appends the reply to the backup text.
        /// </summary>
        private bool BackupLeGrupo(int total, Action<int> seleciona, Func<int, bool> grava)
        {
            // A total of 0 reads nothing and returns true. Record i is read with its own request
            // and its own wait.
            for (int i = 0; i < total; i++)
            {
                // As in every request in these files, resetCmd runs before seleciona sets the
                // index and group flag, and the get flags are set after it.
                resetCmd();
                seleciona(i);
                cmdGet = cmdBckGet = true;
                connectTcp();
                // Stops at the first missing reply or refused append, so later records are not
                // read and the whole group reports false. grava is not called when the wait fails.
                if (!WaitForMultipleResponse() || !grava(i))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Writes one record of the backup file back to the panel and waits for its acknowledgement.
        /// </summary>
        private bool RestauraRegistro(byte[] data, Action seleciona)
        {
            resetCmd();
            seleciona();
            cmdBckSet = true;
            // The record's bytes go into param.bckData before connectTcp sends the set.
            param.bckData = data;
            connectTcp();
            // Only the acknowledgement wait decides the result; the reply content is not checked
            // here.
            return WaitForMultipleResponse();
        }

        /// <summary>
        /// Each group passes its record count and two lambdas: one selects the record index and
        /// flag, the other hands the reply in dataRec to its Controller.Backup writer.
        /// </summary>
        public bool backup_ZonasLoad(object sender, EventArgs e) => BackupLeGrupo(CentralParameters.ZonesNumber,
            i => { param.zona = i; cmdZona = true; }, i => Controller.Backup.backupGravaResultGetZonas(this, dataRec, i));

        public bool backup_ParticoesLoad(object sender, EventArgs e) => BackupLeGrupo(CentralParameters.PartitionsNumber,
            i => { param.particao = i; cmdParticao = true; }, i => Controller.Backup.backupGravaResultGetParticoes(this, dataRec, i));

        public bool backup_PgmLoad(object sender, EventArgs e) => BackupLeGrupo(CentralParameters.PGMsNumber,
            i => { param.pgm = i; cmdPgm = true; }, i => Controller.Backup.backupGravaResultGetPgm(this, dataRec, i));

        public bool backup_UsuariosLoad(object sender, EventArgs e) => BackupLeGrupo(CentralParameters.UsersNumber,
            i => { param.usuario = i; cmdUsuario = true; }, i => Controller.Backup.backupGravaResultGetUsuarios(this, dataRec, i));

        public bool backup_BellLoad(object sender, EventArgs e) => BackupLeGrupo(CentralParameters.BellsNumber,
            i => { param.bell = i; cmdBell = true; }, i => Controller.Backup.backupGravaResultGetBell(this, dataRec, i));

        // The keypad's protocol number starts at 0 with an onboard keypad, else at 1 (as in LoadParamKeypad).
        public bool backup_KeypadsLoad(object sender, EventArgs e) => BackupLeGrupo(CentralParameters.KeypadsNumber,
            i => { param.keypad = CentralParameters.OnboardKeypad ? i : i + 1; cmdKeypad = true; },
            i => Controller.Backup.backupGravaResultGetKeypad(this, dataRec, param.keypad));

        /// <summary>
        /// Passing true also sets cmdBckGet. The append needs both parts, and a failed
        /// SistemaGetPartes skips it.
        /// </summary>
        public bool backup_SistemaLoad(object sender, EventArgs e) => SistemaGetPartes(true) &&
            Controller.Backup.backupGravaResultGetSistema(this, Controller.Sistema.dataGetSystem, Controller.Sistema.dataGetMessageLine);

        // One reply frame per setting: waits until the panel goes quiet; a missing one fails the append.
        public bool backup_MonitoramentoLoad(object sender, EventArgs e)
        {
            // Caches are cleared first, so a frame that does not arrive stays null and fails the
            // append rather than reusing an older value.
            LimpaRespMonitoramento();
            resetCmd();
            cmdMonitoramento = cmdGet = cmdBckGet = true;
            connectTcp();
            while (WaitForSingleResponse()) ;
            // Only these thirteen caches go into the record; dataGetMon27, 29 and 33 are cleared
            // but not stored.
            return Controller.Backup.backupGravaResultGetMonitoramento(this, new Controller.Backup.BckMonitoram
            {
                EnableMonit1 = Controller.Monitoramento.dataGetMon0, UrlMonit1 = Controller.Monitoramento.dataGetMon2,
                PortMonit1 = Controller.Monitoramento.dataGetMon4, EnableMonit2 = Controller.Monitoramento.dataGetMon7,
                UrlMonit2 = Controller.Monitoramento.dataGetMon9, PortMonit2 = Controller.Monitoramento.dataGetMon11,
                OpMode = Controller.Monitoramento.dataGetMon14, RadioEnable = Controller.Monitoramento.dataGetMon16,
                GprsEnable = Controller.Monitoramento.dataGetMon19, GprsApn = Controller.Monitoramento.dataGetMon21,
                GprsLogin = Controller.Monitoramento.dataGetMon23, GprsPwd = Controller.Monitoramento.dataGetMon25,
                GprsPIN = Controller.Monitoramento.dataGetMon31
            });
        }

        // Two reply frames (0x02, 0x04); a missing one fails the append.
        public bool backup_SysTimeLoad(object sender, EventArgs e)
        {
            // Both frames are cleared so that a missing one reaches the writer as null.
            Controller.SysTime.dataGetSysTime0 = Controller.SysTime.dataGetSysTime1 = null;
            resetCmd();
            cmdSysTime = cmdGet = cmdBckGet = true;
            connectTcp();
            while (WaitForSingleResponse()) ;
            return Controller.Backup.backupGravaResultGetSysTime(this, Controller.SysTime.dataGetSysTime0, Controller.SysTime.dataGetSysTime1);
        }

        /// <summary>
        /// A total of 1 makes a single request, and the index is unused.
        /// </summary>
        public bool backup_RedeLoad(object sender, EventArgs e) => BackupLeGrupo(1,
            i => cmdRede = true, i => Controller.Backup.backupGravaResultGetRede(this, dataRec));

        /// <summary>
        /// Each restore writes one record: the index selects the record and the file's bytes become
        /// the set data.
        /// </summary>
        public bool restore_ZonasSave(object sender, EventArgs e, int zona, byte[] data) =>
            RestauraRegistro(data, () => { param.zona = zona; cmdZona = true; });

        public bool restore_ParticoesSave(object sender, EventArgs e, int particao, byte[] data) =>
            RestauraRegistro(data, () => { param.particao = particao; cmdParticao = true; });

        public bool restore_PgmSave(object sender, EventArgs e, int pgm, byte[] data) =>
            RestauraRegistro(data, () => { param.pgm = pgm; cmdPgm = true; });

        public bool restore_UsuariosSave(object sender, EventArgs e, int usuario, byte[] data) =>
            RestauraRegistro(data, () => { param.usuario = usuario; cmdUsuario = true; });

        public bool restore_BellSave(object sender, EventArgs e, int sirene, byte[] data) =>
            RestauraRegistro(data, () => { param.bell = sirene; cmdBell = true; });

        /// <summary>
        /// The keypad number goes into param.keypad as given, with no onboard offset, whereas
        /// backup_KeypadsLoad gave its writer the already offset number.
        /// </summary>
        public bool restore_KeypadSave(object sender, EventArgs e, int keypad, byte[] data) =>
            RestauraRegistro(data, () => { param.keypad = keypad; cmdKeypad = true; });

        // Called once per "Sistema" record of the file (settings, then message lines).
        public bool restore_SistemaSave(object sender, EventArgs e, byte[] data) => RestauraRegistro(data, () => cmdSistema = true);

        public bool restore_MonitoramentoSave(object sender, EventArgs e, byte[] data) => RestauraRegistro(data, () => cmdMonitoramento = true);

        public bool restore_SysTimeSave(object sender, EventArgs e, byte[] data) => RestauraRegistro(data, () => cmdSysTime = true);

        public bool restore_RedeSave(object sender, EventArgs e, byte[] data) => RestauraRegistro(data, () => cmdRede = true);

    }
}
