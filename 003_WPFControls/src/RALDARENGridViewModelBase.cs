/*
 * Implements the grid view-model: keyboard commands for in-cell editing and navigation, the edit
 * buffer that is read from and written back to the host through Parent, scrolling, and moving or
 * extending the selection. Focus and selection live in CellSelection. When the edit text has a
 * formula parameter under the caret, FormulaSelection becomes ActiveSelection and mirrors that
 * parameter as a cell range. Pixel maps for rows and columns turn scroll offsets into cell indices
 * and back. Moving focus to another cell first commits any open edit, so the edit text is written
 * to the cell it came from. Scrolling upward drops unused rows or columns past the visible area
 * through DataSource.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using WPFControlInterop;

namespace WPFControls
{
	public partial class RALDARENGridViewModelBase : RALDARENViewModelBase, IADIGridViewModel, IADIGrid, IADIModifyGrid, IADIGridEditing
	{
		/// <summary>
		/// Maps key gestures on View to the command properties below. Return is bound to both
		/// CommitEditCommand and DownCommand. Commit can run only while Editing, and Down can
		/// always run, so which binding handles the key depends on the view's binding order and
		/// each command's CanExecute. Alt with PageUp/PageDown pages sideways, Alt with Home/End
		/// jumps to the first or last column, and Shift extends the selection instead of moving the
		/// focus.
		/// </summary>
		public void CreateInputBindings()
		{
			View.AddInputBinding(BeginEditCommand, new KeyGesture(Key.F2));
			View.AddInputBinding(CommitEditCommand, new KeyGesture(Key.Return));
			View.AddInputBinding(AbortEditCommand, new KeyGesture(Key.Escape));
			View.AddInputBinding(DeleteOrClearCommand, new KeyGesture(Key.Delete));
			View.AddInputBinding(LeftCommand, new KeyGesture(Key.Left));
			View.AddInputBinding(TabLeftCommand, new KeyGesture(Key.Tab, ModifierKeys.Shift));
			View.AddInputBinding(RightCommand, new KeyGesture(Key.Right));
			View.AddInputBinding(TabRightCommand, new KeyGesture(Key.Tab));
			View.AddInputBinding(UpCommand, new KeyGesture(Key.Up));
			View.AddInputBinding(UpCommand, new KeyGesture(Key.Return, ModifierKeys.Shift));
			View.AddInputBinding(DownCommand, new KeyGesture(Key.Down));
			View.AddInputBinding(DownCommand, new KeyGesture(Key.Return));
			View.AddInputBinding(PageLeftCommand, new KeyGesture(Key.PageUp, ModifierKeys.Alt));
			View.AddInputBinding(PageRightCommand, new KeyGesture(Key.PageDown, ModifierKeys.Alt));
			View.AddInputBinding(PageUpCommand, new KeyGesture(Key.PageUp));
			View.AddInputBinding(PageDownCommand, new KeyGesture(Key.PageDown));
			View.AddInputBinding(EndLeftCommand, new KeyGesture(Key.Home, ModifierKeys.Alt));
			View.AddInputBinding(EndRightCommand, new KeyGesture(Key.End, ModifierKeys.Alt));
			View.AddInputBinding(EndUpCommand, new KeyGesture(Key.Home));
			View.AddInputBinding(EndDownCommand, new KeyGesture(Key.End));
			View.AddInputBinding(SelectLeftCommand, new KeyGesture(Key.Left, ModifierKeys.Shift));
			View.AddInputBinding(SelectRightCommand, new KeyGesture(Key.Right, ModifierKeys.Shift));
			View.AddInputBinding(SelectUpCommand, new KeyGesture(Key.Up, ModifierKeys.Shift));
			View.AddInputBinding(SelectDownCommand, new KeyGesture(Key.Down, ModifierKeys.Shift));
			View.AddInputBinding(SelectPageUpCommand, new KeyGesture(Key.PageUp, ModifierKeys.Shift));
			View.AddInputBinding(SelectPageDownCommand, new KeyGesture(Key.PageDown, ModifierKeys.Shift));
			View.AddInputBinding(SelectPageLeftCommand, new KeyGesture(Key.PageUp, ModifierKeys.Alt | ModifierKeys.Shift));
			View.AddInputBinding(SelectPageRightCommand, new KeyGesture(Key.PageDown, ModifierKeys.Alt | ModifierKeys.Shift));
        }

		private RelayCommand mBeginEditCommand = null;
		
		/// <summary>
		/// Every command property here creates its RelayCommand on the first get and caches it in
		/// the matching field, so each get returns the same instance.
		/// </summary>
		public virtual ICommand BeginEditCommand
		{
			get
			{
				if (mBeginEditCommand == null)
					mBeginEditCommand = new RelayCommand(param => BeginEditing(), param => CanBeginEdit());
				return mBeginEditCommand;
			}
		}

		private bool CanBeginEdit()
		{
			// Editing can start only when no edit is open and the host allows it; the host is
			// asked with true.
			return !Editing && Parent.CanBeginCellEdit(true);
		}

		private RelayCommand mCommitEditCommand = null;
		
		public virtual ICommand CommitEditCommand
		{
			get
			{
				if (mCommitEditCommand == null)
					mCommitEditCommand = new RelayCommand(param => CommitEditAndMoveToNextCell(), param => Editing);
				return mCommitEditCommand;
			}
		}

		private RelayCommand mAbortEditCommand = null;
		
		public virtual ICommand AbortEditCommand
		{
			get
			{
				if (mAbortEditCommand == null)
					mAbortEditCommand = new RelayCommand(param => AbortEdit(), param => Editing);

				return mAbortEditCommand;
			}
		}

		private RelayCommand mDeleteCommand = null;
		
		public virtual ICommand DeleteCommand
		{
			get
			{
				if (mDeleteCommand == null)
					mDeleteCommand = new RelayCommand(param => Parent.OnDelete(), param => !Editing);
				return mDeleteCommand;
			}
		}

		private RelayCommand mDeleteOrClearCommand = null;
		
		public virtual ICommand DeleteOrClearCommand
		{
			get
			{
				if (mDeleteOrClearCommand == null)
					mDeleteOrClearCommand = new RelayCommand(param => Parent.OnDeleteOrClear(), param => !Editing);
				return mDeleteOrClearCommand;
			}
		}

		private RelayCommand mLeftCommand = null;
		
		public virtual ICommand LeftCommand
		{
			get
			{
				if (mLeftCommand == null)
					mLeftCommand = new RelayCommand(param => MoveFocusCell(MoveDir.Left, MoveExtent.Single), param => CanMoveLeft());
				return mLeftCommand;
			}
		}

		/// <summary>
		/// While editing, Left moves the caret inside the text, and the focus leaves the cell only
		/// when the caret is at index 0. Outside an edit, Left always moves the focus.
		/// </summary>
		private bool CanMoveLeft()
		{
			return !Editing || EditCaretIndex == 0;
		}

		private RelayCommand mTabLeftCommand = null;
		
		public virtual ICommand TabLeftCommand
		{
			get
			{
				if (mTabLeftCommand == null)
					mTabLeftCommand = new RelayCommand(param => MoveFocusCell(MoveDir.Left, MoveExtent.Single), param => CanTabMoveLeft());
				return mTabLeftCommand;
			}
		}

		/// <summary>
		/// Always true, so Shift+Tab leaves the cell from any caret position. The move commits the
		/// open edit through DoSetFocusCell.
		/// </summary>
		private bool CanTabMoveLeft()
		{
			return true;
		}

		private RelayCommand mRightCommand = null;
		
		public virtual ICommand RightCommand
		{
			get
			{
				if (mRightCommand == null)
					mRightCommand = new RelayCommand(param => MoveFocusCell(MoveDir.Right, MoveExtent.Single), param => CanMoveRight());
				return mRightCommand;
			}
		}

		private bool CanMoveRight()
		{
			// While editing, Right leaves the cell only when the caret is after the last
			// character; for "abc" that is caret index 3.
			return !Editing || EditCaretIndex == EditCellText.Length;
		}

		private RelayCommand mTabRightCommand = null;
		
		public virtual ICommand TabRightCommand
		{
			get
			{
				if (mTabRightCommand == null)
					mTabRightCommand = new RelayCommand(param => MoveFocusCell(MoveDir.Right, MoveExtent.Single), param => CanTabMoveRight());
				return mTabRightCommand;
			}
		}

		/// <summary>
		/// Always true, so Tab leaves the cell from any caret position.
		/// </summary>
		private bool CanTabMoveRight()
		{
			return true;
		}

		private RelayCommand mUpCommand = null;
		
		public virtual ICommand UpCommand
		{
			get
			{
				// Up and Down run even during an edit; the move commits the edit through
				// DoSetFocusCell before the focus changes.
				if (mUpCommand == null)
					mUpCommand = new RelayCommand(param => MoveFocusCell(MoveDir.Up, MoveExtent.Single), param => true);
				return mUpCommand;
			}
		}

		private RelayCommand mDownCommand = null;
		
		public virtual ICommand DownCommand
		{
			get
			{
				if (mDownCommand == null)
					mDownCommand = new RelayCommand(param => MoveFocusCell(MoveDir.Down, MoveExtent.Single), param => true);
				return mDownCommand;
			}
		}

		private RelayCommand mPageLeftCommand = null;
		
		public virtual ICommand PageLeftCommand
		{
			get
			{
				// The page and end moves, left, right, up and down, are all disabled while
				// editing.
				if (mPageLeftCommand == null)
					mPageLeftCommand = new RelayCommand(param => MoveFocusCell(MoveDir.Left, MoveExtent.Page), param => !Editing);
				return mPageLeftCommand;
			}
		}

		private RelayCommand mPageRightCommand = null;
		
		public virtual ICommand PageRightCommand
		{
			get
			{
				if (mPageRightCommand == null)
					mPageRightCommand = new RelayCommand(param => MoveFocusCell(MoveDir.Right, MoveExtent.Page), param => !Editing);
				return mPageRightCommand;
			}
		}

		private RelayCommand mPageUpCommand = null;
		
		public virtual ICommand PageUpCommand
		{
			get
			{
				if (mPageUpCommand == null)
					mPageUpCommand = new RelayCommand(param => MoveFocusCell(MoveDir.Up, MoveExtent.Page), param => !Editing);
				return mPageUpCommand;
			}
		}

		private RelayCommand mPageDownCommand = null;
		
		public virtual ICommand PageDownCommand
		{
			get
			{
				if (mPageDownCommand == null)
					mPageDownCommand = new RelayCommand(param => MoveFocusCell(MoveDir.Down, MoveExtent.Page), param => !Editing);
				return mPageDownCommand;
			}
		}

		private RelayCommand mEndLeftCommand = null;
		
		public virtual ICommand EndLeftCommand
		{
			get
			{
				if (mEndLeftCommand == null)
					mEndLeftCommand = new RelayCommand(param => MoveFocusCell(MoveDir.Left, MoveExtent.Full), param => !Editing);
				return mEndLeftCommand;
			}
		}

		private RelayCommand mEndRightCommand = null;
		
		public virtual ICommand EndRightCommand
		{
			get
			{
				if (mEndRightCommand == null)
					mEndRightCommand = new RelayCommand(param => MoveFocusCell(MoveDir.Right, MoveExtent.Full), param => !Editing);
				return mEndRightCommand;
			}
		}

		private RelayCommand mEndUpCommand = null;
		
		public virtual ICommand EndUpCommand
		{
			get
			{
				if (mEndUpCommand == null)
					mEndUpCommand = new RelayCommand(param => MoveFocusCell(MoveDir.Up, MoveExtent.Full), param => !Editing);
				return mEndUpCommand;
			}
		}

		private RelayCommand mEndDownCommand = null;
		
		public virtual ICommand EndDownCommand
		{
			get
			{
				if (mEndDownCommand == null)
					mEndDownCommand = new RelayCommand(param => MoveFocusCell(MoveDir.Down, MoveExtent.Full), param => !Editing);
				return mEndDownCommand;
			}
		}

		private RelayCommand mSelectLeftCommand = null;
		
		public virtual ICommand SelectLeftCommand
		{
			get
			{
				// The Select commands call MoveSelection, which moves one edge of ActiveSelection
				// and leaves the focus cell where it is. Like the page moves, they are disabled
				// while editing.
				if (mSelectLeftCommand == null)
					mSelectLeftCommand = new RelayCommand(param => MoveSelection(MoveDir.Left, MoveExtent.Single), param => !Editing);

				return mSelectLeftCommand;
			}
		}

		private RelayCommand mSelectRightCommand = null;
		
		public virtual ICommand SelectRightCommand
		{
			get
			{
				if (mSelectRightCommand == null)
					mSelectRightCommand = new RelayCommand(param => MoveSelection(MoveDir.Right, MoveExtent.Single), param => !Editing);
				return mSelectRightCommand;
			}
		}

		private RelayCommand mSelectUpCommand = null;
		
		public virtual ICommand SelectUpCommand
		{
			get
			{
				if (mSelectUpCommand == null)
					mSelectUpCommand = new RelayCommand(param => MoveSelection(MoveDir.Up, MoveExtent.Single), param => !Editing);
				return mSelectUpCommand;
			}
		}

		private RelayCommand mSelectDownCommand = null;
		
		public virtual ICommand SelectDownCommand
		{
			get
			{
				if (mSelectDownCommand == null)
					mSelectDownCommand = new RelayCommand(param => MoveSelection(MoveDir.Down, MoveExtent.Single), param => !Editing);
				return mSelectDownCommand;
			}
		}

		private RelayCommand mSelectPageUpCommand = null;
		
		public RelayCommand SelectPageUpCommand
		{
			get
			{
				if (mSelectPageUpCommand == null)
					mSelectPageUpCommand = new RelayCommand(param => MoveSelection(MoveDir.Up, MoveExtent.Page), param => !Editing);
				return mSelectPageUpCommand;
			}
		}

		private RelayCommand mSelectPageDownCommand = null;
		
		public RelayCommand SelectPageDownCommand
		{
			get
			{
				if (mSelectPageDownCommand == null)
					mSelectPageDownCommand = new RelayCommand(param => MoveSelection(MoveDir.Down, MoveExtent.Page), param => !Editing);
				return mSelectPageDownCommand;
			}
		}

		private RelayCommand mSelectPageLeftCommand = null;
		
		public RelayCommand SelectPageLeftCommand
		{
			get
			{
				if (mSelectPageLeftCommand == null)
					mSelectPageLeftCommand = new RelayCommand(param => MoveSelection(MoveDir.Left, MoveExtent.Page), param => !Editing);
				return mSelectPageLeftCommand;
			}
		}

		private RelayCommand mSelectPageRightCommand = null;
		
		public RelayCommand SelectPageRightCommand
		{
			get
			{
				if (mSelectPageRightCommand == null)
					mSelectPageRightCommand = new RelayCommand(param => MoveSelection(MoveDir.Right, MoveExtent.Page), param => !Editing);
				return mSelectPageRightCommand;
			}
		}

		/// <summary>
		/// True only while UpdateFormulaCellRange writes a reference into the edit text. During
		/// that time the EditCaretIndex setter only moves the view's caret and does not parse the
		/// text back into FormulaSelection.
		/// </summary>
		private bool mInChooseFormulaRange = false;

		private bool mEditing = false;
		
		public virtual bool Editing
		{
			get { return mEditing; }
			// Changes only on a real transition. On false to true it takes the focus cell's raw
			// value as both the buffer and the text to restore on abort. On true to false it
			// writes the buffer back to the focus cell and clears it. Because the write uses the
			// current focus row and column, an edit must be ended before the focus moves.
			set
			{
				if (mEditing == value)
					return;

				if (!mEditing && value)
				{
					mEditCellText = Parent.GetCellValue(CellSelection.FocusRow, CellSelection.FocusCol, false);
					mInitialEditCellText = mEditCellText;
				}
				else if (mEditing && !value)
				{
					// Leaving an edit always writes the buffer, including on abort, where
					// AbortEdit first puts the initial text back into the buffer.
					Parent.SetCellValue(CellSelection.FocusRow, CellSelection.FocusCol, mEditCellText);
					mEditCellText = null;
				}

				// The flag is set only after the buffer is handled, so OnEditChanged and the view
				// refresh see the new state.
				mEditing = value;
				Parent.OnEditChanged();
				View.UpdateCellsPanels();
				OnPropertyChanged("Editing");
				OnPropertyChanged("EditCellText");
				OnPropertyChanged("EditCaretIndex");
			}
		}

		public virtual bool IsEditCell(int r, int c)
		{
			return Editing && CellSelection.FocusCol == c && CellSelection.FocusRow == r;
		}

		/// <summary>
		/// Keys off the buffer rather than the Editing flag. The buffer is non-null from the start
		/// of an edit, or from any EditCellText assignment, until the edit ends.
		/// </summary>
		public virtual bool IsEditingFocusCell(int r, int c, out string text)
		{
			text = null;
			bool result = mEditCellText != null && r == CellSelection.FocusRow && c == CellSelection.FocusCol;
			if (result)
				text = mEditCellText;
			return result;
		}

		private string mEditCellText = null;

		private string mInitialEditCellText = null;
		
		/// <summary>
		/// With no open buffer, the getter falls back to the focus cell's raw value, so caret
		/// checks and parameter parsing always have text to work on.
		/// </summary>
		public string EditCellText
		{
			get
			{
				if (mEditCellText == null)
					return Parent.GetCellValue(CellSelection.FocusRow, CellSelection.FocusCol, false);
				else
					return mEditCellText;
			}
			// Sets mEditing directly and skips the Editing setter. No initial text is stored, and
			// the host and view get no edit notification, but a later Editing = false still writes
			// this text to the focus cell.
			set
			{
				mEditing = true;
				mEditCellText = value;
				OnEditCellTextChanged();
			}
		}

		/// <summary>
		/// mRefreshable is used without a null check, so Refreshable must be assigned before any
		/// edit text is set.
		/// </summary>
		private void OnEditCellTextChanged()
		{
			OnPropertyChanged("EditCellText");
			OnPropertyChanged("ChoosingFormulaRange");
			OnPropertyChanged("IsEditTextValid");
			mRefreshable.Refresh();
		}

		private int mEditCaretIndex = 0;

		/// <summary>
		/// Ignores an unchanged value. Inside UpdateFormulaCellRange it only places the view's
		/// caret. Otherwise it reparses the parameter under the caret, so moving the caret into a
		/// reference highlights that range in FormulaSelection.
		/// </summary>
		public int EditCaretIndex
		{
			get { return mEditCaretIndex; }
			set
			{
				if (value == mEditCaretIndex)
					return;

				mEditCaretIndex = value;
				if (mInChooseFormulaRange)
				{
					View.FocusEdit(value, 0);
				}
				else
				{
					OnPropertyChanged("IsActive");
					OnPropertyChanged("ChoosingFormulaRange");
					if (!mInChooseFormulaRange && CanChooseRangeAtCaret)
					{
						int start, end;
						// For "=SUM(A1:B2)" with the caret at 6, the search gives start 5 and end
						// 9, so referenceText is "A1:B2". ':' is not a delimiter, so a range stays
						// one parameter.
						if (RALDARENGridViewModelBase.FindParameterOnCaret(EditCellText, EditCaretIndex, out start, out end, Parent.UserCulture))
						{
							// A parameter of a single character has start equal to end, so
							// FormulaSelection is left as it was.
							if (end > start)
							{
								string referenceText = EditCellText.Substring(start, end - start + 1);
								int row, col, endRow, endCol;
								// SetSilent takes column, row, width, height. Bounds col 0, endCol
								// 1, row 2, endRow 4 give width 2 and height 3. Text that is not a
								// reference clears the range to zero size.
								if (RALDARENGridUtil.ReferenceAsCellRange(referenceText, out row, out col, out endRow, out endCol))
									FormulaSelection.SetSilent(col, row, endCol - col + 1, endRow - row + 1);
								else
									FormulaSelection.SetSilent(0, 0, 0, 0);

								NotifyOverlayPropertiesChanged();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Always valid here; subclasses may override it to check the text.
		/// </summary>
		public virtual bool IsEditTextValid
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// True when the buffer holds text and the caret sits inside a delimited parameter.
		/// ActiveSelection switches to FormulaSelection on this flag.
		/// </summary>
		public bool ChoosingFormulaRange
		{
			get
			{
				return mEditCellText != null && mEditCellText.Length > 0 && CanChooseRangeAtCaret;
			}
		}

		/// <summary>
		/// Replaces the parameter under the caret with the reference for the current
		/// FormulaSelection and puts the caret right after it. With "=SUM(A1)" and the caret at 6,
		/// the span 5..6 is removed, giving "=SUM()". A five-character reference is then inserted
		/// at 5, and the caret goes to 10.
		/// </summary>
		private void UpdateFormulaCellRange()
		{
			mInChooseFormulaRange = true;

			int start, end;
			if (FindParameterOnCaret(EditCellText, EditCaretIndex, out start, out end, Parent.UserCulture))
			{
				string reference = RALDARENGridUtil.GetCellRangeAsReference(FormulaSelection.StartRow, FormulaSelection.StartColumn,
																	   FormulaSelection.EndRow, FormulaSelection.EndColumn);
				// When end is before start (an empty span), nothing is removed and the reference is
				// only inserted at start.
				if (end >= start)
					mEditCellText = EditCellText.Remove(start, end - start + 1);
				// Going through the EditCellText setter raises the text change events and refresh
				// once, after the removal was done on the field.
				EditCellText = EditCellText.Insert(start, reference);
				EditCaretIndex = start + reference.Length;
			}

			OnPropertyChanged("LeftPixel");
			OnPropertyChanged("TopPixel");
			OnPropertyChanged("WidthInPixels");
			OnPropertyChanged("HeightInPixels");
			OnPropertyChanged("IsActive");
			OnPropertyChanged("HasSelection");
			// The flag is cleared only after all notifications, so caret updates raised during
			// them also skip reparsing.
			mInChooseFormulaRange = false;
		}

		/// <summary>
		/// Does nothing if the host refuses the edit. Editing = true stores the host's value as the
		/// restore text, and the buffer is then taken again through the virtual GetCellValue, which
		/// a subclass may override.
		/// </summary>
		private void DoBeginEditing()
		{
			if (!Parent.CanBeginCellEdit(true))
				return;

			Editing = true;
			EditCellText = GetCellValue(CellSelection.FocusRow, CellSelection.FocusCol, false);
		}

		public void BeginEditing()
		{
			DoBeginEditing();
			// Puts the caret after the last character of the edit text.
			View.FocusEdit(EditCellText.Length, 0);
		}

		public void BeginEditing_CaretAtPos(Point posRelEdit, Typeface typeface, double fontSize)
		{
			DoBeginEditing();
			View.FocusEdit(CalculateCaretPos(posRelEdit, typeface, fontSize), 0);
		}

		/// <summary>
		/// Adds up the width of each character, measured on its own in DefaultCulture. It stops at
		/// the first character whose right edge reaches the X position, and returns how many
		/// characters lie fully to the left of that point. With widths 7, 7, 7 and X = 10, the sum
		/// after 'a' is 7, so caretPos becomes 1. The sum after 'b' is 14, so the loop stops and
		/// returns 1. A point past the text returns its length.
		/// </summary>
		private int CalculateCaretPos(Point ptRelText, Typeface typeface, double fontSize)
		{
			int caretPos = 0;
			double textWidth = 0;
			foreach (char ch in EditCellText)
			{
				FormattedText formattedChar = new FormattedText(new string(ch, 1), DefaultCulture, FlowDirection.LeftToRight,
																typeface, fontSize, Brushes.Black);
				textWidth += formattedChar.Width;
				if (textWidth >= ptRelText.X)
					break;
				caretPos++;
			}
			return caretPos;
		}

		/// <summary>
		/// The focus moves down one row, and the selection collapses to it, only if Editing reads
		/// false after the commit.
		/// </summary>
		public void CommitEditAndMoveToNextCell()
		{
			CommitEdit();
			if (!Editing)
			{
				SetFocusCell(CellSelection.FocusRow + 1, CellSelection.FocusCol);
				CellSelection.Reset();
			}
		}

		/// <summary>
		/// Does nothing outside an edit. Unclosed '(' are closed at the end before the text is
		/// written back, so "=SUM(A1" is stored as "=SUM(A1)". Extra ')' give a negative count, the
		/// loop does not run, and nothing is removed.
		/// </summary>
		public void CommitEdit()
		{
			if (!Editing)
				return;

			int missingParentheses = CountParenthesesDelta(EditCellText);
			for (int i = 0; i < missingParentheses; i++)
				mEditCellText += ')';

			Editing = false;
			Refreshable.Refresh();
		}

		/// <summary>
		/// Putting the initial text back through EditCellText sets mEditing to true, so Editing =
		/// false then takes the write-back path and stores the original value in the cell. The
		/// restore text is reset to an empty string afterwards.
		/// </summary>
		public void AbortEdit()
		{
			EditCellText = mInitialEditCellText;
			mInitialEditCellText = "";
			Editing = false;
			Refreshable.Refresh();
		}

		/// <summary>
		/// The pixel maps are built first because the column headers and the selection read them.
		/// Parent and DataSource are assigned last, so overrides of the Create methods run before
		/// either is set.
		/// </summary>
		public RALDARENGridViewModelBase(IADIGridHostViewModel model, IADIGridDataSource data)
		{
			mRowPixMap = new GridDataPixMap(DefaultCellHeight);
			mColPixMap = new GridDataPixMap(DefaultCellWidth);

			mColumnHeaders = CreateColumnHeaders();
			AddDependentViewModel(mColumnHeaders);  // uses for pixmap
			mColumnHeaders.Parent = this;
			mSelection = CreateSelection();  // uses pixmap
			AddDependentViewModel(mSelection);
			mSelection.Parent = this;
			mFormulaSelection = CreateFormulaSelection();
			AddDependentViewModel(mFormulaSelection);
			mFormulaSelection.Parent = this;
			Parent = model;
			mData = data;
		}

		private RelayCommand mSelectAllCellsCommand = null;

		public virtual ICommand SelectAllCellsCommand
		{
			get
			{
				if (mSelectAllCellsCommand == null)
					mSelectAllCellsCommand = new RelayCommand(param => DoSelectAllCells(), param => CanSelectAllCells());
				return mSelectAllCellsCommand;
			}
		}

		/// <summary>
		/// An open edit is committed first. That clears the buffer, so ChoosingFormulaRange is
		/// false and ActiveSelection is CellSelection when SelectAll runs.
		/// </summary>
		protected virtual void DoSelectAllCells()
		{
			if (Editing)
				CommitEdit();

			ActiveSelection.SelectAll();
		}

		protected virtual bool CanSelectAllCells()
		{
			return true;
		}

		public void SelectAllCells()
		{
			DoSelectAllCells();
		}

		/// <summary>
		/// Host view-model that every cell read, cell write and edit notification here goes
		/// through.
		/// </summary>
		private IADIGridHostViewModel mParent;
		
		public virtual IADIGridHostViewModel Parent
		{
			get { return mParent; }
			set { mParent = value; }
		}

		private IADIGridDataSource mData;
		
		public IADIGridDataSource DataSource
		{
			get { return mData; }
			set { mData = value; }
		}

		private IADIGridView mView;

		public IADIGridView View
		{
			get { return mView; }
			// Setting the same view again does nothing. A new non-null view is asked to regenerate
			// its input bindings, and null is stored without further calls.
			set
			{
				if (value == mView)
					return;
				mView = value;
				if (mView != null)
					mView.RegenerateInputBindings();
			}
		}

		private RALDARENGridColumnHeadersViewModel mColumnHeaders;
		
		public IADIGridColumnHeadersViewModel ColumnHeaders
		{
			get { return mColumnHeaders; }
			// Stored with an 'as' cast, so an object of any other type is stored as null.
			set { mColumnHeaders = value as RALDARENGridColumnHeadersViewModel; }
		}

		private RALDARENGridSelectionViewModel mSelection;
		
		public IADIGridSelectionViewModel CellSelection
		{
			get { return mSelection; }
		}

		private RALDARENGridFormulaSelectionViewModel mFormulaSelection;

		public IADIGridSelectionViewModel FormulaSelection
		{
			get { return mFormulaSelection; }
		}

		public virtual RALDARENGridColumnHeadersViewModel CreateColumnHeaders()
		{
			return new RALDARENGridColumnHeadersViewModel();
		}

		public virtual RALDARENGridSelectionViewModel CreateSelection()
		{
			return new RALDARENGridSelectionViewModel();
		}

		public RALDARENGridFormulaSelectionViewModel CreateFormulaSelection()
		{
			return new RALDARENGridFormulaSelectionViewModel();
		}

		/// <summary>
		/// The constants are in inches; the pixel maps take pixels, at 96 per inch.
		/// </summary>
		private const double kPixelsPerInch = 96.0;

		/// <summary>
		/// The default sizes convert inch constants to pixels; a constant of 0.25 inch gives 24
		/// pixels.
		/// </summary>
		public virtual double DefaultCellHeight
		{
			get { return WPFControlsIConstants.kDPDefaultRowHeight * kPixelsPerInch; }
		}		

		public virtual double DefaultCellWidth
		{
			get { return WPFControlsIConstants.kDPDefaultColumnWidth * kPixelsPerInch; }
		}

		protected IADIGridDataPixMap mRowPixMap;

		public virtual IADIGridDataPixMap RowPixMap
		{
			get { return mRowPixMap; }
		}

		protected IADIGridDataPixMap mColPixMap;

		public virtual IADIGridDataPixMap ColPixMap
		{
			get { return mColPixMap; }
		}

		private const double kBottomCellPadding = 2;

		public double EditHeightInPixels
		{
			// Uses the height of row 0, not of the focus row, plus the bottom padding; a 20-pixel
			// row gives 22.
			get { return RowPixMap.GetCellExtent(0) + kBottomCellPadding; }
		}

		public virtual double DataWidthInPixels
		{
			// The top-left pixel of the index just past the last column equals the total width of
			// all columns.
			get { return ColPixMap.CellTopLeftToPix(NumberOfColumns); }
		}
		
		public virtual double DataHeightInPixels
		{
			get { return RowPixMap.CellTopLeftToPix(NumberOfRows); }
		}

		public  virtual double HeightOfFixedRows
		{
			get { return FixedDataHeight; }
		}

		public virtual double FixedDataHeight
		{
			// One pixel is added to the fixed rows' height; with no row map the height is 0.
			get { return RowPixMap == null ? 0 : RowPixMap.GetSizeOfFirstNCells(FixedRowCount) + 1; }
		}

		public virtual double ScrollableDataWidth
		{
			// Sums the first NumberOfColumns minus FixedColumnCount widths in the column map; 0
			// when there is no map.
			get { return ColPixMap == null ? 0 : ColPixMap.GetSizeOfFirstNCells(NumberOfColumns - FixedColumnCount); }
		}

		public virtual double ScrollableDataHeight
		{
			// The bottom padding also appears in EnsureRowVisible, where scrolling to the last row
			// leaves the same margin below it.
			get { return RowPixMap == null ? 0 : kBottomCellPadding + RowPixMap.GetSizeOfFirstNCells(NumberOfRows - FixedRowCount); }
		}

		/// <summary>
		/// A plain grid has no fixed rows or columns and no host interop; grids that have them
		/// override these.
		/// </summary>
		public virtual int FixedRowCount
		{
			get { return 0; }
		}

		public virtual int FixedColumnCount
		{
			get { return 0; }
		}

		public virtual IADIGridControlInterop Interop
		{
			get { return null; }
		}

		public int FirstUnfixedRow
		{
			get { return FixedRowCount; }
		}

		public int FirstUnfixedColumn
		{
			get { return FixedColumnCount; }
		}
	
		/// <summary>
		/// Turns an index counted from the first scrollable row into an absolute row; with 2 fixed
		/// rows, relative row 0 is row 2.
		/// </summary>
		public int GetAbsoluteRow(int relRow)
		{
			return relRow + FirstUnfixedRow;
		}

		public int GetAbsoluteColumn(int relCol)
		{
			return relCol + FirstUnfixedColumn;
		}
		public virtual double ColumnHeaderHeight
		{
			get { return Parent.ColumnHeaderHeight; }
		}

		public virtual bool RowSelect
		{
			get { return false; }
		}

		/// <summary>
		/// Virtual; DoBeginEditing fills the edit buffer through this method, so an override
		/// changes the text shown for editing.
		/// </summary>
		public virtual string GetCellValue(int r, int c, bool formatted)
		{
			return Parent.GetCellValue(r, c, formatted);
		}

		public virtual string GetCellFormula(int r, int c)
		{
			return Parent.GetCellFormula(r, c);
		}

		public virtual int NumberOfColumns
		{
			get { return Parent.NumberOfColumns; }
		}

		/// <summary>
		/// NumberOfRows in the view dispalyed region of the grid
		/// </summary>
		public virtual int NumberOfRows
		{
			get { return Parent.NumberOfRows; }
		}

		private MouseOverElemType mMouseOverElem = MouseOverElemType.kMouseOverNone;

		/// <summary>
		/// Raises CurrentCursor only when the hovered element actually changes.
		/// </summary>
		public MouseOverElemType MouseOverElem
		{
			get { return mMouseOverElem; }
			set
			{
				if (value != mMouseOverElem)
				{
					mMouseOverElem = value;
					OnPropertyChanged("CurrentCursor");
				}
			}
		}

		private MouseActionType mCurrentMouseAction = MouseActionType.kMouseActionNone;

		public MouseActionType CurrentMouseAction
		{
			get { return mCurrentMouseAction; }
			set
			{
				if (mCurrentMouseAction != value)
				{
					mCurrentMouseAction = value;
					OnPropertyChanged("CurrentCursor");
				}
			}
		}

		/// <summary>
		/// A running mouse action decides the cursor before the hover state. Dragging across row
		/// headers shows the row-header cursor, and resizing the selection shows the fill cursor.
		/// With no action, hovering the selection adorner shows the resize cursor. Every other
		/// case, cells included, uses the cross cursor.
		/// </summary>
		public Cursor CurrentCursor
		{
			get
			{
				switch (mCurrentMouseAction)
				{
					case MouseActionType.kMouseActionDragRowSel:
						return DragRowHeaderSelCursor;
					case MouseActionType.kMouseActionDragResizeSel:
						return SelectionResizeCursor;
					case MouseActionType.kMouseActionNone:
						{
							switch (MouseOverElem)
							{
								case MouseOverElemType.kMouseOverCells:
									return CrossCursor;
								case MouseOverElemType.kMouseOverSelectionAdorner:
									return SelectionResizeCursor;
							}
						}
						break;
				}
				return CrossCursor;
			}
		}

		private Cursor mCrossCursor = null;

		/// <summary>
		/// Loaded once from the assembly's embedded resources. If the resource stream is not found
		/// the field stays null, null is returned, and the load is tried again on the next get; the
		/// other two cursors work the same way.
		/// </summary>
		private Cursor CrossCursor
		{
			get
			{
				if (mCrossCursor == null)
				{
					Assembly assembly = Assembly.GetExecutingAssembly();
                    Stream fileStream = assembly.GetManifestResourceStream("WPFControls.ImageResources.Cursor_GridCross.cur");
					if (fileStream != null)
						mCrossCursor = new Cursor(fileStream);
				}
				return mCrossCursor;
			}
		}

		private Cursor mSelectionResizeCursor = null;

		private Cursor SelectionResizeCursor
		{
			get
			{
				if (mSelectionResizeCursor == null)
				{
					Assembly assembly = Assembly.GetExecutingAssembly();
                    Stream fileStream = assembly.GetManifestResourceStream("WPFControls.ImageResources.Cursor_GridFill.cur");
					if (fileStream != null)
						mSelectionResizeCursor = new Cursor(fileStream);
				}
				return mSelectionResizeCursor;
			}
		}

		private Cursor mDragRowHeaderSelCursor = null;

		private Cursor DragRowHeaderSelCursor
		{
			get
			{
				if (mDragRowHeaderSelCursor == null)
				{
					Assembly assembly = Assembly.GetExecutingAssembly();
                    Stream fileStream = assembly.GetManifestResourceStream("WPFControls.ImageResources.Cursor_RowHdr.cur");
					if (fileStream != null)
						mDragRowHeaderSelCursor = new Cursor(fileStream);
				}
				return mDragRowHeaderSelCursor;
			}
		}

		public virtual IADIGridColumnHeaderViewModel CreateColumnHeaderViewModel()
		{
			return new RALDARENGridColumnHeaderViewModel();
		}

		/// <summary>
		/// With FormulaSelection active, the chosen range is written into the edit text. Otherwise
		/// the selection is pushed to the subclass, the overlay bindings are refreshed, and the
		/// host is told of the change, except during a drag, where the host is told only once the
		/// drag stops.
		/// </summary>
		public void CommitSelection()
		{
			if (this.ActiveSelection == this.FormulaSelection)
				UpdateFormulaCellRange();
			else
			{
				PushSelectionAndFocus();
				NotifyOverlayPropertiesChanged();

				if (!CellSelection.SelDragging)
					Parent.OnSelectionChanged();
			}
		}

		/// <summary>
		/// Empty hooks for subclasses: OnSelChanged reacts to a changed selection, and Push/Pull
		/// copy selection and focus to or from a backing model.
		/// </summary>
		public virtual void OnSelChanged()
		{
		}

		protected virtual void PushSelectionAndFocus()
		{
		}

		protected virtual void PullSelectionAndFocus()
		{
		}

		/// <summary>
		/// Runs the selection hook, pulls the backing model's selection, then refreshes the
		/// bindings, in that order, so the overlay shows the pulled values.
		/// </summary>
		public virtual void RefreshSelection()
		{
			OnSelChanged();
			PullSelectionAndFocus();
			NotifyOverlayPropertiesChanged();
		}


		public virtual void OnColumnResized(int colIdx)
		{
			// Resizing a column can change the focus cell's width, so its bound width is
			// refreshed.
			OnPropertyChanged("FocusWidthInPixels");
		}

		private int mSetupColumn = -1;

		public int SetupColumn
		{
			get { return mSetupColumn; }
			set { mSetupColumn = value; }
		}

		public virtual int ColumnSelectRowIndex
		{
			get { return -1; }
		}

		/// <summary>
		/// A negative index marks no setup column and does not scroll.
		/// </summary>
		public virtual void IndicateSetupColumn(int colIdx)   /* program indicating something should happen in this column like formatting */
		{
			SetupColumn = colIdx;
			if (colIdx >= 0)
				EnsureColumnVisible(colIdx);

			OnPropertyChanged("IsInColSetup");
		}

		protected void EnsureValidHorizontalScrollOffset(ref double w)
		{
			// The upper bound can come out negative when the data is narrower than the pane, so
			// the lower bound is checked last and the offset never goes below 0.
			if (w > ScrollableDataWidth - EffectivePaneWidth)
				w = ScrollableDataWidth - EffectivePaneWidth;
			if (w < 0)
				w = 0;
		}

		/// <summary>
		/// Same clamp for rows. With 1000 pixels of scrollable data and a 400-pixel pane, a request
		/// of 700 becomes 600.
		/// </summary>
		protected void EnsureValidVerticalScrollOffset(ref double h)
		{
			if (h > ScrollableDataHeight - EffectivePaneHeight)
				h = ScrollableDataHeight - EffectivePaneHeight;
			if (h < 0)
				h = 0;
		}

		/// <summary>
		/// Places the edit control at the focus cell's left and top; the margin is zero when there
		/// is no Parent.
		/// </summary>
		public System.Windows.Thickness CellEditControlMargin
		{
			get
			{
				if (Parent == null)
					return new Thickness(0, 0, 0, 0);
				else
					return new Thickness(CellSelection.FocusLeft, 
										 CellSelection.FocusTop, 0, 0);
			}
		}

		/// <summary>
		/// Rows inside the active selection are never removed: an index at or above the selection's
		/// end row is raised to EndRow + 1, so idx 5 with EndRow 8 becomes 9. ScrollableDataHeight
		/// is raised only if the data source reports that rows were removed.
		/// </summary>
		public void RemoveUnusedRowsPast(int idx)
		{
			if (idx <= ActiveSelection.EndRow)
				idx = ActiveSelection.EndRow + 1;

			if (DataSource.RemoveUnusedRowsPast(idx))
				OnPropertyChanged("ScrollableDataHeight");
		}

		/// <summary>
		/// Same rule for columns, bounded by the active selection's end column.
		/// </summary>
		public void RemoveUnusedColumnsPast(int idx)
		{
			if (idx <= ActiveSelection.EndColumn)
				idx = ActiveSelection.EndColumn + 1;

			if (DataSource.RemoveUnusedColsPast(idx))
				OnPropertyChanged("ScrollableDataWidth");
		}

		private double mVerticalOffset = 0;

		public double ScrollVerticalOffset
		{
			get { return mVerticalOffset; }
			set
			{
				// Removal of invalidated rows is postponed until user scrolls upwards.
				// This is useful after deleting a row. After deleting a row, the last
				// row cannot be selected. However, under certain conditions, the last
				// row can still be selected by the user by pressing Down key (because
				// of some auto-scroll feature which remembers the last scroll position).
				// Postponing removal of invalidated rows prevents this situation.
				// Alternatively, removal of invalidated rows can be done only when
				// handling Down and SelectDown commands, but this would impair encapsulation.

				// check deletion

				if (value < mVerticalOffset)
				{
					// LastVisibleRow is computed before mVerticalOffset changes, so rows past the
					// old bottom edge are dropped.
					RemoveUnusedRowsPast(LastVisibleRow + 1);
				}

				// The new value is clamped after it is stored, so the notifications below report
				// the clamped offset.
				mVerticalOffset = value;
				EnsureValidVerticalScrollOffset(ref mVerticalOffset);

				OnPropertyChanged("TopPixel");
				OnPropertyChanged("HeightInPixels");
				OnPropertyChanged("GridRowSpan");
				OnPropertyChanged("FocusMargin");
				OnPropertyChanged("ScrollVerticalOffset");
				OnPropertyChanged("CellEditControlMargin");
				OnPropertyChanged("LastVisibleRow");
			}
		}


		private double mHorizontalOffset = 0;

		public double ScrollHorizontalOffset
		{
			get { return mHorizontalOffset; }
			set
			{
				// cf. ScrollVerticalOffset

				if (value < mHorizontalOffset)
				{
					// Uses the last visible column of the old offset, as the vertical case does.
					RemoveUnusedColumnsPast(LastVisibleColumn + 1);
				}

				mHorizontalOffset = value;
				EnsureValidHorizontalScrollOffset(ref mHorizontalOffset);
				
				OnPropertyChanged("LeftPixel");
				OnPropertyChanged("WidthInPixels");
				OnPropertyChanged("FocusMargin");
				OnPropertyChanged("CellEditControlMargin");
				OnPropertyChanged("ScrollHorizontalOffset");
				ColumnHeaders.OnDataScrolled();
				// View is called without a null check, so horizontal scrolling requires a view to
				// be attached.
				View.OnDataScrolled();
			}
		}

		public int FirstVisibleRow
		{
			// The scroll offset covers only the scrollable rows, so the fixed row count is added
			// to get an absolute row.
			get { return FixedRowCount + RowPixMap.PixToCell(ScrollVerticalOffset); }
		}


		public int LastVisibleRow
		{
			// The row under the bottom edge of the scroller's full height, not of the effective
			// pane.
			get { return RowPixMap.PixToCell(ScrollVerticalOffset + ScrollerActualHeight); }
		}

		public int FirstVisibleColumn
		{
			get { return ColPixMap.PixToCell(ScrollHorizontalOffset); }
		}

		public int LastVisibleColumn
		{
			get { return ColPixMap.PixToCell(ScrollHorizontalOffset + EffectivePaneWidth); }
		}

		private double mScrollerVisibleWidth = 0;

		public double ScrollerActualWidth
		{
			get
			{
				return mScrollerVisibleWidth;
			}
			set
			{
				mScrollerVisibleWidth = value;
			}
		}

		private double mScrollerVisibleHeight = 0;

		/// <summary>
		/// Setting the height raises LastVisibleRow and EffectivePaneHeight, which both derive from
		/// it.
		/// </summary>
		public double ScrollerActualHeight
		{
			get
			{
				return mScrollerVisibleHeight;
			}
			set
			{
				mScrollerVisibleHeight = value;
				OnPropertyChanged("LastVisibleRow");
				OnPropertyChanged("EffectivePaneHeight");
			}
		}

		public ObservableCollection<IADIMenuItemViewModel> ColumnHeaderContextMenuItems
		{
			get { return Parent.ColumnHeaderContextMenuItems; }
		}

		public System.Object RowHeaderContextMenuItems
		{
			get { return Parent.RowHeaderContextMenuItems; }
		}

		public System.Object FixedCellsPanelContextMenuItems
		{
			get { return Parent.FixedCellsPanelContextMenuItems; }
		}

		public virtual bool IsReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// These Add methods grow the data source and raise the counts and scrollable extent that
		/// depend on its size.
		/// </summary>
		public void AddRowPastEnd()
		{
			DataSource.AddRowPastEnd();
			OnPropertyChanged("NumberOfRows");
			OnPropertyChanged("ScrollableDataHeight");
		}

		public void AddRowsUpTo(int lastRow)
		{
			DataSource.AddRowsUpTo(lastRow);
			OnPropertyChanged("NumberOfRows");
			OnPropertyChanged("ScrollableDataHeight");
		}

		public void AddColumnPastEnd()
		{
			DataSource.AddColumnPastEnd();
			OnPropertyChanged("NumberOfColumns");
			OnPropertyChanged("ScrollableDataWidth");
		}

		public void AddColumnsUpTo(int lastCol)
		{
			DataSource.AddColumnsUpTo(lastCol);
			OnPropertyChanged("NumberOfColumns");
			OnPropertyChanged("ScrollableDataWidth");
		}

		public virtual double MinRowHeaderWidth
		{
			get
			{
				return 26.0;
			}
		}

		private IRefreshable mRefreshable;

		public IRefreshable Refreshable
		{
			get
			{
				return mRefreshable;
			}
			set
			{
				mRefreshable = value;
			}
		}

		public string GetColumnHeaderText(int colIdx, string smallerThan)
		{
			return Parent.GetColumnHeaderText(colIdx, smallerThan);
		}

		/// <summary>
		/// The scroller width minus SystemParameters.ScrollHeight, never below 0; if that parameter
		/// is 17, an 800-pixel scroller gives 783.
		/// </summary>
		public double EffectivePaneWidth
		{
			get
			{
				return Math.Max(0, ScrollerActualWidth - SystemParameters.ScrollHeight);
			}
		}

		/// <summary>
		/// The scroller height minus SystemParameters.ScrollWidth, never below 0.
		/// </summary>
		public double EffectivePaneHeight
		{
			get
			{
				return Math.Max(0, ScrollerActualHeight - SystemParameters.ScrollWidth);
			}
		}

		public bool FinishedCreating
		{
			get
			{
				return Parent.FinishedCreating;
			}
		}
		public void EnsureCellVisible(int r, int c)   /* absolute coords */
		{
			EnsureRowVisible(r);
			EnsureColumnVisible(c);
		}

		/// <summary>
		/// Does nothing until the pane has a size. A row above the view scrolls so it sits at the
		/// top. A row below the view scrolls so its bottom meets the pane's bottom plus padding:
		/// top 400, height 20, offset 0 and pane 300 give offset 400 + 20 - 300 + 2 = 122. The top
		/// is taken from the row's index less the fixed rows, since offsets count scrollable rows
		/// only.
		/// </summary>
		public void EnsureRowVisible(int r)  /* absolute coords */
		{
			if (EffectivePaneHeight <= 0 || EffectivePaneWidth <= 0)
				return;

			double selTop = RowPixMap.CellTopLeftToPix(r - FixedRowCount);
			double selHeight = RowPixMap.GetCellExtent(r);  

			if (selTop < ScrollVerticalOffset)
				ScrollVerticalOffset = selTop;
			else
				if (selTop + selHeight > ScrollVerticalOffset + EffectivePaneHeight)
					ScrollVerticalOffset = selTop + selHeight - EffectivePaneHeight + kBottomCellPadding;
		}

		/// <summary>
		/// Same logic for columns, with no padding. Negative columns are ignored, and the data
		/// source is grown up to column c before scrolling, so a far-right target exists.
		/// </summary>
		public void EnsureColumnVisible(int c)  /* absolute coords */
		{
			if (EffectivePaneHeight <= 0 || EffectivePaneWidth <= 0 || c < 0)
				return;

			double selLeft = ColPixMap.CellTopLeftToPix(c - FixedColumnCount);
			double selWidth = ColPixMap.GetCellExtent(c);  

			DataSource.AddColumnsUpTo(c);

			if (selLeft < ScrollHorizontalOffset)
				ScrollHorizontalOffset = selLeft;
			else if (selLeft + selWidth > ScrollHorizontalOffset + EffectivePaneWidth)
				ScrollHorizontalOffset = selLeft + selWidth - EffectivePaneWidth;
		}

		/// <summary>
		/// Counts how many posted DoEnsureSelectionVisible runs are executing at the moment.
		/// </summary>
		private int mShowingSelectionCount = 0;

		private void DoEnsureSelectionVisible()
		{
			mShowingSelectionCount++;

			int startRow = CellSelection.StartRow;
			int startCol = CellSelection.StartColumn;

			// In cell mode both row and column of the selection's start are scrolled into view;
			// otherwise only the row.
			if (Parent.CellMode)
				EnsureCellVisible(startRow, startCol);
			else
				EnsureRowVisible(startRow);

			mShowingSelectionCount--;
		}

		/// <summary>
		/// Posts the scroll to the current thread's dispatcher at Background priority, so it runs
		/// after pending layout work. No new request is posted while two or more runs are in
		/// progress.
		/// </summary>
		public void EnsureSelectionVisible()
		{
			if (mShowingSelectionCount < 2)
				Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
				new Action(DoEnsureSelectionVisible));
		}

		/// <summary>
		/// Moves the focus, scrolls it into view, then calls the subclass hook, in that order.
		/// </summary>
		public void SetFocusCell(int r, int c)
		{
			DoSetFocusCell(r, c);
			EnsureCellVisible(r, c);
			OnSetFocusCell(r, c);
		}

		protected virtual void OnSetFocusCell(int r, int c)
		{
		}

		public void SetFocusCell_DontScroll(int r, int c)
		{
			DoSetFocusCell(r, c);
		}

		/// <summary>
		/// Selecting the cell that already has the focus changes nothing and does not commit the
		/// edit. Otherwise the edit is committed while the focus still points at the old cell,
		/// which is where the Editing setter writes. The data is grown when the new cell lies past
		/// the last row or column.
		/// </summary>
		private void DoSetFocusCell(int r, int c)
		{
			if (CellSelection.FocusCol == c && CellSelection.FocusRow == r)
				return;

			CommitEdit();

			if (!Editing)
				View.FocusGrid();

			CellSelection.FocusRow = r;
			CellSelection.FocusCol = c;
			if (r >= NumberOfRows)
				AddRowsUpTo(r);
			if (c >= NumberOfColumns)
				AddColumnsUpTo(c);
		}

		/// <summary>
		/// Works out the target cell from direction and extent. Row and column are kept at or above
		/// the first unfixed index, and there is no upper clamp, because DoSetFocusCell grows the
		/// data instead. A page move also shifts the active selection and keeps the focus at the
		/// same place on screen. Any other move collapses the selection to the new focus.
		/// </summary>
		public void MoveFocusCell(MoveDir dir, MoveExtent extent)
		{
			int oldFocusColumn = CellSelection.FocusCol;
			int oldFocusRow = CellSelection.FocusRow;
			double focusTopPix = RowPixMap.CellTopLeftToPix(oldFocusRow);
			double focusLeftPix = ColPixMap.CellTopLeftToPix(oldFocusColumn);

			int newColumn = oldFocusColumn;
			int newRow = oldFocusRow;
			switch (dir)
			{
				case MoveDir.Left:
					if (extent == MoveExtent.Single)
						newColumn--;
					else if (extent == MoveExtent.Page)
					{
						// Moves back one pane width less one column, but only when the focus is
						// more than a pane width from the left edge. If PixToCell maps 1000 to 10
						// and 650 to 6, a 350-pixel pane moves the focus 3 columns left.
						if (focusLeftPix > EffectivePaneWidth)
							newColumn -= ColPixMap.PixToCell(focusLeftPix) -
										 ColPixMap.PixToCell(focusLeftPix - EffectivePaneWidth) - 1;
					}
					else if (extent == MoveExtent.Full)
						newColumn = FirstUnfixedColumn;
					break;
				case MoveDir.Right:
					if (extent == MoveExtent.Single)
						newColumn++;
					else if (extent == MoveExtent.Page)
						newColumn += ColPixMap.PixToCell(focusLeftPix + EffectivePaneWidth) -
									 ColPixMap.PixToCell(focusLeftPix);
					else if (extent == MoveExtent.Full)
					{
						// The last column index is FirstUnfixedColumn + NumberOfColumns - 1.
						newColumn = FirstUnfixedColumn + NumberOfColumns - 1;
						if (newColumn >= FirstUnfixedColumn + NumberOfColumns)
							newColumn = FirstUnfixedColumn + NumberOfColumns - 1;
					}
					break;
				case MoveDir.Up:
					if (extent == MoveExtent.Single)
						newRow--;
					else if (extent == MoveExtent.Page)
					{
						// Same rule as the left page move, using rows and the pane height.
						if (focusTopPix > EffectivePaneHeight)
							newRow -= RowPixMap.PixToCell(focusTopPix) -
									  RowPixMap.PixToCell(focusTopPix - EffectivePaneHeight) - 1;
					}
					else if (extent == MoveExtent.Full)
						newRow = FirstUnfixedRow;
					break;

				case MoveDir.Down:
					if (extent == MoveExtent.Single)
						newRow++;
					else if (extent == MoveExtent.Page)
						newRow += RowPixMap.PixToCell(focusTopPix + EffectivePaneHeight) -
								  RowPixMap.PixToCell(focusTopPix);
					else if (extent == MoveExtent.Full)
					{
						// The last row index is FirstUnfixedRow + NumberOfRows - 1.
						newRow = FirstUnfixedRow + NumberOfRows - 1;
						if (newRow >= FirstUnfixedRow + NumberOfRows)
							newRow = FirstUnfixedRow + NumberOfRows - 1;
					}
					break;
			}

			double oldVOffset = ScrollVerticalOffset;
			double oldHOffset = ScrollHorizontalOffset;

			// Only the lower bound is applied; a row or column past the end is created by
			// DoSetFocusCell.
			if (newRow < FirstUnfixedRow)
				newRow = FirstUnfixedRow;
			if (newColumn < FirstUnfixedColumn)
				newColumn = FirstUnfixedColumn;

			SetFocusCell(newRow, newColumn);

			if (extent == MoveExtent.Page)
			{
				// The selection moves by the same row and column deltas as the focus. SetSilent
				// takes column, row, width and height: columns 2..4 moved by +3 start at 5 with
				// width 4 + 3 + 1 - 5 = 3.
				int addedColInSelection = newColumn - oldFocusColumn;
				int addedRowInSelection = newRow - oldFocusRow;
				int newSelectionColumn = ActiveSelection.StartColumn + addedColInSelection;
				int newSelectionRow = ActiveSelection.StartRow + addedRowInSelection;
				ActiveSelection.SetSilent(newSelectionColumn, newSelectionRow,
										  ActiveSelection.EndColumn + addedColInSelection + 1 - newSelectionColumn,
										  ActiveSelection.EndRow + addedRowInSelection + 1 - newSelectionRow);

				// The old focus cell's distance from the top and left of the view. Reusing it for
				// the new focus keeps the focus at the same screen position: a row top of 400 at
				// offset 300 sits 100 pixels down, so a new row top of 700 gives offset 600.
				double scrollToTop = RowPixMap.CellTopLeftToPix(oldFocusRow) - oldVOffset;
				double scrollToLeft = ColPixMap.CellTopLeftToPix(oldFocusColumn) - oldHOffset;
				// The row one pane height below the new selection start. It is added to the data
				// if missing, so the page that is scrolled to has rows to show; the column case
				// below works the same way.
				int newSelectionBottomRow = RowPixMap.PixToCell(
												RowPixMap.CellTopLeftToPix(newSelectionRow + 1) +
												EffectivePaneHeight - scrollToTop);
				if (newSelectionBottomRow >= NumberOfRows)
				{
					/* need to extend the number of rows  (ask DataSource...) */
					AddRowsUpTo(newSelectionBottomRow);
				}
				int newSelectionRightColumn = ColPixMap.PixToCell(
												ColPixMap.CellTopLeftToPix(newSelectionColumn + 1) +
												EffectivePaneWidth - scrollToLeft);
				if (newSelectionRightColumn >= NumberOfColumns)
				{
					AddColumnsUpTo(newSelectionRightColumn);
				}

				ScrollHorizontalOffset = ColPixMap.CellTopLeftToPix(newColumn) - scrollToLeft;
				ScrollVerticalOffset = RowPixMap.CellTopLeftToPix(newRow) - scrollToTop;
				OnSelChanged();
				CommitSelection();
			}
			else
				CellSelection.Reset();
		}

		/// <summary>
		/// Moves one edge of ActiveSelection and keeps the focus cell as the anchor. When the focus
		/// is on the edge the move points away from, and the selection spans more than one cell,
		/// the far edge moves and the selection shrinks. Otherwise the near edge moves outward. A
		/// page shrink that would pass the anchor flips the selection across it instead.
		/// </summary>
		public void MoveSelection(MoveDir dir, MoveExtent extent)
		{
			int focusColumn = CellSelection.FocusCol;
			int focusRow = CellSelection.FocusRow;
			double focusTopPix = RowPixMap.CellTopLeftToPix(focusRow);
			double focusLeftPix = ColPixMap.CellTopLeftToPix(focusColumn);

			// Page sizes use the same pane-width and pane-height cell counts as the page-left and
			// page-up focus moves.
			int pageWidth = ColPixMap.PixToCell(focusLeftPix) - ColPixMap.PixToCell(focusLeftPix - EffectivePaneWidth) - 1;
			int pageHeight = RowPixMap.PixToCell(focusTopPix) - RowPixMap.PixToCell(focusTopPix - EffectivePaneHeight) - 1;

			switch (dir)
			{
				case MoveDir.Left:
					if (ActiveSelection.FocusCol == ActiveSelection.StartColumn && ActiveSelection.Width > 1)
					{
						if (extent == MoveExtent.Page)
						{
							int newEndColumn = ActiveSelection.EndColumn - pageWidth;
							// Flip example: columns 5..7 with focus at 5 and pageWidth 4 give
							// newEnd 3, so the selection becomes 3..5.
							if (newEndColumn < ActiveSelection.StartColumn)
							{
								ActiveSelection.EndColumn = ActiveSelection.StartColumn;
								ActiveSelection.StartColumn = newEndColumn;
								EnsureColumnVisible(newEndColumn);
							}
							else
							{
								ActiveSelection.EndColumn -= pageWidth;
								EnsureColumnVisible(ActiveSelection.EndColumn);
							}
						}
						else
						{
							ActiveSelection.EndColumn -= 1;
							EnsureColumnVisible(ActiveSelection.EndColumn);
						}
					}
					else
					{
						if (extent == MoveExtent.Page)
							ActiveSelection.StartColumn -= pageWidth;
						else
							ActiveSelection.StartColumn -= 1;
						EnsureColumnVisible(ActiveSelection.StartColumn);
					}
					break;
				case MoveDir.Right:
					if (ActiveSelection.FocusCol == ActiveSelection.EndColumn && ActiveSelection.Width > 1)
					{
						if (extent == MoveExtent.Page)
						{
							int newStartColumn = ActiveSelection.StartColumn + pageWidth;
							if (newStartColumn > ActiveSelection.EndColumn)
							{
								ActiveSelection.StartColumn = ActiveSelection.EndColumn;
								ActiveSelection.EndColumn = newStartColumn;
								EnsureColumnVisible(ActiveSelection.EndColumn);
							}
							else
							{
								ActiveSelection.StartColumn += pageWidth;
								EnsureColumnVisible(ActiveSelection.StartColumn);
							}
						}
						else
						{
							ActiveSelection.StartColumn += 1;
							EnsureColumnVisible(ActiveSelection.StartColumn);
						}
					}
					else
					{
						if (extent == MoveExtent.Page)
							ActiveSelection.EndColumn += ColPixMap.PixToCell(focusLeftPix) -
														 ColPixMap.PixToCell(focusLeftPix - EffectivePaneWidth) - 1;
						else
							ActiveSelection.EndColumn += 1;
						EnsureColumnVisible(ActiveSelection.EndColumn);
					}
					break;
				case MoveDir.Up:
					if (ActiveSelection.FocusRow == ActiveSelection.StartRow && ActiveSelection.Height > 1)
					{
						if (extent == MoveExtent.Page)
						{
							int newEndRow = ActiveSelection.EndRow - pageHeight;
							if (newEndRow < ActiveSelection.StartRow)
							{
								ActiveSelection.EndRow = ActiveSelection.StartRow;
								ActiveSelection.StartRow = newEndRow;
								EnsureRowVisible(newEndRow);
							}
							else
							{
								ActiveSelection.EndRow -= pageHeight;
								EnsureRowVisible(ActiveSelection.EndRow);
							}
						}
						else
						{
							ActiveSelection.EndRow -= 1;
							EnsureRowVisible(ActiveSelection.EndRow);
						}
					}
					else
					{
						if (extent == MoveExtent.Page)
							ActiveSelection.StartRow -= pageHeight;
						else
							ActiveSelection.StartRow -= 1;
						EnsureRowVisible(ActiveSelection.StartRow);
					}
					break;
				case MoveDir.Down:
					if (ActiveSelection.FocusRow == ActiveSelection.EndRow && ActiveSelection.Height > 1)
					{
						if (extent == MoveExtent.Page)
						{
							int newStartRow = ActiveSelection.StartRow + pageHeight;
							if (newStartRow > ActiveSelection.EndRow)
							{
								ActiveSelection.StartRow = ActiveSelection.EndRow;
								ActiveSelection.EndRow = newStartRow;
								EnsureRowVisible(ActiveSelection.EndRow);
							}
							else
							{
								ActiveSelection.StartRow += pageHeight;
								EnsureRowVisible(ActiveSelection.StartRow);
							}
						}
						else
						{
							ActiveSelection.StartRow += 1;
							EnsureRowVisible(ActiveSelection.StartRow);
						}
					}
					else
					{
						if (extent == MoveExtent.Page)
							ActiveSelection.EndRow += pageHeight;
						else
							ActiveSelection.EndRow += 1;
						EnsureRowVisible(ActiveSelection.EndRow);
					}
					break;
			}
		}

		/* mouse scrolling */

		private const double kDeltaScrollFactor = 0.2;
		/// <summary>
		/// Each scroll step is 20% of the delta plus 5 pixels in the delta's direction, so ±50
		/// scrolls ±15, and a delta of 0 scrolls nothing.
		/// </summary>
		private const double kDeltaScrollOffset = 5;

		public void DeltaScrollX(double delta)
		{
			ScrollHorizontalOffset += kDeltaScrollFactor * delta + Math.Sign(delta) * kDeltaScrollOffset;
		}

		public void DeltaScrollY(double delta)
		{
			ScrollVerticalOffset += kDeltaScrollFactor * delta + Math.Sign(delta) * kDeltaScrollOffset;
		}

		/// <summary>
		/// Scrolls by how far the pointer is below the pane. Y 420 with a 400-pixel pane gives
		/// delta 20, a step of 4 + 5 = 9.
		/// </summary>
		public void ScrollDownIfPosOutsideScrollbar(Point clientPos)
		{
			if (clientPos.Y > EffectivePaneHeight)
				DeltaScrollY(clientPos.Y - EffectivePaneHeight);
		}

		/// <summary>
		/// A pointer above the pane has a negative Y, which scrolls up by the same formula.
		/// </summary>
		public void ScrollUpIfPosOutsideScrollbar(Point clientPos)
		{
			if (clientPos.Y < 0)
				DeltaScrollY(clientPos.Y);
		}

		public double GetColumnHeaderWidth(int colIdx)
		{
			return ColPixMap.GetCellExtent(colIdx);
		}

		/// <summary>
		/// Clicks are ignored while the caret is inside a formula parameter, so range picking is
		/// left to the selection path. A click on the cell that already has the focus does nothing
		/// here.
		/// </summary>
		public void CellSelected(int r, int c)  /* absolute coords */
		{
			if (ChoosingFormulaRange)
				return;

			// This if statement is clutch work.
			// the SetFocusCell needs to be there for a "simple click"
			
			if (r != CellSelection.FocusRow || c != CellSelection.FocusCol)
			{
				SetFocusCell(r, c);
				EnsureCellVisible(CellSelection.FocusRow, CellSelection.FocusCol);
			}
		}


		public void ColumnHeaderTextChanged()
		{
			ColumnHeaders.RefreshText();
		}




		public virtual bool CanHighlightSelectedColumns
		{
			get { return true; }
		}

		/// <summary>
		/// Each get creates a new target. There is none when the grid has no fixed rows, and none
		/// for the column headers when columns cannot be highlighted.
		/// </summary>
		public IDragSelectionTarget FixedRowDragSelectTarget
		{
			get
			{
				if (FixedRowCount > 0)
					return new FixedRowDragSelectionTarget(this);
				else
					return null;
			}
		}

		public IDragSelectionTarget ColumnHeadersDragSelectTarget
		{
			get
			{
				if (CanHighlightSelectedColumns)
					return new ColumnHeadersDragSelectionTarget(this);
				else
					return null;
			}
		}

		public IDragSelectionTarget RowHeadersDragSelectTarget
		{
			get { return new RowHeadersDragSelectionTarget(this); }
		}

		public IDragSelectionTarget CellsPanelDragSelectTarget
		{
			get { return new CellsPanelDragSelectionTarget(this); }
			set { }
		}

		/// <summary>
		/// FormulaSelection while the edit caret sits inside a formula parameter, CellSelection
		/// otherwise; selection moves and trims go through this.
		/// </summary>
		public IADIGridSelectionViewModel ActiveSelection
		{
			get
			{
				return ChoosingFormulaRange ? FormulaSelection : CellSelection;
			}
		}

		private bool mCornerDragging = false;

		public bool CornerDragging
		{
			get { return mCornerDragging; }
			set { mCornerDragging = value; }
		}

		/// <summary>
		/// A new typeface is made on each get.
		/// </summary>
		public System.Windows.Media.Typeface DefaultTypeface
		{
			get { return new System.Windows.Media.Typeface("MS Shell Dlg 2"); }
		}

		public System.Globalization.CultureInfo DefaultCulture
		{
			get { return Parent.DefaultCulture; }
		}

		/// <summary>
		/// Positions relative to the first visible row or column; they are negative when that cell
		/// has scrolled past the top or left edge.
		/// </summary>
		public int CellSelectionVisibleX /* for highlighting the fixed rows */
		{
			get { return CellSelection.StartColumn - FirstVisibleColumn; }
		}

		public int CellSelectionVisibleY /* for highlighting the fixed columns */
		{
			get { return CellSelection.StartRow - FirstVisibleRow; }
		}

		public int FocusCellVisibleX
		{
			get { return CellSelection.FocusCol - FirstVisibleColumn; }
		}

		public int FocusCellVisibleY
		{
			get { return CellSelection.FocusRow - FirstVisibleRow; }
		}

		/// <summary>
		/// The selection is committed before the host hears the old bounds, so the host sees the
		/// new range in place.
		/// </summary>
		public void OnEndResizeSelection(int oldStartRow, int oldEndRow, int oldStartColumn, int oldEndColumn)
		{
			CommitSelection();

			Parent.OnEndResizeSelection(oldStartRow, oldEndRow, oldStartColumn, oldEndColumn);
		}

		public bool IsActiveGrid
		{
			get
			{
				// Reference comparison with the host's current grid.
				return Parent.CurrentGrid == this;
			}
		}

		public virtual ObservableCollection<IADIMenuItemViewModel> CellsPanelContextMenuItems
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// Parent must derive from RALDARENViewModelBase, since the 'as' cast is used without a
		/// null check. After telling the host that CurrentGrid changed, every overlay, focus and
		/// selection binding is raised.
		/// </summary>
		public virtual void NotifyOverlayPropertiesChanged()
		{
			(Parent as RALDARENViewModelBase).OnPropertyChanged("CurrentGrid");
			OnPropertyChanged("StartColumn");
			OnPropertyChanged("EndColumn");
			OnPropertyChanged("StartRow");
			OnPropertyChanged("EndRow");
			OnPropertyChanged("IsInCellSelection");
			OnPropertyChanged("CanHighlightSelectedColumns");
			OnPropertyChanged("LeftPixel");
			OnPropertyChanged("TopPixel");
			OnPropertyChanged("WidthInPixels");
			OnPropertyChanged("HeightInPixels");
			OnPropertyChanged("FocusLeft");
			OnPropertyChanged("FocusTop");
			OnPropertyChanged("FocusWidthInPixels");
			OnPropertyChanged("FocusHeightInPixels");
			OnPropertyChanged("FocusMargin");
			OnPropertyChanged("CellEditControlMargin");
			OnPropertyChanged("GridRow");
			OnPropertyChanged("GridRowSpan");
			OnPropertyChanged("ColumnHeaders");
			OnPropertyChanged("CellSelection");
			OnPropertyChanged("FormulaSelection");
			OnPropertyChanged("HasSelection");
			OnPropertyChanged("IsActive");
		}

		#region Formula chooser logic

		/// <summary>
		/// Static delimiter lists shared by all grids and filled only once.
		/// </summary>
		private static List<char> smBeginDelimChars = new List<char>();
		private static List<char> smEndDelimChars = new List<char>();
		private static List<char> smCommonDelimChars = new List<char>();
		/// <summary>
		/// Replaced by FindParameterOnCaret with each caller's culture. The list separator in the
		/// delimiter lists comes from whichever culture is current when they are first filled.
		/// </summary>
		private static System.Globalization.CultureInfo smUserCulture = new System.Globalization.CultureInfo("en-US");

		/// <summary>
		/// True only when the parameter under the caret, from start to end inclusive, parses as a
		/// cell range.
		/// </summary>
		public bool CaretOverRangeParam
		{
			get
			{
				int start, end;
				if (!FindParameterOnCaret(EditCellText, EditCaretIndex, out start, out end, Parent.UserCulture))
					return false;

				int row, col, endRow, endCol;
				return RALDARENGridUtil.ReferenceAsCellRange(EditCellText.Substring(start, end - start + 1), out row, out col, out endRow, out endCol);
			}
		}

		/// <summary>
		/// The same variable takes both out values, since only the result is needed.
		/// </summary>
		private bool CanChooseRangeAtCaret
		{
			get
			{
				int start;
				return FindParameterOnCaret(EditCellText, EditCaretIndex, out start, out start, Parent.UserCulture);
			}
		}

		/// <summary>
		/// Net count of '(' minus ')': "(()" gives 1, and "())" gives -1.
		/// </summary>
		private static int CountParenthesesDelta(string text)
		{
			int count = 0;
			foreach (char ch in text)
			{
				if (ch == '(')
					count++;
				if (ch == ')')
					count--;
			}
			return count;
		}

		/// <summary>
		/// Fills the lists once, guarded by the common list being non-empty. The list separator's
		/// first character is ',' for en-US and ';' for cultures such as de-DE.
		/// </summary>
		private static void EnsureDelimCharsList()
		{
			if (smCommonDelimChars.Count > 0 || smUserCulture == null)
				return;

			smBeginDelimChars.Add('(');
			smBeginDelimChars.Add('=');
			smCommonDelimChars.Add(smUserCulture.TextInfo.ListSeparator[0]);
			smCommonDelimChars.Add('+');
			smCommonDelimChars.Add('-');
			smCommonDelimChars.Add('*');
			smCommonDelimChars.Add('/');
			smCommonDelimChars.Add('>');
			smCommonDelimChars.Add('<');
			smEndDelimChars.Add(')');
		}

		/// <summary>
		/// Fills the lists on demand. FindParameterOnCaret always calls this before
		/// IsParamEndingDelimiter in each iteration, so the ending check sees filled lists.
		/// </summary>
		private static bool IsParamBeginningDelimiter(char ch)
		{
			EnsureDelimCharsList();
			return smBeginDelimChars.Contains(ch) || smCommonDelimChars.Contains(ch);
		}

		private static bool IsParamEndingDelimiter(char ch)
		{
			return smEndDelimChars.Contains(ch) || smCommonDelimChars.Contains(ch);
		}

		/// <summary>
		/// Finds a parameter in a formula or SQL where argument separators are the standard
		/// punctuation marks "(," or ")".
		/// </summary>
		/// <param name="text">Text to work on.</param>
		/// <param name="caretIndex">Position of the cursor in the text (as set by the caller).</param>
		/// <param name="start">Starting position of the parameter under cursor.</param>
		/// <param name="end">End position of the parameter under cursor.</param>
		/// <param name="culture">Culture for locating list separator.</param>
		/// <returns></returns>
		private static bool FindParameterOnCaret(string text, int caretIndex, out int start, out int end, System.Globalization.CultureInfo culture)
		{
			start = 0;
			end = 0;

			if (culture != null && culture != smUserCulture)
				smUserCulture = culture;

			// A caret at or before index 0 never has a parameter.
			if (caretIndex <= 0)
				return false;

			int depth = 0;
			bool parenSpree = false;
			for (int i = 0; i < text.Length; ++i)
			{
				char ch = text[i];
				if (IsParamBeginningDelimiter(ch) && i < caretIndex)
				{
					depth++;
					start = i + 1;
					// A new beginning delimiter clears the ')' flag, so the ending delimiter after
					// it can close the parameter again.
					parenSpree = false;
				}

				if (IsParamEndingDelimiter(ch))
				{
					if (i >= caretIndex && depth > 0 && !parenSpree)
					{
						end = i - 1;
						return true;
					}
					depth--;
					// After a ')', a later ending delimiter does not end the parameter until a
					// beginning delimiter before the caret resets the flag.
					if (ch == ')')
						parenSpree = true;
				}

				// Reaching the caret with no open parameter means the caret is not inside one.
				if (i >= caretIndex && depth <= 0)
					return false;
			}
			// No ending delimiter after the caret: the parameter runs to the last character, and
			// the result is true only if one is still open.
			end = text.Length - 1;
			return depth > 0;
		}

		#endregion
	}
}
