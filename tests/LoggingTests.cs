/*
 * Drives two of the game's debug keys. L queues debug events that a forced batch carries to the
 * services host. D decompresses BZip2 payload files it finds in the current directory.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using Ionic.BZip2;
using UnityEngine;
using Xunit;

public class LoggingTests
{
    [Fact]
    public void KeyLQueuesDebugEvents()
    {
        Player player = TestSupport.NewPlayer();
        GameObject.Find("StaticGlobals").GetComponent<GameInfo>().DeviceID = SystemInfo.deviceUniqueIdentifier;
        Logger logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();
        logger.NewSession();
        player.Command("wait 0.1");
        player.Command("key L");
        logger.forceBatch();
        player.Command("wait 0.1");

        // The batch holds 11 entries, and the last one, at index 10, carries paddingFloat 9.
        ArrayList batch = (ArrayList)((ArrayList)TestSupport.Get("/log.service.example/sessions/" + logger.ActiveSession.SessionId + "/batches"))[0];
        Assert.Equal(11, batch.Count);
        Assert.Equal(9.0, ((Hashtable)batch[10])["paddingFloat"]);
    }

    [Fact]
    public void KeyDDecompressesThePayloadFiles()
    {
        Player player = TestSupport.NewPlayer();
        string before = Directory.GetCurrentDirectory();
        // Key D reads its payload files from the current directory, so the test moves into the
        // data path. The finally block restores the old directory even when an assertion fails.
        Directory.SetCurrentDirectory(TestSupport.DataPath);
        try
        {
            for (int d = 0; d < 4; d++)
            {
                MemoryStream compressed = new MemoryStream();
                // Payload d is a one-element JSON array whose paddingFloat is d. The true argument
                // keeps the MemoryStream open when the BZip2 stream is disposed. Disposing flushes
                // the compressed data, so ToArray gets all of it.
                using (BZip2OutputStream bzip2 = new BZip2OutputStream(compressed, true))
                {
                    byte[] text = Encoding.ASCII.GetBytes("[{\"messageType\":\"DebugEvent\",\"paddingFloat\":" + d + "}]");
                    bzip2.Write(text, 0, text.Length);
                }
                File.WriteAllBytes("payload" + d, compressed.ToArray());
            }
            player.Command("key D");
            // Only payload3 is checked, and its decompressed text must match the written JSON
            // exactly.
            Assert.Equal("[{\"messageType\":\"DebugEvent\",\"paddingFloat\":3}]", File.ReadAllText("decompressedPayload3"));
        }
        finally
        {
            Directory.SetCurrentDirectory(before);
        }
    }
}
