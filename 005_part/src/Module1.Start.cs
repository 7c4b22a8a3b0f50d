using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Interop;

/// <summary>
/// The starts the native application calls: each makes a view over the host's callback and
/// spreadsheet engine, hosts it as a child window filling the host window's client area, under an
/// adorner layer for the grid's selection handles, and hands back a holder for the forwarders;
/// after the view's Close the host frees the holder.
/// </summary>
internal partial class Module1
{
    private const int WS_CHILD = 0x40000000;
    private const int WS_VISIBLE = 0x10000000;

    // The client rectangle as four ints: left, top, right, bottom.
    [DllImport("user32.dll", EntryPoint = "GetClientRect")]
    private static extern unsafe int GetClientRect(IntPtr hWnd, int* rect);

    private static unsafe HwndSource HostInWindow(int parent, string name, FrameworkElement control)
    {
        HwndSourceParameters parameters = new HwndSourceParameters(name);
        parameters.ParentWindow = new IntPtr(parent);
        parameters.WindowStyle = WS_CHILD | WS_VISIBLE;
        int* client = stackalloc int[4];
        GetClientRect(parameters.ParentWindow, client);
        parameters.SetSize(client[2] - client[0], client[3] - client[1]);
        HwndSource source = new HwndSource(parameters);
        AdornerDecorator decorator = new AdornerDecorator();
        decorator.Child = control;
        source.RootVisual = decorator;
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

    // A new holder: the interop's handle, the hosting window's, then the control's at offset 8.
    private static unsafe int* NewHolder(int parent, string name, object interop, FrameworkElement control)
    {
        int* holder = (int*)@new(3 * sizeof(int));
        holder[0] = Handle(interop);
        holder[1] = Handle(HostInWindow(parent, name, control));
        holder[2] = Handle(control);
        return holder;
    }

    internal static unsafe DataPadControlHolder* CreateDataPad(int parent, IDataPadControlCallback* host, SpreadsheetInterface.ISpreadsheetEngine* engine)
    {
        WPFControlInterop.DataPadControlInterop interop = new WPFControlInterop.DataPadControlInterop(host);
        WPFControls.SSGridData data = new WPFControls.SSGridData(new WPFControlInterop.EngineHolder(engine));
        return (DataPadControlHolder*)NewHolder(parent, "DataPad", interop, new WPFControls.DataPadControl(ref interop, ref data));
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
        return (TableViewControlHolder*)NewHolder(parent, "TableView", interop, new WPFControls.TableViewControl(ref interop, ref data));
    }

    internal static unsafe void FreeTableViewHolder(TableViewControlHolder* t)
    {
        FreeHandles(&t->Interop);
        delete(t);
    }
}
