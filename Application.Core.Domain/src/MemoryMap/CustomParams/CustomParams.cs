/*
 * Declares the namespace Application.Core.Domain.MemoryMap.CustomParams, which callers import
 * but take no type from; the custom parameters live in Parameters.CPX.CustomParams and
 * Parameters.Transmitter.CustomParams.
 */
namespace Application.Core.Domain.MemoryMap.CustomParams
{
}
