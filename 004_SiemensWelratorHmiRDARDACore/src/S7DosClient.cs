using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Siemens.Welrator.Hmi.RDA.RDACommon;
using Siemens.Welrator.Hmi.Utah.S7DosWrapper;

namespace Siemens.Welrator.Hmi.RDA.RDACore
{
  public class S7DosClient
  {
    public const string COMPANY_NAME = "Siemens";
    public const string DISPLAY_DEVICE_TYPE = "Smart HMI";
    /// <summary>
    /// Created lazily on first access to Instance and shared by all callers, so the handle
    /// dictionary is shared as well.
    /// </summary>
    private static S7DosClient instance;
    private const string SMART_PLUS_DEVICE_PREFIX = "Smart Plus";
    private const string SMART_DEVICE_PREFIX = "Smart";
    
    /// <summary>
    /// Maps adapter name to the handle returned by S7db_open. Each per-adapter method looks its
    /// adapter up here first and returns false or an empty list when it is absent. Entries are
    /// added only on a successful open and removed or cleared by CloseS7DosDB.
    /// </summary>
    private Dictionary<string, IntPtr> rhs7dosList;
    
    // Define version boundary conditions
    private static readonly System.Version MinVncSmartVersion = new System.Version(5, 0, 1, 0);

    private S7DosClient()
    {
      rhs7dosList = new Dictionary<string, IntPtr>();
    }

    public static S7DosClient Instance
    {
      get
      {
        if (instance == null)
        {
          instance = new S7DosClient();
        }
        return instance;
      }
    }

    /// <summary>
    /// Asks for adapter indices 0, 1, 2 and so on until the native enumeration fails. Indices that
    /// succeed but are not MSTCP devices give an empty name and are skipped without ending the
    /// loop. For example, if indices 0 and 2 are MSTCP and index 1 is not, the result holds two
    /// names and the loop stops at index 3.
    /// </summary>
    public List<string> GetNIC()
    {
      List<string> adapters = new List<string>();
      S7DosError result = S7DosError.S7DOS_e_Success;
      int index = 0;
      while (result.Equals(S7DosError.S7DOS_e_Success))
      {
        string adapter;
        result = GetNIC(index, out adapter);
        if (!string.IsNullOrEmpty(adapter))
        {
          adapters.Add(adapter);
        }
        index++;
      }
      return adapters;
    }

    /// <summary>
    /// Opens or reopens the adapter's handle, then runs discovery on a worker thread. If the open
    /// fails, an empty list is returned and no discovery is attempted.
    /// </summary>
    public async Task<List<LocalDevice>> GetLocalDevicesFromAdapter(string adapter)
    {
      bool isSuccess = await Instance.SetS7DosConnectionAsync(adapter);
      return isSuccess ? Task.Run(() => GetAccessibleDevices(adapter)).Result : new List<LocalDevice>();
    }


    public async Task<bool> SetS7DosConnectionAsync(string adapter)
    {
      S7DosError result = await AsyncSetS7DosConnection(adapter);
      return S7DosError.S7DOS_e_Success.Equals(result);
    }

    /// <summary>
    /// When the adapter has a handle, only that handle is closed and removed, and the result
    /// reflects the native return code. For any other name, including one never opened, every
    /// stored handle is closed, the dictionary is emptied and true is returned. An exception is
    /// logged and gives false.
    /// </summary>
    [System.Security.SecurityCritical]
    public bool CloseS7DosDB(string adapter)
    {
      try
      {
        if (rhs7dosList.ContainsKey(adapter))
        {
          bool closed = S7DosFuncs.S7db_close(rhs7dosList[adapter], IntPtr.Zero, IntPtr.Zero) == 0;
          rhs7dosList.Remove(adapter);
          return closed;
        }
        foreach (KeyValuePair<string, IntPtr> keyValuePair in rhs7dosList)
          S7DosFuncs.S7db_close(keyValuePair.Value, IntPtr.Zero, IntPtr.Zero);
        rhs7dosList.Clear();
      }
      catch (Exception ex)
      {
        string message = "Close s7dos error: " + ex.Message + " " + ex.StackTrace;
        LogFileHelper.Instance.WriteLocalLog(LogTypeEnum.Error, message);
        return false;
      }
      return true;
    }

    private Task<S7DosError> AsyncSetS7DosConnection(string nic)
    {
      return Task.Run((() => SetS7DosConnection(nic)));
    }

