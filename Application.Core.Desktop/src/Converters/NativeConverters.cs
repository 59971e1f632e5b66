using Application.Core.MvvmApp.Converters;
using MvvmCross.Converters;
using MvvmCross.Platforms.Wpf.Converters;
using MvvmCross.UI;

namespace Application.Core.Desktop.Converters
{
	/// <summary>
	/// Each class exposes a shared cross-platform converter to WPF XAML. The visibility ones hand
	/// an instance to SomethingToVisibilityConverterBase. The rest use
	/// MvxNativeValueConverter&lt;T&gt;, which creates the wrapped converter itself.
	/// </summary>
	public class NativeEmptyStringToVisibilityConverter : SomethingToVisibilityConverterBase
	{
		public NativeEmptyStringToVisibilityConverter() : base(new EmptyStringToVisibilityConverter())
		{
		}
	}

	/// <summary>
	/// The Hidden variants differ from their neighbours only in which shared converter they wrap,
	/// so keep each pair pointing at distinct converters.
	/// </summary>
	public class NativeEmptyStringToVisibilityHiddenConverter : SomethingToVisibilityConverterBase
	{
		public NativeEmptyStringToVisibilityHiddenConverter() : base(new EmptyStringToVisibilityConverterHidden()) 
		{
		}
	}

	public class NativeNotEmptyStringToVisibilityConverter : SomethingToVisibilityConverterBase
	{
		public NativeNotEmptyStringToVisibilityConverter() : base(new NotEmptyStringToVisibilityConverter())
		{
		}
	}

	public class NativeNotEmptyStringToVisibilityHiddenConverter : SomethingToVisibilityConverterBase
	{
		public NativeNotEmptyStringToVisibilityHiddenConverter() : base(new NotEmptyStringToVisibilityHiddenConverter()) 
		{
		}
	}

	public class NativeLengthToVisibilityConverter : SomethingToVisibilityConverterBase
	{
		public NativeLengthToVisibilityConverter() : base(new LengthToVisibilityConverter())
		{
		}
	}

	/// <summary>
	/// XAML needs a public parameterless constructor to create a converter as a resource, which is
	/// why these empty constructors exist.
	/// </summary>
	public class NativeBoolNegativeConverter : MvxNativeValueConverter<BoolNegativeConverter>
	{
		public NativeBoolNegativeConverter()
        {
        }
	}

	public class NativeCombiningConverter : MvxNativeValueConverter<CombiningConverter>
	{
		/// <summary>
		/// Getters and setters forward to the wrapped CombiningConverter. Converters assigned in
		/// XAML therefore live on that instance, not on this wrapper.
		/// </summary>
		public IMvxValueConverter Converter1 { get => Wrapped.Converter1; set => Wrapped.Converter1 = value; }
		public IMvxValueConverter Converter2 { get => Wrapped.Converter2; set => Wrapped.Converter2 = value; }
		public IMvxValueConverter Converter3 { get => Wrapped.Converter3; set => Wrapped.Converter3 = value; }
		public NativeCombiningConverter() 
		{
		}
	}

	public class NativeIntToHexStringConverter : MvxNativeValueConverter<IntToHexStringConverter>
	{
		public NativeIntToHexStringConverter() 
		{
		}
	}

	public class NativeUIntToHexStringConverter : MvxNativeValueConverter<UIntToHexStringConverter>
	{
		public NativeUIntToHexStringConverter() 
		{
		}
	}

	public class NativeUIntToHexStringEmptyIfZeroConverter : MvxNativeValueConverter<UIntToHexStringEmptyIfZeroConverter>
	{
		public NativeUIntToHexStringEmptyIfZeroConverter() 
		{
		}
	}

	public class NativeUIntToWirelessDeviceSerialNumberConverter : MvxNativeValueConverter<UIntToWirelessDeviceSerialNumberConverter>
	{
		public NativeUIntToWirelessDeviceSerialNumberConverter() 
		{
		}
	}

