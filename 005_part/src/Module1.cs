/*
 * Manages load and unload bookkeeping for a mixed native and managed module, and holds the
 * forwarders that native code calls to drive WPF controls. Initialize records a failure message in
 * a GC handle stored inside a LanguageSupport block, increments au, then runs dn. If that throws,
 * it unwinds through Cleanup and raises the recorded message with ThrowModuleLoadException.
 * DomainUnload and Cleanup both decrement au and run the per-domain exit callback, and only the
 * caller whose decrement reaches zero also calls dr. The DataPad forwarders turn a holder's stored
 * handle value back into its DataPadControl and call one member on it, while most TableView
 * forwarders have empty bodies.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Windows;
using b;
using Microsoft.VisualC;
using std;
using TableViewLib.CalleRio;

internal partial class Module1
{
    /// <summary>
    /// Works as a once-only latch for DomainUnload, which swaps it to 1 and proceeds only if the
    /// old value was 0; ResetAppDomainUninitialized sets it back to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int appDomainUninitialized;

    [FixedAddressValueType]
    internal static b.Progress.State vtableProgress;

    /// <summary>
    /// ResetIsInitialized writes false here.
    /// </summary>
    [FixedAddressValueType]
    internal static bool isInitialized;

    [FixedAddressValueType]
    internal static b.Progress.State nativeProgress;

    /// <summary>
    /// While this is 0, DomainUnload skips the whole unload sequence.
    /// </summary>
    [FixedAddressValueType]
    internal static int appDomainInitialized;

    [FixedAddressValueType]
    internal static b.Progress.State processProgress;

    [FixedAddressValueType]
    internal static b.Progress.State appDomainProgress;

    /// <summary>
    /// Recorded as 32 by _initatexit_app_domain, alongside a 128-byte block.
    /// </summary>
    [FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;

    /// <summary>
    /// Set to the encoded pointer of the block from _initatexit_app_domain; the end pointer below
    /// gets the same value at that time.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;

    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;

    /// <summary>
    /// Holds a raw GCHandle value; GetLockHandle returns null while this is null, and
    /// InitializeGlobalLock nulls it before calling ec.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe void* globalLockHandle;

    /// <summary>
    /// Counts InitializeGlobalLock calls minus ReleaseGlobalLock calls; ReleaseGlobalLock calls ee
    /// when it drops to exactly 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int globalLockRefCount;

    [DllImport("msvcr90.dll", EntryPoint = "_getFiberPtrId")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* _getFiberPtrId();

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_amsg_exit", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void _amsg_exit(int p0);

    [DllImport("msvcr90.dll", EntryPoint = "__security_init_cookie")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void __security_init_cookie();

    [DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "Sleep", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void Sleep(uint p0);

    /// <summary>
    /// This overload and the one below bind to the same native entry point; Initialize's catch uses
    /// this two-argument form to pass the stored message and the caught exception.
    /// </summary>
    [DllImport("msvcm90.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ThrowModuleLoadException", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void ThrowModuleLoadException(string p0, Exception p1);

    [DllImport("msvcm90.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ThrowModuleLoadException", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void ThrowModuleLoadException(string p0);

    [DllImport("msvcm90.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RaiseLoadFailure", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void RaiseLoadFailure();

    /// <summary>
    /// Cleanup calls this when its own rollback throws, passing the original load error first and
    /// the rollback error second.
    /// </summary>
    [DllImport("msvcm90.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ThrowNestedModuleLoadException", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void ThrowNestedModuleLoadException(Exception p0, Exception p1);

    /// <summary>
    /// InitializeUninitializer passes DomainUnload here.
    /// </summary>
    [DllImport("msvcm90.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RegisterModuleUninitializer", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void RegisterModuleUninitializer(EventHandler p0);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_cexit", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void _cexit();

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?terminate@@YAXXZ", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void terminate();

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "malloc", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* @new(uint p0);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "free", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void delete(void* p0);

    /// <summary>
    /// _initatexit_m and _initatexit_app_domain store only the encoded form of their blocks, never
    /// the raw AllocHGlobal pointer.
    /// </summary>
    [DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_encode_pointer", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* _encode_pointer(void* p0);

    [DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_decode_pointer", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* _decode_pointer(void* p0);

    [DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_encoded_null", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* _encoded_null();

    [DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__FrameUnwindFilter", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_purecall", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int _purecall();

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsSafeForManagedCode()
    {
        // True in three cases: dllmain reason is uint.MaxValue, the vcclrit reason is anything but
        // uint.MaxValue, or the dllmain reason is neither 0 nor 1. Example: dllmain reason 1 with
        // vcclrit reason uint.MaxValue gives false, while dllmain reason 2 gives true.
        return __native_dllmain_reason == uint.MaxValue || __native_vcclrit_reason != uint.MaxValue || (__native_dllmain_reason != 1u && __native_dllmain_reason != 0u);
    }

    /// <summary>
    /// Ignores cookie and returns 0, matching the void* to int shape of UninitializeDefaultDomain.
    /// </summary>
    internal static unsafe int DoNothing(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NeedsInitialization()
    {
        // The first test wins alone: if cw() holds and aq is false, the second test is never
        // evaluated.
        if (cw() && !aq)
        {
            return true;
        }
        // Otherwise all three must hold: cx() is true, at is false, and the startup state still
        // equals its default. UninitializeDefaultDomain clears at and can restore that default,
        // which can make this true again.
        return cx() && !at && __native_startup_state == default(__enative_startup_state);
    }

    /// <summary>
    /// Each Reset method here writes one field's default value and touches no other state.
    /// </summary>
    internal static void ResetAppDomainInitialized()
    {
        appDomainInitialized = 0;
    }

    internal static void ResetAppDomainUninitialized()
    {
        appDomainUninitialized = 0;
    }

    internal static void ResetIsInitialized()
    {
        isInitialized = false;
    }

    internal static void ResetProcessProgress()
    {
        processProgress = default(Progress.State);
    }

    internal static void ResetNativeProgress()
    {
        nativeProgress = default(Progress.State);
    }

    internal static void ResetAppDomainProgress()
    {
        appDomainProgress = default(Progress.State);
    }

    internal static void ResetVtableProgress()
    {
        vtableProgress = default(Progress.State);
    }

    /// <summary>
    /// Overwrites the root's message before cz runs, so a handler that reads it with GetRootTarget,
    /// as Initialize's catch does, reports this stage rather than the generic one.
    /// </summary>
    internal static unsafe void InitializeDefaultAppDomain(LanguageSupport* t)
    {
        SetRootTarget((c*)t, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        cz();
    }

    [DebuggerStepThrough]
    internal static unsafe void InitializeUninitializer(LanguageSupport* t)
    {
        // Same ordering as InitializeDefaultAppDomain: set the stage message first, then do the
        // step that may throw.
        SetRootTarget((c*)t, "The C++ module failed to load during registration for the unload events.\n");
        RegisterModuleUninitializer(DomainUnload);
    }

    internal static void UninitializeAppDomain()
    {
        // Cleanup reaches the per-domain exit callback through this method; DomainUnload calls the
        // callback directly.
        _app_exit_callback();
    }

    internal static unsafe int UninitializeDefaultDomain(void* cookie)
    {
        // Exit callbacks run before any of the flags below are cleared.
        _exit_callback();
        aq = false;
        // _cexit and the startup-state reset happen only when ax is set, and clearing ax
        // afterwards means a repeated call skips them.
        if (ax)
        {
            _cexit();
            __native_startup_state = default(__enative_startup_state);
            ax = false;
        }
        // at is cleared whether or not the ax branch ran.
        at = false;
        return 0;
    }

    [PrePrepareMethod]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static void DomainUnload(object source, EventArgs arguments)
    {
        // Interlocked.Exchange returns the old value, so among repeated or concurrent calls in one
        // domain only the first sees 0 and continues.
        if (appDomainInitialized != 0 && Interlocked.Exchange(ref appDomainUninitialized, 1) == 0)
        {
            // The decrement's result is read once and kept, so two domains unloading together
            // cannot both see zero. Example: au at 2 gives 1 for the first unload, which skips dr,
            // and 0 for the second, which calls dr.
            bool lastDomain = Interlocked.Decrement(ref au) == 0;
            // Runs this domain's exit callbacks before the last-domain dr step.
            _app_exit_callback();
            if (lastDomain)
            {
                dr();
            }
        }
    }

    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    internal static unsafe void Cleanup(LanguageSupport* t, Exception innerException)
    {
        // Rolls back the increment Initialize made, with the same last-domain rule as
        // DomainUnload.
        try
        {
            bool lastDomain = Interlocked.Decrement(ref au) == 0;
            UninitializeAppDomain();
            if (lastDomain)
            {
                dr();
            }
        }
        catch (Exception exception)
        {
            // A rollback failure is reported with both exceptions attached, so the original load
            // error is still carried.
            ThrowNestedModuleLoadException(innerException, exception);
        }
    }

    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    internal static unsafe void Initialize(LanguageSupport* t)
    {
        // Records whether au was really incremented, so the catch rolls back only an increment
        // that happened.
        bool incremented = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            // Generic message; later stages such as InitializeDefaultAppDomain may replace it, and
            // the catch reports whichever message is current.
            SetRootTarget((c*)t, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            // The increment and the flag sit in a finally block, which a thread abort does not
            // interrupt, so au and incremented cannot disagree.
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref au);
                incremented = true;
            }
            // Any exception from here, or from SetRootTarget above, lands in the catch below.
            dn(t);
        }
        catch (Exception exception)
        {
            // A failure before the increment skips Cleanup, because there is nothing to undo.
            if (incremented)
            {
                Cleanup(t, exception);
            }
            // Raises the message stored in the root at the moment of failure, with the caught
            // exception attached.
            ThrowModuleLoadException(GetRootTarget((c*)t), exception);
        }
    }

    /// <summary>
    /// Creates the root handle in place and returns the same pointer, so construction can be
    /// chained.
    /// </summary>
    internal static unsafe LanguageSupport* ConstructLanguageSupport(LanguageSupport* t)
    {
        AllocateRoot((c*)t);
        return t;
    }

    /// <summary>
    /// Must follow ConstructLanguageSupport once; no SetRootTarget or GetRootTarget call on t is
    /// valid after this.
    /// </summary>
    internal static unsafe void DestructLanguageSupport(LanguageSupport* t)
    {
        FreeRoot((c*)t);
    }

    [DebuggerStepThrough]
    internal static unsafe c* AllocateRoot(c* t)
    {
        // GCHandle.Alloc(null) makes a handle with no target yet; SetRootTarget fills it in later.
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *(int*)t = value.ToInt32();
        // The handle's value is kept as an int in the first 4 bytes of t, and every root accessor
        // here reads it back from that slot.
        return t;
    }

    [DebuggerStepThrough]
    internal static unsafe void FreeRoot(c* t)
    {
        // Writing 0 after Free marks the slot as empty; a second FreeRoot would pass 0 to
        // GCHandle.FromIntPtr, which throws.
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)t));
        handle.Free();
        *(int*)t = 0;
    }

    [DebuggerStepThrough]
    internal static unsafe c* SetRootTarget(c* t, string obj)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)t));
        // The handle keeps the message string reachable until the target is replaced or the handle
        // is freed.
        handle.Target = obj;
        return t;
    }

    internal static unsafe string GetRootTarget(c* t)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)t));
        // Returns null if no message was ever set, since AllocateRoot starts the handle with a
        // null target.
        return (string)handle.Target;
    }

    /// <summary>
    /// Returns a boxed GCHandle, or null while globalLockHandle is null, so callers must test for
    /// null before unboxing.
    /// </summary>
    [DebuggerStepThrough]
    internal static unsafe ValueType GetLockHandle()
    {
        if (globalLockHandle != null)
        {
            return GCHandle.FromIntPtr(new IntPtr(globalLockHandle));
        }
        return null;
    }

    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsLockInitialized()
    {
        // Readiness is judged by ed() alone, not by globalLockHandle or the reference count.
        return ed() != null;
    }

    [DebuggerStepThrough]
    internal static unsafe void InitializeGlobalLock()
    {
        // Only when ed() reports nothing does the setup run: a new object goes to ec, and the
        // count restarts at 0.
        if (!IsLockInitialized())
        {
            object sender = new object();
            globalLockHandle = null;
            ec(sender);
            globalLockRefCount = 0;
        }
        // Every call ends here, so the first call leaves the count at 1 and a second at 2.
        globalLockRefCount++;
    }

    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool EnsureGlobalLock()
    {
        // Raises the count even when the lock turns out not to be ready, because
        // InitializeGlobalLock always increments.
        InitializeGlobalLock();
        return IsLockInitialized();
    }

    [DebuggerStepThrough]
    internal static void ReleaseGlobalLock()
    {
        // Example: a count of 2 drops to 1 and nothing more happens; a count of 1 drops to 0 and
        // ee runs. From 0 the count goes to -1, which never equals 0, so ee does not run.
        globalLockRefCount--;
        if (globalLockRefCount == 0)
        {
            ee();
        }
    }

    [DebuggerStepThrough]
    internal unsafe static int _initatexit_m()
    {
        int result = 0;
        // Returns 0 and leaves bf, bg and be untouched when the lock isn't ready.
        if (EnsureGlobalLock())
        {
            // AllocHGlobal allocates unmanaged memory outside the GC heap, and only its encoded
            // form is kept below.
            IntPtr context = Marshal.AllocHGlobal(128);
            bf = (delegate*<void>*)_encode_pointer((void*)context);
            // bf and bg start equal, both holding the same encoded pointer.
            bg = bf;
            be = 32u;
            result = 1;
        }
        return result;
    }

    [DebuggerStepThrough]
    internal unsafe static int _initatexit_app_domain()
    {
        // Unlike _initatexit_m, this returns 1 even when the lock isn't ready, and in that case
        // the three app-domain fields keep their old values.
        if (EnsureGlobalLock())
        {
            IntPtr context = Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)_encode_pointer((void*)context);
            // Begin and end start equal, both holding the one encoded pointer.
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }
        return 1;
    }

    [DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle()
    {
        // Resolves through ThisModule's type, so the handle always belongs to the module that
        // defines ThisModule.
        return typeof(ThisModule).Module.ModuleHandle;
    }

    [DebuggerStepThrough]
    internal unsafe static delegate*<void*> GetMethodPointer(delegate*<void*> methodToken)
    {
        // Treats the pointer's value as a metadata token: casts it to int, resolves it as a method
        // in this module, and returns that method's native entry point.
        return (delegate*<void*>)GetThisModuleHandle().ResolveMethodHandle((int)methodToken).GetFunctionPointer().ToPointer();
    }

    /// <summary>
    /// If the slot holds 0, GCHandle.FromIntPtr throws. A target that isn't a DataPadControl makes
    /// the cast throw InvalidCastException.
    /// </summary>
    internal unsafe static void DataPadRefreshPartialUI(DataPadControlHolder* t)
    {
        // The holder's Control slot, at offset 8, stores the 32-bit value of a GCHandle whose target
        // is the WPF DataPadControl. Every DataPad forwarder below reads it the same way.
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(t->Control));
        ((global::WPFControls.DataPadControl)handle.Target).RefreshPartialUI();
    }

    internal unsafe static void DataPadRefreshAllUI(DataPadControlHolder* t)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(t->Control));
        ((global::WPFControls.DataPadControl)handle.Target).RefreshAllUI();
    }

    internal unsafe static void DataPadUpdateAndShowSelection(DataPadControlHolder* t)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(t->Control));
        ((global::WPFControls.DataPadControl)handle.Target).UpdateAndShowSelection();
    }

    internal unsafe static void DataPadIndicateSetupColumn(DataPadControlHolder* t, int col)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(t->Control));
        ((global::WPFControls.DataPadControl)handle.Target).IndicateSetupColumn(col);
    }

    internal unsafe static void DataPadEnsureSelectionVisible(DataPadControlHolder* t)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(t->Control));
        ((global::WPFControls.DataPadControl)handle.Target).EnsureSelectionVisible();
    }

    internal unsafe static void DataPadRefreshSheets(DataPadControlHolder* t)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(t->Control));
        ((global::WPFControls.DataPadControl)handle.Target).RefreshSheets();
    }

    /// <summary>
    /// The control is notified and then disposed, but the GCHandle itself is not freed here, so
    /// t-&gt;Control still holds the same handle value afterwards.
    /// </summary>
    internal unsafe static void DataPadClose(DataPadControlHolder* t)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(t->Control));
        ((global::WPFControls.DataPadControl)handle.Target).OnViewClose();
        IDisposable disposable = (IDisposable)handle.Target;
        if (disposable != null)
        {
            disposable.Dispose();
        }
    }

    /// <summary>
    /// Sets the control's flag before sizing it. Each side gets 4 added: sx 200 and sy 100 give a
    /// 204 by 104 element. UpdateLayout then runs the layout pass at once instead of waiting for
    /// the dispatcher.
    /// </summary>
    internal unsafe static void DataPadFinishedCreating(DataPadControlHolder* t, int sx, int sy)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(t->Control));
        ((global::WPFControls.DataPadControl)handle.Target).FinishedCreating = true;
        ((FrameworkElement)handle.Target).Width = sx + 4;
        ((FrameworkElement)handle.Target).Height = sy + 4;
        ((UIElement)handle.Target).InvalidateVisual();
        ((UIElement)handle.Target).UpdateLayout();
    }

    internal unsafe static void DataPadSetWorkSheet(DataPadControlHolder* t, int sheet)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(t->Control));
        ((global::WPFControls.DataPadControl)handle.Target).SetWorkSheet(sheet);
    }

    internal unsafe static void DataPadOnDeleteKeyDown(DataPadControlHolder* t)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(t->Control));
        ((global::WPFControls.DataPadControl)handle.Target).OnDeleteKeyDown();
    }

    internal unsafe static void DataPadResizeColumn(DataPadControlHolder* t, int col, double size)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(t->Control));
        ((global::WPFControls.DataPadControl)handle.Target).ResizeColumn(col, size);
    }

    internal unsafe static void DataPadSetFocusCell(DataPadControlHolder* t, int sheet, int row, int col)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(t->Control));
        ((global::WPFControls.DataPadControl)handle.Target).SetFocusCell(sheet, row, col);
    }

    /// <summary>
    /// new string(char*) copies UTF-16 characters up to the first null, so title must be
    /// null-terminated.
    /// </summary>
    internal unsafe static void DataPadPrint(DataPadControlHolder* t, char* title)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(t->Control));
        ((global::WPFControls.DataPadControl)handle.Target).Print(new string(title));
    }

    internal unsafe static void DataPadPrintPreview(DataPadControlHolder* t, char* title)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(t->Control));
        ((global::WPFControls.DataPadControl)handle.Target).PrintPreview(new string(title));
    }

    /// <summary>
    /// Only bit 0 of flags is read: flags 3 gives true and flags 2 gives false; the other bits have
    /// no effect here.
    /// </summary>
    internal unsafe static void DataPadUpdate(DataPadControlHolder* t, int flags)
    {
        global::WPFControls.DPUpdateType obj = new global::WPFControls.DPUpdateType((flags & 1) != 0);
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(t->Control));
        ((global::WPFControls.DataPadControl)handle.Target).UpdateDP(obj);
    }

    /// <summary>
    /// The bool crosses as a single byte, as the U1 marshaling on editMode states.
    /// </summary>
    internal unsafe static void DataPadSetEditMode(DataPadControlHolder* t, [MarshalAs(UnmanagedType.U1)] bool editMode)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(t->Control));
        ((global::WPFControls.DataPadControl)handle.Target).SetEditMode(editMode);
    }

    /// <summary>
    /// Goes through UIElement rather than DataPadControl, and the bool that Focus returns is
    /// discarded.
    /// </summary>
    internal unsafe static void DataPadSetFocus(DataPadControlHolder* t)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(t->Control));
        ((UIElement)handle.Target).Focus();
    }

    internal unsafe static void DataPadSelectAll(DataPadControlHolder* t)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(t->Control));
        ((global::WPFControls.DataPadControl)handle.Target).SelectAll();
    }

    internal unsafe static void DataPadBumpColumnProgress(DataPadControlHolder* t, int col)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(t->Control));
        ((global::WPFControls.DataPadControl)handle.Target).BumpColumnProgress(col);
    }

    /// <summary>
    /// The control's answer is returned to native code as a one-byte bool.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool DataPadHandleCommand(DataPadControlHolder* t, int cmd)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(t->Control));
        return ((global::WPFControls.DataPadControl)handle.Target).HandleCommand(cmd);
    }

    internal unsafe static void DataPadSetShowFormulae(DataPadControlHolder* t, [MarshalAs(UnmanagedType.U1)] bool show)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(t->Control));
        ((global::WPFControls.DataPadControl)handle.Target).SetShowFormulae(show);
    }

    /// <summary>
    /// Like the other TableView forwarders with empty bodies, this accepts the call and changes
    /// nothing; among the TableView methods, only Close and FinishedCreating reach the control.
    /// </summary>
    internal unsafe static void TableViewRefreshPartialUI(TableViewControlHolder* t)
    {
    }

    internal unsafe static void TableViewRefreshAllUI(TableViewControlHolder* t)
    {
    }

    internal unsafe static void TableViewUpdateAndShowSelection(TableViewControlHolder* t)
    {
    }

    internal unsafe static void TableViewIndicateSetupColumn(TableViewControlHolder* t, int col)
    {
    }

    internal unsafe static void TableViewEnsureSelectionVisible(TableViewControlHolder* t)
    {
    }

    internal unsafe static void TableViewRefreshSheets(TableViewControlHolder* t)
    {
    }

    internal unsafe static void TableViewSelectAll(TableViewControlHolder* t)
    {
    }

    internal unsafe static void TableViewSetFocus(TableViewControlHolder* t)
    {
    }

    /// <summary>
    /// The pattern match skips null and non-disposable targets without throwing, and, as in
    /// DataPadClose, the handle is left allocated.
    /// </summary>
    internal unsafe static void TableViewClose(TableViewControlHolder* t)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(t->Control));
        if (handle.Target is IDisposable disposable)
        {
            disposable.Dispose();
        }
    }

    /// <summary>
    /// Same sizing as DataPadFinishedCreating, but with no FinishedCreating flag, so the target
    /// only has to be a FrameworkElement.
    /// </summary>
    internal unsafe static void TableViewFinishedCreating(TableViewControlHolder* t, int sx, int sy)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(t->Control));
        ((FrameworkElement)handle.Target).Width = sx + 4;
        ((FrameworkElement)handle.Target).Height = sy + 4;
        ((UIElement)handle.Target).InvalidateVisual();
        ((UIElement)handle.Target).UpdateLayout();
    }

    internal unsafe static void TableViewSetWorkSheet(TableViewControlHolder* t, int sheet)
    {
    }

    internal unsafe static void TableViewOnDeleteKeyDown(TableViewControlHolder* t)
    {
    }

    internal unsafe static void TableViewResizeColumn(TableViewControlHolder* t, int col, double size)
    {
    }

    internal unsafe static void TableViewSetFocusCell(TableViewControlHolder* t, int sheet, int row, int col)
    {
    }

    internal unsafe static void TableViewPrint(TableViewControlHolder* t, char* title)
    {
    }

    internal unsafe static void TableViewPrintPreview(TableViewControlHolder* t, char* title)
    {
    }

    internal unsafe static void TableViewUpdate(TableViewControlHolder* t, int flags)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool TableViewHandleCommand(TableViewControlHolder* t, int cmdId)
    {
        // Always reports the command as not handled.
        return false;
    }

    /// <summary>
    /// Writes (0, 0) into the caller's buffer and returns that same pointer, so r must point to
    /// writable storage.
    /// </summary>
    internal unsafe static InteropSupport.PosPointF* TableViewGetPosition(TableViewControlHolder* t, InteropSupport.PosPointF* r)
    {
        r->X = 0.0;
        r->Y = 0.0;
        return r;
    }

    /// <summary>
    /// Same behavior as FreeRoot(c*): frees the handle whose value sits in the first 4 bytes, then
    /// zeroes that slot. The p and q overloads below match it.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static void FreeRoot(o* t)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)t));
        handle.Free();
        *(int*)t = 0;
    }

    [DebuggerStepThrough]
    internal unsafe static void FreeRoot(p* t)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)t));
        handle.Free();
        *(int*)t = 0;
    }

    [DebuggerStepThrough]
    internal unsafe static void FreeRoot(q* t)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)t));
        handle.Free();
        *(int*)t = 0;
    }

    internal unsafe static void ReleaseStorage(w* t)
    {
        // Frees the pointer stored at the start of t through free; the slot in t still holds that
        // address afterwards.
        delete(*(void**)t);
    }
}
