/*
 * Provides a fixed-size ring buffer of objects that overwrites its oldest entry when full. It also
 * has a helper that gives OpenNETCF GPS positions signed latitude and longitude values. The
 * runtime System class here looks up resource strings with one cached ResourceManager per
 * assembly. It also maps type handles to TClass metaclass objects, compares strings by code unit,
 * and keeps startup tables such as days per month. Both caches are updated by cloning the table,
 * adding to the clone and swapping it in, so a table already read is never changed.
 * TCircularBuffer's static constructor requests Main.Units.Main, which starts the initialization
 * of the other units.
 */
namespace Main {
  using System;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;
  using Borland.Delphi;

    /// <summary>
    /// Items are stored in arrival order around a fixed array; Enqueue and Dequeue move two indices
    /// that wrap with modulo FCapacity, and Peek counts backwards from the newest item.
    /// </summary>
    [TUnitName("Main")]
    public class TCircularBuffer {
        /// <summary>
        /// Allocated once at FCapacity slots; Dequeue and Clear change only the indices and count,
        /// so earlier references stay in their slots until Enqueue overwrites them.
        /// </summary>
        private object[] Buffer;
        /// <summary>
        /// Slot the next Enqueue writes to; the newest item is at Head - 1, or at FCapacity - 1
        /// when Head is 0.
        /// </summary>
        private int Head;
        /// <summary>
        /// Slot of the oldest item, which Dequeue reads; it moves forward on Dequeue and also when
        /// Enqueue overwrites a full buffer.
        /// </summary>
        private int Tail;
        /// <summary>
        /// Number of live items, kept between 0 and FCapacity.
        /// </summary>
        private ushort FCount;
        /// <summary>
        /// Fixed by the constructor; with a capacity of 0 the array has no slots and Enqueue's
        /// write throws IndexOutOfRangeException.
        /// </summary>
        private ushort FCapacity;

        public object Peek([DefaultParameterValue((ushort)0)] ushort I) {
            if (I >= FCount) {
                throw new System.InvalidOperationException("Peek out of buffer bounds");
            }
            // Steps back from Head and wraps by adding FCapacity. Example: capacity 4 after
            // enqueueing A, B, C, D, E leaves E in slot 0 with Head 1; Peek(2) computes 1 - 1 - 2
            // = -2, plus 4 gives slot 2, which holds C.
            if (Head - 1 - I < 0) {
                I = (ushort)(Head - 1 - I + FCapacity);
            } else {
                I = (ushort)(Head - 1 - I);
            }
            return Buffer[I];
        }

        /// <summary>
        /// Resets the count and both indices to 0; the constructor calls it to set the starting
        /// state.
        /// </summary>
        public void Clear() {
            FCount = 0;
            Head = 0;
            Tail = 0;
        }

        /// <summary>
        /// Writes at Head and advances Head with wraparound. If the buffer was already full, the
        /// write replaced the oldest item, so Tail moves on and the count stays at capacity.
        /// Example: capacity 3 holding A, B, C with Head 0 and Tail 0; enqueueing D writes slot 0,
        /// Head becomes 1, Tail becomes 1, and the next Dequeue returns B.
        /// </summary>
        public void Enqueue(object O) {
            Buffer[Head] = O;
            Head = (Head + 1) % FCapacity;
            if (FCount < FCapacity) {
                FCount = (ushort)(FCount + 1);
            } else {
                Tail = (Tail + 1) % FCapacity;
            }
        }

        /// <summary>
        /// Removes and returns the oldest item, so items leave in arrival order, while Peek indexes
        /// from the newest.
        /// </summary>
        public object Dequeue() {
            // An empty buffer throws InvalidOperationException instead of returning a value.
            if (FCount == 0) {
                throw new System.InvalidOperationException("The buffer is empty");
            }
            object R = Buffer[Tail];
            Tail = (Tail + 1) % FCapacity;
            FCount = (ushort)(FCount - 1);
            return R;
        }

