using System.Collections.Generic;
using Alsanor.Strange.Mediators;
using strange.extensions.command.impl;
using strange.extensions.injector.api;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Binds the signals every context shares.
    /// </summary>
    public class BindCrossContextSignals : Command
    {
        public override void Execute()
        {
            injectionBinder.Bind<ManagedViewEventSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<MediateViewSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<SaveUserSignal>().ToSingleton().CrossContext();
        }
    }

    /// <summary>
    /// Binds the app's signals to their commands.
    /// </summary>
    public class BindAppCommands : Command
    {
        public override void Execute()
        {
            commandBinder.Bind<SaveUserSignal>().To<SaveUser>();
            commandBinder.Bind<RefreshUserSignal>().To<RefreshUser>();
            commandBinder.Bind<RefreshFromConfigSignal>().To<RefreshFromConfig>();
            commandBinder.Bind<ResolveIdentityConflictSignal>().To<ResolveIdentityConflict>();
            commandBinder.Bind<RedirectToUpdateSiteSignal>().To<RedirectToUpdateSite>();
        }
    }

    /// <summary>
    /// Binds the app's signals that no command answers.
    /// </summary>
    public class BindAppSignals : Command
    {
        public override void Execute()
        {
            injectionBinder.Bind<InitManagedViewsSignal>().ToSingleton();
            injectionBinder.Bind<CurrentLevelIndexChangedSignal>().ToSingleton();
        }
    }

    /// <summary>
    /// Creates every UI mediator, fills its injections and registers it once.
    /// </summary>
    public class InjectMediators_UGUI : Command
    {
        /// <summary>
        /// The registered mediators of this run; held here so they live on.
        /// </summary>
        public static readonly List<IMediator_UGUI> mediators = new List<IMediator_UGUI>();

        public override void Execute()
        {
            mediators.Clear();
            Register(injectionBinder, new AchievementMediator_UGUI());
            Register(injectionBinder, new AvatarMediator_UGUI());
            Register(injectionBinder, new BuyUsePropMediator_UGUI());
            Register(injectionBinder, new DefeatMediator_UGUI());
            Register(injectionBinder, new EnergyMediator_UGUI());
            Register(injectionBinder, new EventMapMediator_UGUI());
            Register(injectionBinder, new StartMediator_UGUI());
            Register(injectionBinder, new TaskMediator_UGUI());
            Register(injectionBinder, new RewardMediator_UGUI());
            Register(injectionBinder, new GameInitMediator());
            Register(injectionBinder, new SettingMediator_UGUI());
            Register(injectionBinder, new SocialAccountBindMediator_UGUI());
            Register(injectionBinder, new UIPreconditionMediator_UGUI());
            Register(injectionBinder, new FriendMediator_UGUI());
        }

        /// <summary>
        /// Fills the mediator's injections from the binder, registers it and keeps it; a context made
        /// later (the level's) registers its own mediators here with its binder.
        /// </summary>
        public static void Register(IInjectionBinder binder, IMediator_UGUI mediator)
        {
            binder.injector.Inject(mediator);
            mediator.OnRegister();
            mediators.Add(mediator);
        }
    }

    /// <summary>
    /// Binds the commands the views' signals run: the "Game" screen's. A level is entered when the level start
    /// screen starts it (StartLevelArg) and when a restart asks for it again ("!Restart", "!MiniRestart",
    /// "!StartEventLevel"). Entering makes, on the next frame, the object tagged "Game" whose view holds the
    /// level's context.
    /// </summary>
    public class InjectCommand_UGUI : Command
    {
        [Inject] public ManagedViewEventSignal managedViewEvent { get; set; }

        public override void Execute()
        {
            EventManagerExtensionsClass.AddEvent<UIEventArgs.StartLevelArg>(this, (sender, arg) => EnterLevel());
            managedViewEvent.AddListener(id => {
                if (id == "!Restart" || id == "!MiniRestart" || id == "!StartEventLevel") EnterLevel();
            });
        }

        /// <summary>
        /// Deferred a frame, as a scene load is, so the start event's other handlers (the chosen start
        /// items) have run first.
        /// </summary>
        static void EnterLevel()
        {
            Loom.QueueOnMainThread(() => {
                var old = UnityEngine.GameObject.FindGameObjectWithTag("Game");
                if (old != null) UnityEngine.Object.DestroyImmediate(old);
                new UnityEngine.GameObject("Game") { tag = "Game" }.AddComponent<GameContextView>();
            });
        }
    }
}
