/*
 * Reads and writes records that other processes share through named Windows file mappings. Each
 * Open* method builds a mapping name from the prefixes and the module name (or a common name) and
 * calls Open with the byte size of one struct type. Open then maps a view of that many bytes. The
 * Get and Set methods copy a whole struct at the start of the view, optionally holding moduleLock
 * around the copy. Close must run between two Opens, because Open refuses while a handle or a view
 * is held. The module entry is followed by trace-level records, which
 * SetActualTraceLevelInSharedMemoryN walks as linked chains; static helpers pack filter strings
 * into fixed-size slots and read zero-terminated strings back.
 */
using System;
using System.Runtime.InteropServices;
using mb;

public class SharedMemory
{
  //Define the enumerations for the Access and Protect paramaters
  public enum ProtectionTypes
  {
    PageReadOnly = 0x02,
    PageReadWrite = 0x04,
    PageWriteCopy = 0x08
  }
  public enum SectionTypes
  {
    SecCommit = 0x8000000,
    SecImage = 0x1000000,
    SecNoCache = 0x10000000,
    SecReserve = 0x4000000
  }
  /// <summary>
  /// These values go straight into OpenFileMapping and MapViewOfFile as the desired access, so Read
  /// | Write passes 0x06.
  /// </summary>
  public enum AccessTypes
  {
    Copy = 0x01,
    Read = 0x04,
    Write = 0x02,
    Full = 0xF001F
  }

  private struct SecurityAttributes
  {
    private int  length;
    private int  securityDescriptor;
    private bool inheritHandle;
  }

  //Import the API functions
  [DllImport("kernel32", SetLastError = true)]
  internal static extern uint GetLastError();

  //Create a file mapping using CreateFileMapping
  [DllImport("kernel32", CharSet = CharSet.Ansi, ExactSpelling = false, EntryPoint = "CreateFileMappingA")]
  private static extern int CreateFileMapping(int handle, int Security, int Access,
      int Protect, int Size, string Name);

  //Open an already existing file mapping using OpenFileMapping
  [DllImport("kernel32", CharSet = CharSet.Ansi, ExactSpelling = false, EntryPoint = "OpenFileMappingA")]
  private static extern int OpenFileMapping(int Access, bool Name, string Size);

  //Close the file using CloseHandle
  [DllImport("kernel32", CharSet = CharSet.Ansi, ExactSpelling = false, EntryPoint = "CloseHandle")]
  private static extern void CloseHandle(int handle);

  //Map a portion of the file using MapViewOfFile
  [DllImport("kernel32", CharSet = CharSet.Ansi, ExactSpelling = false, EntryPoint = "MapViewOfFile")]
  private static extern IntPtr MapViewOfFile(int handle, int Access, int OffsetHigh,
     int OffsetLow, int Size);

  //Unmap the view of the file using UnmapViewOfFile
  [DllImport("kernel32", CharSet = CharSet.Ansi, ExactSpelling = false, EntryPoint = "UnmapViewOfFile")]
  private static extern bool UnmapViewOfFile(IntPtr Address);

  /// <summary>
  /// Used both in the mapping name and in the lock name built by the constructor.
  /// </summary>
  private string          moduleName;
  /// <summary>
  /// Mapping handle, 0 while none is open. Together with lpAddr it forms the open/closed state that
  /// Open checks and Close resets.
  /// </summary>
  private int             hMapFile;
  public Lock             moduleLock;
  /// <summary>
  /// Base address of the mapped view, Zero while none is mapped; every struct read and write is
  /// addressed from it.
  /// </summary>
  public IntPtr           lpAddr = System.IntPtr.Zero;

  /// <summary>
  /// These hold the last value read by the matching Get method, which overwrites its field on each
  /// call.
  /// </summary>
  public TraceConceptDefines.TC_ModuleEntry moduleEntry;
  public TraceConceptDefines.TC_CommonModuleEntry   commonModuleEntry;
  public TraceConceptDefines.TC_FastFileTraceBuffer fastFileTraceBuffer;
  public TraceConceptDefines.TC_AdditionalSettings  additionalSettingsBuffer;
  public TraceConceptDefines.TC_AdditionalSettingsV2 additionalSettingsBufferV2;

  private const int       INVALID_HANDLE_VALUE = -1;

