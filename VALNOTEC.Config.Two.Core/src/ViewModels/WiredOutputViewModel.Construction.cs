/*
 * Builds the wired output view model. It stores the memory map service and sets the list group to
 * the wired output group. It creates the section headers and every editable row with its label,
 * and gives fixed choice lists only to the type row and the remote reaction time row. Last it
 * builds the groups, wires the row actions and subscribes to partition changes.
 */
using System.Collections.Generic;
using Application.Core.DataContext;
using Application.Core.Domain.Outputs;
using Application.Core.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Messages;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
	public partial class WiredOutputViewModel
	{
		/// <summary>
		/// Builds the rows empty; Initialize loads them from the output. The duration list of the
		/// local picker is filled by Initialize and ViewAppearing, because its first entry depends
		/// on the selected type.
		/// </summary>
		public WiredOutputViewModel(IDataContext context, IMemoryMapService memoryMapService) : base(context)
		{
			_memoryMapService = memoryMapService;

			Group = new ModelGroup
			{
				GroupId = (long) GroupType.WiredOutput,
				GroupTitle = Functions.EnumDescriptionToString(GroupType.WiredOutput)
			};
			CheckIfDoesntContainZoneNumber();

			GeneralOptionsGroup = new GroupListItemModel { Text = Resource.Details };
			EmergencyButtonsGroup = new GroupListItemModel { Text = Resource.EmergencyButtons };
			// Read once from the current device's support flags. The three emergency button rows
			// below are created either way, and only the visibility of their group follows this
			// flag.
			EmergencyButtonsGroupIsVisible = _context.CurrentContext.Properties.Support.EmergencyButtons;

			_name = new TextListItemModel(31)
			{
				Text = Resource.Name
			};

			// No output numbers are set here, so this list stays empty until it is filled after
			// construction.
			_outputNumber = new ComboBoxListItemModel
			{
				Text = Resource.OutputNumber
			};

			// These choices are fixed and shown in this order, from Unused first to Empty last.
			_type = new ComboBoxListItemModel
			{
				Text = Resource.Type,
				ComboBoxItems = new List<object>
				{
					OutputType.Unused,
					OutputType.Alarm,
					OutputType.InternalSiren,
					OutputType.Screamer,
					OutputType.Remote,
					OutputType.FireRelay,
					OutputType.Turret,
					OutputType.EXRule,
					OutputType.Empty
				}
			};

			// This row gets no choice list here, unlike the Remote variant below, which has a
			// fixed list.
			_reactionTime = new ComboBoxTimeItemModel
			{
				Text = Resource.Reaction_time,
				CustomValueType = TimeValue.TimeType.Seconds
			};

			// Used instead of _reactionTime while the type is Remote, so it has no ALWAYS entry.
			_remoteReactionTime = new ComboBoxTimeItemModel
			{
				Text = Resource.Reaction_time,
				IsVisible = false,
				ComboBoxItems = new List<object>
				{
					TimeElement._1s,
					TimeElement._3s,
					TimeElement._4s,
					TimeElement._5s,
					TimeElement._6s,
					TimeElement._7s,
					TimeElement._8s,
					TimeElement._9s,
					TimeElement._10s,
					TimeElement._15s,
					TimeElement._30s,
					TimeElement._1m,
					TimeElement._5m,
					TimeElement._10m,
					TimeElement._30m
				},
				CustomValueType = TimeValue.TimeType.Seconds
			};

			_isEmergencyButtonFire = new CheckableWithIconListItemModel
			{
				Text = Resource.EmergencyButtonFire
			};

			_isEmergencyButtonHelp = new CheckableWithIconListItemModel
			{
				Text = Resource.EmergencyButtonHelp
			};

			_isEmergencyButtonPanic = new CheckableWithIconListItemModel
			{
				Text = Resource.EmergencyButtonPanic
			};

			// Runs only after every row field is assigned, so InitializeGroups and AddActions
			// never meet a row that is still null.
			InitializeGroups();
			AddActions();
			// MvvmCross messenger subscriptions last only as long as their token is referenced, so
			// the token is kept in _subscriptionTokens. PartitionsChanged then runs on each
			// PartitionsChangedMessage.
			_subscriptionTokens.Add(_messenger.Subscribe<PartitionsChangedMessage>(PartitionsChanged));
		}
	}
}
