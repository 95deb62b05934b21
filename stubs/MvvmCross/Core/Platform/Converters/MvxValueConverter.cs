// Replacement for MvvmCross 5's MvxValueConverter<TFrom, TTo> (not served): a typed value converter.
using System;
using System.Globalization;

namespace MvvmCross.Platform.Converters
{
    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        protected abstract TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture);

        // A converter that does not override this one converts one way only.
        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException($"{GetType().Name} does not convert back");
        }

        object IMvxValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value is TFrom from ? from : default(TFrom), targetType, parameter, culture);
        }

        object IMvxValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertBack(value is TTo to ? to : default(TTo), targetType, parameter, culture);
        }
    }
}