  public SharedMemory(String _moduleName)
  {
    moduleName = _moduleName;
    // The lock name adds CALIBRATION_OBJECT_POSTFIX to the mapping name, so instances built for
    // the same module name get the same lock name.
    moduleLock = new Lock(calconst.CALIBRATION_OBJECT_PREFIX + TraceConceptDefines.COMPANY_AND_DEPARTMENT_ID + moduleName + calconst.CALIBRATION_OBJECT_POSTFIX);
    lpAddr     = System.IntPtr.Zero;
  }

  /// <summary>
  /// A module counts as running when its mapping opens for reading; the handle is closed at once,
  /// so the check holds nothing open.
  /// </summary>
  public static bool CheckModuleRunning(String moduleName)
  {
    int	hMapFile;
    String sFileMapping;

    sFileMapping = calconst.CALIBRATION_OBJECT_PREFIX + TraceConceptDefines.COMPANY_AND_DEPARTMENT_ID + moduleName;
    hMapFile = OpenFileMapping((int)AccessTypes.Read, false, sFileMapping);
    if (hMapFile == 0)
    {
      return false;
    }
    else
    {
      CloseHandle(hMapFile);
      return true;
    }
  }

  /// <summary>
  /// Works only from the closed state: if a handle or a view is already held, it returns false and
  /// changes nothing. Offset is passed as the low half of the file offset, with the high half 0.
  /// </summary>
  public bool Open(int Size, string Name, int Offset, AccessTypes Access)
  {
    if ((hMapFile == 0) && (lpAddr == System.IntPtr.Zero))
    {
      hMapFile = OpenFileMapping((int)Access, false, Name);
      if (hMapFile == 0)
      {
        uint lastw32error;
        lastw32error = GetLastError();
        return false;
      }
      lpAddr = MapViewOfFile(hMapFile, (int)Access, 0, Offset, Size);
      if (lpAddr == IntPtr.Zero)
      {
        // On a failed map the handle is closed and reset, so a failure leaves the object closed
        // and ready for another Open.
        CloseHandle(hMapFile);
        hMapFile = 0;
        return false;
      }
      return true;
    }
    return false;
  }

  public void Close()
  {
    // Each step runs only when its resource is held, so a second call, or a call on a closed
    // object, does nothing.
    if (lpAddr != System.IntPtr.Zero)
    {
      UnmapViewOfFile(lpAddr);
      lpAddr = System.IntPtr.Zero;
    }
    if (hMapFile != 0)
    {
      CloseHandle(hMapFile);
      hMapFile = 0;
    }
  }

  /// <summary>
  /// Copies Marshal.SizeOf(T) bytes from the view start. The Open* methods map exactly the size of
  /// their own struct type, so T should match the view that was opened.
  /// </summary>
  public T ReadStruct<T>() where T : struct
  {
    return (T)Marshal.PtrToStructure(lpAddr, typeof(T));
  }
  public void WriteStruct<T>(T myStruct) where T : struct
  {
    // With fDeleteOld true, StructureToPtr first frees unmanaged memory referenced by the struct
    // already at that address, then writes the new one.
    Marshal.StructureToPtr(myStruct, lpAddr, true);
  }
  /// <summary>
  /// Works in two phases. First it maps only the module entry to learn how many trace-level records
  /// follow it. Then it reopens the mapping large enough for the entry plus all records; for
  /// example, a 64-byte entry, 16-byte records and a count of 3 give a second view of 64 + 3 * 16 =
  /// 112 bytes.
  /// </summary>
  public bool OpenModuleEntry()
  {
    int	                  sizeof_TC_ModuleEntry ;
    int	                  sizeof_TC_TraceLevelN_SM;
    TraceConceptDefines.TC_ModuleEntry        local_moduleEntry;
    String                sFileMapping;

    sizeof_TC_ModuleEntry  = Marshal.SizeOf(typeof(TraceConceptDefines.TC_ModuleEntry));
    sFileMapping = calconst.CALIBRATION_OBJECT_PREFIX + TraceConceptDefines.COMPANY_AND_DEPARTMENT_ID + moduleName;

    if (Open(sizeof_TC_ModuleEntry, sFileMapping, 0, SharedMemory.AccessTypes.Read | SharedMemory.AccessTypes.Write))
    {
      int	number_of_TC_TraceLevelN_SM;
      local_moduleEntry           = GetModuleEntry(true);
      number_of_TC_TraceLevelN_SM = (int)local_moduleEntry.number_of_TC_TraceLevelN_SM;
      if (number_of_TC_TraceLevelN_SM != 0)
      {
        sizeof_TC_TraceLevelN_SM = Marshal.SizeOf(typeof(TraceConceptDefines.TC_TraceLevelN_SM));
        // The header view must be closed first, since Open refuses while a view is held.
        CloseModuleEntry();
        return Open(sizeof_TC_ModuleEntry + (sizeof_TC_TraceLevelN_SM * number_of_TC_TraceLevelN_SM), sFileMapping, 0, SharedMemory.AccessTypes.Read | SharedMemory.AccessTypes.Write);
      }
      // With a count of 0, the header-sized view simply stays open.
      return true;
    }
    return false;
  }
  public void CloseModuleEntry()
  {
    Close();
  }

