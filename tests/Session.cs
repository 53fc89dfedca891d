using System.IO;
using AcadHost;
using Autodesk.AutoCAD.ApplicationServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Types lines into the host stand-in with the plug-ins loaded, as a user does, and returns what it printed.
    /// </summary>
    public static class Session
    {
        static Session()
        {
            Host.Load(typeof(MaterialManager.LispFunctions).Assembly.Location);
            Host.Load(typeof(GarveVia.Auxiliary.AppUtil).Assembly.Location);
        }

        public static string Run(params string[] lines)
        {
            Host.Input = new StringReader(string.Join("\n", lines) + "\n");
            var output = new StringWriter();
            Host.Output = output;
            string line;
            while ((line = Host.Input.ReadLine()) != null) Host.Execute(line);
            return output.ToString();
        }

        public static void Open(string drawing)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, drawing);
            Run();
            Host.Open(path);
        }
    }
}
