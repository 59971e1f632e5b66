using System.Globalization;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;
using Application.Core.Domain.Localization;
using Application.Core.Services;

namespace VALNOTEC.Config.Two.Desktop.Services;
public class LanguageDesktopService : LanguageServiceBase
{
    #region Methods
    public override Language GetCurrentLanguage()
    {
        var name = Dispatcher.CurrentDispatcher.Thread.CurrentCulture.Name;
        return GetLanguageByName(name);
    }

    protected override void UpdateCulture(CultureInfo cultureInfo)
    {
        Dispatcher.CurrentDispatcher.Thread.CurrentCulture = Dispatcher.CurrentDispatcher.Thread.CurrentUICulture = CultureInfo.DefaultThreadCurrentCulture = cultureInfo;

        // Makes WPF elements format bound values with the new culture. Without this override, XAML
        // keeps its default en-US language.
        FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(
                        XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
    }
    #endregion Methods
}
