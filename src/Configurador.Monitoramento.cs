/*
 * Handles the monitoring tab: two destinations, M1 and M2, each with address, port and password,
 * plus the operating mode, radio and GPRS options. Properties map the controls to values; yes/no
 * combos read index 1 as true, and the Focus setters ignore the value they are given.
 * LoadParamMonitoramento copies the fields into Controller.Monitoramento.Param. The load clears
 * the sixteen reply caches, sends one get and loops on single waits until the replies stop, then
 * Rec_Monit_Param fills the tab from the caches. Save and default only send the request and leave
 * the rest to the reply handling.
 */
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
        /// Index 1 reads as true, and any other index as false.
        /// </summary>
        public bool monitM1Hab
        {
            get
            { return (cb_Monit_M1Hab.SelectedIndex == 1); }
            set { cb_Monit_M1Hab.SelectedIndex = value ? 1 : 0; }
        }
        public string monitM1Url
        {
            get { return (tb_Monit_M1Url.Text); }
            set { tb_Monit_M1Url.Text = value; }
        }
        /// <summary>
        /// The value is ignored: assigning any number moves the focus to the box.
        /// </summary>
        public int monitM1UrlFocus
        {
            set { tb_Monit_M1Url.Focus(); }
        }
        public string monitM1Porta
        {
            get { return (tb_Monit_M1Porta.Text); }
            set { tb_Monit_M1Porta.Text = value; }
        }
        public int monitM1PortaFocus
        {
            set { tb_Monit_M1Porta.Focus(); }
        }

        public string monitM1Senha
        {
            get { return (tb_Monit_M1Senha.Text); }
            set { tb_Monit_M1Senha.Text = value; }
        }
        public int monitM1SenhaFocus
        {
            set { tb_Monit_M1Senha.Focus(); }
        }

        public bool monitM2Hab
        {
            get
            { return (cb_Monit_M2Hab.SelectedIndex == 1); }
            set { cb_Monit_M2Hab.SelectedIndex = value ? 1 : 0; }
        }
        public string monitM2Url
        {
            get { return (tb_Monit_M2Url.Text); }
            set { tb_Monit_M2Url.Text = value; }
        }
        public int monitM2UrlFocus
        {
            set { tb_Monit_M2Url.Focus(); }
        }
        public string monitM2Porta
        {
            get { return (tb_Monit_M2Porta.Text); }
            set { tb_Monit_M2Porta.Text = value; }
        }
        public int monitM2PortaFocus
        {
            set { tb_Monit_M2Porta.Focus(); }
        }

        public string monitM2Senha
        {
            get { return (tb_Monit_M2Senha.Text); }
            set { tb_Monit_M2Senha.Text = value; }
        }
        public int monitM2SenhaFocus
        {
            set { tb_Monit_M2Senha.Focus(); }
        }

        public bool monitModOp
        {
            get
            { return (cb_Monit_ModOp.SelectedIndex == 1); }
            set { cb_Monit_ModOp.SelectedIndex = value ? 1 : 0; }
        }

        public bool monitHabRadio
        {
            get
            { return (cb_Monit_HabRadio.SelectedIndex == 1); }
            set { cb_Monit_HabRadio.SelectedIndex = value ? 1 : 0; }
        }

        public bool monitHabGprs
        {
            get
            { return (cb_Monit_HabGprs.SelectedIndex == 1); }
            set { cb_Monit_HabGprs.SelectedIndex = value ? 1 : 0; }
        }

        /// <summary>
        /// One switch covers the GPRS combo and its four text boxes; monitGPRS_PIN_Enabled can then
        /// change the PIN box on its own.
        /// </summary>
        public bool monitHabGprs_Enabled
        {
            set
            {
                cb_Monit_HabGprs.Enabled = value;
                tb_Monit_GPRS_APN.Enabled = value;
                tb_Monit_GPRS_Login.Enabled = value;
                tb_Monit_GPRS_Pwd.Enabled = value;
                tb_Monit_GPRS_PIN.Enabled = value;
            }
        }

        public string monitGPRS_APN
        {
            get { return (tb_Monit_GPRS_APN.Text); }
            set { tb_Monit_GPRS_APN.Text = value; }
        }

        public string monitGPRS_Login
        {
            get { return (tb_Monit_GPRS_Login.Text); }
            set { tb_Monit_GPRS_Login.Text = value; }
        }

        public string monitGPRS_Pwd
        {
            get { return (tb_Monit_GPRS_Pwd.Text); }
            set { tb_Monit_GPRS_Pwd.Text = value; }
        }

        public bool monitJFL1Mode
        {
            get
            { return (cb_Monit_JFL1Mode.SelectedIndex == 1); }
            set { cb_Monit_JFL1Mode.SelectedIndex = value ? 1 : 0; }
        }

        public bool monitJFL2Mode
        {
            get
            { return (cb_Monit_JFL2Mode.SelectedIndex == 1); }
            set { cb_Monit_JFL2Mode.SelectedIndex = value ? 1 : 0; }
        }

        /// <summary>
        /// Shows or hides both mode labels and both combos together.
        /// </summary>
        public bool monitJFLModeVisible
        {
            set
            {
                labelJFLMode1.Visible = value;
                cb_Monit_JFL1Mode.Visible = value;
                labelJFLMode2.Visible = value;
                cb_Monit_JFL2Mode.Visible = value;
            }
        }

        public string monitGPRS_PIN
        {
            get { return (tb_Monit_GPRS_PIN.Text); }
            set { tb_Monit_GPRS_PIN.Text = value; }
        }

        public bool monitGPRS_PIN_Enabled
        {
            set { tb_Monit_GPRS_PIN.Enabled = value; }
        }


        /// <summary>
        /// Check boxes, read directly from Checked.
        /// </summary>
        public bool moni1_SemSenha
        {
            get { return (cb_Monit_M1SemSenha.Checked); }
            set { cb_Monit_M1SemSenha.Checked = value; }
        }

        public bool moni2_SemSenha
        {
            get { return (cb_Monit_M2SemSenha.Checked); }
            set { cb_Monit_M2SemSenha.Checked = value; }
        }

        public bool moni1_SemSenha_Enable
        {
            set { cb_Monit_M1SemSenha.Enabled = value; }
        }

            public bool moni2_SemSenha_Enable
        {
            set { cb_Monit_M2SemSenha.Enabled = value; }
        }


        /// <summary>
        /// Only copies text and bools, so it does not convert anything and always returns true. The
        /// save calls it directly rather than through CarregaParametros.
        /// </summary>
        public bool LoadParamMonitoramento()
        {
            Controller.Monitoramento.Param.monitM1Hab = monitM1Hab;
            Controller.Monitoramento.Param.monitM1Url = monitM1Url;
            Controller.Monitoramento.Param.monitM1Porta = monitM1Porta;
            Controller.Monitoramento.Param.monitM1Senha = monitM1Senha;
            Controller.Monitoramento.Param.monitM2Hab = monitM2Hab;
            Controller.Monitoramento.Param.monitM2Url = monitM2Url;
            Controller.Monitoramento.Param.monitM2Porta = monitM2Porta;
            Controller.Monitoramento.Param.monitM2Senha = monitM2Senha;
            Controller.Monitoramento.Param.monitModOp = monitModOp;
            Controller.Monitoramento.Param.monitHabRadio = monitHabRadio;
            Controller.Monitoramento.Param.monitHabGprs = monitHabGprs;
            Controller.Monitoramento.Param.monitGPRS_APN = monitGPRS_APN;
            Controller.Monitoramento.Param.monitGPRS_Login = monitGPRS_Login;
            Controller.Monitoramento.Param.monitGPRS_Pwd = monitGPRS_Pwd;
            Controller.Monitoramento.Param.monitJFL1Mode = monitJFL1Mode;
            Controller.Monitoramento.Param.monitJFL2Mode = monitJFL2Mode;
            Controller.Monitoramento.Param.monitGPRS_PIN = monitGPRS_PIN;
            Controller.Monitoramento.Param.moni1_SemSenha = moni1_SemSenha;
            Controller.Monitoramento.Param.moni2_SemSenha = moni2_SemSenha;
            return true;
        }


        /// <summary>
        /// Clears the stored monitoring replies, so a load never shows or compares stale ones.
        /// </summary>
        private void LimpaRespMonitoramento()
        {
            // One chained assignment sets all sixteen caches to null.
            Controller.Monitoramento.dataGetMon0 = Controller.Monitoramento.dataGetMon2 = Controller.Monitoramento.dataGetMon4 =
            Controller.Monitoramento.dataGetMon7 = Controller.Monitoramento.dataGetMon9 = Controller.Monitoramento.dataGetMon11 =
            Controller.Monitoramento.dataGetMon14 = Controller.Monitoramento.dataGetMon16 = Controller.Monitoramento.dataGetMon19 =
            Controller.Monitoramento.dataGetMon21 = Controller.Monitoramento.dataGetMon23 = Controller.Monitoramento.dataGetMon25 =
            Controller.Monitoramento.dataGetMon27 = Controller.Monitoramento.dataGetMon29 = Controller.Monitoramento.dataGetMon31 =
            Controller.Monitoramento.dataGetMon33 = null;
        }

        /// <summary>
        /// The panel answers with one frame per setting. Each frame restarts the 500 ms wait, so
        /// the loop ends once the panel goes quiet; the first frame may take up to 5 s.
        /// </summary>
        private void bt_MonitoramentoLoad_Click(object sender, System.EventArgs e)
        {
            LimpaRespMonitoramento();
            // MonitRespGet is cleared before sending; the loop below treats it as the sign that a
            // reply to this request has arrived.
            MonitRespGet = false;
            resetCmd();
            cmdMonitoramento = cmdGet = true;
            connectTcp();
            System.DateTime limite = System.DateTime.Now.AddSeconds(5);
            while (WaitForSingleResponse() || (!MonitRespGet && System.DateTime.Now < limite)) ;
            // Success or error is decided by Rec_Monit_Param from whatever caches were filled.
            if (Controller.Monitoramento.Rec_Monit_Param(this))
                FeedbackLabelSuccess();
            else
                FeedbackLabelError();
        }

        /// <summary>
        /// Does not wait: ComandoMonitoramentoGetSet sends the changed settings one by one, gives
        /// the feedback and reloads the tab.
        /// </summary>
        private void bt_MonitoramentoSave_Click(object sender, System.EventArgs e)
        {
            // The fields are copied first and then checked; a refused check sends nothing.
            LoadParamMonitoramento();
            if (!Controller.Monitoramento.Consiste_Campos(this))
                return;
            resetCmd();
            cmdMonitoramento = cmdSet = true;
            connectTcp();
        }

        private void bt_MonitoramentoDefault_Click(object sender, System.EventArgs e)
        {
            resetCmd();
            // Resets all monitoring settings; no index is set.
            cmdMonitoramento = cmdResetAll = true;
            connectTcp();
        }

    }

}
