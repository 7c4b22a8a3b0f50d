/*
 * Managed wrappers around native spreadsheet pointers. EngineHolder puts an unmanaged observer
 * block on an engine. The block stores a GCHandle to the holder, so engine events come back to
 * OnSSEvent and go on to an optional managed sink; OnViewClose or Dispose undoes that setup. The
 * grid interop classes hold native callback pointers and pass each call to the host only while
 * IsValid reports a host. Once DataPadControlInterop.OnViewClose clears its pointer, every call
 * does nothing or returns a default, and the enumerations and constants give the codes and sizes
 * passed over these calls.
 */
using System;
using System.Runtime.InteropServices;

namespace WPFControlInterop
{
    /// <summary>
    /// Receiver of spreadsheet engine events; EngineHolder implements it itself and hands each
    /// event on to another implementation set through SinkObserver.
    /// </summary>
    public interface ISSObserver
    {
        void OnSSEvent(Int32 eventId, Int32 flags, Int32 startRow, Int32 endRow);
    }
    /// <summary>
    /// This class is wrapped around a spreadsheet engine and an instance of the
    /// spreadsheet observer class.  It is used to hold the targets of the methods
    /// made available via the "ToPtr" member functions.
    /// </summary>
    public partial class EngineHolder : IDisposable, ISSObserver
    {
        /// <summary>
        /// Native engine pointer that this class does not own: nothing here frees it, and it must
        /// stay valid until OnViewClose has removed the observer.
        /// </summary>
        unsafe SpreadsheetInterface.ISpreadsheetEngine* mEngine;
        /// <summary>
        /// Unmanaged observer block from AllocHGlobal; it is null once OnViewClose has run, which
        /// makes that method run its body only once.
        /// </summary>
        unsafe SSObserver* mObserver;

        /// <summary>
        /// Optional forward target; while it is null, engine events are accepted and dropped.
        /// </summary>
        ISSObserver mSinkObserver;

        /// <summary>
        /// Registers an observer block with the engine; its events come to OnSSEvent.
        /// </summary>
        public unsafe EngineHolder(SpreadsheetInterface.ISpreadsheetEngine* engine)
        {
            mEngine = engine;
            // The block lives outside the GC heap, so its address stays fixed while the engine
            // holds it.
            mObserver = (SSObserver*)Marshal.AllocHGlobal(sizeof(SSObserver));
            // A normal GCHandle keeps this holder reachable while only native code refers to it.
            // The handle is turned into an integer to fit the block's Sink field, and it is freed
            // only in OnViewClose.
            mObserver->Sink = GCHandle.ToIntPtr(GCHandle.Alloc(this)).ToInt32();
            // Registration comes last, once the block is fully set up.
            mEngine->AddObserver(mObserver);
        }

        /// <summary>
        /// Hands an engine event on to the sink, when there is one.
        /// </summary>
        public void OnSSEvent(Int32 eventId, Int32 flags, Int32 startRow, Int32 endRow)
        {
            // The field is read on every event, so a sink swapped through SinkObserver applies
            // from the next event on.
            if (mSinkObserver != null)
            {
                mSinkObserver.OnSSEvent(eventId, flags, startRow, endRow);
            }
        }

        /// <summary>
        /// Takes the observer off the engine and frees it; later calls do nothing.
        /// </summary>
        public unsafe void OnViewClose()
        {
            if (mObserver != null)
            {
                // Unregister first: the engine must no longer hold the block when the next two
                // steps release its handle and memory.
                mEngine->RemoveObserver(mObserver);
                // Rebuilds the handle from the stored integer and frees it, so the holder is no
                // longer kept alive by the block.
                GCHandle.FromIntPtr(new IntPtr(mObserver->Sink)).Free();
                Marshal.FreeHGlobal(new IntPtr(mObserver));
                // Clearing the pointer guards repeat calls, including the one Dispose makes after
                // an explicit OnViewClose.
                mObserver = null;
            }
        }

        /// <summary>
        /// Returns the engine pointer as passed in; it is still returned after OnViewClose.
        /// </summary>
        unsafe public SpreadsheetInterface.ISpreadsheetEngine* Engine
        {
            get { return mEngine; }
        }

