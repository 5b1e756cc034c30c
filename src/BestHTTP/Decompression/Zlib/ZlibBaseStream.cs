namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// Each value is set explicitly, so reordering the members keeps their numbers.
    /// </summary>
    internal enum ZlibStreamFlavor { ZLIB = 1950, DEFLATE = 1951, GZIP = 1952 }

    /// <summary>
    /// Indicates whether the stream will be compressing or decompressing.
    /// </summary>
    public enum CompressionMode
    {
        Compress,
        Decompress,
    }

    /// <summary>
    /// The flush state of the compressor, used while compressing only.
    /// </summary>
    public enum FlushType
    {
        /// <summary>
        /// None is zero, the value of an unset flush type.
        /// </summary>
        None,
        Partial,
        Sync,
        Full,
        Finish
    }
}
