using System.Collections.Generic;
using System.Linq;
using Application.Core.DataContext;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Models.MenuModels;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using VALNOTEC.Config.Two.Core.Utils;
using VALNOTEC.Config.Two.Core.ViewModels.ConfigurationViewModels;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
	/// <summary>
	/// Start screen with one button each for creating, opening and reading a configuration.
	/// </summary>
	public class StartViewModel : BaseViewModel
	{
		#region Variable

		private IEnumerable<StartViewButtonModel> _startButtons;

		private readonly IDataContext _context;
		private readonly MainViewModel _mainViewModel;

		#endregion

		#region Property

		public IEnumerable<StartViewButtonModel> StartButtons
		{
			get => _startButtons;
			set => SetProperty(ref _startButtons, value);
		}
	
		public string LogoImageName { get; }

		#endregion
	
		public StartViewModel(MainViewModel mainViewModel, IDataContext context)
		{
			_mainViewModel = mainViewModel;
			_context = context;

			LogoImageName = "VALNOTECConfig2_Horizontal";
		
			InitializeButtons();
		}
	
		#region BaseViewModel

		public override string Title { get; set; } = Constants.AppName;

		#endregion

		#region Method
	
		/// <summary>
		/// Each button names the view model type that StartButtonCommand searches for among the
		/// right menu items.
		/// </summary>
		private void InitializeButtons()
		{
			StartButtons = new List<StartViewButtonModel>
			{
				new StartViewButtonModel
				{
					RightMenuModel = typeof(NewConfigurationViewModel), 
					IconName = "Plus", 
					Text = Resource.NewConfiguration
				},
				new StartViewButtonModel
				{
					RightMenuModel = typeof(IOpenConfigurationViewModel), 
					IconName = "FolderDownload", 
					Text = Resource.OpenDots
				},
				
				new StartViewButtonModel
				{
					RightMenuModel = typeof(ReadConfigurationViewModel), 
					IconName = "ArrowCollapseDown", 
					Text = Resource.ReadConfiguration
				}
			};
		}

		public void StartButtonCommand(StartViewButtonModel selectedButton)
		{
			// Items with null Content are skipped. IsInstanceOfType also matches interface types
			// such as IOpenConfigurationViewModel. First throws if no item's content matches the
			// button's type.
			var menuItem = _mainViewModel.RightMenuModelsDevice
				.Where(b => b.Content != null)
				.First(b => selectedButton.RightMenuModel.IsInstanceOfType(b.Content));

			_mainViewModel.SetContentCommand(menuItem);
		}

		#endregion
	}    
}
