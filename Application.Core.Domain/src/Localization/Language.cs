using System.Globalization;

namespace Application.Core.Domain.Localization
{
    /// <summary>
    /// A user interface language: its culture name (such as "en") and the name shown to the user.
    /// The language service hands out one instance per language, so instances compare by
    /// reference.
    /// </summary>
    public class Language
    {
        public string Name { get; }

        public string DisplayName { get; }

        public CultureInfo Culture => CultureInfo.GetCultureInfo(Name);

        public Language(string name, string displayName)
        {
            Name = name;
            DisplayName = displayName;
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
} // namespace Application.Core.Domain.Localization
