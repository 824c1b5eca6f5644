using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Spine.Unity;
using Alsanor.Hex4;
using Alsanor.Services.Identity;

public class LoadingHandler : MonoBehaviour {

  public SkeletonAnimation loadingAnimation;
  public Button buttonSkipAnimation;

  public static bool safeMode { get; set; }

  /// <summary>
  /// Kept as a field so the main-scene load is still referenced after it starts.
  /// </summary>
  private AsyncOperation _loadLevelAsyncOp;
  private bool _isLoadedLoadingScene;

  void Awake()
  {
      // Ask for 60 fps during loading; the dispatcher is set up in Awake so it exists before
      // anything in Start uses it.
      Application.targetFrameRate = 60;
      Promises.MainThreadDispatcher.Init();
  }

    bool HandleSessionTrackingCalls(Dictionary<string, object> data)
    {
        return false;
    }

    void Start()
    {
        calmefen.UIManagerConfig.SetPrefabPath("Assets/Resources/Prefabs/UI/UGUI");
        InitSafeStartUp();

        StartCoroutine(PlayStartAnimation());
        calmefen.UIManager.OpenUI<IntroView_UGUI>();

    }

    private IEnumerator PlayStartAnimation()
    {
        // The Spine state may not be built on the first frames, so wait until it is before
        // playing.
        while (loadingAnimation.state == null)
        {
            yield return null;
        }
        var entry = GlobalGameFunction.PlaySpineAnimationSafe(loadingAnimation, loadingAnimation.AnimationName, false);
        // Wait for the whole intro length, then go on, unless a skip already did so.
        yield return new WaitForSeconds(entry.AnimationEnd);
        OnAnimationPause();
    }

    public void PlayLoopAnimation()
    {
        GlobalGameFunction.PlaySpineAnimationSafe(loadingAnimation, "title_roop", true);
    }

    public void OnClickSkipAnimation()
    {
        // A huge time scale for one update jumps the animation to its end, then the normal speed
        // is put back.
        loadingAnimation.AnimationState.TimeScale = 99999;
        loadingAnimation.Update(Time.deltaTime);
        loadingAnimation.AnimationState.TimeScale = 1;
        OnAnimationPause();
    }

    void OnAnimationPause()
    {
        // Both the natural end and the skip button land here, so the flag makes the main load
        // start only once.
        if (_isLoadedLoadingScene)
        {
            return;
        }
        _isLoadedLoadingScene = true;
        Destroy(buttonSkipAnimation.gameObject);
        calmefen.UIManager.OpenUI<LoadingView_UGUI>();
        calmefen.InvokeS.Run(() => {
            // Started by name, so the coroutine method must keep the name LoadMainScene.
            StartCoroutine("LoadMainScene");
        }, 0.1f, null);
    }

    /// <summary>
    /// The marker file's presence at launch turns on safe mode; it is created when missing, and
    /// nothing here deletes it.
    /// </summary>
    void InitSafeStartUp()
    {
        var filePath = Path.Combine(Application.persistentDataPath, "safe_startup");

        if (File.Exists(filePath))
        {
            LoadingHandler.safeMode = true;
        }
        else
        {
            // Only the file's presence counts, so the handle File.Create returns is closed at once.
            File.Create(filePath).Dispose();
            Log.Info("INIT : CREATED SAFE STARTUP FILE");
        }
    }

    private IEnumerator LoadMainScene()
	{
		yield return new WaitForSeconds(0.6f);

	    var startTime = Alsanor.ThreadSafe.Time.UtcNow();
		Log.Info("INIT : LOADING MAIN ...");
        Log.Info("INIT : OS = " + SystemInfo.operatingSystem + ", ENV =  " + BuildEnvironmentService.type + ", BUNDLE VERSION = 1.1.3");

        // Loaded additively, so this loading scene stays until HideLoading turns it off.
        _loadLevelAsyncOp = SceneManager.LoadSceneAsync("Main", LoadSceneMode.Additive);
	    yield return _loadLevelAsyncOp;

	    Log.Info("INIT : LOADING MAIN DONE [" + (Alsanor.ThreadSafe.Time.UtcNow().Subtract(startTime).TotalSeconds) + " s]");
    }

    public void HideLoading()
    {
        // After hiding, the textures of child Spine atlases and sprites are unloaded, so this
        // object cannot be shown again as it was.
        gameObject.SetActive(false);
        SkeletonAnimation[] smc1 = this.gameObject.GetComponentsInChildren<SkeletonAnimation>(true);
        if (smc1 != null && smc1.Length > 0)
        {
            for (int i = 0; i < smc1.Length; i++)
            {
                SkeletonAnimation xx = smc1[i];
                if (null == xx || xx.skeletonDataAsset == null)
                {
                    continue;
                }
                AtlasAsset[] atlasAssets = xx.skeletonDataAsset.atlasAssets;
                if (null == atlasAssets)
                {
                    continue;
                }
                for (int j = 0; j < atlasAssets.Length; j++)
                {
                    AtlasAsset xx2 = xx.skeletonDataAsset.atlasAssets[j];
                    if (null != xx2.materials)
                    {
                        for (int k = 0; k < xx2.materials.Length; k++)
                        {
                            Material mm = xx2.materials[k];
                            if (null != mm)
                            {
                                Resources.UnloadAsset(mm.mainTexture);
                            }
                        }
                    }
                }
            }
        }
        SpriteRenderer[] smc2 = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
        if (smc2 != null && smc2.Length > 0)
        {
            for (int i = 0; i < smc2.Length; i++)
            {
                SpriteRenderer xx = smc2[i];
                // Unlike the Spine loop, there is no null check on the material here.
                Resources.UnloadAsset(xx.sharedMaterial.mainTexture);
            }
        }
    }
}
