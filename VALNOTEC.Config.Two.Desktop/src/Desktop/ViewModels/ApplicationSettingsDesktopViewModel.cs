using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.Desktop.Services.ThemeService;
using Application.Core.Domain.Localization;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using MvvmCross;
using MvvmCross.ViewModels;
using VALNOTEC.Config.Two.Core.Models;
using VALNOTEC.Config.Two.Core.ViewModels.ConfigurationViewModels;

namespace VALNOTEC.Config.Two.Desktop.ViewModels
{
    /// <summary>
    /// The application's language and theme, kept in the application settings. A new language
    /// takes effect when the application starts again.
    /// </summary>
    public class ApplicationSettingsDesktopViewModel : BaseDialogViewModel, IApplicationSettingsViewModel
    {
        private readonly IAppConfigurationService _appConfigurationService;
        private readonly IThemeService _themeService;
        private readonly ComboBoxListItemModel _language;
        private readonly ComboBoxListItemModel _theme;

        public override string Title => Resource.ApplicationSettings;

        /// <summary>
        /// The language of the saved settings, which the application started with.
        /// </summary>
        public Language StartingLanguage { get; }

        /// <summary>
        /// The language first, as the view expects, then the theme.
        /// </summary>
        public ICollection<ListItemModel> GeneralOptionsGroup { get; }

        public ApplicationSettingsDesktopViewModel(IAppConfigurationService appConfigurationService, ILanguageService languageService, IThemeService themeService)
        {
            _appConfigurationService = appConfigurationService;
            _themeService = themeService;
            var configuration = (AppConfigurationBase)appConfigurationService.GetConfiguration();
            StartingLanguage = languageService.GetLanguageByName(configuration.LanguageShortcut);
            _language = new ComboBoxListItemModel
            {
                Text = Resource.Language,
                ComboBoxItems = new List<object> { StartingLanguage },
                SelectedItem = StartingLanguage
            };
            _theme = new ComboBoxListItemModel
            {
                Text = Resource.Theme,
                ComboBoxItems = Enum.GetValues(typeof(ThemeColor)).Cast<object>().ToList(),
                SelectedItem = configuration.Theme
            };
            GeneralOptionsGroup = new List<ListItemModel> { _language, _theme };
        }

        /// <summary>
        /// Writes the chosen language and theme into the application settings and saves them; a
        /// theme other than the one shown is applied at once.
        /// </summary>
        public void SaveConfigurationCommand()
        {
            var configuration = (AppConfigurationBase)_appConfigurationService.GetConfiguration();
            if (_language.SelectedItem is Language language)
            {
                configuration.LanguageShortcut = language.Name;
            }

            if (_theme.SelectedItem is ThemeColor theme)
            {
                if (theme != configuration.Theme)
                {
                    _themeService.SetTheme(theme);
                }

                configuration.Theme = theme;
            }

            _appConfigurationService.SaveConfiguration();
        }

        /// <summary>
        /// Opens the theme editor, which changes the colours of the theme shown.
        /// </summary>
        public Task ThemeEditorCommand()
        {
            return _navigationService.Navigate((IMvxViewModel)Mvx.IoCProvider.Resolve<IThemeEditorViewModel>());
        }
    }
}
