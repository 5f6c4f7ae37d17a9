/*
 * Unit class for Commons.Units; its static constructor requests initialization of the runtime
 * System class, then calls Initialize.
 */
namespace Commons.Units {
  using Borland.Delphi;

    public sealed class Unfocuser {
        static Unfocuser() {
            TRuntimeHelpersHelper.RunClassConstructor(typeof(global::Borland.Delphi.Units.System).TypeHandle);
            Initialize();
        }

        public static void Initialize() {
        }

        private sealed class UnitTypes {
            private TUnfocuser TUnfocuser;
        }
    }
}
