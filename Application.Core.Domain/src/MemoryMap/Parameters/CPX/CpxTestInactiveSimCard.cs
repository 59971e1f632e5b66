/*
 * Binds the CPX inactive SIM card test index to a DwordParam and publishes a default value for it.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxTestInactiveSimCard : DwordParam
    {
        /// <summary>
        /// The constructor does not apply this value; callers assign it themselves.
        /// </summary>
        public const uint Default = 8640000;

        public CpxTestInactiveSimCard()
            : base(CpxParamIndexes.TestInactiveSimCard)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
