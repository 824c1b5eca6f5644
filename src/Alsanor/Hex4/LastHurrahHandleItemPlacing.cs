/*
 * During the last hurrah, converts leftover moves into bombs by replacing random normal gems, one
 * at a time on timers. The first run computes the bomb count from the unused moves minus those
 * already placed, capped at the number of gems, and schedules that many spaced spawns. Each spawn
 * removes a gem, flies a pooled bomb prefab from the HUD to the cell, then turns the board item
 * there into a random bomb and lowers the pending count. While the count stays positive, each run
 * enters the render-placing phase. At zero, the remaining items are activated and the sequence
 * returns to scoring. LastHurrahHelper holds shared routines that activate and count activatable
 * items.
 */
using calmefen;
using Entitas;
using strange.extensions.command.impl;
using UnityEngine;
using System.Collections.Generic;
using Alsanor.Utils;
using strange.extensions.command.api;

namespace Alsanor.Hex4
{
	public class LastHurrahHandleItemPlacing : Command
	{
		[Inject] public ILastHurrah lastHurrah { get; set; }
		[Inject] public IItemHelper itemHelper { get; set; }
		[Inject] public IRound round { get; set; }
		[Inject] public RemoveAndScoreItemHelper removeAndScoreItem { get; set; }
		[Inject] public DissolveItemHelper dissolveItem { get; set; }
		[Inject] public IBoard board { get; set; }
		[Inject] public IItemFactory itemFactory { get; set; }
		[Inject] public MoveItemToSignal moveItemTo { get; set; }
		[Inject] public UpdateMovesUIHelper updateMovesUIHelper { get; set; }
		[Inject] public UpdateScoreAndObjectivesUIHelper updateScoreAndObjectivesUIHelper { get; set; }
		[Inject] public IGamePhases phases { get ; set ; }
		[Inject] public ISettings settings { get ; set ; }
		[Inject] public IScore score { get ; set ; } 
        [Inject] public ResetItemSignal resetItem { get; set; }

		/// <summary>
		/// Bombs still pending; it is set when spawns are scheduled and lowered after each flight
		/// finishes or when no gem is left.
		/// </summary>
		private int _willSpawnBombCount = 0;

		/// <summary>
		/// RoundBomb is listed twice, so it fills two of the four entries the random pick draws
		/// from.
		/// </summary>
		private ItemTypeId[] _placableItems = new ItemTypeId[] {
			ItemTypeId.RoundBomb,
			ItemTypeId.RoundBomb,
			ItemTypeId.DoubleRoundBomb,
			ItemTypeId.StarBomb
		};

		/// <summary>
		/// Copies of the injected dependencies, filled by UpdateMemberArgs before spawns are
		/// scheduled and read by the delayed callbacks that run after Execute returns.
		/// </summary>
		private IItemHelper m_itemHelper;
		private IScore m_score;
		private ILastHurrah m_lastHurrah;
		private RemoveAndScoreItemHelper m_removeAndScoreItem;
		private DissolveItemHelper m_dissolveItem;
		private MoveItemToSignal m_moveItemTo;
		private IBoard m_board;
		private IItemFactory m_itemFactory;
        private ResetItemSignal m_resetItem;
		private UpdateScoreAndObjectivesUIHelper _updateScoreAndObjectivesUIHelper;
		private UpdateMovesUIHelper _updateMovesUIHelper;
		

		public override void Execute ()
		{
			// Spawns are scheduled only when none are pending, so a run during flights goes
			// straight to the phase check.
			if(_willSpawnBombCount <= 0)
			{
				UpdateMemberArgs();
				// find all normal gems
				List<Entity> gems = m_itemHelper.GetItemsOfCId (CId.Normal_Gem);

				// Bomb Count = round.maxMove - round.move - m_lastHurrah.movesPlaced
				if(gems.Count > 0)
				{
					// 最大能替换的bomb数量，如果是多人，是小于等于 m_lastHurrah.movesPlaced
					_willSpawnBombCount = round.maxMoves - round.moves - m_lastHurrah.movesPlaced;

					// 如果宝石数量不足以替换，那么最大数量只能被强制修改
					// 比如多人模式中，现在的宝石数量是10个，而还能替换的bombCount = 20，那么现在bombCount只能修改为10个
					if(gems.Count < _willSpawnBombCount)
					{
						// Example: maxMoves 30, moves 10 and movesPlaced 0 give 20 bombs, but with
						// 10 gems the count drops to 10 and moves becomes 30 - 10 + 0 = 20, which
						// keeps maxMoves - moves - movesPlaced equal to the new count.
						_willSpawnBombCount = gems.Count;
						// 修改round moves
						round.moves = round.maxMoves - _willSpawnBombCount + m_lastHurrah.movesPlaced;
						updateScoreAndObjectivesUIHelper.Execute();
						updateMovesUIHelper.Execute();
					}

					if(_willSpawnBombCount > 0)
					{
						float perSpawnBombIntervalTime = GameMediator_UGUI.Instance.GetPerSpawnBombIntervalTime();
						// Spawn i is delayed by i times the interval, so the first one has a delay
						// of zero.
						for(int i = 0; i < _willSpawnBombCount; i++)
						{
							InvokeS.Run(() => SpawnBoombAndReplaceItem(), i * perSpawnBombIntervalTime);
						}
					}
				}
			}

			// spawn complete
			if(_willSpawnBombCount <= 0)
			{
	            // Reached on the first run when there were no gems or no leftover moves, or on a
	            // later run once every scheduled spawn has finished.
	            _willSpawnBombCount = 0;
	            // The return value is ignored; nextPhase goes back to scoring, where
	            // HandleLastHurrahPhase activates again and then applies the multiplier.
	            LastHurrahHelper.ActivateItems(m_board, settings);
	            m_lastHurrah.nextPhase = PhaseType.LastHurrahScoring;
				phases.Enter(PhaseType.LastHurrahHandleItems);
			}
			else
			{
				// Spawns are still pending, so the render-placing phase is entered instead of
				// advancing.
				phases.Enter(PhaseType.LastHurrahRenderItemPlacing);
			}
		}

