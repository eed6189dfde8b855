/*
 * Wraps SetupAPI calls for finding present devices of a setup class and changing their state.
 * GetProperty reads one registry property per enumerated device into a caller-sized array.
 * ProcessDeviceByHWIdRegistry matches a device by its location-information property through
 * hardwareIdCompare, falls back to a service-name match, then applies a DIF_PROPERTYCHANGE state
 * change through the class installer and reports whether a restart is needed. Each method opens a
 * device information set with SetupDiGetClassDevs and destroys it before returning, and every
 * struct cbSize must match the native layout for the process bitness.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;

using System.Threading; //Thread

using System.Security;
using System.IO; //FileInfo

using System.Collections; //ArrayList

using System.ServiceProcess; //ServiceController

using System.Management; //ManagementObjectSearcher

using System.Xml; //XmlTextWriter

using System.Runtime.InteropServices; //Marshal

using System.Diagnostics.Eventing.Reader; //EventLogInfo
using System.Diagnostics.Eventing; //EventLogSession


namespace DeviceSetup
{
    //class for device-detection
    class SetupApi
    {
        /// <summary>
        /// Return value of SetupDiGetClassDevs on failure, compared after a cast to IntPtr.
        /// </summary>
        private const int INVALID_HANDLE_VALUE = -1;

        /// <summary>
        /// Device-change notification and WM_DEVICECHANGE values for window or service registration
        /// with RegisterDeviceNotification.
        /// </summary>
        public const int DBT_DEVICEARRIVAL = 0x8000;
        public const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        public const int DBT_DEVTYP_DEVICEINTERFACE = 5;
        public const int DBT_DEVTYP_HANDLE = 6;
        public const int DEVICE_NOTIFY_ALL_INTERFACE_CLASSES = 4;
        public const int DEVICE_NOTIFY_SERVICE_HANDLE = 1;
        public const int DEVICE_NOTIFY_WINDOW_HANDLE = 0;
        public const int WM_DEVICECHANGE = 0x0219;
        /// <summary>
        /// Flags for SetupDiGetClassDevs; both methods here pass only DIGCF_PRESENT, so devices not
        /// currently attached are skipped.
        /// </summary>
        public const short DIGCF_PRESENT = 0x02;
        public const short DIGCF_DEVICEINTERFACE = 0x10;

        /// <summary>
        /// Property selectors for SetupDiGetDeviceRegistryProperty; the caller of GetProperty
        /// passes one of these.
        /// </summary>
        public const uint SPDRP_DEVICEDESC = 0x00;
        public const uint SPDRP_HARDWAREID = 0x01;
        public const uint SPDRP_COMPATIBLEIDS = 0x02;
        public const uint SPDRP_UNUSED0 = 0x03;
        public const uint SPDRP_SERVICE = 0x04;
        public const uint SPDRP_UNUSED1 = 0x05;
        public const uint SPDRP_UNUSED2 = 0x06;
        public const uint SPDRP_CLASS = 0x07;
        public const uint SPDRP_CLASSGUID = 0x08;
        public const uint SPDRP_DRIVER = 0x09;
        public const uint SPDRP_CONFIGFLAGS = 0x0A;
        public const uint SPDRP_MFG = 0x0B;
        public const uint SPDRP_FRIENDLYNAME = 0x0C;
        public const uint SPDRP_LOCATION_INFORMATION = 0x0D;
        public const uint SPDRP_PHYSICAL_DEVICE_OBJECT_NAME = 0x0E;
        public const uint SPDRP_CAPABILITIES = 0x0F;
        public const uint SPDRP_UI_NUMBER = 0x10;
        public const uint SPDRP_UPPERFILTERS = 0x11;
        public const uint SPDRP_LOWERFILTERS = 0x12;
        public const uint SPDRP_ADDRESS = 0x1C;
        public const uint SPDRP_BUSTYPEGUID = 0x13;

        /// <summary>
        /// Install function sent to the class installer to change device state; the DICS values
        /// below go into StateChange and the DICS_FLAG values into Scope.
        /// </summary>
        public const uint DIF_PROPERTYCHANGE = 0x12;

        public const uint DICS_ENABLE = 1;
        public const uint DICS_DISABLE = 2;
        public const uint DICS_PROPCHANGE = 3;
        public const uint DICS_START = 4;
        public const uint DICS_STOP = 5;

        public const uint DICS_FLAG_GLOBAL = 1;
        public const uint DICS_FLAG_CONFIGSPECIFIC = 2;
        public const uint DICS_FLAG_CONFIGGENERAL = 4;

        /// <summary>
        /// Bits of SP_DEVINSTALL_PARAMS.Flags; a restart or reboot bit makes
        /// ProcessDeviceByHWIdRegistry set needReboot.
        /// </summary>
        public const uint DI_NEEDRESTART = 0x80;
        public const uint DI_NEEDREBOOT = 0x100;
        public const uint DI_DISABLED = 0x800;

        public struct SP_DEVICE_INTERFACE_DATA
        {
            public Int32 cbSize;
            public System.Guid InterfaceClassGuid;
            public Int32 Flags;
            public int Reserved;
        }

        [StructLayout(LayoutKind.Sequential)]
        public class DEV_BROADCAST_DEVICEINTERFACE
        {
            public int dbcc_size;
            public int dbcc_devicetype;
            public int dbcc_reserved;
            public Guid dbcc_classguid;
            /// <summary>
            /// Holds only the first character of the variable-length name that follows the fixed
            /// header.
            /// </summary>
            public short dbcc_name;
        }

        [StructLayout(LayoutKind.Sequential)]
        public class SP_PROPCHANGE_PARAMS_CLASS
        {
            public int ClassInstallHeader_cbSize;
            public int ClassInstallHeader_InstallFunction;
            public int StateChange;
            public int Scope;
            public int HwProfile;
        }


        [StructLayout(LayoutKind.Sequential)]
        public class DEV_BROADCAST_HDR
        {
            public int dbch_size;
            public int dbch_devicetype;
            public int dbch_reserved;
        }

        /// <summary>
        /// MachineName is marshaled as a fixed 255-character Unicode buffer, matching
        /// CharSet.Unicode.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public class SP_CLASSIMAGELIST_PARAMS
        {
            public int cbSize;
            public int ImageList;
            public int Reserved;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16, ArraySubType = UnmanagedType.U1)]
            public byte[] ReservedArray;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
            public char[] MachineName;
        }


        [DllImport("kernel32", EntryPoint = "GetLastError", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern uint GetLastError();


        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr RegisterDeviceNotification(
           IntPtr hRecipient,
           IntPtr NotificationFilter,
           Int32 Flags
           );


        [DllImport("setupapi.dll")]
        public static extern IntPtr SetupDiCreateDeviceInfoList(
           ref System.Guid ClassGUID,
           Int32 hwndParent
           );

        [DllImport("setupapi.dll")]
        public static extern Int32 SetupDiDestroyDeviceInfoList(
           IntPtr DeviceInfoSet
           );


        [DllImport("setupapi.dll")]
        public static extern Int32 SetupDiEnumDeviceInfo(
           IntPtr DeviceInfoSet,
           int MemberIndex,
           ref SP_DEVINFO_DATA DeviceInfoData
           );


        [DllImport("setupapi.dll")]
        public static extern Int32 SetupDiEnumDeviceInterfaces(
           IntPtr DeviceInfoSet,
           Int32 DeviceInfoData,
           ref System.Guid ClassGuid,
           Int32 MemberIndex,
           ref SP_DEVICE_INTERFACE_DATA DeviceInterfaceData
           );


        [DllImport("setupapi.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SetupDiGetClassDevs(
           ref System.Guid ClassGuid,
           string Enumerator,
           Int32 hwndParent,
           Int32 Flags
           );

        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern Boolean SetupDiGetDeviceInterfaceDetail(
            IntPtr DeviceInfoSet,
            ref SP_DEVICE_INTERFACE_DATA DeviceInterfaceData,
            ref SP_DEVICE_INTERFACE_DETAIL_DATA DeviceInterfaceDetailData,
            uint DeviceInterfaceDetailDataSize,
            out uint RequiredSize,
            ref SP_DEVINFO_DATA DeviceInfoData
            );

        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern Boolean SetupDiGetDeviceRegistryProperty(
            IntPtr DeviceInfoSet,
            ref SP_DEVINFO_DATA DeviceInfoData,
            uint Property,
            out Int32 PropertyRegDataType,
            Byte[] PropertyBuffer,
            uint PropertyBufferSize,
            out Int32 RequiredSize
            );


        [DllImport("user32.dll")]
        public static extern Boolean UnregisterDeviceNotification(
            IntPtr hHandle
            );

        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern Boolean SetupDiSetClassInstallParams(
           IntPtr DeviceInfoSet,
           ref SP_DEVINFO_DATA DeviceInfoData,
           ref SP_PROPCHANGE_PARAMS ClassInstallParams,
           Int32 ClassInstallParamsSize
           );


        [DllImport("setupapi.dll", EntryPoint = "SetupDiGetClassInstallParamsW", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern Boolean SetupDiGetClassInstallParams(
           IntPtr DeviceInfoSet,
           ref SP_DEVINFO_DATA DeviceInfoData,
           ref SP_PROPCHANGE_PARAMS ClassInstallParams,
           Int32 ClassInstallParamsSize,
           ref Int32 RequiredSize
           );


        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern Boolean SetupDiCallClassInstaller(
           UInt32 InstallFunction,
           IntPtr DeviceInfoSet,
           ref SP_DEVINFO_DATA DeviceInfoData
           );





        [DllImport("setupapi.dll", EntryPoint = "SetupDiGetDeviceInstallParamsA", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern Boolean SetupDiGetDeviceInstallParams(
           IntPtr DeviceInfoSet,
           ref SP_DEVINFO_DATA DeviceInfo_Data,
           ref SP_DEVINSTALL_PARAMS DevInstallParams
           );

        // STRUCTS as defined in SETUPAPI.H

        public struct SP_DEVINFO_DATA
        {
            /// <summary>
            /// Set to the native size before each call: 28 with 4-byte pointers (4 + 16 + 4 + 4),
            /// 32 with 8-byte pointers. The two trailing int fields make the managed struct 32
            /// bytes, so there is room in both cases.
            /// </summary>
            public int cbSize;
            public System.Guid ClassGuid;
            public Int32 DevInst;
            public int Reserved;
            public int Reserved2;
        }

        public struct SP_DEVICE_INTERFACE_DETAIL_DATA
        {
            public uint cbSize;
            /// <summary>
            /// DevicePath is a fixed 256-character inline buffer, so longer paths cannot fit.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string DevicePath;
        }

        public struct SP_CLASSINSTALL_HEADER
        {
            public int cbSize;
            public uint InstallFunction;
        }

        /// <summary>
        /// Passed as one block to SetupDiSetClassInstallParams; ClassInstallHeader.cbSize is the
        /// header size only, while the size argument is the whole struct.
        /// </summary>
        public struct SP_PROPCHANGE_PARAMS
        {
            public SP_CLASSINSTALL_HEADER ClassInstallHeader;
            public uint StateChange;
            public uint Scope;
            public uint HwProfile;
        }

        public struct SP_DEVINSTALL_PARAMS
        {
            public uint cbSize;
            public uint Flags;
            /// <summary>
            /// Data pads the struct to 4 + 4 + 312 = 320 bytes, covering the largest cbSize that
            /// ProcessDeviceByHWIdRegistry sets.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 312)]
            public byte[] Data;
        }

        /// <summary>
        /// Walks every present device of the class until enumeration fails and stores the property
        /// read at index i into stringArray[i]. Slots for devices whose read fails are left
        /// untouched, and devices beyond the array length are skipped. Returns true if at least one
        /// read succeeded, even if no slot was filled.
        /// </summary>
        public bool GetProperty(System.Guid classGUID, uint property, ref string[] stringArray)
        {
            bool lSuccess = false;

            IntPtr DevInfo = SetupDiGetClassDevs(ref classGUID, null, 0, DIGCF_PRESENT);
            if (DevInfo == (IntPtr)INVALID_HANDLE_VALUE)
                return false;

            bool bError = false;

            lSuccess = false;

            int lIndex = 0;
            do
            {
                SP_DEVINFO_DATA DeviceInfoData = new SP_DEVINFO_DATA();
                DeviceInfoData.cbSize = (IntPtr.Size == 4) ? 28 : 32;

                int lRC;

                // A zero result ends the loop after this pass; it is the normal way the
                // enumeration stops once the index passes the last device.
                if (SetupDiEnumDeviceInfo(DevInfo,
                    lIndex,
                    ref DeviceInfoData) == 0)
                {
                    GetLastError();
                    bError = true;
                }
                else
                {
                    Int32 RegType;

                    // The property is read into a fixed 512-byte buffer; the required size
                    // returned in lRC is not checked.
                    Byte[] RegData = new Byte[512];

                    if (SetupDiGetDeviceRegistryProperty(DevInfo, ref DeviceInfoData, property, out RegType, RegData, 512, out lRC))
                    {
                        if (lIndex < stringArray.GetLength(0))
                            stringArray[lIndex] = SharedMemory.GetStringFromByteArrayUnicode(RegData, 0);

                        lSuccess = true;
                    }
                }


                lIndex += 1;
            } while (bError == false);

            SetupDiDestroyDeviceInfoList(DevInfo);

            return lSuccess;
        }



        /// <summary>
        /// Returns false when the class cannot be opened or no device matches; otherwise it returns
        /// the result of the last SetupAPI step. needReboot is only ever set to true, so the caller
        /// must start it at false.
        /// </summary>
        public bool ProcessDeviceByHWIdRegistry(System.Guid classGuid, string hardwareId, string serviceName, uint action, ref bool needReboot)
        {
            bool bRes = false;

            IntPtr deviceInfoSet = SetupApi.SetupDiGetClassDevs(ref classGuid, null, 0, SetupApi.DIGCF_PRESENT);
            if (deviceInfoSet == (IntPtr)INVALID_HANDLE_VALUE)
                return false;



            SetupApi.SP_DEVINFO_DATA devInfoData = new SetupApi.SP_DEVINFO_DATA();

            if (IntPtr.Size == 4)
            {
                devInfoData.cbSize = 28;
            }
            else
            {
                devInfoData.cbSize = 32;/*(24+(2*sizeof(ULONG_PTR)));*/
            }

            int index = 0;
            bool deviceFound = false;


            string lHardwareID;
            int lRC;
            int lSize;

            Byte[] lRegData = new Byte[512];


            // First pass: compares each device's SPDRP_LOCATION_INFORMATION with hardwareId using
            // hardwareIdCompare. Devices whose read fails or gives null are skipped.
            for (; ; )
            {

                if (SetupDiEnumDeviceInfo(deviceInfoSet,
                            index,
                            ref devInfoData) == 0)
                {
                    GetLastError();
                    break;
                }
                else
                {
                    if (SetupDiGetDeviceRegistryProperty(deviceInfoSet, ref devInfoData, SPDRP_DRIVER, out lRC, lRegData, 512, out lSize))
                    {
                        SharedMemory.GetStringFromByteArrayUnicode(lRegData, 0);
                    }

                    if (SetupDiGetDeviceRegistryProperty(deviceInfoSet, ref devInfoData, SPDRP_SERVICE, out lRC, lRegData, 512, out lSize))
                    {
                        SharedMemory.GetStringFromByteArrayUnicode(lRegData, 0);
                    }

                    if (SetupDiGetDeviceRegistryProperty(deviceInfoSet, ref devInfoData, SPDRP_DEVICEDESC, out lRC, lRegData, 512, out lSize))
                    {
                        SharedMemory.GetStringFromByteArrayUnicode(lRegData, 0);
                    }

                    if (SetupDiGetDeviceRegistryProperty(deviceInfoSet, ref devInfoData, SPDRP_LOCATION_INFORMATION, out lRC, lRegData, 512, out lSize))
                    {
                        lHardwareID = SharedMemory.GetStringFromByteArrayUnicode(lRegData, 0);

                        if (lHardwareID == null)
                        {
                            index++;
                            continue;
                        }

                        if (hardwareIdCompare(lHardwareID, hardwareId))
                        {
                            deviceFound = true;
                            break;
                        }
                    }
                }

                index++;
            }


            // Second pass, only when the first found nothing and a service name is given: matches
            // SPDRP_SERVICE ignoring case. devInfoData keeps the matching device for the steps
            // below.
            if (!deviceFound && serviceName != null)
            {
                index = 0;
                string deviceServiceName;

                for (; ; )
                {

                    if (SetupDiEnumDeviceInfo(deviceInfoSet,
                                index,
                                ref devInfoData) == 0)
                    {
                        GetLastError();
                        break;
                    }
                    else
                    {
                        if (SetupDiGetDeviceRegistryProperty(deviceInfoSet, ref devInfoData, SPDRP_SERVICE, out lRC, lRegData, 512, out lSize))
                        {
                            deviceServiceName = SharedMemory.GetStringFromByteArrayUnicode(lRegData, 0);

                            if (deviceServiceName == null)
                            {
                                index++;
                                continue;
                            }

                            if (deviceServiceName.Equals(serviceName, StringComparison.CurrentCultureIgnoreCase))
                            {
                                deviceFound = true;
                                break; //HW found!
                            }
                        }
                    }

                    index++;
                }
            }


            if (deviceFound)
            {
                SetupApi.SP_PROPCHANGE_PARAMS propChangeParams = new SetupApi.SP_PROPCHANGE_PARAMS();

                // Builds a property-change request: action is one of the DICS state values, for
                // example DICS_DISABLE (2), and HwProfile 0 selects the current hardware profile.
                propChangeParams.ClassInstallHeader.cbSize = Marshal.SizeOf(typeof(SetupApi.SP_CLASSINSTALL_HEADER));
                propChangeParams.ClassInstallHeader.InstallFunction = SetupApi.DIF_PROPERTYCHANGE;
                propChangeParams.StateChange = action;
                propChangeParams.Scope = SetupApi.DICS_FLAG_GLOBAL;
                propChangeParams.HwProfile = 0;


                int paramsSize = Marshal.SizeOf(propChangeParams);


                bRes = SetupApi.SetupDiSetClassInstallParams(deviceInfoSet,
                                          ref devInfoData,
                                          ref propChangeParams,
                                          paramsSize);

                // The parameters are set first with global scope and then with config-specific
                // scope; both calls must succeed before the class installer runs.
                if (bRes)
                {
                    propChangeParams.Scope = SetupApi.DICS_FLAG_CONFIGSPECIFIC;

                    bRes = SetupApi.SetupDiSetClassInstallParams(deviceInfoSet,
                                                        ref devInfoData,
                                                        ref propChangeParams,
                                                        paramsSize);

                    if (bRes)
                    {

                        bRes = SetupApi.SetupDiCallClassInstaller(SetupApi.DIF_PROPERTYCHANGE,
                                                                    deviceInfoSet,
                                                                    ref devInfoData);
                        if (bRes)
                        {
                            SetupApi.SP_DEVINSTALL_PARAMS lDeviceInstallParams = new SetupApi.SP_DEVINSTALL_PARAMS();

                            // Native sizes of the ANSI SP_DEVINSTALL_PARAMS for 32-bit and 64-bit
                            // processes; the call fails if cbSize does not match.
                            if (IntPtr.Size == 4)
                            {
                                lDeviceInstallParams.cbSize = 296;
                            }
                            else
                            {
                                lDeviceInstallParams.cbSize = 320;
                            }


                            bRes = SetupApi.SetupDiGetDeviceInstallParams(deviceInfoSet,
                                                                            ref devInfoData,
                                                                            ref lDeviceInstallParams);

                            if (bRes)
                            {
                                // Either restart bit is enough to ask the caller for a reboot.
                                if ((lDeviceInstallParams.Flags & (SetupApi.DI_NEEDRESTART | SetupApi.DI_NEEDREBOOT)) > 0)
                                    needReboot = true;
                            }
                        }
                    }
                }
            }


            GetLastError();
            SetupDiDestroyDeviceInfoList(deviceInfoSet);


            return bRes;
        }

        /// <summary>
        /// Splits both strings on commas and compares them part by part, looking only at the text
        /// from the last backslash of each part, backslash included. Example: "A\X,B\1" and
        /// "C\X,D\1" both reduce to "\X" and "\1", so the result is true.
        /// </summary>
        public bool hardwareIdCompare(string sourceHardwareID, string destinationHardwareID)
        {
            string[] sourceIdArray = sourceHardwareID.Split(',');
            string[] destinationIdArray = destinationHardwareID.Split(',');

            // Both strings need at least two comma-separated parts. If the destination has more
            // parts than the source, the extras are ignored; if it has fewer, the result is false.
            if (sourceIdArray.GetLength(0) < 2 || destinationIdArray.GetLength(0) < 2)
                return false;

            int lStartIndex;

            for (int loop = 0; loop < sourceIdArray.GetLength(0); loop++)
            {
                if (loop >= destinationIdArray.GetLength(0))
                    return false;

                // A part without a backslash makes the whole comparison false.
                lStartIndex = sourceIdArray[loop].LastIndexOf(@"\");
                if (lStartIndex == -1)
                    return false;
                sourceIdArray[loop] = sourceIdArray[loop].Substring(lStartIndex);

                lStartIndex = destinationIdArray[loop].LastIndexOf(@"\");
                if (lStartIndex == -1)
                    return false;
                destinationIdArray[loop] = destinationIdArray[loop].Substring(lStartIndex);

                // The comparison is exact and case-sensitive, unlike the service-name match in
                // ProcessDeviceByHWIdRegistry.
                if (sourceIdArray[loop] != destinationIdArray[loop])
                    return false;

            }

            return true;
        }

    }
}
