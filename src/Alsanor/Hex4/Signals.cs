using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    /// <summary>Saves the user; true keeps the save local (no server write).</summary>
    public class SaveUserSignal : Signal<bool> { }

    /// <summary>Merges newer user data from the server; the value answers whether there was any.</summary>
    public class RefreshUserSignal : Signal<ReturnValue<bool>> { }

    public class RefreshFromConfigSignal : Signal { }

    /// <summary>An event for the managed views, by id.</summary>
    public class ManagedViewEventSignal : Signal<string> { }

    public class InitManagedViewsSignal : Signal { }

    public class ResolveIdentityConflictSignal : Signal<Alsanor.Services.Identity.IdentityConflict> { }

    public class RedirectToUpdateSiteSignal : Signal { }

    public class CurrentLevelIndexChangedSignal : Signal { }
}

namespace Alsanor.Strange.Mediators
{
    public class MediateViewSignal : Signal { }
}
