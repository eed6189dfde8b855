/*
 * Listens for WebSocket clients through HttpListener at Prefix and relays binary frames between
 * the connected client and BaseConnector. ConnectAsync starts the listener and a long-running
 * accept loop that upgrades WebSocket requests, rejects others with 400, and runs the receive loop
 * for the accepted socket before taking the next request. Received chunks become data messages for
 * ReadMessagesAsync, and sends go to the current socket. DisconnectAsync cancels the loop's token,
 * aborts the socket and stops the listener; a continuation on the loop calls it once the loop
 * ends.
 */
using System.Net;
using System.Net.WebSockets;
using Siemens.Welrator.Hmi.RDA.Passthrough.Library.Enums;
using Siemens.Welrator.Hmi.RDA.Passthrough.Library.Models;
using Siemens.Welrator.Hmi.RDA.RDACommon;

namespace Siemens.Welrator.Hmi.RDA.Passthrough.Library.Connectors;

public class WebSocketServerConnector : BaseConnector
{
    public string Prefix { get; private set; }
    private HttpListener? _httpListener = null;
    private WebSocket? _webSocket = null;
    private CancellationTokenSource? _cts = null;

    public WebSocketServerConnector(string prefix)
    {
        // HttpListener prefixes must end with a slash, so one is appended; a null or empty prefix
        // is kept unchanged.
        if (!string.IsNullOrEmpty(prefix) && !prefix.EndsWith('/'))
        {
            prefix += "/";
        }

        Prefix = prefix;
    }
    public override async Task<ActionResult> ConnectAsync(CancellationToken token = default)
    {
        // The listener is created once and reused by later connects, since DisconnectAsync only
        // stops it.
        if (_httpListener == null)
        {
            try
            {
                _httpListener = new HttpListener();
                _httpListener.Prefixes.Add(Prefix);
            }
            catch (Exception)
            {
                return ActionResult.Fail(ActionErrorCode.InvalidOperation, "Invalid prefix");
            }
        }
        if (_httpListener.IsListening)
        {
            return ActionResult.Fail(ActionErrorCode.InvalidOperation, "Already listening");
        }
        try
        {
            _httpListener.Start();
        }
        catch (Exception ex)
        {
            LogFileHelper.Instance.WriteApplicationLog(ex, null);
            return ActionResult.Fail(ActionErrorCode.Exception, $"Failed to start HttpListener: {ex.Message}");
        }

        _cts = new CancellationTokenSource();
        // The loop and its continuation keep to this source, even once a reconnect has replaced
        // the field.
        var cts = _cts;
        _ = Task.Factory.StartNew(async () =>
        {
            while (!cts.Token.IsCancellationRequested)
            {
                try
                {
                    // Clients are served one at a time: the next context is not awaited until the
                    // current socket's receive loop returns.
                    HttpListenerContext context = await _httpListener.GetContextAsync();
                    if (context.Request.IsWebSocketRequest)
                    {
                        var wsContext = await context.AcceptWebSocketAsync(null);
                        // Disposes and replaces any earlier socket, so sends always go to the most
                        // recent client.
                        _webSocket?.Dispose();
                        _webSocket = wsContext.WebSocket;
                        await ReceiveDataAsync(cts.Token);
                    }
                    else
                    {
                        context.Response.StatusCode = 400;
                        context.Response.Close();
                    }
                }
                catch (Exception ex)
                {
                    LogFileHelper.Instance.WriteApplicationLog(ex, null);
                    // Any error, such as the one a stopped listener raises, ends the loop, and the
                    // continuation below disconnects if no reconnect has replaced _cts.
                    break;
                }
            }
        }, _cts.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default)
        .Unwrap()
        .ContinueWith(async t => { if (cts == _cts) await DisconnectAsync(true); });
        return await base.ConnectAsync(token);
    }

    public override async Task<ActionResult> DisconnectAsync(bool notify = true)
    {
        // A cancelled source means a disconnect already ran, so a second call, for example from
        // the loop's continuation, returns early.
        if (_cts?.IsCancellationRequested == true)
        {
            return ActionResult.Success();
        }
        if (_cts != null)
        {
            await _cts.CancelAsync();
        }
        if (_webSocket != null)
        {
            _webSocket.Abort();
            _webSocket.Dispose();
            _webSocket = null;
        }
        if (_httpListener != null && _httpListener.IsListening)
        {
            // Stop, unlike Close, leaves the listener usable for a later ConnectAsync;
            // DisposeAsync closes it.
            _httpListener.Stop();
        }
        return await base.DisconnectAsync(notify);
    }

    protected override async Task<ActionResult> ProcessSendMessageAsync(PassthroughDataMsg data)
    {
        if (_webSocket == null || _webSocket.State != WebSocketState.Open)
        {
            return ActionResult.Fail(ActionErrorCode.InvalidOperation, "No client connected");
        }
        var segment = new ArraySegment<byte>(data.Source, data.StartIndex, data.Length);
        // Sends are not tied to _cts, so only the Abort in DisconnectAsync interrupts a send
        // already in progress.
        await _webSocket.SendAsync(segment, WebSocketMessageType.Binary, true, CancellationToken.None);
        return ActionResult.Success();
    }

    public override async ValueTask DisposeAsync()
    {
        await base.DisposeAsync();
        // DisconnectAsync runs with notify false, and its guard makes it do nothing if the
        // connector is already disconnected.
        await DisconnectAsync(false);
        if (_httpListener != null)
        {
            _httpListener.Close();
            _httpListener = null;
        }
        _cts?.Dispose();
    }

    private async Task ReceiveDataAsync(CancellationToken token)
    {
        if (_webSocket == null)
        {
            return;
        }
        byte[] buffer = new byte[4096]; // 接收緩衝區
        while (!token.IsCancellationRequested && _webSocket.State == WebSocketState.Open)
        {
            WebSocketReceiveResult result;
            try
            {
                result = await _webSocket.ReceiveAsync(new ArraySegment<byte>(buffer), token);
            }
            catch (Exception ex)
            {
                LogFileHelper.Instance.WriteApplicationLog(ex, null);
                break;
            }
            if (result.MessageType == WebSocketMessageType.Close)
            {
                // A close frame from the client disconnects the whole connector and stops the
                // listener, rather than waiting for another client.
                await DisconnectAsync(true);
                break;
            }
            if (result.Count > 0)
            {
                // Chunks of up to 4096 bytes are copied out of the reused buffer and forwarded one
                // by one, without regard to EndOfMessage.
                byte[] temp = new byte[result.Count];
                Array.Copy(buffer, temp, result.Count);
                List<PassthroughMsg> newMessages = [new PassthroughDataMsg(ref temp, 0, temp.Length)];
                await ReadMessagesAsync(newMessages);
            }
        }
    }
}
