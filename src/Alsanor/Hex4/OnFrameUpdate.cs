/*
 * Per-frame command. It advances the time ticker by the injected deltaTime, then dispatches the
 * boost refill check when the energy system is on or the life check when it is off. The energy
 * check is dispatched every frame either way.
 */
using UnityEngine;

using strange.extensions.command.impl;
using Alsanor.UnitySDK;
using Alsanor.Hex4;
using Alsanor.Hex4.Game;

namespace Alsanor.Hex4{
	public class OnFrameUpdate : Command
	{

		[Inject]
		public float deltaTime { get; set; }

		[Inject]
		public ITimeTicker timeTicker{ get; set; }

		//---------------------------------
		// SIGNALS
		//---------------------------------
		[Inject]
		public CheckToAddLifeSignal checkToAddLife { get; set; }

		[Inject]
		public CheckToAddEnergySignal checkToAddEnergy { get; set; }

		[Inject]
		public CheckToRefillBoostsSignal checkToRefillBoosts { get; set; }
		//---------------------------------
		// INJECTS
		//---------------------------------

		[Inject]
		public ISettings settings { get; set; }

		public override void Execute ()
		{
			timeTicker.Update(deltaTime);

			if(settings.useEnergySystem)
			{
				checkToRefillBoosts.Dispatch();
			}
			else
			{
				checkToAddLife.Dispatch();
			}

			checkToAddEnergy.Dispatch();
		}
	}
}
