/*
 * Declares a logger that records a message together with its exception.
 */
using System;

namespace VALBERIO.Database2
{
    public interface IErrorLog
    {
        void LogError(string message, System.Exception ex);
    }
}
