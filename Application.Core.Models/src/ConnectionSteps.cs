using Application.Core.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Application.Core.Models
{
    public class ConnectionSteps : List<ConnectionStepItem>
    {
        /// <summary>
        /// Removes the item whose Step equals the value under ==. If two or more items match,
        /// SingleOrDefault throws, the exception is swallowed and nothing is removed. If none
        /// match, nothing happens.
        /// </summary>
        public void Remove(UniversalValue value)
        {
            ConnectionStepItem item = null;
            try
            {
                item = this.SingleOrDefault(i => i.Step == value);
            }
            catch (Exception)
            {
                item = null;
            }
            if (item != null)
            {
                this.Remove(item);
            }
        }
    }
}
