/*
 * Receives the injected level but does nothing when run, because the constructor and Execute are
 * both empty.
 */
using Entitas;
using strange.extensions.command.impl;
using Alsanor.Curves.Hex4;
using Alsanor.Json;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class CustomLevelCommand : Command
	{
		[Inject] public ILevel level{ get; set; }

		public CustomLevelCommand()
		{
		}

		public override void Execute()
		{
		}
	}
}
