/*
 * Stores the injected identity conflict in the UI state and reads its new state id, taking an
 * empty string when the conflict carries none.
 */
using Alsanor.Services.Identity;

namespace Alsanor.Hex4
{
    using Alsanor.Lambda.Control.Monad;
    using strange.extensions.command.impl;

    // in
    public class ResolveIdentityConflict : Command
    {
        [Inject]
        public IdentityConflict identityConflict { get; set; }
        [Inject]
        public ManagedViewEventSignal managedViewEvent { get; set; }
        [Inject]
        public IUIState uiState { get; set; }

        public override void Execute()
        {
            uiState.identityConflictState.identityConflict = identityConflict;

            var stateId = uiState.identityConflictState.identityConflict.NewStateId.ValueOr(string.Empty);
            if (stateId != string.Empty)
            {
            }
        }
    }
}