    [System.Security.SecurityCritical]
    private S7DosError GetNIC(int index, out string nicName)
    {
      // Passed by reference as the capacity of the name buffer. The native call may update it.
      int requiredLen = 259;
      int resultCode = -1;
      bool isMatchMSTCP = false;
      string name = string.Empty;
      try
      {
        resultCode = S7DosFuncs.LogDeviceGetEnum("H1", index, ref name, ref requiredLen);
        if (resultCode == 0)
        {
          int deviceIdLen = 200;
          string deviceID = null;
          if (S7DosFuncs.LogDeviceGetValue(name, "DeviceID", ref deviceID, ref deviceIdLen) == 0)
          { 
            isMatchMSTCP = deviceID.Equals("MSTCP");
          }
        }
      }
      catch (Exception ex)
      {
        string message = "Get network adapters error: " + ex.Message + " " + ex.StackTrace;
        LogFileHelper.Instance.WriteLocalLog(LogTypeEnum.Error, message);
      }
      nicName = isMatchMSTCP ? name : string.Empty;
      return resultCode != 0 ? S7DosError.S7DOS_e_Fail : S7DosError.S7DOS_e_Success;
    }

    [System.Security.SecurityCritical]
    private S7DosError SetS7DosConnection(string nic)
    {
      int result = 0;
      S7DosStruct.TARGET_OBJ targetObj = new S7DosStruct.TARGET_OBJ
      {
        db_obj_typ = 7,
        device_str = Environment.Is64BitProcess ? Marshal.StringToHGlobalUni(nic) : Marshal.StringToHGlobalAnsi(nic),
        address_ex_ptr = IntPtr.Zero
      };
      S7DosStruct.DB_INFO_BLK Information = new S7DosStruct.DB_INFO_BLK()
      {
        plc = {
          legitimation_state = 0,
          max_pdu_size = 0
        }
      };
      int size = Marshal.SizeOf<S7DosStruct.DB_INFO_BLK>(Information);
      IntPtr handle = IntPtr.Zero;
      if (rhs7dosList.ContainsKey(nic))
        CloseS7DosDB(nic);
      try
      {   // db_mode 88H: S7 and test and commission communication
        result = S7DosFuncs.S7db_open(IntPtr.Zero, IntPtr.Zero, 0, ref targetObj, ref handle, ref Information, 0x88);
        // The handle is stored only on a 0 return. A failed open leaves the adapter absent from
        // the dictionary, so later per-adapter calls return early.
        if (result == 0)
          rhs7dosList[nic] = handle;
      }
      catch (Exception ex)
      {
        string message = String.Format("Open s7dos({0}) error: {1} {2}", nic, ex.Message, ex.StackTrace);
        LogFileHelper.Instance.WriteLocalLog(LogTypeEnum.Error, message);
      }
      finally
      {
        Marshal.FreeHGlobal(targetObj.device_str);
      }
      return result != 0 ? S7DosError.S7DOS_e_Fail : S7DosError.S7DOS_e_Success;
    }

    private List<LocalDevice> GetAccessibleDevices(string adapter)
    {
      return GetLifeLists(adapter);
    }

