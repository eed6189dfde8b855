using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Xunit;

namespace Tests.WinApi
{
    public class SharedMemoryTests
    {
        // The traced module creates its mapping; SharedMemory holds the import for it but never
        // calls it, so the test calls that import to stand in for the module.
        private static int CreateModuleMapping(string moduleName, int size)
        {
            MethodInfo create = typeof(SharedMemory).GetMethod("CreateFileMapping", BindingFlags.NonPublic | BindingFlags.Static);
            string name = calconst.CALIBRATION_OBJECT_PREFIX + TraceConceptDefines.COMPANY_AND_DEPARTMENT_ID + moduleName;
            const int PAGE_READWRITE = 4;
            return (int)create.Invoke(null, new object[] { -1, 0, PAGE_READWRITE, 0, size, name });
        }

        private static void CloseModuleMapping(int handle)
        {
            typeof(SharedMemory).GetMethod("CloseHandle", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { handle });
        }

        [Fact]
        public void TwoUsersOfOneModuleSeeTheSameEntryAndExcludeEachOther()
        {
            string moduleName = "WinApiTest" + System.Diagnostics.Process.GetCurrentProcess().Id;
            Assert.False(SharedMemory.CheckModuleRunning(moduleName));
            int mapping = CreateModuleMapping(moduleName, Marshal.SizeOf(typeof(TraceConceptDefines.TC_ModuleEntry)));
            Assert.NotEqual(0, mapping);
            try
            {
                Assert.True(SharedMemory.CheckModuleRunning(moduleName));
                SharedMemory viewer = new SharedMemory(moduleName);
                SharedMemory module = new SharedMemory(moduleName);
                Assert.True(viewer.OpenModuleEntry());
                Assert.True(module.OpenModuleEntry());

                TraceConceptDefines.TC_ModuleEntry entry = module.GetModuleEntry(true);
                entry.traceLevel = 7;
                module.SetModuleEntry(entry, true);
                Assert.Equal(7u, viewer.GetModuleEntry(true).traceLevel);

                // While the viewer holds the module's lock, the module's locked write must wait.
                viewer.moduleLock.Acquire();
                entry.traceLevel = 8;
                Thread writer = new Thread(() => module.SetModuleEntry(entry, true));
                writer.Start();
                Assert.False(writer.Join(500));
                Assert.Equal(7u, viewer.GetModuleEntry(false).traceLevel);
                viewer.moduleLock.Release();
                Assert.True(writer.Join(5000));
                Assert.Equal(8u, viewer.GetModuleEntry(true).traceLevel);

                viewer.CloseModuleEntry();
                module.CloseModuleEntry();
            }
            finally
            {
                CloseModuleMapping(mapping);
            }
            Assert.False(SharedMemory.CheckModuleRunning(moduleName));
        }
    }
}
