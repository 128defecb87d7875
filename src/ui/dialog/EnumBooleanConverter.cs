using System;
using System.Windows.Data;

namespace CytoDetectViewer.ui.dialog
{
    /// <summary>
    /// 列挙型とBoolean値を変換します。
    /// </summary>
    public class EnumBooleanConverter : IValueConverter
    {
        /// <summary>
        /// モデル⇒ビュー
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Used for radio buttons: ConverterParameter names one enum member, and the result is
            // true when the bound value equals that member.
            string parameterString = parameter as string;
            if (parameterString == null)
            {
                // UnsetValue makes the binding use the target's default value instead of false.
                return System.Windows.DependencyProperty.UnsetValue;
            }

            // value must be a non-null enum. A numeric value that matches no defined member gives
            // UnsetValue.
            if (Enum.IsDefined(value.GetType(), value) == false)
            {
                return System.Windows.DependencyProperty.UnsetValue;
            }

            var parameterValue = Enum.Parse(value.GetType(), parameterString);
            return parameterValue.Equals(value);
        }

        /// <summary>
        /// Converts back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string parameterString = parameter as string;
            // Unchecking returns UnsetValue and leaves the source unchanged. Only the button being
            // checked writes the enum, so the group keeps a single selected member.
            if (parameterString == null || value.Equals(false))
            {
                return System.Windows.DependencyProperty.UnsetValue;
            }

            // Enum.Parse is case-sensitive and throws ArgumentException when the string names no
            // member of targetType.
            return Enum.Parse(targetType, parameterString);
        }
    }
}
