/*
 * Keeps the ordered list of level scene names and moves the player through it. Every public method
 * except Reinitialize calls initialize first, which fills a fixed default list once unless
 * Reinitialize has already built the list from GameInfo.LevelList indices through levelLookup.
 * GoToNextLevel sends logs, counts the finished level in GameInfo and then either loads the next
 * scene or records the game as completed and heads back to the front end. The section helpers
 * split the list by index into up to NUM_SECTIONS equal bands.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class LevelController_MM {
	private static List<string> levels;
	private static bool initialized = false;
	private static readonly int NUM_SECTIONS = 10;

	/// <summary>
	/// Indexed by the integers in GameInfo.LevelList; the same name appears at several indices.
	/// </summary>
	private static string[] levelLookup = new string[] {
		"Level_Intro_HowTo",
		"Level_Simple_UFO_A",
		"Level_SimpleSquare_A",
		"Level_Intro_HowTo",
		"Level_SoClose_A",
		"Level_SetShift_Normal_Square_A",
		"Level_SetShift_Trick_Block_A",
		"Level_SetShift_Trick_Square_A",
		"Level_SoClose_B",
		"Level_Intro_AllElbows",
		"Level_Intro_BasicMemory",
		"Level_Intro_Twist",
		"Level_Linked_Brick_A",
		"Level_Linked_Bullet_A",
		"Level_Linked_Difficult_A",
		"Level_Memory_PureMemory",
		"Level_Linked_HowTo",
		"Level_Linked_Ramifications_A",
		"Level_Linked_Two_Step_A",
		"Level_SimpleSquare_B",
		"Level_SetShift_Normal_Blocked_A",
		"Level_Memory_InnerWorld_B",
		"Level_Memory_Intuition",
		"Level_Memory_Overkill_A",
		"Level_Memory_Overkill_B",
		"Level_Memory_FourByFour",
		"Level_Memory_InnerWorld_A",
		"Level_Memory_FiveByFive",
		"Level_Memory_Winding_A",
		"Level_Simple_UFO_B",
		"Level_Memory_FourByFive",
		"Level_Timed_Three_A",
		"Level_Timed_Eight_A",
		"Level_Timed_Intuition_A",
		"Level_Timed_TwoPairs_A",
		"Level_Linked_FourSquare_A",
		"Level_Memory_FiveBySix",
		"Level_Timed_Blanket_Nine",
		"Level_Memory_Grid",
		"Level_Timed_Intro",
		"Level_Intro_HowTo",
		"Level_Timed_Nine_A",
		"Level_Intro_HowTo",
		"Level_Timed_Twelve_A",
		"Level_Intro_HowTo",
		"Level_Intro_HowTo",
		"Level_Intro_HowTo",
		"Level_Intro_HowTo",
		"Level_Intro_HowTo",
		"Level_Intro_HowTo",
		"Level_Intro_HowTo"
	};
	
	public static string GetFirstLevelSceneName(){
		initialize ();

		return levels[0];
	}
	
	public static void GoToNextLevel(string currentLevel) {
		initialize();
		sendLogs();

		GameInfo gameInfo = GameObject.Find("StaticGlobals").GetComponent<GameInfo>();
		UserAuthenticator UA = GameObject.Find("StaticGlobals").GetComponent<UserAuthenticator>();

		// IndexOf gives -1 for an unknown name, so index becomes 0 and the first level loads next.
		int index = levels.IndexOf(currentLevel) + 1;

		// LevelCount is raised before the check, so with LevelListSize 21 the twenty-first
		// completion ends the game.
		gameInfo.LevelCount += 1;
		if(index < levels.Count && gameInfo.LevelCount < gameInfo.LevelListSize) {
			Application.LoadLevel(levels[index]);
		} else {
			gameInfo.CompletedGameMM = true;
			gameInfo.CompletedGameCount += 1;
			// Only registered sessions write the completion into saved data.
			if(!UA.UnregisteredSession) {
				GameDataManager gameData = GameObject.Find("StaticGlobals").GetComponent<GameDataManager>();
				Debug.Log("saving completedgame info");
				gameData.Data.completedGameMM = gameInfo.CompletedGameMM;
				gameData.saveGame();
				Debug.Log("game saved. MM status: " + gameInfo.CompletedGameMM);
			}
			gameInfo.LevelCount = 0;
			gameInfo.TransitionToScene = "Common_FrontEnd";
			// Resets LevelCount for the next playthrough and loads the rotation scene with
			// TransitionToScene set to the front end.
			Application.LoadLevel("RotateToVertical");
		}
	}

	private static void sendLogs(){
		Logger logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();
		
		// Runs the active session's batch as a coroutine on the Logger itself, then retries
		// earlier failed batches.
		logger.StartCoroutine(logger.ActiveSession.runBatch());
		logger.RetryFailedBatches();
	}
	
	public static List<string> GetLevelList() {
		initialize();
		return levels;
	}
	
	public static bool IsSectionCompleted(string currentLevel) {
		initialize();
		int index = levels.IndexOf(currentLevel);
		// A level ends a section when the next index falls in a different band, or when it is the
		// last level. With 21 levels, index 4 gives bands 1 and 2 (true), while index 5 gives
		// bands 2 and 2 (false).
		if(Mathf.FloorToInt(index / (levels.Count * 1f) * NUM_SECTIONS) != Mathf.FloorToInt((index + 1) / (levels.Count * 1f) * NUM_SECTIONS) 
		   || index == (levels.Count - 1)) {
			return true;
		}
		return false;
	}
	
	public static int GetSection(string currentLevel) {
		initialize();
		int index = levels.IndexOf(currentLevel);
		// With fewer levels than NUM_SECTIONS, each level is its own section.
		if(NUM_SECTIONS > levels.Count) {
			return index + 1;
		}
		// Sections are numbered from 1; with 21 levels, index 5 gives floor(2.38 + 1) = 3.
		return Mathf.FloorToInt(index / (levels.Count * 1f) * NUM_SECTIONS + 1);
	}
	
	public static int GetTotalSections() {
		initialize();
		if(NUM_SECTIONS > levels.Count) {
			return levels.Count;
		}
		return NUM_SECTIONS;
	}

	//rebuilds the level scene list from gameinfo.levellist.
	public static void Reinitialize(){
		levels = new List<string>();
		GameInfo gameInfo = GameObject.Find("StaticGlobals").GetComponent<GameInfo>();

		Debug.Log("gameinfo levellist size: " + gameInfo.LevelList.Count);
		// A name already in the list is not added again, so LevelListSize can be smaller than
		// LevelList.Count when indices map to the same name.
		foreach(int levelIndex in gameInfo.LevelList){
			Debug.Log("level lookup: "+levelIndex+" "+levelLookup[levelIndex]);
			if(!levels.Contains(levelLookup[levelIndex]))	
				levels.Add(levelLookup[levelIndex]);
		}

		// Setting initialized here stops initialize from replacing this list with the default.
		gameInfo.FirstLevelScene = levels[0];
		initialized = true;
		Debug.Log("level list: " + levels[0] + " " + levels[levels.Count-1] + "size: "+levels.Count);
		gameInfo.LevelListSize = levels.Count;
		Debug.Log("levellistsize:" + gameInfo.LevelListSize);
		Debug.Log("gameinfo.levellist.count:" + gameInfo.LevelList.Count);
	}

	private static void initialize() {
		// Runs once; after either this or Reinitialize, the list stays as built.
		if(!initialized) {
			initialized = true;
			levels = new List<string>();
			levels.Add("Level_Intro_HowTo");
			levels.Add("Level_Intro_AllElbows");
			levels.Add("Level_Intro_Twist");
			levels.Add("Level_SetShift_Normal_Square_A");
			levels.Add("Level_Intro_BasicMemory");
			levels.Add("Level_Memory_Intuition");
			levels.Add("Level_Memory_Overkill_A");
			levels.Add("Level_Memory_InnerWorld_B");
			levels.Add("Level_Timed_Intro");
			levels.Add("Level_Timed_Nine_A");
			levels.Add("Level_SetShift_Trick_Square_A");
			levels.Add("Level_Timed_Blanket_Nine");
			levels.Add("Level_Memory_FiveByFive");
			levels.Add("Level_Timed_Twelve_A");
			levels.Add("Level_Linked_HowTo");
			levels.Add("Level_Linked_Brick_A");
			levels.Add("Level_Linked_Two_Step_A");
			levels.Add("Level_SetShift_Trick_Block_A");
			levels.Add("Level_Linked_Bullet_A");
			levels.Add("Level_Linked_Ramifications_A");
			levels.Add("Level_Linked_Difficult_A");
			GameInfo gameInfo = GameObject.Find("StaticGlobals").GetComponent<GameInfo>();
			// LevelListSize must match the list so that GoToNextLevel's count check ends at its
			// last level.
			gameInfo.LevelListSize = levels.Count;
			Debug.Log("basic levellist size: " + levels.Count);
		}
	}

}
