// Holds no type: the namespace exists because files import it.
namespace Application.Core.Jallanor.ContainerFactory
{
}
