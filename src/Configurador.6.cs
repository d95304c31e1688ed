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

    }
}
