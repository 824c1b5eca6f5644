// Stand-in for the promise library's main-thread dispatcher (Promises).
namespace Promises
{
    /// <summary>
    /// Runs promise continuations on the main thread; the frame loop is that thread here.
    /// </summary>
    public static class MainThreadDispatcher
    {
        public static void Init()
        {
        }
    }
}
