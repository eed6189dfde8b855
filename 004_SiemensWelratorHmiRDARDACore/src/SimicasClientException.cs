/*
 * Defines the exception raised for failures in the portal HTTP and MQTT calls and in the VPN
 * setup. Each exception carries a SimicasExceptionTypeEnum category, which defaults to OtherError,
 * and an ErrorCode that only the (int, string) constructor sets. An exception built from a
 * category alone uses the enum name as its message, and that name also serves as a resource key
 * for the localized text. The nested Instance struct, reached through the static
 * SIMICAS_EXCEPTION, prebuilds one exception per category so callers can throw a shared object.
 * Catch blocks such as the one in ValidateVPNCert tell these exceptions apart by ExceptionType.
 */
using Siemens.Welrator.Hmi.RDA.RDACommon;
using System;
using System.Resources;

namespace Siemens.Welrator.Hmi.RDA.RDACore
{
    #region exception definition

    /// <summary>SIMICAS API接口相关的异常</summary>
    internal class SimicasClientException : Exception, ICustomException
    {
        /// <summary>
        /// 异常类型
        /// </summary>
        private SimicasExceptionTypeEnum exceptionType;
        /// <summary>
        /// This property can be set after construction, so a caught exception can be given a new
        /// category. Callers that branch on the kind of failure read this value, not the message.
        /// </summary>
        public SimicasExceptionTypeEnum ExceptionType
        {
            get { return exceptionType; }
            set { exceptionType = value; }
        }
        /// <summary>
        /// 错误码，API调用特有的
        /// </summary>
        private int errorCode;
        /// <summary>
        /// Stays 0 for every constructor except the one that takes an error code, so 0 here does
        /// not by itself mean the portal returned code 0.
        /// </summary>
        public int ErrorCode { get { return errorCode; } }
        /// <summary>
        /// 指定异常类型构造（使用枚举string做log目的）
        /// </summary>
        /// <param name="type"></param>
        public SimicasClientException(SimicasExceptionTypeEnum type) : base(type.ToString()) { this.ExceptionType = type; }
        /// <summary>
        /// 带自定义message的异常构造
        /// </summary>
        /// <param name="message">自定义message</param>
        public SimicasClientException(string message) : base(message) { this.ExceptionType = SimicasExceptionTypeEnum.OtherError; }
        /// <summary>
        /// Simicas API调用异常构造
        /// </summary>
        /// <param name="errorCode">Simicas定义的errorcode</param>
        /// <param name="message">异常信息</param>
        public SimicasClientException(int errorCode, string message) : base(message) { this.errorCode = errorCode; this.ExceptionType = SimicasExceptionTypeEnum.OtherError; }
        /// <summary>
        /// 默认构造
        /// </summary>
        public SimicasClientException() : base(SimicasExceptionTypeEnum.OtherError.ToString()) { this.ExceptionType = SimicasExceptionTypeEnum.OtherError; }

        /// <summary>
        /// 带自定义异常构造
        /// </summary>
        /// <param name="reason">异常信息</param>
        /// <param name="message">异常</param>
        public SimicasClientException(string message, SimicasExceptionTypeEnum reason) : base(message) { this.ExceptionType = reason; }

        /// <summary>
        /// 带自定义异常构造
        /// </summary>
        /// <param name="reason">异常信息</param>
        /// <param name="message">异常</param>
        /// <param name="innerException">内部异常</param>
        public SimicasClientException(string message, Exception innerException, SimicasExceptionTypeEnum reason) : base(message, innerException) { this.ExceptionType = reason; }

        /// <summary>异常类型重写</summary>
        public override string ToString()
        {
            // Appends the category on its own line after the standard exception text. For example,
            // the type, message and stack trace are followed by " ExceptionType: NetworkError".
            return base.ToString() + Environment.NewLine + " ExceptionType: " + ExceptionType.ToString();
        }

