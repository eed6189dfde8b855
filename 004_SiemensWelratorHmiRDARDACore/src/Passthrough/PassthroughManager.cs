/*
 * Tracks serial passthrough tunnels, one PortForwardConnection per device ID, and lists local COM
 * names they can use. A lazily created singleton joins a virtual-port API, which lists, adds and
 * removes virtual ports, with a device API that starts, stops and keeps alive passthrough on a
 * device. StartAsync starts passthrough on the device, then registers and connects the local
 * tunnel, and undoes both if connecting fails. StopAsync, StopAllAsync and a connection's own
 * disconnect remove entries and raise OnDisconnected, with true for the first two and false for
 * the last. All device calls share one cancellation source that StopAllAsync cancels and
 * StartAsync renews.
 */
using Siemens.Welrator.Hmi.RDA.Passthrough.Library;
using Siemens.Welrator.Hmi.RDA.Passthrough.Library.Models;
using Siemens.Welrator.Hmi.RDA.RDACommon;
using Siemens.Welrator.Hmi.RDA.RDACore.Passthrough.API;
using Siemens.Welrator.Hmi.RDA.RDACore.Transfer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Enums = Siemens.Welrator.Hmi.RDA.Passthrough.Library.Enums;

namespace Siemens.Welrator.Hmi.RDA.RDACore.Passthrough;

public class PassthroughManager : IAsyncDisposable
{
    public const string RESOURCE_PREFIX = "PASSTHROUGH_";

    /// <summary>
    /// Candidates run from COM1 to COM100, so higher port numbers are never offered.
    /// </summary>
    public const int MAX_PORT_COUNT = 100;
    private static object lockObject = new();
    public event EventHandler<DisconnectedEventArgs> OnDisconnected;
    /// <summary>
    /// Holds at most one connection per DeviceID; the Add in StartAsync throws ArgumentException
    /// for a device already present.
    /// </summary>
    private Dictionary<string, PortForwardConnection> _dicConnections;
    private IVirtualPortAPI _virtualPortAPI;
    private IDeviceAPI _deviceAPI;
    private CancellationTokenSource _globalCancellationTokenSource;
    private static PassthroughManager client;
    public static PassthroughManager Instance
    {
        get
        {
            // The unlocked test skips the lock once an instance exists; ??= inside the lock stops
            // racing callers from building two instances.
            if (client == null)
            {
                lock (lockObject)
                {
                    client ??= new PassthroughManager();
                }
            }
            return client;
        }
    }
    private PassthroughManager() : this(WindowsVirtualPortAPI.Instance, DevicePassthroughAPI.Instance) { }

    protected PassthroughManager(IVirtualPortAPI virtualPortAPI, IDeviceAPI deviceAPI)
    {
        _virtualPortAPI = virtualPortAPI;
        _deviceAPI = deviceAPI;
        _dicConnections = new Dictionary<string, PortForwardConnection>();
        _globalCancellationTokenSource = new CancellationTokenSource();
    }

    public void SetAuthorizationFunc(Func<ProgressModel, int, AuthorizationResult> authorizationFunc)
    {
        // The callback is only stored on the device API; this class never invokes it.
        _deviceAPI.AuthorizationFunc = authorizationFunc;
    }

    /// <summary>
    /// 获取虚拟串口列表
    /// </summary>
    /// <returns>返回结果集</returns>
    public List<VirtualPort> GetVirtualPortList()
    {
        var virtualPorts = _virtualPortAPI.GetVirtualPorts();
        // Ports whose name matches a tracked connection's VirtualPort get IsUsing set, e.g. ports
        // COM5 and COM6 with a tunnel on COM6 mark only COM6; the others keep the value the API
        // gave them.
        var usedPortNameList = _dicConnections.Values.Select(conn => conn.Setting.VirtualPort.Name).ToList();
        if (virtualPorts.Any() && usedPortNameList.Any())
        {
            foreach (var port in virtualPorts.Where(p => usedPortNameList.Contains(p.Name)))
            {
                port.IsUsing = true;
            }
        }
        return virtualPorts;
    }