    [System.Security.SecurityCritical]
    private List<LocalDevice> GetLifeLists(string adapter)
    {
      if (!rhs7dosList.ContainsKey(adapter)) return new List<LocalDevice>();

      IntPtr db_handle = rhs7dosList[adapter];
      List<LocalDevice> deviceProps = new List<LocalDevice>();

      S7DosStruct.S7IE_REQ_Identify reqIdentify = new S7DosStruct.S7IE_REQ_Identify();
      S7DosStruct.S7IE_RES_Identify resIdentify = new S7DosStruct.S7IE_RES_Identify();

      const uint length_of_mac_address = 6;
      uint length_return = 0;
      const byte filter_byte = 255;
      // The request buffer is the struct size plus 260 extra bytes. TypeConverter.StructToIntPtr
      // allocates unmanaged memory of the given length, which the inner finally frees.
      int length_req = Marshal.SizeOf<S7DosStruct.S7IE_REQ_Identify>(default) + 260;
      reqIdentify.LengthOfMACAddress = length_of_mac_address;
      // The six-byte MAC field is filled with 255 in every byte and passed with no filters.
      reqIdentify.MACAddress = Enumerable.Repeat(filter_byte, 6).ToArray();
      reqIdentify.CountOfFilters = 0;

      const int max_nodes = 2048;
      // The response buffer has room for 2048 node entries plus two bytes, and its size is passed
      // to the native call as the limit.
      int length_res = 2 + Marshal.SizeOf<S7DosStruct.CD7NODESTRUCT>(default) * max_nodes;

      try
      {
        if (SetNetworkParam(adapter))
        {
            IntPtr req_ptr = TypeConverter.StructToIntPtr(reqIdentify, length_req); //unmanaged memory
            IntPtr res_ptr = TypeConverter.StructToIntPtr(resIdentify, length_res); //unmanaged memory

            try
            {   // Service
                // Range: 0B = 0D .. 0Fh = 15D.
                // Bitcombination of
                // Discovery          = 00000000B           = 0D  Default (8D  = 0001000B  in case of no filters)
                // Identify           = 00000001B           = 1D  Default (9D  = 0001001B  in case of no filters)
                // Profinet           = 00000011B           = 3D  Default (11D = 0001011B  in case of no filters)
                // Filter is on       = 00000000B           = 0D  Default
                // Filter is off      = 00000100B           = 4D          (12D =           No filters is introduced in version V7.5)
                S7DosFuncs.S7ie_Identify(db_handle, IntPtr.Zero, IntPtr.Zero, 0, req_ptr, (uint)(reqIdentify.CountOfFilters == 0 ? 8 : 0x10B), res_ptr, (uint)length_res, ref length_return);
                // The result code of S7ie_Identify is not checked, so the node count is whatever
                // the buffer holds after the call.
                S7DosStruct.S7IE_RES_Identify res = (S7DosStruct.S7IE_RES_Identify)Marshal.PtrToStructure(res_ptr, typeof(S7DosStruct.S7IE_RES_Identify));
                if (SetNetworkParam(adapter))
                {
                    // Nodes whose follow-up parameter query fails are dropped inside
                    // GetDeviceNetworkParams. The remaining nodes are then filtered by type and
                    // firmware.
                    deviceProps = GetDeviceNetworkParams(adapter, res).FindAll(x => IsVNCDevice(x.DeviceType, x.FWVersion));
                }
            }
            finally
            {
                Marshal.FreeHGlobal(req_ptr);
                Marshal.FreeHGlobal(res_ptr);
            }
        }

      }
      catch (Exception ex)
      {
        string message = $"Error when reset default network params: {adapter} {ex.Message} {ex.StackTrace}";
        LogFileHelper.Instance.WriteLocalLog(LogTypeEnum.Error, message);
      }

      return deviceProps;
    }

    [System.Security.SecurityCritical]
    private bool SetNetworkParam(string adapter, byte max_repeat = 0, byte timeout = 0, byte discover_time = 0)
    {
      if (!rhs7dosList.ContainsKey(adapter)) return false;
      IntPtr db_handle = rhs7dosList[adapter];
      bool success = false;
      S7DosStruct.S7IE_REQ_SetNetworkParam set_net_param = new S7DosStruct.S7IE_REQ_SetNetworkParam
      {
        MaxRepeat = max_repeat,
        Timeout = timeout,
        DiscoverTime = discover_time
      };

      try
      {
        success = S7DosFuncs.S7ie_SetNetworkParam(db_handle, IntPtr.Zero, IntPtr.Zero, 0, ref set_net_param, Marshal.SizeOf<S7DosStruct.S7IE_REQ_SetNetworkParam>(set_net_param)) == 0;
      }
      catch (Exception ex)
      {
        string message = $"Error when reset default network params: {adapter} {ex.Message} {ex.StackTrace}";
        LogFileHelper.Instance.WriteLocalLog(LogTypeEnum.Error, message);
      }

      return success;
    }