        /// <summary>
        /// Simicas异常相关的日志会将这些信息写入日志文件，备调试甚至在界面展示
        /// </summary>
        /// <returns></returns>
        public string GetOutputMessage()
        {
            // Builds a five-line text for logs and on-screen display. Stack Trace stays empty
            // until the exception has been thrown, and a missing inner exception is written as
            // "None". For example, an unthrown new SimicasClientException(401, "denied") starts
            // with "SimicasClientException Errorcode: 401" and then "Error Message: denied".
            return $"SimicasClientException Errorcode: {ErrorCode}\n" +
                $"Error Message: {this.Message}\n" +
                $"Source: {this.Source}\n" +
                $"Stack Trace: {this.StackTrace}\n" +
                $"Inner Exception: {this.InnerException?.ToString() ?? "None"}";
        }
        #endregion

        #region resource manager
        /// <summary>
        /// 错误提醒使用的资源管理器
        /// </summary>
        public static ResourceManager EXCEPTION_MSG_MANAGER = new ResourceManager(typeof(SimicasClientException).FullName, typeof(SimicasClientException).Assembly);

        /// <summary>
        /// 错误码resx
        /// </summary>
        public static ResourceManager ERROR_CODE_MANAGER = new ResourceManager(typeof(SimicasErrorCodeEnum).FullName, typeof(SimicasErrorCodeEnum).Assembly);
        #endregion

