/*
 * Maps the ModificationState filter to radio-button checks. A button is checked when the bound
 * value's text equals its parameter text. Checking a button writes its parameter back, parsed as a
 * ModificationState.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace CytoDetectViewer.ui.dialog
{
    /// <summary>
    /// 修正されたかどうかのフィルタリング状態とラジオボタンのチェック状態を相互に変換します．
    /// </summary>
    public class ModificationStateConverter : IValueConverter
    {
        /// <summary>フィルタリング状態がパラメータと一致すればtrueを返します．</summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null) return false;
            return value.ToString() == parameter.ToString();
        }

        /// <summary>チェックされた場合にパラメータのフィルタリング状態を返します．</summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool && (bool)value && parameter != null)
                return Enum.Parse(typeof(PinFilter.ModificationState), parameter.ToString());
            // Unchecking a button leaves the source untouched, so only the newly checked button
            // sets the value.
            return Binding.DoNothing;
        }
    }
}
