namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Settings of the application shell. The view models and the desktop views find this class
    /// under the name Constants before the VALNOTEC.Config.Two.Core.Constants namespace, so the
    /// shared AddToTEOLInput is offered here as well.
    /// </summary>
    public static class Constants
    {
        public static readonly string AppName = "VALNOTEC Config Two";

        /// <summary>
        /// Width of the left menu while the tabs are hidden; only the icons stay visible.
        /// </summary>
        public static readonly double LeftMenuHiddenWidth = 56;

        public static readonly int AddToTEOLInput = Application.Core.Utils.Constants.AddToTEOLInput;
    }
}
