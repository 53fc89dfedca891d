using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace GarveVia.Auxiliary
{
    /// <summary>
    /// Calls AutoLISP through the host's Application.Invoke.
    /// </summary>
    public class LispBridge
    {
        /// <summary>
        /// Loads a LISP or VLX file; false when the host answers nil.
        /// </summary>
        public static bool Load(string path)
        {
            return InvokeLispFunction("load", new object[] { path }) != null;
        }

        /// <summary>
        /// Returns the first value of the result, true for T, or null for nil.
        /// </summary>
        public static object InvokeLispFunction(string name, object[] args)
        {
            var request = new ResultBuffer(new TypedValue((int)LispDataType.Text, name));
            foreach (object arg in args)
            {
                request.Add(arg is int integer ? new TypedValue((int)LispDataType.Int32, integer)
                    : arg is double real ? new TypedValue((int)LispDataType.Double, real)
                    : new TypedValue((int)LispDataType.Text, Convert.ToString(arg)));
            }

            TypedValue first = Application.Invoke(request)?.AsArray().FirstOrDefault() ?? new TypedValue((int)LispDataType.Nil);
            if (first.TypeCode == (int)LispDataType.Nil)
                return null;
            return first.TypeCode == (int)LispDataType.T_atom ? true : first.Value;
        }
    }
}
