// The program's UI thread for tests: one STA thread running Application.Run, on which every form is created
// and used, as in the real program; the test thread hands actions over and waits.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace ConfigCentral.Tests
{
    public static class Ui
    {
        static readonly Control marshal;
        static readonly Thread thread;
        /// <summary>Exceptions thrown by event handlers while the UI thread pumped messages.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        static Ui()
        {
            Control c = null;
            Exception failed = null;
            var ready = new ManualResetEventSlim();
            thread = new Thread(() =>
            {
                // the test host's legacy policy ends a thread silently on an unhandled exception: hand it over
                try
                {
                    Application.ThreadException += (s, e) => { lock (Errors) Errors.Add(e.Exception); };
                    c = new Control();
                    c.CreateControl();
                }
                catch (Exception e) { failed = e; }
                ready.Set();
                if (failed != null) return;
                // Mono lets an exception of a handler (e.g. a Timer tick) end Application.Run: record it and pump on.
                while (true)
                    try { Application.Run(); }
                    catch (Exception e) { lock (Errors) Errors.Add(e); }
            }) { IsBackground = true, Name = "UI" };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
            if (failed != null) throw new InvalidOperationException("the UI thread did not start", failed);
            marshal = c;
            Dialogs.Start();
        }

        /// <summary>Runs f on the UI thread and waits for it; its exception is rethrown here.</summary>
        public static T Run<T>(Func<T> f, int timeoutSeconds = 60)
        {
            if (Thread.CurrentThread == thread) return f();
            T r = default(T);
            Exception ex = null;
            var done = new ManualResetEventSlim();
            marshal.BeginInvoke(new MethodInvoker(() => { try { r = f(); } catch (Exception e) { ex = e; } finally { done.Set(); } }));
            if (!done.Wait(TimeSpan.FromSeconds(timeoutSeconds))) throw new TimeoutException("UI action still running after " + timeoutSeconds + " s");
            if (ex != null) ExceptionDispatchInfo.Capture(ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex).Throw();
            return r;
        }

        public static void Run(Action a, int timeoutSeconds = 60) => Run<object>(() => { a(); return null; }, timeoutSeconds);

        /// <summary>Polls cond on the UI thread until it holds; false after the timeout.</summary>
        public static bool WaitUntil(Func<bool> cond, int timeoutSeconds = 10)
        {
            DateTime end = DateTime.Now.AddSeconds(timeoutSeconds);
            while (!Run(cond)) { if (DateTime.Now > end) return false; Thread.Sleep(50); }
            return true;
        }

        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>A field (private control, flag...) of o by name, e.g. Get&lt;Button&gt;(conf, "bt_ZonasLoad").</summary>
        public static T Get<T>(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Any | BindingFlags.DeclaredOnly);
                if (f != null) return (T)f.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, name);
        }

        /// <summary>Raises the Click of the named control on the UI thread (works on hidden tabs, unlike PerformClick).</summary>
        public static void Click(object form, string name, int timeoutSeconds = 60) =>
            Run(() => typeof(Control).GetMethod("OnClick", Any).Invoke(Get<Control>(form, name), new object[] { EventArgs.Empty }), timeoutSeconds);

        /// <summary>Calls a (private) method of o on the UI thread.</summary>
        public static object Call(object o, string method, params object[] args) =>
            Run(() => o.GetType().GetMethod(method, Any).Invoke(o, args));
    }
}
