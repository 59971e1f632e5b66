namespace Application.Core.Services
{
    /// <summary>
    /// Gives the data shipped with the application: blank configurations and event lists.
    /// </summary>
    public interface IAssetsService
    {
        void SetAssetManager(object assetManager);
        byte[] GetFileAssets(string assetName);
        string GetFileTextAssets(string assetName);
        string GetResourceTextAssets(string assetName);
    }
}
