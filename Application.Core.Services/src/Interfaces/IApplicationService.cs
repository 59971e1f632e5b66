namespace Application.Core.Services
{
    /// <summary>
    /// Facts about the running application and its main loop.
    /// </summary>
    public interface IApplicationService
    {
        string GetVerion();
        void DoEvents();
    }
}
