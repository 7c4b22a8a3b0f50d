/*
 * Defines a bare ButtonBase subclass whose default template is looked up under its own type
 * instead of ButtonBase's.
 */
namespace WPFControls
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;

	public class InfoBarCloseButton : ButtonBase
	{
		static InfoBarCloseButton()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(InfoBarCloseButton),
			new FrameworkPropertyMetadata(typeof(InfoBarCloseButton)));
		}
	}
}
