/*
 * Wraps one wired input (zone) as a bindable object and serves as the base class for wireless
 * inputs. Setters store values and raise notices for the text computed from them: Id and Name for
 * the two display names, Mode for DisplayMode, and ResponseType and Delay for ResponseTypeInfo.
 * The parameterless constructor resolves the data context from the MvvmCross container and creates
 * empty collections. The copy constructor chains to it and then copies fields from an ICpxInput.
 * AddOrUpdateSection keeps one section per type, and Clone turns the object back into a domain
 * input through InputFactory.
 */
using System.Collections.Generic;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.Partitions;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Factories;
using Application.Core.Models;
using Application.Core.Resources;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Models;
using VALNOTEC.Config.Two.Core.Models.ListModels;
using MvvmCross.ViewModels;
using System.Linq;
using Application.Core.Interfaces;
using VALNOTEC.Config.Two.Core.ViewModels;
using MvvmCross;
using Application.Core.DataContext;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels
{
    public class CpxWiredInputObservable : MvxNotifyPropertyChanged, ICpxInput, IListItem, IPartitionDisplayer, IGroupedModel
    {

        private short _id;
        private string _name;
        private InputMode _mode;
        private InputResponseType _responseType;
        private bool _isInterlocking;
        private byte _interlockingDisruptions;
        private uint _sensitivity;
        private bool _isInterlockingPermanent;
        private bool _isInterlockingAfterTimeForExit;
        private uint _delay;
        private bool _isAlarmAfterTimeForExit;
        private bool _isIgnoreDuringArming;
        private bool _isChime;
        private IDictionary<short, bool> _partitions;
        private IList<ListItemPartitionModel> _partitionInfo;
        private bool _isLocked;

        /// <summary>
        /// Resolved once in the parameterless constructor, which every constructor reaches, so
        /// SupportNamedLines can always read the current device's properties.
        /// </summary>
        protected readonly IDataContext _context;

        public short Id
        {
            get => _id;
            set
            {
                SetProperty(ref _id, value);
                RaisePropertyChanged(() => DisplayName);
                RaisePropertyChanged(() => DisplayNameWithNumber);
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                SetProperty(ref _name, value);
                RaisePropertyChanged(() => DisplayName);
                RaisePropertyChanged(() => DisplayNameWithNumber);
            }
        }

        public InputMode Mode
        {
            get => _mode;
            set
            {
                SetProperty(ref _mode, value);
                RaisePropertyChanged(() => DisplayMode);
            }
        }

        /// <summary>
        /// Starts from Functions.EnumDescriptionToString of the mode. For CombinedDoorContacts it
        /// appends a letter chosen by Id: Id 3 gives the text plus " A", and Id 8 gives " B".
        /// </summary>
        public string DisplayMode
        {
            get
            {
                var mode = Functions.EnumDescriptionToString(Mode);
                if (Mode == InputMode.TEOL) mode += Id < 8 ? " A" : " B";
                return mode;
            }
        }

        public InputResponseType ResponseType
        {
            get => _responseType;
            set
            {
                SetProperty(ref _responseType, value);
                RaisePropertyChanged(() => ResponseTypeInfo);
            }
        }

        public bool IsInterlocking
        {
            get => _isInterlocking;
            set => SetProperty(ref _isInterlocking, value);
        }

        public byte InterlockingDisruptions
        {
            get => _interlockingDisruptions;
            set => SetProperty(ref _interlockingDisruptions, value);
        }

        public uint Sensitivity
        {
            get => _sensitivity;
            set => SetProperty(ref _sensitivity, value);
        }

        public bool IsInterlockingPermanent
        {
            get => _isInterlockingPermanent;
            set => SetProperty(ref _isInterlockingPermanent, value);
        }

        public bool IsInterlockingAfterTimeForExit
        {
            get => _isInterlockingAfterTimeForExit;
            set => SetProperty(ref _isInterlockingAfterTimeForExit, value);
        }

        public uint Delay
        {
            get => _delay;
            set
            {
                SetProperty(ref _delay, value);
                RaisePropertyChanged(() => ResponseTypeInfo);
            }
        }

        public bool IsAlarmAfterTimeForExit
        {
            get => _isAlarmAfterTimeForExit;
            set => SetProperty(ref _isAlarmAfterTimeForExit, value);
        }

        public bool IsIgnoreDuringArming
        {
            get => _isIgnoreDuringArming;
            set => SetProperty(ref _isIgnoreDuringArming, value);
        }

        public bool IsChime
        {
            get => _isChime;
            set => SetProperty(ref _isChime, value);
        }

        /// <summary>
        /// Keyed by short ids with a flag for each. The copy constructor stores a new dictionary
        /// built from the source's, so adding or changing entries here leaves the source's
        /// dictionary unchanged.
        /// </summary>
        public IDictionary<short, bool> Partitions
        {
            get => _partitions;
            set => SetProperty(ref _partitions, value);
        }

        public IList<ListItemPartitionModel> PartitionInfo
        {
            get => _partitionInfo;
            set => SetProperty(ref _partitionInfo, value);
        }

        public bool IsLocked
        {
            get => _isLocked;
            set => SetProperty(ref _isLocked, value);
        }

        /// <summary>
        /// Read anew on each access from the data context's current device, so the numbered name
        /// follows whichever device is current.
        /// </summary>
        public bool SupportNamedLines => _context.CurrentContext.Properties.Support.NamedLines;

        public virtual string IconResourceName => "In";

        /// <summary>
        /// A null or blank name is replaced by the input template filled with the one-based number;
        /// for example, Id 4 fills the template with 5.
        /// </summary>
        public string DisplayName =>
            !string.IsNullOrEmpty(Name?.Trim()) 
                ? Name 
                : string.Format(Resource.InputDefaultNameTemplate, (Id + 1));

        /// <summary>
        /// Without named-line support, Id 4 gives "5. " plus DisplayName. With it, Id + 1 is cast
        /// to the NamedLine enum, and string.Format writes that member's name, or the plain number
        /// when no member has that value.
        /// </summary>
        public string DisplayNameWithNumber
        {
            get
            {
                if (!SupportNamedLines)
                {
                    return string.Format("{0}. {1}", Id + 1, DisplayName);
                }
                return string.Format("{0}. {1}", (NamedLine)(Id + 1), DisplayName);
            }
        }

        public override string ToString()
        {
            return DisplayNameWithNumber;
        }

        /// <summary>
        /// Возвращает информацию о типе задержек, не путать с интерлокинг
        /// </summary>
        public string ResponseTypeInfo
        {
            get
            {
                // The delay only becomes part of the text when the response type is marked as
                // delayed; otherwise the result is the localized type name alone.
                var isResponseDelayed = _responseType.GetAttributeDelayed();
                
                //Резолвим локализацию через ресурсы
                var typeNameStr = Resource.ResourceManager.GetString(_responseType.GetAttributeDescription());
                var typeInfoString = typeNameStr;

                if (isResponseDelayed)
                {
                    // Splits the delay, held in seconds, into whole minutes and remaining seconds:
                    // 125 gives 2 and 5, 120 gives 2 and 0, and 45 gives 0 and 45.
                    var minutes = (int)System.Math.Floor(_delay / 60D);
                    var seconds = (int)(_delay % 60D);
                    //Т.к. сообщения с суффиксами пола будут искажаться в других языках, ставим конкретные значения в ресурсы
                    var delayMinutesString = minutes > 0 ? $"{minutes} {Resource.UnitMinute} " : string.Empty;
                    var delaySecondsString = seconds > 0 ? $"{seconds} {Resource.UnitSecond}" : string.Empty;

                    // A zero part becomes an empty string, and the minutes part carries its own
                    // trailing space. So 120 fills only the minutes slot, 45 fills only the
                    // seconds slot, and a delay of 0 leaves both slots empty.
                    typeInfoString = string.Format(Resource.ResponseTypeDelayedTemplate, typeNameStr, delayMinutesString,
                        delaySecondsString);
                }

                return typeInfoString;
            }
        }

        /// <summary>
        /// Starts empty and is only filled through AddOrUpdateSection or by replacing the
        /// collection; the copy constructor does not copy sections from the source.
        /// </summary>
        public ICollection<SectionValue> SnapLSections { get; set; } = new List<SectionValue>();
        /// <summary>
        /// Each instance creates its own ModelGroup, so changing one input's group leaves every
        /// other input's group unchanged.
        /// </summary>
        public ModelGroup Group { get; set; } = new ModelGroup()
        {
            GroupId = (long)GroupType.DevicesWithZones,
            GroupTitle = GroupType.DevicesWithZones.EnumDescriptionToString()
        };

        public CpxWiredInputObservable()
        {
            _context = Mvx.IoCProvider.Resolve<IDataContext>();
            Partitions = new Dictionary<short, bool>();
            SnapLSections = new List<SectionValue>();
        }

        /// <summary>
        /// Chaining to the parameterless constructor first resolves the context and creates empty
        /// collections. SnapLSections, PartitionInfo and IsLocked are not copied and keep their
        /// defaults.
        /// </summary>
        public CpxWiredInputObservable(ICpxInput input):this()
        {
            Id = input.Id;
            Name = Functions.StringClone(input.Name);
            Mode = input.Mode;
            ResponseType = input.ResponseType;
            IsInterlocking = input.IsInterlocking;
            InterlockingDisruptions = input.InterlockingDisruptions;
            Sensitivity = input.Sensitivity;
            IsInterlockingPermanent = input.IsInterlockingPermanent;
            IsInterlockingAfterTimeForExit = input.IsInterlockingAfterTimeForExit;
            Delay = input.Delay;
            IsAlarmAfterTimeForExit = input.IsAlarmAfterTimeForExit;
            IsIgnoreDuringArming = input.IsIgnoreDuringArming;
            IsChime = input.IsChime;
            Partitions = new Dictionary<short, bool>(input.Partitions);
        }

        /// <summary>
        /// Matches by section Type. An existing match is updated in place with CopyFrom, keeping
        /// its instance; otherwise the given section itself is added. This keeps one section per
        /// type as long as sections are added only here.
        /// </summary>
        public void AddOrUpdateSection(SectionValue section)
        {
            if (SnapLSections.Any(s => s.Type == section.Type))
            {
                SnapLSections.First(s => s.Type == section.Type).CopyFrom(section);
            }
            else
            {
                SnapLSections.Add(section);
            }
        }
        
        /// <summary>
        /// Virtual, so wireless subclasses override it to hand themselves to their own factory
        /// method.
        /// </summary>
        public virtual object Clone()
        {
            return InputFactory.GetCpxWiredInput(this);
        }
    }
}
