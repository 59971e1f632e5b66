using Application.Core.Jallanor.Domain.Actions.Types;

namespace Application.Core.Services
{
    public interface ISmartHomeService
    {
        string GetActionText(JallanorActionZWave action);
    }
}
