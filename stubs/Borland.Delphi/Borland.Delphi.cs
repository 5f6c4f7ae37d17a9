// Stand-in for the rest of Borland's Delphi for .NET runtime (Borland.Delphi), which the program
// links in and this machine lacks: a small working replacement with only the members the
// program's units call. The part that src/Main/Main.cs holds is not repeated here.

namespace Borland.Delphi.System {
}

namespace Borland.Delphi {
    using global::System;
    using global::System.Reflection;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;

    /// <summary>
    /// Class reference (metaclass): stands for the type whose handle it holds.
    /// </summary>
    public class TClass {
        protected internal RuntimeTypeHandle FInstanceTypeHandle;

        public TClass() {
        }

        public TClass(RuntimeTypeHandle ATypeHandle) {
            FInstanceTypeHandle = ATypeHandle;
        }

        public void SetInstanceType(RuntimeTypeHandle ATypeHandle) {
            FInstanceTypeHandle = ATypeHandle;
        }

        internal Type InstanceType {
            get {
                return Type.GetTypeFromHandle(FInstanceTypeHandle);
            }
        }
    }

    public class TRuntimeObject {
    }

    /// <summary>
    /// The 4-byte Windows BOOL, so that it can be returned from an imported function.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct LongBool {
        private int Value;
    }

    public class TClassHelperBase {
        public object FInstance;
    }

    public class TAliasTypeBase {
    }

    public class TArrayHelper {
    }

    public class TUnitNameAttribute : Attribute {
        public TUnitNameAttribute(string UnitName) {
        }
    }

    public class TMethodAttribute : Attribute {
        public TMethodAttribute(uint Flags) {
        }
    }

    public class TAliasTypeAttribute : Attribute {
        public TAliasTypeAttribute(Type AliasType) {
        }
    }

    public class TClassHelperAttribute : Attribute {
        public TClassHelperAttribute(Type HelpedType) {
        }
    }

    public class TResourceKeyStringAttribute : Attribute {
    }

    /// <summary>
    /// Marks a method as the handler of the message whose ID it carries; Dispatch looks it up.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class MessageMethodAttribute : Attribute {
        public readonly int ID;

        public MessageMethodAttribute(int ID) {
            this.ID = ID;
        }
    }

    public class RuntimeRequiredAttribute : Attribute {
    }

    public class TSubrangeAttribute : Attribute {
    }

    public class TInt32SubrangeAttribute : Attribute {
    }

    public sealed class TRuntimeHelpersHelper {
        public static void RunClassConstructor(RuntimeTypeHandle ATypeHandle) {
            RuntimeHelpers.RunClassConstructor(ATypeHandle);
        }
    }

    /// <summary>
    /// TObject's methods for any .NET object; a metaclass passed as Self stands for its type.
    /// </summary>
    public sealed class TObjectHelper {
        private const BindingFlags AllMembers = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public static void Free(object Self) {
            IDisposable Disposable = Self as IDisposable;
            if (Disposable != null) {
                Disposable.Dispose();
            }
        }

        public static TClass ClassType(object Self) {
            return global::Borland.Delphi.Units.System.TypeOf(Self);
        }

        public static string ClassName(TClass Self) {
            return Self.InstanceType.Name;
        }

        public static bool ClassNameIs(TClass Self, string Name) {
            return string.Compare(Self.InstanceType.Name, Name, StringComparison.OrdinalIgnoreCase) == 0;
        }

        public static TClass ClassParent(TClass Self) {
            Type Parent = Self.InstanceType.BaseType;
            if (Parent == null) {
                return null;
            }
            return global::Borland.Delphi.Units.System.getMetaType(Parent.TypeHandle);
        }

        public static Type ClassInfo(TClass Self) {
            return Self.InstanceType;
        }

        public static new bool Equals(object AObj1, object AObj2) {
            return object.Equals(AObj1, AObj2);
        }

        public static bool InheritsFrom(TClass Self, TClass AClass) {
            return AClass.InstanceType.IsAssignableFrom(Self.InstanceType);
        }

        public static MemberInfo MethodAddress(TClass Self, string AName) {
            return Self.InstanceType.GetMethod(AName, AllMembers);
        }

        public static string MethodName(TClass Self, MemberInfo ACode) {
            return ACode.Name;
        }

        /// <summary>
        /// .NET has no field addresses; the field itself is given, through which it is read or
        /// written, or null where there is no such field.
        /// </summary>
        public static object FieldAddress(object Self, string AName) {
            return Self.GetType().GetField(AName, AllMembers);
        }

        /// <summary>
        /// Calls the method marked with the message's ID; a message that no method handles is
        /// dropped.
        /// </summary>
        public static void Dispatch(object Self, ref object Message) {
            int ID = global::Borland.Delphi.Units.System.GetMessageID(Message);
            foreach (MethodInfo Method in Self.GetType().GetMethods(AllMembers)) {
                MessageMethodAttribute Attr = Attribute.GetCustomAttribute(Method, typeof(MessageMethodAttribute)) as MessageMethodAttribute;
                if (Attr != null && Attr.ID == ID) {
                    object[] Args = new object[] { Message };
                    Method.Invoke(Method.IsStatic ? null : Self, Args);
                    Message = Args[0];
                    return;
                }
            }
        }
    }
}
