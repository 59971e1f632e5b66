namespace Application.Core.Services
{
    /// <summary>
    /// Encrypts the files the application exports.
    /// </summary>
    public interface ICryptographyService
    {
        byte[] AES256Encode(byte[] data);
        byte[] AES256Decode(byte[] data);
    }
}
