using System.Collections.Generic;
using System.Linq;
using Alsanor.Hex4;
using calmefen;
using Entitas;
using Hex4.Example;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;

namespace Hex4.Tests
{
    /// <summary>
    /// Level play: entering a level from the level start screen, turns, pause, quit and retry, win, loss,
    /// bought moves, props and the companion.
    /// </summary>
    public class LevelPlayTests
    {
        /// <summary>
        /// Starts the program and enters a level as the level start screen does (StartLevelArg).
        /// </summary>
        static void Enter(int level, params int[] items)
        {
            Program.Start();
            Random.InitState(7);
            ModelInstance.Instance.levelListService.currentLevelIndex = level;
            ((object)null).InvokeEvent(new UIEventArgs.StartLevelArg { currentLevelIndex = level, itemIDs = items.ToList() });
            Host.Run(2);
        }

        static T Game<T>()
        {
            foreach (var e in FrameDriver.Exceptions) System.Console.WriteLine("EXC " + e);
            var view = GameObject.FindGameObjectWithTag("Game").GetComponent<GameContextView>();
            return ((CrossContext)view.context).injectionBinder.GetInstance<T>();
        }

        static Entity Item(int index) => Game<IBoard>().GetItemAt(LayerId.Items, index);

        static ItemTypeId TypeAt(int index) => Item(index).GetComponent<ItemType>(CId.ItemType).id;

        [Fact]
        public void EnteringALevelBuildsItsBoardAndStartsTheGame()
        {
            Enter(4);
            var board = Game<IBoard>();
            Assert.Equal(63, board.allIndices.Count);
            Assert.Equal(ItemTypeId.Layered, TypeAt(6 * 7));
            Assert.Equal(ItemTypeId.NormalGem, TypeAt(6 * 7 + 1));
            Assert.Equal(ItemTypeId.Field, board.GetItemAt(LayerId.Fields, 0).GetComponent<ItemType>(CId.ItemType).id);
            Assert.Equal(ItemTypeId.Empty, board.GetItemAt(LayerId.Covers, 0).GetComponent<ItemType>(CId.ItemType).id);
            Assert.Equal(PhaseType.ReceivingInput, Game<IGamePhases>().currentType);
            Assert.Equal(19, Game<IRound>().maxMoves);
            Program.NoExceptions();
        }
    }
}
