// Stands in for the game server's purchasing namespace, which TrackPayment imports without using it.
namespace Pitaya.Purchasing { }
