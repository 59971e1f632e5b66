using Application.Core.Domain.Device;
using Application.Core.MvvmApp.Models.MenuModels;
using System.Collections.Generic;

namespace VALNOTEC.Config.Two.Core.Factories
{
    /// <summary>
    /// Klasa fabryki
    /// </summary>
    public static class LeftMenuFactory
    {

        /// <summary>
        /// One shared instance per device model. A model with no factory here gets an empty menu.
        /// </summary>
        private static readonly ICollection<ILeftMenuFactory> AllFactories = new List<ILeftMenuFactory>()
        {
            new Lx2NBLeftMenuFactory(),
            new Lx20BLeftMenuFactory(),
            new Lx3NBLeftMenuFactory(),
            new Lx30BLeftMenuFactory(),
            new Epx400LeftMenuFactory(),
            new Epx400XCLeftMenuFactory(),
            new Lx400XCLeftMenuFactory(),
            new Epx400A20CULeftMenuFactory(),
            new PX200NBLeftMenuFactory(),
            new Wx2NBLeftMenuFactory(),
            new Cpx200NBLeftMenuFactory(),
            new Cpx230NWBLeftMenuFactory(),
            new Cpx300WLeftMenuFactory()
        };
        public static ICollection<MenuItemBaseModel> GetLeftMenuItems(this IDevice device)
        {
            foreach (var factory in AllFactories)
            {
                // The first factory with a matching Type wins, so a later factory with the same
                // Type is never used.
                if (factory.Type == device.Type)
                {
                    return factory.GetLeftMenuItems();
                }
            }

            return new List<MenuItemBaseModel>();

        }
    }
}
