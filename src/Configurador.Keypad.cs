/*
 * Handles the keypad tab. Properties map the controls to values, and LoadParamKeypad copies them
 * into Controller.Keypad.Param, converting the combo index to the panel's keypad number. The load
 * reads the keypad and then the system settings, because the keypad message lines are kept there.
 * Likewise, a keypad save is followed by a system save once it is acknowledged. Pairing locks the
 * controls and starts a 500 ms timer that gives up when its progress bar is full.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using System.Net.Http.Headers;
using Newtonsoft.Json;



namespace ConfigCentral
{
    public partial class Configurador : Form
    {
        /// <summary>
        /// A new Timer is made for each attempt, and the bar restarts at 0.
        /// </summary>
        private void keypadTemporizador()
        {
            keypadTimerParear = new System.Windows.Forms.Timer();
            pb_Keypad_Cad.Value = 0;
            // Each tick adds one step, so an attempt lasts Maximum × 0.5 s; for example, a Maximum
            // of 60 gives up after 30 s.
            keypadTimerParear.Interval = 500;
            keypadTimerParear.Tick += new EventHandler(keypadAndamento);
            keypadTimerParear.Start();
        }

        private void keypadAndamento(Object sender, EventArgs e)
        {
            pb_Keypad_Cad.Increment(1);
            // At the limit the timer is stopped and disposed, the error feedback is shown, and
            // every control that b_Keypad_Cad_Click disabled is enabled again.
            if (pb_Keypad_Cad.Value >= pb_Keypad_Cad.Maximum)
            {
                keypadTimerParear.Stop();
                keypadTimerParear.Dispose();
                this.FeedbackLabelError();
                pb_Keypad_Cad.Value = 0;
                gb_Keypad_Param.Enabled = true;
                gb_Keypad_Message.Enabled = true;
                cb_Keypad.Enabled = true;
                b_Keypad_Load.Enabled = true;
                b_Keypad_Default.Enabled = true;
                b_Keypad_AllDefault.Enabled = true;
            }
        }

        /// <summary>
        /// This is the combo index, not the panel's number; keypadNumero converts it.
        /// </summary>
        public int keypadID
        {
            get { return cb_Keypad.SelectedIndex; }
            set { cb_Keypad.SelectedIndex = value; }
        }

        public string keypadIDInit
        {
            set { cb_Keypad.Items.Add(value); }
        }

        /// <summary>
        /// Assigning any value clears the list.
        /// </summary>
        public int keypadIDClear
        {
            set { cb_Keypad.Items.Clear(); ; }
        }
        /// <summary>
        /// Index 1 reads as true, and any other index as false.
        /// </summary>
        public bool keypadEnable
        {
            get
            { return (cb_Keypad_Hab.SelectedIndex == 1); }
            set { cb_Keypad_Hab.SelectedIndex = value ? 1 : 0; }
        }
        public bool keypadEnable_Enable
        {
            set { cb_Keypad_Hab.Enabled = value; }
        }
        /// <summary>
        /// Buzzer and partition options are check boxes, read directly from Checked.
        /// </summary>
        public bool keypadBuzzer
        {
            get { return (cb_Keypad_Buzzer.Checked); }
            set { cb_Keypad_Buzzer.Checked = value; }
        }
        public bool keypadEntryBuzzer
        {
            get { return (cb_Keypad_EntryBuzzer.Checked); }
            set { cb_Keypad_EntryBuzzer.Checked = value; }
        }
        public bool keypadEntryBuzzer_Enable
        {
            set { cb_Keypad_EntryBuzzer.Enabled = value; }
        }
        public int keypadBacklight
        {
            get { return cb_Keypad_Backlight.SelectedIndex; }
            set { cb_Keypad_Backlight.SelectedIndex = value; }
        }
        public bool keypadPart_Enable
        {
            set { gb_Keypad_Partitions.Enabled = value; }
        }
        public bool keypadPart1
        {
            get { return (cb_Keypad_p1.Checked); }
            set { cb_Keypad_p1.Checked = value; }
        }
        public bool keypadPart2
        {
            get { return (cb_Keypad_p2.Checked); }
            set { cb_Keypad_p2.Checked = value; }
        }
        public bool keypadPart3
        {
            get { return (cb_Keypad_p3.Checked); }
            set { cb_Keypad_p3.Checked = value; }
        }
        public bool keypadPart4
        {
            get { return (cb_Keypad_p4.Checked); }
            set { cb_Keypad_p4.Checked = value; }
        }
        public bool keypadPart5
        {
            get { return (cb_Keypad_p5.Checked); }
            set { cb_Keypad_p5.Checked = value; }
        }
        public bool keypadPart6
        {
            get { return (cb_Keypad_p6.Checked); }
            set { cb_Keypad_p6.Checked = value; }
        }
        public bool keypadPart7
        {
            get { return (cb_Keypad_p7.Checked); }
            set { cb_Keypad_p7.Checked = value; }
        }
        public bool keypadPart8
        {
            get { return (cb_Keypad_p8.Checked); }
            set { cb_Keypad_p8.Checked = value; }
        }
        public string sisMessageLine1
        {
            get { return (tb_Keypad_Msg1.Text); }
            set { tb_Keypad_Msg1.Text = value; }
        }
        public string sisMessageLine2
        {
            get { return (tb_Keypad_Msg2.Text); }
            set { tb_Keypad_Msg2.Text = value; }
        }

        /// <summary>
        /// Each of these setters greys out one partition box, and keypadPart_Enable greys out the
        /// whole group.
        /// </summary>
        public bool keypadPart1_Enable
        {
            set { cb_Keypad_p1.Enabled = value; }
        }
        public bool keypadPart2_Enable
        {
            set { cb_Keypad_p2.Enabled = value;  }
        }
        public bool keypadPart3_Enable
        {
            set { cb_Keypad_p3.Enabled = value; }
        }
        public bool keypadPart4_Enable
        {
            set { cb_Keypad_p4.Enabled = value; }
        }
        public bool keypadPart5_Enable
        {
            set { cb_Keypad_p5.Enabled = value; }
        }
        public bool keypadPart6_Enable
        {
            set { cb_Keypad_p6.Enabled = value; }
        }
        public bool keypadPart7_Enable
        {
            set { cb_Keypad_p7.Enabled = value; }
        }
        public bool keypadPart8_Enable
        {
            set { cb_Keypad_p8.Enabled = value; }
        }

        /// <summary>
        /// Throws on empty or non-numeric text, which CarregaParametros catches on save.
        /// </summary>
        public int keypadDeviceID
        {
            get
            { return Convert.ToInt32(mt_Keypad_ID.Text); }
            set { mt_Keypad_ID.Text = value.ToString(); }
        }

        public bool keypadCadEnable
        {
            get { return (gb_Keypad_Cad.Enabled); }
            set { gb_Keypad_Cad.Enabled = value; }
        }

        public bool LoadParamKeypad()
        {
            // Without an onboard keypad the panel numbers keypads from 1, so index 0 is sent as 1
            // and index 2 as 3; with one, the index is sent as it is.
            if (CentralParameters.OnboardKeypad)
                Controller.Keypad.Param.keypadID = keypadID;
            else
                Controller.Keypad.Param.keypadID = keypadID + 1;
            Controller.Keypad.Param.keypadEnable = keypadEnable;
            Controller.Keypad.Param.keypadBuzzerEnable = keypadBuzzer;
            Controller.Keypad.Param.keypadEntryBuzzer = keypadEntryBuzzer;
            Controller.Keypad.Param.keypadIdleBacklight = keypadBacklight;
            Controller.Keypad.Param.keypadPart_p1 = keypadPart1;
            Controller.Keypad.Param.keypadPart_p2 = keypadPart2;
            Controller.Keypad.Param.keypadPart_p3 = keypadPart3;
            Controller.Keypad.Param.keypadPart_p4 = keypadPart4;
            Controller.Keypad.Param.keypadPart_p5 = keypadPart5;
            Controller.Keypad.Param.keypadPart_p6 = keypadPart6;
            Controller.Keypad.Param.keypadPart_p7 = keypadPart7;
            Controller.Keypad.Param.keypadPart_p8 = keypadPart8;
            Controller.Keypad.Param.keypadDeviceID = keypadDeviceID;
            return true;
        }

        // Pairing timeout timer, created by keypadTemporizador for each attempt.
        private System.Windows.Forms.Timer keypadTimerParear;

        // Number the panel uses for the selected keypad (the rule of LoadParamKeypad).
        private int keypadNumero
        {
            get { return CentralParameters.OnboardKeypad ? keypadID : keypadID + 1; }
        }

        /// <summary>
        /// Reads the selected keypad, then the system settings, which carry the keypad message
        /// lines and which a keypad save writes back after the keypad.
        /// </summary>
        private void b_Keypad_Load_Click(object sender, EventArgs e)
        {
            param.keypad = keypadNumero;
            resetCmd();
            cmdKeypad = cmdGet = true;
            dataRec = null;
            connectTcp();
            // The wait's result is not used; a null dataRec is what marks that no reply arrived.
            WaitForMultipleResponse();
            if (dataRec == null || !Controller.Keypad.Rec_Keypad_Param(dataRec, this))
            {
                FeedbackLabelError();
                return;
            }
            FeedbackLabelSuccess();
            // The system load runs only after a successful keypad load and gives its own feedback.
            bt_SistemaLoad_Click(sender, e);
        }

        // The acknowledgement is handled by MonitoringMsgReceived, which then saves the system.
        private void b_Keypad_Save_Click(object sender, EventArgs e)
        {
            if (!CarregaParametros(LoadParamKeypad) || !Controller.Keypad.Consiste_Campos(this))
            {
                // A refused save drops an unpair request too, so a later save does not carry it.
                Controller.Keypad.Param.keypadDescadastrar = false;
                return;
            }
            // The number comes from LoadParamKeypad, which applies the same offset as
            // keypadNumero.
            param.keypad = Controller.Keypad.Param.keypadID;
            resetCmd();
            cmdKeypad = cmdSet = true;
            connectTcp();
        }

        private void b_Keypad_Default_Click(object sender, EventArgs e)
        {
            param.keypad = keypadNumero;
            resetCmd();
            cmdKeypad = cmdResetOne = true;
            connectTcp();
        }

        private void b_Keypad_AllDefault_Click(object sender, EventArgs e)
        {
            resetCmd();
            cmdKeypad = cmdResetAll = true;
            connectTcp();
        }

        // Starts pairing; the reply (or the timeout of keypadAndamento) enables the controls again.
        private void b_Keypad_Cad_Click(object sender, EventArgs e)
        {
            // The number is set before the timer and the lock. The controls locked here are the
            // ones keypadAndamento unlocks on timeout.
            param.keypad = keypadNumero;
            keypadTemporizador();
            gb_Keypad_Param.Enabled = gb_Keypad_Message.Enabled = cb_Keypad.Enabled = false;
            b_Keypad_Load.Enabled = b_Keypad_Default.Enabled = b_Keypad_AllDefault.Enabled = false;
            resetCmd();
            cmdKeypad = cmdParear = true;
            connectTcp();
        }

        // Unpairing is a save whose packet carries a zero device ID.
        private void b_Keypad_Descad_Click(object sender, EventArgs e)
        {
            // b_Keypad_Save_Click clears the flag again when the save is refused.
            Controller.Keypad.Param.keypadDescadastrar = true;
            b_Keypad_Save_Click(sender, e);
        }

    }
}
