/*
 * Holds one shared object whose properties are set by injection, so code that the injector does
 * not build can still reach the models, configs, signals and services through
 * ModelInstance.Instance. Until injection has run on it, every property here reads as null.
 */
using Pitaya.Services;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The injected holder of the models and services, for views and other code outside the injector.
    /// InitUser fills it.
    /// </summary>
    public class ModelInstance
    {
        /// <summary>
        /// Created once when the class is first used; injection fills this same object, so a
        /// reference to it taken early sees the values once they are set.
        /// </summary>
        public static readonly ModelInstance Instance = new ModelInstance();

        /// <summary>
        /// Only user is checked, as the sign that injection has run on this object.
        /// </summary>
        public bool IsInjectedModel { get { return user != null; } }

        [Inject] public IUser user { get; set; }
        [Inject] public ISettings settings { get; set; }
        [Inject] public IPitayaService pitayaService { get; set; }
        [Inject] public IAudioService audioService { get; set; }
        [Inject] public SaveUserSignal saveUser { get; set; }
        [Inject] public ManagedViewEventSignal managedViewEvent { get; set; }
        [Inject] public IUIState uiState { get; set; }
        [Inject] public IActivityConfig acitivtyConfigService { get; set; }
        [Inject] public ILoginActivityConfigList loginActivityConfig { get; set; }
        [Inject] public IItemConfig itemConfig { get; set; }
        [Inject] public ILevelList levelListService { get; set; }
        [Inject] public IThemeLevelList themeLevelList { get; set; }
        [Inject] public IshopConfig shopConfig { get; set; }
        [Inject] public ICustomLevelDic customLevelDic { get; set; }
        [Inject] public IAchievementConfig achievementConfig { get; set; }
        [Inject] public ITaskConfig taskConfig { get; set; }
        [Inject] public ITaskItemConfig taskItemConfig { get; set; }
        [Inject] public ILocalMailDic localMailDic { get; set; }
    }
}
