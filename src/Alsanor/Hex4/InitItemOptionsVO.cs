/*
 * Carries per-init choices: whether values come from level data, and a hitpoint override.
 */
using Alsanor.Hex4;
using strange.extensions.command.impl;
using Entitas;

namespace Alsanor.Hex4
{
	public class InitItemOptionsVO
	{
		public bool initFromLevelData = false;
		public int hitpoints = -1; // -1 default
	}

}