        /// <summary>
        /// Sizes the array from Capacity, then Clear sets the count and indices to 0.
        /// </summary>
        public TCircularBuffer(ushort Capacity) {
            FCapacity = Capacity;
            Buffer = new object[FCapacity];
            Clear();
        }

        public void Free() {
            TObjectHelper.Free(this);
        }

        public ushort Count {
            get {
                return FCount;
            }
        }

        public ushort Capacity {
            get {
                return FCapacity;
            }
        }

        /// <summary>
        /// The members from here to Dispatch forward to TObjectHelper, passing this instance or, in
        /// the static ones, the MetaClass given as Self.
        /// </summary>
        [return: TAliasType(typeof(TClass))]
        public TClass ClassType() {
            return TObjectHelper.ClassType(this);
        }

        [TMethod(4u)]
        public static string ClassName(MetaClass Self) {
            return TObjectHelper.ClassName(Self);
        }

        [TMethod(4u)]
        public static bool ClassNameIs(MetaClass Self, [In]  string Name) {
            return TObjectHelper.ClassNameIs(Self, Name);
        }

        [TMethod(4u)]
        [return: TAliasType(typeof(TClass))]
        public static TClass ClassParent(MetaClass Self) {
            return TObjectHelper.ClassParent(Self);
        }

        [TMethod(4u)]
        public static System.Type ClassInfo(MetaClass Self) {
            return TObjectHelper.ClassInfo(Self);
        }

        /// <summary>
        /// Declared new to hide object.Equals(object, object), so calls through this class reach
        /// TObjectHelper.Equals.
        /// </summary>
        public new static bool Equals(object AObj1, object AObj2) {
            return TObjectHelper.Equals(AObj1, AObj2);
        }

        [TMethod(4u)]
        public static bool InheritsFrom(MetaClass Self, TClass AClass) {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }

        [TMethod(4u)]
        public static System.Reflection.MemberInfo MethodAddress(MetaClass Self, [In]  string AName) {
            return TObjectHelper.MethodAddress(Self, AName);
        }

        [TMethod(4u)]
        public static string MethodName(MetaClass Self, System.Reflection.MemberInfo ACode) {
            return TObjectHelper.MethodName(Self, ACode);
        }

        public object FieldAddress([In]  string AName) {
            return TObjectHelper.FieldAddress(this, AName);
        }

        public void Dispatch(ref object Message) {
            TObjectHelper.Dispatch(this, ref Message);
        }

        /// <summary>
        /// Requests initialization of Main.Units.Main before this type is first used; that class's
        /// static constructor in turn requests the runtime System class and the other units.
        /// </summary>
        static TCircularBuffer() {
            TRuntimeHelpersHelper.RunClassConstructor(typeof(global::Main.Units.Main).TypeHandle);
        }

        [ComVisible(false)]
        [CLSCompliant(false)]
        public class MetaClass : TClass {
            
            public static MetaClass Instance;
            
            /// <summary>
            /// Binds this metaclass to TCircularBuffer through the inherited FInstanceTypeHandle;
            /// getMetaType may later retarget a new instance to a derived type with
            /// SetInstanceType.
            /// </summary>
            public MetaClass() {
                FInstanceTypeHandle = typeof(TCircularBuffer).TypeHandle;
            }

            /// <summary>
            /// Creates the Instance that getMetaType reads, then requests TCircularBuffer's own
            /// initialization.
            /// </summary>
            static MetaClass() {
                Instance = new MetaClass();
                TRuntimeHelpersHelper.RunClassConstructor(typeof(TCircularBuffer).TypeHandle);
            }

            /// <summary>
            /// Builds a TCircularBuffer of the given capacity through the metaclass; being virtual,
            /// a derived metaclass can override it to build a derived type.
            /// </summary>
            public virtual object Create(ushort Capacity) {
                return new TCircularBuffer(Capacity);
            }
        }
    }
    
