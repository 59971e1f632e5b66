using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.Connection;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Models;
using Application.Core.Resources;

namespace VALNOTEC.Config.Two.Core.ViewModels.AddConnectionViewModels
{
    public abstract class AddConnectionBaseViewModel : BaseDialogViewModel<object, ConnectionBase>, IAddConnectionViewModel
	{
		#region Variable

		protected const string DefaultAnalyzerName = "primary";

		private IList<ListItemModel> _connectionDefinitionGroup;

		protected readonly TextListItemModel Name;
		public readonly ComboBoxListItemModel Ports;
		public readonly ComboBoxListItemModel InformationPorts;

		protected readonly TextListItemModel GprsIp;
		protected readonly TextListItemModel GprsPort;
		protected readonly TextListItemModel GprsAnalyzerName;

		private bool _isOsmServer;
		protected IConnection EditingConnection;
		private bool _isMiniProg;

		#endregion

		#region Property

		public IList<ListItemModel> ConnectionDefinitionGroup
		{
			get => _connectionDefinitionGroup;
			set => SetProperty(ref _connectionDefinitionGroup, value);
		}

		/// <summary>
		/// Only visible fields count, so hidden fields with invalid or empty values never block
		/// adding.
		/// </summary>
		public bool CanAdd => !_connectionDefinitionGroup.Any(e => e.IsVisible && !e.Validates);

		public bool IsOsmServer
		{
			get => _isOsmServer;
			set
			{
				// ResetAllButtons sets both flags to false through the else branches, so it does
				// not recurse. It must run before the flag is set to true, or it would clear the
				// flag again.
				if (value)
				{
					ResetAllButtons();

					SetProperty(ref _isOsmServer, true);
					OnOsmServerSelected();
				}
				else
					SetProperty(ref _isOsmServer, false);
			}
		}
		
		public bool IsMiniProg
		{
			get => _isMiniProg;
			set
			{
				if (value)
				{
					ResetAllButtons();
                
					SetProperty(ref _isMiniProg, true);
					OnMiniProgSelected();
				}
				else
					SetProperty(ref _isMiniProg, false);
			}
		}

		#endregion

		protected AddConnectionBaseViewModel()
		{
			Name = new TextListItemModel(100)
			{
				Text = Resource.Name, 
				Hint = Resource.EnterName,
				IsVisible = true,
				ValueRegexAction = e => !string.IsNullOrEmpty(e)
			};
			
			Ports = new ComboBoxListItemModel
			{
				Text = Resource.Port,
				IsVisible = true,
				EmptyListText = Resource.NoPorts
			};
			
			InformationPorts = new ComboBoxListItemModel
			{
				Text = Resource.InformationPort,
				Info = Resource.DeviceState,
				EmptyListText = Resource.NoPorts,
				IsVisible = true
			};
			
			GprsIp = new TextListItemModel(64)
			{
				Text = Resource.Ip, 
				Hint = Resource.AddressIPHint,
				IsVisible = true,
				ValueRegexAction = e => !string.IsNullOrEmpty(e)
			};
			GprsPort = new TextListItemModel(16)
			{
				Text = Resource.Port, 
				Hint = Resource.PortNumberHint,
				IsVisible = true,
				ValueRegexAction = e => !string.IsNullOrEmpty(e)
			};
			GprsAnalyzerName = new TextListItemModel(32)
			{
				Text = Resource.AnalyzerName, 
				Hint = Resource.AnalyzerNameHint,
				IsVisible = true,
				ValueRegexAction = e => !string.IsNullOrEmpty(e)
			};
			
			InitializeGroups();
			
			AddActions();
		}
		
		#region BaseDialogViewModel

		public override void Prepare(object obj)
		{
			// A ConnectionType starts add mode and an IConnection starts edit mode. Any other
			// argument leaves the dialog unchanged. PcProg matches no case, so no type gets
			// selected.
			if (obj is ConnectionType connectionType)
			{
				EditingConnection = null;
				Title = Resource.AddConnection;

				switch (connectionType)
				{
					case ConnectionType.MiniProg: 
						IsMiniProg = true;
						break;
					
					case ConnectionType.OsmServer:
						IsOsmServer = true; 
						break;
				}
				
			}
			else if (obj is IConnection connection)
			{
				EditingConnection = connection;
				Title = Resource.EditConnection;
				
				if (connection is OsmConnection osmConnection)
				{
					// Set before the values are copied, because selecting the server type clears
					// every text field.
					IsOsmServer = true;
					GprsIp.Value = osmConnection.IP;
					GprsAnalyzerName.Value = osmConnection.AnalyzerName;
					GprsPort.Value = osmConnection.Port;
					Name.Value = osmConnection.Name;
				}
			}
		}

