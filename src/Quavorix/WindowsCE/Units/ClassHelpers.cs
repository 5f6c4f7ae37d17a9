/*
 * Builds a message from a localized format string stored under the key
 * SNETCFDoesNotSupportReadingStringProperty, filled in with a property name; the static
 * constructor first requests the runtime System class.
 */
namespace Quavorix.WindowsCE.Units {
  using System.Runtime.InteropServices;
  using Borland.Delphi;

    public sealed class ClassHelpers {
        /// <summary>
        /// The key holds the unit name, a colon and the identifier, and ResourceString passes it to
        /// GetString as it is, so the resource entry must use exactly this text.
        /// </summary>
        [TResourceKeyString]
        public const string SNETCFDoesNotSupportReadingStringProperty = "Quavorix.WindowsCE.ClassHelpers:SNETCFDoesNotSupportReadingStringProperty";

        static ClassHelpers() {
            TRuntimeHelpersHelper.RunClassConstructor(typeof(global::Borland.Delphi.Units.System).TypeHandle);
            Initialize();
        }

        /// <summary>
        /// ResourceString reads the key from the _ResourceStrings resources of this class's
        /// assembly, and string.Format then inserts PropertyName as argument {0}; a null lookup
        /// result makes string.Format throw ArgumentNullException.
        /// </summary>
        public static string NETCFDoesNotSupportReadingStringProperty([In] string PropertyName) {
            return string.Format(global::Borland.Delphi.Units.System.ResourceString(typeof(ClassHelpers), SNETCFDoesNotSupportReadingStringProperty), PropertyName);
        }

        public static void Initialize() {
        }

        private sealed class UnitTypes {
            private object[] TArrayOfSystem_Object;
            private ControlHelper ControlHelper;
            private FormHelper FormHelper;
            private ComboBox_ObjectCollectionHelper ComboBox_ObjectCollectionHelper;
        }
    }
}
