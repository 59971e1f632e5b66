/*
 * Languages are looked up and set by name, while GetCurrentLanguage returns the active one.
 */
using Application.Core.Domain.Localization;

namespace Application.Core.Services
{
    /// <summary>
    /// The user interface language.
    /// </summary>
    public interface ILanguageService
    {
        Language GetCurrentLanguage();
        Language GetLanguageByName(string name);
        void SetLanguage(string name);
    }
}
