// Stand-in for the game's server layer (Pitaya.Services): the mailbox. No server exists here, so it holds no mail of
// the server's; beside them stand the local mails of the player whose data it was given.
using System.Collections.Generic;
using System.Linq;
using Alsanor.Foundation.Json;

namespace Pitaya.Services
{
    public partial interface IPitayaService
    {
        List<JSONNode> mailDatas { get; }
    }

    public partial class PitayaService
    {
        /// <summary>
        /// The player's mails: each local mail is its entry in the player's list.
        /// </summary>
        public List<JSONNode> mailDatas
        {
            get { return user.localMail.Select(mail => (JSONNode)mail).ToList(); }
        }
    }
}
