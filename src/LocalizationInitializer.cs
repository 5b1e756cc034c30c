/*
 * Sets up the Localizer once per run by choosing the language from the device and seeding text
 * from bundled XML copied into persistent storage. It then registers a listener and starts a
 * remote version check, and when the listener runs it reloads the same files.
 */
using UnityEngine;

using Selbelor.Tasks;

public class LocalizationInitializer : MonoBehaviour
{

    public const string REMOTE_INDEX_URL = "https://cdn.example/localization/index.txt";
    public const string LOCALIZED_COMMON_FILE = "LocalizedText.xml";
    public const string LOCALIZED_GAME_FILE = "GameLocalizedText.xml";


    private string mPersistentDataPath;

    void Awake()
    {

    }
    void Start()
    {
        mPersistentDataPath = Application.persistentDataPath + "/";

        // Localizer.Initialized is static, so only the first instance to start performs the setup
        // and registers LocalizerUpdate.
        if (Localizer.Initialized)
        {
            return;
        }
        Localizer.Initialized = true;

        if (!Localizer.Overridden)
        {
            // Unity SystemLanguage names such as "English" or "ChineseSimplified" are lowercased
            // by the Language setter and mapped to "en" or "zh-Hans".
            Localizer.Language = Application.systemLanguage.ToString();
        }

        Localizer.AddContent(mPersistentDataPath + LOCALIZED_COMMON_FILE, "common-code-git/Resources/LocalizedText.xml");
        Localizer.AddContent(mPersistentDataPath + LOCALIZED_GAME_FILE, "common-code-git/Resources/GameLocalizedText.xml");

        DownloadManager.Instance.Listeners += LocalizerUpdate;
        DownloadManager.Instance.CheckVersion(REMOTE_INDEX_URL);
    }

    //Called after the DownloadManager has updated the remote files.
    void LocalizerUpdate()
    {
        // Paths are cleared first because AddContent skips any path it already holds; the stored
        // strings are kept, so reloaded entries overwrite matching keys.
        Localizer.ClearPaths();

        // Re-Add the new content continuing where you left.
        Localizer.AddContent(mPersistentDataPath + LOCALIZED_COMMON_FILE);
        Localizer.AddContent(mPersistentDataPath + LOCALIZED_GAME_FILE);


        Controller_CommonFrontEnd.ChangeLanguage();


    }

}
