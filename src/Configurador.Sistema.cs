/*
 * Handles the system tab and helpers shared with the keypad and backup code. Properties map
 * controls to values. LoadParamSistema copies them into Controller.Sistema.Param, together with
 * the central's model and firmware and the keypad message lines. SistemaGetPartes sends one get
 * and waits for the settings part and, when the panel has it, the message-line part; both the tab
 * load and the backup use it. CarregaParametros wraps the LoadParam* methods so a failed
 * conversion becomes a message, and EnviaSetSistema sends one set subcommand and waits for its
 * acknowledgement.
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
        public string sisBellInt
        {
            get { return (tb_Sis_BellInt.Text); }
            set { tb_Sis_BellInt.Text = value; }
        }

        public int sisBellIntFocus
        {
            set { tb_Sis_BellInt.Focus(); }
        }

        public string sisBellTestInt
        {
            get { return (tb_Sis_BellTestInt.Text); }
            set { tb_Sis_BellTestInt.Text = value; }
        }

        public int sisBellTestIntFocus
        {
            set { tb_Sis_BellTestInt.Focus(); }
        }

        public string sisKeepAliveArm
        {
            get { return (tb_Sis_KeepAliveArm.Text); }
            set { tb_Sis_KeepAliveArm.Text = value; }
        }

        public int sisKeepAliveArmFocus
        {
            set { tb_Sis_KeepAliveArm.Focus(); }
        }

        public string sisKeepAliveDis
        {
            get { return (tb_Sis_KeepAliveDis.Text); }
            set { tb_Sis_KeepAliveDis.Text = value; }
        }

        public int sisKeepAliveDisFocus
        {
            set { tb_Sis_KeepAliveDis.Focus(); }
        }

        public string sisPeriodicTest
        {
            get { return (tb_Sis_PeriodicTest.Text); }
            set { tb_Sis_PeriodicTest.Text = value; }
        }

        public int sisPeriodicTestFocus
        {
            set { tb_Sis_PeriodicTest.Focus(); }
        }

        public string sisAcFailureDelay
        {
            get { return (tb_Sis_ACFailureDelay.Text); }
            set { tb_Sis_ACFailureDelay.Text = value; }
        }

        public int sisAcFailureDelayFocus
        {
            set { tb_Sis_ACFailureDelay.Focus(); }
        }

        /// <summary>
        /// Empty text reads as 1. Other non-numeric text throws, which CarregaParametros catches on
        /// save.
        /// </summary>
        public int sisETHFailureDelay
        {
            get
            {
                if (string.IsNullOrEmpty(tb_Sis_ETHFailureDelay.Text))
                    return 1;
                return Convert.ToInt32(tb_Sis_ETHFailureDelay.Text);
            }
            set { tb_Sis_ETHFailureDelay.Text = value.ToString(); }
        }

        public int sisChannel
        {
            get { return ((int) tb_Sis_Channel.Value); }
            set { tb_Sis_Channel.Value = value; }
        }

        public int sisChannelFocus
        {
            set { tb_Sis_Channel.Focus(); }
        }

        public bool sisTampAlarm
        {
            get
            { return (cb_Sis_TampAlarm.SelectedIndex == 1); }
            set { cb_Sis_TampAlarm.SelectedIndex = value ? 1 : 0; }
        }

        public bool sisSupAlarm
        {
            get
            { return (cb_Sis_SupAlarm.SelectedIndex == 1); }
            set { cb_Sis_SupAlarm.SelectedIndex = value ? 1 : 0; }
        }

        public bool sisPassLeng
        {
            get
            { return (cb_Sis_PassLeng.SelectedIndex == 1); }
            set { cb_Sis_PassLeng.SelectedIndex = value ? 1 : 0; }
        }

        public bool sisTeclado
        {
            get
            { return (cb_Sis_Teclado.Checked == true); }
            set { cb_Sis_Teclado.Checked = value; }
        }

        public bool sisControle
        {
            get
            { return (cb_Sis_Controle.Checked == true); }
            set { cb_Sis_Controle.Checked = value; }
        }

        public bool sisApp
        {
            get
            { return (cb_Sis_App.Checked == true); }
            set { cb_Sis_App.Checked = value; }
        }

        /// <summary>
        /// Shows or hides the message-line group of the keypad tab.
        /// </summary>
        public bool sisCWR128Visible
        {
            set { gb_Keypad_Message.Visible = value; }
        }

        /// <summary>
        /// Same rule as sisETHFailureDelay: empty text reads as 1.
        /// </summary>
        public int sisBindedZonesInterval
        {
            get
            {
                if (string.IsNullOrEmpty(tb_Sis_BindedZonesInterval.Text))
                    return 1;
                return Convert.ToInt32(tb_Sis_BindedZonesInterval.Text);
            }
            set { tb_Sis_BindedZonesInterval.Text = value.ToString(); }
        }

        public bool sisResetLock
        {
            get
            { return (cb_Sis_ResetLock.Checked == true); }
            set { cb_Sis_ResetLock.Checked = value; }
        }

        public bool sisResetLockVisible
        {
            set { gb_System_ResetLock.Visible = value; }
        }

        /// <summary>
        /// Index 1 reads as true, and any other index as false.
        /// </summary>
        public bool sis433RadioengeMode
        {
            get
            { return (cb_Sis_433Mode.SelectedIndex == 1); }
            set { cb_Sis_433Mode.SelectedIndex = value ? 1 : 0; }
        }

        public bool sis433ModeEnabled
        {
            set
            { cb_Sis_433Mode.Enabled = value; }
        }

        public bool LoadParamSistema()
        {
            // The model and firmware travel with the settings, taken from the connected central.
            Controller.Sistema.Param.model = centralModel;
            Controller.Sistema.Param.fw_version = centralFw;
            Controller.Sistema.Param.sisBellInt = sisBellInt;
            Controller.Sistema.Param.sisBellTestInt = sisBellTestInt;
            Controller.Sistema.Param.sisKeepAliveArm = sisKeepAliveArm;
            Controller.Sistema.Param.sisKeepAliveDis = sisKeepAliveDis;
            Controller.Sistema.Param.sisPeriodicTest = sisPeriodicTest;
            Controller.Sistema.Param.sisAcFailureDelay = sisAcFailureDelay;
            Controller.Sistema.Param.sisETHFailureDelay = sisETHFailureDelay;
            Controller.Sistema.Param.sisChannel = sisChannel;
            Controller.Sistema.Param.sisTampAlarm = sisTampAlarm;
            Controller.Sistema.Param.sisSupAlarm = sisSupAlarm;
            Controller.Sistema.Param.sisPassLeng = sisPassLeng;
            Controller.Sistema.Param.sisTeclado = sisTeclado;
            Controller.Sistema.Param.sisControle = sisControle;
            Controller.Sistema.Param.sisApp = sisApp;
            Controller.Sistema.Param.sisMessageLine1 = sisMessageLine1;
            Controller.Sistema.Param.sisMessageLine2 = sisMessageLine2;
            Controller.Sistema.Param.sisBindedZonesInterval = sisBindedZonesInterval;
            Controller.Sistema.Param.sisResetLock = sisResetLock;
            Controller.Sistema.Param.sis433RadioengeMode = sis433RadioengeMode;
            return true;
        }

        // Raw channel of the last system read; Consiste_Campos asks before a save changes it.
        public int prevSisChannel { get; set; }

        /// <summary>
        /// Reads the system settings. The panel answers in two parts, settings (sub 0) and keypad
        /// message lines (sub 2, absent on CWR-32 up to fw 784); each part ends one single wait,
        /// so this waits until both caches are filled. Returns false when a wait runs out first.
        /// </summary>
        private bool SistemaGetPartes(bool bck)
        {
            // Both caches are cleared so that a part which has not arrived stays null.
            Controller.Sistema.dataGetSystem = Controller.Sistema.dataGetMessageLine = null;
            // Only a CWR-32 with fw 784 or lower is read without message lines; for example, fw
            // 784 waits for settings only, and fw 785 waits for both parts.
            bool comMensagem = !(geralModelo == "CWR-32" && centralFw <= 784);
            Func<bool> falta = () => Controller.Sistema.dataGetSystem == null || (comMensagem && Controller.Sistema.dataGetMessageLine == null);
            resetCmd();
            cmdSistema = cmdGet = true;
            // Backup reads set cmdBckGet as well, while tab loads leave it off.
            cmdBckGet = bck;
            connectTcp();
            // Trace: the settings arrive and that wait succeeds, but the message lines are still
            // missing, so another wait runs. If it runs out with them still missing, the result is
            // false. A part that arrived just as a wait ran out still counts, since falta is
            // checked again.
            while (falta())
                if (!WaitForSingleResponse() && falta())
                    return false;
            return true;
        }

        /// <summary>
        /// Copies the form into the parameter set of a save. A field that is not a number
        /// (LoadParam* converts it) is refused with the message of Consiste_Campos.
        /// </summary>
        private bool CarregaParametros(Func<bool> loadParam)
        {
            // Any exception from loadParam, not only a conversion one, is logged and shown with
            // one message, and the save is refused with false.
            try
            {
                return loadParam();
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Parâmetros inválidos, verifique e submeta novamente!", "Falha na informação",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
        }

        /// <summary>
        /// Sends one system set (sub 1 settings, sub 3 message lines) from the connect thread and
        /// waits for its acknowledgement.
        /// </summary>
        private bool EnviaSetSistema(int subcomando)
        {
            // Cleared first, so only an acknowledgement of this set makes the result true. If
            // EnviaPacoteGetSet fails, no wait happens and false is returned.
            SystemRespSet = false;
            if (EnviaPacoteGetSet("Set_Sistema", Controller.Sistema.Set_Sistema(passwd, subcomando)))
                WaitForSingleResponse();
            return SystemRespSet;
        }

        private void bt_SistemaLoad_Click(object sender, EventArgs e)
        {
            // The parse runs only when SistemaGetPartes got every expected part.
            if (SistemaGetPartes(false) && Controller.Sistema.Rec_Sistema_Param(this))
                FeedbackLabelSuccess();
            else
                FeedbackLabelError();
        }

        // Also called after a keypad save. ComandoSistemaGetSet sends, checks and reloads.
        private void bt_SistemaSave_Click(object sender, EventArgs e)
        {
            // Copy and check come first; either refusal sends nothing.
            if (!CarregaParametros(LoadParamSistema) || !Controller.Sistema.Consiste_Campos(this))
                return;
            resetCmd();
            cmdSistema = cmdSet = true;
            connectTcp();
        }

        private void bt_SistemaDefault_Click(object sender, EventArgs e)
        {
            resetCmd();
            // Resets the whole system setup.
            cmdSistema = cmdResetAll = true;
            connectTcp();
        }

        // The reply shows its message; nothing waits here.
        private void bt_SistemaCalibBell_Click(object sender, EventArgs e)
        {
            resetCmd();
            cmdSistema = cmdCalibBell = true;
            connectTcp();
        }

        // The reply writes tb_Sis_ChannelRSSI; nothing waits here.
        private void bt_SistemaReadRssi_Click(object sender, EventArgs e)
        {
            resetCmd();
            cmdSistema = cmdReadRssi = true;
            connectTcp();
        }

    }
}
