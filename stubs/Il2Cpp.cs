// Stand-in for Il2CppInterop: managed wrappers of native IL2CPP objects. Not the real runtime:
// each object gets a distinct fake native pointer, and Cast returns the same wrapper.
using System;
using System.Threading;

namespace Il2CppInterop.Runtime.InteropTypes
{
    public class Il2CppObjectBase
    {
        static long _last = 0x1000;
        public IntPtr Pointer { get; }
        public Il2CppObjectBase() : this(NewPointer()) { }
        public Il2CppObjectBase(IntPtr ptr) { Pointer = ptr; }
        public static IntPtr NewPointer() => (IntPtr)Interlocked.Add(ref _last, 16);
        public T Cast<T>() where T : Il2CppObjectBase => (T)this;
    }
}

namespace Il2CppSystem.Collections.Generic
{
    // The game's IL2CPP list, backed by a managed one.
    public class List<T> : System.Collections.Generic.List<T> { }
}
