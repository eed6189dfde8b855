/*
 * Writes security events through a Windows ETW provider: password protection switched on or off,
 * accounts enabled or disabled, and configuration and certificate changes. SE_COMSET builds twelve
 * fixed EventDescriptor values in its constructor. It exposes one public method per descriptor,
 * and each method forwards its string payload to the SESecurityEventsEventProvider instance that
 * SE_COMSET owns. The four packing methods on that provider lay the strings out as native
 * event-data records and hand them to the base EventProvider write call. Most public methods
 * return true at once when no session has the provider enabled, and disposing SE_COMSET disposes
 * the provider.
 */
using System;
using System.Diagnostics.Eventing;

namespace Siemens.COMSET.Securityevents
{
    /// <summary>
    /// Each instance creates and registers its own provider through the field initializer, so every
    /// SE_COMSET object is a separate ETW registration until it is disposed.
    /// </summary>
    public class SE_COMSET : IDisposable
    {
        /// <summary>
        /// There is no IsEnabled pre-check here, and with a single string argument the call binds
        /// to the base EventProvider.WriteEvent(ref EventDescriptor, string) overload, because the
        /// derived class defines only two- and three-string versions.
        /// </summary>
        public bool EventWriteSE_ACCESS_PWD_ENABLED(string protocol)
        {
           return m_provider.WriteEvent(ref SE_ACCESS_PWD_ENABLED
               ,protocol
            );
        }
        public bool EventWriteSE_ACCESS_PWD_DISABLED(string protocol)
        {
           return m_provider.WriteEvent(ref SE_ACCESS_PWD_DISABLED
               ,protocol
            );
        }
        public bool EventWriteSE_ACCOUNT_DISABLED(string protocol, string username)
        {
            // When no session has enabled the provider, the method returns true without reading
            // the arguments, so a null argument only throws, from reading Length in the packing
            // method, once a session is listening.
            if (!m_provider.IsEnabled())
                return true;
           // Two strings resolve to the provider's own two-field WriteEvent, with protocol as the
           // first payload field and username as the second.
           return m_provider.WriteEvent(ref SE_ACCOUNT_DISABLED
               ,protocol
               ,username
            );
        }
        public bool EventWriteSE_ACCOUNT_ENABLED(string protocol, string username)
        {
            if (!m_provider.IsEnabled())
                return true;
           return m_provider.WriteEvent(ref SE_ACCOUNT_ENABLED
               ,protocol
               ,username
            );
        }
        public bool EventWriteSE_CONFIG_CHANGE(string protocol, string username)
        {
            if (!m_provider.IsEnabled())
                return true;
           return m_provider.WriteEvent(ref SE_CONFIG_CHANGE
               ,protocol
               ,username
            );
        }
        public bool EventWriteSE_CONFIG_CHANGE_DETAIL(string username, string detail)
        {
            if (!m_provider.IsEnabled())
                return true;
           // Goes through WriteDetailEvent, which packs like the two-string WriteEvent, with
           // username as field one and detail as field two.
           return m_provider.WriteDetailEvent(ref SE_CONFIG_CHANGE_DETAIL
               ,username
               ,detail
            );
        }
        public bool EventWriteSE_CONFIG_CHANGE_DETAIL_PROTOCOL(string protocol, string username, string detail)
        {
            if (!m_provider.IsEnabled())
                return true;
           // Uses the three-field overload, whose payload order follows the argument order:
           // protocol, username, detail.
           return m_provider.WriteEvent(ref SE_CONFIG_CHANGE_DETAIL_PROTOCOL
               ,protocol
               ,username
               ,detail
            );
        }
        public bool EventWriteSE_SECURITY_CONFIGURATION_CHANGED1(string username, string KindOfCertificate)
        {
            if (!m_provider.IsEnabled())
                return true;
           // Goes through WriteCertificateEvent, with username as the first field and
           // KindOfCertificate as the second.
           return m_provider.WriteCertificateEvent(ref SE_SECURITY_CONFIGURATION_CHANGED1
               ,username
               ,KindOfCertificate
            );
        }
        public bool EventWriteSE_SECURITY_CONFIGURATION_CHANGED2(string username, string KindOfCertificate)
        {
            if (!m_provider.IsEnabled())
                return true;
           return m_provider.WriteCertificateEvent(ref SE_SECURITY_CONFIGURATION_CHANGED2
               ,username
               ,KindOfCertificate
            );
        }
        /// <summary>
        /// Like the first two methods, this has no pre-check and binds to the base single-string
        /// overload, with username as the only field.
        /// </summary>
        public bool EventWriteSE_SECURITY_CONFIGURATION_CHANGED3(string username)
        {
           return m_provider.WriteEvent(ref SE_SECURITY_CONFIGURATION_CHANGED3
               ,username
            );
        }
        public bool EventWriteSE_ACCESS_PWD_ENABLED_USER(string protocol, string username)
        {
            if (!m_provider.IsEnabled())
                return true;
           return m_provider.WriteEvent(ref SE_ACCESS_PWD_ENABLED_USER
               ,protocol
               ,username
            );
        }
        public bool EventWriteSE_ACCESS_PWD_DISABLED_USER(string protocol, string username)
        {
            if (!m_provider.IsEnabled())
                return true;
           return m_provider.WriteEvent(ref SE_ACCESS_PWD_DISABLED_USER
               ,protocol
               ,username
            );
        }

