/*
 * Decides from a device's type name and firmware version string whether the device supports VNC,
 * and returns false when either input is null or empty.
 */
using System;
using System.Linq;
using System.Data;

namespace Siemens.Welrator.Hmi.RDA.RDAWindows
{
    public partial class MainForm : BaseForm
    {
        private static bool IsDeviceTypeSupportVNC(string deviceTypeName, string deviceFWVersions)
        {
            if (string.IsNullOrEmpty(deviceTypeName) || string.IsNullOrEmpty(deviceFWVersions))
            {
                return false;
            }
            // The name is split on single spaces, and only the first two tokens are upper-cased; a
            // missing token becomes null, so its comparison fails.
            var deviceTypeSplit = deviceTypeName.Split(' ');
            var device_name = deviceTypeSplit.ElementAtOrDefault(0)?.ToUpper();
            var device_type = deviceTypeSplit.ElementAtOrDefault(1)?.ToUpper();

            // A "Smart Plus" name, in any letter case, passes without a firmware check.
            if (string.Equals(device_name, "SMART") && string.Equals(device_type, "PLUS"))
            {
                return true;
            }
            else if (string.Equals(device_name, "SMART"))
            {
                // if it is smart, we need check the fw value.
                var fw_version = deviceFWVersions.Split('.');
                // Any part that is missing or can't be parsed counts as 0.
                int.TryParse(fw_version.ElementAtOrDefault(0), out var fw_version0);
                int.TryParse(fw_version.ElementAtOrDefault(1), out var fw_version1);
                int.TryParse(fw_version.ElementAtOrDefault(2), out var fw_version2);
                // For example, "5.0.1" and "5.1" pass, while "5.0.0" and "4.9.9" fail.
                if (fw_version0 > 5 || (fw_version0 == 5 && (fw_version1 > 0 || fw_version2 >= 1)))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