    /// <summary>
    ///  获取当前可用的串口列表
    /// </summary>
    /// <returns></returns>
    public List<string> GetAvailablePortList()
    {
        var candidatePorts = new List<string>();
        for (var i = 1; i <= MAX_PORT_COUNT; i++)
        {
            candidatePorts.Add($"COM{i}");
        }
        var availablePorts = System.IO.Ports.SerialPort.GetPortNames();
        var usedVirtualPorts = GetVirtualPortList().Select(p => p.Name).ToArray();
        // System ports COM1 and COM3 plus virtual COM5 leave COM2, COM4, COM6 and onward; Except
        // keeps candidate order and compares names case-sensitively.
        var result = candidatePorts.Except(availablePorts).Except(usedVirtualPorts);
        return result.ToList();
    }

    public PortForwardConnection GetPortForwardConn(string deviceId)
    {
        if (!_dicConnections.ContainsKey(deviceId))
        {
            return null;
        }
        return _dicConnections[deviceId];
    }

    public IEnumerable<string> GetPortForwardConns()
    {
        return _dicConnections.Keys.AsEnumerable();
    }

    /// <summary>
    /// 启动端口映射通道
    /// </summary>
    /// <param name="setting"></param>
    /// <returns></returns>
    public async Task<OperationResult> StartAsync(PassthroughSetting setting)
    {
        // Needs two or more '-'-separated parts, port first and then protocol: "A-B" gives ComPort
        // "A" and Protocol "B", while a single part throws IndexOutOfRangeException.
        var serialSettings = setting.DevicePortName.Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
        StartPassthroughReqParam parameters = new()
        {
            ComPort = serialSettings[0],
            Protocol = serialSettings[1],
            EnableTelnet = setting.UseDynamicSetting,
            Baudrate = setting.Baudrate,
            Databits = setting.Databits,
            Parity = (int)setting.Parity,
            Stopbits = (int)setting.Stopbits
        };
        // A source already cancelled by StopAllAsync would cancel these calls at once, so it is
        // replaced.
        if (_globalCancellationTokenSource.IsCancellationRequested)
        {
            _globalCancellationTokenSource.Dispose();
            _globalCancellationTokenSource = new CancellationTokenSource();
        }

        // If the device fails, its result is returned unchanged and nothing is registered.
        var result = await _deviceAPI.StartPassthroughAsync(setting.DeviceIP, parameters, _globalCancellationTokenSource.Token);
        if (result.Status != OperationStatus.Success)
        {
            return result;
        }
        setting.KeepAliveInterval = TimeSpan.FromMinutes(2);
        setting.CookieContainer = _deviceAPI.CookieContainer;
        setting.ValidateServerCertificateFunc = _deviceAPI.ValidateServerCertificateFunc;
        var conn = CreateForwardConnection(setting);
        // The lambda reads the shared source on each run, so it follows later replacements.
        conn.KeepAliveAction = async () =>
        {
            await _deviceAPI.KeepTokenAliveAsync(setting.DeviceIP, _globalCancellationTokenSource.Token);
        };
        conn.OnDisconnected += OnConnDisconnected;
        // Added before ConnectAsync, so a disconnect during connecting finds the entry.
        _dicConnections.Add(setting.DeviceID, conn);
        ActionResult connectResult;
        try
        {
            connectResult = await conn.ConnectAsync();
            if (connectResult.Status == Enums.ActionStatus.Success)
            {
                return OperationResult.Success(OperationSource.Passthrough, setting.DeviceID);
            }
        }
        catch (Exception ex)
        {
            LogFileHelper.Instance.WriteApplicationLog(ex, null);
            connectResult = ActionResult.Fail(Enums.ActionErrorCode.TunnelConnectFault);
        }
        // Failure path: detach the handler and keep-alive, remove the entry so a retry can add
        // the device again, and stop the passthrough started on the device above.
        conn.OnDisconnected -= OnConnDisconnected;
        conn.KeepAliveAction = null;
        if (_dicConnections.ContainsKey(setting.DeviceID))
        {
            _dicConnections.Remove(setting.DeviceID);
        }
        // The stop result is ignored; only TunnelOpenFault maps to Failed_Connect, while other
        // failures and exceptions map to Failed_Passthroguh.
        await _deviceAPI.StopPassthroughAsync(setting.DeviceIP, _globalCancellationTokenSource.Token);
        var failCode = OperationCode.Failed_Passthroguh;
        if (connectResult.ErrorCode == Enums.ActionErrorCode.TunnelOpenFault)
        {
            failCode = OperationCode.Failed_Connect;
        }
        return OperationResult.Fail(OperationSource.Passthrough, failCode, setting.DeviceID);
    }

