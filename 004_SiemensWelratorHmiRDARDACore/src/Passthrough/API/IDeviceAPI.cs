/*
 * Contract for device passthrough control: start, stop and token keep-alive each return an
 * OperationResult. AuthorizationFunc supplies credentials when a request needs a login, and the
 * contract also exposes a cookie container and a certificate validation callback.
 */
using Siemens.Welrator.Hmi.RDA.Passthrough.Library.Models;
using Siemens.Welrator.Hmi.RDA.RDACore.Transfer;
using System.Net;
using System.Net.Security;

namespace Siemens.Welrator.Hmi.RDA.RDACore.Passthrough.API
{
    public interface IDeviceAPI
    {
        Func<ProgressModel, int, AuthorizationResult> AuthorizationFunc { get; set; }
        CookieContainer CookieContainer { get; }
        RemoteCertificateValidationCallback ValidateServerCertificateFunc { get; }

        Task<OperationResult> StartPassthroughAsync(string deviceIP, StartPassthroughReqParam reqParam, CancellationToken cancelToken);
        Task<OperationResult> StopPassthroughAsync(string deviceIP, CancellationToken cancelToken);
        Task<OperationResult> KeepTokenAliveAsync(string deviceIP, CancellationToken cancelToken);
    }
}
