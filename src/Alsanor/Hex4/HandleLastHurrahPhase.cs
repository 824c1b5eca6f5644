/*
 * Steps the last-hurrah sequence as a small state machine keyed on lastHurrah.nextPhase. Each run
 * enters one phase and, in most branches, sets the next value so the following run advances.
 * Scoring first activates the remaining items and goes to item handling while any activate. Once
 * none do, it applies the last-hurrah score multiplier and moves on to fireworks, clean-up and
 * refilling. Any other value dispatches the finished signal.
 */
using Alsanor.Hex4;
using strange.extensions.command.impl;

namespace Alsanor.Hex4 {
	public class HandleLastHurrahPhase : HandleScreenFlow {

		[Inject] public ILastHurrah lastHurrah { get; set; }
		[Inject] public IScore score { get ; set ; }
		[Inject] public HandleLastHurrahFinishedSignal handleLastHurrahFinished { get; set; }
		[Inject] public IBoard board { get; set; }
		[Inject] public ISettings settings { get; set; }
		[Inject] public AddScoreTextsSignal addScoreText { get; set; }
		[Inject] public TurnEndSignal turnEndSignal { get ; set ; }
		[Inject] public UpdateMovesUIHelper updateMovesUIHelper { get; set; }
		[Inject] public UpdateScoreAndObjectivesUIHelper updateScoreAndObjectivesUIHelper { get; set; }

		public override void Execute ()
		{
			switch (lastHurrah.nextPhase) {
				case PhaseType.LastHurrahScoring:
					// nextPhase stays LastHurrahScoring while items keep activating, so scoring
					// repeats until nothing is left to activate.
					if ( LastHurrahHelper.ActivateItems(board, settings) )
					{
						phases.Enter (PhaseType.LastHurrahHandleItems);
					}
					else
					{
						// The multiplier is set only once activation yields nothing, just before
						// the fireworks step.
						score.SetMultiplier(settings.lastHurrahScoreMultiplier);
						lastHurrah.nextPhase = PhaseType.LastHurrahRenderFireworks;
						phases.Enter(PhaseType.LastHurrahScoring);
					}
					break;
				case PhaseType.LastHurrahRenderFireworks:
					updateScoreAndObjectivesUIHelper.Execute();
					updateMovesUIHelper.Execute();
					addScoreText.Dispatch ();
					lastHurrah.nextPhase = PhaseType.LastHurrahCleanUp;
					phases.Enter(PhaseType.LastHurrahRenderFireworks);
					// The turn-end signal goes out after the fireworks phase has been entered and
					// the UI updated.
					turnEndSignal.Dispatch();
					break;
				case PhaseType.LastHurrahCleanUp:
					// Counts each clean-up pass before moving on to refilling.
					lastHurrah.lastRefillingCount ++;
					lastHurrah.nextPhase = PhaseType.RenderRefilling;
					phases.Enter(PhaseType.LastHurrahCleanUp);
					break;
				case PhaseType.RenderRefilling:
					phases.Enter(PhaseType.RenderRefilling);
					break;

				default:
					handleLastHurrahFinished.Dispatch();
					break;
			}
			
		}

	}
}
