/*
 * Walks every level in the level list and repairs references that the game config lacks. An
 * unknown boss name or spawning set is logged as an error and replaced by the first configured
 * boss or the first available spawning set, when the config has one. Each level is checked inside
 * its own try block, so one failing level does not stop the rest.
 */
using Newtonsoft.Json.Linq;
using System;

namespace Alsanor.Hex4
{
    using strange.extensions.command.impl;

    public class CheckLevelsForSanity : Command
    {
        [Inject]
        public ILevelList levels { get; set; }

        [Inject]
        public IGameConfig gameConfig { get; set; }

        public override void Execute()
        {
            var count = levels.levels.Count;

            for (int i = 0; i < count; i++)
            {
                var level = levels.levels[i];

                try
                {
                    // If CheckBoss throws, this level's spawning set is not checked; the exception
                    // text is logged at info level and the loop moves on.
                    CheckBoss(level, i);
                    CheckSpawningSet(level, i);
                }
                catch (Exception e)
                {
                    Log.Info("CHECK LEVELS FAILED FOR " + level.name + " (" + level.id + "), EXCEPTION = " + e.Message);
                }
            }
        }

        private void CheckBoss(ILevel level, int number)
        {
            // An empty name or "0" is left as it is and never looked up.
            if (!string.IsNullOrEmpty(level.bossName) && level.bossName != "0" && gameConfig.GetBoss(level.bossName) == null)
            {
                Warn(number, "The boss " + level.bossName + " isn't present in the game.json. Using default value.");

                // With no bosses configured, the warning is still logged and the level keeps its
                // unknown name.
                if (gameConfig.bosses.Count > 0)
                {
                    level.bossName = gameConfig.bosses[0].name;
                }
            }
        }

        private void CheckSpawningSet(ILevel level, int number)
        {
            if (gameConfig.GetSpawiningSet(level.spawningSetName) == null)
            {
                Warn(number, "The spawning set " + level.spawningSetName + " isn't present in the game.json. Using default value.");

                if (gameConfig.availableSpawningSets.Count > 0)
                {
                    level.spawningSetName = gameConfig.availableSpawningSets[0];
                }
            }
        }

        private void Warn(int num, string msg)
        {
            Log.Error("Level " + num + " is invalid. " + msg ,"");
        }


    }


}
