using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Application.Core.MvvmApp.Models;

// ReSharper disable once CheckNamespace
namespace Application.Core.Desktop.Behaviors
{
	/// <summary>
	/// Rebuilds the TextBlock's inlines from a SearchedElement, with each occurrence of the pattern
	/// shown bold and underlined. The match ignores case.
	/// </summary>
	public class StylingSearchElementBehavior : DependencyObject
	{
		public static readonly DependencyProperty DataProperty = DependencyProperty.RegisterAttached("Data", typeof(SearchedElement), typeof(StylingSearchElementBehavior),
			new UIPropertyMetadata(null, OnDataChanged));

		public static SearchedElement GetData(TextBlock o)
		{
			return (SearchedElement) o.GetValue(DataProperty);
		}

		public static void SetData(TextBlock o, SearchedElement value)
		{
			o.SetValue(DataProperty, value);
		}

		private static Inline GetStyledElement(string text)
		{
			var run = new Run(text)
			{
				TextDecorations = TextDecorations.Underline,
				FontWeight = FontWeights.Bold
			};
			return (run);
		}

		/// <summary>
		/// Example: Message "Port Speed", pattern "speed". The first match is at index 5, giving a
		/// plain "Port " followed by a styled "Speed". Then i becomes 10, the next search finds
		/// nothing, and since the message ends with the pattern no tail is added.
		/// </summary>
		private static void OnDataChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			if (!(dependencyObject is TextBlock t))
			{
				return;
			}

			if (!(e.NewValue is SearchedElement se))
			{
				return;
			}

			t.Inlines.Clear();

			string mlower = se.Message.ToLower();
			string plower = se.SearchPattern.ToLower();
			int len = se.SearchPattern.Length;

			int i = 0, prevI = 0;

			while (true)
			{
				i = mlower.IndexOf(plower, i, StringComparison.OrdinalIgnoreCase);

				if (i == -1)
				{
					// rest of text without matching pattern
					if (mlower.EndsWith(plower))
					{
						break;
					}

					t.Inlines.Add(se.Message.Substring(prevI));
					break;
				}

				var previousString = se.Message.Substring(prevI, i - prevI);
				// The styled run is cut from Message rather than the lowercased copy, so the
				// original letter case is kept.
				var resultString = se.Message.Substring(i, len);
				i += len;
				prevI = i;

				t.Inlines.Add(previousString);
				t.Inlines.Add(GetStyledElement(resultString));
			}
		}
	}
}