    /// <summary>
    /// Gives OpenNETCF's GPS Position signed coordinates: southern latitudes and western longitudes
    /// come out negative, and the sexagesimal text gets an N, S, E or W prefix. Each get_ method
    /// reads the Position passed as Self, and each instance method below passes FInstance to the
    /// matching get_ method. Latitude tests for North and longitude for West, so a direction that
    /// is neither is treated as south for latitude but as east for longitude.
    /// </summary>
    [TClassHelper(typeof(OpenNETCF.IO.Serial.GPS.Position))]
    [ComVisible(false)]
    [CLSCompliant(false)]
    internal class PositionHelper : TClassHelperBase {
        [TMethod(32u)]
        [SpecialName]
        public static decimal get_Latitude_Decimal_Signed(OpenNETCF.IO.Serial.GPS.Position Self) {
            decimal result;
            // Any direction other than North negates the value; for example, Latitude_Decimal 33.5
            // with South gives -33.5.
            if (Self.DirectionLatitude == OpenNETCF.IO.Serial.GPS.CardinalDirection.North) {
                result = Self.Latitude_Decimal;
            } else {
                result = -Self.Latitude_Decimal;
            }
            return result;
        }

        [TMethod(32u)]
        [SpecialName]
        public static decimal get_Latitude_Fractional_Signed(OpenNETCF.IO.Serial.GPS.Position Self) {
            decimal result;
            // Same sign rule as the decimal form, applied to Latitude_Fractional.
            if (Self.DirectionLatitude == OpenNETCF.IO.Serial.GPS.CardinalDirection.North) {
                result = Self.Latitude_Fractional;
            } else {
                result = -Self.Latitude_Fractional;
            }
            return result;
        }

        [TMethod(32u)]
        [SpecialName]
        public static string get_Latitude_Sexagesimal_Signed(OpenNETCF.IO.Serial.GPS.Position Self) {
            string result;
            // Marks the hemisphere with a letter instead of a sign; every direction other than
            // North gets S.
            if (Self.DirectionLatitude == OpenNETCF.IO.Serial.GPS.CardinalDirection.North) {
                result = "N " + Self.Latitude_Sexagesimal;
            } else {
                result = "S " + Self.Latitude_Sexagesimal;
            }
            return result;
        }

        [TMethod(32u)]
        [SpecialName]
        public static decimal get_Longitude_Decimal_Signed(OpenNETCF.IO.Serial.GPS.Position Self) {
            decimal result;
            // Only West negates; for example, Longitude_Decimal 117.2 with West gives -117.2,
            // while East or any other direction keeps it positive.
            if (Self.DirectionLongitude == OpenNETCF.IO.Serial.GPS.CardinalDirection.West) {
                result = -Self.Longitude_Decimal;
            } else {
                result = Self.Longitude_Decimal;
            }
            return result;
        }

        [TMethod(32u)]
        [SpecialName]
        public static decimal get_Longitude_Fractional_Signed(OpenNETCF.IO.Serial.GPS.Position Self) {
            decimal result;
            // Same sign rule as the decimal form, applied to Longitude_Fractional.
            if (Self.DirectionLongitude == OpenNETCF.IO.Serial.GPS.CardinalDirection.West) {
                result = -Self.Longitude_Fractional;
            } else {
                result = Self.Longitude_Fractional;
            }
            return result;
        }

        [TMethod(32u)]
        [SpecialName]
        public static string get_Longitude_Sexagesimal_Signed(OpenNETCF.IO.Serial.GPS.Position Self) {
            string result;
            // W for West and E for every other direction.
            if (Self.DirectionLongitude == OpenNETCF.IO.Serial.GPS.CardinalDirection.West) {
                result = "W " + Self.Longitude_Sexagesimal;
            } else {
                result = "E " + Self.Longitude_Sexagesimal;
            }
            return result;
        }
        
        /// <summary>
        /// If FInstance is not a Position, the as cast yields null and the getter throws
        /// NullReferenceException when it reads Self; the five methods below behave the same way.
        /// </summary>
        [TMethod(129u)]
        internal string Longitude_Sexagesimal_Signed() {
            return get_Longitude_Sexagesimal_Signed(FInstance as OpenNETCF.IO.Serial.GPS.Position);
        }
        
