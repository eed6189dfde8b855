/*
 * Extends the TCP client with a liveness check suited to idle Telnet sessions. Received data and
 * successful sends record the time of the last traffic. A connection check trusts any traffic
 * within the last 20 seconds; otherwise it probes the socket by sending one zero byte in
 * non-blocking mode. The poll interval is 3 seconds.
 */
using System.Net.Sockets;
using Siemens.Welrator.Hmi.RDA.Passthrough.Library.Enums;
using Siemens.Welrator.Hmi.RDA.Passthrough.Library.Models;

namespace Siemens.Welrator.Hmi.RDA.Passthrough.Library.Connectors
{
    /// <summary>
    /// Telnet client
    /// </summary>
    /// <param name="hostName"></param>
    /// <param name="port"></param>
    public class TelnetClientConnector(string hostName, int port) : TcpClientConnector(hostName, port)
    {
        /// <summary>
        /// MinValue makes the first check after creation always probe.
        /// </summary>
        private DateTime _lastCommTime = DateTime.MinValue;

        /// <summary>
        /// 3 seconds, which is 3000 ms.
        /// </summary>
        public override int PollInterval => (int)TimeSpan.FromSeconds(3).TotalMilliseconds;

        /// <inheritdoc />
        protected override async Task ReadMessagesAsync(List<PassthroughMsg> data)
        {
            // The timestamp is set before the data is passed on.
            _lastCommTime = DateTime.Now;
            await base.ReadMessagesAsync(data);
        }

        /// <inheritdoc />
        protected override bool IsSocketConnected()
        {
            if (!base.IsSocketConnected())
            {
                return false;
            }

            if (TcpClient is null)
            {
                return false;
            }

            // Traffic 12 s ago returns true without touching the socket. Traffic 25 s ago goes on
            // to probe.
            if (DateTime.Now.Subtract(_lastCommTime) < TimeSpan.FromSeconds(20))
            {
                return true;
            }

            // Saved so the probe leaves the socket's blocking mode as it found it.
            var wasBlocking = TcpClient.Client.Blocking;

            try
            {
                // Set non-blocking mode to avoid blocking the current thread
                TcpClient.Client.Blocking = false;
                // The probe sends one zero byte to the peer. A successful send counts as traffic
                // and puts off the next probe by 20 seconds.
                var connected = TcpClient.Client.Send(new byte[1], 1, SocketFlags.None) == 1;

                if (connected)
                {
                    _lastCommTime = DateTime.Now;
                }
                return connected;
            }
            catch (SocketException ex)
            {
                // Error code 10035 means the operation would block, which is expected in non-blocking mode
                // At least it means the socket is still connected
                return ex.NativeErrorCode.Equals(10035);
            }
            finally
                {// Restore the blocking mode
                // Restores the mode only if the client and its socket still exist.
                if (TcpClient?.Client is not null)
                {
                    TcpClient.Client.Blocking = wasBlocking;
                }
            }
        }

        /// <inheritdoc />
        protected override async Task<ActionResult> ProcessSendMessageAsync(PassthroughDataMsg data)
        {
            var result = await base.ProcessSendMessageAsync(data);

            // Failed sends leave the timestamp unchanged, so they do not put off a probe.
            if (result.Status == ActionStatus.Success)
            {
                _lastCommTime = DateTime.Now;
            }

            return result;
        }
    }
}
