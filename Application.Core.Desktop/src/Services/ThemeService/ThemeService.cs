using System;
using System.Linq;
using System.Text.RegularExpressions;
using MvvmCross.Plugin.Messenger;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Models;

namespace Application.Core.Desktop.Services.ThemeService
{
    /// <summary>
    /// The theme lives in the merged dictionary /Application.Core.Desktop;component/Themes/Theme…,
    /// which the colour service, the theme editor and the summary bars read. A theme is applied by
    /// loading its Themes/Theme{ThemeColor}.xaml into that same dictionary, so whoever holds the
    /// dictionary sees the new colours.
    /// </summary>
    public class ThemeService : IThemeService
    {
        private readonly IMvxMessenger _messenger;

        public ThemeService(IMvxMessenger messenger)
        {
            _messenger = messenger;
        }

        public void SetTheme(ThemeColor theme)
        {
            var themes = System.Windows.Application.Current.Resources.MergedDictionaries.Where(rd => rd.Source != null)
                .Single(rd => Regex.Match(rd.Source.OriginalString, @"(\/Application.Core.Desktop;component\/Themes\/)((Theme))").Success);
            themes.Source = new Uri($"/Application.Core.Desktop;component/Themes/Theme{theme}.xaml", UriKind.Relative);
            // The views that copy colours out of the theme take them again.
            _messenger.Publish(new ThemeChangedMessage(this));
        }
    }
}
