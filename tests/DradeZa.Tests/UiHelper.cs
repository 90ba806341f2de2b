using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DradeZa.Tests
{
    /// <summary>Finds a control by its designer name and hands it a key, as the window system does.</summary>
    static class Ui
    {
        public static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true)[0];
        }

        public static KeyEventArgs Key(Control control, Keys key)
        {
            var e = new KeyEventArgs(key);
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
            return e;
        }

        /// <summary>Types a key into the focused control under root as the message loop does: PreProcessMessage, then the control's WndProc, for WM_KEYDOWN and, given a character, WM_CHAR.</summary>
        public static void Type(Control root, Keys key, char ch = '\0')
        {
            var control = DradeZa.Utils.FindFocusedControl(root);
            Send(control, 0x100, (int)key);
            if (ch != '\0')
                Send(control, 0x102, ch);
        }

        static void Send(Control control, int msg, int wParam)
        {
            var m = Message.Create(control.Handle, msg, (System.IntPtr)wParam, System.IntPtr.Zero);
            if (!control.PreProcessMessage(ref m))
                typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { m });
        }

        /// <summary>Raises Validating and, where it is not cancelled, Validated, as leaving the control does.</summary>
        public static bool Leave(Control control)
        {
            var e = new System.ComponentModel.CancelEventArgs();
            typeof(Control).GetMethod("OnValidating", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
            if (!e.Cancel)
                typeof(Control).GetMethod("OnValidated", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { System.EventArgs.Empty });
            return !e.Cancel;
        }
    }
}
