/*
 * Collects the fixed values the portal HTTP client needs. These are the portal host and port, the
 * Authorization header name, UTF-8 as the encoding for login data, a query timeout value of 15,
 * and the relative API paths under /open/api/v3/saas/pc/vpn. They also include the JSON
 * content-type header values and the x-api-version header with its value. Everything here is const
 * or static readonly, so nothing can be changed at run time.
 */
using System;
using System.Resources;
using System.Text;

namespace Siemens.Welrator.Hmi.RDA.RDACore
{
    /// <summary>
    /// 与Http与simicas交互时候的常量
    /// </summary>
    internal class SimicasHttpClientConst
    {
        /// <summary>
        /// simicas官方域名
        /// </summary>
        public const string SIMICAS_OFFICIAL_URL = "https://www.remote-portal.example";

        /// <summary>
        /// simicas官方端口
        /// </summary>
        public const string SIMICAS_OFFICIAL_PORT = "443";

        /// <summary>
        /// 身份验证请求头键值
        /// </summary>
        public const string HEADER_NAME = "Authorization";

        /// <summary>
        /// 封装
        /// </summary>
        public static readonly String SIMICAS_HEADER_TOKEN_HEADER_NAME = String.Empty;

        /// <summary>
        /// 默认的登录算法使用的字符集
        /// </summary>
        public static readonly System.Text.Encoding DO_LOGIN_ENCODER_TYPE_CONST = System.Text.Encoding.UTF8;

        /// <summary>
        /// 接口状态设置超时
        /// </summary>
        public const short TIME_OUT_QUERY_LONG = 15;

        #region API路径

        /// <summary>
        /// 查看是否开启VPN服务
        /// </summary>
        public const string GET_VPN_LIST_PATH = "/open/api/v3/saas/pc/vpn/list";

        /// <summary>
        /// 门户登录路径
        /// </summary>
        public const string LOGIN_PATH = "/open/api/v3/saas/pc/vpn/login";

        /// <summary>
        /// 门户登出路径
        /// </summary>
        public const string LOGOUT_PATH = "/open/api/v3/saas/pc/vpn/logout";

        /// <summary>
        /// 获取设备列表
        /// </summary>
        public const string DEVICE_LIST_PATH = "/open/api/v3/saas/pc/vpn/devices";

        /// <summary>
        /// 获取MQTT配置信息
        /// </summary>
        public const string MQTT_INFO_PATH = "/open/api/v3/saas/pc/vpn/configuration/mqtt";

        /// <summary>
        /// 启动VPN
        /// </summary>
        public const string VPN_START_PATH = "/open/api/v3/saas/pc/vpn/connect";

        /// <summary>
        /// 关闭VPN
        /// </summary>
        public const string VPN_CLOSE_PATH = "/open/api/v3/saas/pc/vpn/disconnect";

        /// <summary>
        /// 项目列表路径
        /// </summary>
        public const string PROJ_LIST_PATH = "/open/api/v3/saas/pc/vpn/projects";

        #endregion

        
        #region 请求头

        /// <summary>
        /// 要求上传为json格式
        /// </summary>
        public const string ENCODER_MEDIA_TYPE_JSON = "application/json";

        /// <summary>
        /// 请求头
        /// </summary>
        public const string ENCODER_CONTENT_TYPE = "Content-type";

        // HTTPS client version contorl
        public const string SIMICAS_HTTP_API_HEADER_NAME = "x-api-version";

        /// <summary>
        /// Value sent under the header named by SIMICAS_HTTP_API_HEADER_NAME. Because it is a
        /// const, every request built from it reports the same version as the v3 paths above.
        /// </summary>
        public const string SIMICAS_HTTP_API_HEADER_VALUE = "3.0";

        #endregion

        /// <summary>
        /// Fixed opening text of an account-locked message. It ends at "remaining", so any text
        /// that follows it, such as a remaining amount, has to be handled separately.
        /// </summary>
        public const string ACCOUNT_LOCK_MSG = "Account locked, remaining";
    }
}
