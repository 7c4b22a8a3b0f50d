/*
 * Empty placeholder class with no members or behaviour.
 */
using Microsoft.VisualC;

namespace WPFControlsInterfaces
{
    public class ControlsInterfacesPlaceholder
    {
    }
}