		private void UpdateMemberArgs()
		{
			m_itemHelper = itemHelper;
			m_score = score;
			m_lastHurrah = lastHurrah;
			m_removeAndScoreItem = removeAndScoreItem;
			m_dissolveItem = dissolveItem;
			m_moveItemTo = moveItemTo;
			m_board = board;
			m_itemFactory = itemFactory;
            m_resetItem = resetItem;
			_updateScoreAndObjectivesUIHelper = updateScoreAndObjectivesUIHelper;
			_updateMovesUIHelper = updateMovesUIHelper;
		}

		/// <summary>
		/// Picks a random gem at run time because earlier spawns have already replaced some. With
		/// no gem left the pending count drops at once; otherwise it drops in the flight callback.
		/// movesPlaced rises in both cases.
		/// </summary>
		private void SpawnBoombAndReplaceItem()
		{
			List<Entity> gems = m_itemHelper.GetItemsOfCId (CId.Normal_Gem);
			if(gems.Count > 0)
			{
				float perSpawnBombFlyTime = GameMediator_UGUI.Instance.GetPerSpawnBombFlyTime();
				Entity gem = gems.Random ();
				int index = gem.GetComponent<BoardPosition> (CId.BoardPosition).index;

				// remove gem
				RemoveNormalGem (gem);

                SpawnItem(gem, perSpawnBombFlyTime, index);

				ScoringValue scoringValue = gem.GetComponent<ScoringValue> (CId.ScoringValue);
				if (scoringValue != null)
				{
					ToBeScored toBeScored = gem.GetComponent<ToBeScored> (CId.ToBeScored);
					// The ToBeScored amount is clamped to 1..2, so 3 counts as double and 0 as
					// single.
					int multiplier = Mathf.Clamp (toBeScored.amount, 1, 2);
					m_score.AddScore (scoringValue.amount * multiplier, index);
				}
			}
			else
			{
				_willSpawnBombCount--;
			}

			m_lastHurrah.movesPlaced ++;
			_updateScoreAndObjectivesUIHelper.Execute();
			_updateMovesUIHelper.Execute();
		}

		/// <summary>
		/// Removes and scores the gem's data while keeping its view and spawning no replacement,
		/// then dissolves it.
		/// </summary>
		void RemoveNormalGem(Entity gem)
		{
			m_removeAndScoreItem.Execute (gem,
						  new RemoveAndScoreItemHelper.Options ()
						  {
							removeView = false,
							spawnItem = false
						  }
						);

			m_dissolveItem.Execute(gem);
		}

        void SpawnItem(Entity gem,float spawnDuration,int index)
        {
            //随机生成一个type 
            ItemTypeId randBombType = GetRandomBombItemType();

            //随机生成炸弹的prefab
            string itemBomPrefabPath = GetBombPrefabPathWithItemType(randBombType);

            GameObject randBombPrefabTmp = PrefabExtensions.InstantiateWithPool(itemBomPrefabPath);
            ModelInstance.Instance.audioService.Play(AudioId.flyBridBomb, 0.26f, true);

            // An Idle event is played on the prefab's effect view before the view is disabled. The
            // layer change waits for that event's delay plus the current frame time.
            ItemEvents.Event OriginalFlipEvent = new ItemEvents.Event() { id = ItemEventId.Idle };
            ComponentEffectView componentTmp = randBombPrefabTmp.GetComponent<ComponentEffectView>();
            componentTmp.OnEvent(OriginalFlipEvent);
            componentTmp.enabled = false;

            InvokeS.Run(() =>
            {
                randBombPrefabTmp.gameObject.SetLayerRecursively(12);
            }, OriginalFlipEvent.delay + Time.deltaTime);

            //设置初始位置
            randBombPrefabTmp.transform.position = UIManager.GetUIComponent<GameHudView_UGUI>().GetFlyBirdWorldPosition();

            Vector2 targetPos = m_board.GetScreenPos(index);
            MoveTo flight = randBombPrefabTmp.gameObject.MoveTo(targetPos, spawnDuration);

            // The board item is captured now and reused in the flight callback, which turns this
            // entity into the chosen bomb.
            Entity boardItem = m_board.GetItemAt(LayerId.Items, index);
            // After landing, the entity becomes the bomb. Then, 0.1 later, the removed gem is
            // reset, the prefab goes back to the pool and the pending count drops.
            flight.onCompleteFunc += (action) => 
            {
                InitBombWithItemType(randBombType, boardItem, index);
                InvokeS.Run(() => 
				{
					m_resetItem.Dispatch(gem);
					randBombPrefabTmp.DestroyWithPool();
					_willSpawnBombCount--;
				},
				0.1f);
            };

            // Dispatched right away, while the flight is still under way.
            m_moveItemTo.Dispatch(boardItem, index, 0, false);
        }


