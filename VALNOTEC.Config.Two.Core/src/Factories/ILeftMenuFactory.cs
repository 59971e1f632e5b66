using System.Collections.Generic;
using Application.Core.Domain.Device;
using Application.Core.MvvmApp.Models.MenuModels;

namespace VALNOTEC.Config.Two.Core.Factories
{
    public interface ILeftMenuFactory
    {
        /// <summary>
        /// Device model whose side menu this factory builds.
        /// </summary>
        DeviceType Type { get; }

        ICollection<MenuItemBaseModel> GetLeftMenuItems();
    }
}
