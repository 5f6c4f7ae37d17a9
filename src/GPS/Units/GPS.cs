/*
 * Its static constructor requests initialization of the runtime System class and then
 * Setup.Units.Setup, in that order, before calling Initialize.
 */
namespace GPS.Units {
  using Borland.Delphi;

    public sealed class GPS {
        static GPS() {
            TRuntimeHelpersHelper.RunClassConstructor(typeof(global::Borland.Delphi.Units.System).TypeHandle);
            TRuntimeHelpersHelper.RunClassConstructor(typeof(global::Setup.Units.Setup).TypeHandle);
            Initialize();
        }

        public static void Initialize() {
        }
    }
}
