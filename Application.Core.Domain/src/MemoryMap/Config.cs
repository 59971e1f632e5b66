using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Newtonsoft.Json;

namespace Application.Core.Domain.MemoryMap
{
    /// <summary>
    /// The parameter image of one device: per ParamType the stored parameters, each identified by
    /// its Index. Parameters that were never written are absent and read as zero or empty.
    /// </summary>
    public class Config
    {
        private readonly Dictionary<ParamType, ParamCollection> _params;

        public Config()
        {
            ConfigHeader = new ConfigHeader();
            _params = Enum.GetValues(typeof(ParamType)).Cast<ParamType>().ToDictionary(type => type, type => new ParamCollection(type));
        }

        public ConfigHeader ConfigHeader { get; set; }

        public IList<Param> ByteParams { get => GetParams(ParamType.Byte).Params; set => GetParams(ParamType.Byte).Params = value; }

        public IList<Param> WordParams { get => GetParams(ParamType.Word).Params; set => GetParams(ParamType.Word).Params = value; }

        public IList<Param> DwordParams { get => GetParams(ParamType.Dword).Params; set => GetParams(ParamType.Dword).Params = value; }

        public IList<Param> Str8Params { get => GetParams(ParamType.Str8).Params; set => GetParams(ParamType.Str8).Params = value; }

        public IList<Param> Str16Params { get => GetParams(ParamType.Str16).Params; set => GetParams(ParamType.Str16).Params = value; }

        public IList<Param> Str32Params { get => GetParams(ParamType.Str32).Params; set => GetParams(ParamType.Str32).Params = value; }

        public IList<Param> Str64Params { get => GetParams(ParamType.Str64).Params; set => GetParams(ParamType.Str64).Params = value; }

        public IList<Param> Str128Params { get => GetParams(ParamType.Str128).Params; set => GetParams(ParamType.Str128).Params = value; }

        public IList<Param> Str256Params { get => GetParams(ParamType.Str256).Params; set => GetParams(ParamType.Str256).Params = value; }

        public IList<Param> DtaParams { get => GetParams(ParamType.Dta).Params; set => GetParams(ParamType.Dta).Params = value; }

        public IList<Param> StrParams { get => GetParams(ParamType.Str).Params; set => GetParams(ParamType.Str).Params = value; }

        /// <summary>
        /// The model the configuration belongs to, as stored in its device type parameter.
        /// </summary>
        [JsonIgnore]
        public DeviceType DeviceType => (DeviceType)((Find(ParamType.Dword, CpxParamIndexes.DeviceType) as DwordParam)?.Value ?? 0u);

        public ParamCollection GetParams(ParamType type)
        {
            return _params[type];
        }

        public Param Find(ParamType type, int index)
        {
            return GetParams(type).Params.FirstOrDefault(param => param.Index == index);
        }

        /// <summary>
        /// Stores the value of <paramref name="param"/> (of each part for a composite one): the
        /// stored parameter with the same type and index takes the value and keeps its group,
        /// otherwise a new one is added.
        /// </summary>
        public void Put(Param param)
        {
            if (param is ICompositeParam composite)
            {
                foreach (var part in composite.Parts)
                {
                    Put(part);
                }

                return;
            }

            var stored = Find(param.ParamType, param.Index);
            if (stored != null)
            {
                stored.CopyValueFrom(param.ToStored());
            }
            else
            {
                GetParams(param.ParamType).Params.Add(param.ToStored());
            }
        }

        /// <summary>
        /// Takes over every parameter of <paramref name="source"/> (replacing the value of a
        /// parameter stored in both). The device type stays this configuration's unless
        /// <paramref name="withDeviceType"/> is set.
        /// </summary>
        public void Merge(Config source, bool withDeviceType)
        {
            foreach (var collection in source._params.Values)
            {
                foreach (var param in collection.Params)
                {
                    if (!withDeviceType && param.ParamType == ParamType.Dword && param.Index == CpxParamIndexes.DeviceType)
                    {
                        continue;
                    }

                    Put(param);
                }
            }
        }

        /// <summary>
        /// True when both configurations read the same values in the parameters of
        /// <paramref name="group"/>. A parameter stored in only one of them matches when it holds
        /// the zero or empty value the other reads for it.
        /// </summary>
        public bool ParamsGroupMatches(Config other, ParamGroup group)
        {
            foreach (ParamType type in _params.Keys)
            {
                var indexes = GetParams(type).Params.Concat(other.GetParams(type).Params)
                    .Where(param => param.Group == group).Select(param => param.Index).Distinct();
                foreach (var index in indexes)
                {
                    var param = Find(type, index);
                    var match = other.Find(type, index);
                    if (!(param ?? Unwritten(match)).ValueEquals(match ?? Unwritten(param)))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// The parameter as it reads when it was never written: same storage type and index, zero
        /// or empty value.
        /// </summary>
        private static Param Unwritten(Param stored)
        {
            return (Param)Activator.CreateInstance(stored.ToStored().GetType(), stored.Index);
        }
    }
} // namespace Application.Core.Domain.MemoryMap
