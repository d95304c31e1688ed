// Records and answers every modal window the program opens (MessageBox is a Form in Mono's WinForms), on
// whichever thread it was shown, so that tests never hang and can assert on the messages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace ConfigCentral.Tests
{
    public class Dialog
    {
        public string Type, Caption, Text;
        public override string ToString() => Type + " [" + Caption + "] " + Text;
    }

    public static class Dialogs
    {
        static readonly List<Dialog> shown = new List<Dialog>();
        static readonly Dictionary<Type, Action<Form>> handlers = new Dictionary<Type, Action<Form>>();
        static readonly HashSet<Form> seen = new HashSet<Form>();
        static readonly FieldInfo msgboxText = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic)
            .GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>What MessageBox.Show returns (OK unless a test sets Yes/No); Clear resets it.</summary>
        public static volatile DialogResult Answer = DialogResult.OK;

        public static List<Dialog> Shown { get { lock (shown) return shown.ToList(); } }

        /// <summary>Forgets the recorded dialogs, the handlers and the answer.</summary>
        public static void Clear()
        {
            lock (shown) { shown.Clear(); handlers.Clear(); }
            Answer = DialogResult.OK;
        }

        /// <summary>When a form of type T is shown modally, run act on it (on its thread) instead of
        /// closing it with Cancel, which is what happens to every modal form that is not a MessageBox.</summary>
        public static void When<T>(Action<T> act) where T : Form
        {
            lock (shown) handlers[typeof(T)] = f => act((T)f);
        }

        /// <summary>Open/SaveFileDialogs (until Clear) answer path, as if typed and confirmed with the Open/Save button.</summary>
        public static void ChooseFile(string path)
        {
            lock (shown) handlers[typeof(CommonDialog).GetNestedType("DialogForm", BindingFlags.NonPublic)] = f =>
            {
                object d = Ui.Get<object>(f, "owner");
                // first into the file's folder, as a user would: when the remembered folder is gone, Mono's dialog
                // opens on a Desktop folder that may not exist, and Open then only says so
                object view = Ui.Get<object>(d, "mwfFileView");
                view.GetType().GetMethod("ChangeDirectory", new[] { typeof(object), typeof(string) }).Invoke(view, new object[] { null, Path.GetDirectoryName(path) });
                Ui.Get<ComboBox>(d, "fileNameComboBox").Text = path;
                typeof(FileDialog).GetMethod("OnClickOpenSaveButton", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(d, new object[] { null, EventArgs.Empty });
            };
        }

        /// <summary>The first dialog recorded since Clear whose caption or text contains s; null after the timeout.</summary>
        public static Dialog WaitFor(string s, int timeoutSeconds = 10)
        {
            DateTime end = DateTime.Now.AddSeconds(timeoutSeconds);
            do
            {
                Dialog d = Shown.FirstOrDefault(x => (x.Caption + "\n" + x.Text).Contains(s));
                if (d != null) return d;
                Thread.Sleep(50);
            } while (DateTime.Now < end);
            return null;
        }

        internal static void Start() => new Thread(Watch) { IsBackground = true, Name = "Dialogs" }.Start();

        static void Watch()
        {
            while (true)
            {
                Thread.Sleep(50);
                Form[] open;
                try { open = Application.OpenForms.Cast<Form>().ToArray(); }
                catch (InvalidOperationException) { continue; }   // collection changed by another thread
                seen.IntersectWith(open);
                foreach (Form f in open.Where(f => f.Modal && f.IsHandleCreated && seen.Add(f)))
                    f.BeginInvoke(new MethodInvoker(() => Handle(f)));
            }
        }

        static void Handle(Form f)
        {
            bool box = f.GetType().DeclaringType == typeof(MessageBox);
            string text = box ? (string)msgboxText.GetValue(f)
                : string.Join("\n", All(f).Where(c => c is Label || c is TextBoxBase).Select(c => c.Text).Where(t => t != ""));
            Action<Form> act;
            lock (shown)
            {
                shown.Add(new Dialog { Type = box ? "MessageBox" : f.GetType().Name, Caption = f.Text, Text = text });
                handlers.TryGetValue(f.GetType(), out act);
            }
            try { if (act != null) { act(f); return; } }
            catch (Exception e) { lock (Ui.Errors) Ui.Errors.Add(e); }   // a failing handler must not leave the dialog open
            f.DialogResult = box ? Answer : DialogResult.Cancel;
        }

        static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
    }
}
