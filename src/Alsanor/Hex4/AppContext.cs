/*
 * Sets up the application's Strange context. The asynchronous init signal is bound, in the listed
 * order, to commands that bind cross-context signals, cross-context models, app commands and app
 * signals. The synchronous init signal is bound to commands that bind services, load the user,
 * inject UGUI mediators, sync initial data and inject UGUI commands. FinishInitContextSignal is
 * bound to InitApp.
 */
using System;

namespace Alsanor.Hex4
{
	using UnityEngine;
	using strange.extensions.context.api;
    using UniRx;
    using UniRx.Triggers;
    using Alsanor.ThreadSafe;
    using Tayx.Graphy.Stats;

    // this is where you register specific implementations 
    // for the interfaces and abstractions used throughout your app
	public class AppContext : Hex4Context
	{
        /// <summary>
        /// Declared with new, so this nested signal type hides an inherited member of the same
        /// name, and the binding below refers to this type.
        /// </summary>
        public new class FinishInitContextSignal : strange.extensions.signal.impl.Signal
        {

        }

		public AppContext (object view) : base(view)
        {
		}

	    protected override void BindAsyncInitCommands()
	    {
            BindAsyncInitContextSignal()
                .To<BindCrossContextSignals>()
                .To<BindCrossContextModels>()
                .To<BindAppCommands>()
                .To<BindAppSignals>();
        }

        protected override void BindSyncInitCommands()
	    {
            BindSyncInitContextSignal()
                .To<BindServices>()
                .To<InitUser>()
                .To<InjectMediators_UGUI>()
                .To<InitialSyncData>()
                .To<InjectCommand_UGUI>();

            commandBinder.Bind<FinishInitContextSignal>().To<InitApp>();
        }
    }
}
