// Stands in for the camera: what it sees are the image files in a folder.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Application.Core.Desktop.Services;

namespace Camera
{
    /// <summary>
    /// Each frame time gives the next image file of the folder, in name order and over again;
    /// while the folder holds none it gives nothing and waits.
    /// </summary>
    public class ImageFileCamera : ICamera
    {
        private static readonly TimeSpan FrameTime = TimeSpan.FromMilliseconds(100);

        private readonly string _folder;
        private int _next;

        public ImageFileCamera(string folder)
        {
            _folder = folder;
        }

        public async Task<byte[]> GetFrame(CancellationToken cancellationToken)
        {
            while (true)
            {
                await Task.Delay(FrameTime, cancellationToken);
                var files = Directory.Exists(_folder) ? Directory.GetFiles(_folder).OrderBy(f => f, StringComparer.Ordinal).ToArray() : new string[0];
                if (files.Length > 0)
                {
                    return File.ReadAllBytes(files[_next++ % files.Length]);
                }
            }
        }
    }
}
