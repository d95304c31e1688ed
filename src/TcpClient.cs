using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace ConfigCentral
{
    /// <summary>
    /// Client of the panel's command port. Connected runs on the thread pool once Connect has
    /// returned, and so does DataReceived with each block read, so a handler that waits for the
    /// UI thread never holds up the next reply; Disconnected runs when the connection ends.
    /// </summary>
    public class TcpClient : IDisposable
    {
        private readonly string ip;
        private readonly int port;
        private System.Net.Sockets.TcpClient client;
        private NetworkStream stream;
        private readonly object sendLock = new object();

        public Func<bool> Connected = null;
        public Func<bool> Disconnected = null;
        public Func<byte[], bool> DataReceived = null;

        public bool ConsoleLogging { get; set; }
        // Accepted for the callers' settings; the panel's port has no TLS.
        public bool MutuallyAuthenticate { get; set; }
        public bool AcceptInvalidCertificates { get; set; }

        public bool IsConnected { get; private set; }

        public TcpClient(string ip, int port)
        {
            this.ip = ip;
            this.port = port;
        }

        /// <summary>
        /// Connects within 5 seconds or throws, then starts the receiving thread.
        /// </summary>
        public void Connect()
        {
            client = new System.Net.Sockets.TcpClient();
            if (!client.ConnectAsync(ip, port).Wait(5000))
            {
                client.Close();
                throw new TimeoutException("Timeout connecting to " + ip + ":" + port);
            }
            stream = client.GetStream();
            IsConnected = true;
            Log("Connected to " + ip + ":" + port);

            Thread receiver = new Thread(ReceiveLoop);
            receiver.IsBackground = true;
            receiver.Start();
            Task.Run(() => Connected?.Invoke());
        }

        public void Send(byte[] data)
        {
            lock (sendLock)
                stream.Write(data, 0, data.Length);
            Log("Sent " + data.Length + " bytes");
        }

        private void ReceiveLoop()
        {
            byte[] buffer = new byte[65536];
            try
            {
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    byte[] data = new byte[read];
                    Array.Copy(buffer, data, read);
                    Task.Run(() => DataReceived?.Invoke(data));
                }
            }
            catch (Exception ex)
            {
                Log("Receive: " + ex.Message);
            }
            finally
            {
                IsConnected = false;
                Disconnected?.Invoke();
            }
        }

        private void Log(string msg)
        {
            if (ConsoleLogging) Utils.Utils.Log(" [TcpClient] " + msg);
        }

        public void Dispose()
        {
            IsConnected = false;
            client.Close();
        }
    }
}
