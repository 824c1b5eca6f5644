/*
 * Declares a tracking command injected with a TrackSocialData holding a type string, plus three
 * short code constants for link sharing, picture sharing and invites.
 */
namespace Alsanor.Hex4
{
	public class TrackSocial : TrackBase
	{		
		public class TrackSocialData
		{
			public string type;
		}

		public const string SHARE_LINK		= "sl";
		public const string SHARE_PICTURE	= "sp";
		public const string FB_INVITE		= "fi";
		
		[Inject]
		public TrackSocialData trackSlData {get;set;}
		
		public TrackSocial()
		{
		}
		
		public override void Execute ()
		{
		}		
	}
}
