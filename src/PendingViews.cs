using UnityEngine;

// Placeholders for first-commit views that other issues bring into the build; the map screens open,
// close or name them. Delete each line when its own file (src/<View>.cs) comes into the build.
public class GameMenuView_UGUI : MonoBehaviour { }
public class GameTaskView_UGUI : MonoBehaviour { }
public class StoryView_UGUI : MonoBehaviour { }
public class UITutorialView_UGUI : MonoBehaviour { public static bool isTutorial { get; private set; } }
public class GameHudView_UGUI : MonoBehaviour { }
