/*
 * Turns a one-character type code into a configured item on the given entity by calling the
 * matching item factory initializer for the board index. With initFromLevelData set, colored items
 * read their color from the level's items layer at the cell; otherwise they get a random color. A
 * few codes always read color or direction from level data. Some bomb kinds also play a creation
 * sound, and two kinds get an idle event queued. An unknown code matches no case and leaves the
 * entity untouched.
 */
using Alsanor.Curves.Hex4;
using Alsanor.Hex4;
using strange.extensions.command.impl;
using Entitas;
using System;

namespace Alsanor.Hex4
{
	public class InitItem : Command
	{
		[Inject] public Entity item { get ; set; }
		[Inject] public string type { get ; set; }
		[Inject] public int index { get ; set; }
		[Inject] public InitItemOptionsVO options { get; set; }
		[Inject] public IBoard board { get ; set; }
		[Inject] public ILevel level { get ; set; }
		[Inject] public IColors colors { get ; set; }
		[Inject] public IRound round { get ; set; }
		[Inject] public IItemFactory itemFactory { get; set; }
        [Inject] public IAudioService audioService { get; set; }


		public InitItem ()
		{
		}

		public override void Execute()
		{
			ColorId colorId = ColorId.None;
			int dir = 0;

			switch(type)
			{
				case "*":
					// Level data decides the color only when options say the item comes from the
					// level; spawned gems get ColorId.Random.
					colorId = options.initFromLevelData ? GetColorId(): ColorId.Random;
					itemFactory.InitNormalGem(item, index, colorId);
					break;

				case "-":
					itemFactory.InitWindowGem(item, index);
					break;

				case "+":
					itemFactory.InitBlockingGem(item, index);
					break;

				case "G":
					itemFactory.InitGlue(item, index);
					break;

				case "=":
					// hitpoints is passed through unchanged and is -1 unless the caller set it.
					itemFactory.InitLayeredItem(item, index, options.initFromLevelData, options.hitpoints);
					break;

				case "d":
					itemFactory.InitDirtGem(item, index, options.initFromLevelData, options.hitpoints);
					break;

				case "!":
					itemFactory.InitDroppingItem(item, index, ItemTypeId.Drop1);
					break;

				case "|":
					itemFactory.InitDroppingItem(item, index, ItemTypeId.Drop2);
					break;

				case ":":
					itemFactory.InitDroppingItem(item, index, ItemTypeId.Drop3);
					break;
				
				case "M":
					itemFactory.InitEventDroppingItem(item, index, ItemTypeId.EventDrop1);
					break;
				case "t":
					// Reads entry 2 of the row for this level. A levelNum of 0 or one beyond the
					// table gives an out-of-range index.
					int treasureNum = TreasureBoxConstants.treasureBoxMap[level.levelNum - 1][2];	// levelNum 是从1开始的
					itemFactory.InitTreasureBoxDroppingItem(item, index, treasureNum, ItemTypeId.TreasureBoxDrop1);
					break;
				
				case "V":
					// The cream item and the bricks each get an Idle event on their event
					// component, which is created if absent.
					itemFactory.InitCreamItem(item, index);
					 //暂时需要这个事件
                    ItemEvents itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
                    ItemEvents.Event idleEvent = new ItemEvents.Event() { id = ItemEventId.Idle };
                    itemEvents.events.Add(idleEvent);
					break;
				case "U":
					itemFactory.InitBricks(item, index);
					 //暂时需要这个事件
                    itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
                    idleEvent = new ItemEvents.Event() { id = ItemEventId.Idle };
                    itemEvents.events.Add(idleEvent);
					break;

				case "W":
					itemFactory.InitCreamFactoryItem(item, index);
					break;

				case "o":
					itemFactory.InitEmptyItem(item, index, LayerId.Items);
					break;

				// bomb
				case "b":
					itemFactory.InitRoundBomb(item, index);
					break;

				case "s":
					itemFactory.InitLineBomb(item, index);
					break;

				case "r":
					itemFactory.InitRainbow(item, index);
					break;

				case "S":
					itemFactory.InitStarBomb(item, index);
                    // A creation sound plays for this bomb kind and for Z, B and h; b, s, r and R
                    // play nothing here.
                    audioService.Play(AudioId.CreateBulletStar, 0.26f, true);
					break;

				case "Z":
					itemFactory.InitTriLineBomb(item, index);
                    audioService.Play(AudioId.CreateTripleLine, 0.26f, true);
					break;

				case "B":
					itemFactory.InitDoubleRoundBomb(item, index);
                    audioService.Play(AudioId.CreateDoubleBomb, 0.26f, true);
					break;

				case "h":
					itemFactory.InitTriRoundBomb(item, index);
                    audioService.Play(AudioId.CreateTripleBomb, 0.26f, true);
					break;

				case "R":
					itemFactory.InitDoubleRainbow(item, index);
					break;

				// layered
				case "c":
					colorId = options.initFromLevelData ? GetColorId(): ColorId.Random;
					itemFactory.InitClimber(item, index, colorId);
					break;

				// curves extras
				case "$":
					itemFactory.InitBoss(item, index);
					break;

				case "%":
					itemFactory.InitBossPart(item, index);
					break;
				case "￥":
					itemFactory.InitTreasureBox(item, index);
					break;
				case "E":
					itemFactory.InitTreasureBoxPart(item, index);
					break;
				case "w":
					// The wheel always gets 6 rather than options.hitpoints.
					itemFactory.InitWheel(item, index, options.initFromLevelData, 6);
					break;

				case "n":
					itemFactory.InitSnake(item, index);
					break;

				case "C":
					// C and K share InitCannon and differ only in the boolean flag.
					itemFactory.InitCannon(item, index, true);
					break;

				case "K":
					itemFactory.InitCannon(item, index, false);
					break;

				case "g":
					// Cannon gems, question gems and keys always read their color from level data,
					// whatever initFromLevelData says.
					colorId = GetColorId();
					dir = GetDirection();
					itemFactory.InitCannonGem(item, index, colorId, dir);
					break;

				case "Q":
					colorId = GetColorId();
					itemFactory.InitQuestionGem(item, index, colorId);
					break;

				case "i":
					itemFactory.InitIcanItem(item, index, options.initFromLevelData, options.hitpoints);
					break;

				case "T":
					itemFactory.InitStone(item, index);
					break;

				case "f":
					// f and e differ only in the cleaner flag, and both read their direction from
					// the options field.
					dir = GetOptionDirection();
					itemFactory.InitCleaner(item, index, false, dir);
					break;

				case "e":
					dir = GetOptionDirection();
					itemFactory.InitCleaner(item, index, true, dir);
					break;

				case "y":
					colorId = GetColorId();
					itemFactory.InitKey(item, index, colorId);		
					break;
			}
		}

