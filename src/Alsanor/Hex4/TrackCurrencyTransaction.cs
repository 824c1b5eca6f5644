/*
 * A tracking command that receives a currency transaction payload by injection: type, amount
 * spent, amount bought, balance before buying, and item. It also injects the server service. Its
 * Execute body is empty.
 */
using UnityEngine;
using strange.extensions.command.impl;
using Alsanor.UnitySDK;
using Alsanor.Hex4;
using Alsanor.UnitySDK.Analytics;
using Alsanor.UnitySDK.Analytics.Serialization;

namespace Alsanor.Hex4
{
    public class TrackCurrencyTransaction : TrackBase
    {
        [Inject] 
        public TransactionData transactionData { get; set; }

        [Inject]
        public Pitaya.Services.IPitayaService pitayaService { get; set; }

        /// <summary>
        /// Hides TrackBase's levelList property of the same name, so code in this class reads this
        /// one.
        /// </summary>
        [Inject] 
        public ILevelList levelList { get; set; }

        public override void Execute()
        {
            
        }

        public class TransactionData
        {
            //参数
            public string type { get; set; }
            public int amountSpent { get; set; }
            public int amountBought { get; set; }
            public int amountBeforeBuying { get; set; }
            public string item { get; set; }


        }


    }
}