  /// <summary>
  /// Pass false when the caller already holds moduleLock or takes it around several calls; with
  /// true, the lock is held only for the copy.
  /// </summary>
  public TraceConceptDefines.TC_ModuleEntry GetModuleEntry(bool bLockedOperation)
  {
    if (bLockedOperation)
      moduleLock.Acquire();
    moduleEntry = ReadStruct<TraceConceptDefines.TC_ModuleEntry>();
    if (bLockedOperation)
      moduleLock.Release();
    return moduleEntry;
  }

  public void SetModuleEntry(TraceConceptDefines.TC_ModuleEntry moduleEntry, bool bLockedOperation)
  {
    if (bLockedOperation)
      moduleLock.Acquire();
    WriteStruct(moduleEntry);
    if (bLockedOperation)
      moduleLock.Release();
  }

  /// <summary>
  /// Uses the same mapping name as the module entry but maps the size of the buffer struct, so both
  /// view the start of the same mapping. Only one view per instance can be open at a time.
  /// </summary>
  public bool OpenFastFileTraceBuffer()
  {
    int	                  sizeof_TC_FastFileTraceBuffer;
    String                sFileMapping;

    sizeof_TC_FastFileTraceBuffer  = Marshal.SizeOf(typeof(TraceConceptDefines.TC_FastFileTraceBuffer));
    sFileMapping = calconst.CALIBRATION_OBJECT_PREFIX + TraceConceptDefines.COMPANY_AND_DEPARTMENT_ID + moduleName;

    return Open(sizeof_TC_FastFileTraceBuffer, sFileMapping, 0, SharedMemory.AccessTypes.Read | SharedMemory.AccessTypes.Write);
  }

  public void CloseFastFileTraceBuffer()
  {
    Close();
  }

  public TraceConceptDefines.TC_FastFileTraceBuffer GetFastFileTraceBuffer(bool bLockedOperation)
  {
    if (bLockedOperation)
      moduleLock.Acquire();
    fastFileTraceBuffer = ReadStruct<TraceConceptDefines.TC_FastFileTraceBuffer>();
    if (bLockedOperation)
      moduleLock.Release();
    return fastFileTraceBuffer;
  }

  public void SetFastFileTraceBuffer(TraceConceptDefines.TC_FastFileTraceBuffer fastFileTraceBuffer, bool bLockedOperation)
  {
    if (bLockedOperation)
      moduleLock.Acquire();
    WriteStruct(fastFileTraceBuffer);
    if (bLockedOperation)
      moduleLock.Release();
  }

  /// <summary>
  /// Same mapping name again; only the mapped size, that of TC_AdditionalSettings, differs.
  /// </summary>
  public bool OpenAdditionalSettings()
  {
    int	                    sizeof_AdditionalSettings;
    String                  sFileMapping;

    sizeof_AdditionalSettings  = Marshal.SizeOf(typeof(TraceConceptDefines.TC_AdditionalSettings));
    sFileMapping = calconst.CALIBRATION_OBJECT_PREFIX + TraceConceptDefines.COMPANY_AND_DEPARTMENT_ID + moduleName;

    return Open(sizeof_AdditionalSettings, sFileMapping, 0, SharedMemory.AccessTypes.Read | SharedMemory.AccessTypes.Write);
  }

