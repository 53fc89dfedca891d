// Stand-in of the CAD host's editor: prompts read the answer from the host console. A point is typed
// as x,y[,z], an entity as its handle or L for the last one, Enter gives none and ESC cancels.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AcadHost;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus { None, OK, Keyword, Cancel, Error }

    public class KeywordCollection
    {
        private readonly List<string> _keywords = new List<string>();
        public string Default { get; set; }
        public void Add(string globalName) => _keywords.Add(globalName);

        // The host refuses to prompt with a keyword given twice.
        internal void Check()
        {
            if (_keywords.Distinct(StringComparer.OrdinalIgnoreCase).Count() != _keywords.Count)
                throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "eInvalidInput");
        }

        internal string Match(string input) =>
            input.Length == 0 ? null : _keywords.FirstOrDefault(k => k.StartsWith(input, StringComparison.OrdinalIgnoreCase));
    }

    public class PromptPointOptions
    {
        public PromptPointOptions(string message) { Message = message; }
        public string Message { get; set; }
        public bool AllowNone { get; set; }
        public KeywordCollection Keywords { get; } = new KeywordCollection();
    }

    public class PromptEntityOptions
    {
        private readonly List<Type> _allowed = new List<Type>();
        private string _rejectMessage;
        public PromptEntityOptions(string message) { Message = message; }
        public string Message { get; set; }
        public void SetRejectMessage(string message) { _rejectMessage = message; }
        /// <summary>
        /// exactMatch is ignored and only the exact type passes, unlike AutoCAD, which also accepts
        /// subclasses when exactMatch is false; SetRejectMessage is not required first here, while
        /// AutoCAD throws when it was not called.
        /// </summary>
        public void AddAllowedClass(Type type, bool exactMatch) { _allowed.Add(type); }

        internal bool Allows(Entity entity, Editor editor)
        {
            if (_allowed.Count == 0 || _allowed.Contains(entity.GetType())) return true;
            editor.WriteMessage(_rejectMessage);
            return false;
        }
    }

    public class SelectionTextInputEventArgs : EventArgs
    {
        internal SelectionTextInputEventArgs(string input) { Input = input; }
        public string Input { get; }
    }

    public delegate void SelectionTextInputEventHandler(object sender, SelectionTextInputEventArgs e);

    public class PromptSelectionOptions
    {
        public string MessageForAdding { get; set; }
        public KeywordCollection Keywords { get; } = new KeywordCollection();
        public event SelectionTextInputEventHandler KeywordInput;
        internal void OnKeywordInput(string input) => KeywordInput?.Invoke(this, new SelectionTextInputEventArgs(input));
    }

    public class SelectionFilter
    {
        public SelectionFilter(TypedValue[] values) { Values = values; }
        internal TypedValue[] Values { get; }
    }

    public class SelectionSet
    {
        private readonly ObjectId[] _ids;
        internal SelectionSet(IEnumerable<ObjectId> ids) { _ids = ids.ToArray(); }
        public int Count => _ids.Length;
        public ObjectId[] GetObjectIds() => _ids.ToArray();
    }

    public class PromptResult
    {
        public PromptStatus Status { get; internal set; }
        public string StringResult { get; internal set; }
    }

    public class PromptPointResult : PromptResult
    {
        public Point3d Value { get; internal set; }
    }

    public class PromptEntityResult : PromptResult
    {
        public ObjectId ObjectId { get; internal set; }
    }

    public class PromptSelectionResult : PromptResult
    {
        public SelectionSet Value { get; internal set; }
    }

    public class Editor
    {
        internal Editor(Document document) { Document = document; }
        public Document Document { get; }
        internal List<ObjectId> PickFirst { get; } = new List<ObjectId>();

        public void WriteMessage(string message) => Host.Output.Write(message);

        public void Regen() { }

        /// <summary>
        /// Only the first parameter is run, as a command name, and the rest are ignored, unlike
        /// AutoCAD, which feeds every parameter to the command line.
        /// </summary>
        public void Command(params object[] parameters) => Host.RunCommand(parameters[0].ToString());

        public PromptPointResult GetPoint(PromptPointOptions options)
        {
            options.Keywords.Check();
            while (true)
            {
                string input = Host.ReadAnswer(options.Message);
                if (Cancelled(input))
                    return new PromptPointResult { Status = PromptStatus.Cancel };
                if (input.Length == 0)
                    return options.AllowNone && options.Keywords.Default != null
                        ? new PromptPointResult { Status = PromptStatus.Keyword, StringResult = options.Keywords.Default }
                        : new PromptPointResult { Status = PromptStatus.None };
                string keyword = options.Keywords.Match(input);
                if (keyword != null) return new PromptPointResult { Status = PromptStatus.Keyword, StringResult = keyword };
                try
                {
                    return new PromptPointResult { Status = PromptStatus.OK, Value = Database.ParsePoint(input) };
                }
                catch (FormatException)
                {
                    WriteMessage("\nInvalid point.");
                }
            }
        }

        public PromptEntityResult GetEntity(string message) => GetEntity(new PromptEntityOptions(message));

        public PromptEntityResult GetEntity(PromptEntityOptions options)
        {
            while (true)
            {
                string input = Host.ReadAnswer(options.Message);
                if (Cancelled(input))
                    return new PromptEntityResult { Status = PromptStatus.Cancel };
                if (input.Length == 0) return new PromptEntityResult { Status = PromptStatus.None };
                var entity = Pick(input).FirstOrDefault();
                if (entity == null) WriteMessage("\nNothing selected.");
                else if (options.Allows(entity, this)) return new PromptEntityResult { Status = PromptStatus.OK, ObjectId = entity.Id };
            }
        }

        // A keyword raises KeywordInput, and what its handler throws leaves GetSelection.
        public PromptSelectionResult GetSelection(PromptSelectionOptions options)
        {
            options.Keywords.Check();
            string input = Host.ReadAnswer(options.MessageForAdding);
            if (Cancelled(input))
                return new PromptSelectionResult { Status = PromptStatus.Cancel };
            string keyword = options.Keywords.Match(input);
            if (keyword != null) options.OnKeywordInput(keyword);
            var ids = input.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).SelectMany(Pick).Select(e => e.Id).ToList();
            return Selection(ids);
        }

        public PromptSelectionResult SelectImplied() => Selection(PickFirst.Where(id => !id.Object.IsErased));

        public void SetImpliedSelection(ObjectId[] selectedObjects)
        {
            PickFirst.Clear();
            PickFirst.AddRange(selectedObjects);
        }

        // The filter is matched on XData application names (group code 1001).
        public PromptSelectionResult SelectAll(SelectionFilter filter)
        {
            // Any group code other than 1001 is ignored and only model space is searched, unlike
            // AutoCAD, which applies every filter code.
            var apps = filter.Values.Where(v => v.TypeCode == (int)DxfCode.ExtendedDataRegAppName).Select(v => (string)v.Value);
            return Selection(Document.Database.ModelSpaceEntities().Where(e => apps.All(a => e.GetXDataForApplication(a) != null)).Select(e => e.Id));
        }

        internal IEnumerable<Entity> Pick(string word)
        {
            var database = Document.Database;
            var entity = word.Equals("L", StringComparison.OrdinalIgnoreCase)
                ? database.ModelSpaceEntities().LastOrDefault()
                : database.FromHandle(word) as Entity;
            return entity == null ? Enumerable.Empty<Entity>() : new[] { entity };
        }

        // No more input, or ESC, cancels a prompt.
        private static bool Cancelled(string input) => input == null || input.Equals("ESC", StringComparison.OrdinalIgnoreCase);

        private static PromptSelectionResult Selection(IEnumerable<ObjectId> ids)
        {
            var set = new SelectionSet(ids.Distinct());
            return set.Count == 0
                ? new PromptSelectionResult { Status = PromptStatus.Error }
                : new PromptSelectionResult { Status = PromptStatus.OK, Value = set };
        }
    }
}
