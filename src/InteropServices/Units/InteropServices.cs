/*
 * Declares coredll.dll imports for SendMessage and GetCapture, and uses GetCapture to get a
 * control's native window handle.
 */
namespace InteropServices.Units {
  using System;
  using System.Runtime.InteropServices;
  using Borland.Delphi;

    public sealed class InteropServices {
        [DllImport("coredll.dll", EntryPoint="SendMessage")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
        [DllImport("coredll.dll", EntryPoint="GetCapture")]
        public static extern IntPtr GetCapture();
        public static readonly int DEFAULT_PALETTE = 15;

        static InteropServices() {
            TRuntimeHelpersHelper.RunClassConstructor(typeof(global::Borland.Delphi.Units.System).TypeHandle);
            Initialize();
        }

        /// <summary>
        /// Setting Capture makes the control's window the capture window, so GetCapture returns its
        /// handle; capture is released again before the handle is returned to the caller.
        /// </summary>
        public static IntPtr HandleFromControl(System.Windows.Forms.Control C) {
            C.Capture = true;
            IntPtr R = GetCapture();
            C.Capture = false;
            return R;
        }

        public static void Initialize() {
        }
    }
}
