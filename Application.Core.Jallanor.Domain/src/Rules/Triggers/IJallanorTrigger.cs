namespace Application.Core.Jallanor.Domain.Rules.Triggers
{
    /// <summary>
    /// Marks a trigger of a rule.
    /// </summary>
    public interface IJallanorTrigger
    {
    }
}
