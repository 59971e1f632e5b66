using System;
using System.Collections.Generic;
using System.IO;
using Application.Core.Models;
using Application.Core.Services;

namespace Application.Core.Desktop.Services
{
    /// <summary>
    /// IFileService on the local file system.
    /// </summary>
    public class FileDesktopService : IFileService
    {
        /// <summary>
        /// Extensions the program reads that FileExtensions does not list: a .cmi is a
        /// configuration image like an .emi, and Restart hands the new instance its state in a
        /// .tmp file that wraps the configuration.
        /// </summary>
        private static readonly Dictionary<string, FileExtension> Others = new Dictionary<string, FileExtension>
        {
            { ".cmi", FileExtension.Cpx },
            { ".tmp", FileExtension.cfguw }
        };

        /// <summary>
        /// The kind of file its extension names, whatever its case; Unknown for an extension the
        /// program doesn't know, which no job takes.
        /// </summary>
        public FileExtension GetExtensionFromPath(string path)
        {
            var extension = Path.GetExtension(path).ToLowerInvariant();
            if (FileExtensions.StringToType.TryGetValue(extension, out var fileExtension) || Others.TryGetValue(extension, out fileExtension))
            {
                return fileExtension;
            }

            return FileExtension.Unknown;
        }

        public DateTime? GetLastWriteTime(string path)
        {
            return File.Exists(path) ? File.GetLastWriteTime(path) : (DateTime?)null;
        }

        public byte[] LoadBinaryFile(string path)
        {
            return File.ReadAllBytes(path);
        }

        public string LoadTextFile(string path)
        {
            return File.ReadAllText(path);
        }

        public void SaveBinaryFile(string path, byte[] data)
        {
            CreateFolderOf(path);
            File.WriteAllBytes(path, data);
        }

        public void SaveTextFile(string path, string text)
        {
            CreateFolderOf(path);
            File.WriteAllText(path, text);
        }

        private static void CreateFolderOf(string path)
        {
            var folder = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
        }
    }
}
