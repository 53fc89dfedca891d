// Stand-in of the CAD host's command line, not the host itself. Started with the plug-in DLLs to
// load (and a drawing in the stand-in's text format to open), it reads lines:
//   (Name arg ...)   calls the [LispFunction] Name and prints the result in LISP form; arguments are
//                    text, integers, reals, nil, T and lists; an unknown symbol is nil
//   NAME             runs the [CommandMethod] NAME, ignoring case
//   SELECT h ...     sets the pick-first set to the entities with these handles (L: the last one)
//   QUIT             ends the session
// It runs no AutoLISP or VLX: (load file) answers T when the file exists and defines nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CoreApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace AcadHost
{
    /// <summary>
    /// Emulates the CAD command line: Main loads each .dll argument and opens any other argument as
    /// a drawing, then passes every input line to Execute until QUIT or the end of input. Load
    /// fills two case-insensitive tables from the [LispFunction] and [CommandMethod] methods of the
    /// declared command classes, or of every type when none is declared; a later duplicate name
    /// overwrites the earlier one. Execute parses a call with Read, drops the opening item, the
    /// name and the last item, and hands the rest to Call as a ResultBuffer, or null when nothing
    /// is left. Call reuses one instance per declaring type across calls.
    /// </summary>
    public static class Host
    {
        private static readonly Dictionary<string, MethodInfo> LispFunctions = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, MethodInfo> Commands = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<Type, object> Instances = new Dictionary<Type, object>();

        public static TextReader Input { get; set; } = Console.In;
        public static TextWriter Output { get; set; } = Console.Out;
        public static bool Echo { get; set; }

        [STAThread]
        public static void Main(string[] args)
        {
            Echo = Console.IsInputRedirected;
            foreach (string arg in args)
            {
                if (arg.EndsWith(".dll", StringComparison.OrdinalIgnoreCase)) Load(arg);
                else Open(arg);
            }
            string line;
            while ((line = ReadAnswer("\nCommand: ")) != null && !line.Equals("QUIT", StringComparison.OrdinalIgnoreCase))
                Execute(line);
            Output.WriteLine();
        }

        // NETLOAD: registers the LISP functions and commands of the assembly's command classes.
        public static void Load(string path)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                string dependency = Path.Combine(folder, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(dependency) ? Assembly.LoadFrom(dependency) : null;
            };
            var assembly = Assembly.LoadFrom(Path.GetFullPath(path));
            var classes = assembly.GetCustomAttributes<CommandClassAttribute>().Select(a => a.Type).ToList();
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            foreach (var method in (classes.Count > 0 ? classes : assembly.GetTypes().ToList()).SelectMany(t => t.GetMethods(all)))
            {
                var lisp = method.GetCustomAttribute<LispFunctionAttribute>();
                if (lisp != null) LispFunctions[lisp.GlobalName] = method;
                var command = method.GetCustomAttribute<CommandMethodAttribute>();
                if (command != null) Commands[command.GlobalName] = method;
            }
        }

        public static void Open(string path)
        {
            var database = new Database(false, true);
            database.ReadDwgFile(path, FileOpenMode.OpenForReadAndAllShare, true, "");
            CoreApplication.DocumentManager.MdiActiveDocument = new Document(database);
            Output.WriteLine("Opened " + path + ", entity handles: " + string.Join(" ", database.ModelSpaceEntities().Select(e => e.Handle)));
        }

        public static string ReadAnswer(string prompt)
        {
            Output.Write(prompt);
            string answer = Input.ReadLine()?.Trim();
            if (Echo && answer != null) Output.WriteLine(answer);
            return answer;
        }

        public static void Execute(string line)
        {
            try
            {
                if (line.StartsWith("("))
                {
                    var values = Read(line);
                    string name = (string)values[1].Value;
                    values = values.Skip(2).Take(values.Count - 3).ToList();
                    if (!LispFunctions.ContainsKey(name)) throw new InvalidOperationException("no function definition: " + name.ToUpperInvariant());
                    Output.WriteLine(Print(Call(LispFunctions[name], values.Count == 0 ? null : new ResultBuffer(values.ToArray()))));
                }
                else if (line.StartsWith("SELECT ", StringComparison.OrdinalIgnoreCase))
                {
                    var editor = CoreApplication.DocumentManager.MdiActiveDocument.Editor;
                    editor.SetImpliedSelection(line.Split(' ').Skip(1).SelectMany(editor.Pick).Select(e => e.Id).ToArray());
                    Output.WriteLine(editor.PickFirst.Count + " found");
                }
                else if (line.Length > 0)
                {
                    RunCommand(line);
                }
            }
            catch (System.Exception ex)
            {
                Output.WriteLine("; error: " + (ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException.Message : ex.Message));
            }
        }

        public static void RunCommand(string name)
        {
            if (!Commands.TryGetValue(name, out var method)) throw new InvalidOperationException("Unknown command \"" + name.ToUpperInvariant() + "\".");
            Call(method, null);
        }

        // Application.Invoke: the first item names the function.
        public static ResultBuffer Invoke(ResultBuffer args)
        {
            var values = args.AsArray();
            string name = (string)values[0].Value;
            if (name.Equals("load", StringComparison.OrdinalIgnoreCase))
                return new ResultBuffer(new TypedValue((int)(File.Exists((string)values[1].Value) ? LispDataType.T_atom : LispDataType.Nil)));
            if (!LispFunctions.TryGetValue(name, out var method)) return new ResultBuffer(new TypedValue((int)LispDataType.Nil));
            return (ResultBuffer)Call(method, values.Length > 1 ? new ResultBuffer(values.Skip(1).ToArray()) : null);
        }

        // A Task result is awaited on this thread with the Windows Forms synchronization context
        // and its messages pumped, as the host's UI thread does.
        private static object Call(MethodInfo method, ResultBuffer args)
        {
            object target = null;
            if (!method.IsStatic && !Instances.TryGetValue(method.DeclaringType, out target))
                Instances[method.DeclaringType] = target = Activator.CreateInstance(method.DeclaringType);
            var previous = SynchronizationContext.Current;
            if (typeof(Task).IsAssignableFrom(method.ReturnType))
                SynchronizationContext.SetSynchronizationContext(new System.Windows.Forms.WindowsFormsSynchronizationContext());
            try
            {
                object result = method.Invoke(target, method.GetParameters().Length == 0 ? null : new object[] { args });
                if (result is Task task)
                {
                    while (!task.IsCompleted)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        Thread.Sleep(10);
                    }
                    result = task.GetType().GetProperty("Result")?.GetValue(task);
                }
                return result;
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        // Reads LISP text into result buffer items, lists between ListBegin and ListEnd items of value -1.
        public static List<TypedValue> Read(string text)
        {
            var values = new List<TypedValue>();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c) || c == '\'') continue;
                if (c == '(' || c == ')')
                {
                    values.Add(new TypedValue((int)(c == '(' ? LispDataType.ListBegin : LispDataType.ListEnd), (short)-1));
                }
                else if (c == '"')
                {
                    var sb = new StringBuilder();
                    for (i++; i < text.Length && text[i] != '"'; i++)
                    {
                        if (text[i] == '\\' && i + 1 < text.Length)
                        {
                            char e = text[++i];
                            sb.Append(e == 'n' ? '\n' : e == 't' ? '\t' : e);
                        }
                        else sb.Append(text[i]);
                    }
                    values.Add(new TypedValue((int)LispDataType.Text, sb.ToString()));
                }
                else
                {
                    int start = i;
                    while (i + 1 < text.Length && !char.IsWhiteSpace(text[i + 1]) && text[i + 1] != '(' && text[i + 1] != ')') i++;
                    values.Add(Atom(text.Substring(start, i - start + 1), values.Count == 1));
                }
            }
            return values;
        }

        private static TypedValue Atom(string word, bool functionName)
        {
            if (functionName) return new TypedValue((int)LispDataType.Text, word);
            if (int.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out int integer))
                return integer >= short.MinValue && integer <= short.MaxValue
                    ? new TypedValue((int)LispDataType.Int16, (short)integer)
                    : new TypedValue((int)LispDataType.Int32, integer);
            if (double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out double real))
                return new TypedValue((int)LispDataType.Double, real);
            if (word.Equals("T", StringComparison.OrdinalIgnoreCase)) return new TypedValue((int)LispDataType.T_atom);
            return new TypedValue((int)LispDataType.Nil);
        }

        // Prints what a LISP function returned as the LISP command line does.
        public static string Print(object result)
        {
            var values = result is ResultBuffer rb ? rb.AsArray() : new TypedValue[0];
            var sb = new StringBuilder();
            int top = 0, depth = 0;
            foreach (var value in values)
            {
                if (value.TypeCode == (int)LispDataType.ListEnd)
                {
                    depth--;
                    sb.Append(')');
                    continue;
                }
                if (sb.Length > 0 && sb[sb.Length - 1] != '(') sb.Append(' ');
                if (depth == 0) top++;
                if (value.TypeCode == (int)LispDataType.ListBegin)
                {
                    depth++;
                    sb.Append('(');
                    continue;
                }
                sb.Append(Print(value));
            }
            return top == 0 ? "nil" : top == 1 ? sb.ToString() : "(" + sb + ")";
        }

        private static string Print(TypedValue value)
        {
            switch ((LispDataType)value.TypeCode)
            {
                case LispDataType.Nil: return "nil";
                case LispDataType.T_atom: return "T";
                case LispDataType.Text:
                    return "\"" + value.Value.ToString().Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n") + "\"";
                case LispDataType.Double: return ((double)value.Value).ToString("0.0###########", CultureInfo.InvariantCulture);
                case LispDataType.SelectionSet: return "<Selection set: " + ((SelectionSet)value.Value).Count + ">";
                case LispDataType.ObjectId: return "<Entity name: " + value.Value + ">";
                case LispDataType.Point3d:
                    var p = (Point3d)value.Value;
                    return string.Format(CultureInfo.InvariantCulture, "({0} {1} {2})", p.X, p.Y, p.Z);
                default: return Convert.ToString(value.Value, CultureInfo.InvariantCulture);
            }
        }
    }
}