        /// <summary>
        /// The setter has no check; assigning null stops forwarding.
        /// </summary>
        public ISSObserver SinkObserver
        {
            get { return mSinkObserver; }
            set { mSinkObserver = value; }
        }

        #region IDisposable Members

        void ReleaseManaged()
        {
            OnViewClose();
        }

        /// <summary>
        /// Only the disposing path does any work, and the observer cleanup runs through
        /// OnViewClose.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                ReleaseManaged();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }

    /// <summary>
    /// Common root for the grid interop classes: in the subclasses, IsValid gates every forwarding
    /// call.
    /// </summary>
    public abstract class IADIGridControlInterop
    {
        abstract public uint GetLCID();

        /// <summary>
        /// U1 marshals the bool as a single byte instead of the default four-byte form.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        abstract public bool IsValid();
    }

    public abstract class RALDARENGridControlInterop : IADIGridControlInterop
    {
        /// <summary>
        /// Host pointer typed as the grid callback; subclasses pass in a pointer whose block begins
        /// with this one.
        /// </summary>
        protected unsafe IADIGridControlCallback* mHostBase;

        public unsafe RALDARENGridControlInterop(IADIGridControlCallback* host)
        {
            mHostBase = host;
        }

        public unsafe void OnCallSetCellValue(string val, int row, int col)
        {
            // IsValid is virtual, so the subclass override decides. In DataPadControlInterop the
            // override tests that class's own pointer, so these base forwarders also stop after
            // its OnViewClose, even though mHostBase stays set.
            if (IsValid())
                mHostBase->OnCallSetCellValue(val, row, col);
        }

        public unsafe void OnResizeSelection(int sheet, int startRow, int endRow, int startCol, int endCol)
        {
            if (IsValid())
                mHostBase->OnResizeSelection(sheet, startRow, endRow, startCol, endCol);
        }

        public unsafe void OnDeleteCellSelectionData()
        {
            if (IsValid())
                mHostBase->OnDeleteCellSelectionData();
        }
    }

    /// <summary>
    /// This is the Managed interface built to support DataPad functions.
    /// It has distinct characteristics and processing based on the
    /// spreadsheet nature of the DataPad control.
    /// </summary>
    public class DataPadControlInterop : RALDARENGridControlInterop, IDisposable
    {
        /// <summary>
        /// Same address as mHostBase, typed for the DataPad members; OnViewClose clears this field
        /// and IsValid tests it.
        /// </summary>
        unsafe IDataPadControlCallback* mHost;

        /// <summary>
        /// The DataPad block starts with the grid block, so it serves as the base's host too.
        /// </summary>
        public unsafe DataPadControlInterop(IDataPadControlCallback* host)
            : base((IADIGridControlCallback*)host)
        {
            mHost = host;
        }

        #region Public Methods
        // Each member reaches the host only while IsValid() says the view is still open; after
        // OnViewClose the queries answer their type's default.

        override public unsafe uint GetLCID()
        {
            // Returns 0 for "no host" in place of calling through a null pointer.
            return IsValid() ? mHost->GetLCID() : 0;
        }

        public unsafe int GetCurrentWorksheet()
        {
            return IsValid() ? mHost->GetCurrentWorksheet() : 0;
        }

        public unsafe int GetNumberOfColumns()
        {
            return IsValid() ? mHost->GetNumberOfColumns() : 0;
        }

        public unsafe void OnColumnResized(int col, double size)
        {
            if (IsValid())
                mHost->OnColumnResized(col, size);
        }

        public unsafe void OnRowInformationSelected(int row)
        {
            if (IsValid())
                mHost->OnRowInformationSelected(row);
        }

        public unsafe string GetDefaultPrintDescription()
        {
            // A closed view gives null, not an empty string.
            return IsValid() ? mHost->GetDefaultPrintDescription() : null;
        }

        public unsafe string GetFunctionListXML()
        {
            return IsValid() ? mHost->GetFunctionListXML() : null;
        }

