/*
 * Exercises the SysTime tab: loading the NTP server, timezone and daylight saving from two frames,
 * saving them, setting the clock from the picker, and the reset. A save leaves the clock alone;
 * only the Ajustar button sends a time (86 01).
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ConfigCentral.Tests
{
    [Collection("Program")]
    public class SysTimeTests
    {
        public SysTimeTests() { Dialogs.Clear(); StandIn.ClearLog(); }

        static Configurador OpenLoaded()
        {
            Configurador conf = Login.Open();
            // Shown as a user would: reloads press the Ler button, which only clicks while visible.
            Ui.Run(() => Ui.Get<TabControl>(conf, "tabControlConf").SelectedTab = Ui.Get<TabPage>(conf, "tabSysTime"));
            Ui.Click(conf, "bt_SysTimeLoad");
            StandIn.ClearLog();
            return conf;
        }

        [Fact]
        public void LoadShowsBothFrames()
        {
            Configurador conf = OpenLoaded();
            // The three values are joined with spaces: server, timezone number and daylight-saving
            // flag.
            Assert.Equal("pool.ntp.br 8 False", Ui.Run(() => conf.systime_NtpUrl + " " + conf.systime_Timezone + " " + conf.systime_DaylightSaving));
        }

        [Fact]
        public void SaveSendsNtpAndTimezoneButNotTheClock()
        {
            Configurador conf = OpenLoaded();
            // Timezone 9 is sent as 09 00.
            Ui.Run(() => { conf.systime_NtpUrl = "a.ntp.br"; conf.systime_Timezone = 9; });
            Ui.Click(conf, "bt_SysTimeSave");
            // Waiting for the timezone frame, the last one sent, ensures the log is complete
            // before the exact list check.
            Assert.NotNull(StandIn.WaitForLine("RX 86 05 05 00 00 00 00 12 34 56 09 00"));
            // Only the NTP and timezone frames may appear; a clock frame (86 01) would fail this.
            Assert.Equal(new[] { "RX 86 03 0C 00 00 00 00 12 34 56 61 2E 6E 74 70 2E 62 72 00", "RX 86 05 05 00 00 00 00 12 34 56 09 00" },
                StandIn.Lines.Where(l => l.StartsWith("RX 86")));
        }

        [Fact]
        public void SetClockSendsPickerTimeAsUtcSeconds()
        {
            Configurador conf = OpenLoaded();
            Ui.Run(() => Ui.Get<DateTimePicker>(conf, "dt_SysTime_Time").Value = new DateTime(2024, 1, 2, 3, 4, 5));
            Ui.Click(conf, "bt_SysTimeAjustar");
            // 2024-01-02 03:04:05 at GMT-3 (timezone 8) is 1704175445 s since 1970 in UTC.
            Assert.NotNull(StandIn.WaitForLine("RX 86 01 07 00 00 00 00 12 34 56 55 A7 93 65"));
            Assert.NotNull(StandIn.WaitForLine("RX 86 05"));
            // The update flag is expected to clear once the clock has been sent.
            Assert.True(Ui.WaitUntil(() => !conf.systime_Timestamp_update));
        }

        [Fact]
        public void ResetSendsAndReloads()
        {
            Configurador conf = OpenLoaded();
            Ui.Click(conf, "bt_SysTimeDefault");
            Assert.NotNull(StandIn.WaitForLine("RX 86 06 03 00 00 00 00 12 34 56"));
            Assert.NotNull(StandIn.WaitForLine("RX 86 00"));
        }
    }
}