    [System.Security.SecurityCritical]
    private List<LocalDevice> GetDeviceNetworkParams(string adapter, S7DosStruct.S7IE_RES_Identify s7IE_RES_Identify)
    {
      List<LocalDevice> deviceList = new List<LocalDevice>();
      if (s7IE_RES_Identify.CountOfNodes == 0)
        return deviceList;
      try
      {
        for (int i = 0; i < s7IE_RES_Identify.CountOfNodes; i++)
        {
          S7DosStruct.CD7NODESTRUCT node = s7IE_RES_Identify.Node[i];
          LocalDevice device = new LocalDevice
          {
            StationType = Encoding.Default.GetString(node.TypeOfStation).Trim('\0'),
            IPAddress = new System.Net.IPAddress(node.IPAdress).ToString(),
            MACAddress = BitConverter.ToString(node.MacAddress)
          };
          if (!GetIeParams(adapter, node, device))
          {
            string message = "Can't get more ieParam! Adapter:" + adapter + " StationName:" + device.StationName;
            LogFileHelper.Instance.WriteLocalLog(LogTypeEnum.Error, message);
            continue;
          }
          // The station name is assigned only after GetIeParams succeeds, right before the device
          // is added.
          device.StationName = Encoding.Default.GetString(node.NameOfStation).Trim('\0');
          deviceList.Add(device);
        }
      }
      catch (Exception ex)
      {
        string message = "Get device Advanced info error:" + ex.Message + " " + ex.StackTrace;
        LogFileHelper.Instance.WriteLocalLog(LogTypeEnum.Error, message);
      }
      return deviceList;
    }

    [System.Security.SecurityCritical]
    private bool GetIeParams(string adapter, S7DosStruct.CD7NODESTRUCT node, LocalDevice device)
    {
      if (!rhs7dosList.ContainsKey(adapter)) return false;

      IntPtr db_handle = rhs7dosList[adapter];
      S7DosStruct.S7IE_REQ_GetIeParams reqGetIeParams = new S7DosStruct.S7IE_REQ_GetIeParams();
      S7DosStruct.S7IE_RES_GetIeParams resGetIeParams = new S7DosStruct.S7IE_RES_GetIeParams();

      int returnlength = 0;
      // Only the lowest bit of the node's NodeInfo is passed as the protocol.
      reqGetIeParams.CD7Protocol = (byte)(node.NodeInfo & 1);
      reqGetIeParams.MACAddress = node.MacAddress;
      reqGetIeParams.LengthOfMACAddress = 6;
      reqGetIeParams.reserved_1 = 0;
      reqGetIeParams.reserved_2 = 0;
      //Initialize the output params
      resGetIeParams.LengthOfIpStruct = 0;
      resGetIeParams.IpStruct = new S7DosStruct.IPSTRUCT()
      {
        IpActive = false,
        LocalIpAddress = 0,
        LocalSubnetMask = 0,
        LocalDefaultRouter = 0
      };
      resGetIeParams.LengthOfDhcpStruct = 0;
      resGetIeParams.DhcpStruct = new S7DosStruct.DHCPSTRUCT()
      {
        DhcpActive = false,
        ServerIpAddress = 0,
        LocalSubnetMask = 0,
        LocalDefaultRouter = 0,
        NextDHCPDatasetID = 0,
        optioncode1 = 0,
        optionlength1 = 0,
        optionvalue1 = Enumerable.Repeat<byte>(0, 250).ToArray()
      };
      if (SetNetworkParam(adapter, 2, 1))
      {
        try
        {
          int result = S7DosFuncs.S7ie_GetIeParam(
                  db_handle,
                  IntPtr.Zero,
                  IntPtr.Zero,
                  0,
                  ref reqGetIeParams,
                  Marshal.SizeOf(reqGetIeParams),
                  ref resGetIeParams,
                  Marshal.SizeOf(resGetIeParams),
                  ref returnlength);
          if (result == 0 && resGetIeParams.LengthOfIpStruct > 0)
          {
            device.AdapterName = adapter;
            uint ipAddressValue = (uint)System.Net.IPAddress.HostToNetworkOrder((int)resGetIeParams.IpStruct.LocalIpAddress);
            device.IPAddress = new System.Net.IPAddress(ipAddressValue).ToString();
            uint subnetMaskValue = (uint)System.Net.IPAddress.HostToNetworkOrder((int)resGetIeParams.IpStruct.LocalSubnetMask);
            device.SubnetMask = new System.Net.IPAddress(subnetMaskValue).ToString();
            uint gatewayValue = (uint)System.Net.IPAddress.HostToNetworkOrder((int)resGetIeParams.IpStruct.LocalDefaultRouter);
            device.Gateway = new System.Net.IPAddress(gatewayValue).ToString();
            device.DhcpActive = resGetIeParams.DhcpStruct.DhcpActive;
            // The option length byte is placed before the 250 option value bytes. The whole buffer
            // is decoded with the default encoding and trailing and leading NUL characters are
            // trimmed.
            byte[] totalStruct = new byte[resGetIeParams.DhcpStruct.optionvalue1.Length + 1];
            totalStruct[0] = resGetIeParams.DhcpStruct.optionlength1;
            Array.Copy(resGetIeParams.DhcpStruct.optionvalue1
            , 0  /* StartIndex={0} */
            , totalStruct
            , 1  /* StartIndex={1} */
            , resGetIeParams.DhcpStruct.optionvalue1.Length
            /* Length={optionvalue1.Length} */);
            string deviceInfo = Encoding.Default.GetString(totalStruct).Trim('\0');
            if (!string.IsNullOrEmpty(deviceInfo))
            {
                string[] deviceStrArr = deviceInfo.Split(',');
                // The expected fields are: company, display type, device type, order number,
                // hardware version, firmware version, serial number and an optional DNS address.
                // Identity fields are set only when the first two fields equal COMPANY_NAME and
                // DISPLAY_DEVICE_TYPE.
                if (deviceStrArr[0].Equals(COMPANY_NAME)&&(deviceStrArr[1].Equals(DISPLAY_DEVICE_TYPE)))
                {//Keep consistent with TIA from the format string
                    device.FWVersion =  DeviceFormatHelper.FormatFWVersionStr(deviceStrArr[5]);
                    device.DeviceType = DeviceFormatHelper.FormatDeviceTypeStr(deviceStrArr[2]);
                    device.OrderNumber = deviceStrArr[3];
                    device.HWVersion = deviceStrArr[4];
                    device.SerialNumber = deviceStrArr[6];
                    if (IsVNCDevice(device.DeviceType, device.FWVersion))
                    {
                        // The DNS address is read only for panels that pass the version check and
                        // only when an eighth field exists.
                        if(deviceStrArr.Length >= 8)
                        {
                             device.DNSAddress = deviceStrArr[7];
                        }   
                    }
                    
                 }
             }
          
            return result == 0;
          }
        }
        catch (Exception ex)
        {
          string message = "Get ie params error:" + ex.Message + " " + ex.StackTrace;
          LogFileHelper.Instance.WriteLocalLog(LogTypeEnum.Error, message);
        }
      }

      return false;
    }

