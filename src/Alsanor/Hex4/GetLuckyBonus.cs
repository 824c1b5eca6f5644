/*
 * A command that receives a bool flag and two buff dictionaries by injection; its Execute body is
 * empty.
 */
using UnityEngine;
using strange.extensions.command.impl;
using Alsanor.Hex4;
using Alsanor.Hex4.Game;

namespace Alsanor.Hex4
{
	public class GetLuckyBonus : Command
	{


		[Inject]
		public bool isGoldBonus { get; set; }

		[Inject]
		public IBuffDic buffdic { get; set; }

		[Inject]
		public IDiceBuffDic diceBuffDic { get; set; }


		public override void Execute ()
		{
			
		}

	}
}