  /// <summary>
  /// The V2 variant maps the size of TC_AdditionalSettingsV2 from the same mapping start.
  /// </summary>
  public bool OpenAdditionalSettingsV2()
  {
    int	                    sizeof_AdditionalSettings;
    String                  sFileMapping;

    sizeof_AdditionalSettings  = Marshal.SizeOf(typeof(TraceConceptDefines.TC_AdditionalSettingsV2));
    sFileMapping = calconst.CALIBRATION_OBJECT_PREFIX + TraceConceptDefines.COMPANY_AND_DEPARTMENT_ID + moduleName;

    return Open(sizeof_AdditionalSettings, sFileMapping, 0, SharedMemory.AccessTypes.Read | SharedMemory.AccessTypes.Write);
  }

  public void CloseAdditionalSettings()
  {
    Close();
  }

  public void CloseAdditionalSettingsV2()
  {
    Close();
  }

  public TraceConceptDefines.TC_AdditionalSettings GetAdditionalSettings(bool bLockedOperation)
  {
    if (bLockedOperation)
      moduleLock.Acquire();
    additionalSettingsBuffer = ReadStruct<TraceConceptDefines.TC_AdditionalSettings>();
    if (bLockedOperation)
      moduleLock.Release();
    return additionalSettingsBuffer;
  }

  public TraceConceptDefines.TC_AdditionalSettingsV2 GetAdditionalSettingsV2(bool bLockedOperation)
  {
    if (bLockedOperation)
      moduleLock.Acquire();
    additionalSettingsBufferV2 = ReadStruct<TraceConceptDefines.TC_AdditionalSettingsV2>();
    if (bLockedOperation)
      moduleLock.Release();
    return additionalSettingsBufferV2;
  }

  public void SetAdditionalSettings(TraceConceptDefines.TC_AdditionalSettings additionalSettingsBuffer, bool bLockedOperation)
  {
    if (bLockedOperation)
      moduleLock.Acquire();
    WriteStruct(additionalSettingsBuffer);
    if (bLockedOperation)
      moduleLock.Release();
  }

  public void SetAdditionalSettingsV2(TraceConceptDefines.TC_AdditionalSettingsV2 additionalSettingsBufferV2, bool bLockedOperation)
  {
    if (bLockedOperation)
      moduleLock.Acquire();
    WriteStruct(additionalSettingsBufferV2);
    if (bLockedOperation)
      moduleLock.Release();
  }

  /// <summary>
  /// Record i lies after the module entry at lpAddr + sizeof(TC_ModuleEntry) + i * sizeof(record);
  /// with 64 and 16, index 2 is at byte 96. The index must be below the entry's record count, so
  /// that the address falls inside the view OpenModuleEntry mapped.
  /// </summary>
  private TraceConceptDefines.TC_TraceLevelN_SM ReadTC_TraceLevelN_SM(UInt32 index)
  {
    IntPtr pointer;
    pointer           = new System.IntPtr(lpAddr.ToInt64()+Marshal.SizeOf(typeof(TraceConceptDefines.TC_ModuleEntry)));
    return (TraceConceptDefines.TC_TraceLevelN_SM)Marshal.PtrToStructure(new System.IntPtr(pointer.ToInt64()+(index * Marshal.SizeOf(typeof(TraceConceptDefines.TC_TraceLevelN_SM)))), typeof(TraceConceptDefines.TC_TraceLevelN_SM));
  }

  private void WriteTC_TraceLevelN_SM(TraceConceptDefines.TC_TraceLevelN_SM writetraceLevelN_SM, UInt32 index)
  {
    IntPtr pointer;
    pointer           = new System.IntPtr(lpAddr.ToInt64() + Marshal.SizeOf(typeof(TraceConceptDefines.TC_ModuleEntry)));
    IntPtr pointer_WriteTC_TraceLevelN_SM  = new System.IntPtr(pointer.ToInt64()+(index * Marshal.SizeOf(typeof(TraceConceptDefines.TC_TraceLevelN_SM))));
    Marshal.StructureToPtr(writetraceLevelN_SM, pointer_WriteTC_TraceLevelN_SM, true);                  
  }

