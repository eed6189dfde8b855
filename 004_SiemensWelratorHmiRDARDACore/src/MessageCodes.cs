namespace Siemens.Welrator.Hmi.RDA.RDACore
{
    /// <summary>
    /// Status codes in ProgressModel.Code replies from the panel. 1000 to 1099 mean an operation is
    /// still running, 11xx means completion, 12xx means failure. Codes from 10001 up are produced
    /// by the client.
    /// </summary>
    public enum MessageCodes
    {
        /// <summary>
        /// Progress in progress.
        /// </summary>
        WAITING_FOR_CONNECTION = 1000,

        /// <summary>
        /// Progress in progress.
        /// </summary>
        UPLOADING = 1001,
        /// <summary>
        /// Progress in progress.
        /// </summary>
        DOWNLOADING = 1002,

        /// <summary>
        /// Progress in progress.
        /// </summary>
        STOPPING_RUNTIME = 1003,

        /// <summary>
        /// Progress in progress.
        /// </summary>
        STARTING_RUNTIME = 1004,

        /// <summary>
        /// Progress in progress.
        /// </summary>
        COMPATIBILITY_CHECKING = 1005,

        /// <summary>
        /// Progress in progress.
        /// </summary>
        BACKING_UP_DATA = 1006,

        /// <summary>
        /// Progress in progress.
        /// </summary>
        UPDATING_OS = 1007,

        /// <summary>
        /// Progress in progress.
        /// </summary>
        INSTALLING_PROJECT = 1008,

        /// <summary>
        /// Progress in progress.
        /// </summary>
        RESTORING_DATA = 1010,

        /// <summary>
        /// Progress in progress.
        /// </summary>
        RESTORING_OS = 1011,

        /// <summary>
        /// Indicates that the current operation was completed successfully.
        /// </summary>
        SUCCESSFUL = 1101,

        /// <summary>
        /// Indicates that the current operation was completed successfully
        /// but the movement of the current device must perform a reboot in
        /// order to complete the operation.
        /// </summary>
        SUCCESSFUL_REBOOT = 1102,

        /// <summary>
        /// Indicates that the project was downloaded successfully.
        /// </summary>
        DOWNLOAD_PROJECT_SUCCESSFUL = 1103,

        /// <summary>
        /// Indicates that the data was restored successfully.
        /// </summary>
        DATA_RESTORED_SUCCESSFULLY = 1104,

        /// <summary>
        /// Indicates that the device was restored successfully.
        /// </summary>
        RESTORED_SUCCESSFULLY = 1105,

        /// <summary>
        /// Indicates that login was successful.
        /// </summary>
        LOGIN_SUCCESSFUL = 1106,

        /// <summary>
        /// Generic transfer failure.
        /// </summary>
        TRANSFER_ERROR = 1200,

         /// <summary>
         /// For Upload and UpdateOS, if the TIA project has no build-in devices,
         /// the compatibility check will always be succeeded.
         /// 
         /// For Upload:
         /// Indicates that Hmi device which has been uploaded is the same with the target Hmi device.
         /// 
         /// For UpdateOS:
         /// Indicates that runtime which has been uploaded is the same with the target Hmi device.
         ///  For updateOS.
         /// </summary>
         COMPATIBILITY_CHECK_FAILED = 1201,

        /// <summary>
        /// For upload or download project:
        /// Indicates that the Hmi device does not allow the transfer with this version of WinCC.
        ///
        /// For backupData:
        /// Indicates that the user doesn't have the right to back up the target Hmi device.
        ///           
        /// For restoreData:
        /// Indicates that the backup file is incompatible with the target Hmi device.
        /// </summary>
        VERSION_CHECK_FAILED = 1202,


        /// <summary>
        /// For upload or download project:
        /// Indicates that the uploaded project is damaged.
        ///
        /// For backupData:
        /// Indicates that the user doesn't have the right to back up the target Hmi device.
        /// 
        /// For restoreData:
        /// Indicates that the backup file doesn't contain data which to be restored.
        /// 
        /// For updateOS:
        /// Indicates that the TIA project has no build-in devices.
        /// In this case, you should specify the target runtime in the project you must create
        /// with the parameter of the loadUri or uploadRetainData method.
        ///          
        /// For upload:
        /// Indicates that the upload project is not exist in the TIA workspace.
        /// </summary>
        INTEGRITY_CHECK_FAILED = 1203,

        /// <summary>
        /// Indicates the specified parameters are invalid.
        /// 
        /// For backupData:
        /// Indicates that backup directory is invalid
        /// </summary>
        WRONG_PARAMETER = 1204,

        /// <summary>
        /// Indicates that the WinCC agent is abnormal.
        /// </summary>
        SERVER_IS_ABNORMAL = 1205,

        /// <summary>
        /// Indicates that parsing project file is failed.
        /// </summary>
        FILE_PARSING_ERROR = 1206,

        /// <summary>
        /// Indicates that downloading project is failed.
        /// </summary>
        DOWNLOAD_PROJECT_FAILED = 1208,

        /// <summary>
        /// Indicates that updating runtime is failed.
        /// </summary>
        UPDATE_OS_FAILED = 1209,

        /// <summary>
        /// Indicates that current progress is aborted by unexpected exception of WinAC agent.
        /// </summary>
        TRANSFER_PROGRESS_ABORTED = 1210,

        /// <summary>
        /// Indicates that there is another progress on the target HMI device which is running.
        /// </summary>
        OPERATION_IN_PROGRESS = 1211,

        /// <summary>
        /// Indicates that the progress of downloading project is failed.
        /// </summary>
        RESTORE_FAILED = 1212,

        /// <summary>
        /// Indicates that the progress of downloading project is failed and device is rebooting.
        /// </summary>
        RESTORE_FAILED_REBOOTING = 1213,

        /// <summary>
        /// Login rejected; PerformLoginAsync prompts again.
        /// </summary>
        LOGIN_ERROR = 1214,

        /// <summary>
        /// Login timed out; it also triggers another prompt.
        /// </summary>
        LOGIN_TIMEOUT = 1215,
        
        /// <summary>
        /// Account locked; the prompt loop keeps going until the user cancels.
        /// </summary>
        LOGIN_LOCKED = 1216,
        
        /// <summary>
        /// Sent in a 400 reply; it maps to Failed_PassthroughDisabled.
        /// </summary>
        PASSTHROUGH_NOT_ENABLED = 1219,

        /// <summary>
        /// Indicates an undefined error.
        /// </summary>
        UNKNOWN_ERROR = 1999,

        /// <summary>
        /// Progress messages range start.
        /// </summary>
        PROGRESS_RANGE_START = 1000,

        /// <summary>
        /// Progress messages range end.
        /// </summary>
        PROGRESS_RANGE_END = 1100,


        /// <summary>
        /// Represents that the user doesn't configure the software.
        /// </summary>
        NO_VALID_SETTINGS = 10001,

        /// <summary>
        /// Represents that the client has not connected to the Server.
        /// </summary>
        CONNECT_FAILED = 10002,

        /// <summary>
        /// Represents that the device type in project does not match the device.
        /// </summary>
        TARGET_WRONG_DEVICE = 10003,

        /// <summary>
        /// Represents the user cancel the progress
        /// </summary>
        UPDATE_OS_CANCELED = 10004,

        /// <summary>
        /// Represents the backup is failed due to some exceptions.
        /// </summary>
        BACKUP_FAILED = 10005,

        /// <summary>
        /// Represents the backup is failed due to some exceptions.
        /// </summary>
        BACKUP_CANCELED = 10006,

        /// <summary>
        /// Represents the downloadProject is failed due to some exceptions.
        /// </summary>
        DOWNLOAD_PROJECT_CANCELED = 10007,

        /// <summary>
        /// Represents the restore is failed due to some exceptions.
        /// </summary>
        RESTORE_CANCELED = 10008,



        /// <summary>
        /// Client-side marker that an operation is already running.
        /// </summary>
        PROGRESS_RUNNING = 50000,

        /// <summary>
        /// Client-side code for a request body that is too large.
        /// </summary>
        REQUESTENTITYTOOLARGE = 60000,

        /// <summary>
        /// Cert is invalid.
        /// </summary>
        CERT_INVALID = 90000,
    }
}
