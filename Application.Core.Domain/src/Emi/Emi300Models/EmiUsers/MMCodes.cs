namespace Application.Core.Domain.Emi.Emi300Models.EmiUsers
{
    /// <summary>
    /// The access codes an EMI file is protected with, numbered from 0.
    /// </summary>
    public enum MMCodes
    {
        ServiceCode = 0,
        InstallerCode
    }
} // namespace Application.Core.Domain.Emi.Emi300Models.EmiUsers
