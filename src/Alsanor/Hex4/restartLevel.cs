/*
 * Restarts the current level. It hides the unlock-level popup state and removes the running game,
 * then picks restart events from the current level's type. Each supported type first dispatches
 * screenId + "!RestartCleanup" and then a restart event. Normal and Treasure share "!Restart",
 * Mini uses "!MiniRestart" and Activity uses "!StartEventLevel". Any other type is only logged.
 */
using UnityEngine;
using strange.extensions.command.impl;
using Alsanor.UnitySDK;

namespace Alsanor.Hex4
{
    public class RestartLevel : Command
    {

        //---------------------------------
        // GLOBAL
        //---------------------------------

        [Inject]
        public string screenId { get; set; }

        //---------------------------------
        // SIGNALS
        //---------------------------------
        [Inject]
        public RemoveGameSignal removeGame { get; set; }

        [Inject]
        public ManagedViewEventSignal managedViewEvent{ get; set;}
        //---------------------------------
        // INJECTS
        //---------------------------------

        [Inject]
        public ILevelList levelList { get; set; }

        [Inject]
        public IUser user { get; set; }

        [Inject]
        public IUIState uiState { get; set; }


        public override void Execute()
        {
            // Reset before the game is removed so the popup does not carry over into the restarted
            // level.
            uiState.unlockLevel.state = (int)UnlockLevel.State.NotShowing;

            removeGame.Dispatch();

            // The type comes from the current level index, which this command does not change.
            LevelType.TypeID typeID = LevelType.GetLevelType(levelList.currentLevelIndex);
            if (typeID == LevelType.TypeID.Normal)//正常关卡
            {
                // Cleanup is always sent before the restart event; with screenId "Game" the event
                // is "Game!RestartCleanup".
                managedViewEvent.Dispatch(screenId + "!RestartCleanup"); //释放资源 
                managedViewEvent.Dispatch("!Restart");
            }
            else if (typeID == LevelType.TypeID.Mini)//鲤鱼关卡
            {
                managedViewEvent.Dispatch(screenId + "!RestartCleanup"); //释放资源
                managedViewEvent.Dispatch("!MiniRestart");
            }
			else if (typeID == LevelType.TypeID.Activity) 
			{ //活动关卡
				managedViewEvent.Dispatch (screenId+"!RestartCleanup"); //释放资源
				managedViewEvent.Dispatch ("!StartEventLevel");
			}
            else if (typeID == LevelType.TypeID.Treasure) 
            { //寻宝关卡
                managedViewEvent.Dispatch (screenId+"!RestartCleanup"); //释放资源
                managedViewEvent.Dispatch ("!Restart");
            }
            else
            {
                Debug.LogError("restart level error: unsupport type="+typeID);
            }
        }
    }
}
