namespace Application.Core.Services
{
    public interface ICrcService
    {
        /// <summary>
        /// CRC-32 of data from offset on; a length of -1 means up to the end of data.
        /// </summary>
        uint GetCrc32(byte[] data, int offset, int length);
    }
}
