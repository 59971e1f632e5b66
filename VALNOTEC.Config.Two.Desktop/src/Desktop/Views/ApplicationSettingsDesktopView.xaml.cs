using System;
using System.Windows;
using System.Windows.Controls;
using VALNOTEC.Config.Two.Core.Attributes;
using Application.Core.Desktop.Behaviors;
using Application.Core.Desktop.Controls;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.Resources;
using VALNOTEC.Config.Two.Desktop.Utils;
using VALNOTEC.Config.Two.Desktop.ViewModels;
using MvvmCross.Platforms.Wpf.Views;

namespace VALNOTEC.Config.Two.Desktop.Views
{
    [Dialog]
    public partial class ApplicationSettingsDesktopView : MvxWpfView
    {
        private readonly Button _restartButton;
        private ContentControl? _rightPanel;
        private ApplicationSettingsDesktopViewModel viewModel;
        private ComboBoxListItemModel? _languageComboModel;

        public ApplicationSettingsDesktopView()
        {
            InitializeComponent();
            _restartButton = new Button
            {
                Content = Resource.Restart,
                Style = System.Windows.Application.Current.FindResource("ButtonFlat") as Style,
                Margin = new Thickness(5, 0, 0, 0)
            };
            _restartButton.Click += OnRestartButton;
            Loaded += ApplicationSettingsView_Loaded;
        }

        private void ApplicationSettingsView_Loaded(object sender, RoutedEventArgs e)
        {
            viewModel = DataContext as ApplicationSettingsDesktopViewModel;
            // The first entry of the list is the language selector.
            _languageComboModel = GeneralOptionsList.Items[0] as ComboBoxListItemModel;
            
            // With no selection, or only the empty-list text, the first language is chosen,
            // falling back to the starting language when the list is empty.
            if (_languageComboModel.SelectedItem == null 
                || string.Equals(
                    _languageComboModel.SelectedItem as string,
                    _languageComboModel.EmptyListText
                    ))
            {
                _languageComboModel.SelectedItem = _languageComboModel.ComboBoxItems.Count > 0 
                    ? _languageComboModel.ComboBoxItems[0] 
                    : viewModel.StartingLanguage;
            }
            _languageComboModel!.ChangeStateAction += OnLanguageChanged;
            var element = GeneralOptionsList.ItemContainerGenerator.ContainerFromIndex(0);
            // The restart button is placed in the content control found in the first row's visual
            // tree.
            _rightPanel = element.VisualDownwardSearch<ContentControl?>();
        }

        private void OnLanguageChanged()
        {
            // Reference comparison with the language active at startup decides whether a restart
            // is needed.
            var notChanged =
                viewModel!.StartingLanguage == _languageComboModel!.SelectedItem as global::Application.Core.Domain.Localization.Language;
            if (_rightPanel != null && _rightPanel.Name == "RightContentElement")
            {
                // The restart button is shown only while the selection differs from the starting
                // language.
                _rightPanel.Content = notChanged ? null : _restartButton;
            }
        }

        private void OnRestartButton(object sender, RoutedEventArgs e)
        {
            // Settings are saved first so the chosen language applies after the restart.
            viewModel.SaveConfigurationCommand();
            MainWindowHelper.Restart(this);
        }
    }
}
