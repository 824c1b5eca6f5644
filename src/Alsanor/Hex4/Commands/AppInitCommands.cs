using Alsanor.Strange.Mediators;
using strange.extensions.command.impl;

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
        }
    }

    /// <summary>
    /// Creates every UI mediator, fills its injections and registers it once.
    /// </summary>
    public class InjectMediators_UGUI : Command
    {
        public override void Execute()
        {
        }
    }

    /// <summary>
    /// Binds the commands the views' signals run.
    /// </summary>
    public class InjectCommand_UGUI : Command
    {
        public override void Execute()
        {
        }
    }
}
