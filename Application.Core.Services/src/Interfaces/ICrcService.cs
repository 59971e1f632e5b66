using System.Collections.Generic;

namespace Application.Core.Services
{
    public interface ICrcService
    {
        /// <summary>
        /// CRC-32 of data from offset on; a length of -1 means up to the end of data.
        /// </summary>
        uint GetCrc32(byte[] data, int offset, int length);

        /// <summary>
        /// CRC-32 of a byte sequence, e.g. a size prefix joined with a frame.
        /// </summary>
        uint GetCrc32(IEnumerable<byte> data, int offset, int length);
    }
}
