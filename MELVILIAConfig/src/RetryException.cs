using System;

namespace MELVILIA.Transport
{
    /// <summary>
    /// Raised when a call to the server still fails after its retries; the inner exception is the
    /// last failure.
    /// </summary>
    [Serializable]
    public class RetryException : Exception
    {
        public RetryException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
