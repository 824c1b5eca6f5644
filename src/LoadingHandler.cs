/*
 * Drives the loading screen. On start it checks for safe mode, plays the title Spine animation and
 * opens the intro view. When the animation ends or skip is pressed, OnAnimationPause opens the
 * loading view and starts loading the "Main" scene additively. HideLoading later hides this object
 * and unloads the textures used by its Spine atlases and sprites.
 */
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

  /// <summary>
  /// Static, so other code can read it without a reference to this component; it is set true only
  /// when the startup marker file already exists.
  /// </summary>
  public static bool safeMode { get; set; }

  private AsyncOperation _loadLevelAsyncOp;
  private bool _isLoadedLoadingScene;

  void Awake()
  {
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
        // Waits one frame at a time until the Spine component has an animation state to play on.
        while (loadingAnimation.state == null)
        {
            yield return null;
        }
        var entry = GlobalGameFunction.PlaySpineAnimationSafe(loadingAnimation, loadingAnimation.AnimationName, false);
        // Waits the entry's AnimationEnd in seconds, then goes on as if the animation had paused.
        yield return new WaitForSeconds(entry.AnimationEnd);
        OnAnimationPause();
    }

    public void PlayLoopAnimation()
    {
        GlobalGameFunction.PlaySpineAnimationSafe(loadingAnimation, "title_roop", true);
    }

    public void OnClickSkipAnimation()
    {
        // A huge time scale makes this single Update advance the animation by deltaTime × 99999,
        // well past its end; the scale is then put back to 1.
        loadingAnimation.AnimationState.TimeScale = 99999;
        loadingAnimation.Update(Time.deltaTime);
        loadingAnimation.AnimationState.TimeScale = 1;
        OnAnimationPause();
    }

    void OnAnimationPause()
    {
        // Both the end of PlayStartAnimation and the skip button arrive here, and the flag turns
        // the second call into a no-op, so the button is destroyed and the scene load started only
        // once.
        if (_isLoadedLoadingScene)
        {
            return;
        }
        _isLoadedLoadingScene = true;
        Destroy(buttonSkipAnimation.gameObject);
        calmefen.UIManager.OpenUI<LoadingView_UGUI>();
        calmefen.InvokeS.Run(() => {
            // Started by name, so renaming LoadMainScene breaks this without a compile error.
            StartCoroutine("LoadMainScene");
        }, 0.1f, null);
    }

    void InitSafeStartUp()
    {
        var filePath = Path.Combine(Application.persistentDataPath, "safe_startup");

        // If the file already exists, safe mode is set; if not, it is created so that it exists on
        // a later start.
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

        // Additive loading keeps this scene, and its loading view, alive while Main loads.
        _loadLevelAsyncOp = SceneManager.LoadSceneAsync("Main", LoadSceneMode.Additive);
	    yield return _loadLevelAsyncOp;

	    // The logged time is measured from after the 0.6 s wait.
	    Log.Info("INIT : LOADING MAIN DONE [" + (Alsanor.ThreadSafe.Time.UtcNow().Subtract(startTime).TotalSeconds) + " s]");
    }

    public void HideLoading()
    {
        // The object is deactivated before the unloading, so nothing here renders with the
        // unloaded textures.
        gameObject.SetActive(false);
        SkeletonAnimation[] skeletons = this.gameObject.GetComponentsInChildren<SkeletonAnimation>(true);
        if (skeletons != null && skeletons.Length > 0)
        {
            for (int i = 0; i < skeletons.Length; i++)
            {
                SkeletonAnimation skeleton = skeletons[i];
                if (null == skeleton || skeleton.skeletonDataAsset == null)
                {
                    continue;
                }
                // Unloads the main texture of each material of each atlas of each Spine skeleton
                // under this object, inactive ones included, skipping null skeletons, data assets,
                // atlas arrays, material arrays and materials.
                AtlasAsset[] atlasAssets = skeleton.skeletonDataAsset.atlasAssets;
                if (null == atlasAssets)
                {
                    continue;
                }
                for (int j = 0; j < atlasAssets.Length; j++)
                {
                    AtlasAsset atlasAsset = skeleton.skeletonDataAsset.atlasAssets[j];
                    if (null != atlasAsset.materials)
                    {
                        for (int k = 0; k < atlasAsset.materials.Length; k++)
                        {
                            Material material = atlasAsset.materials[k];
                            if (null != material)
                            {
                                Resources.UnloadAsset(material.mainTexture);
                            }
                        }
                    }
                }
            }
        }
        // Unloads the main texture of each sprite renderer's shared material, including those on
        // inactive children.
        SpriteRenderer[] spriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
        if (spriteRenderers != null && spriteRenderers.Length > 0)
        {
            for (int i = 0; i < spriteRenderers.Length; i++)
            {
                SpriteRenderer spriteRenderer = spriteRenderers[i];
                Resources.UnloadAsset(spriteRenderer.sharedMaterial.mainTexture);
            }
        }
    }
}
