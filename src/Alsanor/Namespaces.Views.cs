// Namespaces that the notice, language, logout and terms views import and use no member of.
namespace Alsanor.Hex4.Models { }
namespace Alsanor.Hex4.Contexts { }
namespace GeneralExtensions { }
namespace calmefen.Base.Global { }
