namespace BestHTTP.Forms
{
    /// <summary>
    /// Which form format a request uses to send its fields.
    /// </summary>
    public enum HTTPFormUsage
    {
        /// <summary>
        /// Can add MultiPartForm only if file is required in the request.
        /// </summary>
        Automatic,

        /// <summary>
        /// Explicit UrlEncoded form usage.
        /// </summary>
        UrlEncoded,

        /// <summary>
        /// Explicit Multipart form usage.
        /// </summary>
        Multipart,

        /// <summary>
        /// Raw JSon string content.
        /// </summary>
        RawJSon,

        /// <summary>
        /// Specialized Form format to be able to upload binary data to Unity backend.
        /// </summary>
        Unity
    }
}
