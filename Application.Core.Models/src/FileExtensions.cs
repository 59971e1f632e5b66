using System.Collections.Generic;
using System.Linq;

namespace Application.Core.Models
{
    /// <summary>
    /// The extension of each FileExtension, lower case and with its leading dot, as
    /// FileInfo.Extension gives it, and the reverse map.
    /// </summary>
    public static class FileExtensions
    {
        public static readonly Dictionary<FileExtension, string> TypeToString = new Dictionary<FileExtension, string>
        {
            { FileExtension.Cpx, ".emi" },
            { FileExtension.Xml, ".xml" },
            { FileExtension.Json, ".json" },
            { FileExtension.cfguw, ".cfguw" },
            { FileExtension.EFIZ, ".efi" },
            { FileExtension.Firmware, ".efi2" },
            { FileExtension.Srec, ".srec" },
            { FileExtension.AEufw, ".aeufw" },
            { FileExtension.SmartHomeEufw, ".sheufw" },
            { FileExtension.CSV, ".csv" },
            { FileExtension.LOG, ".elg" },
            { FileExtension.Bmp, ".bmp" },
            { FileExtension.Png, ".png" }
        };

        public static readonly Dictionary<string, FileExtension> StringToType = TypeToString.ToDictionary(pair => pair.Value, pair => pair.Key);
    }
}
