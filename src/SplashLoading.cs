/*
 * After half a second, starts loading the "Loading" scene additively with activation held back.
 * Unity stops progress at 0.9 while activation is off, so the loop waits for that value, then
 * after another half second lets the scene activate.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class SplashLoading : MonoBehaviour
{
	private AsyncOperation async;

	void Start ()
	{
		StartCoroutine ("LoadLoadingScene");
	}

	IEnumerator LoadLoadingScene ()
	{
		yield return new WaitForSeconds (0.5f);
		async = SceneManager.LoadSceneAsync ("Loading", LoadSceneMode.Additive);
		async.allowSceneActivation = false;
		while(async.progress < 0.9f)
		{
			yield return null;
		}

		yield return new WaitForSeconds (0.5f);
		async.allowSceneActivation = true;
    }
}
