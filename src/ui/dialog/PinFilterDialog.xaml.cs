using System;
using System.Globalization;
using System.Windows.Controls;

namespace CytoDetectViewer.ui.dialog
{
    /// <summary>
    /// 確率Validation
    /// </summary>
    public class PinFilterDialog_ProbabilityValidationRule : ValidationRule
    {
        public double Min { get; set; }
        public double Max { get; set; }

        public PinFilterDialog_ProbabilityValidationRule()
        {
            this.Min = 0.0;
            this.Max = 100.0;
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (string.IsNullOrEmpty((string)value))
            {
                return new ValidationResult(false, Properties.Resources.INVALID_REQUIRED);
            }

            try
            {
                var d = double.Parse((string)value);
                if (d < Min || d > Max)
                {
                    return new ValidationResult(false, string.Format(Properties.Resources.INVALID_RANGE, Min.ToString(), Max.ToString()));
                }
            }
            catch (Exception e)
            {
                return new ValidationResult(false, e.Message);
            }

            return ValidationResult.ValidResult;
        }
    }
}
