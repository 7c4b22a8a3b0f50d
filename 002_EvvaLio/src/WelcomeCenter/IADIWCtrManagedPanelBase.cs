/*
 * Declares an internal contract whose implementers expose a single parameterless, void RefreshAll
 * method.
 */
namespace WelcomeCenter
{
    internal interface IADIWCtrManagedPanelBase
    {
        void RefreshAll();
    }
}