        /// <summary>
        /// 异常实例，可以代替new使用statical simicas client exception引用
        /// </summary>
        public static Instance SIMICAS_EXCEPTION = new Instance();
        /// <summary>
        /// 错误信息没有变化的exception定义
        /// </summary>
#pragma warning disable
        internal struct Instance
        {
            /// <summary>
            /// One shared instance per category, each with the category name as its message and
            /// ErrorCode 0. Throwing it from different places reuses the same object.
            /// </summary>
            public SimicasClientException OtherError;
            public SimicasClientException InvalidSimicasCert;
            public SimicasClientException SimicasCertDateInvalid;
            public SimicasClientException GetMqttInfoFail;
            public SimicasClientException GetVpnInfoFail;
            public SimicasClientException VpnOpenFail;
            public SimicasClientException VpnOpenFailDueToInvalidConfig;
            public SimicasClientException VpnOpenFailDueToStartProcessFail;
            public SimicasClientException HttpApiError;
            public SimicasClientException DeviceCanNotUseVpn;
            public SimicasClientException MqttServerFail;
            public SimicasClientException MqttHostAnalysisFail;
            public SimicasClientException MqttMsgInvalid;
            public SimicasClientException MqttSubscribeFail;
            public SimicasClientException MqttMsgProcessFail;
            public SimicasClientException DeviceOfflineOrNoMqttAcl;
            public SimicasClientException OpenVpnNotInstall;
            public SimicasClientException OpenVpnCertInvalid;
            public SimicasClientException GetDeviceStatusFail;
            public SimicasClientException SimicasResponseInvalid;
            public SimicasClientException UserCancelLogin;
            public SimicasClientException AesEncryptFailWithInvalidKey;
            public SimicasClientException AesDecryptFailWithInvalidKey;
            public SimicasClientException AesEncryptFailWithInvalidVector;
            public SimicasClientException AesDecryptFailWithInvalidVector;
            public SimicasClientException AesEncryptFailWithInvalidInput;
            public SimicasClientException AesDecryptFailWithInvalidInput;
            /// <summary>
            /// A new category needs both a field here and a matching assignment in the constructor
            /// below; otherwise the field stays null.
            /// </summary>
            public SimicasClientException NetworkError;
#pragma warning restore
            /// <summary>
            /// Runs when the struct is created with new Instance(), as SIMICAS_EXCEPTION is. A
            /// default(Instance) would skip this constructor and leave every field null.
            /// </summary>
            public Instance()
            {
                // Each field uses the category-only constructor, so the message equals the enum
                // name, for example "NetworkError". ValidateVPNCert uses that same string as the
                // key to look up the localized text.
                this.OtherError = new SimicasClientException(SimicasExceptionTypeEnum.OtherError);
                this.InvalidSimicasCert = new SimicasClientException(SimicasExceptionTypeEnum.InvalidSimicasCert);
                this.SimicasCertDateInvalid = new SimicasClientException(SimicasExceptionTypeEnum.SimicasCertDateInvalid);
                this.GetMqttInfoFail = new SimicasClientException(SimicasExceptionTypeEnum.GetMqttInfoFail);
                this.GetVpnInfoFail = new SimicasClientException(SimicasExceptionTypeEnum.GetVpnInfoFail);
                this.VpnOpenFail = new SimicasClientException(SimicasExceptionTypeEnum.VpnOpenFail);
                this.VpnOpenFailDueToInvalidConfig = new SimicasClientException(SimicasExceptionTypeEnum.VpnOpenFailDueToInvalidConfig);
                this.VpnOpenFailDueToStartProcessFail = new SimicasClientException(SimicasExceptionTypeEnum.VpnOpenFailDueToStartProcessFail);
                this.HttpApiError = new SimicasClientException(SimicasExceptionTypeEnum.HttpApiError);
                this.DeviceCanNotUseVpn = new SimicasClientException(SimicasExceptionTypeEnum.DeviceCanNotUseVpn);
                this.MqttServerFail = new SimicasClientException(SimicasExceptionTypeEnum.MqttServerFail);
                this.MqttHostAnalysisFail = new SimicasClientException(SimicasExceptionTypeEnum.MqttHostAnalysisFail);
                this.MqttMsgInvalid = new SimicasClientException(SimicasExceptionTypeEnum.MqttMsgInvalid);
                this.MqttSubscribeFail = new SimicasClientException(SimicasExceptionTypeEnum.MqttSubscribeFail);
                this.MqttMsgProcessFail = new SimicasClientException(SimicasExceptionTypeEnum.MqttMsgProcessFail);
                this.DeviceOfflineOrNoMqttAcl = new SimicasClientException(SimicasExceptionTypeEnum.DeviceOfflineOrNoMqttAcl);
                this.OpenVpnNotInstall = new SimicasClientException(SimicasExceptionTypeEnum.OpenVpnNotInstall);
                this.OpenVpnCertInvalid = new SimicasClientException(SimicasExceptionTypeEnum.OpenVpnCertInvalid);
                this.GetDeviceStatusFail = new SimicasClientException(SimicasExceptionTypeEnum.GetDeviceStatusFail);
                this.SimicasResponseInvalid = new SimicasClientException(SimicasExceptionTypeEnum.SimicasResponseInvalid);
                this.UserCancelLogin = new SimicasClientException(SimicasExceptionTypeEnum.UserCancelLogin);
                // The six AES fields separate failures by direction (encrypt or decrypt) and by
                // which input was rejected: the key, the vector or the data.
                this.AesEncryptFailWithInvalidKey = new SimicasClientException(SimicasExceptionTypeEnum.AesEncryptFailWithInvalidKey);
                this.AesDecryptFailWithInvalidKey = new SimicasClientException(SimicasExceptionTypeEnum.AesDecryptFailWithInvalidKey);
                this.AesEncryptFailWithInvalidVector = new SimicasClientException(SimicasExceptionTypeEnum.AesEncryptFailWithInvalidVector);
                this.AesDecryptFailWithInvalidVector = new SimicasClientException(SimicasExceptionTypeEnum.AesDecryptFailWithInvalidVector);
                this.AesEncryptFailWithInvalidInput = new SimicasClientException(SimicasExceptionTypeEnum.AesEncryptFailWithInvalidInput);
                this.AesDecryptFailWithInvalidInput = new SimicasClientException(SimicasExceptionTypeEnum.AesDecryptFailWithInvalidInput);
                this.NetworkError = new SimicasClientException(SimicasExceptionTypeEnum.NetworkError);
            }
        }
    }
}
