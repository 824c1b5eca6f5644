namespace Alsanor.Hex4
{
    /// <summary>
    /// Mission configs. Injected, but no config fills it and nothing reads it.
    /// </summary>
    public interface IMissionConfigList
    {
    }

    public class MissionConfigList : IMissionConfigList
    {
    }

    /// <summary>
    /// Puzzle mission configs. Injected, but no config fills it and nothing reads it.
    /// </summary>
    public interface IPuzzleMissionConfigList
    {
    }

    public class PuzzleMissionConfigList : IPuzzleMissionConfigList
    {
    }

    /// <summary>
    /// Mini characters. Injected, but no config fills it and nothing reads it.
    /// </summary>
    public interface IMiniCharDic
    {
    }

    public class MiniCharDic : IMiniCharDic
    {
    }

    /// <summary>
    /// Treasure boxes. Injected, but no config fills it and nothing reads it.
    /// </summary>
    public interface ITreasureBoxList
    {
    }

    public class TreasureBoxList : ITreasureBoxList
    {
    }

    /// <summary>
    /// Where treasure boxes spawn. Injected, but no config fills it and nothing reads it.
    /// </summary>
    public interface ITreasureSpawnList
    {
    }

    public class TreasureSpawnList : ITreasureSpawnList
    {
    }

    /// <summary>
    /// What the companion's passive skill gathered this round.
    /// </summary>
    public interface IPassiveSkillDataPerRound
    {
        void AddScore(IScore score);
    }

    public class PassiveSkillDataPerRound : IPassiveSkillDataPerRound
    {
        /// <summary>
        /// The chosen AddScore start items add their percent of the round's score, unmultiplied.
        /// </summary>
        public void AddScore(IScore score)
        {
            int bonus = GameMediator_UGUI.Instance.GetStartItemEffect_AddScore(score.amount);
            score.SetMultiplier(1);
            score.AddScore(bonus, -1);
        }
    }
}
