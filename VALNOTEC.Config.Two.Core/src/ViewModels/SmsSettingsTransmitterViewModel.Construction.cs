using System.Collections.Generic;
using Application.Core.DataContext;
using Application.Core.Domain.Sms;
using Application.Core.Models;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.Resources;
using Application.Core.Services;
using MvvmCross.Plugin.Messenger;
using VALNOTEC.Config.Two.Core.Messages;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
	public partial class SmsSettingsTransmitterViewModel
	{
		/// <summary>
		/// Builds the groups and their controls empty and places the controls once. Every
		/// configuration starts from new lists and an empty status tree, because the loaders in
		/// Initialize append to them.
		/// </summary>
		public SmsSettingsTransmitterViewModel(IMemoryMapService memoryMapService, IDataContext context)
		{
			_memoryMapService = memoryMapService;
			_context = context;
			_comboBoxesWithActions = new List<ComboBoxListItemModel>();

			OptionsGroup = new GroupListItemModel { Text = Resource.Common };
			StatusMessagesGroup = new GroupListItemModel { Text = Resource.Status };
			ValidityPeriodGroup = new GroupListItemModel { Text = Resource.SmsValidityPeriod };
			LimitsGroup = new GroupListItemModel { Text = Resource.SmsLimits };

			// The three transmitter choices; InitializeAuthorizedNumbers selects one of them.
			_restrictionKind = new ComboBoxListItemModel
			{
				Text = Resource.AcceptSmsCommandsFrom,
				ComboBoxItems = new List<object>
				{
					RestrictionKind.AcceptAnyNumbers,
					RestrictionKind.OnlyAcceptFromAuthorized,
					RestrictionKind.DoNotAcceptFromAnyone
				}
			};

			_testsSentToServerPeriodically = new ComboBoxListItemModel
			{
				Text = Resource.CyclicTestsSentToServer,
				ComboBoxItems = SmsPeriodItems()
			};
			_eventsSentToServerPeriod = new ComboBoxListItemModel
			{
				Text = Resource.EventsSentToServer,
				ComboBoxItems = SmsPeriodItems()
			};
			_eventsSentToUserPeriod = new ComboBoxListItemModel
			{
				Text = Resource.EventsSentToUsers,
				ComboBoxItems = SmsPeriodItems()
			};
			_answersForSMSCommandsPeriod = new ComboBoxListItemModel
			{
				Text = Resource.AnswersToSmsCommands,
				ComboBoxItems = SmsPeriodItems()
			};

			_isLimits = new CheckableListItemModel
			{
				Text = Resource.LimitNumberOfSentSms
			};
			_maxQuantity = new SliderListItemModel
			{
				Text = Resource.MaximumNumberOfSms,
				Min = 1,
				Max = 1000,
				LargeChange = 10
			};
			// Counted in minutes, the unit InitializeLimitsGroup loads and UpdateContextLimitsGroups
			// writes. Presets only: a stored time that is none of them loads as the first one.
			_counterReset = new ComboBoxTimeItemModel
			{
				Text = Resource.SmsCounterResetPeriod,
				ComboBoxItems = new List<object>
				{
					TimeElement.Hour1,
					TimeElement.Hour2,
					TimeElement.Hour4,
					TimeElement.Hour8,
					TimeElement.Hour12,
					TimeElement.Hour24,
					TimeElement.Hour48,
					TimeElement.Hour72,
					TimeElement.Day7
				},
				CustomValueType = TimeValue.TimeType.Minute
			};
			_isCyclicTestsSendToServer = new CheckableListItemModel
			{
				Text = Resource.CyclicTestsSentToServer
			};
			_isEventsSentToServer = new CheckableListItemModel
			{
				Text = Resource.EventsSentToServer
			};
			_isEventsSentToUser = new CheckableListItemModel
			{
				Text = Resource.EventsSentToUsers
			};
			_isAnswersForSMSCommands = new CheckableListItemModel
			{
				Text = Resource.AnswersToSmsCommands
			};

			InitializeGroups();

			_subscriptionTokens.Add(_messenger.Subscribe<NewConfigurationMessage>(message =>
			{
				InitializeCollections();
				Initialize(message);
			}, MvxReference.Strong));
			_subscriptionTokens.Add(_messenger.Subscribe<SearchMessage>(Search, MvxReference.Strong));
			_subscriptionTokens.Add(_messenger.Subscribe<TransmitterLinesChangedMessage>(TransmitterLinesChanged, MvxReference.Strong));
		}

		/// <summary>
		/// A new list of every validity period for each combo, so no two combos share their items.
		/// </summary>
		private static IList<object> SmsPeriodItems()
		{
			return new List<object>
			{
				SmsPeriodType.Minutes5,
				SmsPeriodType.Minutes30,
				SmsPeriodType.Hour1,
				SmsPeriodType.Hours6,
				SmsPeriodType.Hours12,
				SmsPeriodType.Day1,
				SmsPeriodType.Days2,
				SmsPeriodType.Days3,
				SmsPeriodType.Week1,
				SmsPeriodType.Weeks5,
				SmsPeriodType.Maximum
			};
		}
	}
}
