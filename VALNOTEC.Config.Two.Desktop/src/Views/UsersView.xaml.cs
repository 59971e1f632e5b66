namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using System.Windows;
    using System.Windows.Controls;

    using VALNOTEC.Config.Two.Core.ViewModels;

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// The control panel's users page (UsersViewModel): the administrator and the users, the one
    /// picked (AdminViewModel or UserViewModel) on the right.
    /// </summary>
    public partial class UsersView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UsersView"/> class.
        /// </summary>
        public UsersView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The page's view model.
        /// </summary>
        private UsersViewModel usersViewModel => (UsersViewModel)this.DataContext;

        /// <summary>
        /// Opens the administrator when picked; the Presenter then makes it the page's selection.
        /// </summary>
        private void AdminListView_SelectionChanged(object sender, SelectionChangedEventArgs e) =>
            this.usersViewModel.SetContentCommand(this.AdminListView.SelectedItems);

        /// <summary>
        /// Opens the user picked in the list (none when several are picked).
        /// </summary>
        private void UsersList_SelectionChanged(object sender, SelectionChangedEventArgs e) =>
            this.usersViewModel.SetContentCommand(this.UsersList.SelectedItems);

        /// <summary>
        /// Removes the selected users, after the view model's confirmation.
        /// </summary>
        private void RemoveButton_Click(object sender, RoutedEventArgs e) =>
            this.usersViewModel.RemoveUsersCommand(this.UsersList.SelectedItems);
    }
}
