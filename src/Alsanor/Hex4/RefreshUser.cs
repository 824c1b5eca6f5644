/*
 * Applies user data held by the user data service, calls EnsureStars with the level list, writes
 * the exported user to disk, and reports through updatedData whether anything was applied.
 */
namespace Alsanor.Hex4
{
    using strange.extensions.command.impl;

    public class RefreshUser : Command
    {
        /// <summary>
        /// SaveUser's disk write takes the same lock, so an export never runs while this update is
        /// in progress.
        /// </summary>
        public static object lockObj = new object();

        //OUT
        [Inject]
        public ReturnValue<bool> updatedData { get; set; }

        [Inject]
        public IUser user { get; set; }
        [Inject]
        public IUserDataService userDataService { get; set; }
        [Inject]
        public ILevelList levelList { get; set; }
        public override void Execute()
        {
            lock (lockObj)
            {
                // Set to false first, so a run with no new data reports false.
                updatedData.value = false;
                if (userDataService.data != null)
                {
                    Log.Info("APP : READ NEW USER DATA FROM SERVICES");

                    user.UpdateNetwork(userDataService.data);

                    user.EnsureStars(levelList);
                    userDataService.WriteToDisk(user.ExportLocal());
                    updatedData.value = true;
                }
                else
                {
                    Log.Info("APP : NO NEW USER DATA AVAILABLE");
                }
            }
        }
    }
}
