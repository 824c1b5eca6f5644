/*
 * An empty internal class with no members, data or behaviour.
 */
using UnityEngine;

namespace Assets.Sources.Hex4.App.Commands.Init
{
    class UpdateCalculatedLevelSettingsSignal
    {
    }
}
