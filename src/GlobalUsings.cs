// Files that import both calmefen and calmefen.Base call these unqualified; the aliases name the class meant.
global using Log = calmefen.Log;
global using Localization = calmefen.Base.Localization;
// Files call EditorLoader without importing its namespace.
global using Alsanor.Environment;
