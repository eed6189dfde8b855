/*
 * Sends passthrough start and stop requests to a device through the shared TransferClient
 * singleton. When the device answers 401 or 403, it runs an interactive login and repeats the
 * request once. Start and stop both go through RunWithLoginAsync, which builds the URL, runs a
 * request delegate and maps the HTTP status to an OperationCode. PerformLoginAsync asks
 * AuthorizationFunc for credentials and posts them, calling itself again until the device reports
 * LOGIN_SUCCESSFUL or the prompt cancels. AuthorizationFunc must be set before such a status
 * arrives, or the login ends as Failed.
 */
using Siemens.Welrator.Hmi.RDA.Passthrough.Library;
using Siemens.Welrator.Hmi.RDA.Passthrough.Library.Models;
using Siemens.Welrator.Hmi.RDA.RDACommon;
using Siemens.Welrator.Hmi.RDA.RDACore.Transfer;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;

namespace Siemens.Welrator.Hmi.RDA.RDACore.Passthrough.API
{
    public class DevicePassthroughAPI : IDeviceAPI
    {
        /// <summary>
        /// Credential prompt: it gets a model to show and the count of earlier attempts. The model
        /// is the 403 body, an empty model or the last login reply. It returns a user and password,
        /// or CANCELED.
        /// </summary>
        public Func<ProgressModel, int, AuthorizationResult> AuthorizationFunc { get; set; } = null;
        /// <summary>
        /// The same container object that TransferClient.Instance holds, fetched once in the
        /// constructor.
        /// </summary>
        public CookieContainer CookieContainer { get; } = null;
        /// <summary>
        /// Bound to the private wrapper below, which defers to TransferClient's certificate check.
        /// </summary>
        public RemoteCertificateValidationCallback ValidateServerCertificateFunc { get; } = null;

        private const string START_PASSTHROUGH_PATH = "passthroughstart";
        private const string STOP_PASSTHROUGH_PATH = "passthroughstop";

        private DevicePassthroughAPI() 
        {
            CookieContainer = TransferClient.Instance.CookieContainer;
            ValidateServerCertificateFunc = RemoteCertificateValidationCallback;
        }

        /// <summary>
        /// The request delegate is captured so RunWithLoginAsync can send the same start request
        /// again after a login.
        /// </summary>
        public async Task<OperationResult> StartPassthroughAsync(string deviceIP, StartPassthroughReqParam reqParam, CancellationToken cancelToken)
        {
            return await RunWithLoginAsync(deviceIP,
                                           START_PASSTHROUGH_PATH,
                                           async (url) => await RequestStartPassthrough(url, reqParam, cancelToken),
                                           cancelToken);
        }

        /// <summary>
        /// Stop posts an empty body and gets the same status mapping and login retry as start.
        /// </summary>
        public async Task<OperationResult> StopPassthroughAsync(string deviceIP, CancellationToken cancelToken)
        {
            return await RunWithLoginAsync(deviceIP,
                                           STOP_PASSTHROUGH_PATH,
                                           (url) => TransferClient.Instance.PostAsync<ProgressModel>(url, string.Empty, cancelToken),
                                           cancelToken);
        }

        /// <summary>
        /// Skips the login retry and only checks that a progress query returns a model: a null
        /// reply gives Failed and anything else gives Success.
        /// </summary>
        public async Task<OperationResult> KeepTokenAliveAsync(string deviceIP, CancellationToken cancelToken)
        {
            var progress = await TransferClient.Instance.GetProgressAsync(deviceIP, string.Empty, cancelToken);
            if (progress == null)
                return OperationResult.Fail(OperationSource.Passthrough, OperationCode.Failed);
            else
                return OperationResult.Success(OperationSource.Passthrough);
        }

