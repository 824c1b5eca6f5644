// Stand-in for the game's server layer (Pitaya.Services): no server exists here. It keeps what earlier calls
// stored in this run and answers from that; it never makes data up.
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;
using UnityEngine;

namespace Pitaya.Services
{
    public partial interface IPitayaService
    {
        JSONNode activityArray { get; }
        void InitUserDataContext(IUser user, SaveUserSignal saveUser);
        void WriteToBucket();
        void ReadFromPlayer();
    }

    public partial class PitayaService : MonoBehaviour, IPitayaService
    {
        private IUser user;
        private JSONNode bucket;
        /// <summary>Whether the bucket is newer than the player's data: only a save that this device did not make is.</summary>
        private bool bucketIsNewer;

        /// <summary>The live activities; only what this run was given.</summary>
        public JSONNode activityArray { get; set; }

        public void InitUserDataContext(IUser user, SaveUserSignal saveUser)
        {
            this.user = user;
        }

        /// <summary>
        /// Keeps the user's data as the server's copy.
        /// </summary>
        public void WriteToBucket()
        {
            bucket = user.ExportLocal();
            bucketIsNewer = false;
        }

        /// <summary>
        /// This player's save from another device reaches the server: newer than what this device holds.
        /// </summary>
        public void SaveFromOtherDevice(JSONNode data)
        {
            bucket = data;
            bucketIsNewer = true;
        }

        /// <summary>
        /// Hands the server's copy, when it is newer than the player's, to the user data service as newer data.
        /// </summary>
        public void ReadFromPlayer()
        {
            if (bucketIsNewer) {
                GetComponent<UserDataService>().data = bucket;
            }
        }
    }
}
