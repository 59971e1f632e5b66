using System;

namespace Application.Core.Models
{
    /// <summary>
    /// One memory map entry: a type name, an index and its value as text.
    /// </summary>
    public class MemoryMapElement
    {
        public string Type { get; set; }
        public int Index { get; set; }
        public string Value { get; set; }
    }
}
