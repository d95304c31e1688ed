/*
 * Tests that actions which leave the program open outside targets. Clicking the Automacao tab, or
 * clicking a listed panel of another model, launches a web page, which is checked through the URL
 * opener log. The firewall link launches the control panel, which is checked through the control
 * panel log. The tests share the "Program" collection, so xUnit never runs them in parallel with
 * other tests of that collection.
 */
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace ConfigCentral.Tests
{
    [Collection("Program")]
    public class WebPageAndFirewallTests
    {
        /// <summary>
        /// Clears dialogs and the StandIn log and deletes both launch logs before each test, so
        /// lines written by an earlier test are gone.
        /// </summary>
        public WebPageAndFirewallTests() { Dialogs.Clear(); StandIn.ClearLog(); File.Delete(StandIn.UrlOpenerLog); File.Delete(StandIn.ControlPanelLog); }

        [Fact]
        public void AutomacaoOpensThePanelWebPage()
        {
            Configurador conf = Login.Open();
            Ui.Click(conf, "tbAutomacao");
            Assert.True(StandIn.WaitForLogLine(StandIn.UrlOpenerLog, "http://127.0.0.1"));
        }

        [Fact]
        public void ListedPanelOfAnotherModelOpensItsWebPageAndNoConfigurador()
        {
            Principal p = Login.Main;
            // Starting from exactly one row means that a count of 2 at the next wait can only come
            // from the injected reply.
            Assert.True(Ui.WaitUntil(() => p.dataGridView1.Rows.Count == 1));
            // A discovery reply of another model, as a panel on this machine sends it.
            using (var udp = new UdpClient())
            {
                // The model "XR-8" differs from the listed panel's model, and its ip and port give
                // the URL expected below.
                byte[] reply = Encoding.ASCII.GetBytes("{\"mac\":\"FF:00:00:00:00:01\",\"ip\":\"127.0.0.1\",\"port\":80,\"model\":\"XR-8\",\"fw\":\"2.0.0\"}");
                udp.Send(reply, reply.Length, "127.0.0.1", Principal.Port);
            }
            Assert.True(Ui.WaitUntil(() => p.dataGridView1.Rows.Count == 2));
            // Snapshot of the open Configurador forms, so a later check can find any form opened
            // by the click.
            var before = Ui.Run(() => Application.OpenForms.OfType<Configurador>().ToList());
            // Finds the new row by the model text in cell 3.
            int row = Ui.Run(() => p.dataGridView1.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[3].Value == "XR-8").Index);
            // Invokes the grid's click handler by name, with a left click at column 0 of that row.
            Ui.Call(p, "dataGridView1_CellMouseClick", p.dataGridView1,
                new DataGridViewCellMouseEventArgs(0, row, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
            Assert.True(StandIn.WaitForLogLine(StandIn.UrlOpenerLog, "http://127.0.0.1:80"));
            Assert.Empty(Dialogs.Shown);
            Assert.Empty(Ui.Run(() => Application.OpenForms.OfType<Configurador>().Except(before).ToList()));
            // Reloading returns the list to the single panel found at start.
            Ui.Click(p, "btLoadCentrais");
            Assert.True(Ui.WaitUntil(() => p.dataGridView1.Rows.Count == 1));
        }

        [Fact]
        public void FirewallLinkOpensTheControlPanelAndTheProgramGoesOn()
        {
            Principal p = Login.Main;
            Ui.Click(p, "firewallLink");
            Assert.True(StandIn.WaitForLogLine(StandIn.ControlPanelLog, "/name Microsoft.WindowsFirewall /page pageConfigureApps"));
            // Opening the control panel must leave the main form visible and undisposed.
            Assert.True(Ui.Run(() => p.Visible && !p.IsDisposed));
        }
    }
}