		/// <summary>
		/// Any drawn entry other than double round or star falls back to RoundBomb.
		/// </summary>
		private ItemTypeId GetRandomBombItemType()
		{
			ItemTypeId itemID = _placableItems.Random ();

			ItemTypeId result = ItemTypeId.None;

            switch (itemID)
            {
                #region bombs for items
                case ItemTypeId.DoubleRoundBomb:
                    result = ItemTypeId.DoubleRoundBomb;
                    break;
                    
                case ItemTypeId.StarBomb:
                    result = ItemTypeId.StarBomb;
                    break;

                default:                    
                    result =ItemTypeId.RoundBomb;
                    break;
                    #endregion
            }

			return result;
		}

		void InitBombWithItemType(ItemTypeId type, Entity item, int index)
		{
			switch (type)
			{
				case ItemTypeId.DoubleRoundBomb:
					m_itemFactory.InitDoubleRoundBomb (item, index);
					break;
				case ItemTypeId.StarBomb:
					m_itemFactory.InitStarBomb (item, index);
                    break;
                default:
					m_itemFactory.InitRoundBomb (item, index);
					break;
			}

            //for destroy block sound effect
            PlaySound playsound = item.AddComponent<PlaySound>(CId.PlaySound);
		}

		/// <summary>
		/// Uses the same cases as InitBombWithItemType, with RoundBomb as the default in both.
		/// </summary>
		string GetBombPrefabPathWithItemType(ItemTypeId type)
		{
			string result = string.Empty;

			switch (type) 
			{
			case ItemTypeId.DoubleRoundBomb:
				result = "Prefabs/Game/Items/Bomb/DoubleBombPrefab";
				break;
			case ItemTypeId.StarBomb:
				result = "Prefabs/Game/Items/Bomb/StarBombPrefab";
				break;
			default:
				result ="Prefabs/Game/Items/Bomb/RoundBombPrefab";
				break;
			}

			return result;
		}
	}


	// helper
	static class LastHurrahHelper
	{
		/// <summary>
		/// Marks each activatable, not yet activated item as activated, with a delay that is a
		/// random fraction of the fireworks duration, and stops every entity in its cell from being
		/// hit or destroyed. It returns true only if it activated something, so a repeat call with
		/// nothing new returns false.
		/// </summary>
		public static bool ActivateItems(IBoard board, ISettings settings)
		{
			bool didActivate = false;

			IList<int> indices = board.allIndices;
			for( int i = 0, l = indices.Count; i < l; i++) {

				int index = indices[i];
				Entity item = board.GetItemAt(LayerId.Items, index);

				// this item needs to be activated
				if ( item.HasComponent(CId.Activatable) && !item.HasComponent(CId.Activated) )
				{
					item.AddComponent<Activated>(CId.Activated);
					Delay delay = item.EnsureComponent<Delay>(CId.ItemEventsBaseDelay);
                    delay.delay = SeededRandom.NextFloat() * settings.lastHurrahFireworksAnimationDuration;


					// prevent all items at this index from dissolve or being hit
					IList<Entity> itemsAt = board.GetItemsAt(index);
					for( int j = 0; j < itemsAt.Count; j++) {
						Entity itemAt = itemsAt[j];
						itemAt.PreventComponent(CId.HitStopping);
						itemAt.PreventComponent(CId.DestroyStopping);
					}

					didActivate = true;
				}
			}

			return didActivate;
		}

		/// <summary>
		/// Counts the items that ActivateItems would activate, without changing them.
		/// </summary>
		public static int GetBoardBombCount(IBoard board)
		{
			var result = 0;
            IList<int> indices = board.allIndices;
			for( int i = 0, l = indices.Count; i < l; i++) {
				
				int index = indices[i];
				Entity item = board.GetItemAt(LayerId.Items, index);
				
				// this item needs to be activated
				if ( item.HasComponent(CId.Activatable) && !item.HasComponent(CId.Activated) )
				{
					++result;
				}
			}
			return result;
		}
	}
}