        /// <summary>
        /// Constructed along with the object, and sessions must enable exactly this provider Guid
        /// to receive any of the events written below.
        /// </summary>
        internal Siemens.COMSET.SESecurityEventsEventProvider m_provider = new Siemens.COMSET.SESecurityEventsEventProvider(new Guid("00000000-0000-0000-0000-000000000000"));

        #region Event Descriptors

        /// <summary>
        /// Each descriptor is assigned once in the constructor and passed by ref only because the
        /// write APIs take it that way.
        /// </summary>
        protected EventDescriptor SE_ACCESS_PWD_ENABLED;
        protected EventDescriptor SE_ACCESS_PWD_DISABLED;
        protected EventDescriptor SE_ACCOUNT_DISABLED;
        protected EventDescriptor SE_ACCOUNT_ENABLED;
        protected EventDescriptor SE_CONFIG_CHANGE;
        protected EventDescriptor SE_CONFIG_CHANGE_DETAIL;
        protected EventDescriptor SE_CONFIG_CHANGE_DETAIL_PROTOCOL;
        protected EventDescriptor SE_SECURITY_CONFIGURATION_CHANGED1;
        protected EventDescriptor SE_SECURITY_CONFIGURATION_CHANGED2;
        protected EventDescriptor SE_SECURITY_CONFIGURATION_CHANGED3;
        protected EventDescriptor SE_ACCESS_PWD_ENABLED_USER;
        protected EventDescriptor SE_ACCESS_PWD_DISABLED_USER;

        #endregion

