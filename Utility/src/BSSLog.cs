/*
 * Sends every message and exception through one shared TracerX Logger, which callers can also
 * reach directly as BSSLog.Log, for instance to open call scopes.
 */
using System;
using TracerX;

namespace Utility
{
    /// <summary>
    /// The one logger every part writes through.
    /// </summary>
    public static class BSSLog
    {
        public static readonly Logger Log = new Logger();

        public static void Info(string message)
        {
            Log.Info(message);
        }

        public static void Error(string message)
        {
            Log.Error(message);
        }

        public static void Error(Exception ex)
        {
            Log.Error(ex);
        }
    }
}
