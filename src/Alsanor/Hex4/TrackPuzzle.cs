/*
 * Declares a tracking command that receives, by injection, a TrackPuzzleData carrying a picture id
 * and the Pitaya service.
 */
namespace Alsanor.Hex4
{
	public class TrackPuzzle : TrackBase
	{		
		public class TrackPuzzleData
        {
            public TrackPuzzleData ()
            {}
            public int picId { get; set; }
        }
		[Inject]
		public TrackPuzzleData trackPuzzleData { get; set; }

		[Inject]
		public Pitaya.Services.IPitayaService pitayaService { get; set; }

		public TrackPuzzle()
 		{
		}
		
		public override void Execute ()
		{
		}		
	}
}
