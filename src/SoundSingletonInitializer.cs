using UnityEngine;

/// <summary>
/// Puts the chosen game's sound manager in place: an object named after it, under StaticGlobals so
/// it is kept across scene loads, which the game's scripts find by name. The sound manager of a
/// game played before is removed.
/// </summary>
public class SoundSingletonInitializer : MonoBehaviour
{
    public GameObject CreateSoundManager(string key)
    {
        string soundManagerName = "SoundManager_" + key.ToUpper();
        foreach (Transform child in transform)
        {
            if (child.name.StartsWith("SoundManager_") && child.name != soundManagerName)
            {
                Destroy(child.gameObject);
            }
        }

        Transform existing = transform.Find(soundManagerName);
        if (existing != null)
        {
            return existing.gameObject;
        }

        GameObject soundManager = new GameObject(soundManagerName);
        soundManager.transform.SetParent(transform);
        switch (key)
        {
            case "bb":
                soundManager.AddComponent<SoundManager_BB>();
                break;
            case "ww":
                soundManager.AddComponent<SoundManager_WW>();
                break;
            case "mm":
                soundManager.AddComponent<SoundManager_MM>();
                break;
        }
        return soundManager;
    }
}
