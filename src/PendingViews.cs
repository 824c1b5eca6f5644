using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Declarations of first-commit views that other issues bring into the build (the map screens: issue 5;
// the in-level views: issue 10), with only the members level play calls, so level play builds and can
// open and close them. Delete this file when those views come in.
public class MapScreenView_UGUI : MonoBehaviour { }
public class MapScreenTopView_UGUI : MonoBehaviour { }
public class EventMapScreenView_UGUI : MonoBehaviour { }
public class MapLevelStartView_UGUI : MonoBehaviour { }
public class ContinueView_UGUI : MonoBehaviour { }
public class VictoryView_UGUI : MonoBehaviour { }
public class BoostEffectView_UGUI : MonoBehaviour { }

public class GameHudView_UGUI : MonoBehaviour
{
    public List<Text> GetConditionTxList() { return new List<Text>(); }

    public void PlayFlyBirdAnimation(float seconds) { }

    public Vector3 GetFlyBirdWorldPosition() { return transform.position; }
}
