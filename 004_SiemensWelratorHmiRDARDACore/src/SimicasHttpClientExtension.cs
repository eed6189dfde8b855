/*
 * Helper extensions for the portal HTTP client. They encrypt a login value with the portal's RSA
 * public key, decide which callers skip relogin handling, turn arrays into value-to-index lookups,
 * and poll a URL until it answers 200 OK. The public key is stored encrypted in the
 * SimicasHttpClient resources and is decrypted with AES on every call before use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Siemens.Welrator.Hmi.RDA.RDACommon;

namespace Siemens.Welrator.Hmi.RDA.RDACore
{
    #region 辅助工具方法

    internal static class SimicasHttpClientExtension
    {
        private static System.Resources.ResourceManager RSC_MGR = new System.Resources.ResourceManager(typeof(SimicasHttpClient).FullName, typeof(SimicasHttpClient).Assembly);

        private static string AES_KEY = "<AES_KEY_PLACEHOLDER>";

        private static string AES_IV = "<AES_IV_PLACEHOLDER>";

        private static string LOGIN_KEY_ENCRYPTED = RSC_MGR.GetString("LOGIN_KEY") ?? string.Empty;
        /// <summary>
        /// Decrypts the stored key with AES_KEY and AES_IV, then imports it as Base64 DER
        /// SubjectPublicKeyInfo; the imported key replaces the size given to RSA.Create. With a
        /// 2048-bit key, OAEP SHA-256 padding limits the UTF-8 input to 256 - 2*32 - 2 = 190 bytes.
        /// Encrypting the same input twice gives different output.
        /// </summary>
        public static string EncryptStringWithSimicasKey(this string param)
        {
            string PUBLIC_KEY = AesEncryptionHelper.Decrypt(LOGIN_KEY_ENCRYPTED, AES_KEY, AES_IV);
            byte[] paramBytes = Encoding.UTF8.GetBytes(param);
            byte[] encryptedBytes;
            using (RSA rsa = RSA.Create(2048))
            {
                rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(PUBLIC_KEY), out _);
                encryptedBytes = rsa.Encrypt(paramBytes, RSAEncryptionPadding.OaepSHA256);
            }
            return Convert.ToBase64String(encryptedBytes);
        }

        private static List<string> SIMICAS_DO_NOT_RELOGIN_METHOD_LIST = new List<string>()
        {
            "Logout"
        };

        /// <summary>
        /// Exact, case-sensitive match against the list, which holds only "Logout". A caller name
        /// such as "logout" therefore returns false.
        /// </summary>
        public static bool NeedIgnoreReloginEvent(this string caller)
        {
            return SIMICAS_DO_NOT_RELOGIN_METHOD_LIST.Contains(caller);
        }

        /// <summary>
        /// 将数组转化为值为index的多个index list的典，用于查找value相同的多个值
        /// </summary>
        public static IDictionary<T, List<int>> ConvertToMultiIndexValueMap<T>(this T[] array)
        {
            IDictionary<T, List<int>> ret = new Dictionary<T, List<int>>();
            for (int i = 0; i < array.Length; i++)
            {
                T value = array[i];
                // Keeps every index of a repeated value: [a, b, a] gives a → [0, 2] and b → [1]. A
                // null element throws, because Dictionary keys cannot be null.
                if (!ret.ContainsKey(value))
                {
                    ret[value] = new List<int>();
                }
                ret[value].Add(i);
            }
            return ret;
        }

        /// <summary>
        /// 将数组转化为值为index的字典，用于查找其中值的index
        /// </summary>
        public static IDictionary<T, int> ConvertToSingleIndexValueMap<T>(this T[] array)
        {
            var ret = new Dictionary<T, int>();
            for (int i = 0; i < array.Length; i++)
            {
                var value = array[i];
                // Later duplicates overwrite earlier ones, so [a, b, a] maps a → 2 and b → 1.
                ret[value] = i;
            }
            return ret;
        }

        public static async Task<bool> IsNetworkAvailable(this string targetUrl, int timeout = 5, uint count = 10)
        {
            using (var htClient = new HttpClient() { Timeout = TimeSpan.FromSeconds(timeout) })
            {
                // Tries up to count times with no pause between attempts. Any status other than
                // 200, including other 2xx codes, counts as a failed attempt, while exceptions
                // such as timeouts are logged before the next try. With the defaults that is ten
                // attempts of up to 5 seconds each.
                for (uint i = 0; i < count; i++)
                {
                    try
                    {
                        var resp = await htClient.GetAsync(targetUrl);
                        if (resp.StatusCode == HttpStatusCode.OK)
                        {
                            return true;
                        }
                    }
                    catch (Exception e)
                    {
                        LogFileHelper.Instance.WriteRemoteUserLog(LogTypeEnum.Error, "Network check failed: " + e.Message + " " + e.StackTrace);
                    }
                }
            }
            return false;
        }
    }

    #endregion
}
