/*
 * Holds composite format strings for remote-access login log messages: {0} takes the user name,
 * and in LOGIN_FAILED {1} takes the failure detail.
 */
using System;

namespace Siemens.Welrator.Hmi.RDA.RDACore
{
    public class LogMessageConst
    {
        public static readonly String LOGIN_SUCCESS = "User({0}) login remote access successfully.";
        public static readonly String LOGIN_FAILED = "User({0}) login remote access fialed.{1}";
        public static readonly String LOGIN_REPEATED = "User({0} has logined on other client.)";
    }
}
