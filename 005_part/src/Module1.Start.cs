using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

/// <summary>
/// The starts the native application calls: each makes a view over the host's callback and
/// spreadsheet engine, hosts it as a child window of the host's window, and hands back a holder
/// for the forwarders; after the view's Close the host frees the holder.
/// </summary>
internal partial class Module1
{
    private const int WS_CHILD = 0x40000000;
    private const int WS_VISIBLE = 0x10000000;

    private static HwndSource HostInWindow(int parent, string name, FrameworkElement control)
    {
        HwndSourceParameters parameters = new HwndSourceParameters(name);
        parameters.ParentWindow = new IntPtr(parent);
        parameters.WindowStyle = WS_CHILD | WS_VISIBLE;
        HwndSource source = new HwndSource(parameters);
        source.SizeToContent = SizeToContent.WidthAndHeight;
        source.RootVisual = control;
        return source;
    }

    private static int Handle(object target)
    {
        return GCHandle.ToIntPtr(GCHandle.Alloc(target)).ToInt32();
    }

    // Frees the three handles of a holder (interop, hosting window, control), closing the window.
    private static unsafe void FreeHandles(int* slots)
    {
        for (int i = 0; i < 3; ++i)
        {
            GCHandle handle = GCHandle.FromIntPtr(new IntPtr(slots[i]));
            IDisposable hosting = handle.Target as HwndSource;
            if (hosting != null)
                hosting.Dispose();
            handle.Free();
            slots[i] = 0;
        }
    }

    internal static unsafe DataPadControlHolder* CreateDataPad(int parent, IDataPadControlCallback* host, SpreadsheetInterface.ISpreadsheetEngine* engine)
    {
        WPFControlInterop.DataPadControlInterop interop = new WPFControlInterop.DataPadControlInterop(host);
        WPFControls.SSGridData data = new WPFControls.SSGridData(new WPFControlInterop.EngineHolder(engine));
        WPFControls.DataPadControl control = new WPFControls.DataPadControl(ref interop, ref data);
        DataPadControlHolder* holder = (DataPadControlHolder*)@new((uint)sizeof(DataPadControlHolder));
        holder->Interop = Handle(interop);
        holder->Hosting = Handle(HostInWindow(parent, "DataPad", control));
        holder->Control = Handle(control);
        return holder;
    }

    internal static unsafe void FreeDataPadHolder(DataPadControlHolder* t)
    {
        FreeHandles(&t->Interop);
        delete(t);
    }

    internal static unsafe TableViewControlHolder* CreateTableView(int parent, IWPFTableViewCallback* host, SpreadsheetInterface.ISpreadsheetEngine* engine)
    {
        WPFControlInterop.WPFTableViewInterop interop = new WPFControlInterop.WPFTableViewInterop(host);
        WPFControls.SSGridData data = new WPFControls.SSGridData(new WPFControlInterop.EngineHolder(engine));
        WPFControls.TableViewControl control = new WPFControls.TableViewControl(ref interop, ref data);
        TableViewControlHolder* holder = (TableViewControlHolder*)@new((uint)sizeof(TableViewControlHolder));
        holder->Interop = Handle(interop);
        holder->Hosting = Handle(HostInWindow(parent, "TableView", control));
        holder->Control = Handle(control);
        return holder;
    }

    internal static unsafe void FreeTableViewHolder(TableViewControlHolder* t)
    {
        FreeHandles(&t->Interop);
        delete(t);
    }
}
