namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using VALNOTEC.Config.Two.Core.ViewModels;

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// The transmitter's inputs/outputs page: fixed lines (InputsOutputsTransmitterViewModel) or lines
    /// that take either role (InputsOutputsDynamicViewModel, mapped in Setup), which alone add and remove
    /// lines.
    /// </summary>
    public partial class InputsOutputsTransmitterView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InputsOutputsTransmitterView"/> class.
        /// </summary>
        public InputsOutputsTransmitterView()
        {
            this.InitializeComponent();
            this.DataContextChanged += (sender, e) =>
                this.LineButtons.Visibility = e.NewValue is InputsOutputsDynamicViewModel ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Opens the line picked in the list; the Presenter then makes it the page's selection. A
        /// selection of several lines shows none.
        /// </summary>
        private void LinesList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selection = this.LinesList.SelectedItems.Cast<object>().ToList();
            if (this.DataContext is InputsOutputsDynamicViewModel dynamicViewModel)
            {
                dynamicViewModel.SetContentCommand(selection);
            }
            else
            {
                ((InputsOutputsTransmitterViewModel)this.DataContext).SetContentCommand(selection);
            }
        }

        /// <summary>
        /// Removes the selected lines, after the view model's confirmation.
        /// </summary>
        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            ((InputsOutputsDynamicViewModel)this.DataContext).RemoveElementsCommand(this.LinesList.SelectedItems.Cast<object>().ToList());
        }
    }
}
