using System.IO;
using System.Linq;
using System.Reflection;

namespace Application.Core.Services
{
    /// <summary>
    /// Data shipped with the application. Resource assets are embedded in the core assembly
    /// (blank configurations as .json, event lists as .xml); the platform supplies the files.
    /// </summary>
    public abstract class AssetsServiceBase : IAssetsService
    {
        private static readonly string[] ResourceExtensions = { string.Empty, ".json", ".xml" };

        public abstract void SetAssetManager(object assetManager);

        public abstract byte[] GetFileAssets(string assetName);

        public abstract string GetFileTextAssets(string assetName);

        /// <summary>
        /// Looks for an embedded resource named after the asset, with or without a .json or .xml
        /// extension; when there is none, the platform's asset file of that name is read.
        /// </summary>
        public string GetResourceTextAssets(string assetName)
        {
            var assembly = typeof(AssetsServiceBase).GetTypeInfo().Assembly;
            var names = assembly.GetManifestResourceNames();

            foreach (var extension in ResourceExtensions)
            {
                var suffix = "." + assetName + extension;
                var resourceName = names.FirstOrDefault(n => n == assetName + extension || n.EndsWith(suffix));
                if (resourceName == null)
                {
                    continue;
                }

                using (var stream = assembly.GetManifestResourceStream(resourceName))
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }

            return GetFileTextAssets(assetName);
        }
    }
}
