/*
 * Declares the rule and scene collections and the version tag of a smart-home configuration, all
 * of them settable.
 */
using System.Collections.Generic;
using Application.Core.Jallanor.Domain.Rules;
using Application.Core.Jallanor.Domain.Scenes;

namespace Application.Core.Jallanor.Domain.Configuration
{
    public interface ISmartHomeConfiguration
    {
        ICollection<IJallanorRule> Rules { get; set; }
        ICollection<IJallanorScene> Scenes { get; set; }
        string Version { get; set; }
    }
}
