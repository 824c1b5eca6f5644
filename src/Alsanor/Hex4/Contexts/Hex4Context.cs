using strange.extensions.command.api;
using strange.extensions.context.impl;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The game's root context: on launch it runs the async init chain, then the sync init chain, each
    /// bound by the subclass to its own init signal.
    /// </summary>
    public abstract class Hex4Context : MVCSContext
    {
        public class FinishInitContextSignal : Signal { }

        private class AsyncInitContextSignal : Signal { }

        private class SyncInitContextSignal : Signal { }

        protected Hex4Context(object view) : base(view)
        {
        }

        protected abstract void BindAsyncInitCommands();

        protected abstract void BindSyncInitCommands();

        protected ICommandBinding BindAsyncInitContextSignal()
        {
            return commandBinder.Bind<AsyncInitContextSignal>();
        }

        protected ICommandBinding BindSyncInitContextSignal()
        {
            return commandBinder.Bind<SyncInitContextSignal>();
        }

        protected override void mapBindings()
        {
            base.mapBindings();
            BindAsyncInitCommands();
            BindSyncInitCommands();
        }

        public override void Launch()
        {
            base.Launch();
            injectionBinder.GetInstance<AsyncInitContextSignal>().Dispatch();
            injectionBinder.GetInstance<SyncInitContextSignal>().Dispatch();
        }
    }
}
