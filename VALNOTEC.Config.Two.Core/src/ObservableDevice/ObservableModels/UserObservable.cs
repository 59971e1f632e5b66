using Application.Core.Domain.Partitions;
using Application.Core.Domain.Users;
using Application.Core.Factories;
using Application.Core.Interfaces;
using Application.Core.Resources;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Models;
using VALNOTEC.Config.Two.Core.Models.ListModels;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels
{
    /// <summary>
    /// Observable copy of a panel user: name, code, category and a per-partition map of arm/disarm
    /// rights.
    /// </summary>
    public class UserObservable : MvxNotifyPropertyChanged, IUser, ICloneable, IListItem, IPartitionDisplayer
    {
        /// <summary>
        /// Shared instance; every caller of GetUnassignedUser receives this same object.
        /// </summary>
        private static readonly UserObservable _unassignedUser = new UserObservable(Application.Core.Factories.UserFactory.GetUnassignedUser(), 0, false);

        private byte _id;
        public byte Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                SetProperty(ref _name, value);
                // DisplayName is derived from Name, so bindings to it are refreshed too.
                RaisePropertyChanged(() => DisplayName);
            }
        }

        private IList<ListItemPartitionModel> _partitionInfo;
        public IList<ListItemPartitionModel> PartitionInfo
        {
            get => _partitionInfo;
            set => SetProperty(ref _partitionInfo, value);
        }

        private bool _displayCategory;
        public bool DisplayCategory
        {
            get => _displayCategory;
            set
            {
                SetProperty(ref _displayCategory, value);
                // The name spans one row while the category is shown and two rows when it is
                // hidden.
                NameRowSpan = value ? 1 : 2;
            }
        }

        private int _nameRowSpan = 1;

        public int NameRowSpan
        {
            get => _nameRowSpan;
            set => SetProperty(ref _nameRowSpan, value);
        }

        public virtual string IconResourceName => "Account";

        public virtual string DisplayName
        {
            get
            {
                // The admin and unassigned users are shown without a number. Others read "Id.
                // name", e.g. "5. Kitchen".
                if (Id == UserFactory.AdminUserId)
                {
                    return string.IsNullOrEmpty(Name?.Trim()) ? GetDefaultName : Name;
                }
                if (Id == UserFactory.UnassignedUserId)
                {
                    return Resource.UserUnassigned;
                }

                return $"{Id}. {(string.IsNullOrEmpty(Name?.Trim()) ? GetDefaultName : Name)}";
            }
        }

        #region USER ID string representation

        public string GetDefaultName
        {
            get
            {
                // With isA1D8UserIds set, the template applies to every id, the admin and
                // unassigned ids included.
                if (isA1D8UserIds)
                {
                    return string.Format(Resource.UserDefaultNameTemplate, UserId);
                }
                if (Id == UserFactory.AdminUserId)
                {
                    return Resource.Admin;
                }
                if (Id == UserFactory.UnassignedUserId)
                {
                    return Resource.UserUnassigned;
                }

                return string.Format(Resource.UserDefaultNameTemplate, UserId);
            }
        }

        private string UserId => isA1D8UserIds ? Converters.ToA1A8Standard(Id) : Id.ToString();

        #endregion USER ID string representation

        private UserCategoryType _category;
        public UserCategoryType Category
        {
            get => _category;
            set => SetProperty(ref _category, value);
        }

        private string _code;
        public string Code
        {
            get => _code;
            set => SetProperty(ref _code, value);
        }

        /// <summary>
        /// Only an exactly empty code counts as inactive. A null code counts as active.
        /// </summary>
        public bool IsActive => Code != string.Empty;

        #region PARTITION ACCESS

        /// <summary>
        /// The getters index the map directly and need the partition key to exist; the setters
        /// create it on demand.
        /// </summary>
        public bool GetPartitionArmAccess(int number) => (_partitions[number] & PartitionsAccess.Arm) > 0;

        /// <summary>
        /// MasterArmKeyOnly users never report disarm access, even when the Disarm bit is stored.
        /// </summary>
        public bool GetPartitionDisarmAccess(int number) => (_partitions[number] & PartitionsAccess.Disarm) > 0 && _category != UserCategoryType.MasterArmKeyOnly;

        /// <summary>
        /// A missing partition is added with no rights before the bit is changed. Change is raised
        /// by hand because the dictionary is mutated in place, which SetProperty cannot see.
        /// </summary>
        public void SetPartitionArmAccess(int number, bool value)
        {
            if (!Partitions.ContainsKey(number))
            {
                _partitions[number] = 0;
            }
            if (value)
            {
                _partitions[number] |= PartitionsAccess.Arm;
            }
            else
            {
                // Clears only the Arm bit and leaves Disarm as it was.
                _partitions[number] &= (byte)(~PartitionsAccess.Arm);
            }
            RaisePropertyChanged(() => Partitions);
        }

        public void SetPartitionDisarmAccess(int number, bool value)
        {
            if (!Partitions.ContainsKey(number))
            {
                _partitions[number] = 0;
            }
            // For MasterArmKeyOnly the Disarm bit is always cleared, even when value is true.
            if (value && _category != UserCategoryType.MasterArmKeyOnly)
            {
                _partitions[number] |= PartitionsAccess.Disarm;
            }
            else
            {
                _partitions[number] &= (byte)(~PartitionsAccess.Disarm);
            }
            RaisePropertyChanged(() => Partitions);
        }

        private IDictionary<int, byte> _partitions;
        public IDictionary<int, byte> Partitions
        {
            get => _partitions;
            set => SetProperty(ref _partitions, value);
        }

        private readonly bool isA1D8UserIds;
        #endregion PARTITION ACCESS

        /// <summary>
        /// Name and code are copied with StringClone. The partition map is copied too, so edits
        /// here do not reach the source user.
        /// </summary>
        public UserObservable(IUser user, int partitionsCount, bool a1d8UserIds)
        {
            Id = user.Id;
            Name = user.Name.StringClone();
            Category = user.Category;
            Code = user.Code.StringClone();
            // Id is a byte, so only id 0 takes this branch. It gets the admin map for
            // partitionsCount partitions, and user.Partitions is ignored.
            Partitions = user.Id <= 0
                ? PartitionsAccess.GetAdminPartitionsAccess(partitionsCount)
                : new Dictionary<int, byte>(user.Partitions);
            DisplayCategory = true;
            isA1D8UserIds = a1d8UserIds;
        }

        public override string ToString() => DisplayName;

        /// <summary>
        /// Equality compares id, category, code and name only; partition rights are not compared.
        /// </summary>
        public override bool Equals(object obj) =>
            obj is IUser user && user.Id == Id && user.Category == Category && user.Code == Code && user.Name == Name;

        public override int GetHashCode() => HashCode.Combine(Id, Category, Code, Name);

        public static UserObservable GetUnassignedUser() => _unassignedUser;

        public object Clone() => UserFactory.GetUser(this);

        /// <summary>
        /// Pads with '0' or truncates to fit the new length: "1234" becomes "123400" at 6 and "123"
        /// at 3. Code must be non-null.
        /// </summary>
        public string GetUpdatedCode(int newLength)
        {
            int length = Code.Length;
            if (length < newLength)
            {
                return Code.PadRight(newLength, '0');
            }
            if (length > newLength)
            {
                return Code.Substring(0, newLength);
            }
            return Code.StringClone();
        }
    }
}
