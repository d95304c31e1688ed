/*
 * Checks the pieces that need no form: password packing, frame building, model limits by firmware
 * version, and the TCP client. The class is outside the "Program" collection, so it can run
 * alongside the form tests.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ConfigCentral;
using ConfigCentral.Utils;
using Xunit;

public class SharedTests
{
    [Fact]
    public void PasswordBytesArePackedBcdPaddedWithF()
    {
        // Positions 1 to 3 each pick a byte of two digits: "123456" gives 12 34 56.
        Assert.Equal(new byte[] { 0x12, 0x34, 0x56 }, new[] { 1, 2, 3 }.Select(p => Utils.RetornaByteSenha(p, "123456")));
        // A four-digit password fills the third byte with F nibbles: "0123" gives 01 23 FF.
        Assert.Equal(new byte[] { 0x01, 0x23, 0xFF }, new[] { 1, 2, 3 }.Select(p => Utils.RetornaByteSenha(p, "0123")));
    }

    [Fact]
    public void FramePrefixesStartByteAndBodyLength()
    {
        var body = new List<byte> { 0x80, 0x00, 0x04, 0, 0, 0, 0, 0x01, 0x12, 0x34, 0x56 };
        // The frame starts with byte 0x02, then the body length of 11 as four bytes, low byte
        // first.
        Assert.Equal(new byte[] { 0x02, 11, 0, 0, 0 }, Comandos.MontaPacoteGetSet(body).Take(5));
        Assert.Equal(body, Comandos.MontaPacoteGetSet(body).Skip(5));
    }

    [Fact]
    public void FirmwareGatesFollowModelAndVersion()
    {
        var old32 = new CentralModelParameters("CWR-32", 784, 0);
        var new32 = new CentralModelParameters("CWR-32", 1034, 0);
        // On CWR-32, firmware 784 has no keypads and lacks the newer features, while 1034 has four
        // keypads and the features.
        Assert.Equal(4, old32.PGMsNumber);
        Assert.Equal(0, old32.KeypadsNumber);
        Assert.Equal(4, new32.KeypadsNumber);
        Assert.False(old32.MoniSemSenhaSupport);
        Assert.True(new32.MoniSemSenhaSupport && new32.JFLProtocolSupport);
        // An unknown model gives no zones.
        Assert.Equal(0, new CentralModelParameters("XYZ", 999999, 0).ZonesNumber);
    }

    [Fact]
    public void TcpClientSendsAndReceivesBlocks()
    {
        // Port 0 lets the operating system pick a free port, which is read back on the next line.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        var received = new List<byte[]>();
        var gotReply = new ManualResetEventSlim();
        var connected = new ManualResetEventSlim();
        var client = new ConfigCentral.TcpClient("127.0.0.1", port)
        {
            Connected = () => { connected.Set(); return true; },
            DataReceived = d => { received.Add(d); gotReply.Set(); return true; }
        };
        client.Connect();
        using (var server = listener.AcceptTcpClient())
        {
            var s = server.GetStream();
            client.Send(new byte[] { 1, 2, 3 });
            var buf = new byte[3];
            Assert.Equal(3, s.Read(buf, 0, 3));
            Assert.Equal(new byte[] { 1, 2, 3 }, buf);
            s.Write(new byte[] { 0x80, 0 }, 0, 2);
            // Both events are awaited before received is read, so the callback's Add has happened
            // by then.
            Assert.True(gotReply.Wait(5000) && connected.Wait(5000));
            Assert.True(client.IsConnected);
        }
        Assert.Equal(new byte[] { 0x80, 0 }, received[0]);
        client.Dispose();
        listener.Stop();
        // Once the listener has stopped, nothing answers on that port, so Connect must throw.
        Assert.ThrowsAny<System.Exception>(() => new ConfigCentral.TcpClient("127.0.0.1", port).Connect());
    }
}
