// Stand-in for the game server's accounts (Pitaya.Services): this device's player ids, kept in a file as the server
// layer keeps them, and the players bound to social accounts that this run was given. Sign-in never succeeds here,
// so a social bind is answered only where it meets one of those players.
using System.Collections.Generic;
using System.IO;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;
using UnityEngine;

namespace Pitaya.Services
{
    /// <summary>
    /// This device's player: its id on the server and the social accounts bound to it.
    /// </summary>
    public class PitayaUserIDData
    {
        public string user_id;
        public string google_play_id;
        public string game_center_id;
    }

    /// <summary>
    /// A social account: its provider ("google_play", "game_center"), its id and the player's name there.
    /// </summary>
    public class SocialData
    {
        public string ProviderID;
        public string SocialID;
        public string SocialName;
    }

    /// <summary>
    /// The server's answer when a social account is bound to another player: that player's id and saved data.
    /// </summary>
    public class SocialConflictData
    {
        public enum SocialConflictType
        {
            NO_SOCIALID_VS_NEW_SOCIALID,
            NO_SOCIALID_VS_OLD_SOCIALID
        }

        public SocialConflictType conflictType;
        public SocialData conflictSocialData;
        public string conflictUserId;
        public IUser conflictUserData;
    }

    public partial class PitayaService
    {
        private PitayaUserIDData userIDData;

        public static PitayaService Instance
        {
            get { return GameObject.FindGameObjectWithTag("Services").GetComponent<PitayaService>(); }
        }

        private static string UserIDFile
        {
            get { return Path.Combine(Application.persistentDataPath, "pitaya_id.json"); }
        }

        /// <summary>Players bound to social accounts, by social id: the player's id and saved data; only what this run was given.</summary>
        public Dictionary<string, KeyValuePair<string, JSONNode>> socialAccounts { get; } = new Dictionary<string, KeyValuePair<string, JSONNode>>();

        public PitayaUserIDData GetPitayaUserIDData()
        {
            if (userIDData == null) {
                userIDData = File.Exists(UserIDFile) ? JSON.Deserialize<PitayaUserIDData>(File.ReadAllText(UserIDFile)) : new PitayaUserIDData();
            }
            return userIDData;
        }

        public void SaveUserIDPersistentData()
        {
            File.WriteAllText(UserIDFile, JSON.Serialize(GetPitayaUserIDData()));
        }

        /// <summary>
        /// Binds a social account to this player. One bound to another player is answered with the conflict (that
        /// player's id and saved data); where the server holds none, the bind is refused and nothing is raised.
        /// </summary>
        public bool BindSocialAccount(SocialData social)
        {
            KeyValuePair<string, JSONNode> account;
            if (!socialAccounts.TryGetValue(social.SocialID, out account)) {
                return false;
            }
            var data = new User();
            data.UpdateLocal(account.Value);
            calmefen.Base.EventManager.InvokeEvent(this, new GameDataEventArgs.SocialIDConflictArg {
                socialConflictData = new SocialConflictData {
                    conflictType = SocialConflictData.SocialConflictType.NO_SOCIALID_VS_OLD_SOCIALID,
                    conflictSocialData = social,
                    conflictUserId = account.Key,
                    conflictUserData = data
                }
            });
            return true;
        }
    }
}
