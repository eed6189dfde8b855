/*
 * Sends HTTPS requests to a device service on port 5001 through one lazily created client. A
 * single HttpClient keeps cookies in a shared container, allows TLS 1.2 and 1.3 and routes
 * certificate checks through a custom callback. It has no overall timeout, so each request links
 * the caller's token with a 120-second one. GetAsync and PostAsync return the status, raw body and
 * case-insensitively parsed JSON, turning exceptions into set status codes. LoginAsync fetches a
 * LoginID, then posts a password hash salted with it. Certificates that fail the platform check
 * pass only if they chain to an embedded root and intermediate.
 */
using Siemens.Welrator.Hmi.RDA.RDACommon;
using Siemens.Welrator.Hmi.RDA.RDACore.Exceptions;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Siemens.Welrator.Hmi.RDA.RDACore.Transfer
{
    /// <summary>
    /// 服务器请求HTTP连接客户端
    /// </summary>
    public class TransferClient
    {
        private const int HTTP_TIMEOUT = 120;
        private const string SERVER_PORT = "5001";
        private const string DEFAULT_USERNAME = "smart";
        /// <summary>
        /// These codes lie above the HTTP range; GetAsync reports 901 when a request failed on
        /// certificate validation.
        /// </summary>
        public const int HttpStatusCode_RequestCanceled = 801;
        public const int HttpStatusCode_CertInvalid = 901;
        private static TransferClient client;
        private static readonly object lockObject = new();
        private readonly HttpClient httpClient;
        /// <summary>
        /// Cookies from responses, such as the login's, are kept here and sent on later requests.
        /// </summary>
        public CookieContainer CookieContainer { get; private set; }

        private TransferClient()
        {
            CookieContainer = new CookieContainer();
            var handler = new HttpClientHandler
            {
                ClientCertificateOptions = ClientCertificateOption.Manual,
                UseCookies = true,
                CookieContainer = CookieContainer,
                SslProtocols = SslProtocols.Tls12 | SslProtocols.Tls13,
                ServerCertificateCustomValidationCallback = ServerCertificateValidationCallbackHandle
            };
            httpClient = new HttpClient(handler)
            {
                Timeout = Timeout.InfiniteTimeSpan
            };
        }

        public static TransferClient Instance
        {
            get
            {
                // Double-checked: ??= under the lock keeps racing callers to one instance.
                if (client == null)
                {
                    lock (lockObject)
                    {
                        client ??= new TransferClient();
                    }
                }
                return client;
            }
        }

        /// <summary>
        /// Login takes two requests to the same URL: a GET returns the LoginID, then a POST sends
        /// the user and the hashed password. If the GET fails, its status is returned and no POST
        /// is made; otherwise Status holds the POST's code and ResponseMessage its body, while Data
        /// is never set.
        /// </summary>
        public async Task<HttpResult<bool>> LoginAsync(string ip, CancellationToken cancelToken, string username = DEFAULT_USERNAME, string password = "")
        {
            var loginResult = new HttpResult<bool>();
            var url = BuildRequestUrl(ip, "login");
            var getResult = await GetAsync<LoginModel>(url, cancelToken);
            loginResult.Status = getResult.Status;
            if (!getResult.Success)
            {
                return loginResult;
            }
            // The default parameter covers only an omitted argument; this also maps null, empty or
            // blank names to the default user.
            if (string.IsNullOrWhiteSpace(username))
            {
                username = DEFAULT_USERNAME;
            }
            // The password is sent as SHA-512 of SHA-512(password) + LoginID, so the value sent
            // changes with each LoginID.
            var loginModel = new LoginModel()
            {
                UserName = username,
                Password = GetHashPassword(password, getResult.Data.LoginID),
                LoginID = getResult.Data.LoginID
            };

            var jsonData = JsonSerializer.Serialize(loginModel);
            var content = new StringContent(jsonData, Encoding.UTF8, "application/json");
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, new CancellationTokenSource(TimeSpan.FromSeconds(HTTP_TIMEOUT)).Token);
            // Unlike GetAsync, failures and timeouts of this POST are not caught and reach the
            // caller as exceptions.
            using var httpResponse = await httpClient?.PostAsync(url, content, cts.Token);
            loginResult.ResponseMessage = await httpResponse.Content.ReadAsStringAsync(cts.Token);
            loginResult.Status = (int)httpResponse.StatusCode;
            return loginResult;
        }

        /// <summary>
        /// Returns null on any failure, so the HTTP status is lost to the caller.
        /// </summary>
        public async Task<ProgressModel> GetProgressAsync(string ip, string progressId, CancellationToken cancelToken)
        {
            ProgressModel progress = null;
            var url = BuildRequestUrl(ip, "progress?X-Progress-ID=" + progressId);
            var getResult = await GetAsync<ProgressModel>(url, cancelToken);
            if (getResult.Success)
            {
                progress = getResult.Data;
            }
            getResult.ResponseMessage = string.Empty;
            return progress;
        }

        /// <summary>
        /// On a success status the body is parsed into Data; otherwise Data stays default, while
        /// Status and ResponseMessage keep the server's answer.
        /// </summary>
        public async Task<HttpResult<T>> GetAsync<T>(string url, CancellationToken cancelToken)
        {
            var result = new HttpResult<T>();
            try
            {
                using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, new CancellationTokenSource(TimeSpan.FromSeconds(HTTP_TIMEOUT)).Token);
                using var response = await httpClient?.GetAsync(url, cts.Token);
                result.ResponseMessage = await response.Content.ReadAsStringAsync(cts.Token);
                result.Status = (int)response.StatusCode;
                if (response.IsSuccessStatusCode)
                {
                    JsonSerializerOptions options = new()
                    {
                        PropertyNameCaseInsensitive = true,
                    };
                    result.Data = JsonSerializer.Deserialize<T>(result.ResponseMessage, options);
                }
            }
            catch (Exception ex)
            {
                LogFileHelper.Instance.WriteApplicationLog(ex, "httpClient get request excepition, url: " + url);
                // Any exception, including a timeout or a JSON error after a 2xx, becomes 417 and
                // replaces any status already set; an inner CertInvalidException, as thrown by the
                // certificate callback, becomes 901.
                result.Status = 417;
                if (ex.InnerException is not null && ex.InnerException is CertInvalidException)
                {
                    result.Status = HttpStatusCode_CertInvalid;
                }
            }
            return result;
        }

        public async Task<HttpResult<T>> PostAsync<T>(string url, string jsonContent, CancellationToken cancelToken)
        {
            var result = new HttpResult<T>();
            var stringContent = new StringContent(jsonContent, Encoding.UTF8, "application/json");
            try
            {
                using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, new CancellationTokenSource(TimeSpan.FromSeconds(HTTP_TIMEOUT)).Token);
                using var response = await httpClient?.PostAsync(url, stringContent, cts.Token);
                result.ResponseMessage = await response.Content.ReadAsStringAsync();
                result.Status = (int)response.StatusCode;
                if (response.IsSuccessStatusCode)
                {
                    JsonSerializerOptions options = new()
                    {
                        PropertyNameCaseInsensitive = true,
                    };
                    result.Data = JsonSerializer.Deserialize<T>(result.ResponseMessage, options);
                }
            }
            catch (Exception ex)
            {
                LogFileHelper.Instance.WriteApplicationLog(ex, "httpClient post request excepition, url: " + url);
                // Here exceptions become 400, or 408 when the connection itself failed;
                // certificate failures are not told apart.
                result.Status = 400;
                if (ex is HttpRequestException httpEx && httpEx.HttpRequestError == HttpRequestError.ConnectionError)
                {
                    result.Status = 408;
                }
            }
            return result;
        }

        /// <summary>
        /// With the fixed port, the URL is https with the ip, port 5001 and the path, e.g. ip host
        /// and path login give host:5001/login.
        /// </summary>
        public static string BuildRequestUrl(string ip, string requestPath)
        {
            if (string.IsNullOrWhiteSpace(SERVER_PORT))
            {
                return ip;
            }
            return $"https://{ip}:{SERVER_PORT}/{requestPath}";
        }

        public static bool ServerCertificateValidationCallbackHandle(HttpRequestMessage message, X509Certificate2 certificate, X509Chain serverChain, SslPolicyErrors errors)
        {
            // A certificate the platform already accepts needs no further check.
            if (errors == SslPolicyErrors.None)
            {
                return true;
            }
            // 检查证书是否有效
            if (VerifyProdCert(certificate))
            {
                return true;
            }
            // Throwing instead of returning false lets GetAsync recognise the cause and report
            // 901.
            throw new CertInvalidException();
        }


        /// <summary>
        /// 校验证书是否合法
        /// 服务器证书 ---》 ICA 中间证书 ---》 RCA 根证书
        /// </summary>
        /// <param name="serverCert"></param>
        /// <returns></returns>
        private static bool VerifyProdCert(X509Certificate2 serverCert)
        {
            // The root and intermediate are read from embedded resources matched by file-name
            // suffix.
            var executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            var rootCertCrt = FindResourceName(executingAssembly, "rca_prod.crt");
            var icaCertCrt = FindResourceName(executingAssembly, "ica_prod.crt");
            X509Certificate2 rca_cert = LoadCertificateFromResource(rootCertCrt);
            X509Certificate2 ica_cert = LoadCertificateFromResource(icaCertCrt);
            if (ica_cert == null || rca_cert == null)
            {
                return false;
            }
            X509Certificate2Collection collection = [rca_cert, ica_cert];
            X509Chain chain = new();
            // Only the embedded root is trusted, not the machine store; expiry and revocation are
            // not checked, so an out-of-date chain still builds.
            chain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
            chain.ChainPolicy.CustomTrustStore.Add(rca_cert);
            chain.ChainPolicy.ExtraStore.Add(ica_cert);

            chain.ChainPolicy.VerificationFlags =
                  X509VerificationFlags.IgnoreNotTimeValid
                | X509VerificationFlags.IgnoreCtlNotTimeValid
                | X509VerificationFlags.IgnoreNotTimeNested;
            chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            bool isValid = chain.Build(serverCert);
            // 检查链是否包含指定的中间证书
            bool containsSpecifiedCert = false;
            // Besides a successful build, at least one chain element must equal the embedded root
            // or intermediate.
            foreach (X509ChainElement element in chain.ChainElements)
            {
                if (collection.Contains(element.Certificate))
                {
                    containsSpecifiedCert = true;
                    break;
                }
            }
            return isValid && containsSpecifiedCert;
        }

        private static string FindResourceName(System.Reflection.Assembly assembly, string resourceFileName)
        {
            // Manifest names carry a namespace prefix, so the first name ending in the file name,
            // ignoring case, wins; the result is null when none does.
            var resourceNames = assembly.GetManifestResourceNames();
            foreach (var name in resourceNames)
            {
                if (name.EndsWith(resourceFileName, StringComparison.OrdinalIgnoreCase))
                {
                    return name;
                }
            }
            return null;
        }
        /// <summary>
        /// 从嵌入的资源加载证书
        /// </summary>
        /// <param name="resourceName"></param>
        /// <returns></returns>
        private static X509Certificate2 LoadCertificateFromResource(string resourceName)
        {
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
         
            using var stream = assembly.GetManifestResourceStream(resourceName); 
            // A resource that cannot be found yields null.
            if (stream == null)
            { 
                return null;
            }
            // The whole resource is read into a buffer of its length and parsed as one
            // certificate.
            byte[] certData = new byte[stream.Length];
            stream.Read(certData, 0, (int)stream.Length);
            return new X509Certificate2(certData);
        }

        private static string GetHashPassword(string password, string loginId)
        {
            return HashEncryptionHelper.SHA_512(HashEncryptionHelper.SHA_512(password) + loginId);
        }
    }
}
