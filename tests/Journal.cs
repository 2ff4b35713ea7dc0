/*
 * Calls the native library's own journal exports by name. Calls returns the logged call lines as
 * one string and Reset clears them. TempFile gives a fresh unique path for output files.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace DorriRo.Video.SDK.Tests
{
    /// <summary>
    /// Reads the call journal of a stand-in in stubs/ through its own exports (stub_calls, stub_reset).
    /// </summary>
    internal static class Journal
    {
        private delegate IntPtr CallsFn();
        private delegate void ResetFn();

        private static IntPtr Export(string lib, string name)
        {
            // Loads the library by full path under the test output directory, so the copy beside
            // the tests is the one whose journal is read.
            return NativeLibrary.GetExport(NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, lib)), name);
        }

        public static string Calls(string lib)
        {
            return Marshal.PtrToStringAnsi(Marshal.GetDelegateForFunctionPointer<CallsFn>(Export(lib, "stub_calls"))());
        }

        public static void Reset(string lib)
        {
            Marshal.GetDelegateForFunctionPointer<ResetFn>(Export(lib, "stub_reset"))();
        }

        public static string TempFile(string extension)
        {
            // Format N gives 32 hex digits with no dashes. The file itself is not created here.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
        }
    }
}
