/*
 * Persists the user. It exports local data to disk under RefreshUser's lock through Loom.RunAsync,
 * logs an error when level score and star counts look inconsistent, writes to the Pitaya bucket
 * unless localOnly is set, and stores the background-music flag through DataSave.
 */
namespace Alsanor.Hex4
{
    using Newtonsoft.Json.Linq;
    using strange.extensions.command.impl;


    // in
    public class SaveUser : Command
    {
        // query
        [Inject]
        public bool localOnly { get; set; }

        [Inject]
        public IUser user { get; set; }

        //services
        [Inject]
        public IUserDataService userDataService { get; set; }

        // Sync Signal
        [Inject]
        public RefreshUserSignal refreshUserData { get; set; }
        [Inject]
        public Pitaya.Services.IPitayaService pitayaService { get; set; }

        public override void Execute()
        {
            Loom.RunAsync(() =>
            {
                // The export takes the refresh's lock, so it never reads the user mid-update.
                lock (RefreshUser.lockObj)
                {
                    userDataService.WriteToDisk(user.ExportLocal());
                }
            });


           
            // Debug
            try
            {
                // Logs an error when any score or star count has dropped below its matching last
                // count, or when score and star counts differ for main or event levels. For
                // example, 12 level scores with lastScoreCount 13 logs, and so do 12 scores
                // against 11 stars. Nothing is changed in either case.
                if (user.levelStars.Count < user.lastStarCount
                || user.levelScores.Count < user.lastScoreCount
                || user.eventLevelStars.Count < user.lastEventStarCount
                || user.eventLevelScores.Count < user.lastEventScoreCount
                || (user.levelScores.Count != user.levelStars.Count)
                || (user.eventLevelScores.Count != user.eventLevelStars.Count))
                {
                    Log.Error("SaveUser  last data is greater than new data "
                        + user.levelScores.Count + " " + user.lastScoreCount + " "
                        + user.levelStars.Count + " " + user.lastStarCount + " "
                        + user.eventLevelScores.Count + " " + user.lastEventScoreCount + " "
                        + user.eventLevelStars.Count + " " + user.lastEventStarCount
                     );
                }
            }
            catch (System.Exception e)
            {
                // An exception during the check is logged without its message, and the save goes
                // on.
                Log.Error("SaveUser  last data is greater than new data ", "");
            }

            // With localOnly true, the bucket write is skipped.
            if (false == localOnly)
            {
                pitayaService.WriteToBucket();
            }

            calmefen.Base.DataSave.Write("is_bgm_on", user.isBgmOn);

        }
    }
}
