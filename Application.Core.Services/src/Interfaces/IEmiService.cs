using Application.Core.Domain.Emi;
using Application.Core.Models.Emi;

namespace Application.Core.Services
{
    /// <summary>
    /// Reads and writes configuration files (EMI).
    /// </summary>
    public interface IEmiService
    {
        EmiConfig Deserialize(byte[] data);
        byte[] Serialize(EmiConfigInputModel inputModel);
    }
}
