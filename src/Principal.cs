/*
 * Discovers devices on the local networks by broadcasting the ASCII probe "whosthere" to UDP port
 * 1201 from every IPv4 address of every interface, and listens on the same port for JSON replies.
 * The constructor binds the listener, arms one pending asynchronous receive, sends the probe, and
 * starts a 2-second timer that reveals a firewall hint unless a reply cancels it first. Receive
 * parses each reply, drops duplicate MACs under a lock on MAC_List, and hands the row add and sort
 * to the UI thread. Clicking a row either opens the device's web page or, for five listed models,
 * checks the password and privilege and then opens a Configurador. The custom-IP button takes the
 * same Configurador path on port 80.
 */
using ConfigCentral.Utils;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;

namespace ConfigCentral
{
    public class Principal : Form
    {
        /// <summary>
        /// Shared by the listener and the probe, so probes go out from this port and replies are
        /// expected on it.
        /// </summary>
        public static int Port = 1201;
        UdpClient udpClient;
        /// <summary>
        /// The single outstanding BeginReceive; StartListening checks it so repeated calls never
        /// stack a second receive.
        /// </summary>
        IAsyncResult pendingReceive;

        /// <summary>
        /// MACs already shown since the last clear. Receive callbacks run on pool threads, so every
        /// access outside the UI setup goes through a lock.
        /// </summary>
        private List<string> MAC_List = new List<string>();

        /// <summary>
        /// Null once the timer has fired; Receive and the search button use null-conditional calls
        /// because of that.
        /// </summary>
        private Timer showFirewallTimer;

        private IContainer components = null;

        private Button btLoadCentrais;
        public DataGridView dataGridView1;
        private GroupBox groupBox1;
        private PictureBox pictureBox1;
        private Label label1;
        private TextBox tbSenha;
        private Label label2;
        private TextBox tb_VersionP;
        private TextBox textCustomIP;
        private Label label3;
        private Button CustomConfigButton;
        private Label labelFirewall;
        private LinkLabel firewallLink;
        private DataGridViewTextBoxColumn MAC;
        private DataGridViewTextBoxColumn IP;
        private DataGridViewTextBoxColumn PORTA;
        private DataGridViewTextBoxColumn MODELO;
        private DataGridViewTextBoxColumn firmware;
        private DataGridViewTextBoxColumn HwVersion;

        public static string VersaoSoftware { get; set; }
        public Principal()
        {
            InitializeComponent();

            dataGridView1.EnableHeadersVisualStyles = false;  /*  desabilita cor cabeçalho do dataGrid */
            firewallLink.Visible = false;
            labelFirewall.Visible = false;

            VersaoSoftware = "v1.9.4";
            tb_VersionP.Text = VersaoSoftware;

            // Binding to IPAddress.Any accepts replies addressed to any local address on the port.
            IPEndPoint iPEnd = new IPEndPoint(IPAddress.Any, Port);
            udpClient = new UdpClient(iPEnd);
            // The grid's window handle exists before the first reply can arrive, so Receive always
            // hands the grid update to the UI thread, which runs it once the timer below exists.
            _ = dataGridView1.Handle;
            
            // Listening is armed before the probe is sent, so a receive is already pending when
            // the first reply comes in.
            dataGridView1.Rows.Clear();
            MAC_List.Clear();
            StartListening();
            Send();

            // After 2000 ms with no device reply, the tick shows the firewall hint and nulls the
            // field; a reply stops the timer first, so the hint stays hidden.
            showFirewallTimer = new Timer();
            showFirewallTimer.Interval = 2000;
            showFirewallTimer.Tick += (obj_sender, ev) =>
            {
                showFirewallTimer.Stop();
                showFirewallTimer.Dispose();
                showFirewallTimer = null;

                firewallLink.Visible = true;
                labelFirewall.Visible = true;
            };
            showFirewallTimer.Start();
        }

