// Stand-in of the CAD host's drawing API, not the host itself: an in-memory drawing with only the
// members the plug-ins call. ReadDwgFile reads this stand-in's own plain text format, not DWG.
// One item a line, '#' starts a comment:
//   LUNITS <n>                         the drawing's LUNITS system variable
//   BLOCK <name>|<comments>            a block definition
//   LINE <x,y,z> <x,y,z>               a line in model space
//   POLYLINE <0 open|1 closed> <x,y> <x,y> ...
//   REGION <area>
//   XDATA <group code> <value>         one XData item of the entity above; points as x,y,z
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead, ForWrite }

    public enum FileOpenMode { OpenForReadAndAllShare }

    // Standard DXF group codes.
    public enum DxfCode
    {
        Text = 1,
        ExtendedDataAsciiString = 1000,
        ExtendedDataRegAppName = 1001,
        ExtendedDataControlString = 1002,
        ExtendedDataLayerName = 1003,
        ExtendedDataBinaryChunk = 1004,
        ExtendedDataHandle = 1005,
        ExtendedDataXCoordinate = 1010,
        ExtendedDataWorldXCoordinate = 1011,
        ExtendedDataWorldXDisp = 1012,
        ExtendedDataWorldXDir = 1013,
        ExtendedDataReal = 1040,
        ExtendedDataDist = 1041,
        ExtendedDataScale = 1042,
        ExtendedDataInteger16 = 1070,
        ExtendedDataInteger32 = 1071,
    }

    public struct Handle
    {
        public Handle(long value) { Value = value; }
        public long Value { get; }
        public override string ToString() => Value.ToString("X");
    }

    public struct ObjectId
    {
        internal ObjectId(DBObject obj) { Object = obj; }
        internal DBObject Object { get; }
        public Database Database => Object?.Database;
        public bool IsNull => Object == null;
        /// <summary>
        /// Returns the object for any mode, even an erased one, and needs no transaction, unlike
        /// AutoCAD, which opens it through the top transaction and throws for an erased object.
        /// </summary>
        public DBObject GetObject(OpenMode mode) => Object;
        public override string ToString() => "(" + Object?.Handle + ")";
    }

    public struct TypedValue
    {
        public TypedValue(int typeCode, object value = null) { TypeCode = (short)typeCode; Value = value; }
        public short TypeCode { get; }
        public object Value { get; }
    }

    public class ResultBuffer : IEnumerable<TypedValue>, IDisposable
    {
        private readonly List<TypedValue> _values;
        public ResultBuffer(params TypedValue[] values) { _values = values.ToList(); }
        public void Add(TypedValue value) => _values.Add(value);
        public TypedValue[] AsArray() => _values.ToArray();
        public IEnumerator<TypedValue> GetEnumerator() => _values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public void Dispose() { }
    }

    public class DBObject : IDisposable
    {
        private List<TypedValue> _xdata = new List<TypedValue>();
        public Database Database { get; internal set; }
        public Handle Handle { get; internal set; }
        public ObjectId Id => Database == null ? default(ObjectId) : new ObjectId(this);
        public bool IsErased { get; private set; }

        // Setting XData replaces the groups of the applications it names and keeps the others.
        public ResultBuffer XData
        {
            get => _xdata.Count == 0 ? null : new ResultBuffer(_xdata.ToArray());
            // No check against the RegAppTable is made here, unlike AutoCAD, which throws for an
            // unregistered application name; and a group holding only a name is kept as such,
            // whereas AutoCAD removes that application's data.
            set
            {
                var groups = Groups(value?.AsArray() ?? new TypedValue[0]);
                var kept = Groups(_xdata.ToArray()).Where(g => !groups.Any(n => n[0].Value.Equals(g[0].Value)));
                _xdata = kept.Concat(groups).SelectMany(g => g).ToList();
            }
        }

        public ResultBuffer GetXDataForApplication(string appName)
        {
            var group = Groups(_xdata.ToArray()).FirstOrDefault(g => appName.Equals(g[0].Value));
            return group == null ? null : new ResultBuffer(group.ToArray());
        }

        private static List<List<TypedValue>> Groups(TypedValue[] values)
        {
            var groups = new List<List<TypedValue>>();
            foreach (var value in values)
            {
                if (value.TypeCode == (int)DxfCode.ExtendedDataRegAppName) groups.Add(new List<TypedValue>());
                groups.LastOrDefault()?.Add(value);
            }
            return groups;
        }

        /// <summary>
        /// Open modes are not tracked, so writing to an object opened for read succeeds here,
        /// unlike AutoCAD, which throws eNotOpenForWrite.
        /// </summary>
        public void UpgradeOpen() { }
        public void DowngradeOpen() { }
        public void Erase() { IsErased = true; }
        public void Dispose() { }
    }

    public class Entity : DBObject { }

    public class Line : Entity
    {
        public Line(Point3d startPoint, Point3d endPoint) { StartPoint = startPoint; EndPoint = endPoint; }
        public Point3d StartPoint { get; }
        public Point3d EndPoint { get; }
    }

    public class Polyline : Entity
    {
        internal List<Point3d> Vertices { get; } = new List<Point3d>();
        public bool Closed { get; set; }

        public double Area
        {
            get
            {
                double sum = 0;
                for (int i = 0, j = Vertices.Count - 1; i < Vertices.Count; j = i++)
                    sum += (Vertices[j].X + Vertices[i].X) * (Vertices[j].Y - Vertices[i].Y);
                return Math.Abs(sum / 2);
            }
        }
    }

    public class Region : Entity
    {
        public double Area { get; internal set; }
    }

    public class Xrecord : DBObject
    {
        public ResultBuffer Data { get; set; }
    }

    public class DBDictionary : DBObject
    {
        private readonly Dictionary<string, DBObject> _entries = new Dictionary<string, DBObject>(StringComparer.OrdinalIgnoreCase);
        public bool Contains(string name) => _entries.TryGetValue(name, out var entry) && !entry.IsErased;

        public ObjectId SetAt(string name, DBObject value)
        {
            _entries[name] = value;
            return Database.Add(value);
        }

        public ObjectId GetAt(string name) => Contains(name) ? _entries[name].Id : default(ObjectId);
    }

    public class SymbolTableRecord : DBObject
    {
        public string Name { get; set; }
    }

    public class SymbolTable : DBObject, IEnumerable<ObjectId>
    {
        private readonly List<SymbolTableRecord> _records = new List<SymbolTableRecord>();
        public bool Has(string name) => _records.Any(r => !r.IsErased && string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase));
        public ObjectId this[string name] => _records.First(r => !r.IsErased && string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase)).Id;

        public ObjectId Add(SymbolTableRecord record)
        {
            _records.Add(record);
            return Database.Add(record);
        }

        public IEnumerator<ObjectId> GetEnumerator() => _records.Where(r => !r.IsErased).Select(r => r.Id).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class RegAppTable : SymbolTable { }

    public class RegAppTableRecord : SymbolTableRecord { }

    public class BlockTable : SymbolTable { }

    public class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>
    {
        public const string ModelSpace = "*Model_Space";
        public const string PaperSpace = "*Paper_Space";
        private readonly List<Entity> _entities = new List<Entity>();
        public string Comments { get; set; } = "";
        public bool IsLayout => Name == ModelSpace || Name == PaperSpace;
        public bool IsAnonymous => Name.StartsWith("*") && !IsLayout;

        public ObjectId AppendEntity(Entity entity)
        {
            _entities.Add(entity);
            return Database.Add(entity);
        }

        public IEnumerator<ObjectId> GetEnumerator() => _entities.Where(e => !e.IsErased).Select(e => e.Id).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Transaction : IDisposable
    {
        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            if (id.IsNull || id.Object.IsErased) throw new Runtime.Exception(ErrorStatus.WasErased, "eWasErased");
            return id.Object;
        }

        public void AddNewlyCreatedDBObject(DBObject obj, bool add) { }
        /// <summary>
        /// Commit and Dispose do nothing, so changes take effect at once and stay even without
        /// Commit, unlike AutoCAD, which aborts a transaction disposed uncommitted.
        /// </summary>
        public void Commit() { }
        public void Dispose() { }
    }

    public class TransactionManager
    {
        public Transaction StartTransaction() => new Transaction();
        public void QueueForGraphicsFlush() { }
    }

    public static class HostApplicationServices
    {
        public static Database WorkingDatabase => ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
    }

    public class Database : IDisposable
    {
        private long _nextHandle = 1;
        internal Dictionary<string, object> SystemVariables { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) { { "LUNITS", (short)2 } };
        public TransactionManager TransactionManager { get; } = new TransactionManager();
        public ObjectId NamedObjectsDictionaryId { get; }
        public ObjectId RegAppTableId { get; }
        public ObjectId BlockTableId { get; }

        /// <summary>
        /// Both arguments are ignored and the default tables are always built, unlike AutoCAD,
        /// which builds them only when buildDefaultDrawing is true.
        /// </summary>
        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            NamedObjectsDictionaryId = Add(new DBDictionary());
            RegAppTableId = Add(new RegAppTable());
            BlockTableId = Add(new BlockTable());
            var blocks = (BlockTable)BlockTableId.Object;
            blocks.Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
            blocks.Add(new BlockTableRecord { Name = BlockTableRecord.PaperSpace });
            ((RegAppTable)RegAppTableId.Object).Add(new RegAppTableRecord { Name = "ACAD" });
        }

        internal ObjectId Add(DBObject obj)
        {
            if (obj.Database == null)
            {
                obj.Database = this;
                obj.Handle = new Handle(_nextHandle++);
            }
            return obj.Id;
        }

        internal DBObject FromHandle(string handle) =>
            long.TryParse(handle, NumberStyles.HexNumber, null, out long value) ? All().FirstOrDefault(o => o.Handle.Value == value) : null;

        internal IEnumerable<Entity> ModelSpaceEntities() =>
            ((BlockTableRecord)((BlockTable)BlockTableId.Object)[BlockTableRecord.ModelSpace].Object).Select(id => (Entity)id.Object);

        private IEnumerable<DBObject> All() =>
            ((BlockTable)BlockTableId.Object).SelectMany(id => ((BlockTableRecord)id.Object).Select(e => e.Object)).Where(o => !o.IsErased);

        /// <summary>
        /// mode, allowCPConversion and password are ignored, and what is read is added to the
        /// default drawing built by the constructor.
        /// </summary>
        public void ReadDwgFile(string fileName, FileOpenMode mode, bool allowCPConversion, string password)
        {
            var blocks = (BlockTable)BlockTableId.Object;
            var modelSpace = (BlockTableRecord)blocks[BlockTableRecord.ModelSpace].Object;
            var regApps = (RegAppTable)RegAppTableId.Object;
            Entity last = null;
            foreach (string raw in File.ReadAllLines(fileName))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] words = line.Split(new[] { ' ' }, 2);
                string rest = words.Length > 1 ? words[1].Trim() : "";
                string[] parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                switch (words[0].ToUpperInvariant())
                {
                    case "LUNITS":
                        SystemVariables["LUNITS"] = short.Parse(rest);
                        break;
                    case "BLOCK":
                        string[] block = rest.Split(new[] { '|' }, 2);
                        blocks.Add(new BlockTableRecord { Name = block[0], Comments = block.Length > 1 ? block[1] : "" });
                        break;
                    case "LINE":
                        modelSpace.AppendEntity(last = new Line(ParsePoint(parts[0]), ParsePoint(parts[1])));
                        break;
                    case "POLYLINE":
                        var polyline = new Polyline { Closed = parts[0] == "1" };
                        polyline.Vertices.AddRange(parts.Skip(1).Select(ParsePoint));
                        modelSpace.AppendEntity(last = polyline);
                        break;
                    case "REGION":
                        modelSpace.AppendEntity(last = new Region { Area = ParseReal(rest) });
                        break;
                    case "XDATA":
                        string[] item = rest.Split(new[] { ' ' }, 2);
                        int code = int.Parse(item[0]);
                        object value = ParseXDataValue(code, item.Length > 1 ? item[1] : "");
                        if (code == (int)DxfCode.ExtendedDataRegAppName && !regApps.Has((string)value))
                            regApps.Add(new RegAppTableRecord { Name = (string)value });
                        var xdata = last.XData?.AsArray().ToList() ?? new List<TypedValue>();
                        xdata.Add(new TypedValue(code, value));
                        last.XData = new ResultBuffer(xdata.ToArray());
                        break;
                    default:
                        throw new InvalidDataException("Unknown drawing line: " + line);
                }
            }
        }

        private static object ParseXDataValue(int code, string text)
        {
            if (code >= 1010 && code <= 1013) return ParsePoint(text);
            if (code >= 1040 && code <= 1042) return ParseReal(text);
            if (code == 1070) return short.Parse(text);
            if (code == 1071) return int.Parse(text);
            return text;
        }

        private static double ParseReal(string text) => double.Parse(text, CultureInfo.InvariantCulture);

        internal static Point3d ParsePoint(string text)
        {
            double[] c = text.Split(',').Select(ParseReal).ToArray();
            return new Point3d(c[0], c[1], c.Length > 2 ? c[2] : 0);
        }

        public void Dispose() { }
    }
}
