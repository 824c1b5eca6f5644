using Alsanor.Lambda.Control.Monad;

namespace Alsanor.Services.Identity
{
    /// <summary>
    /// Two states claim the signed-in identity; the new state's id, if any.
    /// </summary>
    public class IdentityConflict
    {
        public Option<string> NewStateId { get; set; } = Option<string>.None;
    }
}
