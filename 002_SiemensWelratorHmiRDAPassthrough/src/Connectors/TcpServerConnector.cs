/*
 * Runs a TCP server on Port that serves one client at a time and passes the bytes it receives on
 * as data messages. ConnectAsync starts the listener and a long-running background loop that
 * alternates AcceptClientAsync and HandleClientAsync. The two methods hand the accepted client
 * over through _client and stop on the connect's cancellation source. DisconnectAsync cancels that
 * source, stops the listener and closes the client. Sends write to whichever client is current.
 */
using System.Net;
using System.Net.Sockets;
using Siemens.Welrator.Hmi.RDA.Passthrough.Library.Enums;
using Siemens.Welrator.Hmi.RDA.Passthrough.Library.Models;
using Siemens.Welrator.Hmi.RDA.RDACommon;

namespace Siemens.Welrator.Hmi.RDA.Passthrough.Library.Connectors
{
    /// <summary>
    /// TCP Server
    /// </summary>
    /// <param name="port"></param>
    public class TcpServerConnector(int port) : BaseConnector
    {
        /// <summary>
        /// Created on the first connect and reused by later connects until DisposeAsync clears it.
        /// </summary>
        private TcpListener? _tcpListener;
        /// <summary>
        /// The single client being served: AcceptClientAsync sets it, and HandleClientAsync or
        /// DisconnectAsync clears it. Only this client is sent to.
        /// </summary>
        private TcpClient? _client;
        private CancellationTokenSource? _cts;
        public int Port { get; private set; } = port;

        /// <inheritdoc />
        public override async Task<ActionResult> ConnectAsync(CancellationToken token = default)
        {
            // IPAddress.Any listens on every local IPv4 interface.
            _tcpListener ??= new TcpListener(IPAddress.Any, Port);

            // Rejects a second connect while the listener still holds the port, rather than
            // letting Start throw.
            if (_tcpListener.Server.IsBound)
            {
                return ActionResult.Fail(ActionErrorCode.InvalidOperation, "Already bound to port");
            }

            try
            {
                _tcpListener.Start();
            }
            catch (Exception ex)
            {
                LogFileHelper.Instance.WriteApplicationLog(ex);
                return ActionResult.Fail(ActionErrorCode.Exception, $"Failed to start TcpListener: {ex.Message}");
            }

            // A fresh source on each connect, since a disconnect leaves the previous one
            // cancelled. The loop and its continuation keep to this one, even once a reconnect has
            // replaced the field.
            _cts = new CancellationTokenSource();
            var cts = _cts;

            // Start the client handling loop as a long-running task
            _ = Task.Factory
                .StartNew(async () =>
                {
                    while (!cts.Token.IsCancellationRequested)
                    {
                        // Clients are served one after another: the next accept starts only once
                        // the previous client's handling has ended. If the accept fails, _client
                        // stays null, HandleClientAsync returns at once and the loop accepts
                        // again.
                        await AcceptClientAsync();
                        await HandleClientAsync(cts.Token);
                    }
                },
                _cts.Token,
                TaskCreationOptions.LongRunning,
                TaskScheduler.Default)
                .Unwrap()
                .ContinueWith(async t =>
                {
                    // If we exit the client loop on our own, stop the listener; after a disconnect
                    // it is stopped already.
                    if (!cts.IsCancellationRequested)
                    {
                        await DisconnectAsync();
                    }
                });

            // Returns as soon as the listener runs, without waiting for a client.
            return await base.ConnectAsync(token);
        }

        /// <inheritdoc />
        public override async Task<ActionResult> DisconnectAsync(bool notify = true)
        {
            // Cancelling first ends the background loop's pending read or delay before the
            // listener and client are torn down.
            if (_cts is not null && !_cts.Token.IsCancellationRequested)
            {
                await _cts.CancelAsync();
            }

            if (_tcpListener is null)
            {
                return ActionResult.Fail(ActionErrorCode.InvalidOperation, "TcpListener is not initialized");
            }

            if (!_tcpListener.Server.IsBound)
            {
                return ActionResult.Fail(ActionErrorCode.InvalidOperation, "TcpListener is not bound");
            }

            // A pending AcceptTcpClientAsync then throws, and AcceptClientAsync swallows that, so
            // the loop can notice the cancellation.
            _tcpListener.Stop();

            _client?.Close();
            _client = null;

            return await base.DisconnectAsync(notify);
        }