  /// <summary>
  /// Module records form a chain that starts at record 0 and follows indexToNextTraceLevel until
  /// traceLevel equals moduleValue. The record just after the match starts that module's subject
  /// chain, which is walked the same way for subjectValue. The record just after the final match
  /// gets actualTraceLevel; for example, if record 0 links to 5 and 5 matches, then with
  /// subjectValue 0 record 6 is written. The method returns false for a moduleValue of 0, or when a
  /// chain ends with a link of 0 and no match.
  /// </summary>
  public bool SetActualTraceLevelInSharedMemoryN(UInt32 actualTraceLevel, UInt32 moduleValue, UInt32 subjectValue)
  {
    TraceConceptDefines.TC_TraceLevelN_SM	traceLevelN_SM;   
    UInt32  index = 0;
     if (moduleValue == 0)
      return false;
    index = 0;
    traceLevelN_SM = ReadTC_TraceLevelN_SM(index);
    while ((traceLevelN_SM.traceLevel != moduleValue)) {
      index = traceLevelN_SM.indexToNextTraceLevel;
      traceLevelN_SM = ReadTC_TraceLevelN_SM(index);
      if ((traceLevelN_SM.traceLevel != moduleValue)) {
        if ((traceLevelN_SM.indexToNextTraceLevel == 0)) {
          return false;
        }
      }
    }
    // The record following the matched module record is where its subjects begin; when
    // subjectValue is 0, that record is the one updated.
    index = index + 1;
    traceLevelN_SM = ReadTC_TraceLevelN_SM(index);
    if (!(subjectValue == 0)) {
      while ((traceLevelN_SM.traceLevel != subjectValue)) {
        index = traceLevelN_SM.indexToNextTraceLevel;
        traceLevelN_SM = ReadTC_TraceLevelN_SM(index);
        if ((traceLevelN_SM.traceLevel != subjectValue)) {
          if ((traceLevelN_SM.indexToNextTraceLevel == 0)) {
            return false;
          }
        }
      }
      // As above, the record following the matched subject is the one written.
      index = index + 1;
      traceLevelN_SM = ReadTC_TraceLevelN_SM(index);
    }
    // Only actualTraceLevel changes; the other fields are written back exactly as they were read.
    traceLevelN_SM.actualTraceLevel = actualTraceLevel;
    WriteTC_TraceLevelN_SM(traceLevelN_SM, index);
    return true;    
  }

  /// <summary>
  /// Uses TC_COMMON in place of the module name, so the mapping does not depend on moduleName. The
  /// Get and Set methods still lock this instance's moduleLock, which is named after the module.
  /// </summary>
  public bool OpenCommonModuleEntry()
  {
    int	                    sizeof_CommonModuleEntry;
    String                  sFileMapping;

    sizeof_CommonModuleEntry  = Marshal.SizeOf(typeof(TraceConceptDefines.TC_CommonModuleEntry));
    sFileMapping = calconst.CALIBRATION_OBJECT_PREFIX + TraceConceptDefines.COMPANY_AND_DEPARTMENT_ID + TraceConceptDefines.TC_COMMON;
    return Open(sizeof_CommonModuleEntry, sFileMapping, 0, SharedMemory.AccessTypes.Read | SharedMemory.AccessTypes.Write);
  }

  public void CloseCommonModuleEntry()
  {
    Close();
  }

  public TraceConceptDefines.TC_CommonModuleEntry GetCommonModuleEntry(bool bLockedOperation)
  {
    if (bLockedOperation)
      moduleLock.Acquire();
    commonModuleEntry = ReadStruct<TraceConceptDefines.TC_CommonModuleEntry>();
    if (bLockedOperation)
      moduleLock.Release();
    return commonModuleEntry;
  }

  public void SetCommonModuleEntry(TraceConceptDefines.TC_CommonModuleEntry commonModuleEntry, bool bLockedOperation)
  {
    if (bLockedOperation)
      moduleLock.Acquire();
    WriteStruct(commonModuleEntry);
    if (bLockedOperation)
      moduleLock.Release();
  }

