using System.Collections.Generic;

namespace Siemens.Welrator.Hmi.RDA.RDACommon
{
    /// <summary>
    /// Extension methods are callable on a null reference, so null counts as empty here instead of
    /// throwing.
    /// </summary>
    public static class CommonExtension
    {
        /// <summary>
        /// 判断集合是否是 null Or Empty
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="coll"></param>
        /// <returns></returns>
        public static bool IsNullOrEmpty<T>(this ICollection<T> coll)
        {
            // Null and a zero count both return true.
            return coll == null || coll.Count == 0;
        }

        /// <summary>
        /// 判断集合是否不是 null Or Empty
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="coll"></param>
        /// <returns></returns>
        public static bool IsNotNullOrEmpty<T>(this ICollection<T> coll)
        {
            return coll != null && coll.Count > 0;
        }

        public static void WriteLog(this log4net.ILog logWriter, LogTypeEnum logType, string message)
        {
            // Error is enabled whenever Info or Warn is; each call below still checks its own level.
            if (logWriter.IsErrorEnabled)
            {
                switch (logType)
                {
                    case LogTypeEnum.Info:
                        logWriter.Info(message);
                        break;
                    case LogTypeEnum.Warning:
                        logWriter.Warn(message);
                        break;
                    case LogTypeEnum.Error:
                        logWriter.Error(message);
                        break;
                    // Any value outside the three members is written at Info.
                    default:
                        logWriter.Info(message);
                        break;
                }
            }
        }
    }    
}
