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

        public static void Press(Control control, char key)
        {
            typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new KeyPressEventArgs(key) });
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