        public void Send()
        {
            byte[] whosthere = Encoding.ASCII.GetBytes("whosthere");
            
            IPEndPoint iPEnd = new IPEndPoint(IPAddress.Broadcast, Port);

            // List all network interfaces
            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

            // Loop through all network interfaces
            foreach (NetworkInterface ni in networkInterfaces)
            {
                // Interfaces without IPv4 support are skipped before their properties are read.
                if (!ni.Supports(NetworkInterfaceComponent.IPv4))
                    continue;

                // The try covers the whole interface, so an exception on one address skips that
                // interface's remaining addresses, and the loop goes on with the next interface.
                try
                {
                    // Get the network interface properties
                    IPInterfaceProperties properties = ni.GetIPProperties();

                    // Get IPv4 address from the IP interface properties
                    foreach (UnicastIPAddressInformation ipInfo in properties.UnicastAddresses)
                    {
                        // Only IPv4 unicast addresses get a probe; IPv6 entries of the same
                        // interface are passed over.
                        if (ipInfo.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            // Create UDP socket; it is closed also when Bind or SendTo throws.
                            using (Socket UdpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
                            {
                                UdpSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);

                                UdpSocket.ReceiveTimeout = 200;

                                // Bind the socket to the IPv4 address of the current network interface
                                IPEndPoint bindEndPoint = new IPEndPoint(ipInfo.Address, Principal.Port);
                                // Binding to this address and Port gives the datagram that source
                                // address and source port, so the broadcast goes out through this
                                // address.
                                UdpSocket.Bind(bindEndPoint);

                                // Send data through the bound socket
                                UdpSocket.SendTo(whosthere, iPEnd);

                                UdpSocket.Close();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Utils.Utils.Log(" Exception: " + ex.Message);
                }
            }
        }

        public void StartListening()
        {
            // One receive is kept pending; Receive re-arms it after each datagram.
            lock (udpClient)
                if (pendingReceive == null || pendingReceive.IsCompleted)
                    pendingReceive = udpClient.BeginReceive(Receive, new object());
        }

        /// <summary>
        /// Runs on a thread-pool thread for each completed datagram, so any control access must be
        /// marshalled to the UI thread.
        /// </summary>
        private void Receive(IAsyncResult ar)
        {
            IPEndPoint ip = new IPEndPoint(IPAddress.Any, 0);
            byte[] recBuffer;
            try
            {
                recBuffer = udpClient.EndReceive(ar, ref ip);
            }
            catch (SocketException ex)
            {
                // A socket error ends only this receive; listening goes on.
                Utils.Utils.Log(" Exception: " + ex.Message);
                // The receive is re-armed before returning, so a single socket error does not stop
                // discovery.
                StartListening();
                return;
            }
            // Re-arming before parsing lets the next datagram be awaited while this one is
            // processed.
            StartListening();

            string mens = Encoding.ASCII.GetString(recBuffer);

            Utils.Utils.Log("Recebido: " + mens);
            try
            {
                // The probe is broadcast to the same port the listener uses, so the form's own
                // "whosthere" can arrive here and is ignored.
                if (mens != "whosthere")
                {
                    // Text that is not a JSON object throws here and is logged by the catch below;
                    // a reply without "mac" fails on the null token's ToString and is logged the
                    // same way.
                    JObject json_response = JObject.Parse(mens);
                    Utils.Utils.Log("Json mac: " + json_response["mac"].ToString());

                    // Replies without an "hw" key show hardware version "1.0".
                    string hw_version = "1.0";
                    if (json_response.ContainsKey("hw"))
                    {
                        hw_version = json_response["hw"].ToString();
                    }

                    // Replies arrive on several callback threads: the check and the add are one step.
                    lock (MAC_List)
                    {
                        // se mac já estiver na lista termina o processo
                        foreach (string str in MAC_List)
                            if (str == json_response["mac"].ToString()) return;


                        // Added only when no match was found, so a device that answers several
                        // probes (one per local address) still gets one row; e.g. two replies with
                        // the same MAC from two interfaces produce one row.
                        MAC_List.Add(json_response["mac"].ToString());
                    }

                    // True on the pool thread; Invoke blocks this callback until the UI thread has
                    // run the update, and an exception thrown there comes back to this callback
                    // and reaches the catch below.
                    if (dataGridView1.InvokeRequired)
                    {
                        dataGridView1.Invoke(new MethodInvoker(() => {
                            // Value order must match the column order MAC, IP, PORTA, MODELO,
                            // firmware, HwVersion, because the row click reads cells by index 0 to
                            // 5.
                            dataGridView1.Rows.Add(json_response["mac"].ToString(), json_response["ip"].ToString(), json_response["port"].ToString(), json_response["model"].ToString(), json_response["fw"].ToString(), hw_version);
                            // The sort is a text sort on the MAC column, redone after each add so
                            // the list stays ordered as rows arrive.
                            dataGridView1.Sort(dataGridView1.Columns["MAC"], ListSortDirection.Ascending);

                            firewallLink.Visible = false;
                            labelFirewall.Visible = false;

                            // Stopping the timer here keeps the firewall hint from appearing once
                            // any device has answered.
                            showFirewallTimer?.Stop();
                            showFirewallTimer?.Dispose();
                        }));
                    }
                    else
                    {
                        // Same update as the invoked branch, for a call made on the thread that
                        // owns the grid.
                        dataGridView1.Rows.Add(json_response["mac"].ToString(), json_response["ip"].ToString(), json_response["port"].ToString(), json_response["model"].ToString(), json_response["fw"].ToString(), hw_version);
                        dataGridView1.Sort(dataGridView1.Columns["MAC"], ListSortDirection.Ascending);

                        firewallLink.Visible = false;
                        labelFirewall.Visible = false;

                        showFirewallTimer?.Stop();
                        showFirewallTimer?.Dispose();
                    }
                }
            }
            catch(Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Repeats discovery from scratch: empty grid, empty MAC list, a new probe and a fresh
        /// firewall timer.
        /// </summary>
        private void btLoadCentrais_Click(object sender, EventArgs e)
        {
            dataGridView1.Rows.Clear();
            // Locked because receive callbacks from the previous search may still be checking the
            // list.
            lock (MAC_List) MAC_List.Clear();
            StartListening();
            Send();

            // Any timer left from an earlier search is stopped before the field is replaced, so an
            // old tick cannot show the hint.
            showFirewallTimer?.Stop();
            showFirewallTimer?.Dispose();

            showFirewallTimer = new Timer();
            showFirewallTimer.Interval = 2000;
            showFirewallTimer.Tick += (obj_sender, ev) =>
            {
                showFirewallTimer.Stop();
                showFirewallTimer.Dispose();
                showFirewallTimer = null;

                firewallLink.Visible = true;
                labelFirewall.Visible = true;
            };
            showFirewallTimer.Start();
        }

        private void dataGridView1_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Header clicks report RowIndex -1 and are ignored by this range check.
            if (e.RowIndex >= 0 && e.RowIndex < dataGridView1.Rows.Count)
            {
                int senha;
                string mac = dataGridView1.Rows[e.RowIndex].Cells[0].Value.ToString();
                string ip = dataGridView1.Rows[e.RowIndex].Cells[1].Value.ToString();
                // Convert.ToInt32 throws if the port cell text is not an integer.
                int port = Convert.ToInt32(dataGridView1.Rows[e.RowIndex].Cells[2].Value.ToString());
                string modelo = dataGridView1.Rows[e.RowIndex].Cells[3].Value.ToString();
                string fw = dataGridView1.Rows[e.RowIndex].Cells[4].Value.ToString();
                string hw = dataGridView1.Rows[e.RowIndex].Cells[5].Value.ToString();

                if ((modelo != "CWR-32") && (modelo != "CWR-128") && (modelo != "CHR-128") && (modelo != "CWR-32i") && (modelo != "CWR-128i"))
                {
                    IPAddress centralAddr;
                    // The address must parse and the port must lie between 0 and 65535; otherwise
                    // the click is only logged.
                    if (!IPAddress.TryParse(ip, out centralAddr) || port < IPEndPoint.MinPort || port > IPEndPoint.MaxPort)
                    {
                        Utils.Utils.Log(" Endereço inválido: " + ip + ":" + port);
                        return;
                    }
                    Process.Start(Uri.UriSchemeHttp + "://" + new IPEndPoint(centralAddr, port).ToString());
                }
                else
                {
                    Configurador config;
                    // The password is asked for only when the box is empty; once entered it stays
                    // in tbSenha and is reused for later clicks.
                    if (tbSenha.Text.Length==0)
                    {
                        using(EnterPassword ep = new EnterPassword() )
                        {
                            if( DialogResult.OK == ep.ShowDialog())
                            {
                                tbSenha.Text = ep.password;
                            }else return;
                        }
                    }

                    // The password must parse as an Int32 and be 4 or 6 characters long: "1234"
                    // passes, "12345" fails on length, "abcd" fails on parsing. A failure clears
                    // the box, so the next attempt asks again.
                    if (!int.TryParse(tbSenha.Text, out senha))
                    {
                        tbSenha.Text = string.Empty;
                        MessageBox.Show("Senha inválida!", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        return;
                    }

                    if (tbSenha.Text.Length != 4 && tbSenha.Text.Length != 6)
                    {
                        tbSenha.Text = string.Empty;
                        MessageBox.Show("Senha inválida!", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        return;
                    }
                    config = new Configurador(mac, ip, port, modelo, fw, hw, tbSenha.Text);

                    // If the device info cannot be read, the Configurador is disposed and nothing
                    // opens.
                    if(!config.CentralGetInfo())
                    {
                        config.Dispose();
                        return;
                    }

                    // Initialisation comes before the privilege query, in this path and in the
                    // custom-IP path.
                    config.ConfiguradorInit();

                    Cursor.Current = Cursors.WaitCursor;
                    int privilegio = config.usuariosCheckPrivilege();
                    // Only privileges 1 and 2 open the configurator; 0 shows a refusal, and any
                    // other value closes it silently.
                    if (privilegio > 0 && privilegio < 3)
                    {                                                                        
                        RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Lorrevio\ConfigCentral");
                        // NotShow is a bit mask keyed by privilege: bit 1 hides the master notice,
                        // bit 2 the installer notice; e.g. 3 hides both, 2 hides only the
                        // installer one.
                        int NaoMostrarMsg = key != null ? (int)key.GetValue("NotShow") : 0;
                        key?.Close();
                        if ((NaoMostrarMsg & privilegio) == 0)
                        {
                            UserInfo userInfo = new UserInfo();
                            if (privilegio == 1)
                            {
                                userInfo.Message = "\tVocê está logando como usuário Mestre. \n\n" + 
                                                   "Neste modo é possível configurar e adicionar usuários e cadastrar controles.";
                            }
                            else if (privilegio == 2)
                            {
                                userInfo.Message = "\tVocê está logando como Instalador. \n\n" +
                                     "Neste modo é possível configurar zonas, partições, PGMs, parâmetros de rede, entre outros.\n\n" +
                                     "Não é possível configurar usuários!";
                            }
                            userInfo.ShowDialog();
                            if (userInfo.DontShowMessageAgain)
                            {
                                // ORs in the current privilege's bit, e.g. a stored 1 with
                                // privilege 2 becomes 3.
                                NaoMostrarMsg |= privilegio;
                                key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Lorrevio\ConfigCentral");
                                key.SetValue("NotShow", NaoMostrarMsg);
                                key.Close();
                            }
                        }
                        // Show is modeless, so the main form stays usable while the configurator
                        // is open.
                        config.Show();
                        Cursor.Current = Cursors.Default;
                    }
                    else
                    {
                        Cursor.Current = Cursors.Default;
                        if(privilegio == 0)
                            MessageBox.Show("Este usuário não possui privilégio para acessar as configurações!", "Privilégio Insuficiente", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        config.Dispose();
                    }
                }
                return;
            }
        }
        /// <summary>
        /// Configures a device by typed IP on fixed port 80, without MAC, model or version. It uses
        /// the same password checks as the row click but a different privilege rule.
        /// </summary>
        private void CustomConfigButton_Click(object sender, EventArgs e)
        {
            int senha;
            string ip = textCustomIP.Text;
            int port = 80;

            IPAddress ipAddr = null;
            
            if (tbSenha.Text.Length == 0)
            {
                using (EnterPassword ep = new EnterPassword())
                {
                    if (DialogResult.OK == ep.ShowDialog())
                    {
                        tbSenha.Text = ep.password;
                    }
                    else return;
                }
            }

            if (!int.TryParse(tbSenha.Text, out senha))
            {
                tbSenha.Text = string.Empty;
                MessageBox.Show("Senha inválida!", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            if (tbSenha.Text.Length != 4 && tbSenha.Text.Length != 6)
            {
                tbSenha.Text = string.Empty;
                MessageBox.Show("Senha inválida!", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            // The IP is checked only after the password is accepted, so a wrong address is
            // reported after the password prompt.
            if (!IPAddress.TryParse(ip, out ipAddr))
            {
                MessageBox.Show("Digite um IP válido!", "IP inválido", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            Configurador config = new Configurador(ip, port, tbSenha.Text);

            if (!config.CentralGetInfo())
            {
                config.Dispose();
                return;
            }

            config.ConfiguradorInit();

            Cursor.Current = Cursors.WaitCursor;
            int privilegio = config.usuariosCheckPrivilege();
            // Unlike the row click, any positive privilege opens the configurator; the notice is
            // shown every time, because the NotShow registry value is not read here, and values
            // above 2 open with no notice.
            if (privilegio > 0)
            {
                if(privilegio == 1)
                    MessageBox.Show("\tVocê está logando como usuário Mestre. \n\n" +
                                       "Neste modo é possível configurar e adicionar usuários e cadastrar controles.", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Information);
                else if(privilegio == 2)
                    MessageBox.Show("\tVocê está logando como Instalador. \n\n" +
                         "Neste modo é possível configurar zonas, partições, PGMs, parâmetros de rede, entre outros.\n\n" +
                         "Não é possível configurar usuários!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Information);
                config.Show();
                Cursor.Current = Cursors.Default;
            }
            else
            {
                Cursor.Current = Cursors.Default;
                if(privilegio == 0)
                    MessageBox.Show("Este usuário não possui privilégio para acessar as configurações!", "Privilégio Insuficiente", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                config.Dispose();
            }

        }

        private void firewallLink_Click(object sender, EventArgs e)
        {
            // Starts control.exe from the system directory with arguments that open the Windows
            // Firewall page listing allowed apps; both the link and the hint label call this
            // handler.
            Process.Start(Path.Combine(Environment.SystemDirectory, "control.exe"), "/name Microsoft.WindowsFirewall /page pageConfigureApps");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The column Names matter: Receive sorts through Columns["MAC"], and the row click relies
        /// on the AddRange order. tbSenha's MaxLength of 6 matches the longest accepted password,
        /// and equal minimum and maximum sizes keep the window at a fixed size.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Principal));
            btLoadCentrais = new Button();
            dataGridView1 = new DataGridView();
            groupBox1 = new GroupBox();
            tb_VersionP = new TextBox();
            label1 = new Label();
            pictureBox1 = new PictureBox();
            tbSenha = new TextBox();
            label2 = new Label();
            textCustomIP = new TextBox();
            label3 = new Label();
            CustomConfigButton = new Button();
            labelFirewall = new Label();
            firewallLink = new LinkLabel();
            MAC = new DataGridViewTextBoxColumn();
            IP = new DataGridViewTextBoxColumn();
            PORTA = new DataGridViewTextBoxColumn();
            MODELO = new DataGridViewTextBoxColumn();
            firmware = new DataGridViewTextBoxColumn();
            HwVersion = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)dataGridView1).BeginInit();
            groupBox1.SuspendLayout();
            ((ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // btLoadCentrais
            // 
            btLoadCentrais.BackColor = SystemColors.ActiveCaption;
            btLoadCentrais.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btLoadCentrais.Location = new Point(12, 97);
            btLoadCentrais.Name = "btLoadCentrais";
            btLoadCentrais.Size = new Size(166, 29);
            btLoadCentrais.TabIndex = 0;
            btLoadCentrais.Text = "Buscar Centrais";
            btLoadCentrais.UseVisualStyleBackColor = false;
            btLoadCentrais.Click += new EventHandler(btLoadCentrais_Click);
            // 
            // dataGridView1
            // 
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AllowUserToResizeColumns = false;
            dataGridView1.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = Color.FromArgb(246, 253, 251);
            dataGridViewCellStyle1.SelectionBackColor = Color.FromArgb(189, 250, 182);
            dataGridViewCellStyle1.SelectionForeColor = Color.Black;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            dataGridView1.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            dataGridView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dataGridView1.BackgroundColor = SystemColors.Window;
            dataGridView1.CellBorderStyle = DataGridViewCellBorderStyle.Sunken;
            dataGridView1.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Sunken;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = SystemColors.Control;
            dataGridViewCellStyle2.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle2.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Columns.AddRange(new DataGridViewColumn[] { MAC, IP, PORTA, MODELO, firmware, HwVersion });
            dataGridView1.Cursor = Cursors.Hand;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.BackColor = SystemColors.Window;
            dataGridViewCellStyle3.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle3.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.False;
            dataGridView1.DefaultCellStyle = dataGridViewCellStyle3;
            dataGridView1.Location = new Point(12, 145);
            dataGridView1.MultiSelect = false;
            dataGridView1.Name = "dataGridView1";
            dataGridView1.ReadOnly = true;
            dataGridView1.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle4.BackColor = SystemColors.Control;
            dataGridViewCellStyle4.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle4.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = DataGridViewTriState.True;
            dataGridView1.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            dataGridView1.RowHeadersVisible = false;
            dataGridViewCellStyle5.BackColor = Color.Ivory;
            dataGridViewCellStyle5.SelectionBackColor = Color.FromArgb(189, 250, 182);
            dataGridViewCellStyle5.SelectionForeColor = Color.Black;
            dataGridView1.RowsDefaultCellStyle = dataGridViewCellStyle5;
            dataGridView1.ScrollBars = ScrollBars.Vertical;
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView1.Size = new Size(1040, 435);
            dataGridView1.TabIndex = 2;
            dataGridView1.CellMouseClick += new DataGridViewCellMouseEventHandler(dataGridView1_CellMouseClick);
            // 
            // groupBox1
            // 
            groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox1.Controls.Add(tb_VersionP);
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(pictureBox1);
            groupBox1.Location = new Point(33, 2);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(992, 66);
            groupBox1.TabIndex = 4;
            groupBox1.TabStop = false;
            // 
            // tb_VersionP
            // 
            tb_VersionP.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            tb_VersionP.BackColor = SystemColors.Control;
            tb_VersionP.BorderStyle = BorderStyle.None;
            tb_VersionP.Enabled = false;
            tb_VersionP.Location = new Point(887, 32);
            tb_VersionP.Name = "tb_VersionP";
            tb_VersionP.Size = new Size(89, 13);
            tb_VersionP.TabIndex = 38;
            tb_VersionP.Text = "Versão";
            tb_VersionP.TextAlign = HorizontalAlignment.Right;
            // 
            // label1
            // 
            label1.Anchor = AnchorStyles.None;
            label1.AutoSize = true;
            label1.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label1.ForeColor = Color.Gray;
            label1.Location = new Point(354, 24);
            label1.Name = "label1";
            label1.Size = new Size(351, 24);
            label1.TabIndex = 1;
            label1.Text = "Configurador de Centrais Lorrevio";
            label1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // pictureBox1
            // 
            pictureBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            pictureBox1.Image = Properties.Resources.Lorrevio;
            pictureBox1.Location = new Point(15, 10);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(120, 50);
            pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox1.TabIndex = 0;
            pictureBox1.TabStop = false;
            // 
            // tbSenha
            // 
            tbSenha.Location = new Point(318, 101);
            tbSenha.MaxLength = 6;
            tbSenha.Name = "tbSenha";
            tbSenha.Size = new Size(100, 20);
            tbSenha.TabIndex = 5;
            tbSenha.UseSystemPasswordChar = true;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label2.Location = new Point(256, 103);
            label2.Name = "label2";
            label2.Size = new Size(56, 16);
            label2.TabIndex = 6;
            label2.Text = "Senha:";
            // 
            // textCustomIP
            // 
            textCustomIP.Location = new Point(753, 101);
            textCustomIP.Name = "textCustomIP";
            textCustomIP.Size = new Size(100, 20);
            textCustomIP.TabIndex = 7;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label3.Location = new Point(721, 103);
            label3.Name = "label3";
            label3.Size = new Size(26, 16);
            label3.TabIndex = 6;
            label3.Text = "IP:";
            // 
            // CustomConfigButton
            // 
            CustomConfigButton.BackColor = SystemColors.ActiveCaption;
            CustomConfigButton.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            CustomConfigButton.Location = new Point(859, 97);
            CustomConfigButton.Name = "CustomConfigButton";
            CustomConfigButton.Size = new Size(166, 29);
            CustomConfigButton.TabIndex = 0;
            CustomConfigButton.Text = "Configurar IP";
            CustomConfigButton.UseVisualStyleBackColor = false;
            CustomConfigButton.Click += new EventHandler(CustomConfigButton_Click);
            // 
            // labelFirewall
            // 
            labelFirewall.AutoSize = true;
            labelFirewall.BackColor = SystemColors.ControlLightLight;
            labelFirewall.Font = new Font("Microsoft Sans Serif", 11F, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelFirewall.Location = new Point(91, 262);
            labelFirewall.Name = "labelFirewall";
            labelFirewall.Size = new Size(883, 72);
            labelFirewall.TabIndex = 10;
            labelFirewall.Text = resources.GetString("labelFirewall.Text");
            labelFirewall.Click += new EventHandler(firewallLink_Click);
            // 
            // firewallLink
            // 
            firewallLink.AutoSize = true;
            firewallLink.BackColor = SystemColors.ControlLightLight;
            firewallLink.Font = new Font("Microsoft Sans Serif", 11F, FontStyle.Regular, GraphicsUnit.Point, 0);
            firewallLink.Location = new Point(373, 337);
            firewallLink.Name = "firewallLink";
            firewallLink.Size = new Size(318, 18);
            firewallLink.TabIndex = 11;
            firewallLink.TabStop = true;
            firewallLink.Text = "Clique aqui para abrir a configuração do firewall";
            firewallLink.Click += new EventHandler(firewallLink_Click);
            // 
            // MAC
            // 
            MAC.HeaderText = "MAC";
            MAC.Name = "MAC";
            MAC.ReadOnly = true;
            MAC.Resizable = DataGridViewTriState.False;
            // 
            // IP
            // 
            IP.HeaderText = "IP";
            IP.Name = "IP";
            IP.ReadOnly = true;
            IP.Resizable = DataGridViewTriState.False;
            // 
            // PORTA
            // 
            PORTA.HeaderText = "PORTA";
            PORTA.Name = "PORTA";
            PORTA.ReadOnly = true;
            PORTA.Resizable = DataGridViewTriState.False;
            // 
            // MODELO
            // 
            MODELO.HeaderText = "MODELO";
            MODELO.Name = "MODELO";
            MODELO.ReadOnly = true;
            MODELO.Resizable = DataGridViewTriState.False;
            // 
            // firmware
            // 
            firmware.HeaderText = "FIRMWARE";
            firmware.Name = "firmware";
            firmware.ReadOnly = true;
            firmware.Resizable = DataGridViewTriState.False;
            // 
            // HwVersion
            // 
            HwVersion.HeaderText = "HARDWARE";
            HwVersion.Name = "HwVersion";
            HwVersion.ReadOnly = true;
            HwVersion.Resizable = DataGridViewTriState.False;
            // 
            // Principal
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1064, 592);
            Controls.Add(firewallLink);
            Controls.Add(labelFirewall);
            Controls.Add(textCustomIP);
            Controls.Add(label3);
            Controls.Add(label2);
            Controls.Add(tbSenha);
            Controls.Add(groupBox1);
            Controls.Add(dataGridView1);
            Controls.Add(CustomConfigButton);
            Controls.Add(btLoadCentrais);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximumSize = new Size(1080, 631);
            MinimumSize = new Size(1080, 631);
            Name = "Principal";
            Text = "Configurador de Centrais Lorrevio";
            ((ISupportInitialize)dataGridView1).EndInit();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ((ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