        private Task<HttpResult<ProgressModel>> RequestStartPassthrough(string url, StartPassthroughReqParam reqParam, CancellationToken cancelToken)
        {
            // Serialized on every call, so the repeat after a login sends a fresh copy of the same
            // parameters.
            string body = JsonSerializer.Serialize(reqParam);
            return TransferClient.Instance.PostAsync<ProgressModel>(url, body, cancelToken);
        }

        /// <summary>
        /// Runs the request once and maps the outcome: success returns Success, statuses 400, 408,
        /// 401, 403 and 901 take the branches below, and anything else reaches the final log and
        /// returns Failed. For example, a 401, then a successful login, then a 500 on the repeat
        /// ends at the final log with status 500.
        /// </summary>
        private async Task<OperationResult> RunWithLoginAsync<T>(string ip, string requestPath, Func<string, Task<HttpResult<T>>> runTaskFunc, CancellationToken cancelToken)
        {
            var url = TransferClient.BuildRequestUrl(ip, requestPath);
            var result = await runTaskFunc(url);
            if (result.Success)
            {
                return OperationResult.Success(OperationSource.Passthrough);
            }
            else if (result.Status == (int)System.Net.HttpStatusCode.BadRequest) // error code: 400
            {
                // Only a 400 body whose code is PASSTHROUGH_NOT_ENABLED becomes
                // Failed_PassthroughDisabled. An empty body, a body that isn't JSON or a body with
                // another code returns plain Failed without the final log.
                if (!string.IsNullOrWhiteSpace(result.ResponseMessage))
                {
                    var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
                    try
                    {
                        var progress = JsonSerializer.Deserialize<ProgressModel>(result.ResponseMessage, options);
                        if (progress.Code == (int)MessageCodes.PASSTHROUGH_NOT_ENABLED)
                        {
                            return OperationResult.Fail(OperationSource.Passthrough, OperationCode.Failed_PassthroughDisabled);
                        }
                    }
                    catch (JsonException e)
                    {
                        LogFileHelper.Instance.WriteApplicationLog(LogTypeEnum.Error, $"Deserialize bad request response message failed, Exception: {e.Message}, Response:{result.ResponseMessage}");
                    }
                }
                return OperationResult.Fail(OperationSource.Passthrough, OperationCode.Failed);
            }
            else if (result.Status == (int)System.Net.HttpStatusCode.RequestTimeout) // error code: 408
            {
                // A 408 is reported as a blocked network or a transfer that isn't open, without
                // logging.
                return OperationResult.Fail(OperationSource.Passthrough, OperationCode.Failed_NetworkBlockOrTransferNotOpen);
            }
            else if (result.Status == (int)System.Net.HttpStatusCode.Unauthorized) // error code: 401
            {
                // The 401 body is not read, so the prompt starts with an empty model.
                var progress = new ProgressModel();
                var loginResult = await PerformLoginAsync(ip, progress, cancelToken);
                switch (loginResult)
				{
                    case OperationCode.Success:
                        // Repeated once only; if it fails again, break leads to the final log and
                        // Failed rather than to another login.
                        result = await runTaskFunc(url);
                        if (result.Success)
                        {
                            return OperationResult.Success(OperationSource.Passthrough);
                        }
                        break;
                    default:
                        return OperationResult.Fail(OperationSource.Passthrough, loginResult);
                }
            }
			else if (result.Status == (int)System.Net.HttpStatusCode.Forbidden) // error code: 403
			{
                // A 403 with an empty body skips login and ends at the final log with Failed.
                if (!string.IsNullOrWhiteSpace(result.ResponseMessage))
                {
                    var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
                    // The 403 body is passed to the login prompt so it can show why access was
                    // refused; a body that is not JSON ends as plain Failed, as in the 400 branch.
                    ProgressModel progress;
                    try
                    {
                        progress = JsonSerializer.Deserialize<ProgressModel>(result.ResponseMessage, options);
                    }
                    catch (JsonException e)
                    {
                        LogFileHelper.Instance.WriteApplicationLog(LogTypeEnum.Error, $"Deserialize forbidden response message failed, Exception: {e.Message}, Response:{result.ResponseMessage}");
                        return OperationResult.Fail(OperationSource.Passthrough, OperationCode.Failed);
                    }
                    result.ResponseMessage = string.Empty;
                    var loginResult = await PerformLoginAsync(ip, progress, cancelToken);
                    switch (loginResult)
                    {
                        case OperationCode.Success:
                            result = await runTaskFunc(url);
                            if (result.Success)
                            {
                                return OperationResult.Success(OperationSource.Passthrough);
                            }
                            break;
                        default:
                            return OperationResult.Fail(OperationSource.Passthrough, loginResult);
                    }
                }
			}
            else if (result.Status == TransferClient.HttpStatusCode_CertInvalid) // error code: 901
			{
                return OperationResult.Fail(OperationSource.Passthrough, OperationCode.Failed_CertInvalid);
            }

            // Reached by unmapped statuses, by a failed repeat after login and by a 403 with an
            // empty body.
            LogFileHelper.Instance.WriteApplicationLog(LogTypeEnum.Error, $"Request {requestPath} failed, status code: {result.Status}, message: {result.ResponseMessage}");
            return OperationResult.Fail(OperationSource.Passthrough, OperationCode.Failed);
        }

