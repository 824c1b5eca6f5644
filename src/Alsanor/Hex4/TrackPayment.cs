/*
 * Declares a payment tracking command with an injected TrackPaymentData and Pitaya service, a set
 * of reason string constants, and a static currentReason.
 */
using Pitaya.Purchasing;
using Alsanor.Hex4;
using Pitaya.Services;

namespace Alsanor.Hex4
{
	public class TrackPayment : TrackBase
	{		
		public const string REASON_MAP 				= "map";
		public const string REASON_LIVES 			= "lives";
		public const string REASON_COINS 			= "coins";
		public const string REASON_OUT_OF_MOVE 		= "out_of_moves";
		public const string REASON_OUT_OF_COIN		= "out_of_coins";
		public const string REASON_LUCKY_BONUS 		= "lucky_bonus";
		public const string REASON_LEVEL_BOOST		= "level_boosts";
		
		public class TrackPaymentData 
		{
			public TrackPaymentData ()
			{
			}
			public string step { get; set; }
			public string st1 { get; set; }
			public string order_id { get; set; }
			public string ec { get; set; }
			public string em { get; set; }
			public string reason { get; set; }
			/// <summary>
			/// The price is stored as a float.
			/// </summary>
			public float priceJPY { get; set; }
		}

		[Inject]
		public TrackPaymentData trackPaymentData {get;set;}
		[Inject]
		public IPitayaService pitayaService{ get; set; }

		/// <summary>
		/// Static, so every instance shares one value, which starts empty and lasts until it is
		/// reassigned.
		/// </summary>
		public static string currentReason = string.Empty;
		
		public TrackPayment()
		{

		}
		
		public override void Execute ()
		{
		}		
	}
}
