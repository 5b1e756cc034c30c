namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// Strategy the compressor uses.
    /// </summary>
    public enum CompressionStrategy
    {
        /// <summary>
        /// Default is zero, so an unset strategy field reads as Default.
        /// </summary>
        Default,

        Filtered,

        HuffmanOnly,

    }
}