        /// <summary>
        /// Returns Success, or Failed when no prompt is set, Failed_UserCancelled on CANCELED, or
        /// Failed_LoginError when the login reply is empty or isn't JSON. Any other reply code
        /// prompts again with tryTimes one higher. This method sets no attempt limit, so the prompt
        /// ends the loop by cancelling.
        /// </summary>
        private async Task<OperationCode> PerformLoginAsync(string ip, ProgressModel progress, CancellationToken cancelToken, int tryTimes = 0)
		{
            if (AuthorizationFunc == null)
            {
                return OperationCode.Failed;
            }

            var authorizationResult = AuthorizationFunc.Invoke(progress, tryTimes);

            if (authorizationResult.Result == AuthorizationResult.CANCELED)
            {
                return OperationCode.Failed_UserCancelled;
            }

            var httpResult = await TransferClient.Instance.LoginAsync(ip, cancelToken, authorizationResult.User, authorizationResult.Password);
            if (!string.IsNullOrWhiteSpace(httpResult.ResponseMessage))
            {
                try
                {
                    // No options are passed, so unlike the 400 and 403 parsing, property names
                    // must match ProgressModel's casing exactly.
                    progress = JsonSerializer.Deserialize<ProgressModel>(httpResult.ResponseMessage);
                }
                catch (JsonException e)
                {
                    LogFileHelper.Instance.WriteApplicationLog(LogTypeEnum.Error, $"Deserialize login response message failed, Exception: {e.Message}, Response:{httpResult.ResponseMessage}");
                    return OperationCode.Failed_LoginError;
                }
            }
            else
			{
                return OperationCode.Failed_LoginError;
            }

            // Example: a wrong password gives a reply whose code is not LOGIN_SUCCESSFUL, so the
            // prompt is called again with that reply and tryTimes 1.
            if (progress.Code == (int)MessageCodes.LOGIN_SUCCESSFUL)
                return OperationCode.Success;
            else
                return await PerformLoginAsync(ip, progress, cancelToken, ++tryTimes);
        }

        private bool RemoteCertificateValidationCallback(Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // The sender is replaced with null, and the certificate is wrapped in a new
            // X509Certificate2 before the handler is called.
            return TransferClient.ServerCertificateValidationCallbackHandle(null, new X509Certificate2(certificate), chain, sslPolicyErrors);
        }

        /// <summary>
        /// Created once when the class initializes; the private constructor makes this the only
        /// instance.
        /// </summary>
        public static DevicePassthroughAPI Instance { get; } = new DevicePassthroughAPI();
    }
}
