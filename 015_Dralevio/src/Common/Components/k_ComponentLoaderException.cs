/*
 * Exception that carries every error collected while a component set was activated, so none is
 * lost.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Dralevio.Common.Components
{
    public class k_ComponentLoaderException: Exception
    {
        public readonly IEnumerable<Exception> ExceptionList;

        /// <summary>
        /// The first collected error becomes the inner exception, and an empty list gives null.
        /// </summary>
        public k_ComponentLoaderException(string as_Message, IEnumerable<Exception> ak_ExceptionList) : base(as_Message, ak_ExceptionList.FirstOrDefault())
        {
            ExceptionList = ak_ExceptionList;
        }


        /// <summary>
        /// Prints the message, then each collected exception in full.
        /// </summary>
        public override string ToString()
        {
            StringBuilder lk_Builder = new StringBuilder();
            lk_Builder.Append(Message);
            lk_Builder.Append("\n");
            foreach (Exception exception in ExceptionList)
            {
                lk_Builder.Append(exception.ToString());
                lk_Builder.Append("\n");
            }
            return lk_Builder.ToString();
        }

    }
}
