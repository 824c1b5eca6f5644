// Stands in for StrangeIoC's ContextView (strange.extensions.context.impl): the MonoBehaviour on the root object that holds its context.
using strange.extensions.context.api;
using strange.extensions.mediation.impl;

namespace strange.extensions.context.impl
{
	public class ContextView : View
	{
		public IContext context { get; set; }

		/// <summary>Destroying the root object tears its context down.</summary>
		protected virtual void OnDestroy()
		{
			context?.OnRemove();
			context = null;
		}
	}
}