        public unsafe string GetWorksheetListXML()
        {
            return IsValid() ? mHost->GetWorksheetListXML() : null;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetAutoAddTitles()
        {
            // && short-circuits, so the host is not called when invalid and the answer is false.
            return IsValid() && mHost->GetAutoAddTitles();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsColumnCalcOn(int sheet, int row, int col)
        {
            return IsValid() && mHost->IsColumnCalcOn(sheet, row, col);
        }

        public unsafe void SetColumnCalcOff(int col)
        {
            if (IsValid())
                mHost->SetColumnCalcOff(col);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool CanUserEditCell(int sheet, int row, int col)
        {
            return IsValid() && mHost->CanUserEditCell(sheet, row, col);
        }

        public unsafe int CallMessageBox(string title, string text, MessageBoxFlags flags, int helpContext)
        {
            // Returns 0 when invalid, which is none of the MessageBoxReturnCodes values (they
            // start at 1), so callers can tell no box was shown.
            return IsValid() ? mHost->CallMessageBox(title, text, flags, helpContext) : 0;
        }

        public unsafe void OnExecuteCommand(DataPadCommands command, int param)
        {
            if (IsValid())
                mHost->OnExecuteCommand(command, param);
        }

        public unsafe void OnShowSupportDialog(SupportDialogs dialog, int col, int middle, int top)
        {
            if (IsValid())
                mHost->OnShowSupportDialog(dialog, col, middle, top);
        }

        public unsafe void OnMoveDragMiniwindow(int col, int middle, int top)
        {
            if (IsValid())
                mHost->OnMoveDragMiniwindow(col, middle, top);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsDataRowWithSelection(int row)
        {
            return IsValid() && mHost->IsDataRowWithSelection(row);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool LabChartHasSelection()
        {
            return IsValid() && mHost->LabChartHasSelection();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SelectionContainsLCSelInfo()
        {
            return IsValid() && mHost->SelectionContainsLCSelInfo();
        }

        public unsafe void OnWorksheetTabClick(WorksheetTabs tab, int index)
        {
            if (IsValid())
                mHost->OnWorksheetTabClick(tab, index);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetIsEditMode()
        {
            return IsValid() && mHost->GetIsEditMode();
        }

        public unsafe void OnEditModeBtnClick([MarshalAs(UnmanagedType.U1)] bool editMode)
        {
            if (IsValid())
                mHost->OnEditModeBtnClick(editMode);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetShowFormulae()
        {
            return IsValid() && mHost->GetShowFormulae();
        }

        public unsafe void OnShowFormulaeBtnClick([MarshalAs(UnmanagedType.U1)] bool show)
        {
            if (IsValid())
                mHost->OnShowFormulaeBtnClick(show);
        }

        public unsafe string GetAnyErrorText()
        {
            return IsValid() ? mHost->GetAnyErrorText() : null;
        }

        public unsafe string GetSelectionSummary()
        {
            return IsValid() ? mHost->GetSelectionSummary() : null;
        }

        public unsafe string GetColumnHeaderText(int col, string shorterThan)
        {
            return IsValid() ? mHost->GetColumnHeaderText(col, shorterThan) : null;
        }

        public unsafe void ClearAnyErrors()
        {
            if (IsValid())
                mHost->ClearAnyErrors();
        }

        /// <summary>
        /// Only forgets the host pointer; nothing is freed or unregistered here, and nothing in
        /// this class sets the pointer again.
        /// </summary>
        public unsafe void OnViewClose()
        {
            mHost = null;
        }
        #endregion


        [return: MarshalAs(UnmanagedType.U1)]
        override public unsafe bool IsValid()
        {
            return mHost != null;
        }

        #region IDisposable Members

        /// <summary>
        /// Empty, so Dispose does not clear the host pointer; only OnViewClose does.
        /// </summary>
        void ReleaseManaged()
        {
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                ReleaseManaged();
            }
        }

        /// <summary>
        /// This is the externally accessible Dispose method.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }


    /// <summary>
    /// This is the Managed interface built to support the
    /// Excel-like WB and worksheets used in the spreadsheet
    /// and workbook controls.
    /// </summary>
    public class WPFTableViewInterop : RALDARENGridControlInterop
    {
        /// <summary>
        /// Nothing in this class clears this field, so IsValid stays true whenever the constructor
        /// got a non-null pointer.
        /// </summary>
        unsafe IWPFTableViewCallback* mHost;

        /// <summary>
        /// The table view block starts with the grid block, so it serves as the base's host too.
        /// </summary>
        public unsafe WPFTableViewInterop(IWPFTableViewCallback* host)
            : base((IADIGridControlCallback*)host)
        {
            mHost = host;
        }

        override public unsafe uint GetLCID()
        {
            return IsValid() ? mHost->GetLCID() : 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        override public unsafe bool IsValid()
        {
            return mHost != null;
        }
    }

    #region MessageBoxFlags Enumeration
    /// <summary>
    /// Flags enum whose fields combine by OR: button set in the low digit, icon in 0x10 to 0x80,
    /// default button in 0x100 to 0x300, modality in 0x1000 to 0x2000. The values match the Win32
    /// MB_ constants; for example, kMB_YESNO | kMB_ICONQUESTION | kMB_DEFBUTTON2 gives 0x124.
    /// </summary>
    [Flags()]
    public enum MessageBoxFlags : uint
    {
        kMB_OK                  = 0x00000000,
        kMB_OKCANCEL            = 0x00000001,
        kMB_ABORTRETRYIGNORE    = 0x00000002,
        kMB_YESNOCANCEL         = 0x00000003,
        kMB_YESNO               = 0x00000004,
        kMB_RETRYCANCEL         = 0x00000005,
        kMB_CANCELTRYCONTINUE   = 0x00000006,
        kMB_ICONHAND            = 0x00000010,
        kMB_ICONQUESTION        = 0x00000020,
        kMB_ICONEXCLAMATION     = 0x00000030,
        kMB_ICONASTERISK        = 0x00000040,
        kMB_USERICON            = 0x00000080,
        /// <summary>
        /// Several names share a value: ICONWARNING with ICONEXCLAMATION, and ICONERROR and
        /// ICONSTOP with ICONHAND. ToString may therefore show any of the names that share a value.
        /// </summary>
        kMB_ICONWARNING         = 0x00000030,
        kMB_ICONERROR           = 0x00000010,
        kMB_ICONINFORMATION     = 0x00000040,
        kMB_ICONSTOP            = 0x00000010,
        kMB_DEFBUTTON1          = 0x00000000,
        kMB_DEFBUTTON2          = 0x00000100,
        kMB_DEFBUTTON3          = 0x00000200,
        kMB_DEFBUTTON4          = 0x00000300,
        kMB_APPLMODAL           = 0x00000000,
        kMB_SYSTEMMODAL         = 0x00001000,
        kMB_TASKMODAL           = 0x00002000,
        kStyleYesNo             = kMB_YESNO,
        kStyleInfo              = kMB_ICONINFORMATION,
        /// <summary>
        /// Value 6 comes from kMB_IDYES and is the same number as kMB_CANCELTRYCONTINUE, so once
        /// stored the two cannot be told apart.
        /// </summary>
        kIDYes                  = (uint)MessageBoxReturnCodes.kMB_IDYES,
    };
    #endregion


    #region MessageBoxReturnCodes Enumeration
    /// <summary>
    /// Results of a message box, numbered from 1 like the Win32 ID codes.
    /// </summary>
    public enum MessageBoxReturnCodes
    {
        kMB_IDOK = 1,
        kMB_IDCANCEL = 2,
        kMB_IDABORT = 3,
        kMB_IDRETRY = 4,
        kMB_IDIGNORE = 5,
        kMB_IDYES = 6,
        kMB_IDNO = 7,
        kMB_IDCLOSE = 8,
        kMB_IDHELP = 9,
        kMB_IDTRYAGAIN = 10,
        kMB_IDCONTINUE = 11,
    };
    #endregion

    #region Worksheet Tab Enumeration
    /// <summary>
    /// The last four names alias the first three values.
    /// </summary>
    public enum WorksheetTabs
    {
        kWorkSheetTabUser = 0,
        kWorkSheetTabDataPad = 1,
        kWorkSheetTabAddNew = 2,
        kFirstSpreadsheet = kWorkSheetTabUser,
        kNoPadSheetTab = kWorkSheetTabUser,
        kMultiDataPadSheet = kWorkSheetTabDataPad,
        kSheetInsertTab = kWorkSheetTabAddNew,
    };
    #endregion

    #region MenuCellFormats Enumeration
    /// <summary>
    /// Value 2 is not assigned; each kCellFormatIDS_ name aliases one plain name.
    /// </summary>
    public enum MenuCellFormats
    {
        CellFormatGeneral = 0,
        CellFormatNumber = 1,
        CellFormatShortDate = 3,
        CellFormatLongDate = 4,
        CellFormatTime = 5,
        CellFormatPercentage = 6,
        CellFormatFraction = 7,
        CellFormatScientific = 8,
        CellFormatText = 9,
        CellFormatDialog = 10,
        kCellFormatIDS_CELLFRMTGENRL = CellFormatGeneral,
        kCellFormatIDS_CELLFRMTNMBR = CellFormatNumber,
        kCellFormatIDS_CELLFRMTSHRTDT = CellFormatShortDate,
        kCellFormatIDS_CELLFRMTLONGDT = CellFormatLongDate,
        kCellFormatIDS_CELLFRMTTIME = CellFormatTime,
        kCellFormatIDS_CELLFRMTPRCNT = CellFormatPercentage,
        kCellFormatIDS_CELLFRMTFRAC = CellFormatFraction,
        kCellFormatIDS_CELLFRMTSCI = CellFormatScientific,
        kCellFormatIDS_CELLFRMTTEXT = CellFormatText,
        kCellFormatIDS_CELLFRMT_DIALOG = CellFormatDialog
    };
    #endregion


    #region CommandIds Enumeration
    /// <summary>
    /// The ID_EDIT_ names alias Copy, Cut and Paste; Undo has no alias.
    /// </summary>
    public enum CommandIds
    {
        UndoCmdId = 0,
        CopyCmdId = 1,
        CutCmdId = 2,
        PasteCmdId = 3,
        ID_EDIT_COPY = CopyCmdId,
        ID_EDIT_CUT = CutCmdId,
        ID_EDIT_PASTE = PasteCmdId
    };
    #endregion


    #region BtnControlCodes Enumeration
    /// <summary>
    /// kBtnCtrlCodeHelp is 1, like DataPadCommands.kHelp, but the rest diverge: InsertRow is 2 here
    /// and 13 there.
    /// </summary>
    public enum BtnControlCodes
    {
        kBtnCtrlCodeNotSet = 0,
        kBtnCtrlCodeHelp = 1,
        kBtnCtrlCodeInsertRow = 2,
        kBtnCtrlCodeDeleteRow = 3,
        kBtnCtrlCodeReselectData = 4,
        kBtnCtrlCodeReplaceRow = 5,
        kBtnCtrlCodeAddTitles = 6,
        kBtnCtrlCodeAddBlankRow = 7,
    }
    #endregion

    #region MenuControlCodes Enumeration
    /// <summary>
    /// Numbering differs from DataPadCommands: kMenuCtrlCodeRecalcAll is 1 where kRecalcAll is 2,
    /// so converting between the two enums needs an explicit mapping, not a cast.
    /// </summary>
    public enum MenuControlCodes
    {
        kMenuCtrlCodeNotSet = 0,
        kMenuCtrlCodeRecalcAll = 1,
        kMenuCtrlCodeRecalcSelection = 2,
        kMenuCtrlCodeAutoAddTitleChkd = 3,
        kMenuCtrlCodeAutoAddTitleUnchkd = 4,
        kMenuCtrlCodeSheetInsert = 5,
        kMenuCtrlCodeSheetDelete = 6,
        kMenuCtrlCodeSheetRename = 7,
        kMenuCtrlCodeSheetMoveOrCopy = 8,
        kMenuCtrlCodeCut = 9,
        kMenuCtrlCodeCopy = 10,
        kMenuCtrlCodePaste = 11,
        kMenuCtrlCodeInsertRow = 12,
        kMenuCtrlCodeDeleteRow = 13,
        kMenuCtrlCodeClearContents = 14,
        kMenuCtrlCodeFormatCells = 15,
        kMenuCtrlCodeFreezeRows = 16,
        kMenuCtrlCodeShowMiniWindow = 17,
    };
    #endregion

    #region DataPadCommands Enumeration
    /// <summary>
    /// DataPad commands enumeration
    /// </summary>
    public enum DataPadCommands
    {
        kNotSet = 0,
        kHelp = 1,
        kRecalcAll = 2,
        kRecalcSelection = 3,
        kAutoAddTitleChkd = 4,
        kAutoAddTitleUnchkd = 5,
        kSheetInsert = 6,
        kSheetDelete = 7,
        kSheetRename = 8,
        kSheetMoveOrCopy = 9,
        kCut = 10,
        kCopy = 11,
        kPaste = 12,
        kInsertRow = 13,
        kDelete = 14,
        kClearContents = 15,
        kFormatCells = 16,
        kFreezeRows = 17,
        kShowMiniWindow = 18,
        kReselectData = 19,
        kReplaceRow = 20,
        kAddTitles = 21,
        kAddBlankRow = 22,
        /// <summary>
        /// kDeleteOrClear (23) is reached through the alias kCommandQuickDelete, while
        /// kCommandDeleteRecord maps to kDelete (14).
        /// </summary>
        kDeleteOrClear = 23,
        /// <summary>
        /// The kCommand names alias the values above; kClearContents, kFreezeRows and
        /// kShowMiniWindow have no alias.
        /// </summary>
        kCommandShowHelp = kHelp,
        kCommandRecalcAll = kRecalcAll,
        kCommandRecalcByRow = kRecalcSelection,
        kCommandSetAutoAddTitleCheck = kAutoAddTitleChkd,
        kCommandClearAutoAddTitleCheck = kAutoAddTitleUnchkd,
        kCommandInsertSheet = kSheetInsert,
        kCommandDeleteSheet = kSheetDelete,
        kCommandRenameSheet = kSheetRename,
        kCommandMoveSheet = kSheetMoveOrCopy,
        kCommandCut = kCut,
        kCommandCopy = kCopy,
        kCommandPaste = kPaste,
        kCommandInsertRow = kInsertRow,
        kCommandDeleteRecord = kDelete,
        kCommandQuickDelete = kDeleteOrClear,
        kCommandFormatCellsCategory = kFormatCells,
        kCommandReselectData = kReselectData,
        kCommandReplaceRow = kReplaceRow,
        kCommandAddTitles = kAddTitles,
        kCommandAddBlankRow = kAddBlankRow,
    };
    #endregion

    #region SupportDialogs Enumeration
    /// <summary>
    /// The last three names alias the first three values one for one.
    /// </summary>
    public enum SupportDialogs
    {
        kSupportDlgColumnSetup = 0,
        kSupportDlgMiniWindow = 1,
        kSupportDlgRenameColumn = 2,
        kColumnSetupDlg = kSupportDlgColumnSetup,
        kMiniwindow = kSupportDlgMiniWindow,
        kRenameColumnHeaderDlg = kSupportDlgRenameColumn
    };
    #endregion

    /// <summary>
    /// Fixed sizes exposed as static read-only properties; each read returns the literal, so none
    /// can be changed at run time.
    /// </summary>
    public class WPFControlsIConstants
    {
        public static Int32 kDPInitialMiniwinWidth
        {
            get { return 200; }
        }

        public static Int32 kDPInitialMiniwinHeight
        {
            get { return 50; }
        }

        /// <summary>
        /// The starting column count equals kDPMaxGridCols, 64, so a new grid starts at the limit.
        /// </summary>
        public static Int32 kDPinitialGridCols
        {
            get { return 64; }
        }

        public static Int32 kDPMaxGridCols
        {
            get { return 64; }
        }
        public static Int32 kDPinitialGridRows
        {
            get { return 5000; }
        }

        public static Int32 kDPDataPadSheetIdx
        {
            get { return 0; }
        }

        public static double kDPDefaultColumnWidth
        {
            // 80.0/96.0 evaluates to about 0.833; kDPDefaultRowHeight is likewise 15.0/96.0, about
            // 0.156.
            get { return 80.0/96.0; }
        }

        public static double kDPDefaultRowHeight
        {
            get { return 15.0/96.0; }
        }
    }
}
