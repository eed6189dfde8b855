/*
 * ActionErrorCode gives the reason an action failed, with NoError as zero; ActionStatus marks
 * success as 1 and failure as -1.
 */
using System;

namespace Siemens.Welrator.Hmi.RDA.Passthrough.Library.Enums
{
    public enum ActionErrorCode
    {
        NoError,                    // 执行成功
        GeneralError,               // 通用错误
        InvalidParameter,           // 无效参数
        InvalidOperation,           // 无效操作
        Timeout,                    // 超时
        Exception,                  // 异常
        ConnectRefuse               // 连接拒绝
    }

    public enum ActionStatus
    {
        Fail = -1,
        Success = 1
    }
}
