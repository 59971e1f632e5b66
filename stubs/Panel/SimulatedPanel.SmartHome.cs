// Stands in for the device: the smart-home sectors of a simulated panel. Each sector (Sector memory
// area, index 0 for a test scene, 1 up to the model's sector count for the rules) holds one
// serialized MultiData; SI reports their layout and which ones hold a script; SS runs the scene of
// that name: the panel runs the script of the sector that holds it.
using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Jallanor.Domain.MultiData;
using Application.Core.Services;

namespace Panel
{
    public partial class SimulatedPanel
    {
        private const ushort SectorSize = 4096;

        private readonly List<string> _scenesRun = new List<string>();

        /// <summary>
        /// The scripts of the scenes run on the panel (SS), oldest first.
        /// </summary>
        public IReadOnlyList<string> ScenesRun
        {
            get
            {
                lock (Lock)
                {
                    return _scenesRun.ToList();
                }
            }
        }

        private int SmartHomeSectors => _modelDevice.Counts.SmartHomeSectors;

        private void ReadSectorsInfo(SnapPacket_SI si)
        {
            si.SectorSize = SectorSize;
            si.MaxScriptSize = SectorSize;
            si.MaxScriptsCount = (byte)SmartHomeSectors;
            si.ValidScriptsBitvector = _memory.Keys.Where(k => k.Area == SnapMemoryArea.Sector)
                .Aggregate(0u, (vector, k) => vector | (1u << k.Index));
        }

        /// <summary>
        /// A sector is taken when it fits, has a sector's index and holds a MultiData.
        /// </summary>
        private bool IsSector(int index, byte[] data)
        {
            return index >= 0 && index <= SmartHomeSectors && data.Length <= SectorSize && ReadSector(data) != null;
        }

        private MultiData ReadSector(byte[] data)
        {
            try
            {
                return new BinarySerializeService().Deserialize<MultiData>(data);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void RunScene(SnapPacket_SS ss)
        {
            var scene = _memory.Where(m => m.Key.Area == SnapMemoryArea.Sector).Select(m => ReadSector(m.Value))
                .FirstOrDefault(sector => sector?.Options?.Label == ss.Name);
            ss.Result = scene != null;
            if (scene != null)
            {
                _scenesRun.Add(scene.Jallanor);
            }
        }
    }
}
