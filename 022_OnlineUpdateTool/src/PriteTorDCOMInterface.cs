/*
 * Reads a product identifier through COM by creating PriteTorClass, casting it to IPriteTor and
 * calling getProductID. Any exception is caught and reported as false instead of propagating.
 */
using System;
using System.Runtime.InteropServices;

using SelreNex;
using QuaviMex;

namespace OnlineUpdateTool
{
    class PriteTorDCOMInterface
    {
        public static bool getProductID(out string productId)
        {
            bool ret = false;

            PriteTorClass obj;
            IPriteTor obj2;
            string tempproductId = "";
            try
            {
                obj = new PriteTorClass();
                obj2 = (IPriteTor)obj;
                ret = obj2.getProductID(out tempproductId);
                // The runtime callable wrapper is released once the identifier has been read, on
                // the path where no exception occurred.
                if (Marshal.IsComObject(obj2)) Marshal.ReleaseComObject(obj2);
            }
            catch (Exception)
            {
                ret = false;
            }

            productId = tempproductId;
            return ret;

        }
    }
}