    [System.Security.SecurityCritical]
    public bool ShowDeviceLocation(string adapter, string macAddress)
    {
      if (!rhs7dosList.ContainsKey(adapter)) return false;

      IntPtr db_handle = rhs7dosList[adapter];
      if (!string.IsNullOrEmpty(macAddress))
      {
        const uint length_of_mac_address = 6;
        const uint reserved = 0;
        const byte CD7_Service = 0;
        const byte CD7_LocusFlash = 0;

        S7DosStruct.S7IE_REQ_ShowLocation showlocation = new S7DosStruct.S7IE_REQ_ShowLocation();
        showlocation.LengthOfMACAddress = length_of_mac_address;
        showlocation.reserved_1 = reserved;
        showlocation.MACAddress = TypeConverter.MacAddressStrToBytes(macAddress);
        showlocation.CD7Protocol = CD7_Service;
        showlocation.Modifier = CD7_LocusFlash;
        try
        {
          return (SetNetworkParam(adapter) && S7DosFuncs.S7ie_ShowLocation(db_handle, IntPtr.Zero, IntPtr.Zero, 0, ref showlocation, Marshal.SizeOf(showlocation)) == 0);
        }
        catch (Exception ex)
        {
          string message = "Set device flash error:" + ex.Message + " " + ex.StackTrace;
          LogFileHelper.Instance.WriteLocalLog(LogTypeEnum.Error, message);
        }
      }
      return false;
    }

    private bool IsVNCDevice(string deviceType, string fwVersion)
    {
      if (String.IsNullOrEmpty(deviceType) || String.IsNullOrEmpty(fwVersion))
      {
        return false;
      }

      if (deviceType.StartsWith(SMART_PLUS_DEVICE_PREFIX))
      {
        return true;
      }

      if (deviceType.StartsWith(SMART_DEVICE_PREFIX))
      {
          //\\d where \d = [0-9]
          var m = new Regex("\\d+", RegexOptions.None, TimeSpan.FromMilliseconds(100));
          MatchCollection mc = m.Matches(fwVersion);
          if (mc.Count == 4)
          {
              int major = int.Parse(mc[0].Value);
              int minor = int.Parse(mc[1].Value);
              int build = int.Parse(mc[2].Value);
              int revision = int.Parse(mc[3].Value);

              System.Version version = new System.Version(major, minor, build, revision);
              return version >= MinVncSmartVersion;
          }
      }

      return false;
    }
  }
}
