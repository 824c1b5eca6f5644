namespace GameDataEventArgs
{
    /// <summary>
    /// The player claims the reward of an achievement.
    /// </summary>
    public class AchievementGetArg : calmefen.Base.BaseEventArg
    {
        public int achievementId;
    }

    /// <summary>
    /// The achievement list was rebuilt: recount the friends the player invited.
    /// </summary>
    public class AchievementRefreshInviteFriendsCount : calmefen.Base.BaseEventArg
    {
    }
}
