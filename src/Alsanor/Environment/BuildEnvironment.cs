namespace Alsanor.Environment
{
    /// <summary>
    /// The editor's level loader; never active in a built game.
    /// </summary>
    public static class EditorLoader
    {
        public static bool isActive = false;
    }

    public enum BuildEnvironmentTypeId
    {
        Development,
        Staging,
        Production
    }

    /// <summary>
    /// What this build is: its version and environment.
    /// </summary>
    public class BuildEnvironmentConfig
    {
        public static BuildEnvironmentConfig current = new BuildEnvironmentConfig();

        public string appVersion { get { return UnityEngine.Application.version; } }
        public BuildEnvironmentTypeId buildEnvironment = BuildEnvironmentTypeId.Production;
    }
}

namespace Alsanor.Hex4
{
    using Alsanor.Environment;

    /// <summary>
    /// The environment this build runs in.
    /// </summary>
    public static class BuildEnvironmentService
    {
        public static BuildEnvironmentTypeId type { get { return BuildEnvironmentConfig.current.buildEnvironment; } }
    }
}
