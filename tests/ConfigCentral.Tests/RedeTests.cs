/*
 * Exercises the Rede tab: loading the network settings, saving a fixed address or DHCP, refusing
 * blank or missing values, and the reset. Addresses are byte arrays with the first octet first,
 * and in the saved frame each one appears reversed.
 */
using System.Windows.Forms;
using Xunit;

namespace ConfigCentral.Tests
{
    [Collection("Program")]
    public class RedeTests
    {
        public RedeTests() { Dialogs.Clear(); StandIn.ClearLog(); }

        /// <summary>Logs in, shows the Rede tab as a user would (its TCP group counts, and the reload clicks, only while visible) and loads it.</summary>
        static Configurador OpenLoaded()
        {
            Configurador conf = Login.Open();
            Ui.Run(() => Ui.Get<TabControl>(conf, "tabControlConf").SelectedTab = Ui.Get<TabPage>(conf, "tabRede"));
            Ui.Click(conf, "bt_RedeLoad");
            StandIn.ClearLog();
            return conf;
        }

        [Fact]
        public void LoadShowsPanelSettings()
        {
            Configurador conf = OpenLoaded();
            Assert.Equal(new byte[] { 192, 168, 1, 50 }, Ui.Run(() => conf.redeIP));
            Assert.Equal(new byte[] { 8, 8, 8, 8 }, Ui.Run(() => conf.redeDns));
            // With DHCP off (redeDhcp_0), the fixed-address group must be enabled.
            Assert.True(Ui.Run(() => conf.redeDhcp_0 && Ui.Get<GroupBox>(conf, "gb_Rede_Dhcp_0").Enabled && conf.redeHabilitada));
            Assert.Equal(60, Ui.Run(() => conf.redeTCP_KA));
        }

        [Fact]
        public void SaveFixedIpSendsReversedAddressesAndReloads()
        {
            Configurador conf = OpenLoaded();
            Ui.Run(() => conf.redeIP = new byte[] { 192, 168, 1, 77 });
            Ui.Click(conf, "bt_RedeSave");
            Assert.NotNull(StandIn.WaitForLine("RX 84 01 1A 00 00 00 00 12 34 56 7F 00 00 00 00 4D 01 A8 C0 00 FF FF FF 01 01 A8 C0 08 08 08 08 3C 00"));
            Assert.NotNull(StandIn.WaitForLine("RX 84 00"));
        }

        [Fact]
        public void DhcpDisablesAddressesAndSendsNone()
        {
            Configurador conf = OpenLoaded();
            // Choosing DHCP disables the address group. The saved frame then carries no address
            // bytes, so its length byte drops from 1A to 0A.
            Ui.Run(() => conf.redeDhcp_1 = true);
            Assert.False(Ui.Run(() => Ui.Get<GroupBox>(conf, "gb_Rede_Dhcp_0").Enabled));
            Ui.Click(conf, "bt_RedeSave");
            Assert.NotNull(StandIn.WaitForLine("RX 84 01 0A 00 00 00 00 12 34 56 61 00 00 00 01 3C 00"));
        }

        [Fact]
        public void BlankOctetIsRefused()
        {
            Configurador conf = OpenLoaded();
            // Clears the first octet box inside the gateway control.
            Ui.Run(() => Ui.Get<Control>(conf, "tb_Rede_Gat").Controls[0].Text = "");
            Ui.Click(conf, "bt_RedeSave");
            Assert.Equal("Erro", Dialogs.WaitFor("Gateway padrão informado é inválido").Caption);
            Assert.Null(StandIn.WaitForLine("RX 84 01", 1));
        }

        [Fact]
        public void SaveOfUnloadedTabWithEmptyKeepAliveIsRefused()
        {
            // The tab is shown but never loaded, so the keep-alive box is still empty when Save is
            // pressed.
            Configurador conf = Login.Open();
            Ui.Run(() => Ui.Get<TabControl>(conf, "tabControlConf").SelectedTab = Ui.Get<TabPage>(conf, "tabRede"));
            StandIn.ClearLog();
            Ui.Click(conf, "bt_RedeSave");
            Assert.Equal("Falha na informação", Dialogs.WaitFor("Parâmetros inválidos").Caption);
            Assert.Null(StandIn.WaitForLine("RX 84 01", 1));
            // The refusal must leave the form open and usable.
            Assert.True(Ui.Run(() => conf.Visible && !conf.IsDisposed));
        }

        [Fact]
        public void ResetSendsAndReloads()
        {
            Configurador conf = OpenLoaded();
            Ui.Click(conf, "bt_RedeDefault");
            Assert.NotNull(StandIn.WaitForLine("RX 84 02 03 00 00 00 00 12 34 56"));
            Assert.NotNull(StandIn.WaitForLine("RX 84 00"));
        }
    }
}
