using System;
using Application.Core.Models;

namespace Application.Core.Services
{
    /// <summary>
    /// Reads and writes files of the local file system.
    /// </summary>
    public interface IFileService
    {
        FileExtension GetExtensionFromPath(string path);
        DateTime? GetLastWriteTime(string path);
        byte[] LoadBinaryFile(string path);
        string LoadTextFile(string path);
        void SaveBinaryFile(string path, byte[] data);
        void SaveTextFile(string path, string text);
    }
}
