using System;
using System.Runtime.InteropServices;

namespace WPFControlInterop
{
    public interface ISSObserver
    {
        void OnSSEvent(Int32 eventId, Int32 flags, Int32 startRow, Int32 endRow);
    }
    /// <summary>
    /// This class is wrapped around a spreadsheet engine and an instance of the
    /// spreadsheet observer class.  It is used to hold the targets of the methods
    /// made available via the "ToPtr" member functions.
    /// </summary>
    public partial class EngineHolder : IDisposable
    {
        /// <summary>
        /// Raw native pointers; this holder only exposes them and never frees them here.
        /// </summary>
        unsafe SpreadsheetInterface.ISpreadsheetEngine* mEngine;
        unsafe SSObserver* mObserver;

        /// <summary>
        /// Managed sink for engine events; it may be null until a host assigns it.
        /// </summary>
        ISSObserver mSinkObserver;

        unsafe public SpreadsheetInterface.ISpreadsheetEngine* Engine
        {
            get { return mEngine; }
        }

        public ISSObserver SinkObserver
        {
            get { return mSinkObserver; }
            set { mSinkObserver = value; }
        }

        #region IDisposable Members

        void ReleaseManaged()
        {
            // Closing the view is the whole managed release, so disposing the holder ends the view
            // session.
            OnViewClose();
        }

        /// <summary>
        /// Only the disposing path does work; a finalizer-style call with false releases nothing.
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
            // The finalizer is skipped because everything to release was released in
            // Dispose(true).
            GC.SuppressFinalize(this);
        }
        #endregion
    }

    public abstract class IADIGridControlInterop
    {
        abstract public uint GetLCID();

        [return: MarshalAs(UnmanagedType.U1)]
        abstract public bool IsValid();
    }

    public abstract class RALDARENGridControlInterop : IADIGridControlInterop
    {
        protected unsafe IADIGridControlCallback* mHostBase;

        /// <summary>
        /// Stores the callback pointer as given; a null host is accepted without checking.
        /// </summary>
        public unsafe RALDARENGridControlInterop(IADIGridControlCallback* host)
        {
            mHostBase = host;
        }
    }

    /// <summary>
    /// This is the Managed interface built to support DataPad functions.
    /// It has distinct characteristics and processing based on the
    /// spreadsheet nature of the DataPad control.
    /// </summary>
    public class DataPadControlInterop : RALDARENGridControlInterop, IDisposable
    {
        unsafe IDataPadControlCallback* mHost;

        #region Public Methods
        public unsafe void OnViewClose()
        {
            // Clearing the host pointer is what makes IsValid report false afterwards, so callers
            // must check IsValid before reaching the callback.
            mHost = null;
        }
        #endregion


        /// <summary>
        /// Marshalled as a one-byte boolean so native callers read a single byte rather than a
        /// four-byte BOOL.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        override public unsafe bool IsValid()
        {
            // Validity depends only on the DataPad host pointer, not on the base mHostBase passed
            // to the constructor.
            return mHost != null;
        }

        #region IDisposable Members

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
        unsafe IWPFTableViewCallback* mHost;

        [return: MarshalAs(UnmanagedType.U1)]
        override public unsafe bool IsValid()
        {
            // Reports false while the view callback pointer is unset.
            return mHost != null;
        }
    }

    #region MessageBoxFlags Enumeration
    /// <summary>
    /// Button sets occupy the low nibble, icons 0x10-0x80, default button 0x100-0x300 and modality
    /// 0x1000-0x2000, so pick at most one value from each group; for example 0x00000024 is Yes/No
    /// with a question icon.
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
        /// Warning, error, information and stop reuse the exclamation, hand, asterisk and hand
        /// values, so these names cannot be told apart after combining.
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
    };
    #endregion


    #region MessageBoxReturnCodes Enumeration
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
    public enum WorksheetTabs
    {
        kWorkSheetTabUser = 0,
        kWorkSheetTabDataPad = 1,
        kWorkSheetTabAddNew = 2,
    };
    #endregion

    #region MenuCellFormats Enumeration
    /// <summary>
    /// Value 2 is unused, so these codes cannot be used as dense array indexes.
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
        CellFormatDialog = 10
    };
    #endregion


    #region CommandIds Enumeration
    public enum CommandIds
    {
        UndoCmdId = 0,
        CopyCmdId = 1,
        CutCmdId = 2,
        PasteCmdId = 3
    };
    #endregion


    #region BtnControlCodes Enumeration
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
        /// <summary>
        /// Numbering differs from the button and menu codes; for example kMenuCtrlCodeCut is 9 but
        /// kCut is 10, so translate codes by name, never by value.
        /// </summary>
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
        kDeleteOrClear = 23,
    };
    #endregion

    #region SupportDialogs Enumeration
    public enum SupportDialogs
    {
        kSupportDlgColumnSetup = 0,
        kSupportDlgMiniWindow = 1,
        kSupportDlgRenameColumn = 2
    };
    #endregion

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
        /// Equals the maximum column count, so a new grid starts at full width.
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

        /// <summary>
        /// The DataPad sheet is always the first sheet.
        /// </summary>
        public static Int32 kDPDataPadSheetIdx
        {
            get { return 0; }
        }

        public static double kDPDefaultColumnWidth
        {
            // Given in inches at 96 pixels per inch: 80 pixels is about 0.833 inch.
            get { return 80.0/96.0; }
        }

        public static double kDPDefaultRowHeight
        {
            // 15 pixels at 96 per inch is about 0.156 inch.
            get { return 15.0/96.0; }
        }
    }
}
