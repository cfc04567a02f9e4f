/*
 * Defines an exception type that carries a message and, optionally, the exception that caused it.
 */
namespace Dralevio.Longinus.Common.WcfClient
{
    public class k_WcfClientException : System.Exception
    {
        /// <summary>
        /// Chains to the two-argument constructor with a null inner exception.
        /// </summary>
        public k_WcfClientException(string as_Message) : this(as_Message, null) { }

        public k_WcfClientException(string as_Message, System.Exception ak_InnerException) : base(as_Message, ak_InnerException) { }
    }
}