	public class NativeMathConverter : MvxNativeValueConverter<MathConverter>
	{
		public NativeMathConverter() 
		{
		}
	}

	public class NativeLongToStringConverter : MvxNativeValueConverter<LongToStringConverter>
	{
		public NativeLongToStringConverter() 
		{
		}
	}

	/// <summary>
	/// Any unit in a class name belongs to the shared converter. These wrappers add no scaling of
	/// their own.
	/// </summary>
	public class NativeTenMillisecondToSecondConverter : MvxNativeValueConverter<TenMillisecondToSecondConverter>
	{
		public NativeTenMillisecondToSecondConverter() 
		{
		}
	}

	public class NativeEnumToCollectionConverter : MvxNativeValueConverter<EnumToCollectionConverter>
	{
		public NativeEnumToCollectionConverter() 
		{
		}
	}

	public class NativeTenMillisecondToMinutesConverter : MvxNativeValueConverter<TenMillisecondToMinutesConverter>
	{
		public NativeTenMillisecondToMinutesConverter() 
		{
		}
	}

	public class NativeDateTimeToTimeConverter : MvxNativeValueConverter<DateTimeToTimeConverter>
	{
		public NativeDateTimeToTimeConverter() 
		{
		}
	}

	public class NativeTenMillisecondToHoursConverter : MvxNativeValueConverter<TenMillisecondToHoursConverter>
	{
		public NativeTenMillisecondToHoursConverter() 
		{
		}
	}

	public class NativeVisibilityNegativeConverter : SomethingToVisibilityConverterBase
	{
		public NativeVisibilityNegativeConverter() : base(new VisibilityNegativeConverter())
		{
		}
	}

	public class NativeGroupItemToVisibilityConverter : SomethingToVisibilityConverterBase
	{
		public NativeGroupItemToVisibilityConverter() : base(new GroupItemToVisibilityConverter())
		{
		}
	}

	public class NativeEnumDescriptionToStringConverter : MvxNativeValueConverter<EnumDescriptionToStringConverter>
	{
		public NativeEnumDescriptionToStringConverter() 
		{
		}
	}

	public class NativeAnythingToStringConverter : MvxNativeValueConverter<AnythingToStringConverter>
	{
		public NativeAnythingToStringConverter() 
		{
		}
	}

	public class NativeIntToStringConverter : MvxNativeValueConverter<IntToStringConverter>
	{
		public NativeIntToStringConverter() 
		{
		}
	}

	public class NativeIntToBoolConverter : MvxNativeValueConverter<IntToBoolConverter>
	{
		public NativeIntToBoolConverter() 
		{
		}
	}

	public class NativeShortToA1A8StandardConverter : MvxNativeValueConverter<ShortToA1A8StandardConverter>
	{
		public NativeShortToA1A8StandardConverter() 
		{
		}
	}

	public class NativeEmptyCollectionToVisibilityConverter : SomethingToVisibilityConverterBase
	{
		public NativeEmptyCollectionToVisibilityConverter() : base(new EmptyCollectionToVisibilityConverter())
		{
		}
	}

	public class NativeNotEmptyCollectionToVisibilityConverter : SomethingToVisibilityConverterBase
	{
		public NativeNotEmptyCollectionToVisibilityConverter() : base(new NotEmptyCollectionToVisibilityConverter())
		{
		}
	}

	public class NativeEmptyCollectionToVisibilityHiddenConverter : SomethingToVisibilityConverterBase
	{
		public NativeEmptyCollectionToVisibilityHiddenConverter() : base(new EmptyCollectionToVisibilityHiddenConverter()) 
		{
		}
	}

	public class NativeNotEmptyCollectionToVisibilityHiddenConverter : SomethingToVisibilityConverterBase
	{
		public NativeNotEmptyCollectionToVisibilityHiddenConverter() : base(new NotEmptyCollectionToVisibilityHiddenConverter()) 
		{
		}
	}
}
