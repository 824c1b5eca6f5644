namespace Alsanor.Hex4
{
    /// <summary>
    /// The game's log, the same as calmefen's.
    /// </summary>
    public class Log : calmefen.Log
    {
    }
}
