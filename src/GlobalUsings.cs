// Files that import both calmefen and calmefen.Base call these unqualified; the aliases name the class meant.
global using Log = calmefen.Log;
global using Localization = calmefen.Base.Localization;
// EditorLoader is called without its namespace.
global using Alsanor.Environment;
// Global-namespace views call RewardConfig without importing Alsanor.Hex4.
global using RewardConfig = Alsanor.Hex4.RewardConfig;
