/**
 * <summary>
 * This class fires off an event at the start of the game
 * </summary>
 */

using System.Collections;
using UnityEngine;

/// <summary>
/// Sends one startup message once the logger has created a session.
/// </summary>
public class GameStartNotifier : MonoBehaviour {	
	// Use this for initialization
	protected virtual void Start ()
	{
		// Listen for the logger to allow us to send our messages
		Logger.OnCreateSession += sessionCreated;
	}

	protected virtual void OnDestroy ()
	{
		Logger.OnCreateSession -= sessionCreated;
	}

	// Update is called once per frame
	protected virtual void Update ()
	{

	}

	// Notification that we have a session, queue startup after the session has been initialized
	protected void sessionCreated()
	{
		// Sending is done in a coroutine so it can wait across frames until ActiveSession is set.
		StartCoroutine(sendGameStartMessage());
	}

	private IEnumerator sendGameStartMessage()
	{
		// If it's not the mobile app, continue logging as normal
		GameInfo gameInfo = GameObject.Find("StaticGlobals").GetComponent<GameInfo>();
		// The mobile game with this name never sends a startup message.
		if (gameInfo.GameName != "WasabiWaiterMobile")
		{
			// Wait until logger is initialized
			Logger logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();
			// The loop yields one frame at a time, so it never ends if the session is never set.
			while (logger.ActiveSession == null)
				yield return null;

			// Queue the message
			logger.QueueMessage(new GameEvent_Startup(Time.time).addStartupParams());
		}
	}
}
