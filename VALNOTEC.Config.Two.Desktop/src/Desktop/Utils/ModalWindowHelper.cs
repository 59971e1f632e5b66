using Application.Core.MvvmApp.ViewModels;
using System.Collections.Generic;

namespace VALNOTEC.Config.Two.Desktop.Utils
{
    public static class ModalWindowHelper
    {
        #region Properties
        /// <summary>
        /// Dialogs are kept as a stack, so the most recently opened one is on top.
        /// </summary>
        public static Stack<IDialogWindow> OpenedDialogs { get; set; } = new Stack<IDialogWindow>();
        #endregion Properties
    }
}
