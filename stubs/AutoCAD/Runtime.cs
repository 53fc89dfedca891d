// Stand-in of the CAD host's runtime, geometry and UI namespaces: only what the plug-ins name.
using System;

namespace Autodesk.AutoCAD.Runtime
{
    // AutoLISP result type codes.
    public enum LispDataType
    {
        None = 5000, Double = 5001, Point2d = 5002, Int16 = 5003, Angle = 5004, Text = 5005, ObjectId = 5006,
        SelectionSet = 5007, Orientation = 5008, Point3d = 5009, Int32 = 5010, Void = 5014, ListBegin = 5016,
        ListEnd = 5017, DottedPair = 5018, Nil = 5019, T_atom = 5021,
    }

    public enum ErrorStatus { OK = 0, WasErased = 3, InvalidInput = 5 }

    [Flags]
    public enum CommandFlags { Modal = 0, Redraw = 4, UsePickSet = 8 }

    public class Exception : System.Exception
    {
        public Exception(ErrorStatus errorStatus, string message) : base(message) { ErrorStatus = errorStatus; }
        public ErrorStatus ErrorStatus { get; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class LispFunctionAttribute : Attribute
    {
        public LispFunctionAttribute(string globalName) { GlobalName = globalName; }
        public string GlobalName { get; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandMethodAttribute : Attribute
    {
        /// <summary>
        /// This stub drops the flags argument, while AutoCAD's CommandMethodAttribute keeps it and
        /// exposes it as its Flags property.
        /// </summary>
        public CommandMethodAttribute(string globalName, CommandFlags flags = CommandFlags.Modal) { GlobalName = globalName; }
        public string GlobalName { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class CommandClassAttribute : Attribute
    {
        public CommandClassAttribute(Type type) { Type = type; }
        public Type Type { get; }
    }
}

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0},{1},{2})", X, Y, Z);
    }
}

// The plug-ins name these namespaces in using directives but call nothing in them.
namespace Autodesk.AutoCAD.Colors { public static class NamespaceMarker { } }
namespace Autodesk.AutoCAD.Windows { public static class NamespaceMarker { } }
namespace Autodesk.AutoCAD.Internal.Windows { public static class NamespaceMarker { } }
