using UnityEngine;

// Placeholders for first-commit views that other issues bring into the build, with only the members their
// callers use, so those callers build. Delete each line when its own file (src/<View>.cs) comes into the build.
public class GameTaskView_UGUI : MonoBehaviour { }
public class StoryView_UGUI : MonoBehaviour { }
