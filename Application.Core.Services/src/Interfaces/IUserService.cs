namespace Application.Core.Services
{
    /// <summary>
    /// Free user numbers of the open device.
    /// </summary>
    public interface IUserService
    {
        /// <summary>
        /// Throws MissingFieldException when every user slot is taken.
        /// </summary>
        byte GetFirstIndex();
    }
}
