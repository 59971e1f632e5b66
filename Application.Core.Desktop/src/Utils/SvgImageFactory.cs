/*
 * Builds a name-to-icon table from the running application's resources: GetAllResources walks the
 * resource dictionary and every merged dictionary below it, and wraps each matching DrawingImage
 * in an SvgImageModel; without a running Application it does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using VALNOTEC.Config.Two.Desktop.Models;

namespace Application.Core.Desktop.Utils
{
	/// <summary>
	/// The icons by name: every DrawingImage in the application's resources whose key starts with
	/// SVG_. SVG_NoneImage, the blank placeholder, is always there.
	/// </summary>
	public static class SvgImageFactory
	{
		private const string Prefix = "SVG_";

		public static IDictionary<string, SvgImageModel> SvgImages { get; } = new Dictionary<string, SvgImageModel>
		{
			{ "SVG_NoneImage", new SvgImageModel(new DrawingImage(new DrawingGroup())) }
		};

		public static void GetAllResources()
		{
			var resources = System.Windows.Application.Current?.Resources;
			if (resources == null)
			{
				return;
			}

			foreach (var dictionary in WithMerged(resources))
			{
				foreach (DictionaryEntry entry in dictionary)
				{
					if (entry.Key is string key && key.StartsWith(Prefix) && entry.Value is DrawingImage image)
					{
						// The indexer overwrites instead of throwing: a key found again in a later
						// dictionary replaces the earlier model, and a resource keyed
						// SVG_NoneImage replaces the placeholder.
						SvgImages[key] = new SvgImageModel(image);
					}
				}
			}
		}

		private static IEnumerable<ResourceDictionary> WithMerged(ResourceDictionary dictionary)
		{
			return new[] { dictionary }.Concat(dictionary.MergedDictionaries.SelectMany(WithMerged));
		}
	}
}
