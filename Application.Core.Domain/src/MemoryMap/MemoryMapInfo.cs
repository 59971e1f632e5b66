using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.MemoryMap.Params;

namespace Application.Core.Domain.MemoryMap
{
    /// <summary>
    /// Facts about the parameter wrappers taken from the wrappers themselves.
    /// </summary>
    public static class MemoryMapInfo
    {
        private static readonly Lazy<IReadOnlyDictionary<Type, uint>> _lengths = new Lazy<IReadOnlyDictionary<Type, uint>>(GetLengths);

        /// <summary>
        /// Maximum text length of every string parameter wrapper.
        /// </summary>
        public static IReadOnlyDictionary<Type, uint> Lengths => _lengths.Value;

        private static IReadOnlyDictionary<Type, uint> GetLengths()
        {
            return typeof(StrParamBase).Assembly.GetTypes()
                .Where(type => typeof(StrParamBase).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                .ToDictionary(type => type, type => (uint)((StrParamBase)Activator.CreateInstance(type)).Length);
        }
    }
} // namespace Application.Core.Domain.MemoryMap
