/*
 * Unit class for Setup; its static constructor requests initialization of the runtime System
 * class, ClassHelpers and Unfocuser in that order, then calls Initialize. It also imports
 * SetForegroundWindow from coredll.dll, which brings a window to the front given its handle, and
 * reads the native BOOL result as LongBool.
 */
namespace Setup.Units {
  using System;
  using System.Runtime.InteropServices;
  using Borland.Delphi;

    public sealed class Setup {
        [DllImport("coredll.dll", EntryPoint="SetForegroundWindow")]
        internal static extern LongBool SetForegroundWindow(IntPtr hWnd);

        static Setup() {
            TRuntimeHelpersHelper.RunClassConstructor(typeof(global::Borland.Delphi.Units.System).TypeHandle);
            TRuntimeHelpersHelper.RunClassConstructor(typeof(global::Quavorix.WindowsCE.Units.ClassHelpers).TypeHandle);
            TRuntimeHelpersHelper.RunClassConstructor(typeof(global::Commons.Units.Unfocuser).TypeHandle);
            Initialize();
        }

        public static void Initialize() {
        }

        private sealed class UnitTypes {
            private TTutorAssistSettings TTutorAssistSettings;
            private TFormSetup TFormSetup;
        }
    }
}
