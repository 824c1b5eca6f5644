/*
 * Builds the three layer entities of one board cell in order: field, item, cover. For a visible
 * cell each type is read from the level data at the cell's grid position, with the row shifted by
 * the board's scroll offset. An invisible cell gets fixed placeholder types instead. The item is
 * created through the item init signal, marked as coming from level data, and visible normal gems
 * are added to the board's gem index list.
 */
using Alsanor.Hex4;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class InitBoardItemStack : Command
	{
		[Inject] public int index { get; set; }
		[Inject] public System.Collections.Generic.IDictionary<LayerId, Entitas.Entity> entities { get; set; }
		[Inject] public bool isVisible { get; set; }

		[Inject] public IBoard board { get; set; }
		[Inject] public ILevel level { get; set; }
		[Inject] public InitItemSignal initItem { get; set; }
		[Inject] public IItemFactory itemFactory { get; set; }


		public InitBoardItemStack ()
		{
		}

		public override void Execute ()
		{
			// The dictionary must hold all three layer keys; a missing key makes the indexer
			// throw.
			AddField (entities [LayerId.Fields]);
			AddItem (entities [LayerId.Items]);
			AddCover (entities [LayerId.Covers]);
		}

		private void AddField (Entitas.Entity item)
		{
			string type = !isVisible ? "-" : GetItemType("fields");
			itemFactory.InitField(item, type, index, true);
		}

		private void AddItem(Entitas.Entity item)
		{
			string type = !isVisible ? "+" : GetItemType("items");
			// Only visible cells whose type is "*" are recorded, so the "+" placeholder never
			// counts as a normal gem.
			if ( isVisible && (type == "*") )
			{
				board.allNormalGemIndices.Add(index);
			}

			initItem.Dispatch(item, type, index, new InitItemOptionsVO(){
				initFromLevelData = true
			});
		}

		private void AddCover(Entitas.Entity item)
		{
			string type = !isVisible ? "-" : GetItemType("covers", "-");
			itemFactory.InitCover(item, type, index, true);
		}

		/// <summary>
		/// The row adds scrollOffset so the level data is read at the scrolled position. A missing
		/// entry yields defValue, which is null for fields and items and "-" for covers.
		/// </summary>
		private string GetItemType(string layerId, string defValue = null)
		{
			int x = board.GetGridX(index);
			int y = board.GetGridY(index) + board.scrollOffset;

			string type = level.GetFromLayer(layerId, "types", x, y);
			type = type != null ? type : defValue;
			return type;
		}

	}

} // namespace Alsanor.Hex4
