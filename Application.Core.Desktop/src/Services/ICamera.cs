using System.Threading;
using System.Threading.Tasks;

namespace Application.Core.Desktop.Services
{
    /// <summary>
    /// A camera: each call waits for its next picture and gives it as the bytes of an image file
    /// (PNG, JPEG or BMP).
    /// </summary>
    public interface ICamera
    {
        Task<byte[]> GetFrame(CancellationToken cancellationToken);
    }
}