    /// <summary>
    /// 停止端口映射通道
    /// </summary>
    /// <param name="deviceId"></param>
    /// <returns></returns>
    public async Task<OperationResult> StopAsync(string deviceId)
    {
        var conn = GetPortForwardConn(deviceId);
        if (conn == null)
        {
            return OperationResult.Success(OperationSource.Passthrough, deviceId);
        }
        // Muted during the stop, presumably so the connection does not raise its own disconnect;
        // it is unmuted again only when the connection stays open.
        conn.Muted = true;
        // The local tunnel closes only if the device confirms the stop.
        var stopResult = await _deviceAPI.StopPassthroughAsync(conn.Setting.DeviceIP, _globalCancellationTokenSource.Token);
        if (stopResult.Status == OperationStatus.Success)
        {
            await conn.DisconnectAsync();
        }
        // A connection that is still open stays tracked, yet the device's stop result is still
        // returned.
        if (conn.ConnectionState == Enums.ConnectState.Disconnected)
        {
            conn.OnDisconnected -= OnConnDisconnected;
            _dicConnections.Remove(deviceId);
            OnDisconnected?.Invoke(this, new(true, conn.Setting));
        }
        else
        {
            conn.Muted = false;
        }
        return stopResult;
    }


    /// <summary>
    /// 停止所有端口映射通道
    /// </summary>
    /// <returns></returns>
    public async Task StopAllAsync()
    {
        // Unwrap makes the awaited task end when the async lambda finishes, not at its first
        // await.
        await Task.Factory.StartNew(async () =>
        {
            var connIds = GetPortForwardConns();
            foreach (var connId in connIds)
            {
                var conn = GetPortForwardConn(connId);
                if (conn != null)
                {
                    // Unlike StopAsync, the devices are not told to stop; unhooking the handler
                    // first keeps OnConnDisconnected from handling this disconnect.
                    _dicConnections.Remove(connId);
                    conn.OnDisconnected -= OnConnDisconnected;
                    await conn.DisconnectAsync();
                    OnDisconnected?.Invoke(this, new(true, conn.Setting));
                }
            }
            // Cancelled only after every connection is closed, which ends pending device calls and
            // keep-alives.
            await _globalCancellationTokenSource.CancelAsync();
        })
            .Unwrap();
    }

    public OperationResult AddDevice(string deviceName)
    {
        return _virtualPortAPI.AddVirtualDevice(deviceName);
    }

    public OperationResult RemoveDevice(VirtualPort virtualPort)
    {
        return _virtualPortAPI.RemoveVirtualDevice(virtualPort);
    }

    /// <summary>
    /// Virtual so that a subclass can substitute the connection StartAsync wires up.
    /// </summary>
    protected virtual PortForwardConnection CreateForwardConnection(PassthroughSetting setting)
    {
        return new PortForwardConnection(setting);
    }

    /// <summary>
    /// Handles disconnects the connection reports itself; passthrough on the device is not stopped
    /// here, and the event carries false.
    /// </summary>
    private void OnConnDisconnected(object sender, EventArgs e)
    {
        if (sender is not PortForwardConnection conn)
        {
            return;
        }
        conn.OnDisconnected -= OnConnDisconnected;
        conn.KeepAliveAction = null;
        if (_dicConnections.ContainsKey(conn.Setting.DeviceID))
        {
            _dicConnections.Remove(conn.Setting.DeviceID);
        }
        OnDisconnected?.Invoke(this, new(false, conn.Setting));
    }

    /// <summary>
    /// StopAllAsync has cancelled the source by now, so here it is only disposed.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        await StopAllAsync();
        _globalCancellationTokenSource.Dispose();
    }
}