        [TMethod(129u)]
        internal decimal Longitude_Fractional_Signed() {
            return get_Longitude_Fractional_Signed(FInstance as OpenNETCF.IO.Serial.GPS.Position);
        }
        
        [TMethod(129u)]
        internal decimal Longitude_Decimal_Signed() {
            return get_Longitude_Decimal_Signed(FInstance as OpenNETCF.IO.Serial.GPS.Position);
        }
        
        [TMethod(129u)]
        internal string Latitude_Sexagesimal_Signed() {
            return get_Latitude_Sexagesimal_Signed(FInstance as OpenNETCF.IO.Serial.GPS.Position);
        }
        
        [TMethod(129u)]
        internal decimal Latitude_Fractional_Signed() {
            return get_Latitude_Fractional_Signed(FInstance as OpenNETCF.IO.Serial.GPS.Position);
        }
        
        [TMethod(129u)]
        internal decimal Latitude_Decimal_Signed() {
            return get_Latitude_Decimal_Signed(FInstance as OpenNETCF.IO.Serial.GPS.Position);
        }
    }
}

namespace Borland.Delphi.Units {
    using global::System;
    using global::System.Collections;
    using global::System.Reflection;
    using global::System.Resources;
    using global::System.Runtime.InteropServices;
    using global::System.Text;
    using global::System.Threading;

        /// <summary>
        /// Its static constructor fills MonthDays and the seed fields before calling Initialize, so
        /// they are set once any unit has requested this class.
        /// </summary>
        public sealed class System {
            
            public static Encoding AnsiEncoding;
            /// <summary>
            /// Days per month starting with January; row 0 is for common years and row 1 for leap
            /// years, and the two rows differ only in February, 28 against 29.
            /// </summary>
            public static readonly ushort[][] MonthDays;
            public static int RandSeed;
            public static object RuntimeObject;
            public static object ReservedObject;
            public static TVCLFreeNotify VCLFreeNotify;
            public static TVCLGetClassName VCLGetClassName;
            public static bool TraditionalClassNames;
            public static IProxySystemSupport ProxySystemSupport;
            /// <summary>
            /// One ResourceManager per assembly, created lazily by ResourceString and replaced with
            /// an updated copy rather than edited.
            /// </summary>
            internal static Hashtable ResourceManagers;
            /// <summary>
            /// Set by Initialize to the thread that first triggers this class's initialization.
            /// </summary>
            internal static Thread LMainThread;
            internal static int LastRandSeed;
            /// <summary>
            /// Maps a RuntimeTypeHandle to its TClass; getMetaType fills it and AddtoMetaTypeMap
            /// replaces it with an updated copy.
            /// </summary>
            internal static Hashtable MetaTypeMap;
            internal static Hashtable MethodMaps;
            internal static _FinalizeHandler OnProcessExit;

            static System() {
                ushort[][] R = new ushort[2][];
                R[0] = new ushort[12] {
                    31, 
                    28, 
                    31, 
                    30, 
                    31, 
                    30, 
                    31, 
                    31, 
                    30, 
                    31, 
                    30, 
                    31
                };
                R[1] = new ushort[12] {
                    31, 
                    29, 
                    31, 
                    30, 
                    31, 
                    30, 
                    31, 
                    31, 
                    30, 
                    31, 
                    30, 
                    31
                };
                MonthDays = R;
                RandSeed = 0;
                TraditionalClassNames = false;
                ProxySystemSupport = null;
                LastRandSeed = -1;
                Initialize();
            }

