/*
 * Keeps the TCP connection to the alarm panel and turns a pending command, held as a set of
 * boolean flags, into request packets sent over that connection. connectTcp arms a retry counter
 * and the two wait sources, then runs TryConnectWrapper on a background thread; each attempt
 * rebuilds the client, rewires its callbacks and, on failure, schedules itself again through a
 * one-shot timer until the counter runs out. A caller sets one entity flag and one operation flag,
 * and ExecutaComandoGetSet routes to a per-entity method that picks the password and sends the
 * built packet. Multi-step saves clear a response flag, send one request, block in a 500 ms wait
 * that CancelSingleRequestToken can end early, and then check that flag before sending the next
 * step.
 */
using ConfigCentral.Controller;
using ConfigCentral.Properties;
using ConfigCentral.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Timer = System.Threading.Timer;
using static ConfigCentral.Alarme;

namespace ConfigCentral
{
    public partial class Configurador : Form
    {
        // Conexão com a central
        internal string ipAddress;
        /// <summary>
        /// Passed with ipAddress to every new TcpClient, so this is the port that all command
        /// traffic uses.
        /// </summary>
        private int httpPort;
        /// <summary>
        /// Session password put into every packet unless a backup read or restore picks another. A
        /// reset of the logged-in user overwrites it with a fixed default, so later packets carry
        /// that value.
        /// </summary>
        private string passwd;
        private string centralModel;
        /// <summary>
        /// Compared with 784 in ComandoSistemaGetSet to decide whether a system save also sends
        /// sub-command 3.
        /// </summary>
        private int centralFw;
        private int centralHw;
        /// <summary>
        /// Supplies the feature flags that the monitoring save checks to skip settings the panel
        /// model does not have.
        /// </summary>
        internal CentralModelParameters CentralParameters;
        /// <summary>
        /// Replaced on every connection attempt. The old instance has its handlers detached and is
        /// disposed before the new one is assigned.
        /// </summary>
        private TcpClient tcpClient;
        /// <summary>
        /// One-shot retry timer. It fires once after 50 ms, and TryConnectWrapper disposes it as
        /// its first step.
        /// </summary>
        private Timer ReconnectTimer;
        /// <summary>
        /// Retries left after a failed connect. connectTcp sets it to 20, and each failure while it
        /// is above zero takes one off and schedules another attempt. That allows 21 attempts in
        /// all (failures at 20, 19 … 1, 0) before the error box appears.
        /// </summary>
        private int reconnectionDownCounter;
        /// <summary>
        /// Source for the 500 ms single-reply wait. A wait sets it to null once it finishes, so the
        /// next wait makes a fresh source.
        /// </summary>
        private CancellationTokenSource singleRequestTokenSource;
        /// <summary>
        /// Source for the 5 s multi-frame wait. It is handled the same way as the single-reply
        /// source.
        /// </summary>
        private CancellationTokenSource multipleRequestsTokenSource;
        private volatile byte[] dataRec;

        // Comando pendente: entidade e operação
        private bool cmdZona, cmdParticao, cmdUsuario, cmdPgm, cmdBell, cmdKeypad, cmdSistema, cmdMonitoramento, cmdRede, cmdSysTime;
        /// <summary>
        /// Operation flags. The per-entity methods test them in a fixed order, so only the first
        /// flag that is set takes effect.
        /// </summary>
        private bool cmdGet, cmdSet, cmdParear, cmdCheckPrivilege, cmdResetOne, cmdResetAll, cmdCalibBell, cmdReadRssi;
        /// <summary>
        /// The backup flags change which password is used. cmdBckGet selects the backup password
        /// for reads, and cmdBckSet means restore data from param.bckData.
        /// </summary>
        private bool cmdWalktestEnable, cmdWalktestDisable, cmdCentralGetInfo, cmdBckSet, cmdBckGet;

        // Respostas recebidas dos comandos de monitoramento, horário e sistema
        private bool MonitRespSet, MonitRespGet, SysTimeRespSet, SysTimeRespGet, SystemRespSet, SystemRespGet;

