using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Application.Core.Services;

namespace Application.Core.Domain.Localization
{
    /// <summary>
    /// Chooses the user interface language among those the application ships texts for; the
    /// first of them is the default. How the chosen culture is applied is up to the platform.
    /// </summary>
    public abstract class LanguageServiceBase : ILanguageService
    {
        protected static readonly IReadOnlyList<Language> Languages = new List<Language>
        {
            new Language("en", "English")
        };

        public abstract Language GetCurrentLanguage();

        /// <summary>
        /// Matches the culture name exactly, then by its language part ("en-GB" gives "en"), and
        /// falls back to the default language.
        /// </summary>
        public Language GetLanguageByName(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                var exact = Languages.FirstOrDefault(l => string.Equals(l.Name, name, StringComparison.OrdinalIgnoreCase));
                if (exact != null)
                    return exact;

                var languagePart = name.Split('-')[0];
                var neutral = Languages.FirstOrDefault(l => string.Equals(l.Name, languagePart, StringComparison.OrdinalIgnoreCase));
                if (neutral != null)
                    return neutral;
            }

            return Languages[0];
        }

        public void SetLanguage(string name)
        {
            UpdateCulture(GetLanguageByName(name).Culture);
        }

        protected abstract void UpdateCulture(CultureInfo cultureInfo);
    }
} // namespace Application.Core.Domain.Localization
