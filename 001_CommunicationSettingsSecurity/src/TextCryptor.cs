/*
 * Converts passwords between plain text and the encrypted byte forms used by SafeString and
 * SafeStringP12 by calling exports of a native wrapper library through P/Invoke. Each conversion
 * follows one path: place the input in unmanaged memory from AllocHGlobal, pass the addresses of
 * the buffer pointers plus a four-byte size slot to the native function, treat a non-zero return
 * as a Win32 error code, then copy as many output bytes as the size slot reports into a managed
 * array. Every buffer is freed in a finally block, so unmanaged memory is released even when the
 * native call fails. The mode constants from SafeString.EncryptionModes pick the branch, and a
 * mode with no branch yields null. Is64BitSystem chooses the library, and most exports are bound
 * only in the 64-bit one.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace CommunicationSettings.Security
{
    /// <summary>
    /// Internal to the assembly; SafeString.EncryptCore, SafeString.Decrypt and
    /// SafeStringP12.EncryptCore reach the native library through it. It keeps no fields of its
    /// own.
    /// </summary>
    static class TextCryptor
    {
        /// <summary>
        /// Fixed size in bytes for the LCC and P12 paths: input is encoded into a 256-byte array
        /// and the same size is allocated for their native buffers. The other paths size their
        /// buffers from the input instead.
        /// </summary>
        private const int ArraySize = 256;

        #region LCC

        // The actual function signatures
        [DllImport("TextHelperWrapper.dll", CharSet = CharSet.None, EntryPoint = "cryptPlainToLcc_wrapped")]
        private static extern int CryptPlainToLcc([In] ref IntPtr inBuffer, int inBufferSize, [In] ref IntPtr localId, int localIdSize, [In] ref IntPtr outBuffer, [In, Out] IntPtr outSize);

        /// <summary>
        /// Same export as CryptPlainToLcc but loaded from the 64-bit library; Encrypt picks one of
        /// the pair with Is64BitSystem. Each ref IntPtr passes the address of a pointer variable,
        /// while outSize is the address of an unmanaged int that is read back as the output length.
        /// </summary>
        [DllImport("TextHelperWrapper64.dll", CharSet = CharSet.None, EntryPoint = "cryptPlainToLcc_wrapped")]
        private static extern int CryptPlainToLcc64([In] ref IntPtr inBuffer, int inBufferSize, [In] ref IntPtr localId, int localIdSize, [In] ref IntPtr outBuffer, [In, Out] IntPtr outSize);

        #endregion

        #region BASE64
        // The actual function signatures
        [DllImport("TextHelperWrapper.dll", CharSet = CharSet.None, EntryPoint = "cryptPlainToBase_wrapped")]
        private static extern int CryptPlainToBase([In] ref IntPtr inBuffer, int inBufferSize, [In] ref IntPtr outBuffer, [In, Out] IntPtr outSize);

        /// <summary>
        /// The 64 suffix marks the 64-bit library, as with CryptPlainToLcc64, not a Base64 step;
        /// both declarations bind the same export.
        /// </summary>
        [DllImport("TextHelperWrapper64.dll", CharSet = CharSet.None, EntryPoint = "cryptPlainToBase_wrapped")]
        private static extern int CryptPlainToBase64([In] ref IntPtr inBuffer, int inBufferSize, [In] ref IntPtr outBuffer, [In, Out] IntPtr outSize);


        /// <summary>
        /// Bound only in the 64-bit library; EncryptP12 uses -1 as the result when Is64BitSystem is
        /// false.
        /// </summary>
        [DllImport("TextHelperWrapper64.dll", CharSet = CharSet.None, EntryPoint = "cryptPlainToP12_wrapped")]
        private static extern int CryptPlainToP12([In] ref IntPtr inBuffer, int inSize, [In] ref IntPtr outBuffer, [In, Out] IntPtr outSize);

        #endregion


        [DllImport("TextHelperWrapper64.dll", CharSet = CharSet.None, EntryPoint = "cryptSdbToApi_wrapped")]
        private static extern int CryptSdbToApi([In] ref IntPtr inBuffer, int inSize, [In] ref IntPtr outBuffer, [In, Out] IntPtr outSize);

        [DllImport("TextHelperWrapper64.dll", CharSet = CharSet.None, EntryPoint = "cryptBaseToPlain_wrapped")]
        private static extern int CryptBaseToPlain64([In] ref IntPtr inBuffer, int inSize, [In] ref IntPtr outBuffer, [In, Out] IntPtr outSize);

        /// <summary>
        /// This export and the ones around it are bound only in the 64-bit library too; their
        /// callers use -1 as the result on other systems, which surfaces as a Win32Exception.
        /// </summary>
        [DllImport("TextHelperWrapper64.dll", CharSet = CharSet.None, EntryPoint = "cryptSdbToPlainStream_wrapped")]
        private static extern int CryptSdbToPlainStream([In] ref IntPtr inBuffer, int inSize, [In] ref IntPtr outBuffer, [In, Out] IntPtr outSize);

        [DllImport("TextHelperWrapper64.dll", CharSet = CharSet.None, EntryPoint = "cryptSdbToPlainStreamBase64_wrapped")]
        private static extern int CryptSdbToPlainStreamBase64([In] ref IntPtr inBuffer, int inSize, [In] ref IntPtr outBuffer, [In, Out] IntPtr outSize);

        [DllImport("TextHelperWrapper64.dll", CharSet = CharSet.None, EntryPoint = "cryptPlainStreamToSdb_wrapped")]
        private static extern int CryptPlainStreamToSdb([In] ref IntPtr inBuffer, int inSize, [In] ref IntPtr outBuffer, [In, Out] IntPtr outSize);

        [DllImport("TextHelperWrapper64.dll", CharSet = CharSet.None, EntryPoint = "cryptPlainStreamToSdbBase64_wrapped")]
        private static extern int CryptPlainStreamToSdbBase64([In] ref IntPtr inBuffer, int inSize, [In] ref IntPtr outBuffer, [In, Out] IntPtr outSize);


        #region Password Encryption
        /// <summary>
        /// Dispatches on mode to one of four conversions: PLAIN2LCC, PLAIN2BASE, PLAINSTREAM2SDB or
        /// PLAINSTREAM2SDBBASE64. Any other mode falls through every branch and returns null, which
        /// SafeString.Encrypt leaves uncached so the next call retries. A null text throws in the
        /// encoding step before any unmanaged memory is allocated.
        /// </summary>
        internal static byte[] Encrypt(string text, int mode)
        {
            byte[] encryptedArray = null;

            if (mode == SafeString.EncryptionModes.PLAIN2LCC) //1     Encrypt Bytes
            {
                // Zero-filled 256-byte buffer; the whole buffer goes to native memory but only
                // length bytes are declared as input. Example: "abc" gives length 3 with bytes 3
                // to 255 left zero. Text whose UTF-8 form exceeds 256 bytes makes GetBytes throw
                // ArgumentException before anything is allocated.
                byte[] stringAsBytes = new byte[ArraySize];
                byte[] localId = new byte[ArraySize];
                int length = System.Text.Encoding.UTF8.GetBytes(text, 0, text.Length, stringAsBytes, 0);

                // Allocate memory
                IntPtr inputPtr = Marshal.AllocHGlobal(ArraySize); // text (string to be encrypted)
                IntPtr localIdPtr = Marshal.AllocHGlobal(ArraySize);
                IntPtr outputPtr = Marshal.AllocHGlobal(ArraySize); // to get encrypted
                // Four-byte slot for the output length; AllocHGlobal does not zero it, so its
                // value only means something after a zero result.
                IntPtr outputSizePtr = Marshal.AllocHGlobal(sizeof(int));

                try
                {   // Copy from managed memory to unmanaged memory
                    // Copies all ArraySize bytes, not just length, so the native buffer holds the
                    // zero padding as well.
                    Marshal.Copy(stringAsBytes, 0, inputPtr, ArraySize);
                    Marshal.Copy(localId, 0, localIdPtr, ArraySize);

                    // Call wrapped function
                    int result = Is64BitSystem() ? CryptPlainToLcc64(ref inputPtr, length, ref localIdPtr, 0, ref outputPtr, outputSizePtr) :
                                                           CryptPlainToLcc(ref inputPtr, length, ref localIdPtr, 0, ref outputPtr, outputSizePtr);

                    // A non-zero return is treated as a Win32 error code; Win32Exception builds
                    // its message from that code, and the finally block still frees all four
                    // buffers.
                    if (result != 0)
                    {
                        throw (new System.ComponentModel.Win32Exception(result));
                    }

                    // Get the size of the encrypted part (previously set by function)
                    int encryptedArrayLength = Marshal.ReadInt32(outputSizePtr, 0);

                    // Reads the output one byte at a time for the length the native call wrote;
                    // the other branches do the same with a single Marshal.Copy.
                    encryptedArray = Enumerable.Range(0, encryptedArrayLength)
                                               .Select(i => Marshal.ReadByte(outputPtr, i))
                                               .ToArray();


                }
                finally
                {   // Clean up   
                    Marshal.FreeHGlobal(inputPtr);
                    Marshal.FreeHGlobal(localIdPtr);
                    Marshal.FreeHGlobal(outputPtr);
                    Marshal.FreeHGlobal(outputSizePtr);
                }
                return encryptedArray;
            }

            
            else if (mode == SafeString.EncryptionModes.PLAIN2BASE)
            {
                // This branch and the two stream branches size the input buffer to the exact UTF-8
                // length, so there is no 256-byte limit. Empty text gives length 0, which still
                // allocates and calls the native function with zero input.
                byte[] stringAsBytes = System.Text.Encoding.UTF8.GetBytes(text); // UTF-8 byte array
                int length = stringAsBytes.Length;

                IntPtr inputPtr = Marshal.AllocHGlobal(length); // input text
                IntPtr outputPtr = IntPtr.Zero; // real output buffer
                IntPtr outputSizePtr = Marshal.AllocHGlobal(sizeof(int));

                try
                {   
                    Marshal.Copy(stringAsBytes, 0, inputPtr, length);

                    // Allocate output buffer (worst case: Base64 ≈ 1.34×input size)
                    int maxOutputSize = Math.Max(4096, length * 2);
                    // Allocated inside try so that, if AllocHGlobal throws, the finally block sees
                    // IntPtr.Zero and skips freeing it. The floor of 4096 covers short input and
                    // longer input gets twice its size: 10 bytes gives 4096, 3000 bytes gives
                    // 6000.
                    outputPtr = Marshal.AllocHGlobal(maxOutputSize);

                    // Both libraries export this conversion, so it runs on either architecture.
                    int result = Is64BitSystem() ? CryptPlainToBase64(ref inputPtr, length, ref outputPtr, outputSizePtr) :
                                                           CryptPlainToBase(ref inputPtr, length, ref outputPtr, outputSizePtr);

                    if (result != 0)
                        throw new System.ComponentModel.Win32Exception(result);

                    // The reported length is used as is; a negative value makes the byte array
                    // allocation throw, and the finally block still frees the buffers.
                    int encryptedArrayLength = Marshal.ReadInt32(outputSizePtr, 0);
                    encryptedArray = new byte[encryptedArrayLength];
                    Marshal.Copy(outputPtr, encryptedArray, 0, encryptedArrayLength);
                }
                finally
                {
                    Marshal.FreeHGlobal(inputPtr);
                    if (outputPtr != IntPtr.Zero) Marshal.FreeHGlobal(outputPtr);
                    Marshal.FreeHGlobal(outputSizePtr);
                }
            }
            else if (mode == SafeString.EncryptionModes.PLAINSTREAM2SDB)
            {
                // Same buffer steps as PLAIN2BASE, but only a 64-bit export exists for this
                // conversion.
                byte[] stringAsBytes = System.Text.Encoding.UTF8.GetBytes(text);
                int length = stringAsBytes.Length;

                IntPtr inputPtr = Marshal.AllocHGlobal(length);
                IntPtr outputPtr = IntPtr.Zero;
                IntPtr outputSizePtr = Marshal.AllocHGlobal(sizeof(int));

                try
                {
                    Marshal.Copy(stringAsBytes, 0, inputPtr, length);

                    int maxOutputSize = Math.Max(4096, length * 2);
                    outputPtr = Marshal.AllocHGlobal(maxOutputSize);

                    // When Is64BitSystem is false no native call is made; result becomes -1 and
                    // the Win32Exception below carries that code.
                    int result = Is64BitSystem() ? CryptPlainStreamToSdb(ref inputPtr, length, ref outputPtr, outputSizePtr) : -1;

                    if (result != 0)
                        throw new System.ComponentModel.Win32Exception(result);

                    int encryptedArrayLength = Marshal.ReadInt32(outputSizePtr, 0);
                    encryptedArray = new byte[encryptedArrayLength];
                    Marshal.Copy(outputPtr, encryptedArray, 0, encryptedArrayLength);
                }
                finally
                {
                    Marshal.FreeHGlobal(inputPtr);
                    if (outputPtr != IntPtr.Zero) Marshal.FreeHGlobal(outputPtr);
                    Marshal.FreeHGlobal(outputSizePtr);
                }
            }

            else if (mode == SafeString.EncryptionModes.PLAINSTREAM2SDBBASE64)
            {
                // Matches the PLAINSTREAM2SDB branch step for step except for the export it calls.
                byte[] stringAsBytes = System.Text.Encoding.UTF8.GetBytes(text);
                int length = stringAsBytes.Length;

                IntPtr inputPtr = Marshal.AllocHGlobal(length);
                IntPtr outputPtr = IntPtr.Zero;
                IntPtr outputSizePtr = Marshal.AllocHGlobal(sizeof(int));

                try
                {
                    Marshal.Copy(stringAsBytes, 0, inputPtr, length);

                    int maxOutputSize = Math.Max(4096, length * 2);
                    outputPtr = Marshal.AllocHGlobal(maxOutputSize);

                    int result = Is64BitSystem() ? CryptPlainStreamToSdbBase64(ref inputPtr, length, ref outputPtr, outputSizePtr) : -1;

                    if (result != 0)
                        throw new System.ComponentModel.Win32Exception(result);

                    int encryptedArrayLength = Marshal.ReadInt32(outputSizePtr, 0);
                    encryptedArray = new byte[encryptedArrayLength];
                    Marshal.Copy(outputPtr, encryptedArray, 0, encryptedArrayLength);
                }
                finally
                {
                    Marshal.FreeHGlobal(inputPtr);
                    if (outputPtr != IntPtr.Zero) Marshal.FreeHGlobal(outputPtr);
                    Marshal.FreeHGlobal(outputSizePtr);
                }
            }

            // Reached by the PLAIN2BASE and stream branches and by unhandled modes, which return
            // null.
            return encryptedArray;
        }
        #endregion


        #region P12 Encryption
        // Called from SafeStringP12.EncryptCore
        internal static byte[] EncryptP12(string text)
        {
            byte[] encryptedArray;

            // Same fixed 256-byte limit as PLAIN2LCC: longer UTF-8 input throws in GetBytes, and
            // the full zero-padded buffer is copied while only length is passed to the native
            // call.
            byte[] inputBytes = new byte[ArraySize];
            int length = System.Text.Encoding.UTF8.GetBytes(text, 0, text.Length, inputBytes, 0);

            IntPtr inputPtr = Marshal.AllocHGlobal(ArraySize);
            // Unlike the variable-size branches, the output buffer is allocated before the try at
            // a fixed ArraySize bytes, so the finally frees it without a zero check.
            IntPtr outputPtr = Marshal.AllocHGlobal(ArraySize);
            IntPtr outputSizePtr = Marshal.AllocHGlobal(sizeof(int));

            try
            {   Marshal.Copy(inputBytes, 0, inputPtr, ArraySize);

                int result = Is64BitSystem() ? CryptPlainToP12(ref inputPtr, length, ref outputPtr, outputSizePtr) : -1;
                if (result != 0)
                {
                    throw (new System.ComponentModel.Win32Exception(result));
                }

                int encryptedArrayLength = Marshal.ReadInt32(outputSizePtr, 0);
                encryptedArray = new byte[encryptedArrayLength];
                Marshal.Copy(outputPtr, encryptedArray, 0, encryptedArrayLength);
            }
            finally
            {
                Marshal.FreeHGlobal(inputPtr);
                Marshal.FreeHGlobal(outputPtr);
                Marshal.FreeHGlobal(outputSizePtr);
            }

            return encryptedArray;
        }
        #endregion


        /// <summary>
        /// Reverses three formats, BASE2PLAIN, SDB2PLAINSTREAM and SDB2PLAINSTREAMBASE64, and
        /// returns the native output decoded as UTF-8. Any other mode returns null. A null
        /// encryptedArray throws NullReferenceException when its Length is read.
        /// </summary>
        internal static string Decrypt(byte[] encryptedArray, int length, int mode)
        {
            byte[] plaintext = null;

            string val = null;

            // The three checks are separate if statements rather than else if; since they compare
            // one mode value against distinct constants, at most one branch runs.
            if (mode == SafeString.EncryptionModes.BASE2PLAIN)
            {
                int cipherLen = encryptedArray.Length;

                IntPtr inputPtr = Marshal.AllocHGlobal(cipherLen);
                IntPtr outputPtr = IntPtr.Zero;
                IntPtr outputSizePtr = Marshal.AllocHGlobal(sizeof(int));

                try
                {
                    Marshal.Copy(encryptedArray, 0, inputPtr, cipherLen);

                    // Same output sizing as the encrypt side: a 200-byte cipher gets 4096 bytes, a
                    // 5000-byte cipher gets 10000.
                    int maxOutputSize = Math.Max(4096, cipherLen * 2);
                    outputPtr = Marshal.AllocHGlobal(maxOutputSize);

                    int result = Is64BitSystem() ? CryptBaseToPlain64(ref inputPtr, cipherLen, ref outputPtr, outputSizePtr) : -1;
                    if (result != 0)
                        throw new System.ComponentModel.Win32Exception(result);

                    int outLen = Marshal.ReadInt32(outputSizePtr, 0);
                    plaintext = new byte[outLen];
                    Marshal.Copy(outputPtr, plaintext, 0, outLen);

                    // Decodes exactly outLen bytes, so no terminator is needed; invalid UTF-8
                    // sequences become replacement characters rather than an error.
                    val = System.Text.Encoding.UTF8.GetString(plaintext);
                }
                finally
                {
                    Marshal.FreeHGlobal(inputPtr);
                    if (outputPtr != IntPtr.Zero) Marshal.FreeHGlobal(outputPtr);
                    Marshal.FreeHGlobal(outputSizePtr);
                }
            }

            // Same steps as BASE2PLAIN with the stream export; on a system Is64BitSystem rejects
            // it throws with code -1.
            if (mode == SafeString.EncryptionModes.SDB2PLAINSTREAM)
            {
                int cipherLen = encryptedArray.Length;

                IntPtr inputPtr = Marshal.AllocHGlobal(cipherLen);
                IntPtr outputPtr = IntPtr.Zero;
                IntPtr outputSizePtr = Marshal.AllocHGlobal(sizeof(int));

                try
                {
                    Marshal.Copy(encryptedArray, 0, inputPtr, cipherLen);

                    int maxOutputSize = Math.Max(4096, cipherLen * 2);
                    outputPtr = Marshal.AllocHGlobal(maxOutputSize);

                    int result = Is64BitSystem() ? CryptSdbToPlainStream(ref inputPtr, cipherLen, ref outputPtr, outputSizePtr) : -1;
                    if (result != 0)
                        throw new System.ComponentModel.Win32Exception(result);

                    int outLen = Marshal.ReadInt32(outputSizePtr, 0);
                    plaintext = new byte[outLen];
                    Marshal.Copy(outputPtr, plaintext, 0, outLen);

                    val = System.Text.Encoding.UTF8.GetString(plaintext);
                }
                finally
                {
                    Marshal.FreeHGlobal(inputPtr);
                    if (outputPtr != IntPtr.Zero) Marshal.FreeHGlobal(outputPtr);
                    Marshal.FreeHGlobal(outputSizePtr);
                }
            }

            // Same steps again with the Base64 stream export.
            if (mode == SafeString.EncryptionModes.SDB2PLAINSTREAMBASE64)
            {
                int cipherLen = encryptedArray.Length;

                IntPtr inputPtr = Marshal.AllocHGlobal(cipherLen);
                IntPtr outputPtr = IntPtr.Zero;
                IntPtr outputSizePtr = Marshal.AllocHGlobal(sizeof(int));

                try
                {
                    Marshal.Copy(encryptedArray, 0, inputPtr, cipherLen);

                    int maxOutputSize = Math.Max(4096, cipherLen * 2);
                    outputPtr = Marshal.AllocHGlobal(maxOutputSize);

                    int result = Is64BitSystem() ? CryptSdbToPlainStreamBase64(ref inputPtr, cipherLen, ref outputPtr, outputSizePtr) : -1;
                    if (result != 0)
                        throw new System.ComponentModel.Win32Exception(result);

                    int outLen = Marshal.ReadInt32(outputSizePtr, 0);
                    plaintext = new byte[outLen];
                    Marshal.Copy(outputPtr, plaintext, 0, outLen);

                    val = System.Text.Encoding.UTF8.GetString(plaintext);
                }
                finally
                {
                    Marshal.FreeHGlobal(inputPtr);
                    if (outputPtr != IntPtr.Zero) Marshal.FreeHGlobal(outputPtr);
                    Marshal.FreeHGlobal(outputSizePtr);
                }
            }

            // Null when no branch matched the mode.
            return val;
        }

            #region Helpers

            /// <summary>
            /// Reads PROCESSOR_ARCHITECTURE, which Windows sets per process: a 32-bit process on
            /// 64-bit Windows sees x86 and gets false, as does any architecture other than AMD64,
            /// such as ARM64. An unset variable gives null, which also yields false.
            /// </summary>
            private static bool Is64BitSystem()
        {
             return Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE") == "AMD64";
        }

        #endregion


    }
}
