using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace authorPOINT
{
    /// <summary>
    /// While in scope, windows created get Windows' visual styles, which the host process has not
    /// turned on for the add-in: an activation context made from the common-controls manifest that
    /// System.Windows.Forms carries (resource 101) is activated through kernel32. Where kernel32's
    /// activation contexts do not exist (Mono on Linux) it does nothing.
    /// </summary>
    public class EnableThemingInScope : IDisposable
    {
        private const int ResourceNameValid = 0x008;
        private static IntPtr context = IntPtr.Zero;
        private IntPtr cookie = IntPtr.Zero;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct ACTCTX
        {
            public int cbSize;
            public int dwFlags;
            public string lpSource;
            public ushort wProcessorArchitecture;
            public ushort wLangId;
            public string lpAssemblyDirectory;
            public IntPtr lpResourceName;
            public string lpApplicationName;
            public IntPtr hModule;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr CreateActCtx(ref ACTCTX actctx);

        [DllImport("kernel32.dll")]
        private static extern bool ActivateActCtx(IntPtr hActCtx, out IntPtr lpCookie);

        [DllImport("kernel32.dll")]
        private static extern bool DeactivateActCtx(int dwFlags, IntPtr lpCookie);

        public EnableThemingInScope(bool enable)
        {
            if (!enable)
            {
                return;
            }
            try
            {
                if (context == IntPtr.Zero)
                {
                    ACTCTX manifest = new ACTCTX();
                    manifest.cbSize = Marshal.SizeOf(typeof(ACTCTX));
                    manifest.dwFlags = ResourceNameValid;
                    manifest.lpSource = typeof(Form).Assembly.Location;
                    manifest.lpResourceName = (IntPtr)101;
                    context = CreateActCtx(ref manifest);
                }
                // CreateActCtx returns INVALID_HANDLE_VALUE (-1) when it fails.
                if (context != new IntPtr(-1))
                {
                    ActivateActCtx(context, out cookie);
                }
            }
            catch (DllNotFoundException)
            {
            }
            catch (EntryPointNotFoundException)
            {
            }
        }

        public void Dispose()
        {
            if (cookie != IntPtr.Zero)
            {
                DeactivateActCtx(0, cookie);
                cookie = IntPtr.Zero;
            }
        }
    }
}
