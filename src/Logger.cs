/*
 * QueueMessage snapshots each message into a queue, where it stays until a session exists.
 * Session.runBatch then drains the queue into one PostMessage, and send posts it to that session's
 * batches endpoint. A post that fails joins queuedBatchPosts, which GameDataManager persists. It
 * keeps its original session id, so a retry goes to the session it was built for. Static events
 * report session creation, session failure and the end of each send pass.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Ionic.BZip2;

/// <summary>
/// Sends the game's events to the log collection host. NewSession opens a session; queued
/// messages are sent in batches, each a bzip2-compressed JSON array, when a batch is forced, or
/// every batchInterval seconds while autoSendBatches is set. A batch that fails is kept, saved
/// with the game data and sent again by RetryFailedBatches.
/// </summary>
public class Logger : MonoBehaviour
{
    /// <summary>
    /// The events are static, so handlers attach to the class rather than to one Logger and stay
    /// attached until removed.
    /// </summary>
    public delegate void NotifyLogger();
    public static event NotifyLogger OnCreateSession;
    public static event NotifyLogger OnCreateSessionError;
    public static event NotifyLogger OnSendDataResponse;

    /// <summary>
    /// A batch that could not be sent, kept until a retry sends it.
    /// </summary>
    public class PostMessage
    {
        public string postGameName = string.Empty;
        public string postCreationTime = string.Empty;
        public string sessionId = string.Empty;
        /// <summary>
        /// The number of logged messages in the batch, counted before compression.
        /// </summary>
        public int messageCount = 0;
        /// <summary>
        /// The bzip2-compressed batch, base64-encoded so the batch file stays XML.
        /// </summary>
        public string payload = string.Empty;
    }

    public class Session
    {
        private Logger logger;
        private string sessionId;

        public string SessionId
        {
            get { return sessionId; }
        }

        public Session(Logger logger, string sessionId)
        {
            this.logger = logger;
            this.sessionId = sessionId;
        }

        /// <summary>
        /// Sends the messages queued so far as one batch.
        /// </summary>
        public IEnumerator runBatch()
        {
            // An empty queue produces no post, no request and no OnSendDataResponse.
            if (logger.messages.Count == 0)
            {
                yield break;
            }

            // The queue is copied and cleared before any yield, so messages queued while the
            // request is in flight go into the next batch.
            ArrayList batch = new ArrayList(logger.messages);
            logger.messages.Clear();
            // This restarts Update's interval: with batchInterval 30 and a batch at 100 s, the
            // next automatic batch comes at or after 130 s.
            logger.lastBatchTime = Time.time;

            PostMessage post = new PostMessage();
            post.postGameName = logger.gameInfo.GameName;
            // Local time, as text in the device's culture format.
            post.postCreationTime = DateTime.Now.ToString();
            post.sessionId = sessionId;
            post.messageCount = batch.Count;
            // Tables become JSON text, then UTF-8 bytes, then bzip2, then base64; send undoes only
            // the base64 step before posting.
            post.payload = Convert.ToBase64String(compress(MiniJSON.JsonEncode(batch)));

            yield return logger.StartCoroutine(logger.send(post));
            // Raised after every non-empty batch whether it was sent or not; FailedBatchCount
            // tells the two apart.
            if (OnSendDataResponse != null)
            {
                OnSendDataResponse();
            }
        }
    }

    public string loggingURL = "https://log.service.example";
    public bool autoSendBatches = false;
    /// <summary>
    /// Seconds between automatic batches, counted from the last batch or from the session's start.
    /// </summary>
    public float batchInterval = 30f;

    /// <summary>
    /// Set in Awake; if there are several Loggers, the last one to wake receives QuickQueueMessage
    /// calls.
    /// </summary>
    private static Logger instance;

    private GameInfo gameInfo;
    private Session activeSession = null;
    private ArrayList messages = new ArrayList();
    /// <summary>
    /// Failed posts waiting for a retry. They are loaded in Start and saved through GameDataManager
    /// after each change in send.
    /// </summary>
    private List<PostMessage> queuedBatchPosts = new List<PostMessage>();
    private float lastBatchTime = 0;
    /// <summary>
    /// Counted per send attempt, retries included, so one batch can add to both counters.
    /// </summary>
    private int successfulBatchCount = 0;
    private int failedBatchCount = 0;
    private string errorString = string.Empty;
    private string errorDetail = string.Empty;

    public Session ActiveSession
    {
        get { return activeSession; }
    }

    public List<PostMessage> QueuedBatchPosts
    {
        get { return queuedBatchPosts; }
    }

    public int queuedBatchPostsCount
    {
        get { return queuedBatchPosts.Count; }
    }

    public int SuccessfulBatchCount
    {
        get { return successfulBatchCount; }
    }

    public int FailedBatchCount
    {
        get { return failedBatchCount; }
    }

    public string ErrorString
    {
        get { return errorString; }
    }

    public string ErrorDetail
    {
        get { return errorDetail; }
    }

    protected virtual void Awake()
    {
        instance = this;
        gameInfo = GetComponent<GameInfo>();
    }

    /// <summary>
    /// Batches saved by an earlier run wait for the next retry.
    /// </summary>
    protected virtual void Start()
    {
        GameDataManager gameDataManager = GetComponent<GameDataManager>();
        if (gameDataManager != null && gameDataManager.Data != null)
        {
            queuedBatchPosts.AddRange(gameDataManager.loadBatches());
        }
    }

    protected virtual void Update()
    {
        // Batches go out only while a session is open; before NewSession succeeds, messages just
        // accumulate.
        if (autoSendBatches && activeSession != null && Time.time - lastBatchTime >= batchInterval)
        {
            forceBatch();
        }
    }

    public void QueueMessage(LogMessage msg)
    {
        // ToTable copies the message's fields into a new table, so later changes to msg do not
        // alter the queued entry.
        messages.Add(msg.ToTable());
    }

    public static void QuickQueueMessage(LogMessage msg)
    {
        // Throws NullReferenceException if no Logger has run Awake yet.
        instance.QueueMessage(msg);
    }

    public void forceBatch()
    {
        // With no session the call does nothing and the queue is kept.
        if (activeSession != null)
        {
            StartCoroutine(activeSession.runBatch());
        }
    }

    public void addCompletedLevel(string levelID)
    {
        GetComponent<UserAuthenticator>().addCompletedLevel(levelID);
    }

    /// <summary>
    /// Messages still queued for the old session are sent before the new one opens.
    /// </summary>
    public void NewSession()
    {
        // StartCoroutine runs runBatch at once up to its first wait, so the batch is built with
        // the old session's id before createSession can replace activeSession.
        forceBatch();
        StartCoroutine(createSession());
    }

    private IEnumerator createSession()
    {
        UserAuthenticator authenticator = GetComponent<UserAuthenticator>();
        Hashtable session = new Hashtable();
        session["deviceId"] = gameInfo.DeviceID;
        session["gameName"] = gameInfo.GameName;
        session["gameVersion"] = gameInfo.Version;
        session["userId"] = authenticator.UID;
        session["unregistered"] = authenticator.UnregisteredSession;

        Hashtable headers = new Hashtable();
        headers.Add("Content-Type", "application/json");
        WebHelper helper = new WebHelper();
        yield return StartCoroutine(helper.APIPost(loggingURL + "/sessions", Encoding.UTF8.GetBytes(MiniJSON.JsonEncode(session)), headers, new string[] { "HTTP/1.1 201 CREATED" }));

        Hashtable reply = helper.GetResponseTable();
        // A failed request, a missing reply or a reply without sessionId all count as failure;
        // activeSession then stays as it was.
        if (helper.GetStatus() == (uint)WebHelper.Status.FAILED || reply == null || reply["sessionId"] == null)
        {
            errorString = "Unable to start a session.";
            errorDetail = helper.GetErrorMessage();
            if (OnCreateSessionError != null)
            {
                OnCreateSessionError();
            }
            yield break;
        }

        errorString = string.Empty;
        errorDetail = string.Empty;
        activeSession = new Session(this, reply["sessionId"].ToString());
        // The first automatic batch comes batchInterval seconds after the session opens.
        lastBatchTime = Time.time;
        if (OnCreateSession != null)
        {
            OnCreateSession();
        }
    }

    public void RetryFailedBatches()
    {
        StartCoroutine(retryFailedBatches());
    }

    private IEnumerator retryFailedBatches()
    {
        // Iterates over a copy because send removes each post that succeeds from queuedBatchPosts;
        // posts are sent one at a time, in order.
        foreach (PostMessage post in new List<PostMessage>(queuedBatchPosts))
        {
            yield return StartCoroutine(send(post));
        }
        // Raised once for the whole pass, even when the list was empty.
        if (OnSendDataResponse != null)
        {
            OnSendDataResponse();
        }
    }

    private IEnumerator send(PostMessage post)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["Content-Type"] = "application/x-bzip2";
        // A WWW given a body sends a POST; the body is the bzip2 bytes recovered from base64.
        WWW www = new WWW(loggingURL + "/sessions/" + post.sessionId + "/batches", Convert.FromBase64String(post.payload), headers);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            successfulBatchCount++;
            // Remove returns true only for a post taken from the retry list, so a success on the
            // first try saves nothing.
            if (queuedBatchPosts.Remove(post))
            {
                saveBatches();
            }
        }
        else
        {
            failedBatchCount++;
            Debug.LogWarning("Logger: batch not sent: " + www.error);
            // The Contains check keeps a retried post that fails again from being listed twice.
            if (!queuedBatchPosts.Contains(post))
            {
                queuedBatchPosts.Add(post);
                saveBatches();
            }
        }
    }

    private void saveBatches()
    {
        GameDataManager gameDataManager = GetComponent<GameDataManager>();
        // Without a GameDataManager or its Data, the list of failed posts stays only in memory.
        if (gameDataManager != null && gameDataManager.Data != null)
        {
            gameDataManager.saveBatches();
        }
    }

    private static byte[] compress(string text)
    {
        MemoryStream output = new MemoryStream();
        // The true argument leaves output open, so Close can write the final bzip2 block and
        // ToArray still works afterwards; calling ToArray before Close would miss that block.
        BZip2OutputStream bzip2 = new BZip2OutputStream(output, true);
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        bzip2.Write(bytes, 0, bytes.Length);
        bzip2.Close();
        return output.ToArray();
    }
}
