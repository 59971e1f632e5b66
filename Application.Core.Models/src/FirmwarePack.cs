using System.Collections.Generic;

namespace Application.Core.Models
{
    /// <summary>
    /// A firmware package: its manifest plus the file contents, keyed by the manifest entries.
    /// </summary>
    public class FirmwarePack
    {
        public FirmwarePackManifest Manifest { get; private set; }

        public IReadOnlyDictionary<FirmwarePackFile, byte[]> FirmwareFiles { get; private set; }

        public FirmwarePack(FirmwarePackManifest manifest, IReadOnlyDictionary<FirmwarePackFile, byte[]> files)
        {
            Manifest = manifest;
            FirmwareFiles = files;
        }

        /// <summary>
        /// The key match ignores case. The first match in dictionary enumeration order wins.
        /// Returns null when no file has the key. A file entry with a null IdReferenceKey throws
        /// here.
        /// </summary>
        public byte[] FirmwareFileDataByReferenceKey(string idReferenceKey)
        {
            foreach (var keyValuePair in FirmwareFiles)
            {
                if (keyValuePair.Key.IdReferenceKey.Equals(idReferenceKey, System.StringComparison.OrdinalIgnoreCase))
                {
                    return keyValuePair.Value;
                }
            }
            return null;
        }

        public override string ToString()
        {
            return $"FirmwarePack: [{Manifest}] ({FirmwareFiles.Count} firmware files)";
        }
    }

    public class FirmwarePackManifest
    {
        public string Version { get; set; }
        public IList<FirmwarePackFamily> Familes { get; set; }

        /// <summary>
        /// Walks families in list order, and the files within each. The first case-insensitive path
        /// match is returned, or null if there is none. Familes, and each family's Files, must not
        /// be null.
        /// </summary>
        public FirmwarePackFile FirmwareFileEntryFromPath(string path)
        {
            foreach (var nextFamily in Familes)
            {
                foreach (var nextFile in nextFamily.Files)
                {
                    if (nextFile.FilePath.Equals(path, System.StringComparison.OrdinalIgnoreCase))
                    {
                        return nextFile;
                    }
                }
            }
            return null;
        }

        public override string ToString()
        {
            // Throws if Familes is null.
            return $"FirmwareManifest v{Version} ({Familes.Count} families)";
        }
    }

    public class FirmwarePackFamily
    {
        public string FamilyType { get; set; }

        public IList<FirmwarePackFile> Files { get; set; }

        public override string ToString()
        {
            return $"FirmwareFamily {FamilyType} ({Files.Count} files)";
        }
    }

    public class FirmwarePackFile
    {
        public string IdReferenceKey { get; set; }
        public string FilePath { get; set; }
        public string FirmwareVersion { get; set; }

        public override string ToString()
        {
            return $"FirmwareFile {IdReferenceKey} ({FirmwareVersion})";
        }
    }
}
