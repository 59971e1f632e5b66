using Application.Core.Models;
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Desktop.Messages
{
    /// <summary>
    /// Carries the raw startup arguments together with the file extension they should be read as.
    /// </summary>
    public class LoadConfigFromArgsMessage : MvxMessage
    {
        public string[] StartupArgs { get; }
        public FileExtension FileExtension { get; }

        public LoadConfigFromArgsMessage(object sender, string[] args, FileExtension fileExtension)
            : base(sender)
        {
            this.StartupArgs = args;
            this.FileExtension = fileExtension;
        }
    }
}
