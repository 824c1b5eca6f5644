/*
 * Chooses a move to hint and queues its animations. If no hint is active and the round allows
 * hints, it collects the possible moves over the whole board and picks one. The chosen move is
 * stored as the suggested move, and its origin and target items get delayed hint events and are
 * recorded as hinted. Every other bomb on the board gets a standby event with a delay of 1.
 */
using System.Collections.Generic;
using Alsanor.Hex4;
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class PrepareHint : Command
	{
		[Inject] public IBoard board { get ; set; }
		[Inject] public IRound round { get ; set ; }
		[Inject] public IHint hint { get ; set; }
		[Inject] public IFindPossibleMovesHelper findPossibleMoves { get ; set ; }
		[Inject] public ILevel level { get; set; }

		
		public override void Execute()
		{
			// Returns early, with a logged warning, when hinted items remain from an earlier hint.
			if (!Log.AssertWarning (hint.hintedItems.Count == 0, "PrepareHint called when hint was already active"))
			{
				return;
			}
			if (!round.showHint)
			{
				return;
			}
			IList <PossibleMove>possibleMoves = new List <PossibleMove>();

			findPossibleMoves.Execute(possibleMoves, board.allIndices, false, true);

			PossibleMove result = GetBestMove(possibleMoves);

			if (result != null)
			{
				hint.suggestedMove = result;
				AddHintAnimation (result.move.origin);
				AddHintAnimation (result.move.target);
			}

			// Bombs on the hinted cells are skipped so they carry only the hint event; if no move
			// was found, every bomb gets the standby event.
			IList<int> indices = board.allIndices;
			for(int i = 0; i < indices.Count; i++)
			{
				if( result != null && (indices[i] == result.move.origin || indices[i] == result.move.target) )
				{
					continue;
				}

				Entity item = board.GetItemAt(LayerId.Items, indices[i]);
				ItemType type = item.GetComponent<ItemType>(CId.ItemType);

				if (BombMergeConstants.IsBomb(type.id))
				{
					ItemEvents itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
					ItemEvents.Event bombPulsateEvent = new ItemEvents.Event() { id = ItemEventId.Bomb_Standby, delay = 1 };
					itemEvents.events.Add(bombPulsateEvent);
				}
			}
		}
		
		void AddHintAnimation(int index)
		{
			Entity item = board.GetItemAt(LayerId.Items, index);
			ItemEvents itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);

			// Levels above 24 wait 5.0 before the hint plays, the others 3.0; level 25, for
			// example, gets 5.0.
			float hintDelay = level.levelNum > 24 ? 5.0f : 3.0f;
			
			ItemEvents.Event hintEvent = new ItemEvents.Event(){ id = ItemEventId.Hint, delay = hintDelay };

			itemEvents.events.Add(hintEvent);

			hint.hintedItems.Add (item);
		}
		
		// an always swappable move is hinted first, otherwise
		// the move with the combos resolving to most items removed
		static PossibleMove GetBestMove(IList<PossibleMove> moves)
        {
            // Starts at zero, so a move whose combos remove no items is never chosen and the
            // result can be null; ties keep the earliest move.
            int item_count_best_move = 0;
			PossibleMove best_move = null;

			for (int i = 0; i < moves.Count; i++)
			{
				PossibleMove move = moves[i];

				// The first always-swappable move wins regardless of item counts.
				if (move.isAlwaysSwappable)
				{
					return move;
				}
			}

			for (int i = 0, l = moves.Count; i < l; i++)
			{
				PossibleMove move = moves[i];
				int count = 0;
                for (int j = 0; j < move.resultingCombos.Count; j++)
				{
					Combo combo = move.resultingCombos[j];
					count += combo.items.Count;
				}

				if (count > item_count_best_move)
				{
					best_move = move;
					item_count_best_move = count;
				}
			}
			return best_move;
		}







	}

} // namespace hex4
