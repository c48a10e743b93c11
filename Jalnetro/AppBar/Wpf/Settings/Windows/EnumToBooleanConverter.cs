using System;
using System.Globalization;
using System.Windows.Data;

namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// Joins a radio button to a choice: the button is checked while the bound value is the one the
    /// converter parameter names, and checking it sets that value.
    /// </summary>
    public class EnumToBooleanConverter : IValueConverter
    {
        public static readonly EnumToBooleanConverter Instance = new EnumToBooleanConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && value.ToString() == (string)parameter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, true) ? Enum.Parse(targetType, (string)parameter) : Binding.DoNothing;
        }
    }
}