  /// <summary>
  /// Each string goes into its own slot of FILTER_STRING_SIZE bytes, so string k starts at byte k *
  /// FILTER_STRING_SIZE. Convert.ToByte throws for a char above 255, which lands in the catch
  /// below. The array must hold FILTER_STRING_COUNT * FILTER_STRING_SIZE bytes, since the clearing
  /// loop writes all of them.
  /// </summary>
  public static bool CopyStringArrayToByteArray(string[] stringArray, byte[] byteArray)
  {
    int    stringIndex  = 0;
    bool   retVal       = true;

    // Clear the entire byte array
    for (int i=0; i < TraceConceptDefines.FILTER_STRING_COUNT * TraceConceptDefines.FILTER_STRING_SIZE; ++i)
    {
      // This zeroing gives every string shorter than its slot a terminating zero, which
      // GetStringFromByteArray relies on.
      byteArray[i] = 0;
    }

    // Iterate through all strings of the string array
    foreach (string tempArrayItem in stringArray)
    {
      // A failure affects only the current string; the others still go in and the result is false.
      // A failing string does not advance stringIndex and its slot is cleared, so the next string
      // takes the slot.
      try 
      {
        int charIndex = 0;

        // Iterate through all letters of the string.
        foreach (char tempchar in tempArrayItem)
        {
          // byteArray has a length of 256 * 24 characters
          // String Format to byteArray : string1ofStringArray-PADDED_with_'null'-to-length-256, string2ofStringArray-PADDED_with_'null'-to-length-256, ...
          byteArray[(stringIndex*TraceConceptDefines.FILTER_STRING_SIZE)+charIndex] = Convert.ToByte(tempchar);
          charIndex ++;
        }
        stringIndex ++;
        // After FILTER_STRING_COUNT strings, the rest are dropped, which keeps writes inside the
        // cleared region.
        if (stringIndex == TraceConceptDefines.FILTER_STRING_COUNT)
          break;
      }
      catch (Exception) { retVal = false; Array.Clear(byteArray, stringIndex*TraceConceptDefines.FILTER_STRING_SIZE, TraceConceptDefines.FILTER_STRING_SIZE); }
    }

    return retVal;
  }

  /// <summary>
  /// Unlike the byte version, the try wraps the whole loop. The first failure stops all later
  /// strings and leaves earlier ones in place, along with any chars of the failing string already
  /// written. Convert.ToUInt16 accepts every char, so failures here come from indexing or a null
  /// string.
  /// </summary>
  public static bool CopyStringArrayToUShortArray(string[] stringArray, ushort[] ushortArray)
  {
    int    stringIndex  = 0;
    bool   retVal       = true;

    // Clear the entire ushort array
    for (int i=0; i < TraceConceptDefines.FILTER_STRING_COUNT * TraceConceptDefines.FILTER_STRING_SIZE; ++i)
    {
      ushortArray[i] = 0;
    }

    try
    {
      // Iterate through all strings of the string array
      foreach (string tempArrayItem in stringArray)
      {
        int charIndex = 0;

        // Iterate through all letters of the string.
        foreach (char tempchar in tempArrayItem)
        {
          // ushortArray has a length of 256 * 24 characters
          // String Format to ushortArray : string1ofStringArray-PADDED_with_'null'-to-length-256, string2ofStringArray-PADDED_with_'null'-to-length-256, ...
          ushortArray[(stringIndex*TraceConceptDefines.FILTER_STRING_SIZE)+charIndex] = Convert.ToUInt16(tempchar);
          charIndex ++;
        }
        stringIndex ++;
        if (stringIndex == TraceConceptDefines.FILTER_STRING_COUNT)
          break;
      }
    }
    catch (Exception) { retVal = false; }

    return retVal;
  }

  /// <summary>
  /// Counts bytes from startIndex up to the first zero and decodes them as UTF-8; for example, 41
  /// 42 00 yields two bytes, "AB". A zero byte must occur before the array ends, or the scan runs
  /// past the end and throws. An immediate zero returns Mod_VersionInfo.emptyString.
  /// </summary>
  public static string GetStringFromByteArray(byte[] byteArray, int startIndex)
  {
    int numberOfChars = 0;
    while (byteArray[numberOfChars+startIndex] != '\0')
      numberOfChars ++;
    if (numberOfChars == 0)
      return Mod_VersionInfo.emptyString;
    return System.Text.Encoding.UTF8.GetString(byteArray, startIndex, numberOfChars);
  }

  /// <summary>
  /// Each check reads two bytes, so the terminating zero pair must lie within the array.
  /// </summary>
  public static string GetStringFromByteArrayUnicode(byte[] byteArray, int startIndex)
  {
    int numberOfChars = 0;
    // Counts bytes until a zero pair at an even offset, one UTF-16 unit at a time.
    while ((byteArray[numberOfChars+startIndex] != '\0') || (byteArray[numberOfChars+startIndex+1] != '\0'))
      numberOfChars += 2;
    if (numberOfChars == 0)
      return Mod_VersionInfo.emptyString;
    // Decodes the counted bytes, whole UTF-16 units; e.g. "A" as 41 00 00 00 counts and decodes 2
    // bytes.
    return System.Text.Encoding.Unicode.GetString(byteArray, startIndex, numberOfChars);
  }
}
