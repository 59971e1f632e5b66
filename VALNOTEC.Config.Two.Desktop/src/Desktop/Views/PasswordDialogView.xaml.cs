using System.Windows;
using Application.Core.MvvmApp.ViewModels;
using VALNOTEC.Config.Two.Desktop.Views.DialogViews;

namespace VALNOTEC.Config.Two.Desktop.Views
{
    public partial class PasswordDialogView : HostableDialogView
    {
        public PasswordDialogView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A password box can't be bound: what is typed is handed to the view model here.
        /// </summary>
        private void Secret_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is PasswordDialogViewModel viewModel))
            {
                return;
            }

            if (sender == PasswordField)
            {
                viewModel.Password = PasswordField.Password;
            }
            else
            {
                viewModel.Code = CodeField.Password;
            }
        }
    }
}
