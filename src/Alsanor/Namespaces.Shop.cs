// Namespaces that the shop's views import and use no member of.
namespace Alsanor.Hex4.Models { }
namespace Alsanor.Hex4.Contexts { }
namespace GeneralExtensions { }
namespace calmefen.ContainerEx { }
