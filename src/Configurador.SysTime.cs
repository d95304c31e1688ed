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

        public string systime_NtpUrl
        {
            get { return (tx_SysTimeNtp.Text); }
            set { tx_SysTimeNtp.Text = value; }
        }
        public bool systime_DaylightSaving
        {
            get { return (ck_SysTime_Daylight.Checked); }
            set { ck_SysTime_Daylight.Checked = value; }
        }
        public int systime_Timezone
        {
            get { return (cb_SysTime_Timezone.SelectedIndex); }
            set { cb_SysTime_Timezone.SelectedIndex = value; }
        }
        /// <summary>
        /// Read-only. The clock value is taken from the picker at the moment it is read.
        /// </summary>
        public DateTime systime_Timestamp
        {
            get { return (dt_SysTime_Time.Value); }
        }

        /// <summary>
        /// Copies the clock settings into the clock parameter set. The update flag decides whether
        /// the timestamp is applied.
        /// </summary>
        public bool LoadParamSysTime()
        {
            Controller.SysTime.Param.systime_DaylightSaving = systime_DaylightSaving;
            Controller.SysTime.Param.systime_NtpUrl = systime_NtpUrl;
            Controller.SysTime.Param.systime_Timezone = systime_Timezone;
            Controller.SysTime.Param.systime_Timestamp = systime_Timestamp;
            Controller.SysTime.Param.systime_Timestamp_update = systime_Timestamp_update;
            return true;
        }

        /// <summary>
        /// The panel answers with two frames. Each restarts the 500 ms wait, so the loop ends once
        /// the panel goes quiet; the first frame may take up to 5 s.
        /// </summary>
        private void bt_SysTimeLoad_Click(object sender, EventArgs e)
        {
            Controller.SysTime.dataGetSysTime0 = Controller.SysTime.dataGetSysTime1 = null;
            SysTimeRespGet = false;
            resetCmd();
            cmdSysTime = cmdGet = true;
            connectTcp();
            DateTime limite = DateTime.Now.AddSeconds(5);
            while (WaitForSingleResponse() || (!SysTimeRespGet && DateTime.Now < limite)) ;
            if (Controller.SysTime.Rec_SysTime_Param(this))
                FeedbackLabelSuccess();
            else
                FeedbackLabelError();
        }

        /// <summary>
        /// Does not wait: ComandoSysTimeGetSet sends clock (only when asked for), NTP server and
        /// timezone, and gives the feedback.
        /// </summary>
        private void bt_SysTimeSave_Click(object sender, EventArgs e)
        {
            LoadParamSysTime();
            resetCmd();
            cmdSysTime = cmdSet = true;
            connectTcp();
        }

        private void bt_SysTimeDefault_Click(object sender, EventArgs e)
        {
            resetCmd();
            cmdSysTime = cmdResetAll = true;
            connectTcp();
        }

        /// <summary>
        /// Saves with the clock included: the panel is set to the date and time in the picker.
        /// </summary>
        private void bt_SysTimeAjustar_Click(object sender, EventArgs e)
        {
            systime_Timestamp_update = true;
            bt_SysTimeSave_Click(sender, e);
        }

    }
}
