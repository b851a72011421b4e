/*
 * Application exception whose message is given directly or built by string.Format from a format
 * and arguments.
 */
using System;

namespace BUG.Products.Lib.Util
{
    public class AppExcept : ApplicationException
    {
        public AppExcept(string inMessage)  : base(inMessage) {}

        public AppExcept(string inFormat, params object[] inParams)
            : base(string.Format(inFormat, inParams)) {}

    }
}
