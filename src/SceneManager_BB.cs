using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Loads BB's scenes and counts how often each was loaded (the count is a level's instance ID).
/// One kept instance, made on first use.
/// </summary>
public class SceneManager_BB : MonoBehaviour
{
	public delegate void SceneLoadedDelegate(string sceneName);

	private static SceneManager_BB instance;
	private Dictionary<string, int> sceneCounts = new Dictionary<string, int>();

	public static SceneManager_BB Get()
	{
		if (instance == null)
		{
			GameObject go = new GameObject("SceneManager_BB");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<SceneManager_BB>();
		}
		return instance;
	}

	/// <summary>
	/// Loads the scene, added to the open ones when additive. Once it is in, onLoaded is told.
	/// A scene is shown as soon as it is loaded, so activating it later changes nothing.
	/// </summary>
	public bool LoadScene(string sceneName, SceneLoadedDelegate onLoaded = null, bool additive = false, bool activateWhenLoaded = true)
	{
		int count;
		sceneCounts.TryGetValue(sceneName, out count);
		sceneCounts[sceneName] = count + 1;

		AsyncOperation load = additive ? Application.LoadLevelAdditiveAsync(sceneName) : Application.LoadLevelAsync(sceneName);
		if (onLoaded != null)
		{
			StartCoroutine(WaitForLoad(load, sceneName, onLoaded));
		}
		return true;
	}

	private IEnumerator WaitForLoad(AsyncOperation load, string sceneName, SceneLoadedDelegate onLoaded)
	{
		yield return load;
		onLoaded(sceneName);
	}

	public bool ActivateScene(string sceneName)
	{
		return sceneCounts.ContainsKey(sceneName);
	}

	// Nothing is drawn, so the loading screen has nothing to show.
	public void ShowLoadingScreen(string sceneName)
	{
	}

	public int GetSceneCount(string sceneName)
	{
		int count;
		sceneCounts.TryGetValue(sceneName, out count);
		return count;
	}
}
