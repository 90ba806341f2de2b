/*
 * A small overlay panel with a bold title, one text box for a value and a description label, which
 * a host form places over itself, shows and hides again. Callers usually chain the fluent setters
 * (SetTitle, SetParentSize, SetValue, SetOnCloseHandler) and then ShowControl. ShowControl with no
 * arguments places the panel from the size last given to ParentSize or SetParentSize. If that size
 * was never set, it is Size.Empty and the panel lands at (0,0) with zero width. Keys pressed in
 * the text box or on the panel go to any_KeyDown, which hides the panel or raises OnValueChanged.
 * Hiding runs a pending one-shot close handler if there is one, and OnHide otherwise.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace DradeZa.Controls
{
    public class SplashInputExt : UserControl
    {
        /// <summary>
        /// Receives the value text box. It is stored by SetOnCloseHandler and called at most once,
        /// by the next HideControl.
        /// </summary>
        public delegate void OnCloseHandler(TextBox sender);
        #region Properties
        /// <summary>
        /// Raised by Enter in any_KeyDown, with the pressed control as sender. It is also raised by
        /// SetValue(text, true), with the text box as sender and null args, so handlers must not
        /// depend on the args.
        /// </summary>
        public event EventHandler OnValueChanged;
        /// <summary>
        /// Raised by HideControl only when no close handler is pending.
        /// </summary>
        public event EventHandler OnHide;
        public bool IsCloseOnEnter
        {
            get
            {
                return _IsCloseOnEnter;
            }
            set
            {
                _IsCloseOnEnter = value;
            }
        }
        /// <summary>
        /// A flag kept by the constructor, ShowControl and HideControl. It is separate from
        /// Control.Visible, so calling Show or Hide directly leaves it unchanged.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return _IsVisible;
            }
            set
            {
                _IsVisible = value;
            }
        }
        /// <summary>
        /// Write-only; only the argument-less ShowControl reads it.
        /// </summary>
        public Size ParentSize
        {
            set
            {
                _ParentSize = value;
            }
        }
        public UInt16 DescriptionLines
        {
            get { return _lines; }
            // Values above 2 are clamped to 2, and the height grows 15 px per line. For example, 5
            // becomes 2 and the height is 50 + 30 = 80; 0 gives 50. ShowControl recomputes the
            // height from the same formula.
            set { _lines = value > 2 ? (UInt16)2 : value; this.Height = 50 + 15 * _lines; }
        }
        public string Title
        {
            get
            {
                return Utils.GetText(labelTitle);
            }
            set
            {
                Utils.SetText(labelTitle, value);
            }
        }
        public SplashInputExt SetTitle(string title)
        {
            Utils.SetText(labelTitle, title);
            return this;
        }
        public SplashInputExt SetParentSize(Size value)
        {
            _ParentSize = value;
            return this;
        }
        /// <summary>
        /// Also copies the color to both labels so they blend with the panel. The text box keeps
        /// its own colors. InitializeComponent sets BackColor after the labels exist, so this
        /// override can reach them.
        /// </summary>
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
                labelTitle.BackColor = value;
                labelDescription.BackColor = value;
            }
        }
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
                labelTitle.ForeColor = value;
                labelDescription.ForeColor = value;
            }
        }
        /// <summary>
        /// Redirects the control's Text to the value box, making Text the same as ValAsStr.
        /// </summary>
        public override string Text
        {
            get
            {
                return Utils.GetText(textBoxValue);
            }
            set
            {
                Utils.SetText(textBoxValue, value.ToString());
            }
        }
        public string ValAsStr
        {
            get
            {
                return Utils.GetText(textBoxValue);
            }
            set
            {
                Utils.SetText(textBoxValue, value.ToString());
            }
        }
        public int ValAsInt
        {
            get
            {
                // The text is parsed through Utils.StrToInt, and ValAsDecimal uses
                // Utils.StrToDecimal.
                return Utils.StrToInt(Utils.GetText(textBoxValue));
            }
            set
            {
                Utils.SetText(textBoxValue, value.ToString());
            }
        }
        public decimal ValAsDecimal
        {
            get
            {
                return Utils.StrToDecimal(Utils.GetText(textBoxValue));
            }
            set
            {
                Utils.SetText(textBoxValue, value.ToString());
            }
        }
        public string Description
        {
            get { return Utils.GetText(labelDescription); }
            set { Utils.SetText(labelDescription, value.ToString()); }
        }
        #endregion
        #region Main Methods
        /// <summary>
        /// Sets the value without raising OnValueChanged.
        /// </summary>
        public SplashInputExt SetValue(Object text)
        {
            return this.SetValue(text, false);
        }
        public SplashInputExt SetValue(Object text, bool handleEvents)
        {
            Utils.SetText(textBoxValue, text);
            if (handleEvents && OnValueChanged != null) { OnValueChanged.Invoke(textBoxValue, null); }
            return this;
        }
        /// <summary>
        /// Starts hidden. _lines is still 0 here, so the height is 50.
        /// </summary>
        public SplashInputExt()
        {
            InitializeComponent();
            this.IsVisible = false;
            this.Height = 50 + _lines * 15;
            this.Hide();
        }
        public SplashInputExt ShowControl()
        {
            // Places the panel one fifth in from the left and one sixth down, at three fifths of
            // the parent's width. For a 1000x600 parent: location (200,100), width 200*3 = 600.
            // Integer division applies, so 1024 gives 204 and a width of 612.
            return this.ShowControl(new Point(_ParentSize.Width / 5, _ParentSize.Height / 6), _ParentSize.Width / 5 * 3);
        }
        public SplashInputExt ShowControl(Point point, Int32 width)
        {
            try
            {
                this.Location = point;
                this.Width = width;
                this.Height = 50 + _lines * 15;
                // BringToFront comes before Show so the panel appears above sibling controls.
                this.BringToFront();
                this.Show();
                this.IsVisible = true;
                // Moves the caret into the value box so typing goes there at once.
                Utils.Focus(textBoxValue, true);
            }
            catch (Exception e) { throw new Exception(e.Message); }
            return this;
        }
        public SplashInputExt HideControl()
        {
            this.Hide();
            this.IsVisible = false;
            // A pending close handler takes precedence over OnHide and is cleared after its single
            // call.
            if (onClose != null)
            {
                onClose.Invoke(textBoxValue);
                onClose = null;
            }
            else if (OnHide != null) { this.OnHide.Invoke(this, new EventArgs()); }
            return this;
        }
        public SplashInputExt SetFocus()
        {
            Utils.Focus(textBoxValue, true);
            return this;
        }
        #endregion
        #region Handlers
        /// <summary>
        /// Replaces any handler not yet consumed by HideControl.
        /// </summary>
        public SplashInputExt SetOnCloseHandler(OnCloseHandler onClose)
        {
            this.onClose = onClose;
            return this;
        }
        /// <summary>
        /// Wired to the KeyDown of both the text box and the panel itself, so sender is one or the
        /// other.
        /// </summary>
        private void any_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    {
                        // The this.Equals test comes first, so the TextBox cast is never applied
                        // to the panel. With text in the box, the first Escape clears it and a
                        // second Escape hides the panel.
                        if (this.Equals(sender) || string.IsNullOrEmpty(Utils.GetText((TextBox)sender)))
                        {
                            this.HideControl();
                        }
                        else
                        {
                            Utils.SetText((TextBox)sender, "");
                        }
                        break;
                    }
                case Keys.Enter:
                    {
                        // Enter never reaches the multiline box as a line break. IsCloseOnEnter has
                        // effect only when an OnValueChanged subscriber exists; with none, Enter
                        // does nothing else.
                        e.SuppressKeyPress = true;
                        if (this.OnValueChanged != null)
                        {
                            this.OnValueChanged.Invoke(sender, e);
                            if (this.IsCloseOnEnter) this.HideControl();
                        }
                        break;
                    }
            }
        }
        #endregion
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.TextBox textBoxValue;
        private System.Windows.Forms.Label labelDescription;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelTitle = new System.Windows.Forms.Label();
            this.textBoxValue = new System.Windows.Forms.TextBox();
            this.labelDescription = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            this.labelTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelTitle.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.labelTitle.ForeColor = System.Drawing.Color.Yellow;
            this.labelTitle.Location = new System.Drawing.Point(0, 0);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(207, 18);
            this.labelTitle.Text = "Title";
            this.labelTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // textBoxValue
            // 
            this.textBoxValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxValue.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.textBoxValue.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.textBoxValue.Location = new System.Drawing.Point(3, 21);
            this.textBoxValue.Multiline = true;
            this.textBoxValue.Name = "textBoxValue";
            this.textBoxValue.Size = new System.Drawing.Size(201, 23);
            this.textBoxValue.TabIndex = 1;
            this.textBoxValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.textBoxValue.WordWrap = false;
            this.textBoxValue.KeyDown += new System.Windows.Forms.KeyEventHandler(this.any_KeyDown);
            // 
            // labelDescription
            // 
            this.labelDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelDescription.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelDescription.ForeColor = System.Drawing.SystemColors.Info;
            this.labelDescription.Location = new System.Drawing.Point(3, 49);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(201, 36);
            this.labelDescription.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // SplashInputExt
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.textBoxValue);
            this.Controls.Add(this.labelTitle);
            this.Name = "SplashInputExt";
            this.Size = new System.Drawing.Size(207, 85);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.any_KeyDown);
            this.ResumeLayout(false);
        }

        #endregion
        private Boolean _IsVisible;
        private Boolean _IsCloseOnEnter;
        private Size _ParentSize;
        /// <summary>
        /// One-shot handler set by SetOnCloseHandler and cleared by HideControl.
        /// </summary>
        private OnCloseHandler onClose;
        /// <summary>
        /// Kept between 0 and 2 by DescriptionLines.
        /// </summary>
        private UInt16 _lines;
    }
}