        public SE_COMSET()
        {
            // All twelve descriptors share version 0x0, channel 0x10, level 0x4, opcode 0x0, task
            // 0x0 and the same single top-bit keyword, and only the id differs, running 0x0 to 0xb
            // in declaration order, so consumers tell these events apart by id alone.
            SE_ACCESS_PWD_ENABLED = new EventDescriptor(
                0x0,  // id
                0x0,  // version
                0x10,  // channel
                0x4,  // level
                0x0,  // opcode
                0x0,  // task
                unchecked((long)0x8000000000000000)   // keyword
                );
            SE_ACCESS_PWD_DISABLED = new EventDescriptor(
                0x1,  // id
                0x0,  // version
                0x10,  // channel
                0x4,  // level
                0x0,  // opcode
                0x0,  // task
                unchecked((long)0x8000000000000000)   // keyword
                );
            SE_ACCOUNT_DISABLED = new EventDescriptor(
                0x2,  // id
                0x0,  // version
                0x10,  // channel
                0x4,  // level
                0x0,  // opcode
                0x0,  // task
                unchecked((long)0x8000000000000000)   // keyword
                );
            SE_ACCOUNT_ENABLED = new EventDescriptor(
                0x3,  // id
                0x0,  // version
                0x10,  // channel
                0x4,  // level
                0x0,  // opcode
                0x0,  // task
                unchecked((long)0x8000000000000000)   // keyword
                );
            SE_CONFIG_CHANGE = new EventDescriptor(
                0x4,  // id
                0x0,  // version
                0x10,  // channel
                0x4,  // level
                0x0,  // opcode
                0x0,  // task
                unchecked((long)0x8000000000000000)   // keyword
                );
            SE_CONFIG_CHANGE_DETAIL = new EventDescriptor(
                0x5,  // id
                0x0,  // version
                0x10,  // channel
                0x4,  // level
                0x0,  // opcode
                0x0,  // task
                unchecked((long)0x8000000000000000)   // keyword
                );
            SE_CONFIG_CHANGE_DETAIL_PROTOCOL = new EventDescriptor(
                0x6,  // id
                0x0,  // version
                0x10,  // channel
                0x4,  // level
                0x0,  // opcode
                0x0,  // task
                unchecked((long)0x8000000000000000)   // keyword
                );
            SE_SECURITY_CONFIGURATION_CHANGED1 = new EventDescriptor(
                0x7,  // id
                0x0,  // version
                0x10,  // channel
                0x4,  // level
                0x0,  // opcode
                0x0,  // task
                unchecked((long)0x8000000000000000)   // keyword
                );
            SE_SECURITY_CONFIGURATION_CHANGED2 = new EventDescriptor(
                0x8,  // id
                0x0,  // version
                0x10,  // channel
                0x4,  // level
                0x0,  // opcode
                0x0,  // task
                unchecked((long)0x8000000000000000)   // keyword
                );
            SE_SECURITY_CONFIGURATION_CHANGED3 = new EventDescriptor(
                0x9,  // id
                0x0,  // version
                0x10,  // channel
                0x4,  // level
                0x0,  // opcode
                0x0,  // task
                unchecked((long)0x8000000000000000)   // keyword
                );
            SE_ACCESS_PWD_ENABLED_USER = new EventDescriptor(
                0xa,  // id
                0x0,  // version
                0x10,  // channel
                0x4,  // level
                0x0,  // opcode
                0x0,  // task
                unchecked((long)0x8000000000000000)   // keyword
                );
            SE_ACCESS_PWD_DISABLED_USER = new EventDescriptor(
                0xb,  // id
                0x0,  // version
                0x10,  // channel
                0x4,  // level
                0x0,  // opcode
                0x0,  // task
                unchecked((long)0x8000000000000000)   // keyword
                );
        }

        /// <summary>
        /// Only a call with disposing true releases the provider; a call with false does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_provider.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime not to finalize this object, since the provider has already been
            // released.
            GC.SuppressFinalize(this);
        }
    }
}

#pragma warning restore 1591

namespace Siemens.COMSET
{
    using System;
    using System.Diagnostics.Eventing;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Adds typed write helpers over EventProvider that point native event-data records straight at
    /// pinned string memory instead of copying the strings.
    /// </summary>
    internal class SESecurityEventsEventProvider : EventProvider
    {

        //
        // Constructor.
        //
        internal SESecurityEventsEventProvider(Guid providerId) : base(providerId) {}

    #pragma warning disable 1591

