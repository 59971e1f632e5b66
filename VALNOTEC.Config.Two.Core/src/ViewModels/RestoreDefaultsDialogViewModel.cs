using Application.Core.MvvmApp.Navigation;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using VALNOTEC.Config.Two.Core.Services.ConfigurationService;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using System;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
	public class RestoreDefaultsDialogViewModel : BaseDialogViewModel<bool, bool>
	{
		private string _confirmationMessage;
		public string ConfirmationMessage
		{
			get => _confirmationMessage;
			set => SetProperty(ref _confirmationMessage, value);
		}

		public override void Prepare(bool param = false)
		{}

		/// <summary>
		/// Closing with true is the only place in this dialog that returns a confirmed result.
		/// </summary>
		public async void RestoreCommand()
		{
			await CloseCommand(true);
		}
	}
}