        /// <summary>
        /// The (object state) signature matches TimerCallback, so the retry timer can call this
        /// method directly. state is ignored.
        /// </summary>
        private void TryConnectWrapper(object state)
        {
            // Drops the timer that triggered this call, so a pending retry never outlives the
            // attempt it started.
            ReconnectTimer?.Dispose();
            ReconnectTimer = null;

            // If the current client is still connected, the connected handler runs again and no
            // new socket is opened.
            if (tcpClient != null)
                if (tcpClient.IsConnected)
                {
                    MonitoringConnected();
                    return;
                }

            // On the first attempt there is no client yet to close.
            if (tcpClient != null)
            try
            {
                // Handlers are unhooked before Dispose, so events the old client raises while
                // closing no longer reach the form.
                tcpClient.Connected = null;
                tcpClient.Disconnected = null;
                tcpClient.DataReceived = null;
                tcpClient?.Dispose();
            }
            catch (Exception ex)
            {
                // A teardown failure is only logged. A new client is still created below.
                Utils.Utils.Log("Disposing: " + ex.Message);
            }

            Utils.Utils.Log("ConnectTcp disposed. Creating new object...");
            // A fresh client is built for each attempt instead of reconnecting the old one.
            tcpClient = new TcpClient(ipAddress, httpPort);
            // The form's connect, disconnect and receive handlers are attached before Connect, so
            // no event from the new connection is missed.
            tcpClient.Connected = MonitoringConnected;
            tcpClient.Disconnected = MonitoringDisconnected;
            tcpClient.DataReceived = MonitoringMsgReceived;
           
            tcpClient.ConsoleLogging = true;
            tcpClient.MutuallyAuthenticate = false;
            tcpClient.AcceptInvalidCertificates = false;
            try
            {
                // A failed connection shows up here as an exception. That exception drives the
                // retry logic below.
                tcpClient.Connect();
            }
            catch (Exception ex)
            {
                Utils.Utils.Log("Connection failed: " + ex.Message);
                // Counter at zero means the retries are used up. The user gets the error box, and
                // no timer is created, so attempts stop.
                if (!(reconnectionDownCounter > 0))
                {
                    MessageBox.Show("Não foi possível conectar com a central", "Falha na conexão",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    reconnectionDownCounter--;
                    Utils.Utils.Log("Nova tentativa de conexão. " + reconnectionDownCounter + " restantes...");
                    // The next attempt is queued on the timer rather than looped here, so this
                    // thread finishes and the retry runs on a thread-pool callback after 50 ms.
                    ReconnectTimer = new Timer(TryConnectWrapper, null, 50, Timeout.Infinite);
                }
            }
        }

        /// <summary>
        /// Starts a connection cycle with a full retry budget and returns at once. The outcome
        /// arrives through the client's callbacks or the error box.
        /// </summary>
        private void connectTcp()
        {
            // Resetting the counter here gives a manual reconnect the full 20 retries even after
            // an earlier cycle ran out.
            reconnectionDownCounter = 20;
            // The waits' token sources are made before the request goes out, so a reply that
            // arrives before the caller starts waiting still ends its wait.
            singleRequestTokenSource = new CancellationTokenSource();
            // A previous cycle's sources are simply replaced. Any wait already holding an old
            // source keeps using that one.
            multipleRequestsTokenSource = new CancellationTokenSource();
            // Connect blocks, so it runs off the UI thread. Marking the thread as background lets
            // the application exit while an attempt is still pending.
            new Thread(() =>
            {
                Thread.CurrentThread.IsBackground = true;
                TryConnectWrapper(null);
            }).Start();
        }

        //Wait for Response
        private bool WaitForSingleResponse()
        {
            // Blocks the calling thread for up to 500 ms. It returns true only when the source is
            // cancelled in that time, meaning a reply arrived, and false on timeout or any other
            // error.
            Utils.Utils.Log("Waiting Single Request");
            // The wait takes the source connectTcp made (a reply may have cancelled it already) or
            // a new one, and clears it when done, so a source serves one wait only.
            CancellationTokenSource source = singleRequestTokenSource ?? (singleRequestTokenSource = new CancellationTokenSource());
            try
            {
                // GetAwaiter().GetResult() rethrows the TaskCanceledException itself instead of
                // wrapping it in an AggregateException, which is why the catch below can match it.
                Task.Delay(500, source.Token).GetAwaiter().GetResult();
            }
            catch (TaskCanceledException)
            {
                // Cancellation means the reply arrived, possibly even before the wait began,
                // because a source that is already cancelled makes Task.Delay fail at once.
                return true;
            }
            catch
            {
            }
            finally
            {
                // Clears the field only if it still holds this wait's source. A cancelled source
                // stays cancelled, so reusing it would make every later wait return true at once.
                Interlocked.CompareExchange(ref singleRequestTokenSource, null, source);
            }
            // Timeout. Multi-step callers ignore this value and decide from their response flags
            // instead.
            return false;
        }

        private void CancelSingleRequestToken()
        {
            // The log line is written only when there is a source to cancel. Cancelling a source
            // that is already cancelled does nothing more.
            if (singleRequestTokenSource != null)
                Utils.Utils.Log("Cancel Single Request Token");
            // With no source present, the call does nothing.
            singleRequestTokenSource?.Cancel();
        }

        //Wait for response
        private bool WaitForMultipleResponse()
        {
            // Same scheme as the single wait but with a 5000 ms limit, used where the panel
            // answers one request with several frames.
            Utils.Utils.Log("Waiting Multiple Requests");
            CancellationTokenSource source = multipleRequestsTokenSource ?? (multipleRequestsTokenSource = new CancellationTokenSource());
            try
            {
                // As in the single wait, GetResult surfaces the cancellation as
                // TaskCanceledException.
                Task.Delay(5000, source.Token).GetAwaiter().GetResult();
            }
            catch (TaskCanceledException)
            {
                return true;
            }
            catch
            {
            }
            finally
            {
                // Same compare-and-clear as the single wait, so a cancelled source is never
                // reused.
                Interlocked.CompareExchange(ref multipleRequestsTokenSource, null, source);
            }
            return false;
        }

        private void CancelMultipleRequestToken()
        {
            if (multipleRequestsTokenSource != null)
                Utils.Utils.Log("Cancel Multiple Request Token");
            // The multiple-reply wait ends as soon as this cancels, whether or not every expected
            // frame has been handled.
            multipleRequestsTokenSource?.Cancel();
        }

        //Botão Automação
        private void tbAutomacao_Click(object sender, EventArgs e)
        {
            try
            {
                // Passes the URL built from ipAddress to the shell, which opens it in the default
                // handler. Any failure, such as having no handler, is ignored.
                Process.Start("http://" + ipAddress);
            }
            catch
            {
            }
        }

        //Botão Automação - ToolTip
        private void tbAutomacao_MouseHover(object sender, EventArgs e)
        {
            // The form's help tooltip serves this button too, so hovering creates no new one.
            helpTool.SetToolTip(tbAutomacao, "Acesso a página Web da central.");
        }

        //Resetando globalizadores de comandos...
        private void resetCmd()
        {
            // All command flags are cleared together. ExecutaComandoGetSet and the per-entity
            // methods choose the action from whichever flags are set, so leftover flags would send
            // the wrong packet.
            cmdZona = false;
            cmdParticao = false;
            cmdUsuario = false;
            cmdPgm = false;
            cmdBell = false;
            cmdKeypad = false;
            cmdSistema = false;
            cmdMonitoramento = false;
            cmdRede = false;
            cmdSysTime = false;
            // The operation flags are cleared as well. The backup flags must be cleared too, or a
            // later normal read would still use the backup password.
            cmdGet = false;
            cmdSet = false;
            cmdParear = false;
            cmdCheckPrivilege = false;
            cmdResetOne = false;
            cmdResetAll = false;
            cmdCalibBell = false;
            cmdReadRssi = false;
            cmdWalktestEnable = false;
            cmdWalktestDisable = false;
            cmdCentralGetInfo = false;
            cmdBckSet = false;
            // After this, ExecutaComandoGetSet finds no entity flag and shows "Comando inválido!"
            // until the caller sets new flags.
            cmdBckGet = false;
        }

        /// <summary>
        /// Routes by the first entity flag that is set, in this order. If two are set, only the
        /// earlier one runs; for example, cmdRede wins over cmdMonitoramento. The chosen method
        /// then reads the operation flags.
        /// </summary>
        private void ExecutaComandoGetSet()
        {
            if (cmdZona)
                ComandoZonasGetSet();
            else if (cmdParticao)
                ComandoParticaoGetSet();
            else if (cmdUsuario)
                ComandoUsuarioGetSet();
            else if (cmdPgm)
                ComandoPgmGetSet();
            else if (cmdBell)
                ComandoBellGetSet();
            else if (cmdKeypad)
                ComandoKeypadGetSet();
            else if (cmdSistema)
                ComandoSistemaGetSet();
            else if (cmdRede)
                ComandoRedeGetSet();
            else if (cmdMonitoramento)
                ComandoMonitoramentoGetSet();
            else if (cmdSysTime)
                ComandoSysTimeGetSet();
            else if (cmdCentralGetInfo)
                ComandoCentralGetInfo();
            else
                MessageBox.Show("Comando inválido!");
        }

        // Pedido de identificação: o texto "whosthere" da busca na rede, enviado sem moldura.
        private void ComandoCentralGetInfo()
        {
            // Sent straight to the client without going through EnviaPacoteGetSet, so it is not
            // logged.
            tcpClient.Send(System.Text.Encoding.ASCII.GetBytes("whosthere"));
        }

        #region ZonasCommand...
        /// <summary>
        /// Runs the first matching operation in the order get, set, pair, reset one, reset all,
        /// restore. When none is set, nothing is sent.
        /// </summary>
        private void ComandoZonasGetSet()
        {
            if (cmdGet)
            {
                var senha = passwd;
                // A master reading for a backup uses the backup password. Every other read uses
                // the session password.
                if (param.usuprivilege == "Mestre" && cmdBckGet)
                    senha = param.bckSenha;

                // The read packet is sent as built, with no null check and no log line.
                var comando = Zonas.Get_Zonas(param.zona, senha);
                tcpClient.Send(comando);
            }
            else if (cmdSet)
            {
                // The builder receives the form as well as the zone number. A null result means it
                // could not build the packet, and the user is told instead.
                var command = Zonas.Set_Zonas(this, param.zona, passwd);
                if (command == null)
                    MessageBox.Show("Falha ao montar requisição, verique os parâmetros.", "Falha nos Parâmetros",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                {
                    // BitConverter.ToString gives hyphen-separated hex, and the Replace turns it
                    // into spaces; for example {0x01,0xAB} becomes "01 AB".
                    Utils.Utils.Log("Pacote enviado Set_Zona: ========> " + BitConverter.ToString(command).Replace("-", " "));
                    tcpClient.Send(command);
                }
            }
            else if (cmdParear)
            {
                var command = Zonas.Parear_Zonas(param.zona, passwd);
                if (command == null)
                    MessageBox.Show("Falha ao montar requisição, verique os parâmetros.", "Falha nos Parâmetros",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                {
                    Utils.Utils.Log("Pacote enviado Parear_Zona: ========> " + BitConverter.ToString(command).Replace("-", " "));
                    tcpClient.Send(command);
                }
            }
            else if (cmdResetOne)
            {
                var command = Zonas.Zonas_ResetOne(param.zona, passwd);
                if (command == null)
                    MessageBox.Show("Falha ao montar requisição, verique os parâmetros.", "Falha nos Parâmetros",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                {
                    Utils.Utils.Log("Pacote enviado Reset_Zona: ========> " + BitConverter.ToString(command).Replace("-", " "));
                    tcpClient.Send(command);
                }
            }
            else if (cmdResetAll)
            {
                // Reset all needs no zone number, only the password.
                var command = Zonas.Zonas_ResetAll(passwd);
                if (command == null)
                    MessageBox.Show("Falha ao montar requisição, verique os parâmetros.", "Falha nos Parâmetros",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                {
                    Utils.Utils.Log("Pacote enviado Reset_Zonas: ========> " + BitConverter.ToString(command).Replace("-", " "));
                    tcpClient.Send(command);
                }
            }
            else if (cmdBckSet)
            {
                var senha = passwd;
                // A master restoring data always uses the restore password, whether or not
                // cmdBckGet is set.
                if (param.usuprivilege == "Mestre")
                    senha = param.restSenha;

                // The restore packet carries the saved bytes from param.bckData for the zone in
                // param.zona.
                var command = Zonas.Set_ZonasBck(this, param.zona, senha, param.bckData);
                if (command == null)
                    MessageBox.Show("Erro falha ao restaurar zona da central! Tente novamente.", "Falha ao restaurar zona",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                {
                    Utils.Utils.Log("Backup - Restauro de zona enviado Set_Zona: ========> " + BitConverter.ToString(command).Replace("-", " "));
                    tcpClient.Send(command);
                }
            }
        }
        #endregion

        #region ParticoesCommand...
        /// <summary>
        /// Same dispatch order as zones without pairing. Walk test comes last, so it runs only when
        /// no other operation flag is set.
        /// </summary>
        private void ComandoParticaoGetSet()
        {
            if (cmdGet)
            {
                var senha = passwd;
                // As with zones, only a master's backup read swaps in the backup password.
                if (param.usuprivilege == "Mestre" && cmdBckGet)
                    senha = param.bckSenha;

                var comando = Particoes.Get_Particoes(param.particao, senha);
                tcpClient.Send(comando);
            }
            else if (cmdSet)
            {
                var command = Particoes.Set_Particoes(param.particao, passwd);
                if (command == null)
                    MessageBox.Show("Falha ao montar requisição, verique os parâmetros.", "Falha nos Parâmetros",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                {
                    Utils.Utils.Log("Pacote enviado Set_Particoes: ========> " + BitConverter.ToString(command).Replace("-", " "));
                    tcpClient.Send(command);
                }
            }
            else if (cmdResetOne)
            {
                byte[] command = Particoes.Particoes_ResetOne(param.particao, passwd);
                if (command == null)
                {
                    MessageBox.Show("Falha ao montar requisição", "Falha nos Parâmetros", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
                else
                {
                    Utils.Utils.Log("Pacote enviado Reset_Particao: ========> " + BitConverter.ToString(command).Replace("-", " "));
                    tcpClient.Send(command);
                }
            }
            else if (cmdResetAll)
            {
                byte[] pacote = Particoes.Particoes_ResetAll(passwd);
                if (pacote == null)
                {
                    MessageBox.Show("Falha ao montar requisição", "Falha nos Parâmetros", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
                else
                {
                    Utils.Utils.Log("Pacote enviado Reset_Particoes: ========> " + BitConverter.ToString(pacote).Replace("-", " "));
                    tcpClient.Send(pacote);
                }
            }
            else if (cmdBckSet)
            {
                var senha = passwd;
                if (param.usuprivilege == "Mestre")
                    senha = param.restSenha;

                // The form is passed along with the partition number and the saved data.
                var command = Particoes.Set_ParticoesBck(this, param.particao, senha, param.bckData);
                if (command == null)
                    MessageBox.Show("Erro falha ao restaurar partição da central! Tente novamente.", "Falha ao restaurar zona",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                {
                    Utils.Utils.Log("Backup - Restauro de partição enviado Set_Particao: ========> " + BitConverter.ToString(command).Replace("-", " "));
                    tcpClient.Send(command);
                }
            }
            else if (cmdWalktestEnable || cmdWalktestDisable)
            {
                // The same call covers both directions: cmdWalktestEnable true turns walk test on,
                // and otherwise it is turned off.
                var command = Particoes.WalkTest(param.particao, passwd, cmdWalktestEnable);

                Utils.Utils.Log("Pacote enviado Ativa WalkTest: ========> " + BitConverter.ToString(command).Replace("-", " "));
                tcpClient.Send(command);
            }
        }
        #endregion

        #region UsuariosCommand...
        /// <summary>
        /// Same dispatch order as zones, plus a privilege check between set and pair.
        /// </summary>
        private void ComandoUsuarioGetSet()
        {
            if (cmdGet)
            {
                var senha = passwd;
                // A backup read uses the backup password only when the record belongs to the other
                // privilege. An installer reading user 3 uses bckSenha, but reading user 1 uses
                // passwd; a master reading user 1 uses bckSenha.
                if (param.usuprivilege == "Instalador" && cmdBckGet && param.usuario != 1)
                {
                    senha = param.bckSenha;
                }
                else if (param.usuprivilege == "Mestre" && cmdBckGet && param.usuario == 1)
                {
                    senha = param.bckSenha;
                }

                var comando = Usuarios.Get_Usuarios(param.usuario, senha);
                Utils.Utils.Log("Pacote enviado Get_Usuario: ========> " + BitConverter.ToString(comando).Replace("-", " "));
                tcpClient.Send(comando);
            }
            else if (cmdSet)
            {
                var command = Usuarios.Set_Usuarios(param.usuario, passwd);
                if (command == null)
                    MessageBox.Show("Falha ao montar requisição, verique os parâmetros.", "Falha nos Parâmetros",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                {
                    Utils.Utils.Log("Pacote enviado Set_Particoes: ========> " + BitConverter.ToString(command).Replace("-", " "));
                    tcpClient.Send(command);
                }
            }
            else if (cmdCheckPrivilege)
            {
                var senha = passwd;
                // During a backup the check uses the password typed in the backup dialog instead
                // of the session password.
                if (cmdBckGet)
                    senha = UsuarioBckChk.senhaVerif;

                // The password itself is never logged, only a mask.
                Utils.Utils.Log("cmdCheckPrivilege ==> Senha digitada: ******");

                // Asks the panel for the privilege that goes with the given password; the packet
                // carries only the password.
                var comando = Usuarios.Get_UsuariosCheck(senha);

                Utils.Utils.Log("Pacote enviado Get_UsuarioCheck: ========> " + BitConverter.ToString(comando).Replace("-", " "));
                tcpClient.Send(comando);
            }
            else if (cmdParear)
            {
                var command = Usuarios.Parear_Usuarios(param.usuario, passwd);
                if (command == null)
                    MessageBox.Show("Falha ao montar requisição, verique os parâmetros.", "Falha nos Parâmetros",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                {
                    Utils.Utils.Log("Pacote enviado Parear_Usuários: ========> " + BitConverter.ToString(command).Replace("-", " "));
                    tcpClient.Send(command);
                }
            }
            else if (cmdResetOne)
            {
                byte[] command = Usuarios.Usuarios_ResetOne(param.usuario, passwd);
                if (command == null)
                {
                    MessageBox.Show("Falha ao montar requisição", "Falha nos Parâmetros", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
                else
                {
                    Utils.Utils.Log("Pacote enviado Reset_Usuario: ========> " + BitConverter.ToString(command).Replace("-", " "));
                    tcpClient.Send(command);
                    // Only a reset of the logged-in user changes passwd. Ids 0 and 1 each get
                    // their own fixed default, and other ids leave it unchanged.
                    if (UsuarioChk.usuarioID == param.usuario)
                    {
                        /*
                         * Durante o reset, senha deve voltar para o padrão...
                         */
                        if (UsuarioChk.usuarioID == 0)
                            passwd = "123456";
                        else if (UsuarioChk.usuarioID == 1)
                            passwd = "000000";
                    }
                }
            }
            else if (cmdResetAll)
            {
                // Reset-all packet for every user record, built from the session password alone.
                byte[] pacote = Usuarios.Usuarios_ResetAll(passwd);
                if (pacote == null)
                {
                    MessageBox.Show("Falha ao montar requisição", "Falha nos Parâmetros", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
                else
                {
                    Utils.Utils.Log("Pacote enviado Reset_Usuarios: ========> " + BitConverter.ToString(pacote).Replace("-", " "));
                    tcpClient.Send(pacote);
                    // After a reset of all users, passwd is replaced only when the logged-in user
                    // is id 0.
                    if (UsuarioChk.usuarioID == 0)
                        passwd = "123456";
                }
            }
            else if (cmdBckSet)
            {
                string senha = passwd;
                // Starts as the caller's own privilege. It swaps to the other privilege below when
                // the restored record belongs to it.
                string prv = param.usuprivilege;
                bool elemesmo = false;
                int logado;

                // The logged-in id comes from a different holder depending on privilege. It is
                // used only to detect a master restoring their own record.
                if (param.usuprivilege == "Mestre")
                    logado = UsuarioBckLogado.usuarioID;
                else
                    logado = UsuarioBckChk.usuarioID;

                // Restoring the other privilege's record uses the restore password and marks the
                // packet with that privilege. For example, an installer restoring user 5 sends
                // restSenha with "Mestre".
                if (param.usuprivilege == "Instalador" && param.usuario != 1)
                {
                    senha = param.restSenha;
                    prv = "Mestre";
                }
                else if (param.usuprivilege == "Mestre" && param.usuario == 1)
                {
                    senha = param.restSenha;
                    prv = "Instalador";
                }
                else if (param.usuprivilege == "Mestre" && param.usuario == logado)
                {
                    elemesmo = true;
                }



                var command = Usuarios.Set_UsuariosBck(this, param.usuario, senha, param.bckData, prv, elemesmo);
                if (command == null)
                {
                    MessageBox.Show("Erro falha ao restaurar usuário da central! Tente novamente.", "Falha ao restaurar usuário",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Returns without sending anything once the failure is shown.
                    return;
                }

                Utils.Utils.Log("Backup - Restauro de usuário enviado Set_Usuario: ========> " + BitConverter.ToString(command).Replace("-", " "));
                tcpClient.Send(command);
            }
        }
        #endregion

        #region PgmCommand...
        /// <summary>
        /// Same dispatch order as zones without pairing. Reads are also logged in hex here.
        /// </summary>
        private void ComandoPgmGetSet()
        {
            if (cmdGet)
            {
                var senha = passwd;
                // Only a master's backup read uses the backup password.
                if (param.usuprivilege == "Mestre" && cmdBckGet)
                    senha = param.bckSenha;

                var comando = Pgm.Get_Pgm(param.pgm, senha);
                Utils.Utils.Log("Pacote enviado Get_Pgm: ========> " + BitConverter.ToString(comando).Replace("-", " "));
                tcpClient.Send(comando);
            }
            else if (cmdSet)
            {
                var command = Pgm.Set_Pgm(param.pgm, passwd);
                if (command == null)
                    MessageBox.Show("Falha ao montar requisição, verique os parâmetros.", "Falha nos Parâmetros",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                {
                    Utils.Utils.Log("Pacote enviado Set_Pgm: ========> " + BitConverter.ToString(command).Replace("-", " "));
                    tcpClient.Send(command);
                }
            }
            else if (cmdResetOne)
            {
                byte[] command = Pgm.Pgm_ResetOne(param.pgm, passwd);
                if (command == null)
                {
                    MessageBox.Show("Falha ao montar requisição", "Falha nos Parâmetros", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
                else
                {
                    Utils.Utils.Log("Pacote enviado Reset_Pgm: ========> " + BitConverter.ToString(command).Replace("-", " "));
                    tcpClient.Send(command);
                }
            }
            else if (cmdResetAll)
            {
                byte[] pacote = Pgm.Pgm_ResetAll(passwd);
                if (pacote == null)
                {
                    MessageBox.Show("Falha ao montar requisição", "Falha nos Parâmetros", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
                else
                {
                    Utils.Utils.Log("Pacote enviado Reset_Pgms: ========> " + BitConverter.ToString(pacote).Replace("-", " "));
                    tcpClient.Send(pacote);
                }
            }
            else if (cmdBckSet)
            {
                var senha = passwd;
                // A master's restore uses restSenha.
                if (param.usuprivilege == "Mestre")
                    senha = param.restSenha;


                // The PGM restore builder takes no form reference, only the number, password and
                // saved data.
                var command = Pgm.Set_PgmBck(param.pgm, senha, param.bckData);
                if (command == null)
                    MessageBox.Show("Erro falha ao restaurar PGM da central! Tente novamente.", "Falha ao restaurar zona",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                {
                    Utils.Utils.Log("Backup - Restauro de PGM enviado Set_Pgm: ========> " + BitConverter.ToString(command).Replace("-", " "));
                    tcpClient.Send(command);
                }
            }
        }
        #endregion

        #region BellCommand...
        /// <summary>
        /// Same operation order as zones. Siren reads are logged before sending.
        /// </summary>
        private void ComandoBellGetSet()
        {
            if (cmdGet)
            {
                var senha = passwd;
                if (param.usuprivilege == "Mestre" && cmdBckGet)
                    senha = param.bckSenha;

                var comando = Bell.Get_Bell(param.bell, senha);
                Utils.Utils.Log("Pacote enviado Get_Bell: ========> " + BitConverter.ToString(comando).Replace("-", " "));
                tcpClient.Send(comando);
            }
            else if (cmdSet)
            {
                // Unlike the other builders, the form is the third argument here.
                var command = Bell.Set_Bell(param.bell, passwd, this);
                if (command == null)
                    MessageBox.Show("Falha ao montar requisição, verique os parâmetros.", "Falha nos Parâmetros",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                {
                    Utils.Utils.Log("Pacote enviado Set_Bell: ========> " + BitConverter.ToString(command).Replace("-", " "));
                    tcpClient.Send(command);
                }
            }
            else if (cmdParear)
            {
                var command = Bell.Parear_Bell(param.bell, passwd);
                if (command == null)
                    MessageBox.Show("Falha ao montar requisição, verique os parâmetros.", "Falha nos Parâmetros",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                {
                    Utils.Utils.Log("Pacote enviado Parear_Bell: ========> " + BitConverter.ToString(command).Replace("-", " "));
                    tcpClient.Send(command);
                }
            }
            else if (cmdResetOne)
            {
                byte[] command = Bell.Bell_ResetOne(param.bell, passwd);
                if (command == null)
                {
                    MessageBox.Show("Falha ao montar requisição", "Falha nos Parâmetros", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
                else
                {
                    Utils.Utils.Log("Pacote enviado Reset_Bell: ========> " + BitConverter.ToString(command).Replace("-", " "));
                    tcpClient.Send(command);
                }
            }
            else if (cmdResetAll)
            {
                byte[] pacote = Bell.Bell_ResetAll(passwd);
                if (pacote == null)
                {
                    MessageBox.Show("Falha ao montar requisição", "Falha nos Parâmetros", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
                else
                {
                    Utils.Utils.Log("Pacote enviado Reset_Bells: ========> " + BitConverter.ToString(pacote).Replace("-", " "));
                    tcpClient.Send(pacote);
                }
            }
            else if (cmdBckSet)
            {
                var senha = passwd;
                // Restoring as master uses the restore password, as for the other entities.
                if (param.usuprivilege == "Mestre")
                    senha = param.restSenha;

                var command = Bell.Set_BellBck(param.bell, senha, param.bckData);
                if (command == null)
                    MessageBox.Show("Erro falha ao restaurar Sirene sem fio! Tente novamente.", "Falha ao restaurar sirene",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                {
                    Utils.Utils.Log("Backup - Restauro de Sirene enviado Set_Bell: ========> " + BitConverter.ToString(command).Replace("-", " "));
                    tcpClient.Send(command);
                }
            }
        }
        #endregion

        /// <summary>
        /// Sends one built packet. The builders return null or an empty array on failure (and
        /// most show their own message), so nothing is sent then.
        /// </summary>
        private bool EnviaPacoteGetSet(string nome, byte[] pacote)
        {
            // Checks both null and zero length, so callers can pass a builder's result directly.
            // The boolean result lets callers chain several sends.
            if (pacote == null || pacote.Length == 0)
            {
                MessageBox.Show("Falha ao montar requisição, verique os parâmetros.", "Falha nos Parâmetros",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // The name is put into the log line only, and the hex dump follows it.
            Utils.Utils.Log("Pacote enviado " + nome + ": ========> " + BitConverter.ToString(pacote).Replace("-", " "));
            tcpClient.Send(pacote);
            // True means only that the packet was handed to the client, not that the panel
            // replied.
            return true;
        }

        #region KeypadCommand...
        /// <summary>
        /// Keypad dispatch follows the siren pattern. param.keypad is the protocol number
        /// (onboard keypad 0, else the first keypad is 1).
        /// </summary>
        private void ComandoKeypadGetSet()
        {
            // Each branch passes the builder's result straight to EnviaPacoteGetSet, so a failed
            // build shows the message there and sends nothing.
            if (cmdGet)
                EnviaPacoteGetSet("Get_Keypad", Keypad.Get_Keypad(param.keypad,
                    (param.usuprivilege == "Mestre" && cmdBckGet) ? param.bckSenha : passwd));
            else if (cmdSet)
                EnviaPacoteGetSet("Set_Keypad", Keypad.Set_Keypad(param.keypad, passwd));
            else if (cmdParear)
                EnviaPacoteGetSet("Parear_Keypad", Keypad.Parear_Keypad(param.keypad, passwd));
            else if (cmdResetOne)
                EnviaPacoteGetSet("Reset_Keypad", Keypad.Keypad_ResetOne(param.keypad, passwd));
            else if (cmdResetAll)
                EnviaPacoteGetSet("Reset_Keypads", Keypad.Keypad_ResetAll(passwd));
            else if (cmdBckSet)
                EnviaPacoteGetSet("Backup - Restauro de Keypad Set_Keypad", Keypad.Set_KeypadBck(param.keypad,
                    param.usuprivilege == "Mestre" ? param.restSenha : passwd, param.bckData));
        }
        #endregion

        #region SistemaCommand...
        /// <summary>
        /// System dispatch. A save sends the settings (sub 1) and then the keypad message lines
        /// (sub 3), which CWR-32 up to fw 784 lacks, each after the acknowledgement of the one
        /// before; then it shows the result and reloads the system.
        /// </summary>
        private void ComandoSistemaGetSet()
        {
            // The backup password applies only to a master's backup read, as for the other
            // entities.
            if (cmdGet)
                EnviaPacoteGetSet("Get_Sistema", Sistema.Get_Sistema(
                    (param.usuprivilege == "Mestre" && cmdBckGet) ? param.bckSenha : passwd));
            else if (cmdSet)
            {
                // Short-circuit order: if sub 1 fails, the save stops. For the listed model at
                // firmware 784 or lower, the bracket is already true, so EnviaSetSistema(3) is
                // never called. For example, that model at firmware 700 sends sub 1 only, and at
                // firmware 800 it sends both.
                if (!EnviaSetSistema(1) || !((geralModelo == "CWR-32" && centralFw <= 784) || EnviaSetSistema(3)))
                {
                    FeedbackLabelError();
                    return;
                }
                FeedbackLabelSuccess();
                // Invoke runs the load handler on the form's thread and waits for it, so the
                // reload finishes before this method returns.
                Invoke(new MethodInvoker(() => bt_SistemaLoad_Click(this, EventArgs.Empty)));
            }
            else if (cmdResetOne || cmdResetAll)
                EnviaPacoteGetSet("Reset_Sistema", Sistema.Sistema_Reset(passwd));
            else if (cmdCalibBell)
                EnviaPacoteGetSet("CalibBell_Sistema", Sistema.Sistema_CalibBell(passwd));
            else if (cmdReadRssi)
                EnviaPacoteGetSet("ReadRssi_Sistema", Sistema.Sistema_ReadRssi(passwd));
            else if (cmdBckSet)
                EnviaPacoteGetSet("Backup - Restauro de Sistema Set_Sistema", Sistema.Set_SistemaBck(
                    param.usuprivilege == "Mestre" ? param.restSenha : passwd, param.bckData, geralModelo));
        }
        #endregion


        #region RedeCommand...
        /// <summary>
        /// Network dispatch: one request and one reply for each operation.
        /// </summary>
        private void ComandoRedeGetSet()
        {
            // Reset exists only as reset-all here. A cmdResetOne flag alone sends nothing.
            if (cmdGet)
                EnviaPacoteGetSet("Get_Rede", Rede.Get_Rede((param.usuprivilege == "Mestre" && cmdBckGet) ? param.bckSenha : passwd));
            else if (cmdSet)
                EnviaPacoteGetSet("Set_Rede", Rede.Set_Rede(passwd));
            else if (cmdResetAll)
                EnviaPacoteGetSet("Reset_Rede", Rede.Rede_Reset(passwd));
            else if (cmdBckSet)
                EnviaPacoteGetSet("Backup - Restauro de Rede Set_Rede", Rede.Set_RedeBck(param.usuprivilege == "Mestre" ? param.restSenha : passwd, param.bckData));
        }
        #endregion

        #region MonitoramentoCommand...
        /// <summary>
        /// A get is one request that the panel answers with one frame per setting; the caller
        /// waits for them. A set sends one request per setting the model has and waits for each
        /// acknowledgement; settings whose frame is marked unchanged (command byte zeroed) are
        /// skipped.
        /// </summary>
        private void ComandoMonitoramentoGetSet()
        {
            // Get, reset and restore only build the packet, which is sent once at the end. If no
            // flag matches, it stays null and EnviaPacoteGetSet shows the error.
            byte[] command = null;
            if (cmdGet)
                command = Monitoramento.Get_Monitoramento((param.usuprivilege == "Mestre" && cmdBckGet) ? param.bckSenha : passwd);
            else if (cmdResetAll)
                command = Monitoramento.Monitoramento_Reset(passwd);
            else if (cmdBckSet)
                command = Monitoramento.Set_MonitoramentoBck(param.usuprivilege == "Mestre" ? param.restSenha : passwd, param.bckData);
            else if (cmdSet)
            {
                bool ok = true;
                // Steps are sent in the order given by comandosSetArray. Each one must be
                // acknowledged before the next is sent.
                foreach (int sub in Monitoramento.comandosSetArray)
                {
                    // Settings the model lacks were not read, so there is nothing to compare with.
                    if ((sub >= (int)comandos_get_set.MONITORAMENTO_HAB_GPRS && sub <= (int)comandos_get_set.MONITORAMENTO_GPRS_PWD && !CentralParameters.GprsSupported) ||
                        (sub == (int)comandos_get_set.MONITORAMENTO_GPRS_PIN && !CentralParameters.GprsPINSupported) ||
                        ((sub == (int)comandos_get_set.MONITORAMENTO_JFL1 || sub == (int)comandos_get_set.MONITORAMENTO_JFL2) && !CentralParameters.JFLProtocolSupport) ||
                        (sub == (int)comandos_get_set.MONITORAMENTO_SEM_SENHA && !CentralParameters.MoniSemSenhaSupport))
                        continue;
                    // Builds the frame for one setting, using the session password.
                    command = Monitoramento.Set_Monitoramento(passwd, sub);
                    // A build failure ends the whole save as an error, and later settings are not
                    // sent.
                    if (command == null || command.Length == 0)
                    {
                        ok = false;
                        break;
                    }
                    // Byte 5 is the command byte after the 5-byte frame prefix.
                    if (command[5] == 0)
                        continue;
                    // Cleared before each send, so an acknowledgement left over from the previous
                    // step cannot count for this one.
                    MonitRespSet = false;
                    EnviaPacoteGetSet("Set_Monitoramento", command);
                    // The wait's result is ignored. Success depends only on MonitRespSet being set
                    // before the wait ends.
                    WaitForSingleResponse();
                    // Without an acknowledgement within 500 ms, the save stops and the remaining
                    // settings are not sent.
                    if (!MonitRespSet)
                    {
                        ok = false;
                        break;
                    }
                }
                if (!ok)
                {
                    FeedbackLabelError();
                    return;
                }
                FeedbackLabelSuccess();
                // Reloads so the next save compares with what the panel now holds.
                bt_MonitoramentoLoad.Invoke(new MethodInvoker(() => bt_MonitoramentoLoad.PerformClick()));
                return;
            }
            // Shared send for the single-packet operations built above.
            EnviaPacoteGetSet("Monitoramento", command);
        }
        #endregion

        #region SysTimeCommand...
        /// <summary>
        /// A get is one request answered by two frames (0x02 and 0x04); the caller waits for them.
        /// A set sends clock, NTP server and timezone one after another; the clock is skipped
        /// unless it was asked for (Set_SysTime returns null).
        /// </summary>
        private void ComandoSysTimeGetSet()
        {
            // Same structure as monitoring. Get, reset and restore build one packet that is sent
            // at the end.
            byte[] command = null;
            if (cmdGet)
                command = SysTime.Get_SysTime((param.usuprivilege == "Mestre" && cmdBckGet) ? param.bckSenha : passwd);
            else if (cmdResetAll)
                command = SysTime.Systime_Reset(passwd);
            else if (cmdBckSet)
                command = SysTime.Set_SysTimeBck(param.usuprivilege == "Mestre" ? param.restSenha : passwd, param.bckData);
            else if (cmdSet)
            {
                // The steps follow the order of comandosSetArray, and each is acknowledged before
                // the next is sent.
                foreach (int sub in SysTime.comandosSetArray)
                {
                    command = SysTime.Set_SysTime(passwd, sub);
                    // Only null skips a step. An empty array is refused by EnviaPacoteGetSet, the
                    // wait then runs its full 500 ms, and the save reports an error.
                    if (command == null)
                        continue;
                    // Cleared before each send, so only this step's reply can set it.
                    SysTimeRespSet = false;
                    EnviaPacoteGetSet("Set_SysTime", command);
                    WaitForSingleResponse();
                    // A missing acknowledgement aborts at once, and the later steps are not sent.
                    if (!SysTimeRespSet)
                    {
                        FeedbackLabelError();
                        return;
                    }
                }
                // Unlike the monitoring save, success here does not reload the settings.
                FeedbackLabelSuccess();
                return;
            }
            EnviaPacoteGetSet("SysTime", command);
        }
        #endregion

    }
}
