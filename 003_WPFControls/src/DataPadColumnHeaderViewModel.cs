namespace WPFControls
{
	/// <summary>
	/// This class controls the view model behaviors for the gridview column headers in the DataPad application.
	/// </summary>
	public class DataPadColumnHeaderViewModel : RALDARENGridColumnHeaderViewModel
	{
	}
}
