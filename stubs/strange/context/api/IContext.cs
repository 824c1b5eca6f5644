// Stands in for StrangeIoC's context api (strange.extensions.context.api): what a context offers.
namespace strange.extensions.context.api
{
	public interface IContext
	{
		/// <summary>Runs instantiateCoreComponents, mapBindings, postBindings, then Launch (once).</summary>
		IContext Start();
		void Launch();
		IContext AddContext(IContext context);
		IContext RemoveContext(IContext context);
		object GetContextView();
		/// <summary>Tears the context down (its command bindings stop listening).</summary>
		void OnRemove();
	}
}
