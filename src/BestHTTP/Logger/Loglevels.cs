/*
 * Log severity levels ordered from All up to None, each stored as a byte.
 */
using System;

using BestHTTP.Extensions;

namespace BestHTTP.Logger
{
    /// <summary>
    /// Available log levels.
    /// </summary>
    public enum Loglevels : byte
    {
        All,
        Information,
        Warning,
        Error,
        Exception,
        None
    }
}
