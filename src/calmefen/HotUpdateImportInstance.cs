namespace calmefen
{
    /// <summary>
    /// The hot-update check: a check finds nothing to update, completes on the next frame
    /// and raises <see cref="GameDataEventArgs.InitialSyncDataArg"/>.
    /// </summary>
    public static class HotUpdateImportInstance
    {
        /// <summary>
        /// One checker is shared by every caller.
        /// </summary>
        private static readonly HotUpdateChecker checker = new HotUpdateChecker();

        public static HotUpdateChecker GetWWW()
        {
            return checker;
        }
    }

    public class HotUpdateChecker
    {
        private bool completed;
        private string lastError;

        public void CheckUpdate(string url)
        {
            // Reset so that IsCompleted is false until the queued callback runs.
            completed = false;
            lastError = null;
            Log.Info("HOT UPDATE : checking " + url);
            // Completion is deferred through Loom, so IsCompleted is still false when CheckUpdate
            // returns.
            Loom.QueueOnMainThread(() => {
                completed = true;
                Log.Info("HOT UPDATE : nothing to update");
                EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.InitialSyncDataArg());
            });
        }

        public bool IsCompleted() { return completed; }

        public bool HasError() { return lastError != null; }

        public string GetLastError() { return lastError; }
    }
}