            /// <summary>
            /// Looks up ID in the resources named _ResourceStrings of the assembly that declares
            /// AType, creating and caching that assembly's ResourceManager on first use.
            /// </summary>
            public static string ResourceString(Type AType, string ID) {
                string R = default(string);
                if (ResourceManagers == null) {
                    ResourceManagers = new Hashtable();
                }
                Assembly assembly = AType.Assembly;
                ResourceManager resourceManager = ResourceManagers[assembly] as ResourceManager;
                if (resourceManager == null) {
                    resourceManager = new ResourceManager("_ResourceStrings", assembly);
                    // The new manager goes into a clone that then replaces the shared table, so a
                    // table another caller already holds is never changed. Contains guards the
                    // Add, which would throw ArgumentException on a key already present.
                    Hashtable hashtable = ((Hashtable)(ResourceManagers.Clone()));
                    if (!(hashtable.Contains(assembly))) {
                        hashtable.Add(assembly, resourceManager);
                    }
                    ResourceManagers = hashtable;
                }
                R = resourceManager.GetString(ID);
                return R;
            }
            
            /// <summary>
            /// Creates the table on first use; getMetaType calls this first because
            /// AddtoMetaTypeMap clones MetaTypeMap and needs it to exist.
            /// </summary>
            internal static void InitMetaTypeMap() {
                if (MetaTypeMap == null) {
                    MetaTypeMap = new Hashtable();
                }
            }
            
            /// <summary>
            /// Adds by copy and swap; a handle already present keeps its first TClass, and the new
            /// AClass is dropped.
            /// </summary>
            internal static void AddtoMetaTypeMap(RuntimeTypeHandle ATypeHandle, object AClass) {
                Hashtable hashtable = ((Hashtable)(MetaTypeMap.Clone()));
                if (!(hashtable.Contains(ATypeHandle))) {
                    hashtable.Add(ATypeHandle, AClass);
                }
                MetaTypeMap = hashtable;
            }

            /// <summary>
            /// Returns the cached TClass for a type handle, or builds one and caches it, so later
            /// calls for the same handle return the same object. A built metaclass comes from the
            /// type's own static Instance field if it has one. Otherwise it is a new object of the
            /// base type's metaclass class, retargeted with SetInstanceType. Failing both, it is a
            /// plain TClass for the handle.
            /// </summary>
            public static TClass getMetaType(RuntimeTypeHandle ATypeHandle) {
                TClass R = default(TClass);
                InitMetaTypeMap();
                R = MetaTypeMap[ATypeHandle] as TClass;
                if (R == null) {
                    Type type = Type.GetTypeFromHandle(ATypeHandle);
                    Type type1 = type;
                    // A type that already derives from TClass is read directly; any other type is
                    // searched for a public nested type named MetaClass.
                    if (!(type1.IsSubclassOf(typeof(TClass)))) {
                        type1 = type1.GetNestedType("MetaClass", (BindingFlags.Static) | (BindingFlags.Public));
                    }
                    if (type1 != null) {
                        // The chosen type must have a public static field named Instance that
                        // holds its TClass.
                        R = type1.GetField("Instance").GetValue(null) as TClass;
                    } else {
                        // With no MetaClass of its own, the type borrows its base's metaclass
                        // class. Example: a class deriving from TCircularBuffer gets a new
                        // TCircularBuffer.MetaClass whose instance type is then set to the derived
                        // class's handle. The recursion walks up the base types and caches each
                        // level.
                        type1 = type.BaseType;
                        if (type1 != null) {
                            TClass baseMetaType = getMetaType(type1.TypeHandle);
                            type1 = baseMetaType.GetType();
                            if (type1.IsSubclassOf(typeof(TClass))) {
                                Type[] Types = new Type[0];
                                ConstructorInfo constructor = type1.GetConstructor(Types);
                                if (constructor != null) {
                                    R = constructor.Invoke(null) as TClass;
                                    R.SetInstanceType(ATypeHandle);
                                }
                            }
                        }
                        // Used for types with no usable metaclass on themselves or their bases,
                        // including bases whose metaclass is a plain TClass, which fails the
                        // IsSubclassOf test.
                        if (R == null) {
                            R = new TClass(ATypeHandle);
                        }
                    }
                    AddtoMetaTypeMap(ATypeHandle, R);
                }
                return R;
            }

