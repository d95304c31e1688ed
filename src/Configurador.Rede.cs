/*
 * Handles the network tab: the DHCP choice; address, mask, gateway and DNS boxes read as byte
 * arrays; the TCP keepalive; and the enable combo. LoadParamRede copies them into
 * Controller.Rede.Param. The load waits for one reply and parses dataRec, while save and default
 * only send.
 */
using System;
using System.Windows.Forms;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using System.Net.Http.Headers;
using Newtonsoft.Json;


namespace ConfigCentral
{
    public partial class Configurador : Form
    {

        /// <summary>
        /// Two radio buttons; both states are copied to Param.
        /// </summary>
        public bool redeDhcp_1
        {
            get
            { return (rb_Rede_Dhcp_1.Checked == true); }
            set { rb_Rede_Dhcp_1.Checked = value; }
        }

        public bool redeDhcp_0
        {
            get
            { return (rb_Rede_Dhcp_0.Checked == true); }
            set { rb_Rede_Dhcp_0.Checked = value; }
        }

        public bool redeGrupoDhcp_0
        {
            set { gb_Rede_Dhcp_0.Enabled = value; }
        }

        public byte[] redeIP
        {
            get
            { return (tb_Rede_IP.GetAddressBytes()); }
            set { tb_Rede_IP.SetAddressBytes(value); }
        }

        /// <summary>
        /// Valid only when no part of the address box is blank. The Focus setters of these boxes
        /// ignore their value.
        /// </summary>
        public bool redeIPValid
        {
            get { return (!tb_Rede_IP.AnyBlank); }
        }
        public int redeIPFocus
        {
            set { tb_Rede_IP.Focus(); }
        }

        public byte[] redeMask
        {
            get
            { return (tb_Rede_Mask.GetAddressBytes()); }
            set { tb_Rede_Mask.SetAddressBytes(value); }
        }
        public int redeMaskFocus
        {
            set { tb_Rede_Mask.Focus(); }
        }

        public bool redeMaskValid
        {
            get { return (!tb_Rede_Mask.AnyBlank); }
        }

        public byte[] redeGateway
        {
            get
            { return (tb_Rede_Gat.GetAddressBytes()); }
            set { tb_Rede_Gat.SetAddressBytes(value); }
        }
        public int redeGatewayFocus
        {
            set { tb_Rede_Gat.Focus(); }
        }

        public bool redeGatewayValid
        {
            get { return (!tb_Rede_Gat.AnyBlank); }
        }

        public byte[] redeDns
        {
            get
            { return (tb_Rede_Dns.GetAddressBytes()); }
            set { tb_Rede_Dns.SetAddressBytes(value); }
        }
        public int redeDnsFocus
        {
            set { tb_Rede_Dns.Focus(); }
        }

        public bool redeDnsValid
        {
            get { return (!tb_Rede_Dns.AnyBlank); }
        }

        /// <summary>
        /// The group's visibility is itself one of the sent parameters.
        /// </summary>
        public bool redeTCPGrupo
        {
            get { return (gb_Rede_tcp_param.Visible); }
            set { gb_Rede_tcp_param.Visible = value; }
        }
        /// <summary>
        /// Throws on empty or non-numeric text, which CarregaParametros turns into the
        /// invalid-parameters message.
        /// </summary>
        public int redeTCP_KA
        {
            get
            { return Convert.ToInt32(tb_Rede_tcp_keepalive.Text); }
            set { tb_Rede_tcp_keepalive.Text = value.ToString(); }
        }

        public bool redeHabilitada
        {
            get
            { return (cb_Rede_Hab.SelectedIndex == 1); }
            set { cb_Rede_Hab.SelectedIndex = value ? 1 : 0; }
        }

        public bool redeHabilitada_Enabled
        {
            set
            { cb_Rede_Hab.Enabled = value; }
        }

        public bool LoadParamRede()
        {
            Controller.Rede.Param.redeDhcp_0 = redeDhcp_0;
            Controller.Rede.Param.redeDhcp_1 = redeDhcp_1;
            Controller.Rede.Param.redeIP = redeIP;
            Controller.Rede.Param.redeMask = redeMask;
            Controller.Rede.Param.redeGateway = redeGateway;
            Controller.Rede.Param.redeDns = redeDns;
            Controller.Rede.Param.tcp_KA = redeTCP_KA;
            Controller.Rede.Param.redeTCPGrupo = redeTCPGrupo;
            Controller.Rede.Param.redeHabilitada = redeHabilitada;
            return true;
        }

        // The fixed-address group is usable only while DHCP is off.
        private void rb_Rede_Dhcp_1_CheckedChanged(object sender, EventArgs e)
        {
            // Runs on every change of the DHCP-on button and keeps the fixed-address group in step
            // with it.
            redeGrupoDhcp_0 = !redeDhcp_1;
        }

        private void bt_RedeLoad_Click(object sender, EventArgs e)
        {
            resetCmd();
            cmdRede = cmdGet = true;
            connectTcp();
            // The parse runs only if the wait succeeded.
            if (WaitForMultipleResponse() && Controller.Rede.Rec_Rede_Param(dataRec, this))
                FeedbackLabelSuccess();
            else
                FeedbackLabelError();
        }

        /// <summary>
        /// Does not wait: the reply gives the feedback and reloads the tab.
        /// </summary>
        private void bt_RedeSave_Click(object sender, EventArgs e)
        {
            // Copy first, then check; either refusal sends nothing.
            if (!CarregaParametros(LoadParamRede) || !Controller.Rede.Consiste_Campos(this))
                return;
            resetCmd();
            cmdRede = cmdSet = true;
            connectTcp();
        }

        private void bt_RedeDefault_Click(object sender, EventArgs e)
        {
            resetCmd();
            // Resets the whole network setup.
            cmdRede = cmdResetAll = true;
            connectTcp();
        }

    }

}
