using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using VALNOTEC.Config.Two.Desktop.Models;

namespace Application.Core.Desktop.Utils
{
    /// <summary>
    /// The icons of the application's resources: each DrawingImage whose key starts with "SVG_",
    /// in the application dictionary or any dictionary merged into it.
    /// </summary>
    public static class SvgImageFactory
    {
        public static IDictionary<string, SvgImageModel> SvgImages { get; } = new Dictionary<string, SvgImageModel>();

        /// <summary>
        /// Reads the icons anew from the current application's resources.
        /// </summary>
        public static void GetAllResources()
        {
            SvgImages.Clear();
            if (System.Windows.Application.Current != null)
            {
                Collect(System.Windows.Application.Current.Resources);
            }
        }

        private static void Collect(ResourceDictionary dictionary)
        {
            foreach (var key in dictionary.Keys)
            {
                if (key is string name && name.StartsWith("SVG_") && dictionary[key] is DrawingImage image)
                {
                    SvgImages[name] = new SvgImageModel(image);
                }
            }

            foreach (var merged in dictionary.MergedDictionaries)
            {
                Collect(merged);
            }
        }
    }
}
