

namespace WPFControls
{
	public class RALDARENGridFormulaSelection : System.Windows.Controls.Control
	{
		public RALDARENGridFormulaSelection() { DefaultStyleKey = typeof(RALDARENGridFormulaSelection); }
	}

	// How we use FormulaSelection instance and when, in WPF_RALDARENGridViewModel.cs:
	// * FormulaSelection.IsActive: when cell editing mode is 'choosing-param', and while caret is over 'param-ref' area in formula.
	// * FormulaSelection.Sheet: VisibleSheet, probably pointless.
	// 
	// Init: Reset() called at visiblesheet set, whenever entering cell editing mode ('ValueEditManager'), and when 
	// reference changes in editor, during cell editing.
	// Shifted down from child API: Also called when child gets its range (which can be automatic, or triggererd by the user via edit pen click or pencil select).
	//
	// Position: updated in CommitSelection();.
	// Size: updated in CommitSelection();, and explicitly by the grid view overriding and shifting down from child API.
	public class RALDARENGridFormulaSelectionViewModel : RALDARENGridSelectionViewModel
	{
		public override bool IsActive 
		{
			get 
			{
				// Need to wait until CaretOverRangeParam to avoid inadvertent activation
				// when *deselecting*, since Parent.ActiveGrid will
				// already be Main but Parent.ChoosingFormulaRange is still true.
				return 
					Parent.ChoosingFormulaRange 
					&& Parent.CaretOverRangeParam
					&& Parent.FormulaSelection.EndRow >= Parent.FormulaSelection.StartRow 
					&& Parent.FormulaSelection.EndColumn >= Parent.FormulaSelection.StartColumn; 
			}
		}
	}
}
