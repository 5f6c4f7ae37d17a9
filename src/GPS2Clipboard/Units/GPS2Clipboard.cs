/*
 * Holds the program entry point: Main calls Run, which starts the Windows Forms message loop on a
 * new TFormMain and returns once that form closes. Main belongs to this class, so this class's
 * static constructor runs first. It requests initialization of the runtime System class and each
 * listed unit, so their static state is set before the form is built.
 */
namespace GPS2Clipboard.Units {
  using Borland.Delphi;

    public sealed class GPS2Clipboard {
        static GPS2Clipboard() {
            TRuntimeHelpersHelper.RunClassConstructor(typeof(global::Borland.Delphi.Units.System).TypeHandle);
            TRuntimeHelpersHelper.RunClassConstructor(typeof(global::Main.Units.Main).TypeHandle);
            TRuntimeHelpersHelper.RunClassConstructor(typeof(global::Setup.Units.Setup).TypeHandle);
            TRuntimeHelpersHelper.RunClassConstructor(typeof(global::InteropServices.Units.InteropServices).TypeHandle);
            TRuntimeHelpersHelper.RunClassConstructor(typeof(global::Commons.Units.Unfocuser).TypeHandle);
            TRuntimeHelpersHelper.RunClassConstructor(typeof(global::GPS.Units.GPS).TypeHandle);
        }

        [System.STAThread]
        public static void Main() {
            Run();
        }

        public static void Run() {
            System.Windows.Forms.Application.Run(new global::Main.TFormMain());
        }
    }
}
