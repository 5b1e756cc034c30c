/*
 * Keeps one GameData object in memory and stores it as XML in a file under
 * Application.persistentDataPath. Start finds the Logger and UserAuthenticator on the
 * StaticGlobals object, subscribes to their static login and logout events, records the inspector
 * filename as the default and loads. On login the default name gets the user's UID as a prefix and
 * the data is reloaded; on logout the current data is saved first, then the default name is
 * restored and reloaded. A file that fails to parse is deleted, and a missing one is replaced by a
 * new GameData that is written at once. The Logger's queued batch posts are kept in a second,
 * fixed-name file, and the game data is saved again when the application quits.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class GameDataManager : MonoBehaviour
{
	/// <summary>
	/// The filename of the file to store the game data in. If this
	/// is left empty, all game data will be lost.
	/// </summary>
	public string filename = string.Empty;

	/// <summary>
	/// Stores this file
	/// </summary>
    private FileInfo file;

    /// <summary>
    /// Stores the file that can be saved between
    /// game instances
    /// </summary>
    private FileInfo batchFile;

    /// <summary>
    /// The name is not prefixed with a UID, so every user shares this one file.
    /// </summary>
    private string batchFileName = "savebatches.sav";
	
    /// <summary>
    /// Stores the game data
    /// </summary>
    private GameData data;
	
	/// <summary>
	/// Store a reference to the logger
	/// </summary>
	private Logger logger;
	
	/// <summary>
	/// Log in user for user specific game data
	/// </summary>
	private UserAuthenticator authenticator;
	
	/// <summary>
	/// Set at the end of every initializeData call, even when no file was opened; the login and
	/// logout handlers clear it so initializeData runs again.
	/// </summary>
	private bool initialized = false;
	
	/// <summary>
	/// Expose this class's game data instance
	/// </summary>
	/// <value>
	/// The data.
	/// </value>
	public GameData Data { 
		get {
			// With an empty filename, initializeData sets initialized but leaves data null, so
			// later calls return early and this getter returns null.
			if (this.data == null) {
				this.initializeData();
			}
			return this.data; 
		} 
	}
	
	public bool Initialized {
		get { return this.initialized; }
		private set {}
	}

    /// <summary>
    /// Holds the inspector value of filename so a login prefix is always applied to the base name
    /// and never stacked on an earlier prefix.
    /// </summary>
    private string defaultFilename = string.Empty;
    protected virtual void Start()
    {
        Debug.Log("starting gamedatamanager");
		// GameObject.Find returns null when no object has this name, and the GetComponent call
		// then throws.
		logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();
		authenticator = GameObject.Find("StaticGlobals").GetComponent<UserAuthenticator>();
		
		// The events are static, so these handlers stay attached after this object is gone unless
		// OnDestroy removes them.
		UserAuthenticator.OnGetUser += reinitializeOnLogin;
		UserAuthenticator.OnLogout += resetFilenameOnLogout;
        // Captured before initializeData, so a UID of "u7" and a filename of "save.xml" later give
        // "u7save.xml".
        defaultFilename = filename;
		initializeData();
		
    }

    protected virtual void OnDestroy()
    {
        UserAuthenticator.OnGetUser -= reinitializeOnLogin;
        UserAuthenticator.OnLogout -= resetFilenameOnLogout;
    }

    private void reinitializeOnLogin()
    {
        Debug.Log("getUser called - reinitializing Save File");
        string uid = authenticator.UID;
        // Without a UID the current file and data are left as they are.
        if (uid == null || uid == string.Empty) { return; }

        // the filename is prefixed with the user's unique User_ID
        filename = uid + defaultFilename;
        // Both resets are needed: initializeData returns at once while initialized is true and
        // only loads while data is null.
        initialized = false;
        data = null;
        initializeData();
        Debug.Log("This needs to have happened BEFORE loggedinbegin");
    }

    private void resetFilenameOnLogout()
    {
        Debug.Log("logged out = resetting filename on logout");
        // The user's progress is written to their own file before the unprefixed one is loaded.
        saveGame();
        filename = defaultFilename;
        initialized = false;
        data = null;
        initializeData();
    }

    #region initialization

    private void initializeData()
	{
		if (initialized) { return; }
		
        // The else branch is where no save file is used; it switches the Logger to sending batches
        // on its own.
        if (data == null && filename != string.Empty)
        {
			// A filename of "save.xml" resolves to persistentDataPath + "/save.xml"; the batch
			// file sits in the same folder.
			string filepath = Application.persistentDataPath + "/" + filename;
            string batchFilePath = Application.persistentDataPath + "/" + batchFileName;
			file = new FileInfo(filepath);
            batchFile = new FileInfo(batchFilePath);
			// loadGame leaves data null when the file is absent or unreadable, which is what
			// triggers the fresh GameData below.
			loadGame();
			if (data == null)
            {
			    data = new GameData();
			    // Writing the new data straight away means the file exists on the next load.
			    saveGame();
		    }
			
        } else {
			Logger l = GameObject.Find("StaticGlobals").GetComponent<Logger>();
            if (l != null)
            {
                l.autoSendBatches = true;
            }
		}
		initialized = true;
	}
	#endregion

   protected virtual void Update()
    {
    }
	
    #region serialization
    public void saveGame()
    {
        // file stays null until initializeData has run with a non-empty filename, so saving before
        // that does nothing.
        if (file == null) { return; }
        FileStream stream = null;
        // Truncate empties an existing file first, so a shorter XML string leaves none of the old
        // bytes at its end.
        if (file.Exists) {
            stream = file.Open(FileMode.Truncate);
        } else {
            stream = file.Create();
        }
        if (stream != null)
        {
            Logger l = GameObject.Find("StaticGlobals").GetComponent<Logger>();
            if (l != null && l.ActiveSession != null)
            {
                // When the Logger has an active session, it is asked for a batch before the game
                // data is written.
                l.forceBatch();
            }

		    string serializedGameData = serializeGameData(data);
		    byte[] buffer = (new UTF8Encoding(true).GetBytes(serializedGameData));
            stream.Write(buffer, 0, buffer.Length);
            stream.Flush();
            stream.Close();
        }
    }
	
    /// <summary>
    /// Loads the game data from the save file.
    /// </summary>
	public void loadGame() 
	{
        if (file != null && file.Exists)
        {
            // The whole file is read into one string and handed to the XML deserializer.
            FileStream fs = file.Open(FileMode.Open);
            StreamReader reader = new StreamReader(fs);
            data = deserializeGameData(reader.ReadToEnd());
			fs.Close();
            // deserializeGameData returns null on any exception, so an unreadable file is removed
            // and initializeData then writes a new one.
            if (data == null)
            {
                Debug.LogWarning("UNABLE TO LOAD GAME. DELETING SAVED FILE");
                file.Delete();
                // Refresh updates the cached FileInfo so Exists reports the deletion.
                file.Refresh();
            }
        }

	}

    /// <summary>
    /// Writes the Logger's QueuedBatchPosts as XML to the shared batch file; batchFile is set only
    /// by initializeData, so it must have run with a filename.
    /// </summary>
    public void saveBatches()
    {
        FileStream stream = null;
        if (batchFile.Exists)
        {
            stream = batchFile.Open(FileMode.Truncate);
        }
        else
        {
            stream = batchFile.Create();
        }
        if (stream != null)
        {
            Logger l = GameObject.Find("StaticGlobals").GetComponent<Logger>();

            string serializedBatchData = serializeBatchData(l.QueuedBatchPosts);
            byte[] buffer = (new UTF8Encoding(true).GetBytes(serializedBatchData));
            stream.Write(buffer, 0, buffer.Length);
            stream.Flush();
            stream.Close();
        }
    }

    /// <summary>
    /// Returns an empty list when the batch file is absent or cannot be parsed, and in the second
    /// case deletes the file.
    /// </summary>
    public List<Logger.PostMessage> loadBatches()
    {
        if (batchFile != null && batchFile.Exists)
        {
            Debug.Log("batch file exists");
            FileStream fs = batchFile.Open(FileMode.Open);
            StreamReader reader = new StreamReader(fs);
            List<Logger.PostMessage> allBatches = deserializeBatchData(reader.ReadToEnd());
            fs.Close();
            Debug.Log("loaded saved batches");
            if (allBatches == null)
            {
                Debug.LogWarning("UNABLE TO LOAD GAME. DELETING SAVED FILE");
                batchFile.Delete();
                batchFile.Refresh();
                return new List<Logger.PostMessage>();
            }
            return allBatches;
        }
        return new List<Logger.PostMessage>();
    }

	/// <summary>
	/// Serializes the batch data to an XML string
	/// </summary>
	/// <param name="batchData"></param>
	/// <returns></returns>
	private static string serializeBatchData(List<Logger.PostMessage> batchData)
	{
		MemoryStream memoryStream = new MemoryStream();
		XmlSerializer xs = new XmlSerializer(typeof(List<Logger.PostMessage>));
		XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
		xs.Serialize(xmlTextWriter, batchData);
		// BaseStream is the MemoryStream passed to the writer, so the cast recovers the buffer
		// holding the serialized XML.
		memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
		
		UTF8Encoding encoding = new UTF8Encoding();
		// The UTF-8 bytes are decoded back to a string; saveGame and saveBatches encode it again
		// before writing.
		return (encoding.GetString(memoryStream.ToArray()));
	}
	
	private static List<Logger.PostMessage> deserializeBatchData(string pXmlizedString)
	{
		try {
			XmlSerializer xs = new XmlSerializer(typeof(List<Logger.PostMessage>));
			UTF8Encoding encoding = new UTF8Encoding();
			
			MemoryStream memoryStream = new MemoryStream(encoding.GetBytes(pXmlizedString));
			return (List<Logger.PostMessage>)xs.Deserialize(memoryStream);
		} catch (Exception) {
			return null;
		}
	}

    /// <summary>
    /// Serializes the game data to an XML string
    /// </summary>
    /// <param name="gameData"></param>
    /// <returns></returns>
    private static string serializeGameData(GameData gameData)
    {
        MemoryStream memoryStream = new MemoryStream();
        XmlSerializer xs = new XmlSerializer(typeof(GameData));
        XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
        xs.Serialize(xmlTextWriter, gameData);
        memoryStream = (MemoryStream)xmlTextWriter.BaseStream;

        UTF8Encoding encoding = new UTF8Encoding();
        return (encoding.GetString(memoryStream.ToArray()));
    }

    /// <summary>
    /// Same pattern as deserializeBatchData: the string is re-encoded as UTF-8 and any exception
    /// yields null, which loadGame treats as a corrupt save.
    /// </summary>
    private static GameData deserializeGameData(string pXmlizedString)
    {
        try
        {
            XmlSerializer xs = new XmlSerializer(typeof(GameData));
            UTF8Encoding encoding = new UTF8Encoding();

            MemoryStream memoryStream = new MemoryStream(encoding.GetBytes(pXmlizedString));
            return (GameData)xs.Deserialize(memoryStream);
        }
        catch (Exception)
        {
            return null;
        }
    }

    #endregion

	

    #region saveGameData
    /// <summary>
    /// Unity calls this before the application exits, so the last state in data reaches the file.
    /// </summary>
    void OnApplicationQuit()
    {
        saveGame();
    }
	
    #endregion
	
}
