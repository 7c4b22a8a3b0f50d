/*
 * Resolves a theme name string for grid elements through an attached string property that defaults
 * to empty. GetTheme binds an element's property, on first use, to a shared component resource
 * key, so it follows whatever resource that key resolves to. HookThemeChange lets a type receive a
 * callback when that value changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WPFControls
{
    internal static class RALDARENGridHelper
    {
        private static readonly DependencyProperty ThemeProperty 
            = DependencyProperty.RegisterAttached("Theme", typeof(string), typeof(RALDARENGridHelper), new FrameworkPropertyMetadata(string.Empty));

        //equivalent of the BaseDataGrid._datagridThemeKey
        private static ComponentResourceKey _themeKey = new ComponentResourceKey(typeof(RALDARENGrid), "Theme");

        //equivalent of BaseDataGrid.RegisterHandlers
        public static void HookThemeChange(Type type, PropertyChangedCallback propertyChangedCallback)
        {
            // WPF allows metadata to be overridden only once per type, so each type should call
            // this once, typically from its static constructor.
            ThemeProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(string.Empty, propertyChangedCallback));
        }

        //equivalent of BaseDataGrid.GetTheme
        public static string GetTheme(FrameworkElement element)
        {
            object value = element.ReadLocalValue(ThemeProperty);
            if (value == DependencyProperty.UnsetValue)
            {
                // The resource reference is set only when no local value exists, so each element
                // gets it on the first call, and a value set explicitly is kept.
                element.SetResourceReference(ThemeProperty, _themeKey);
            }
            return (string)element.GetValue(ThemeProperty);
        }
    }
}