		/// <summary>
		/// "?" maps to Random; any other entry gets "Color" prepended before lookup, so "3" is
		/// looked up as "Color3".
		/// </summary>
		private ColorId GetColorId()
		{
			int x = board.GetGridX(index);
			int y = board.GetGridY(index) + board.scrollOffset;
			string color = level.GetFromLayer("items", "colors", x, y);
			bool isRandom = color == "?";
			ColorId colorId = isRandom ? ColorId.Random : colors.GetColorId("Color" + color);
			return colorId;
		}

		/// <summary>
		/// "?" yields 7; any other value goes through int.Parse, so a null or non-numeric entry
		/// throws.
		/// </summary>
		private int GetOptionDirection()
		{
			int x = board.GetGridX(index);
			int y = board.GetGridY(index) + board.scrollOffset;
			string direction = level.GetFromLayer("items", "options", x, y);
			bool isRandom = direction == "?";
			int dir = ( isRandom ? 7 : int.Parse(direction) );
			return dir;
		}

		/// <summary>
		/// Same parsing as GetOptionDirection but reads the colors field, so a cannon gem's color
		/// and direction come from one entry.
		/// </summary>
		private int GetDirection()
		{
			int x = board.GetGridX(index);
			int y = board.GetGridY(index) + board.scrollOffset;
			string direction = level.GetFromLayer("items", "colors", x, y);
			bool isRandom = direction == "?";
			int dir = ( isRandom ? 7 : int.Parse(direction) );
			return dir;
		}




	}

}
