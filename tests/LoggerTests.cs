/*
 * Checks that the game's Logger delivers queued messages to the services host. Each test opens a
 * session first, because batches() reads the active session's id to find what the host stored. The
 * second test sends one batch to an unreachable URL, then restores the URL and retries.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

public class LoggerTests
{
    private static Logger startSession(Player player)
    {
        // The device id is set before NewSession so the session belongs to this player's device.
        // The 0.1 s wait lets the game run before ActiveSession is asserted.
        GameObject.Find("StaticGlobals").GetComponent<GameInfo>().DeviceID = SystemInfo.deviceUniqueIdentifier;
        Logger logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();
        logger.NewSession();
        player.Command("wait 0.1");
        Assert.NotNull(logger.ActiveSession);
        return logger;
    }

    private static ArrayList batches(Logger logger)
    {
        return (ArrayList)TestSupport.Get("/log.service.example/sessions/" + logger.ActiveSession.SessionId + "/batches");
    }

    [Fact]
    public void QueuedMessagesReachTheCollectionHostInOrder()
    {
        Player player = TestSupport.NewPlayer();
        Logger logger = startSession(player);
        logger.QueueMessage(new DebugEvent(3));
        Logger.QuickQueueMessage(new DebugEvent(4));
        logger.forceBatch();
        player.Command("wait 0.1");

        // Three entries for two events: the DebugEvents sit at indices 1 and 2, after an entry at
        // index 0 that isn't checked. The instance QueueMessage and the static QuickQueueMessage
        // fill the same batch in queueing order.
        ArrayList batch = (ArrayList)Assert.Single(batches(logger));
        Assert.Equal(3, batch.Count);
        Assert.Equal("DebugEvent", ((Hashtable)batch[1])["messageType"]);
        Assert.Equal(3.0, ((Hashtable)batch[1])["paddingFloat"]);
        Assert.Equal(4.0, ((Hashtable)batch[2])["paddingFloat"]);
        Assert.Equal(1, logger.SuccessfulBatchCount);
    }

    [Fact]
    public void AFailedBatchIsKeptSavedAndSentByTheRetry()
    {
        Player player = TestSupport.NewPlayer();
        Logger logger = startSession(player);
        logger.QueueMessage(new DebugEvent(1));
        // Port 9 of the loopback address makes the forced post fail. The URL is restored only
        // after the wait, once the send has been tried.
        Environment.SetEnvironmentVariable("SERVICES_URL", "http://127.0.0.1:9");
        logger.forceBatch();
        player.Command("wait 0.1");
        Environment.SetEnvironmentVariable("SERVICES_URL", TestSupport.ServicesUrl);

        // The failed batch stays queued, is counted, and is written with its session id to
        // savebatches.sav, while the host holds nothing.
        Assert.Equal(1, logger.queuedBatchPostsCount);
        Assert.Equal(1, logger.FailedBatchCount);
        Assert.Contains(logger.ActiveSession.SessionId, File.ReadAllText(Path.Combine(TestSupport.DataPath, "savebatches.sav")));
        Assert.Empty(batches(logger));

        logger.RetryFailedBatches();
        player.Command("wait 0.1");
        Assert.Equal(0, logger.queuedBatchPostsCount);
        Assert.Single(batches(logger));
    }
}
