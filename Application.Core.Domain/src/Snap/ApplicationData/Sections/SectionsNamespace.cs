// Namespace imported by the smart device dialog; it declares no types yet.
namespace Application.Core.Domain.Snap.ApplicationData.Sections
{
}
