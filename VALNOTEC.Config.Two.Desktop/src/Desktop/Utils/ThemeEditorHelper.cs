using System.Windows.Media;

namespace VALNOTEC.Config.Two.Desktop.Utils
{
    public static class ThemeEditorHelper
    {
        #region Properties
        public static double ThemeEditorScrollPos = 0;
        #endregion Properties

        #region Methods
        /// <summary>
        /// Alpha comes first, e.g. opaque red gives {255, 255, 0, 0}.
        /// </summary>
        public static byte[] ToArgb(this Color color) => new[] { color.A, color.R, color.G, color.B };
        #endregion Methods
    }
}
