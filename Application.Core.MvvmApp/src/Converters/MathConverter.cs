using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Application.Core.MvvmApp.Converters
{
    /// <summary>
    /// Applies the operation given as parameter, an operator (+, -, * or /) followed by a number,
    /// to a number. For example "*0.5" halves the value.
    /// </summary>
    public class MathConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var number = System.Convert.ToDouble(value ?? 0, culture);
            var operation = parameter as string;
            if (string.IsNullOrEmpty(operation) || operation.Length < 2)
            {
                return number;
            }

            var operand = double.Parse(operation.Substring(1), CultureInfo.InvariantCulture);
            switch (operation[0])
            {
                case '+':
                    return number + operand;
                case '-':
                    return number - operand;
                case '*':
                    return number * operand;
                case '/':
                    return number / operand;
                default:
                    return number;
            }
        }
    }
}
