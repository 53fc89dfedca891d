using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using AcadHost;

using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One user action in a dialog: Act runs on the first visible form for which When is true.
    /// </summary>
    public class Step
    {
        public Func<Form, bool> When;
        public Func<Form, Task> Act;
    }

    /// <summary>
    /// Types lines into the host stand-in with the plug-ins loaded, as a user does, and returns what it printed.
    /// </summary>
    public static class Session
    {
        static Session()
        {
            Host.Load(typeof(MaterialManager.LispFunctions).Assembly.Location);
            Host.Load(typeof(GarveVia.Auxiliary.AppUtil).Assembly.Location);
            Host.Load(typeof(MyLibrary.AC915).Assembly.Location);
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

        /// <summary>
        /// Runs the call while a timer on this thread hands each visible form that the next step
        /// waits for to that step, as a user acting in the dialogs would. A failed step closes the open forms and
        /// is thrown once the call returns.
        /// </summary>
        public static TResult Drive<TResult>(Func<TResult> call, params Step[] steps)
        {
            int next = 0;
            bool busy = false;
            Exception failure = null;
            var timer = new Timer { Interval = 100 };
            var started = DateTime.Now;
            void Fail(Exception ex)
            {
                failure = failure ?? ex;
                foreach (var open in Application.OpenForms.Cast<Form>().ToList()) open.Close();
            }
            timer.Tick += async (sender, e) =>
            {
                if (DateTime.Now - started > TimeSpan.FromSeconds(90)) Fail(new TimeoutException("The dialog was left open."));
                var form = next < steps.Length && !busy ? Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && steps[next].When(f)) : null;
                if (form == null) return;
                busy = true;
                try { await steps[next++].Act(form); }
                catch (Exception ex) { Fail(ex); }
                busy = false;
            };
            timer.Start();
            try { return call(); }
            finally
            {
                timer.Dispose();
                if (failure != null) throw new Exception("A step in the dialog failed", failure);
            }
        }

        public static string Drive(string line, params Step[] steps) => Drive(() => Run(line), steps);

        public static Step On<T>(Func<T, Task> act, Func<T, bool> when = null) where T : Form =>
            new Step { When = f => f is T form && (when == null || when(form)), Act = f => act((T)f) };

        public static Step On<T>(Action<T> act, Func<T, bool> when = null) where T : Form =>
            On<T>(f => { act(f); return Task.CompletedTask; }, when);

        public static async Task Until(Func<bool> condition)
        {
            for (int i = 0; i < 300 && !condition(); i++) await Task.Delay(100);
            if (!condition()) throw new TimeoutException("The dialog did not get there.");
        }

        public static T Get<T>(this Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        public static void Open(string drawing)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, drawing);
            Run();
            Host.Open(path);
        }
    }
}
