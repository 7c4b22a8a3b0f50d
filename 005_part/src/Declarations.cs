using System.Runtime.InteropServices;

// Declarations that Module1's start-up code names and no file holds: only what the compiler
// needs. Nothing in this build runs the start-up code.

namespace b
{
    internal static class Progress
    {
        internal enum State
        {
        }
    }
}

namespace std
{
}

namespace TableViewLib.CalleRio
{
}

namespace InteropSupport
{
    /// <summary>
    /// A point handed back to native code: two doubles, at +0 and +8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct PosPointF
    {
        public double X;
        public double Y;
    }
}

internal struct LanguageSupport
{
}

internal struct c
{
}

internal struct o
{
}

internal struct p
{
}

internal struct q
{
}

internal struct w
{
}

internal class ThisModule
{
}

internal enum __enative_startup_state
{
}

internal struct _EXCEPTION_POINTERS
{
}

/// <summary>
/// Native holder of a DataPad: GCHandles stored as int; the control's is at byte offset 8, where
/// the forwarders read it.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct DataPadControlHolder
{
    public int Interop;
    public int Hosting;
    public int Control;
}

/// <summary>
/// Native holder of a TableView, laid out as the DataPad's.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct TableViewControlHolder
{
    public int Interop;
    public int Hosting;
    public int Control;
}

internal partial class Module1
{
    internal static uint __native_dllmain_reason;
    internal static uint __native_vcclrit_reason;
    internal static __enative_startup_state __native_startup_state;
    internal static bool aq;
    internal static bool at;
    internal static bool ax;
    internal static int au;
    internal static uint be;
    internal static unsafe delegate*<void>* bf;
    internal static unsafe delegate*<void>* bg;

    internal static bool cw() { return false; }
    internal static bool cx() { return false; }
    internal static void cz() { }
    internal static unsafe void dn(LanguageSupport* t) { }
    internal static void dr() { }
    internal static void ec(object sender) { }
    internal static object ed() { return null; }
    internal static void ee() { }
    internal static void _exit_callback() { }
    internal static void _app_exit_callback() { }
}