        /// <inheritdoc />
        protected override async Task<ActionResult> ProcessSendMessageAsync(PassthroughDataMsg data)
        {
            // Writes use the connect's token, so a disconnect also cancels a write in progress.
            if (_client is not { Connected: true } || _cts is null)
            {
                return ActionResult.Fail(ActionErrorCode.InvalidOperation, "No client connected");
            }

            try
            {
                // Writes Source from StartIndex for Length bytes.
                await _client.GetStream().WriteAsync(data.Source, data.StartIndex, data.Length, _cts.Token);
            }
            catch (Exception)
            {
                // Any write error, including cancellation, is turned into a failed result.
                return ActionResult.Fail(ActionErrorCode.Exception, "Failed to send data to the client");
            }

            return ActionResult.Success();
        }

        /// <inheritdoc />
        public override async ValueTask DisposeAsync()
        {
            // The base is disposed before the disconnect, which passes notify false so disposing
            // sends no notification.
            await base.DisposeAsync();

            if (_tcpListener is not null)
            {
                await DisconnectAsync(false);
                _tcpListener.Dispose();
                _tcpListener = null;
            }

            _cts?.Dispose();
        }

        private async Task AcceptClientAsync()
        {
            if (_tcpListener is null)
            {
                return;
            }

            try
            {
                // Waits for one incoming connection. Any failure leaves _client as it was.
                _client = await _tcpListener.AcceptTcpClientAsync();
            }
            catch (ObjectDisposedException)
            {
            }
            catch (Exception)
            {
            }
        }

        private async Task HandleClientAsync(CancellationToken token)
        {
            // A local copy, so this method keeps reading from and closing this client even if the
            // field is cleared meanwhile.
            var client = _client;
            if (client is null)
            {
                return;
            }

            var stream = client.GetStream();

            // Reused for every read, and one read takes at most 4096 bytes. A 10000-byte burst can
            // therefore arrive as several messages, such as 4096, 4096 and 1808.
            var dataBuffer = new byte[4096];

            while (!token.IsCancellationRequested && client.Connected)
            {
                // Reads only when bytes are waiting, so ReadAsync does not sit blocked. Otherwise
                // the loop polls the client.
                if (stream.DataAvailable && client.Available > 0)
                {
                    var bytesRead = 0;

                    try
                    {
                        bytesRead = await stream.ReadAsync(dataBuffer, 0, dataBuffer.Length, token);
                    }
                    catch (IOException)
                    {
                        // the socket call was canceled -> stop
                        break;
                    }
                    catch (SocketException)
                    {
                        // the socket call was canceled -> stop
                        break;
                    }

                    if (bytesRead > 0)
                    {
                        // Copy bytes from [0..bytesRead) to a new array for the new message
                        var bytesCopy = new byte[bytesRead];

                        // A copy is needed because the next read overwrites dataBuffer.
                        Array.Copy(dataBuffer, bytesCopy, bytesRead);

                        var newMessages = new List<PassthroughMsg>
                        {
                            new PassthroughDataMsg(ref bytesCopy, 0, bytesRead)
                        };
                        // Each chunk becomes a list with a single message, covering the whole
                        // copy.
                        await ReadMessagesAsync(newMessages);
                    }
                }
                else
                {
                    // A client that closed its side reads as readable with nothing to read; the
                    // loop then ends and the client is closed below.
                    if (client.Client.Poll(0, SelectMode.SelectRead) && client.Available == 0)
                    {
                        break;
                    }
                    // Polls about every 10 ms. Cancelling the token makes Task.Delay throw, which
                    // ends the loop.
                    await Task.Delay(10, token); // Slight delay to avoid busy-waiting
                }
            }

            // Runs after a read error, a peer close or the loop ending through cancellation. It
            // frees the accept loop to take the next client.
            client.Close();
            _client = null;
        }
    }
}
