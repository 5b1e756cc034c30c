/*
 * Debug helper driven by keys. Pressing L queues NumToGenerate numbered DebugEvent messages on the
 * Logger component of the StaticGlobals object. Pressing D bzip2-decompresses the files payload0
 * to payload3 from the working directory and writes each result to the matching
 * decompressedPayload file.
 */
using UnityEngine;
using System.IO;
using Ionic.BZip2;

public class DebugLogGenerator : MonoBehaviour
{
    public int NumToGenerate;

    /// <summary>
    /// Reads the decompressed stream in 2048-byte chunks until Read returns 0, collecting the bytes
    /// in memory before decoding them as text.
    /// </summary>
    private string decompress(byte[] bytes)
    {
        MemoryStream MSinput = new MemoryStream(bytes);
        BZip2InputStream bzip2 = new BZip2InputStream(MSinput, true);
        MemoryStream MSoutput = new MemoryStream();

        byte[] data = new byte[2048];
        int len = 0;
        while ((len = bzip2.Read(data, 0, data.Length)) > 0)
        {
            MSoutput.Write(data, 0, len);
        }
        MSinput.Close();
        MSoutput.Close();
        bzip2.Close();

        // MemoryStream.ToArray still works after Close, so the buffer can be read here. ASCII
        // decoding turns any byte above 127 into '?'.
        string output = System.Text.Encoding.ASCII.GetString(MSoutput.ToArray());

        return output;
    }

    Logger logger;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.L))
        {
            // The Logger is looked up on the first L press and then cached for later presses.
            if (logger == null)
            {
                logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();
            }

            Debug.Log("Generating Messages");
            for (int i = 0; i < NumToGenerate; ++i)
            {
                DebugEvent ev = new DebugEvent(i);
                logger.QueueMessage(ev);
            }

            Debug.Log("Done Generating Messages");
        }
        
        if (Input.GetKeyDown(KeyCode.D))
        {
            for (int d = 0; d < 4; ++d)
            {
                byte[] compressedBytes = File.ReadAllBytes("payload" + d);
                string raw = decompress(compressedBytes);
                File.WriteAllText("decompressedPayload" + d, raw);
            }
        }
    }
}