        //
        //Event Write Methods
        //
        internal unsafe bool WriteEvent(ref EventDescriptor eventDescriptor, string protocol, string username)
        {
            // Returns true without writing when the descriptor's level and keywords are not
            // enabled; otherwise it returns the result of the base write.
            int argumentCount = 2;
            bool status = true;
            if (IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
       
                // The stack buffer holds argumentCount records of 16 bytes each, and it is used
                // only within this call.
                byte* userData = stackalloc byte[sizeof(EventData) * argumentCount];
                EventData* userDataPtr = (EventData*) userData;
                // The byte size counts UTF-16 chars plus the terminating null: "abc" has Length 3,
                // giving (3 + 1) * 2 = 8 bytes, and a null string throws NullReferenceException
                // here.
                userDataPtr->Size = (uint) ((protocol.Length + 1) * 2);
                userDataPtr[1].Size = (uint) ((username.Length + 1) * 2);
                // Pins both strings so the garbage collector cannot move them while the native
                // write reads the raw addresses, which is why the write has to happen inside this
                // block.
                fixed (char* P = protocol, P_1 = username)
                {
                    userDataPtr->DataPointer = (ulong) P;
                    userDataPtr[1].DataPointer = (ulong) P_1;

                    // Hands the record count and the buffer address to the protected base overload
                    // that takes raw event data.
                    status = WriteEvent(ref eventDescriptor, argumentCount, (IntPtr) userData);
                }
            }

            return status;
        }
        /// <summary>
        /// Uses the same two-record packing as the two-string WriteEvent, with username in record 0
        /// and detail in record 1.
        /// </summary>
        internal unsafe bool WriteDetailEvent(ref EventDescriptor eventDescriptor, string username, string detail)
        {
            int argumentCount = 2;
            bool status = true;
            if (IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
       
                byte* userData = stackalloc byte[sizeof(EventData) * argumentCount];
                EventData* userDataPtr = (EventData*) userData;
                userDataPtr->Size = (uint) ((username.Length + 1) * 2);
                userDataPtr[1].Size = (uint) ((detail.Length + 1) * 2);
                fixed (char* P = username, P_1 = detail)
                {
                    userDataPtr->DataPointer = (ulong) P;
                    userDataPtr[1].DataPointer = (ulong) P_1;

                    status = WriteEvent(ref eventDescriptor, argumentCount, (IntPtr) userData);
                }
            }

            return status;
        }
        /// <summary>
        /// Record i is paired with the i-th string in both the Size and DataPointer steps, so
        /// protocol, username and detail must keep this order in each step, or sizes would describe
        /// the wrong strings.
        /// </summary>
        internal unsafe bool WriteEvent(ref EventDescriptor eventDescriptor, string protocol, string username, string detail)
        {
            int argumentCount = 3;
            bool status = true;
            if (IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
       
                byte* userData = stackalloc byte[sizeof(EventData) * argumentCount];
                EventData* userDataPtr = (EventData*) userData;
                userDataPtr->Size = (uint) ((protocol.Length + 1) * 2);
                userDataPtr[1].Size = (uint) ((username.Length + 1) * 2);
                userDataPtr[2].Size = (uint) ((detail.Length + 1) * 2);
                fixed (char* P = protocol, P_1 = username, P_2 = detail)
                {
                    userDataPtr->DataPointer = (ulong) P;
                    userDataPtr[1].DataPointer = (ulong) P_1;
                    userDataPtr[2].DataPointer = (ulong) P_2;

                    status = WriteEvent(ref eventDescriptor, argumentCount, (IntPtr) userData);
                }
            }

            return status;
        }
        /// <summary>
        /// Uses the same two-record packing as WriteDetailEvent, with kindOfCertificate in record
        /// 1.
        /// </summary>
        internal unsafe bool WriteCertificateEvent(ref EventDescriptor eventDescriptor, string username, string kindOfCertificate)
        {
            int argumentCount = 2;
            bool status = true;
            if (IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
       
                byte* userData = stackalloc byte[sizeof(EventData) * argumentCount];
                EventData* userDataPtr = (EventData*) userData;
                userDataPtr->Size = (uint) ((username.Length + 1) * 2);
                userDataPtr[1].Size = (uint) ((kindOfCertificate.Length + 1) * 2);
                fixed (char* P = username, P_1 = kindOfCertificate)
                {
                    userDataPtr->DataPointer = (ulong) P;
                    userDataPtr[1].DataPointer = (ulong) P_1;

                    status = WriteEvent(ref eventDescriptor, argumentCount, (IntPtr) userData);
                }
            }

            return status;
        }
    #pragma warning restore 1591

        /// <summary>
        /// The explicit 16-byte layout mirrors the native event-data descriptor, with a 64-bit
        /// address at offset 0, a 32-bit byte size at 8 and a reserved int at 12, so the stack
        /// array can be passed to the native write as is, even in a 32-bit process.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 16)]
        private struct EventData
        {
            [FieldOffset(0)]
            internal UInt64 DataPointer;
            [FieldOffset(8)]
            internal uint Size;
            [FieldOffset(12)]
            internal int Reserved;
        }
    }
}
