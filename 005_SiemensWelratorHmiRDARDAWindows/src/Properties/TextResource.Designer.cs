namespace Siemens.Welrator.Hmi.RDA.RDAWindows.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class TextResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TextResource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Siemens.Welrator.Hmi.RDA.RDAWindows.Properties.TextResource", typeof(TextResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ABOUT {
            get {
                return ResourceManager.GetString("ABOUT", resourceCulture);
            }
        }
        
        internal static string ACCOUNT_KICKED {
            get {
                return ResourceManager.GetString("ACCOUNT_KICKED", resourceCulture);
            }
        }
        
        internal static string ACTION_SCAN {
            get {
                return ResourceManager.GetString("ACTION_SCAN", resourceCulture);
            }
        }
        
        internal static string ACTIVED {
            get {
                return ResourceManager.GetString("ACTIVED", resourceCulture);
            }
        }
        
        internal static string ADD_DEVICE {
            get {
                return ResourceManager.GetString("ADD_DEVICE", resourceCulture);
            }
        }
        
        internal static string ADD_DEVICE_SUCCESS {
            get {
                return ResourceManager.GetString("ADD_DEVICE_SUCCESS", resourceCulture);
            }
        }
        
        internal static string ADD_DEVICES {
            get {
                return ResourceManager.GetString("ADD_DEVICES", resourceCulture);
            }
        }
        
        internal static string ADD_PORT {
            get {
                return ResourceManager.GetString("ADD_PORT", resourceCulture);
            }
        }
        
        internal static string ALL_ADAPTERS {
            get {
                return ResourceManager.GetString("ALL_ADAPTERS", resourceCulture);
            }
        }
        
        internal static string ALL_CUSTOMERS {
            get {
                return ResourceManager.GetString("ALL_CUSTOMERS", resourceCulture);
            }
        }
        
        internal static string ALREADY_LOGGED_IN {
            get {
                return ResourceManager.GetString("ALREADY_LOGGED_IN", resourceCulture);
            }
        }
        
        internal static string ANOTHER_USER {
            get {
                return ResourceManager.GetString("ANOTHER_USER", resourceCulture);
            }
        }
        
        internal static string AT_LEAST_ONE_DEVICE {
            get {
                return ResourceManager.GetString("AT_LEAST_ONE_DEVICE", resourceCulture);
            }
        }
        
        internal static string BTN_ADD_DEVICE {
            get {
                return ResourceManager.GetString("BTN_ADD_DEVICE", resourceCulture);
            }
        }
        
        internal static string BTN_SCAN_DEVICE {
            get {
                return ResourceManager.GetString("BTN_SCAN_DEVICE", resourceCulture);
            }
        }
        
        internal static string BUTTON_APPLY {
            get {
                return ResourceManager.GetString("BUTTON_APPLY", resourceCulture);
            }
        }
        
        internal static string BUTTON_CANCEL {
            get {
                return ResourceManager.GetString("BUTTON_CANCEL", resourceCulture);
            }
        }
        
        internal static string BUTTON_CREATE {
            get {
                return ResourceManager.GetString("BUTTON_CREATE", resourceCulture);
            }
        }
        
        internal static string BUTTON_FLASH {
            get {
                return ResourceManager.GetString("BUTTON_FLASH", resourceCulture);
            }
        }
        
        internal static string BUTTON_STOP_FLASH {
            get {
                return ResourceManager.GetString("BUTTON_STOP_FLASH", resourceCulture);
            }
        }
        
        internal static string COL_ACTION {
            get {
                return ResourceManager.GetString("COL_ACTION", resourceCulture);
            }
        }
        
        internal static string COL_CUSTOM_NAME {
            get {
                return ResourceManager.GetString("COL_CUSTOM_NAME", resourceCulture);
            }
        }
        
        internal static string COL_DEIVCE_NAME {
            get {
                return ResourceManager.GetString("COL_DEIVCE_NAME", resourceCulture);
            }
        }
        
        internal static string COL_DEVICE_CODE {
            get {
                return ResourceManager.GetString("COL_DEVICE_CODE", resourceCulture);
            }
        }
        
        internal static string COL_DEVICE_TYPE {
            get {
                return ResourceManager.GetString("COL_DEVICE_TYPE", resourceCulture);
            }
        }
        
        internal static string COL_FW_VERSION {
            get {
                return ResourceManager.GetString("COL_FW_VERSION", resourceCulture);
            }
        }
        
        internal static string COL_GATEWAY {
            get {
                return ResourceManager.GetString("COL_GATEWAY", resourceCulture);
            }
        }
        
        internal static string COL_IP_ADDRESS {
            get {
                return ResourceManager.GetString("COL_IP_ADDRESS", resourceCulture);
            }
        }
        
        internal static string COL_ONLINE {
            get {
                return ResourceManager.GetString("COL_ONLINE", resourceCulture);
            }
        }
        
        internal static string COL_PROJECT_NAME {
            get {
                return ResourceManager.GetString("COL_PROJECT_NAME", resourceCulture);
            }
        }
        
        internal static string COL_STATION_NAME {
            get {
                return ResourceManager.GetString("COL_STATION_NAME", resourceCulture);
            }
        }
        
        internal static string COL_SUBNET_MASK {
            get {
                return ResourceManager.GetString("COL_SUBNET_MASK", resourceCulture);
            }
        }
        
        internal static string COL_VPN_STATE {
            get {
                return ResourceManager.GetString("COL_VPN_STATE", resourceCulture);
            }
        }
        
        internal static string CONNECT {
            get {
                return ResourceManager.GetString("CONNECT", resourceCulture);
            }
        }
        
        internal static string CONNECTED {
            get {
                return ResourceManager.GetString("CONNECTED", resourceCulture);
            }
        }
        
        internal static string CONNECTING {
            get {
                return ResourceManager.GetString("CONNECTING", resourceCulture);
            }
        }
        
        internal static string CONTACT_MANAGER {
            get {
                return ResourceManager.GetString("CONTACT_MANAGER", resourceCulture);
            }
        }
        
        internal static string CURRENT_USER {
            get {
                return ResourceManager.GetString("CURRENT_USER", resourceCulture);
            }
        }
        
        internal static string DATE_FORMAT {
            get {
                return ResourceManager.GetString("DATE_FORMAT", resourceCulture);
            }
        }
        
        internal static string DATE_TIME_FORMAT {
            get {
                return ResourceManager.GetString("DATE_TIME_FORMAT", resourceCulture);
            }
        }
        
        internal static string DELETE_DEVICE_SUCCESS {
            get {
                return ResourceManager.GetString("DELETE_DEVICE_SUCCESS", resourceCulture);
            }
        }
        
        internal static string DELETE_THE_PORT {
            get {
                return ResourceManager.GetString("DELETE_THE_PORT", resourceCulture);
            }
        }
        
        internal static string DETAILS {
            get {
                return ResourceManager.GetString("DETAILS", resourceCulture);
            }
        }
        
        internal static string DEVICE_LIST {
            get {
                return ResourceManager.GetString("DEVICE_LIST", resourceCulture);
            }
        }
        
        internal static string DEVICE_STATE {
            get {
                return ResourceManager.GetString("DEVICE_STATE", resourceCulture);
            }
        }
        
        internal static string DEVICE_SUBSCRIBE_FAILED {
            get {
                return ResourceManager.GetString("DEVICE_SUBSCRIBE_FAILED", resourceCulture);
            }
        }
        
        internal static string DEVICE_UNAVAILABLE {
            get {
                return ResourceManager.GetString("DEVICE_UNAVAILABLE", resourceCulture);
            }
        }
        
        internal static string DISCONNECT {
            get {
                return ResourceManager.GetString("DISCONNECT", resourceCulture);
            }
        }
        
        internal static string DISCONNECTED {
            get {
                return ResourceManager.GetString("DISCONNECTED", resourceCulture);
            }
        }
        
        internal static string EMPTY_DEVICE {
            get {
                return ResourceManager.GetString("EMPTY_DEVICE", resourceCulture);
            }
        }
        
        internal static string END_PASSTHROUGH {
            get {
                return ResourceManager.GetString("END_PASSTHROUGH", resourceCulture);
            }
        }
        
        internal static string ENTER {
            get {
                return ResourceManager.GetString("ENTER", resourceCulture);
            }
        }
        
        internal static string ERROR {
            get {
                return ResourceManager.GetString("ERROR", resourceCulture);
            }
        }
        
        internal static string ERROR_GATEWAY_INVALID {
            get {
                return ResourceManager.GetString("ERROR_GATEWAY_INVALID", resourceCulture);
            }
        }
        
        internal static string ERROR_GET_VPN_LIST {
            get {
                return ResourceManager.GetString("ERROR_GET_VPN_LIST", resourceCulture);
            }
        }
        
        internal static string ERROR_IP_EMPTY {
            get {
                return ResourceManager.GetString("ERROR_IP_EMPTY", resourceCulture);
            }
        }
        
        internal static string ERROR_IP_INVALID {
            get {
                return ResourceManager.GetString("ERROR_IP_INVALID", resourceCulture);
            }
        }
        
        internal static string ERROR_SUBNETMASK_INVALID {
            get {
                return ResourceManager.GetString("ERROR_SUBNETMASK_INVALID", resourceCulture);
            }
        }
        
        internal static string ESTABLISH_VPN_CONNECTION_FAILED {
            get {
                return ResourceManager.GetString("ESTABLISH_VPN_CONNECTION_FAILED", resourceCulture);
            }
        }
        
        internal static string ESTABLISHING_VPN_CONNECTION {
            get {
                return ResourceManager.GetString("ESTABLISHING_VPN_CONNECTION", resourceCulture);
            }
        }
        
        internal static string EXIST_SAME_IP {
            get {
                return ResourceManager.GetString("EXIST_SAME_IP", resourceCulture);
            }
        }
        
        internal static string EXPIRED {
            get {
                return ResourceManager.GetString("EXPIRED", resourceCulture);
            }
        }
        
        internal static string FLASH_NO_RESPONSE {
            get {
                return ResourceManager.GetString("FLASH_NO_RESPONSE", resourceCulture);
            }
        }
        
        internal static string FORCIBLY_EXIT {
            get {
                return ResourceManager.GetString("FORCIBLY_EXIT", resourceCulture);
            }
        }
        
        internal static string FORGET_PASSWORD {
            get {
                return ResourceManager.GetString("FORGET_PASSWORD", resourceCulture);
            }
        }
        
        internal static string FROZEN {
            get {
                return ResourceManager.GetString("FROZEN", resourceCulture);
            }
        }
        
        internal static string GO_TO {
            get {
                return ResourceManager.GetString("GO_TO", resourceCulture);
            }
        }
        
        internal static string HELP {
            get {
                return ResourceManager.GetString("HELP", resourceCulture);
            }
        }
        
        internal static string HMI_IP_ADRESS {
            get {
                return ResourceManager.GetString("HMI_IP_ADRESS", resourceCulture);
            }
        }
        
        internal static string HMI_IP_CHANGED {
            get {
                return ResourceManager.GetString("HMI_IP_CHANGED", resourceCulture);
            }
        }
        
        internal static string IMPORT_DEVICE_SUCCESS {
            get {
                return ResourceManager.GetString("IMPORT_DEVICE_SUCCESS", resourceCulture);
            }
        }
        
        internal static string IMPORT_EXIST {
            get {
                return ResourceManager.GetString("IMPORT_EXIST", resourceCulture);
            }
        }
        
        internal static string INCORRECT_IP_SETTINGS {
            get {
                return ResourceManager.GetString("INCORRECT_IP_SETTINGS", resourceCulture);
            }
        }
        
        internal static string INFORMATION {
            get {
                return ResourceManager.GetString("INFORMATION", resourceCulture);
            }
        }
        
        internal static string INVALID_PORT {
            get {
                return ResourceManager.GetString("INVALID_PORT", resourceCulture);
            }
        }
        
        internal static string INVALID_SERVER_CONFIGURATION {
            get {
                return ResourceManager.GetString("INVALID_SERVER_CONFIGURATION", resourceCulture);
            }
        }
        
        internal static string IP_CONFLICTING {
            get {
                return ResourceManager.GetString("IP_CONFLICTING", resourceCulture);
            }
        }
        
        internal static string IP_ISNULL {
            get {
                return ResourceManager.GetString("IP_ISNULL", resourceCulture);
            }
        }
        
        internal static string LABEL_BAUD {
            get {
                return ResourceManager.GetString("LABEL_BAUD", resourceCulture);
            }
        }
        
        internal static string LABEL_HMI_PORT {
            get {
                return ResourceManager.GetString("LABEL_HMI_PORT", resourceCulture);
            }
        }
        
        internal static string LABEL_IP_ADDRESS {
            get {
                return ResourceManager.GetString("LABEL_IP_ADDRESS", resourceCulture);
            }
        }
        
        internal static string LABEL_PC_PORT {
            get {
                return ResourceManager.GetString("LABEL_PC_PORT", resourceCulture);
            }
        }
        
        internal static string LBL_ADAPTER {
            get {
                return ResourceManager.GetString("LBL_ADAPTER", resourceCulture);
            }
        }
        
        internal static string LBL_ADVANCED_SETTINGS {
            get {
                return ResourceManager.GetString("LBL_ADVANCED_SETTINGS", resourceCulture);
            }
        }
        
        internal static string LBL_DES {
            get {
                return ResourceManager.GetString("LBL_DES", resourceCulture);
            }
        }
        
        internal static string LBL_IP {
            get {
                return ResourceManager.GetString("LBL_IP", resourceCulture);
            }
        }
        
        internal static string LBL_PASSWORD {
            get {
                return ResourceManager.GetString("LBL_PASSWORD", resourceCulture);
            }
        }
        
        internal static string LBL_PASSWORD_AGAIN {
            get {
                return ResourceManager.GetString("LBL_PASSWORD_AGAIN", resourceCulture);
            }
        }
        
        internal static string LBL_PORT {
            get {
                return ResourceManager.GetString("LBL_PORT", resourceCulture);
            }
        }
        
        internal static string LBL_USE_ADAPTER {
            get {
                return ResourceManager.GetString("LBL_USE_ADAPTER", resourceCulture);
            }
        }
        
        internal static string LOADING {
            get {
                return ResourceManager.GetString("LOADING", resourceCulture);
            }
        }
        
        internal static string LOCAL_ACCESS {
            get {
                return ResourceManager.GetString("LOCAL_ACCESS", resourceCulture);
            }
        }
        
        internal static string LOG {
            get {
                return ResourceManager.GetString("LOG", resourceCulture);
            }
        }
        
        internal static string LOG_OUT {
            get {
                return ResourceManager.GetString("LOG_OUT", resourceCulture);
            }
        }
        
        internal static string LOGGED_IN_ELSEWHERE {
            get {
                return ResourceManager.GetString("LOGGED_IN_ELSEWHERE", resourceCulture);
            }
        }
        
        internal static string LOGIN_IN {
            get {
                return ResourceManager.GetString("LOGIN_IN", resourceCulture);
            }
        }
        
        internal static string LOGIN_TIMEOUT {
            get {
                return ResourceManager.GetString("LOGIN_TIMEOUT", resourceCulture);
            }
        }
        
        internal static string MENU_EXIT {
            get {
                return ResourceManager.GetString("MENU_EXIT", resourceCulture);
            }
        }
        
        internal static string MESSAGE {
            get {
                return ResourceManager.GetString("MESSAGE", resourceCulture);
            }
        }
        
        internal static string NETWORK_IS_UNSTABLE {
            get {
                return ResourceManager.GetString("NETWORK_IS_UNSTABLE", resourceCulture);
            }
        }
        
        internal static string NO_CONNECTION {
            get {
                return ResourceManager.GetString("NO_CONNECTION", resourceCulture);
            }
        }
        
        internal static string NO_ONLINE_DEVICES {
            get {
                return ResourceManager.GetString("NO_ONLINE_DEVICES", resourceCulture);
            }
        }
        
        internal static string NO_VALID_VPN_SERVER {
            get {
                return ResourceManager.GetString("NO_VALID_VPN_SERVER", resourceCulture);
            }
        }
        
        internal static string NOT_LOW_WIN10 {
            get {
                return ResourceManager.GetString("NOT_LOW_WIN10", resourceCulture);
            }
        }
        
        internal static string NULL_PASSWORD {
            get {
                return ResourceManager.GetString("NULL_PASSWORD", resourceCulture);
            }
        }
        
        internal static string NULL_USERNAME {
            get {
                return ResourceManager.GetString("NULL_USERNAME", resourceCulture);
            }
        }
        
        internal static string OFFLINE {
            get {
                return ResourceManager.GetString("OFFLINE", resourceCulture);
            }
        }
        
        internal static string ONLINE {
            get {
                return ResourceManager.GetString("ONLINE", resourceCulture);
            }
        }
        
        internal static string OPENVPN_OUTDATED {
            get {
                return ResourceManager.GetString("OPENVPN_OUTDATED", resourceCulture);
            }
        }
        
        internal static string OPENVPN_REMOVED {
            get {
                return ResourceManager.GetString("OPENVPN_REMOVED", resourceCulture);
            }
        }
        
        internal static string PAGE_ITEM_COUNT {
            get {
                return ResourceManager.GetString("PAGE_ITEM_COUNT", resourceCulture);
            }
        }
        
        internal static string PASSTHROUGH_AUTHENTICATION_PASSWORD_INCORRECT {
            get {
                return ResourceManager.GetString("PASSTHROUGH_AUTHENTICATION_PASSWORD_INCORRECT", resourceCulture);
            }
        }
        
        internal static string PASSTHROUGH_AUTHENTICATION_RETRYIN_SECONDS {
            get {
                return ResourceManager.GetString("PASSTHROUGH_AUTHENTICATION_RETRYIN_SECONDS", resourceCulture);
            }
        }
        
        internal static string PASSTHROUGH_AUTHENTICATION_TIMEOUT {
            get {
                return ResourceManager.GetString("PASSTHROUGH_AUTHENTICATION_TIMEOUT", resourceCulture);
            }
        }
        
        internal static string PASSTHROUGH_AUTHENTICATION_TOOMANY_ATTEMPTS {
            get {
                return ResourceManager.GetString("PASSTHROUGH_AUTHENTICATION_TOOMANY_ATTEMPTS", resourceCulture);
            }
        }
        
        internal static string PASSTHROUGH_CONNECT_SUCCESS {
            get {
                return ResourceManager.GetString("PASSTHROUGH_CONNECT_SUCCESS", resourceCulture);
            }
        }
        
        internal static string PASSTHROUGH_CONNECT_TIMEOUT {
            get {
                return ResourceManager.GetString("PASSTHROUGH_CONNECT_TIMEOUT", resourceCulture);
            }
        }
        
        internal static string PASSTHROUGH_DEVICE_REQUIRED {
            get {
                return ResourceManager.GetString("PASSTHROUGH_DEVICE_REQUIRED", resourceCulture);
            }
        }
        
        internal static string PASSTHROUGH_FAILED_CONNECT {
            get {
                return ResourceManager.GetString("PASSTHROUGH_FAILED_CONNECT", resourceCulture);
            }
        }
        
        internal static string PASSTHROUGH_FAILED_PASSTHROGUH {
            get {
                return ResourceManager.GetString("PASSTHROUGH_FAILED_PASSTHROGUH", resourceCulture);
            }
        }
        
        internal static string PASSTHROUGH_WAIT_FOR_ADDPORT {
            get {
                return ResourceManager.GetString("PASSTHROUGH_WAIT_FOR_ADDPORT", resourceCulture);
            }
        }
        
        internal static string PASSTHROUGH_WAIT_FOR_CLOSE {
            get {
                return ResourceManager.GetString("PASSTHROUGH_WAIT_FOR_CLOSE", resourceCulture);
            }
        }
        
        internal static string PASSTHROUGH_WAIT_FOR_CONNECT {
            get {
                return ResourceManager.GetString("PASSTHROUGH_WAIT_FOR_CONNECT", resourceCulture);
            }
        }
        
        internal static string PASSWORD_EMPTY {
            get {
                return ResourceManager.GetString("PASSWORD_EMPTY", resourceCulture);
            }
        }
        
        internal static string PASSWORD_INCORRECT {
            get {
                return ResourceManager.GetString("PASSWORD_INCORRECT", resourceCulture);
            }
        }
        
        internal static string PLC_IP_ADRESS {
            get {
                return ResourceManager.GetString("PLC_IP_ADRESS", resourceCulture);
            }
        }
        
        internal static string PORT_IN_USED {
            get {
                return ResourceManager.GetString("PORT_IN_USED", resourceCulture);
            }
        }
        
        internal static string PORT_REMOVE {
            get {
                return ResourceManager.GetString("PORT_REMOVE", resourceCulture);
            }
        }
        
        internal static string PORT_UNUSED {
            get {
                return ResourceManager.GetString("PORT_UNUSED", resourceCulture);
            }
        }
        
        internal static string RDA_RUNNING {
            get {
                return ResourceManager.GetString("RDA_RUNNING", resourceCulture);
            }
        }
        
        internal static string RDA_TITLE {
            get {
                return ResourceManager.GetString("RDA_TITLE", resourceCulture);
            }
        }
        
        internal static string REFRESH_VPN_LIST {
            get {
                return ResourceManager.GetString("REFRESH_VPN_LIST", resourceCulture);
            }
        }
        
        internal static string REMOTE_ACCESS {
            get {
                return ResourceManager.GetString("REMOTE_ACCESS", resourceCulture);
            }
        }
        
        internal static string REMOVE_PORT_FAILED {
            get {
                return ResourceManager.GetString("REMOVE_PORT_FAILED", resourceCulture);
            }
        }
        
        internal static string RESET {
            get {
                return ResourceManager.GetString("RESET", resourceCulture);
            }
        }
        
        internal static string SCAN_FAILED {
            get {
                return ResourceManager.GetString("SCAN_FAILED", resourceCulture);
            }
        }
        
        internal static string SELECT_ADAPTER {
            get {
                return ResourceManager.GetString("SELECT_ADAPTER", resourceCulture);
            }
        }
        
        internal static string SEVERITY {
            get {
                return ResourceManager.GetString("SEVERITY", resourceCulture);
            }
        }
        
        internal static string START_PASSTHROUGH {
            get {
                return ResourceManager.GetString("START_PASSTHROUGH", resourceCulture);
            }
        }
        
        internal static string SUGGEST_TIP {
            get {
                return ResourceManager.GetString("SUGGEST_TIP", resourceCulture);
            }
        }
        
        internal static string SWITCHLANGUAGE {
            get {
                return ResourceManager.GetString("SWITCHLANGUAGE", resourceCulture);
            }
        }
        
        internal static string TIME {
            get {
                return ResourceManager.GetString("TIME", resourceCulture);
            }
        }
        
        internal static string TITLE {
            get {
                return ResourceManager.GetString("TITLE", resourceCulture);
            }
        }
        
        internal static string TITLE_DEVICE_CREATE {
            get {
                return ResourceManager.GetString("TITLE_DEVICE_CREATE", resourceCulture);
            }
        }
        
        internal static string TITLE_DEVICE_UPDATE {
            get {
                return ResourceManager.GetString("TITLE_DEVICE_UPDATE", resourceCulture);
            }
        }
        
        internal static string TITLE_PASSTHROUGH {
            get {
                return ResourceManager.GetString("TITLE_PASSTHROUGH", resourceCulture);
            }
        }
        
        internal static string TITLE_SCAN_DEVICE {
            get {
                return ResourceManager.GetString("TITLE_SCAN_DEVICE", resourceCulture);
            }
        }
        
        internal static string TITLE_VNC_CONNECTION {
            get {
                return ResourceManager.GetString("TITLE_VNC_CONNECTION", resourceCulture);
            }
        }
        
        internal static string TOKEN_TIMEOUT {
            get {
                return ResourceManager.GetString("TOKEN_TIMEOUT", resourceCulture);
            }
        }
        
        internal static string TOKEN_TIMEOUT_KEEP_CONNECTION {
            get {
                return ResourceManager.GetString("TOKEN_TIMEOUT_KEEP_CONNECTION", resourceCulture);
            }
        }
        
        internal static string TRY_LATER {
            get {
                return ResourceManager.GetString("TRY_LATER", resourceCulture);
            }
        }
        
        internal static string UNACTIVE {
            get {
                return ResourceManager.GetString("UNACTIVE", resourceCulture);
            }
        }
        
        internal static string UNAVAILALBE {
            get {
                return ResourceManager.GetString("UNAVAILALBE", resourceCulture);
            }
        }
        
        internal static string UNKNOWN_ERROR {
            get {
                return ResourceManager.GetString("UNKNOWN_ERROR", resourceCulture);
            }
        }
        
        internal static string UNKNOWN_USER {
            get {
                return ResourceManager.GetString("UNKNOWN_USER", resourceCulture);
            }
        }
        
        internal static string UNSTABLE_DEVICE_NETWORK {
            get {
                return ResourceManager.GetString("UNSTABLE_DEVICE_NETWORK", resourceCulture);
            }
        }
        
        internal static string UPDATE_DEVICE_SUCCESS {
            get {
                return ResourceManager.GetString("UPDATE_DEVICE_SUCCESS", resourceCulture);
            }
        }
        
        internal static string USERNAME_EMPTY {
            get {
                return ResourceManager.GetString("USERNAME_EMPTY", resourceCulture);
            }
        }
        
        internal static string VIEW_HELP {
            get {
                return ResourceManager.GetString("VIEW_HELP", resourceCulture);
            }
        }
        
        internal static string VNC_CONNECT_FAILED {
            get {
                return ResourceManager.GetString("VNC_CONNECT_FAILED", resourceCulture);
            }
        }
        
        internal static string VNC_CONNECT_SUCCESS_LOCAL {
            get {
                return ResourceManager.GetString("VNC_CONNECT_SUCCESS_LOCAL", resourceCulture);
            }
        }
        
        internal static string VNC_CONNECT_SUCCESS_REMOTE {
            get {
                return ResourceManager.GetString("VNC_CONNECT_SUCCESS_REMOTE", resourceCulture);
            }
        }
        
        internal static string VNC_CONNECTING {
            get {
                return ResourceManager.GetString("VNC_CONNECTING", resourceCulture);
            }
        }
        
        internal static string VNC_INVALID_PORT {
            get {
                return ResourceManager.GetString("VNC_INVALID_PORT", resourceCulture);
            }
        }
        
        internal static string VNC_PASSWORD_EMPTY {
            get {
                return ResourceManager.GetString("VNC_PASSWORD_EMPTY", resourceCulture);
            }
        }
        
        internal static string VNC_UNSUPPORTED {
            get {
                return ResourceManager.GetString("VNC_UNSUPPORTED", resourceCulture);
            }
        }
        
        internal static string VNC_WAIT_FOR_CLOSE {
            get {
                return ResourceManager.GetString("VNC_WAIT_FOR_CLOSE", resourceCulture);
            }
        }
        
        internal static string VNCOption_DEFAULT {
            get {
                return ResourceManager.GetString("VNCOption_DEFAULT", resourceCulture);
            }
        }
        
        internal static string VNCOption_HIGH {
            get {
                return ResourceManager.GetString("VNCOption_HIGH", resourceCulture);
            }
        }
        
        internal static string VNCOption_LOW {
            get {
                return ResourceManager.GetString("VNCOption_LOW", resourceCulture);
            }
        }
        
        internal static string VPN_CONNECTION_SHUTDOWN_FROM_REMOTE {
            get {
                return ResourceManager.GetString("VPN_CONNECTION_SHUTDOWN_FROM_REMOTE", resourceCulture);
            }
        }
        
        internal static string VPN_CONNECTION_WILL_BE_DISCONNECTED {
            get {
                return ResourceManager.GetString("VPN_CONNECTION_WILL_BE_DISCONNECTED", resourceCulture);
            }
        }
        
        internal static string VPN_CONNECTION_WILL_BE_DISCONNECTED_OPTIONAL {
            get {
                return ResourceManager.GetString("VPN_CONNECTION_WILL_BE_DISCONNECTED_OPTIONAL", resourceCulture);
            }
        }
        
        internal static string VPN_CONNECTION_WILL_BE_DISCONNECTED_REMOTE {
            get {
                return ResourceManager.GetString("VPN_CONNECTION_WILL_BE_DISCONNECTED_REMOTE", resourceCulture);
            }
        }
        
        internal static string VPN_CONNECTIONS_ARE_STILL_ACTIVE {
            get {
                return ResourceManager.GetString("VPN_CONNECTIONS_ARE_STILL_ACTIVE", resourceCulture);
            }
        }
        
        internal static string VPN_DISCONNECTED_NOTIFICATION {
            get {
                return ResourceManager.GetString("VPN_DISCONNECTED_NOTIFICATION", resourceCulture);
            }
        }
        
        internal static string WARNING {
            get {
                return ResourceManager.GetString("WARNING", resourceCulture);
            }
        }
        
        internal static string WARNING_DELETE {
            get {
                return ResourceManager.GetString("WARNING_DELETE", resourceCulture);
            }
        }
    }
}
