/*
 * Gives one JallanorAction as text; this is the interface's only member.
 */
using Application.Core.Jallanor.Domain.Actions;

namespace Application.Core.Services
{
    public interface ISmartHomeService
    {
        string GetActionText(JallanorAction action);
    }
}
