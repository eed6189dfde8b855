/*
 * Connects as a WebSocket client to ServerUri and relays binary frames both ways for
 * BaseConnector. ConnectAsync creates the socket when needed, connects, and starts a long-running
 * receive loop that copies each received chunk into a data message for ReadMessagesAsync; when the
 * loop ends, a continuation calls DisconnectAsync. DisconnectAsync cancels the current token
 * source and aborts the socket, and that source's token also bounds sends. DisposeAsync tears down
 * the base first, then disconnects without notifying.
 */
using System.Net;
using System.Net.Security;
using System.Net.WebSockets;
using Siemens.Welrator.Hmi.RDA.Passthrough.Library.Enums;
using Siemens.Welrator.Hmi.RDA.Passthrough.Library.Models;
using Siemens.Welrator.Hmi.RDA.RDACommon;

namespace Siemens.Welrator.Hmi.RDA.Passthrough.Library.Connectors;

public class WebSocketClientConnector : BaseConnector
{
    public Uri ServerUri { get; private set; }
    private ClientWebSocket? _wsClient = null;
    private CancellationTokenSource? _cts = null;
    private CookieContainer? _cookieContainer;
    private RemoteCertificateValidationCallback? _validateServerCertificateFunc;
    public WebSocketClientConnector(Uri serverUri, CookieContainer? cookieContainer = null, RemoteCertificateValidationCallback? validateServerCertificateFunc = null)
    {
        ServerUri = serverUri;
        // The same container is assigned to every new socket, so cookies carry over across
        // reconnects; one is created when none is supplied.
        _cookieContainer = cookieContainer ?? new CookieContainer();
        _validateServerCertificateFunc = validateServerCertificateFunc;
    }
    public override async Task<ActionResult> ConnectAsync(CancellationToken token = default)
    {
        // A client that was aborted or failed to connect cannot connect again, so it is replaced.
        if (_wsClient == null || _wsClient.State is WebSocketState.Aborted or WebSocketState.Closed)
        {
            _wsClient?.Dispose();
            _wsClient = new ClientWebSocket();
            // Without a caller callback, ValidateServerCertificate accepts a certificate only when
            // the TLS handshake reported no policy errors.
            _wsClient.Options.RemoteCertificateValidationCallback = _validateServerCertificateFunc ?? ValidateServerCertificate;
            _wsClient.Options.Cookies = _cookieContainer;
            _wsClient.Options.KeepAliveInterval = TimeSpan.FromSeconds(30);
        }
        // An open client is kept, so a second connect while open is refused instead of
        // reconnecting.
        if (_wsClient.State == WebSocketState.Open)
        {
            return ActionResult.Fail(ActionErrorCode.InvalidOperation, "Already connected");
        }
        // A fresh token source per connect, since DisconnectAsync leaves the previous one
        // cancelled. The receive loop and its continuation keep to this one, even once a reconnect
        // has replaced the field.
        _cts = new CancellationTokenSource();
        var cts = _cts;
        try
        {
            // The caller's token can cancel the connect too.
            using var connectCts = CancellationTokenSource.CreateLinkedTokenSource(_cts.Token, token);
            await _wsClient.ConnectAsync(ServerUri, connectCts.Token);
        }
        catch (Exception ex)
        {
            LogFileHelper.Instance.WriteApplicationLog(ex, null);
            return ActionResult.Fail(ActionErrorCode.Exception, "Connection exception");
        }
        // Start background task to receive data
        _ = Task.Factory.StartNew(async () => await ReceiveDataAsync(cts.Token), _cts.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default)
                            .Unwrap()
                            .ContinueWith(async t => { if (cts == _cts) await DisconnectAsync(true); });
        // Whatever ends the receive loop (close frame, error, cancellation), the continuation runs
        // DisconnectAsync so the base connector is told, unless a reconnect has begun since.
        return await base.ConnectAsync(token);
    }
    public override async Task<ActionResult> DisconnectAsync(bool notify = true)
    {
        // A cancelled source means a disconnect already ran, so repeated calls, such as the
        // receive loop's close handling followed by its continuation, return success without
        // notifying twice.
        if (_cts?.IsCancellationRequested == true)
        {
            return ActionResult.Success();
        }
        if (_cts != null)
        {
            await _cts.CancelAsync();
        }
        // Before the first connect there is neither a source nor a socket, so this path returns a
        // failure.
        if (_wsClient == null)
        {
            return ActionResult.Fail(ActionErrorCode.InvalidOperation, "WsClient is not initialized");
        }
        // Abort ends any pending receive or send at once, without a close handshake, which lets
        // the receive loop exit.
        _wsClient.Abort();
        return await base.DisconnectAsync(notify);
    }
    protected override async Task<ActionResult> ProcessSendMessageAsync(PassthroughDataMsg data)
    {
        if (_wsClient == null)
        {
            return ActionResult.Fail(ActionErrorCode.InvalidOperation, "WsClient is not initialized");
        }
        if (_wsClient.State != WebSocketState.Open || _cts == null)
        {
            return ActionResult.Fail(ActionErrorCode.InvalidOperation, "WsClient is not connected");
        }
        // Send the data over the WebSocket
        var segment = new ArraySegment<byte>(data.Source, data.StartIndex, data.Length);
        await _wsClient.SendAsync(segment, WebSocketMessageType.Binary, true, _cts.Token);
        return ActionResult.Success();
    }

    public override async ValueTask DisposeAsync()
    {
        await base.DisposeAsync();
        _cookieContainer = null;
        _validateServerCertificateFunc = null;
        if (_wsClient != null)
        {
            // notify is false here, so disposal passes no disconnect notification to the base.
            await DisconnectAsync(false);
            _wsClient.Dispose();
            _wsClient = null;
        }
        _cts?.Dispose();
    }

    private async Task ReceiveDataAsync(CancellationToken token)
    {
        // Messages longer than 4096 bytes arrive over several reads; EndOfMessage is not checked,
        // so each chunk is forwarded as its own data message.
        byte[] dataBuffer = new byte[4096]; // Buffer to receive data
        while (!token.IsCancellationRequested && _wsClient != null && _wsClient.State == WebSocketState.Open)
        {
            WebSocketReceiveResult result;
            try
            {
                result = await _wsClient.ReceiveAsync(new ArraySegment<byte>(dataBuffer), token);
            }
            catch (Exception ex)
            {
                LogFileHelper.Instance.WriteApplicationLog(ex, null);
                break;
            }
            if (result.MessageType == WebSocketMessageType.Close)
            {
                LogFileHelper.Instance.WriteApplicationLog(LogTypeEnum.Info, $"WebSocket Client ReceiveData close: {result.CloseStatus} - {result.CloseStatusDescription}");
                await DisconnectAsync(true);
                break;
            }
            if (result.Count > 0)
            {
                // The buffer is reused by the next receive, so each chunk is copied out before
                // being passed on.
                byte[] temp = new byte[result.Count];
                Array.Copy(dataBuffer, temp, result.Count);
                List<PassthroughMsg> newMessages = [new PassthroughDataMsg(ref temp, 0, temp.Length)];
                await ReadMessagesAsync(newMessages);
            }
        }
    }

    private bool ValidateServerCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate? certificate, System.Security.Cryptography.X509Certificates.X509Chain? chain, SslPolicyErrors sslPolicyErrors)
    {
        return sslPolicyErrors == SslPolicyErrors.None;
    }
}
