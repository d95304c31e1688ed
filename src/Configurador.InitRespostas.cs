/*
 * Sets up the configuration window for one alarm panel and handles every reply the panel sends
 * back. The constructors store the connection data, and SetCentralInfo packs the firmware and
 * hardware strings into integers. ConfiguradorInit then uses those integers to remove tabs, hide
 * options and offer an embedded firmware file newer than the panel's. Each request
 * (CentralGetInfo, usuariosCheckPrivilege and the other commands) first sets cmd* flags and then
 * opens the TCP link. MonitoringConnected sends the pending command, and MonitoringMsgReceived
 * reads the same flags to decide what a reply means. It then either fills dataRec and cancels the
 * wait token the caller is blocked on, or reloads the affected section on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Media;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using ConfigCentral.Utils;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text;

namespace ConfigCentral
{
    public partial class Configurador : Form
    {
        /// <summary>
        /// Shared parameter holder; the reply handler compares its usuario with the logged-in
        /// user's slot to tell whether the user just edited their own password.
        /// </summary>
        public Param param = new Param();
        public Controller.Zonas.ParamZonas paramZonas = new Controller.Zonas.ParamZonas();
        /// <summary>
        /// Parâmetros para Backup/Restauração
        /// </summary>
        public bool bckRes_pgm_Enable { set { cb_Res_pgm.Enabled = value; } }
        /// <summary>
        /// Each backup/restore option maps straight onto a checkbox: the getter reads Checked, the
        /// setter writes it, and each _Enable property only toggles whether the box can be clicked,
        /// leaving its state alone.
        /// </summary>
        public bool bckRes_sirenes { get { return cb_Res_sirenes.Checked; } set { cb_Res_sirenes.Checked = value; } }
        public bool bckRes_sirenes_Enable { set { cb_Res_sirenes.Enabled = value; } }
        public bool bckRes_keypads { get { return cb_Res_keypads.Checked; } set { cb_Res_keypads.Checked = value; } }
        public bool bckRes_keypads_Enable { set { cb_Res_keypads.Enabled = value; } }
        public bool bckRes_sistema { get { return cb_Res_sistema.Checked; } set { cb_Res_sistema.Checked = value; } }
        public bool bckRes_sistema_Enable { set { cb_Res_sistema.Enabled = value; } }
        public bool bckRes_monitoramento { get { return cb_Res_monitoramento.Checked; } set { cb_Res_monitoramento.Checked = value; } }
        public bool bckRes_monitoramento_Enable { set { cb_Res_monitoramento.Enabled = value; } }
        public bool bckRes_rede { get { return cb_Res_rede.Checked; } set { cb_Res_rede.Checked = value; } }
        public bool bckRes_rede_Enable { set { cb_Res_rede.Enabled = value; } }
        public bool bckRes_horario { get { return cb_Res_horario.Checked; } set { cb_Res_horario.Checked = value; } }
        public bool bckRes_horario_Enable { set { cb_Res_horario.Enabled = value; } }
        /// <summary>
        /// The backup and restore passwords live only in their text boxes; nothing here checks
        /// length or content.
        /// </summary>
        public string bckBck_senha { set { tb_Bck_Senha.Text = value; } get { return tb_Bck_Senha.Text; } }
        public string bckRes_senha { set { tb_Res_Senha.Text = value; } get { return tb_Res_Senha.Text; } }
        /// <summary>
        /// Para apps centrais Lorrevio
        /// </summary>
        public List<int> BindZonesBackupList = new List<int>();
        public bool BindZonesListDone = false;

        /// <summary>
        /// Timestamp
        /// </summary>
        public bool systime_Timestamp_update = false;

        private IContainer components = null;
        /// <summary>
        /// Recreated on every ConfiguradorInit call, so it is not assigned until that method runs.
        /// </summary>
        private ToolTip helpTool;

        public Configurador()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The chained constructor runs first, so InitializeComponent has already built the text
        /// boxes that SetCentralInfo writes into.
        /// </summary>
        public Configurador(string mac, string ip, int port, string model, string fw, string hw, string password) : this(ip, port, password)
        {
            SetCentralInfo(mac, model, fw, hw);
        }

        /// <summary>
        /// Fills the panel identity from the discovery reply or from CentralGetInfo.
        /// </summary>
        private void SetCentralInfo(string mac, string model, string fw, string hw)
        {
            // An empty MAC leaves whatever tbMac already shows, so a caller without a MAC does not
            // wipe a known one.
            if (mac != String.Empty)
            {
                tbMac.Text = mac;
            }
            tbModelo.Text = model;
            centralModel = model;
            // Packs "a.b.c" as a<<16 + b<<8 + c; for example "0.3.16" gives 3*256+16 = 784, the
            // CWR-32 threshold used in ConfiguradorInit. Parts after the third are ignored.
            string[] fwn = fw.Split('.');
            try
            {
                centralFw = int.Parse(fwn[2]);
                centralFw += int.Parse(fwn[1]) << 8;
                centralFw += int.Parse(fwn[0]) << 16;
            }
            catch (Exception)
            {
                // Too few parts or a non-numeric part lands here; 0 is below every firmware
                // threshold in ConfiguradorInit, so a CWR-32 with unreadable firmware loses its
                // configuration tabs.
                centralFw = 0;
            }
            tbFw.Text = fw;
            // Hardware "major.minor" becomes major<<8 + minor: "1.0" gives 256, and centralHw >> 8
            // later gives back the major 1 that embedded firmware names are matched against.
            string[] hwn = hw.Split('.');
            try
            {
                centralHw = int.Parse(hwn[1]);
                centralHw += int.Parse(hwn[0]) << 8;
            }
            catch (Exception)
            {
                centralHw = 0;
            }
            tbHw.Text = hw;
        }

        /// <summary>
        /// Only stores the address, port and password; model, firmware and hardware stay unset
        /// until CentralGetInfo or the longer constructor supplies them.
        /// </summary>
        public Configurador(string ip, int port, string password)
        {
            InitializeComponent();
            tbIp.Text = ip;
            ipAddress = ip;
            tbPorta.Text = port.ToString();
            httpPort = port;
            passwd = password;
        }

        /// <summary>
        /// Must run after the panel identity is known, because every tab, option and firmware
        /// decision below reads centralModel, centralFw and centralHw.
        /// </summary>
        public void ConfiguradorInit()
        {
            // One 24x24 question-mark bitmap is shared by all the section picture boxes.
            var bitmap = new Bitmap(Bitmap.FromHicon(SystemIcons.Question.Handle), new Size(24, 24));
            pb_Zonas.Image = bitmap;
            pb_Part.Image = bitmap;
            pb_User.Image = bitmap;
            pb_Pgm.Image = bitmap;
            pb_Bell.Image = bitmap;
            pb_Keypad.Image = bitmap;
            pb_System.Image = bitmap;
            pb_Moni.Image = bitmap;
            pb_Rede.Image = bitmap;
            pb_Time.Image = bitmap;
            pb_Backup.Image = bitmap;

            // A second call would otherwise leave the previous ToolTip alive beside the new one.
            if (helpTool != null)
            {
                helpTool.Dispose();
            }
            helpTool = new ToolTip();
            helpTool.ShowAlways = true;
            helpTool.AutomaticDelay = 0;
            helpTool.AutoPopDelay = 32000;
            helpTool.InitialDelay = 0;
            helpTool.ReshowDelay = 0;
            helpTool.UseAnimation = true;
            helpTool.UseFading = true;

            // Only the exact strings "Service Pack 1" and "Service Pack 2" count; any other text,
            // including an empty one, gives 0.
            OperatingSystem os = Environment.OSVersion;
            string sp = os.ServicePack;
            int sp_ver = 0;
            if (sp == "Service Pack 1")
            {
                sp_ver = 1;
            }
            else if (sp == "Service Pack 2")
            {
                sp_ver = 2;
            }
            // Major and minor are packed as major<<8 | minor, so version 6.1 gives 0x601, which is
            // Windows 7.
            int os_ver = os.Version.Major << 8 | os.Version.Minor;
            // Release is the .NET Framework 4.x release key, read from the 32-bit registry view.
            // Without the key or the value it counts as 0, a framework older than 4.5.2.
            RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            RegistryKey key = baseKey.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full\\");
            int net4_release = (int)(key?.GetValue("Release") ?? 0);
            key?.Close();
            baseKey.Close();
            // Windows 7 without a service pack hides the panel whatever framework is present; any
            // other OS hides it only when Release is below 379893.
            if ((os_ver == 0x601 && sp_ver == 0) || net4_release < 379893)
            {
                // hide 'Vincular Monitoramento' option if .NET 4.5.2 is not installed or OS is Windows 7 without SP
                panelVinculoMonitoramento.Visible = false;
            }


            // Pre-fills the cloud fields with the credentials saved by the last successful link in
            // VincularButton_Click.
            textEmailCloud.Text = MonitoringEmail;
            textSenhaCloud.Text = MonitoringPassword;

            tb_Version.Text = Principal.VersaoSoftware;

            // Built from the packed identity values; its GprsSupported decides below whether the
            // GPRS monitoring option is enabled.
            CentralParameters = new CentralModelParameters(centralModel, centralFw, centralHw);

            // Only CWR-32 panels are gated by firmware level; every other model keeps all tabs and
            // gets TCP group networking.
            if (geralModelo == "CWR-32")
            {
                if (centralFw <= 784)
                {
                    // Configurações de zonas/partições/etc foram implementadas apenas em versões superiores a 784
                    tabControlConf.TabPages.Remove(tabZonas);
                    tabControlConf.TabPages.Remove(tabParticoes);
                    tabControlConf.TabPages.Remove(tabUsuarios);
                    tabControlConf.TabPages.Remove(tabPGM);
                    tabControlConf.TabPages.Remove(tabBell);
                    tabControlConf.TabPages.Remove(tabKeypad);
                    tabControlConf.TabPages.Remove(tabSistema);
                    tabControlConf.TabPages.Remove(tabMonitoramento);
                    tabControlConf.TabPages.Remove(tabRede);
                    tabControlConf.TabPages.Remove(tabSysTime);
                    tabControlConf.TabPages.Remove(tabStatus);
                    tabControlConf.TabPages.Remove(tabBackup);

                }

                redeTCPGrupo = false;
                // The second assignment decides the value: true from 790 up, so "0.3.22" (3*256+22
                // = 790) enables it and "0.3.21" does not.
                redeTCPGrupo = centralFw >= 790;

                // At 792 or below, both the lorrevio 433 mode value and its enabled flag are
                // forced off.
                if (centralFw <= 792)
                {
                    // lorrevio mode option was included only in version higher than 792
                    sis433RadioengeMode = false;
                    sis433ModeEnabled = false;
                }
            }
            else
            {
                // Non-CWR-32 models always support TCP group networking.
                redeTCPGrupo = true;
            }

            monitHabGprs_Enabled = CentralParameters.GprsSupported;

            // hide 'Keypad Message' if it's not supported
            gb_Keypad_Message.Visible = !(geralModelo == "CWR-32") || (centralFw > 784);

            // hide 'Reset Lock' if it's not supported
            gb_System_ResetLock.Visible = !(geralModelo == "CWR-32") || (centralFw > 792);

            // Each call adds the handler again; because the handler only sets Handled, running it
            // twice has the same effect.
            cb_Zonas.MouseWheel += comboBox_MouseWheel;
            cb_Particoes.MouseWheel += comboBox_MouseWheel;
            cb_Usuarios.MouseWheel += comboBox_MouseWheel;
            cb_Pgm.MouseWheel += comboBox_MouseWheel;
            cb_Bell.MouseWheel += comboBox_MouseWheel;
            cb_Keypad.MouseWheel += comboBox_MouseWheel;


            // Check for file update
            string[] resources = Assembly.GetExecutingAssembly().GetManifestResourceNames();
            // Resource names are split on space, underscore and dot; tokens 2 to 6 are read as
            // model, hardware major and the three firmware parts. For example, tokens
            // "CWR-32","1","0","3","25" match a panel with hardware "1.x" and give version 0<<16 |
            // 3<<8 | 25 = 793.
            foreach (string resourceName in resources)
            {
                if (System.IO.Path.GetExtension(resourceName) == ".rad")
                {
                    string[] tokens = resourceName.Split(' ', '_', '.');
                    if (tokens[2] == geralModelo && Convert.ToInt32(tokens[3]) == centralHw >> 8)
                    {
                        int version = (Convert.ToInt32(tokens[4]) << 16) | (Convert.ToInt32(tokens[5]) << 8) | Convert.ToInt32(tokens[6]);
                        // Only a strictly newer build is offered; a file equal to the panel's
                        // firmware falls through to the "no update" text.
                        if (version > centralFw)
                        {
                            tabControlConf.SelectedTab = tabFwUpdate;
                            // The bytes are loaded at once, so the update button can upload them
                            // without asking for a file.
                            ConfigCentral.Controller.FirmwareUpdate.LoadedFile = ExtractResource(resourceName);
                            UploadFirmwareButton.Enabled = true;
                            SetUpdateText(true, tokens[4], tokens[5], tokens[6]);
                            MessageBox.Show("Há uma nova versão de firmware disponível. Clique em 'Atualizar firmware' para executar a atualização.",
                                            "Atualização de firmware", MessageBoxButtons.OK,
                                            MessageBoxIcon.Information);
                            // Stops at the first newer match in manifest order, which skips the
                            // final SetUpdateText(false) and leaves any later resource unchecked.
                            return;
                        }
                    }
                }
            }
            // Reached only when no embedded file is newer than the panel's firmware.
            SetUpdateText(false,"","","");

        }

        /// <summary>
        /// Reads the whole named manifest resource into one array; a name with no resource gives
        /// null instead of throwing.
        /// </summary>
        public static byte[] ExtractResource(string filename)
        {
            using (Stream resFilestream = Assembly.GetExecutingAssembly().GetManifestResourceStream(filename))
            {
                if (resFilestream == null) return null;
                byte[] dados = new byte[resFilestream.Length];
                resFilestream.Read(dados, 0, dados.Length);
                return dados;
            }
        }

        /// <summary>
        /// Asks the panel who it is: the reply is the same JSON as the discovery reply. On the
        /// typed-IP path this is the only source of model, firmware and hardware.
        /// </summary>
        public bool CentralGetInfo()
        {
            // resetCmd clears the previous command flags so the reply handler reaches the
            // cmdCentralGetInfo branch. Clearing dataRec keeps an earlier reply from being parsed
            // as this one.
            resetCmd();
            cmdCentralGetInfo = true;
            dataRec = null;
            connectTcp();
            try
            {
                // The wait's result is not checked: if nothing arrived, dataRec stays null,
                // GetString throws ArgumentNullException, and the catch reports the failure.
                WaitForMultipleResponse();
                JObject info = JObject.Parse(Encoding.ASCII.GetString(dataRec));
                // Missing mac, model or fw throws and ends in the catch; a missing hw counts as
                // "1.0", giving centralHw 256.
                SetCentralInfo(info["mac"].ToString(), info["model"].ToString(), info["fw"].ToString(), info["hw"]?.ToString() ?? "1.0");
                return true;
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("A central não respondeu à solicitação de informações.", "Falha na conexão", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Checks the login password with the panel (0x88). The reply carries the user's slot in
        /// byte 7 and the privilege in byte 8; 0xFF means no user has this password (privilege 0).
        /// Returns -1 when the panel does not answer.
        /// </summary>
        public int usuariosCheckPrivilege()
        {
            // The reply reaches dataRec through the cmdCheckPrivilege branch of
            // MonitoringMsgReceived, which is tested only after the cmdSet and cmdGet branches, so
            // those flags must be clear.
            resetCmd();
            cmdUsuario = true;
            cmdCheckPrivilege = true;
            dataRec = null;
            connectTcp();
            if (!WaitForMultipleResponse() || dataRec == null)
            {
                MessageBox.Show("A central não respondeu à verificação de privilégio.", "Falha na conexão", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return -1;
            }
            // A reply counts only if it starts with 0x88 and has at least nine bytes; anything
            // else falls back to privilege 0 and slot 0.
            bool ok = dataRec[0] == 0x88 && dataRec.Length > 8;
            UsuarioChk.privilege = ok ? dataRec[8] : 0;
            UsuarioChk.usuarioID = ok ? dataRec[7] : 0;
            usuChkPrivilege = chkPrivilegeArr[UsuarioChk.privilege];
            // Slots are 0-based on the wire and shown 1-based: slot 4 is displayed as "5".
            tb_ChkUserID.Text = (UsuarioChk.usuarioID + 1).ToString();
            return UsuarioChk.privilege;
        }

        /// <summary>
        /// Each section is initialised only if its tab is still present; a tab that
        /// ConfiguradorInit removed before the form loads gets no Init_Load.
        /// </summary>
        private void Configurador_Load(object sender, EventArgs e)
        {
            if (tabControlConf.TabPages.Contains(tabZonas)) Controller.Zonas.Init_Load(this);
            if (tabControlConf.TabPages.Contains(tabParticoes)) Controller.Particoes.Init_Load(this);
            if (tabControlConf.TabPages.Contains(tabUsuarios)) Controller.Usuarios.Init_Load(this);
            if (tabControlConf.TabPages.Contains(tabPGM)) Controller.Pgm.Init_Load(this);
            if (tabControlConf.TabPages.Contains(tabBell)) Controller.Bell.Init_Load(this);
            if (tabControlConf.TabPages.Contains(tabKeypad)) Controller.Keypad.Init_Load(this);
        }

        /// <summary>
        /// Links the panel to the monitoring cloud: sign-in with the e-mail and password, the
        /// panel's token, then the link request authorised by the sign-in's id token.
        /// </summary>
        private async void VincularButton_Click(object sender, EventArgs e)
        {
            // The sign-in runs first because its idToken authorises the link request. Any failed
            // step throws into the catch, which shows the message and leaves the saved credentials
            // unchanged.
            try
            {
                JObject login = JObject.Parse(await Controller.Cloud.SendPostRequest(Controller.Cloud.GOOGLE_API_URL,
                    Controller.Cloud.GetFirebaseRequestContent(textEmailCloud.Text, textSenhaCloud.Text)));
                string token = Controller.Cloud.GetCloudToken(ipAddress, passwd);
                await Controller.Cloud.SendPostRequest(Controller.Cloud.LORREVIO_API_URL, Controller.Cloud.GetCloudAPIRequestContent(token), login["idToken"].ToString());
                // Credentials are kept only after both requests completed without an exception.
                MonitoringEmail = textEmailCloud.Text;
                MonitoringPassword = textSenhaCloud.Text;
                MessageBox.Show("Central vinculada ao monitoramento " + Controller.Cloud.GetMonitoringName(ipAddress) + ".", "Vincular Monitoramento",
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Vincular Monitoramento", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // The wheel must not change the selected zone, user, etc. behind the user's back.
        private void comboBox_MouseWheel(object sender, MouseEventArgs e)
        {
            ((HandledMouseEventArgs)e).Handled = true;
        }

        // Feedback of the last command; callable from the socket threads.
        private void FeedbackLabelSuccess() { SetFeedback("Comando executado com sucesso.", Color.DarkGreen); }
        private void FeedbackLabelError() { SetFeedback("Falha ao executar o comando.", Color.Red); }
        private void FeedbackLabelClearAll() { SetFeedback("", Color.Black); }

        /// <summary>
        /// From a socket thread the call is posted with BeginInvoke and returns at once; the label
        /// changes later on the UI thread.
        /// </summary>
        private void SetFeedback(string text, Color color)
        {
            if (lb_Feedback.InvokeRequired)
            {
                lb_Feedback.BeginInvoke(new MethodInvoker(() => SetFeedback(text, color)));
                return;
            }
            lb_Feedback.Text = text;
            lb_Feedback.ForeColor = color;
        }

        /// <summary>
        /// Once the link is up, any pending reconnection timer is dropped before
        /// ExecutaComandoGetSet sends the command described by the current cmd* flags.
        /// </summary>
        private bool MonitoringConnected()
        {
            Utils.Utils.Log("Conectado...");
            ReconnectTimer?.Dispose();
            ReconnectTimer = null;
            ExecutaComandoGetSet();
            return true;
        }

        /// <summary>
        /// Only logs; flags and wait tokens are left as they are.
        /// </summary>
        private bool MonitoringDisconnected()
        {
            Utils.Utils.Log("Desconectado...");
            return true;
        }

        /// <summary>
        /// Runs on the socket thread. The first matching flag group wins, tested in this order:
        /// set, get, privilege check, pairing, reset, get-info, bell calibration, RSSI, walk test,
        /// backup set. Most handled replies return true; the reset branch, a failed backup set and
        /// an unmatched reply return false.
        /// </summary>
        private bool MonitoringMsgReceived(byte[] data)
        {
            // Logged as space-separated hex, for example "85 00 01".
            Utils.Utils.Log("Recebido Resp da central: ========> " + BitConverter.ToString(data).Replace("-", " "));

            if (cmdSet)
            {
                if (cmdMonitoramento)
                {
                    MonitRespSet = false;
                    // A monitoring set is answered by 0x85 (accepted) or by 0xFF (refused). Either
                    // one ends the single-request wait; only 0x85 marks the set as acknowledged.
                    if ((data[0] == 0x85) || (data[0] == 0xFF))
                    {
                        MonitRespSet = data[0] == 0x85;
                        CancelSingleRequestToken();
                    }
                    return true;
                }
                else if (cmdSysTime)
                {
                    // 0x86 acknowledges a time set; any other first byte leaves the single-request
                    // wait running until its own end.
                    SysTimeRespSet = false;
                    if (data[0] == 0x86)
                    {
                        SysTimeRespSet = true;
                        if (data[1] == 1)
                        {
                            // Timestamp recebido (acabou de ser atualizado a Data/Hora na central)
                            systime_Timestamp_update = Controller.SysTime.Param.systime_Timestamp_update = false;
                        }
                        CancelSingleRequestToken();
                    }
                    return true;
                }
                else if (cmdSistema)
                {
                    // Only 0x87 acknowledges a system set and ends the wait; other replies are
                    // ignored here.
                    SystemRespSet = false;
                    if (data[0] == 0x87)
                    {
                        SystemRespSet = true;
                        CancelSingleRequestToken();
                    }
                    return true;
                }
                else
                {
                    // A generic set succeeds when the first byte is not 0xFF and the last byte is
                    // 0; for example, a reply ending in 01 shows the error label. This branch
                    // cancels no wait token.
                    if ((data[0] != 0xff) && (data[data.Length - 1] == 0))
                    {
                        FeedbackLabelSuccess();

                        // After a successful set, the section is reinitialised and reloaded so the
                        // form shows what the panel actually stored.
                        if (cmdZona)
                        {
                            // Both the refresh and the reload run only when InvokeRequired is
                            // true; with no window handle yet, both steps are skipped.
                            if (cb_Zonas.InvokeRequired)
                            {
                                cb_Zonas.Invoke(new MethodInvoker(() =>
                                {
                                    Controller.Zonas.inicializaZonas(this, false);
                                }));
                            }
                            if (bt_ZonasLoad.InvokeRequired)
                            {
                                bt_ZonasLoad.Invoke(new MethodInvoker(() =>
                                {
                                    bt_ZonasLoad.PerformClick();
                                }));
                            }
                        }
                        else if (cmdParticao)
                        {
                            if (cb_Particoes.InvokeRequired)
                            {
                                cb_Particoes.Invoke(new MethodInvoker(() =>
                                {
                                    ConfigCentral.Controller.Particoes.inicializaParticoes(this, false);
                                }));
                            }
                            if (bt_ParticoesLoad.InvokeRequired)
                            {
                                bt_ParticoesLoad.Invoke(new MethodInvoker(() =>
                                {
                                    bt_ParticoesLoad.PerformClick();
                                }));
                            }
                        }
                        else if (cmdUsuario)
                        {
                            // If the logged-in user's own password was changed to a 4- or
                            // 6-character value, later connections must use the new one.
                            if (param.usuario == Configurador.UsuarioChk.usuarioID &&
                                (Controller.Usuarios.Param.usuSenha.Length == 4 || Controller.Usuarios.Param.usuSenha.Length == 6))
                            {
                                // changed current password in central
                                passwd = Controller.Usuarios.Param.usuSenha;
                            }
                            if (cb_Usuarios.InvokeRequired)
                            {
                                cb_Usuarios.Invoke(new MethodInvoker(() =>
                                {
                                    Controller.Usuarios.inicializaUsuarios(this, false);
                                }));
                            }
                            if (bt_UsuariosLoad.InvokeRequired)
                            {
                                bt_UsuariosLoad.Invoke(new MethodInvoker(() =>
                                {
                                    bt_UsuariosLoad.PerformClick();
                                }));
                            }
                        }
                        else if (cmdPgm)
                        {
                            if (bt_PgmLoad.InvokeRequired)
                            {
                                bt_PgmLoad.Invoke(new MethodInvoker(() =>
                                {
                                    bt_PgmLoad.PerformClick();
                                }));
                            }
                        }
                        else if (cmdBell)
                        {
                            if (b_Bell_Load.InvokeRequired)
                            {
                                b_Bell_Load.Invoke(new MethodInvoker(() =>
                                {
                                    b_Bell_Load.PerformClick();
                                }));
                            }
                        }
                        else if (cmdKeypad)
                        {
                            // A keypad set is followed by a system save rather than a keypad
                            // reload. The form marshals it: under Mono a control of a tab never
                            // shown has no handle, so its InvokeRequired is false.
                            if (InvokeRequired)
                            {
                                Invoke(new MethodInvoker(() =>
                                {
                                    bt_SistemaSave_Click(this, new EventArgs());
                                }));
                            }
                        }
                        else if (cmdRede)
                        {
                            if (bt_RedeLoad.InvokeRequired)
                            {
                                bt_RedeLoad.Invoke(new MethodInvoker(() =>
                                {
                                    bt_RedeLoad.PerformClick();
                                }));
                            }
                        }
                    }
                    else FeedbackLabelError();
                    return true;
                }
            }
            else if (cmdGet)
            {
                // A monitoring get ends the wait on any reply, but only a reply starting with 0x85
                // is passed to the controller.
                if (cmdMonitoramento)
                {
                    MonitRespGet = false;
                    if ((data[0] == 0x85))
                    {
                        Controller.Monitoramento.AddRespGetCmd(data);
                    }
                    MonitRespGet = true;
                    CancelSingleRequestToken();
                    return true;
                }
                else if (cmdSysTime)
                {
                    // The wait ends only when the controller reports the data complete; a false
                    // return leaves it running, and the next reply is handled the same way.
                    SysTimeRespGet = false;
                    if (data[0] == 0x86)
                    {
                        if (Controller.SysTime.AddRespGetCmd(data))
                        {
                            SysTimeRespGet = true;
                            CancelSingleRequestToken();
                        }
                    }
                    return true;
                }
                else if (cmdSistema)
                {
                    // Same rule as the time get: only an 0x87 reply that Sistema accepts as
                    // complete ends the wait.
                    SystemRespGet = false;
                    if (data[0] == 0x87)
                    {
                        if (Controller.Sistema.AddRespGetCmd(data))
                        {
                            SystemRespGet = true;
                            CancelSingleRequestToken();
                        }
                    }
                    return true;
                }
                else
                {
                    // Any other get hands the raw reply to the waiting caller through dataRec,
                    // which parses it once the token is cancelled.
                    dataRec = data;
                    CancelMultipleRequestToken();
                    return true;
                }
            }
            else if (cmdCheckPrivilege)
            {
                dataRec = data;
                CancelMultipleRequestToken();
                return true;
            }

            else if (cmdParear)
            {
                // Pairing replies first stop the progress timer, reset the bar and re-enable the
                // inputs. Invoke blocks this socket thread until each UI change is done. Then byte
                // 0 0xFF means failure, byte 8 = 0 means paired, and byte 8 = 3 means the device
                // is already paired in the slot given by byte 9.
                if (cmdZona)
                {
                    Utils.Utils.Log("Resposta do pareamento << Zona >> recebida da central: ========> " + BitConverter.ToString(data).Replace("-", " "));
                    zonasTimerParear.Stop();
                    pb_ZonasParear.Invoke(new MethodInvoker(() =>
                    {
                        pb_ZonasParear.Value = 0;
                    }));
                    gb_Zonas_Param.Invoke(new MethodInvoker(() =>
                    {
                        gb_Zonas_Param.Enabled = true;
                    }));
                    cb_Zonas.Invoke(new MethodInvoker(() =>
                    {
                        cb_Zonas.Enabled = true;
                    }));
                    bt_ZonasLoad.Invoke(new MethodInvoker(() =>
                    {
                        bt_ZonasLoad.Enabled = true;
                    }));
                    if (data[0] == 0xff)
                    {
                        FeedbackLabelError();
                        return true;
                    }
                    if (data[8] == 0)
                    {
                        if (cb_Zonas_Tamper.InvokeRequired)
                        {
                            cb_Zonas_Tamper.Invoke(new MethodInvoker(() =>
                            {
                                // Index 1 is the enabled entry, per the label noted beside it.
                                cb_Zonas_Tamper.SelectedIndex = 1;  //"Habilitado";
                            }));
                        }
                        RegistryKey key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Lorrevio\\ConfigCentral");
                        // NotShow is a bit mask of dismissed hints, shared by the pairing
                        // sections: 0x04 for zones, 0x10 for remote controls, 0x08 for wireless
                        // sirens.
                        int ShowOptions = (key != null ? (int)key.GetValue("NotShow") : 0);
                        key?.Close();
                        if ((ShowOptions & 0x04) == 0)
                        {
                            UserInfo userInfo = new UserInfo();
                            userInfo.Message = "Dê um toque no botão \"TAMPER\" (PIR) ou \"PAR\" (MAG) para verificar se o sensor está cadastrado corretamente.\n\nO LED deve piscar rapidamente.";
                            // ShowDialog runs through Invoke, so this thread waits until the user
                            // closes the dialog before saving.
                            Invoke(new MethodInvoker(() => userInfo.ShowDialog()));
                            if (userInfo.DontShowMessageAgain)
                            {
                                // The bit is added to the mask that was read, so other hints the
                                // user has already dismissed stay dismissed.
                                ShowOptions |= 0x04;
                                key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Lorrevio\\ConfigCentral");
                                key.SetValue("NotShow", ShowOptions);
                                key.Close();
                            }
                        }
                    }
                    else if (data[8] == 3)
                    {
                        // Byte 9 is 0-based: a value of 4 reports zone 5. Returning here skips the
                        // save, so nothing is stored for a duplicate.
                        Invoke(new MethodInvoker(() => MessageBox.Show("O sensor já está cadastrado na zona " + (data[9] + 1).ToString() + ".", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error)));
                        return true;
                    }

                    // Any byte 8 other than 3, including values with no message, reaches this save
                    // of the zone settings.
                    if (bt_ZonasSave.InvokeRequired)
                    {
                        bt_ZonasSave.Invoke(new MethodInvoker(() =>
                        {
                            bt_ZonasSave.PerformClick();
                        }));
                    }

                }
                else if (cmdUsuario)
                {
                    // Remote-control pairing follows the zone steps, using hint bit 0x10 and
                    // reporting the user slot that already owns the remote.
                    Utils.Utils.Log("Resposta do pareamento << Usuário >> recebida da central: ========> " + BitConverter.ToString(data).Replace("-", " "));
                    userTimerParear.Stop();
                    pb_UsuariosParear.Invoke(new MethodInvoker(() =>
                    {
                        pb_UsuariosParear.Value = 0;
                    }));
                    gb_Usuarios_Param.Invoke(new MethodInvoker(() =>
                    {
                        gb_Usuarios_Param.Enabled = true;
                    }));
                    cb_Usuarios.Invoke(new MethodInvoker(() =>
                    {
                        cb_Usuarios.Enabled = true;
                    }));
                    bt_UsuariosLoad.Invoke(new MethodInvoker(() =>
                    {
                        bt_UsuariosLoad.Enabled = true;
                    }));
                    if (data[0] == 0xff)
                    {
                        FeedbackLabelError();
                        return true;
                    }
                    if (data[8] == 0)
                    {
                        RegistryKey key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Lorrevio\\ConfigCentral");
                        int ShowOptions = (key != null ? (int)key.GetValue("NotShow") : 0);
                        key?.Close();
                        if ((ShowOptions & 0x10) == 0)
                        {
                            UserInfo userInfo = new UserInfo();
                            userInfo.Message = "Dê um toque em qualquer botão para verificar se o controle remoto está cadastrado corretamente.\n\nO LED deve piscar rapidamente.";
                            Invoke(new MethodInvoker(() => userInfo.ShowDialog()));
                            if (userInfo.DontShowMessageAgain)
                            {
                                ShowOptions |= 0x10;
                                key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Lorrevio\\ConfigCentral");
                                key.SetValue("NotShow", ShowOptions);
                                key.Close();
                            }
                        }
                    }
                    else if (data[8] == 3)
                    {
                        Invoke(new MethodInvoker(() => MessageBox.Show("O controle remoto já está cadastrado para o usuário " + (data[9] + 1).ToString() + ".", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error)));
                        return true;
                    }

                    if (bt_UsuariosSave.InvokeRequired)
                    {
                        bt_UsuariosSave.Invoke(new MethodInvoker(() =>
                        {
                            bt_UsuariosSave.PerformClick();
                        }));
                    }

                }
                else if (cmdBell)
                {
                    // Wireless siren pairing follows the same steps, also re-enabling the default
                    // buttons, and uses hint bit 0x08.
                    Utils.Utils.Log("Resposta do pareamento << Bell >> recebida da central: ========> " + BitConverter.ToString(data).Replace("-", " "));
                    bellTimerParear.Stop();
                    pb_Bell_Cad.Invoke(new MethodInvoker(() =>
                    {
                        pb_Bell_Cad.Value = 0;
                    }));
                    gb_Bell_Param.Invoke(new MethodInvoker(() =>
                    {
                        gb_Bell_Param.Enabled = true;
                    }));
                    cb_Bell.Invoke(new MethodInvoker(() =>
                    {
                        cb_Bell.Enabled = true;
                    }));
                    b_Bell_Load.Invoke(new MethodInvoker(() =>
                    {
                        b_Bell_Load.Enabled = true;
                        b_Bell_Default.Enabled = true;
                        b_Bell_AllDefault.Enabled = true;
                    }));
                    if (data[0] == 0xff)
                    {
                        FeedbackLabelError();
                        return true;
                    }
                    if (data[8] == 0)
                    {
                        RegistryKey key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Lorrevio\\ConfigCentral");
                        int ShowOptions = (key != null ? (int)key.GetValue("NotShow") : 0);
                        key?.Close();
                        if ((ShowOptions & 0x08) == 0)
                        {
                            UserInfo userInfo = new UserInfo();
                            userInfo.Message = "Dê um toque no botão \"PAR\" para verificar se a sirene sem fio está cadastrada corretamente.\n\nO LED deve piscar rapidamente.";
                            Invoke(new MethodInvoker(() => userInfo.ShowDialog()));
                            if (userInfo.DontShowMessageAgain)
                            {
                                ShowOptions |= 0x08;
                                key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Lorrevio\\ConfigCentral");
                                key.SetValue("NotShow", ShowOptions);
                                key.Close();
                            }
                        }
                    }
                    else if (data[8] == 3)
                    {
                        Invoke(new MethodInvoker(() => MessageBox.Show("Este dispositivo já está cadastrado na sirene sem fio número " + (data[9] + 1).ToString() + ".", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error)));
                        return true;
                    }

                    if (b_Bell_Save.InvokeRequired)
                    {
                        b_Bell_Save.Invoke(new MethodInvoker(() =>
                        {
                            b_Bell_Save.PerformClick();
                        }));
                    }

                }
                else if (cmdKeypad)
                {
                    // Keypad pairing shows no hint dialog; a plain success sets the feedback label
                    // before the save.
                    Utils.Utils.Log("Resposta do pareamento << Keypad >> recebida da central: ========> " + BitConverter.ToString(data).Replace("-", " "));
                    keypadTimerParear.Stop();
                    pb_Keypad_Cad.Invoke(new MethodInvoker(() =>
                    {
                        pb_Keypad_Cad.Value = 0;
                    }));
                    gb_Keypad_Param.Invoke(new MethodInvoker(() =>
                    {
                        gb_Keypad_Param.Enabled = true;
                    }));
                    gb_Keypad_Message.Invoke(new MethodInvoker(() =>
                    {
                        gb_Keypad_Message.Enabled = true;
                    }));
                    cb_Keypad.Invoke(new MethodInvoker(() =>
                    {
                        cb_Keypad.Enabled = true;
                    }));
                    b_Keypad_Load.Invoke(new MethodInvoker(() =>
                    {
                        b_Keypad_Load.Enabled = true;
                        b_Keypad_Default.Enabled = true;
                        b_Keypad_AllDefault.Enabled = true;
                    }));
                    if (data[0] == 0xff)
                    {
                        FeedbackLabelError();
                        return true;
                    }
                    if (data[8] == 0)
                    {
                        FeedbackLabelSuccess();
                    }
                    else if (data[8] == 3)
                    {
                        Invoke(new MethodInvoker(() => MessageBox.Show("Este dispositivo já está cadastrado no teclado sem fio número " + (data[9] + 1).ToString() + ".", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error)));
                        return true;
                    }

                    if (b_Keypad_Save.InvokeRequired)
                    {
                        b_Keypad_Save.Invoke(new MethodInvoker(() =>
                        {
                            b_Keypad_Save.PerformClick();
                        }));
                    }

                }
                return true;
            }
            else if (cmdResetOne || cmdResetAll)
            {
                // A reset succeeds on any first byte except 0xFF, and the affected section is then
                // reloaded from the panel.
                if (data[0] == 0xff)
                {
                    FeedbackLabelError();
                    return true;
                }
                FeedbackLabelSuccess();

                if (cmdZona)
                {
                    if (cb_Zonas.InvokeRequired)
                    {
                        cb_Zonas.Invoke(new MethodInvoker(() =>
                        {
                            Controller.Zonas.inicializaZonas(this, false);
                        }));
                    }
                    if (bt_ZonasLoad.InvokeRequired)
                    {
                        bt_ZonasLoad.Invoke(new MethodInvoker(() =>
                        {
                            bt_ZonasLoad.PerformClick();
                        }));
                    }
                }
                else if (cmdParticao)
                {
                    if (cb_Particoes.InvokeRequired)
                    {
                        cb_Particoes.Invoke(new MethodInvoker(() =>
                        {
                            ConfigCentral.Controller.Particoes.inicializaParticoes(this, false);
                        }));
                    }
                    if (bt_ParticoesLoad.InvokeRequired)
                    {
                        bt_ParticoesLoad.Invoke(new MethodInvoker(() =>
                        {
                            bt_ParticoesLoad.PerformClick();
                        }));
                    }
                }
                else if (cmdUsuario)
                {
                    if (cb_Usuarios.InvokeRequired)
                    {
                        cb_Usuarios.Invoke(new MethodInvoker(() =>
                        {
                            Controller.Usuarios.inicializaUsuarios(this, false);
                        }));
                    }
                    if (bt_UsuariosLoad.InvokeRequired)
                    {
                        bt_UsuariosLoad.Invoke(new MethodInvoker(() =>
                        {
                            bt_UsuariosLoad.PerformClick();
                        }));
                    }
                }
                else if (cmdPgm)
                {
                    if (bt_PgmLoad.InvokeRequired)
                    {
                        bt_PgmLoad.Invoke(new MethodInvoker(() =>
                        {
                            bt_PgmLoad.PerformClick();
                        }));
                    }
                }
                else if (cmdBell)
                {
                    if (b_Bell_Load.InvokeRequired)
                    {
                        b_Bell_Load.Invoke(new MethodInvoker(() =>
                        {
                            b_Bell_Load.PerformClick();
                        }));
                    }
                }
                else if (cmdKeypad)
                {
                    if (b_Keypad_Load.InvokeRequired)
                    {
                        b_Keypad_Load.Invoke(new MethodInvoker(() =>
                        {
                            b_Keypad_Load.PerformClick();
                        }));
                    }
                }
                else if (cmdSistema)
                {
                    if (bt_SistemaLoad.InvokeRequired)
                    {
                        bt_SistemaLoad.Invoke(new MethodInvoker(() =>
                        {
                            bt_SistemaLoad.PerformClick();
                        }));
                    }
                }
                else if (cmdMonitoramento)
                {
                    if (bt_MonitoramentoLoad.InvokeRequired)
                    {
                        bt_MonitoramentoLoad.Invoke(new MethodInvoker(() =>
                        {
                            bt_MonitoramentoLoad.PerformClick();
                        }));
                    }
                }
                else if (cmdRede)
                {
                    if (bt_RedeLoad.InvokeRequired)
                    {
                        bt_RedeLoad.Invoke(new MethodInvoker(() =>
                        {
                            bt_RedeLoad.PerformClick();
                        }));
                    }
                }
                else if (cmdSysTime)
                {
                    if (bt_SysTimeLoad.InvokeRequired)
                    {
                        bt_SysTimeLoad.Invoke(new MethodInvoker(() =>
                        {
                            bt_SysTimeLoad.PerformClick();
                        }));
                    }
                }
                // Unlike the other handled branches this one returns false, and it cancels no wait
                // token.
                return false;
            }
            else if (cmdCentralGetInfo)
            {
                // Like the privilege check, the raw reply goes to dataRec for CentralGetInfo to
                // parse as JSON.
                dataRec = data;
                CancelMultipleRequestToken();
                return true;
            }
            else if (cmdCalibBell)
            {
                // Calibration accepts any reply not starting with 0xFF; the wait is cancelled
                // whether it failed or not.
                if (data[0] != 0xff)
                {
                    Invoke(new MethodInvoker(() => MessageBox.Show("A calibração do teste da sirene será iniciada.\nAguarde 1 minuto.", "Aguarde",
                                    MessageBoxButtons.OK, MessageBoxIcon.Information)));
                    FeedbackLabelClearAll();
                }
                else
                {
                    FeedbackLabelError();
                }
                CancelMultipleRequestToken();
                return true;
            }
            else if (cmdReadRssi)
            {
                if (data[0] != 0xff)
                {
                    if (tb_Sis_ChannelRSSI.InvokeRequired)
                    {
                        tb_Sis_ChannelRSSI.Invoke(new MethodInvoker(() =>
                        {
                            // Byte 7 holds the magnitude, so 72 is shown as "-72dBm".
                            tb_Sis_ChannelRSSI.Text = "-" + data[7] + "dBm";
                            tb_Sis_ChannelRSSI.Enabled = true;
                        }));
                    }
                }
                else
                {
                    if (tb_Sis_ChannelRSSI.InvokeRequired)
                    {
                        tb_Sis_ChannelRSSI.Invoke(new MethodInvoker(() =>
                        {
                            // On failure the field shows "-" and is disabled, so no stale reading
                            // stays on screen.
                            tb_Sis_ChannelRSSI.Text = "-";
                            tb_Sis_ChannelRSSI.Enabled = false;
                        }));
                    }
                }
                FeedbackLabelClearAll();
                CancelMultipleRequestToken();
                return true;
            }
            else if (cmdWalktestEnable || cmdWalktestDisable)
            {
                if (data[0] != 0xff)
                {
                    // The same reply handling covers both directions; the flag picks "started" or
                    // "ended".
                    Invoke(new MethodInvoker(() => MessageBox.Show("O modo de teste dos sensores foi " + (cmdWalktestEnable ? "iniciado." : "encerrado."), "",
                                    MessageBoxButtons.OK, MessageBoxIcon.Information)));
                    FeedbackLabelClearAll();
                }
                else
                {
                    FeedbackLabelError();
                }
                CancelMultipleRequestToken();
                return true;
            }
            else if (cmdBckSet)
            {
                // Only a successful backup set ends the wait; a failure falls through to return
                // false and leaves the wait running.
                if (data[0] != 0xff && data[data.Length - 1] == 0)
                {
                    CancelMultipleRequestToken();
                    return true;
                }
            }
            // Replies that match no pending command are dropped.
            return false;
        }

        /// <summary>
        /// Tells on the firmware tab whether an embedded firmware newer than the panel's was found.
        /// </summary>
        private void SetUpdateText(bool disponivel, string major, string minor, string build)
        {
            // The text always replaces what was there, so a later call with false clears an
            // earlier update notice.
            UpdateTextLabel.Text = disponivel
                ? "Nova versão de firmware disponível: " + major + "." + minor + "." + build
                : "Nenhuma atualização de firmware embutida para esta central. Selecione um arquivo .rad para atualizar.";
        }

    }
}
