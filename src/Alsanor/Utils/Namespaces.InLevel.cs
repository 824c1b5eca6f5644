// Namespaces the in-level views import whose members nothing here holds.
namespace Cave { }
namespace GameData { }
