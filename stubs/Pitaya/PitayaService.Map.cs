// Stand-in for the game's server layer (Pitaya.Services): the mailbox. No server exists here, so it holds no mail.
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Pitaya.Services
{
    public partial interface IPitayaService
    {
        List<JSONNode> mailDatas { get; }
    }

    public partial class PitayaService
    {
        public List<JSONNode> mailDatas { get; } = new List<JSONNode>();
    }
}
