// Namespaces that files import and use no member of.
namespace Alsanor.UnitySDK.Analytics.Serialization { }
namespace Alsanor.UnityFramework { }
namespace Alsanor.Core { }
namespace Alsanor.Accounts { }
namespace Alsanor.Unity { }
namespace Alsanor.Hex4.Game { }
namespace Alsanor.Hex4.Analytics { }
namespace Alsanor.Hex4.UISettings { }
namespace Sumikko.Activity.Sidequest.Config { }
namespace Level { }
namespace Alsanor.Curves.Hex4 { }
namespace Alsanor.Json { }
namespace Alsanor.Hex4.Events { }
namespace Alsanor.Hex4.Boosters { }
namespace ItemSystem { }
namespace Cave { }
namespace GameData { }