		/// <summary>
		/// Only an OSM server selection builds a connection. Otherwise the dialog closes with null
		/// unless a subclass overrides this.
		/// </summary>
		public virtual async void AddConnectionCommand()
		{
			ConnectionBase resultConnection = null;
			if (IsOsmServer)
				resultConnection = new OsmConnection {AnalyzerName = GprsAnalyzerName.Value, IP = GprsIp.Value, Port = GprsPort.Value, Name = Name.Value};

			await base.CloseCommand(resultConnection);
		}

		#endregion

		#region Method
		
		protected virtual void ResetAllButtons()
		{
			Name.Value = string.Empty;
			GprsIp.Value = string.Empty;
			GprsPort.Value = string.Empty;
			GprsAnalyzerName.Value = string.Empty;
			
			IsOsmServer = false;
			IsMiniProg = false;
		}
		
		/// <summary>
		/// Ports show for every type except OsmServer. InformationPorts is first hidden with Ports,
		/// then its final visibility is set for PcProg only. The three server fields show only for
		/// OsmServer.
		/// </summary>
		protected void SetupControls(ConnectionType connectionType)
		{
			var isOsmServer = connectionType == ConnectionType.OsmServer;

			InformationPorts.IsVisible = !isOsmServer;
			Ports.IsVisible = !isOsmServer;

			if (Ports.IsVisible)
			{
				Ports.Text = connectionType == ConnectionType.SpProg ? Resource.ConfigurationPort : Resource.Port;
				// Port options are filled only while the combo box is visible.
				SetPortComboBoxCollection(Ports);
			}
			
			InformationPorts.IsVisible = connectionType == ConnectionType.SpProg;

			if (InformationPorts.IsVisible) 
				SetPortComboBoxCollection(InformationPorts);

			GprsIp.IsVisible = isOsmServer;
			GprsPort.IsVisible = isOsmServer;
			GprsAnalyzerName.IsVisible = isOsmServer;

			// Raised because the list instance itself does not change when its items' visibility
			// changes.
			RaisePropertyChanged(() => ConnectionDefinitionGroup);
		}

		/// <summary>
		/// Hook for subclasses to fill the port options. The base leaves the list as it is.
		/// </summary>
		protected virtual void SetPortComboBoxCollection(ComboBoxListItemModel ports) { }
		
		private void InitializeGroups()
		{
			// Holds every field for all connection types. Visibility decides which ones are shown
			// and checked.
			ConnectionDefinitionGroup = new List<ListItemModel>
			{
				Name, Ports, InformationPorts, GprsIp, GprsPort, GprsAnalyzerName
			};
		}

		/// <summary>
		/// Handlers are appended with +, which keeps existing ChangeStateAction delegates. Any
		/// field change then re-evaluates CanAdd.
		/// </summary>
		private void AddActions()
		{
			Name.ChangeStateAction = Name.ChangeStateAction + (() => RaisePropertyChanged(() => CanAdd));
			Ports.ChangeStateAction = Ports.ChangeStateAction + (() => RaisePropertyChanged(() => CanAdd));
			InformationPorts.ChangeStateAction = InformationPorts.ChangeStateAction + (() => RaisePropertyChanged(() => CanAdd));
			GprsIp.ChangeStateAction = GprsIp.ChangeStateAction + (() => RaisePropertyChanged(() => CanAdd));
			GprsPort.ChangeStateAction = GprsPort.ChangeStateAction + (() => RaisePropertyChanged(() => CanAdd));
			GprsAnalyzerName.ChangeStateAction = GprsAnalyzerName.ChangeStateAction + (() => RaisePropertyChanged(() => CanAdd));
		}

		#region Command
		
		public void OsmServerSelectedCommand()
		{
			IsOsmServer = true;
		}

		public void MiniProgSelectedCommand()
		{
			IsMiniProg = true;
		}

		#endregion

		private void OnOsmServerSelected()
		{
			SetupControls(ConnectionType.OsmServer);
		}
		
		private void OnMiniProgSelected()
		{
			SetupControls(ConnectionType.MiniProg);
		}

		#endregion
	}
}
