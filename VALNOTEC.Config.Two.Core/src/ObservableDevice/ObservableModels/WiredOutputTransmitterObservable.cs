using System.Collections.Generic;
using VALNOTEC.Config.Two.Core.Models;
using VALNOTEC.Config.Two.Core.Models.ListModels;
using Application.Core.Domain.Device;
using Application.Core.Domain.Outputs;
using Application.Core.Factories;
using Application.Core.Interfaces;
using MvvmCross.ViewModels;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels
{
    /// <summary>
    /// Bindable copy of a wired output. The copying constructor gives it new lists and a new
    /// dictionary, so edits here stay out of the source output.
    /// </summary>
    public class WiredOutputTransmitterObservable : MvxNotifyPropertyChanged, IListItem, ITransmitterWiredOutput
    {
        private ushort _id;
        private IDictionary<short, bool> _partitions;
        private IList<ListItemPartitionModel> _partitionInfo;
        private uint _reactionTime;
        private bool _activateWhenMobileDataWatchdog;
        private bool _activateWhenMobileNetworkWatchdog;
        private bool _activateWhenWifiDataWatchdog;
        private bool _activateWhenEthernetWatchdog;
        private bool _activateWhenNoConnectionToServer;
        private bool _activateWhenNoGsmSignal;
        private bool _activateWhenNoWifiSignal;
        private IList<string> _activatePhoneNumbers;

        private readonly IDevice _device;

        public virtual ushort Id
        {
            get { return _id; }
            set
            {
                SetProperty(ref _id, value);
                // DisplayName depends on Id, so it is refreshed with it.
                RaisePropertyChanged(() => DisplayName);
            }
        }

        public IDictionary<short, bool> Partitions
        {
            get { return _partitions; }
            set
            {
                SetProperty(ref _partitions, value);
            }
        }

        public IList<ListItemPartitionModel> PartitionInfo
        {
            get { return _partitionInfo; }
            set
            {
                SetProperty(ref _partitionInfo, value);
            }
        }

        public uint ReactionTime
        {
            get { return _reactionTime; }
            set
            {
                SetProperty(ref _reactionTime, value);
            }
        }

        public bool ActivateWhenMobileDataWatchdog
        {
            get { return _activateWhenMobileDataWatchdog; }
            set
            {
                SetProperty(ref _activateWhenMobileDataWatchdog, value);
            }
        }

        public bool ActivateWhenMobileNetworkWatchdog
        {
            get { return _activateWhenMobileNetworkWatchdog; }
            set
            {
                SetProperty(ref _activateWhenMobileNetworkWatchdog, value);
            }
        }

        public bool ActivateWhenWifiDataWatchdog
        {
            get { return _activateWhenWifiDataWatchdog; }
            set
            {
                SetProperty(ref _activateWhenWifiDataWatchdog, value);
            }
        }

        public bool ActivateWhenEthernetWatchdog
        {
            get { return _activateWhenEthernetWatchdog; }
            set
            {
                SetProperty(ref _activateWhenEthernetWatchdog, value);
            }
        }

        public bool ActivateWhenNoConnectionToServer
        {
            get { return _activateWhenNoConnectionToServer; }
            set
            {
                SetProperty(ref _activateWhenNoConnectionToServer, value);
            }
        }

        public bool ActivateWhenNoGsmSignal
        {
            get { return _activateWhenNoGsmSignal; }
            set
            {
                SetProperty(ref _activateWhenNoGsmSignal, value);
            }
        }

        public bool ActivateWhenNoWifiSignal
        {
            get { return _activateWhenNoWifiSignal; }
            set
            {
                SetProperty(ref _activateWhenNoWifiSignal, value);
            }
        }

        public IList<string> ActivatePhoneNumbers
        {
            get { return _activatePhoneNumbers; }
            set
            {
                SetProperty(ref _activatePhoneNumbers, value);
            }
        }

        public bool IsActivePhoneNumber
        {
            // This is true when at least one phone number is set. The parameterless constructor
            // makes sure the list exists.
            get { return _activatePhoneNumbers.Count > 0; }
        }

        public virtual string DisplayName
        {
            // This needs _device to implement IOutputFormattingDevice. Only the copying
            // constructor assigns _device.
            get { return (_device as IOutputFormattingDevice).FormatOutputName(this); }
        }

        public virtual string DisplayNameShort
        {
            get { return (_device as IOutputFormattingDevice).FormatOutputNameShort(this); }
        }

        public string IconResourceName
        {
            get { return "Out"; }
        }

        private IList<ActiveOutputByInputStates> _activeOutputByInputStates;
        public IList<ActiveOutputByInputStates> ActiveOutputByInputStates
        {
            get { return _activeOutputByInputStates; }
            set { SetProperty(ref _activeOutputByInputStates, value); }
        }

        public override string ToString()
        {
            return DisplayName;
        }
        
        /// <summary>
        /// Collections start out empty rather than null, so Count and the copy constructors have
        /// something to work on.
        /// </summary>
        public WiredOutputTransmitterObservable()
        {
            Partitions = new Dictionary<short, bool>();
            ActivatePhoneNumbers = new List<string>();
            ActiveOutputByInputStates = new List<ActiveOutputByInputStates>();
        }

        public WiredOutputTransmitterObservable(IDevice device, ITransmitterWiredOutput output)
            :this()
        {
            Id = output.Id;
            // This creates a new dictionary with the same entries, so edits to partitions stay
            // local.
            Partitions = new Dictionary<short, bool>(output.Partitions);
            ReactionTime = output.ReactionTime;
            ActivateWhenMobileNetworkWatchdog = output.ActivateWhenMobileNetworkWatchdog;
            ActivateWhenMobileDataWatchdog = output.ActivateWhenMobileDataWatchdog;
            ActivateWhenEthernetWatchdog = output.ActivateWhenEthernetWatchdog;
            ActivateWhenNoGsmSignal = output.ActivateWhenNoGsmSignal;
            ActivateWhenNoConnectionToServer = output.ActivateWhenNoConnectionToServer;
            // This makes a new list, but the strings in it are the same instances as in the
            // source.
            ActivatePhoneNumbers = new List<string>(output.ActivatePhoneNumbers);
            ActivateWhenWifiDataWatchdog = output.ActivateWhenWifiDataWatchdog;
            ActivateWhenNoWifiSignal = output.ActivateWhenNoWifiSignal;
            // This copy is shallow: the list is new, but its ActiveOutputByInputStates items are
            // shared with the source output.
            ActiveOutputByInputStates = new List<ActiveOutputByInputStates>(output.ActiveOutputByInputStates);
            _device = device;
        }

        public object Clone()
        {
            // The factory turns this observable back into a wired output object.
            return OutputFactory.GetTransmitterWiredOutput(this);
        }
    }
}
