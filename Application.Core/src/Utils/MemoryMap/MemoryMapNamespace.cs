// Namespace imported by the code; it declares no types yet.
namespace Application.Core.Utils.MemoryMap
{
}
