// Namespace imported by the device models and the XML events loader; it declares no types yet.
namespace Application.Core.Domain.Monitoring.Base
{
}
