/*
 * Clears an entity for reuse. It drops the entity from the hinted items, asks its view, if any, to
 * remove itself after the entity's destroy delay, and then strips all of its components. A failing
 * view removal is caught and logged with the level index, so the components are still removed.
 */
using Entitas;
using strange.extensions.command.impl;
using System.Collections.Generic;
using calmefen;

namespace Alsanor.Hex4
{
	public class ResetItem : Command
	{
		[Inject] public Entity item { get ; set; }
		[Inject] public IHint hint { get; set; }
		[Inject] public ILevelList levelList { get; set; }
		
		public ResetItem ()
		{
		}

		public override void Execute()
		{
			if (hint.hintedItems.Contains(item))
			{
				hint.hintedItems.Remove(item);
			}

			// 清除表现
            if(item.HasComponent(CId.ViewComponent))
            {
                var viewComponent = item.GetComponent<ViewComponent>(CId.ViewComponent);
                if (viewComponent.view != null)
                {
                    try
                    {
                        // EnsureComponent adds a DelayDestroy component before its delay is read
                        // if the entity has none.
                        viewComponent.view.Remove(item.EnsureComponent<Delay>(CId.DelayDestroy).delay);
                    }
                    catch
                    {
                        Log.Error("ResetItem component view Remove  " + viewComponent.view + " level number " + levelList.currentLevelIndex + " item " + item.ToString());
                    }
                }
            }

			// Runs whether or not the view removal succeeded.
			item.RemoveAllComponents();

		}

	}

} // namespace Alsanor.Hex4
