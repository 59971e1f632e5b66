namespace Application.Core.Jallanor.Domain.Rules.Triggers
{
    /// <summary>
    /// Has no members; only the IJallanorTrigger interface gives it meaning.
    /// </summary>
    public class JallanorTrigger : IJallanorTrigger
    {
    }
}