            /// <summary>
            /// Returns null for null, the object itself if it is already a TClass, and otherwise
            /// the metaclass of its runtime type.
            /// </summary>
            public static TClass TypeOf(object Obj) {
                TClass R = default(TClass);
                if (Obj == null) {
                    R = null;
                } else if (Obj is TClass) {
                    R = Obj as TClass;
                } else {
                    R = getMetaType(Obj.GetType().TypeHandle);
                }
                return R;
            }

            /// <summary>
            /// Reads the message ID from the first public field that GetFields reports; a type with
            /// no public fields makes the index throw, and a field that does not hold an int makes
            /// the cast throw.
            /// </summary>
            internal static int GetMessageID(object Obj) {
                FieldInfo info = Obj.GetType().GetFields()[0];
                int R = (int)info.GetValue(Obj);
                return R;
            }

            /// <summary>
            /// Treats null as an empty string, returning 0.
            /// </summary>
            public static int Length([In]  string Dest) {
                int R = 0;
                if (Dest != null) {
                    R = Dest.Length;
                }
                return R;
            }

            /// <summary>
            /// Compares by UTF-16 code unit with null treated as empty, returning -1, 0 or 1; P
            /// counts from 1, so L[P - 1] is the P-th character. A common prefix ranks the shorter
            /// string first: Compare("ab", "abc") leaves the loop with P = 3, fails P &lt;= 2,
            /// passes P &lt;= 3 and returns -1.
            /// </summary>
            public static int Compare([In]  string L, [In]  string R) {
                int LTo = Length(L);
                int RTo = Length(R);
                int P = 1;
                for (; P <= LTo && P <= RTo; P++) {
                    char LC = L[P - 1];
                    char RC = R[P - 1];
                    if (LC != RC) {
                        if (LC < RC) {
                            return (-1);
                        }
                        return 1;
                    }
                }
                if (P <= LTo) {
                    return 1;
                }
                if (P <= RTo) {
                    return (-1);
                }
                return 0;
            }
            
            /// <summary>
            /// Runs from the static constructor after the month tables and seeds are set;
            /// AnsiEncoding takes Encoding.Default.
            /// </summary>
            public static void Initialize() {
                RuntimeObject = new TRuntimeObject();
                AnsiEncoding = Encoding.Default;
                LMainThread = Thread.CurrentThread;
            }

            private sealed class UnitTypes {
                private LongBool LongBool;
                private object TObject;
                private Attribute TCustomAttribute;
                private Exception Exception;
                private TClassHelperBase TClassHelperBase;
                private TMethodAttribute TMethodAttribute;
                private MessageMethodAttribute MessageMethodAttribute;
                private RuntimeRequiredAttribute RuntimeRequiredAttribute;
                private TUnitNameAttribute TUnitNameAttribute;
                private TClassHelperAttribute TClassHelperAttribute;
                private IFreeNotify IFreeNotify;
                private MemberInfo TMethodCode;
                private TObjectHelper TObjectHelper;
                private TResourceKeyStringAttribute TResourceKeyStringAttribute;
                private object TInterfacedObject;
                private TSubrangeAttribute TSubrangeAttribute;
                private TInt32SubrangeAttribute TInt32SubrangeAttribute;
                private TAliasTypeBase TAliasTypeBase;
                private TAliasTypeAttribute TAliasTypeAttribute;
                private ushort[] TDayTable;
                private TVCLFreeNotify TVCLFreeNotify;
                private TVCLGetClassName TVCLGetClassName;
                private IProxySystemSupport IProxySystemSupport;
                private TArrayHelper TArrayHelper;
                private TRuntimeHelpersHelper TRuntimeHelpersHelper;
            }
        }
}

namespace Borland.Delphi {
    using global::System.Reflection;
    using global::System.Runtime.InteropServices;

        public interface IFreeNotify {
            void BeforeFree();
        }

        public interface IProxySystemSupport {
            bool GetMethodAddress([TAliasType(typeof(TClass))] TClass AClass, [In] string AName, out MemberInfo ACode);
        }

        public delegate void TVCLFreeNotify(object AInstance);

        public delegate string TVCLGetClassName(global::System.Type AType, string ASuggestedName);

        public delegate void _FinalizeHandler();
}
