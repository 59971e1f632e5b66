using Application.Core.Domain.Users;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels
{
    /// <summary>
    /// Admin variant that shows its name without the number prefix and uses its own icon.
    /// </summary>
    public class AdminObservable : UserObservable
    {
        public override string IconResourceName => "AccountTie";

        /// <summary>
        /// A whitespace-only name counts as empty and falls back to the default name.
        /// </summary>
        public override string DisplayName => string.IsNullOrEmpty(Name?.Trim()) ? GetDefaultName : Name;

        public AdminObservable(IUser user, int partitionsCount, bool isA1D8Ids) : base(user, partitionsCount, isA1D8Ids)
        {
        }
    }
}
