/*
 * Unit class for the Main namespace; its static constructor requests initialization of the runtime
 * System class, GPS, Setup, ClassHelpers, Unfocuser and InteropServices in that order, then calls
 * Initialize. TCircularBuffer's static constructor requests this class, so first use of the buffer
 * starts that chain. It also imports keybd_event from coredll.dll, which synthesizes keystrokes.
 */
namespace Main.Units {
  using System.Runtime.InteropServices;
  using Borland.Delphi;

    public sealed class Main {
        [DllImport("coredll.dll", EntryPoint="keybd_event")]
        internal static extern void keybd_event(byte Vk, byte Scan, uint Flags, uint ExtraInfo);

        static Main() {
            TRuntimeHelpersHelper.RunClassConstructor(typeof(global::Borland.Delphi.Units.System).TypeHandle);
            TRuntimeHelpersHelper.RunClassConstructor(typeof(global::GPS.Units.GPS).TypeHandle);
            TRuntimeHelpersHelper.RunClassConstructor(typeof(global::Setup.Units.Setup).TypeHandle);
            TRuntimeHelpersHelper.RunClassConstructor(typeof(global::Quavorix.WindowsCE.Units.ClassHelpers).TypeHandle);
            TRuntimeHelpersHelper.RunClassConstructor(typeof(global::Commons.Units.Unfocuser).TypeHandle);
            TRuntimeHelpersHelper.RunClassConstructor(typeof(global::InteropServices.Units.InteropServices).TypeHandle);
            Initialize();
        }

        public static void Initialize() {
        }

        private sealed class UnitTypes {
            private TCircularBuffer TCircularBuffer;
            private TFormMain TFormMain;
        }
    }
}
