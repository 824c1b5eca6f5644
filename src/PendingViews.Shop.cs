using UnityEngine;

// Placeholders for first-commit views of other issues that the shop's views open, hide or look for
// (GameHudView_UGUI: in-level views; the others: map screens). Delete each line when its own file comes
// into the build.
public class GameHudView_UGUI : MonoBehaviour { }
public class MapScreenTopView_UGUI : MonoBehaviour { }
public class MapLevelStartView_UGUI : MonoBehaviour { }
namespace UIViewArgs { public class OpenMapLevelSelectArgs : calmefen.Base.BaseEventArg { public int level; } }
