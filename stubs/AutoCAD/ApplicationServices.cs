// Stand-in of the CAD host's application and document API: one active document at a time.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class Document
    {
        internal Document(Database database) { Database = database; Editor = new Editor(this); }
        public Database Database { get; }
        public Editor Editor { get; }
        public TransactionManager TransactionManager => Database.TransactionManager;
    }

    public class DocumentCollection
    {
        public Document MdiActiveDocument { get; internal set; } = new Document(new Database(true, false));
    }

    public static class Application
    {
        public static DocumentCollection DocumentManager => Core.Application.DocumentManager;
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();

        public static object GetSystemVariable(string name) =>
            DocumentManager.MdiActiveDocument.Database.SystemVariables.TryGetValue(name, out var value) ? value : null;

        // Calls a loaded LISP function by name, the first item of args.
        public static ResultBuffer Invoke(ResultBuffer args) => AcadHost.Host.Invoke(args);
    }
}
