/*
 * Static helpers for Windows Forms code. They parse numbers and fall back to a default instead of
 * throwing, compute EAN-8 and EAN-13 check digits, build codes from the clock, and look up types
 * by name. The control helpers can be called from worker threads: each checks InvokeRequired and,
 * when it is true, calls itself again through Control.Invoke with a matching delegate declared at
 * the end of the class. The property access then runs on the control's UI thread while the caller
 * waits. The ValAs methods chain these: GetText reads the text on the right thread, then a StrTo
 * method parses it.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ListView=System.Windows.Forms.ListView;

namespace DradeZa {
    public static class Utils {
        /// <summary>
        /// Win32 list-view values: one extended-style bit and the message ids for reading an item
        /// position and for getting or setting extended styles.
        /// </summary>
        public const int LVS_EX_GRIDLINES = 0x01;
        public const int LVM_GETITEMPOSITION = 0x1010;
        public const int LVM_GETEXTENDEDLISTVIEWSTYLE = 0x1037;
        public const int LVM_SETEXTENDEDLISTVIEWSTYLE = 0x1036;
        public const double Epsilon = 0.0001;

        /// <summary>
        /// Native beep from CoreDll.dll, the Windows CE system library; Beep passes the BeepType
        /// value through as the int code.
        /// </summary>
        [DllImport("CoreDll.dll", EntryPoint = "MessageBeep")]
        public static extern void MessageBeep(int code);

        public static void Beep(BeepType type) {
            MessageBeep((int)type);
        }

        /// <summary>
        /// Reports only whether parsing succeeds and discards the parsed value.
        /// </summary>
        public static bool TryParse<T>(object text) {
            object value;
            return TryParse<T>(text, out value);
        }

        /// <summary>
        /// Only the branch matching T runs, and its boxed result lands in value. A format or
        /// overflow error, or a null text whose ToString throws, is caught and gives false. For any
        /// T other than int, long, short, decimal, double or float, nothing is parsed, so it
        /// returns true and value stays the boxed int 0.
        /// </summary>
        public static bool TryParse<T>(object text, out object value) {
            value = 0;
            try {
                if (typeof(T) == typeof(int)) {
                    value = int.Parse(text.ToString());
                }
                if (typeof(T) == typeof(long))
                    value = long.Parse(text.ToString());
                if (typeof(T) == typeof(short))
                    value = short.Parse(text.ToString());
                if (typeof(T) == typeof(decimal))
                    value = decimal.Parse(text.ToString());
                if (typeof(T) == typeof(double))
                    value = double.Parse(text.ToString());
                if (typeof(T) == typeof(float))
                    value = float.Parse(text.ToString());

                return true;
            }
            catch {
                return false;
            }
        }


        public static object Parse<T>(object text) {
            return Parse<T>(text, null);
        }

        /// <summary>
        /// Returns the boxed parsed value, or def when T is not one of the six numeric types or
        /// parsing throws. For example, Parse&lt;int&gt;("12x", -1) returns -1, and
        /// Parse&lt;short&gt;("70000") returns null because of overflow.
        /// </summary>
        public static object Parse<T>(object text, object def) {
            try {
                if (typeof(T) == typeof(int))
                    return int.Parse(text.ToString());
                if (typeof(T) == typeof(long))
                    return long.Parse(text.ToString());
                if (typeof(T) == typeof(short))
                    return short.Parse(text.ToString());
                if (typeof(T) == typeof(decimal))
                    return decimal.Parse(text.ToString());
                if (typeof(T) == typeof(double))
                    return double.Parse(text.ToString());
                if (typeof(T) == typeof(float))
                    return float.Parse(text.ToString());
                return def;
            }
            catch {
                return def;
            }
        }

        public static int StrToInt(string text) {
            return StrToInt(text, 0);
        }

        /// <summary>
        /// int.Parse uses the current culture; null, malformed or out-of-range text all reach the
        /// catch, so StrToInt("3.5", 7) returns 7.
        /// </summary>
        public static int StrToInt(string text, int def) {
            try {
                return int.Parse(text);
            }
            catch {
                return def;
            }
        }

        public static float StrToFloat(string text) {
            return StrToFloat(text, 0);
        }

        /// <summary>
        /// Same pattern as StrToInt: every parse failure returns def, so a real value equal to def
        /// looks the same as a failure.
        /// </summary>
        public static float StrToFloat(string text, float def) {
            try {
                return float.Parse(text);
            }
            catch {
                return def;
            }
        }

        public static double StrToDouble(string text) {
            return StrToDouble(text, 0);
        }

        public static double StrToDouble(string text, double def) {
            try {
                return double.Parse(text);
            }
            catch {
                return def;
            }
        }

        public static decimal StrToDecimal(string text) {
            return StrToDecimal(text, 0.0M);
        }

        public static decimal StrToDecimal(string text, decimal def) {
            try {
                return decimal.Parse(text);
            }
            catch {
                return def;
            }
        }


        /// <summary>
        /// GetText reads the text on the control's own thread, so this works from any thread; the
        /// text is then parsed as an int with 0 as the fallback.
        /// </summary>
        public static float ValAsInt(Control control) {
            return StrToInt(GetText(control), 0);
        }

        public static float ValAsInt(Control control, int def) {
            return StrToInt(GetText(control), def);
        }

        public static float ValAsFloat(Control control) {
            return StrToFloat(GetText(control), 0);
        }

        public static float ValAsFloat(Control control, float def) {
            return StrToFloat(GetText(control), def);
        }

        public static double ValAsDouble(Control control) {
            return StrToDouble(GetText(control), 0);
        }

        public static double ValAsDouble(Control control, double def) {
            return StrToDouble(GetText(control), def);
        }

        public static decimal ValAsDecimal(Control control) {
            return StrToDecimal(GetText(control), 0.0M);
        }

        public static decimal ValAsDecimal(Control control, decimal def) {
            return StrToDecimal(GetText(control), def);
        }

        /// <summary>
        /// Computes the EAN-8 check digit from the first seven characters and returns -1 unless the
        /// input is 7 or 8 digits; an eighth digit is only checked to be a digit. Even indexes
        /// weigh 3 and odd ones weigh 1. For "5512345": 3*(5+1+3+5)=42, plus 5+2+4=11, gives 53; 53
        /// % 10 = 3, so the result is 7.
        /// </summary>
        public static int _checksum_ean8(string data) {
            if (data.Length != 7 && data.Length != 8)
                return -1;
            for (int i = 0; i < data.Length; i++)
                if (data[i] < '0' || data[i] > '9')
                    return -1;
            int sum = 0;
            for (int i = 6, dig; i >= 0; i--) {
                dig = data[i] - '0';
                sum += ((i & 1) == 1) ? dig : dig * 3;
            }
            int res = sum % 10;
            return res == 0 ? 0 : 10 - res;
        }

        /// <summary>
        /// EAN-13 check digit over the first twelve digits, with the EAN-8 weights swapped: even
        /// indexes weigh 1 and odd ones weigh 3. For "400638133393": 4+0+3+1+3+9=20, plus
        /// 3*(0+6+8+3+3+3)=69, gives 89; the remainder is 9, so the result is 1.
        /// </summary>
        public static int _checksum_ean13(string data) {
            if (data.Length != 12 && data.Length != 13)
                return -1;
            for (int i = 0; i < data.Length; i++)
                if (data[i] < '0' || data[i] > '9')
                    return -1;
            int sum = 0;
            for (int i = 11, dig; i >= 0; i--) {
                dig = data[i] - '0';
                sum += ((i & 1) == 1) ? dig * 3 : dig;
            }
            int res = sum % 10;
            return res == 0 ? 0 : 10 - res;
        }

        public static string GetRandomEAN8() {
            // Ticks / 10000 / 1000 turns 100 ns ticks into whole seconds, and the regex drops the
            // first four digits, so an 11-digit count leaves 7 digits. Calls made within the same
            // second produce the same code.
            string data = new Regex(@"^\d{4}").Replace((DateTime.Now.Ticks / 10000 / 1000).ToString(), "");
            // Repeats the _checksum_ean8 validation and weighting, but a bad length returns null;
            // the check digit is appended to the digits.
            if (data.Length != 7 && data.Length != 8)
                return null;
            for (int i = 0; i < data.Length; i++)
                if (data[i] < '0' || data[i] > '9')
                    return null;
            int sum = 0;
            for (int i = 6, dig; i >= 0; i--) {
                dig = data[i] - '0';
                sum += ((i & 1) == 1) ? dig : dig * 3;
            }
            int res = sum % 10;
            return data + (res == 0 ? 0 : 10 - res);
        }

        public static Type GetSchema(string typeName) {
            return GetSchema(typeName, "DradeZa");
        }

        /// <summary>
        /// Builds the name as "typeName,assemblyName"; because throwOnError is false, a type that
        /// cannot be found yields null.
        /// </summary>
        public static Type GetSchema(string typeName, string assemblyName) {
            return Type.GetType(string.Format("{0},{1}", typeName, assemblyName), false);
        }

        public static string NewBarcode() {
            return NewBarcode("");
        }

        public static string NewBarcode(string prefix) {
            return NewBarcode(prefix, "");
        }

        public static string NewBarcode(string prefix, string sufix) {
            // Replaces the first four digits of the seconds count with prefix and appends sufix,
            // with no check digit. A count of 12345678901 with prefix "20" and no suffix gives
            // "205678901".
            return string.Format("{0}{1}", new Regex(@"^\d{4}").Replace((DateTime.Now.Ticks / 10000 / 1000).ToString(), prefix), sufix);
        }

        public static void SetText(Control control) {
            if (control.InvokeRequired)
                control.Invoke(new ControlEmptyStringConsumer(SetText), control);
            else
                control.Text = "";
        }

        /// <summary>
        /// value.ToString() runs on the calling thread before marshaling, so a null value throws
        /// there.
        /// </summary>
        public static void SetText(Control control, object value) {
            if (control.InvokeRequired)
                control.Invoke(new ControlStringConsumer(SetText), control, value.ToString());
            else
                control.Text = value.ToString();
        }

        /// <summary>
        /// Invoke returns the string from the re-entered call, which is cast back; the caller waits
        /// for the UI thread.
        /// </summary>
        public static string GetText(Control control) {
            return (control.InvokeRequired) ? (string)control.Invoke(new ControlGetTextConsumer(GetText), control) : control.Text;
        }

        public static void Enable(Control control) {
            if (control.InvokeRequired)
                control.Invoke(new ControlEnableOnlyConsumer(Enable), control);
            else
                control.Enabled = true;
        }

        public static void Disable(Control control) {
            if (control.InvokeRequired)
                control.Invoke(new ControlDisableOnlyConsumer(Disable), control);
            else
                control.Enabled = false;
        }

        public static void Enabled(Control control, bool enabled) {
            if (control.InvokeRequired)
                control.Invoke(new ControlEnabledConsumer(Enabled), control, enabled);
            else
                control.Enabled = enabled;
        }

        public static void Focus(Control control) {
            if (control.InvokeRequired)
                control.Invoke(new ControlFocusConsumer(Focus), control);
            else
                control.Focus();
        }

        /// <summary>
        /// Focus and SelectAll run together on the UI thread; selecting the text means typing
        /// replaces it.
        /// </summary>
        public static void Focus(TextBox control, bool selectText) {
            if (control.InvokeRequired) {
                control.Invoke(new TextBoxFocusConsumer(Focus), control, selectText);
            }
            else {
                control.Focus();
                if (selectText)
                    control.SelectAll();
            }
        }

        public static void CloseForm(Form form) {
            if (form.InvokeRequired)
                form.Invoke(new FormCloseConsumer(CloseForm), form);
            else
                form.Close();
        }

        public static void VisibleControl(Control control, bool visible) {
            if (control.InvokeRequired)
                control.Invoke(new ControlVisibleConsumer(VisibleControl), control, visible);
            else
                control.Visible = visible;
        }

        public static bool IsVisibleControl(Control control) {
            return (control.InvokeRequired) ? (bool)control.Invoke(new ControlGetVisibleConsumer(IsVisibleControl), control) : control.Visible;
        }

        public static void Dock(Control control, DockStyle style) {
            if (control.InvokeRequired)
                control.Invoke(new ControlDockConsumer(Dock), control, style);
            else
                control.Dock = style;
        }

        public static void SetBackColor(Control control, Color color) {
            if (control.InvokeRequired)
                control.Invoke(new ControlSetBackColorConsumer(SetBackColor), control, color);
            else
                control.BackColor = color;
        }

        public static void SetForeColor(Control control, Color color) {
            if (control.InvokeRequired)
                control.Invoke(new ControlSetForeColorConsumer(SetForeColor), control, color);
            else
                control.ForeColor = color;
        }

        public static void SetColor(Control control, Color backColor, Color foreColor) {
            if (control.InvokeRequired)
                control.Invoke(new ControlSetColorConsumer(SetColor), control, backColor, foreColor);
            else {
                control.BackColor = backColor;
                control.ForeColor = foreColor;
            }
        }

        public static void ReadOnly(TextBox control, bool locked) {
            if (control.InvokeRequired)
                control.Invoke(new TextBoxReadOnlyConsumer(ReadOnly), control, locked);
            else
                control.ReadOnly = locked;
        }

        /// <summary>
        /// Checks the direct children first, then recurses depth-first into each child in order.
        /// The container itself is never tested, and null means nothing below it has focus.
        /// </summary>
        public static Control FindFocusedControl(Control container) {
            foreach (Control childControl in container.Controls)
                if (childControl.Focused)
                    return childControl;
            foreach (Control childControl in container.Controls) {
                Control focusedControl = FindFocusedControl(childControl);
                if (focusedControl != null)
                    return focusedControl;
            }
            return null;
        }

        /// <summary>
        /// Runs action on the UI thread with the control itself as its only argument, so T must
        /// accept that control or the call fails at runtime.
        /// </summary>
        public static void Invoke<T>(Control control, Action<T> action) {
            control.Invoke(action, control);
        }

        public static string GetCallStack() {
            try {
                throw new Exception();
            }
            catch (Exception ex) {
                return ex.StackTrace;
            }
        }

        /// <summary>
        /// Fills the resource format string with value as its single argument.
        /// </summary>
        public static string EmptyValueStr(string value) {
            return string.Format(Properties.Resources.EpmtyValueStr, value);
        }

        public static string InvalidValueStr(string value) {
            return string.Format(Properties.Resources.InvalidValueStr, value);
        }

        /// <summary>
        /// Delegate types matching the helper signatures above, so each helper can be handed to
        /// Control.Invoke.
        /// </summary>
        public delegate void ControlDisableOnlyConsumer(Control control);

        public delegate void ControlDockConsumer(Control control, DockStyle style);

        public delegate void ControlEmptyStringConsumer(Control control);

        public delegate void ControlEnableOnlyConsumer(Control control);

        public delegate void ControlEnabledConsumer(Control control, bool enabled);

        public delegate void ControlFocusConsumer(Control control);

        public delegate string ControlGetTextConsumer(Control control);

        public delegate bool ControlGetVisibleConsumer(Control control);

        private delegate void ControlSetBackColorConsumer(Control control, Color color);

        private delegate void ControlSetColorConsumer(Control control, Color backColor, Color foreColor);

        private delegate void ControlSetForeColorConsumer(Control control, Color color);

        public delegate void ControlStringConsumer(Control control, object value);

        public delegate void ControlVisibleConsumer(Control control, bool visible);

        public delegate void FormCloseConsumer(Form form);

        public delegate void TextBoxFocusConsumer(TextBox control, bool selectText);

        private delegate void TextBoxReadOnlyConsumer(TextBox control, bool locked);
    }
}
