/*
 * Base window for task screens: it owns a status bar, shows beeping warning, info and error boxes,
 * and writes text to an optional description control that subclasses supply through
 * DescriptionControl. BackupFocus records the focused child so RestoreFocus can return to it
 * later. The Description_* handlers, once attached to that control, cancel its validation, send
 * focus back to the form and pass its key events to the form's own key handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DradeZa.Controls
{
	public class TaskCommonForm : Form
	{
		protected Color backColor;

		protected Control focusedControl;

		private IContainer components;

		private StatusBar statusBar;

		/// <summary>
		/// Null here, so SetDescription does nothing until a subclass overrides this to return a
		/// real control.
		/// </summary>
		protected virtual Control DescriptionControl
		{
			get
			{
				return null;
			}
		}

		protected int StatusBarHeight
		{
			get
			{
				return statusBar.Height;
			}
		}

		/// <summary>
		/// Null unless a subclass overrides it.
		/// </summary>
		protected virtual GridView DefaultGridView
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Current page number, starting at 1.
		/// </summary>
		protected int page = 1;

		/// <summary>
		/// Fixed page sizes: 7 for task lists and 12 for offering lists.
		/// </summary>
		protected readonly int TASKS_PAGE_SIZE = 7;

		protected readonly int OFFERINGS_PAGE_SIZE = 12;

		public TaskCommonForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Null messages show as an empty box. The box offers OK and Cancel with Cancel as the
		/// default button, and the choice is not returned.
		/// </summary>
		protected virtual void ShowWarning(object msg)
		{
			Utils.Beep(BeepType.MB_ICONWARNING);
			MessageBox.Show((msg == null) ? "" : msg.ToString(), "Увага", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
		}

		protected virtual void ShowInfo(object msg)
		{
			Utils.Beep(BeepType.MB_ICONINFORMATION);
			MessageBox.Show((msg == null) ? "" : msg.ToString(), "Інформація", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2);
		}

		protected virtual void ShowError(object msg)
		{
			Utils.Beep(BeepType.MB_ICONERROR);
			MessageBox.Show((msg == null) ? "" : msg.ToString(), "Помилка", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button2);
		}

		protected virtual void SetDescription()
		{
			SetDescription("");
		}

		/// <summary>
		/// Null becomes an empty string. When DescriptionControl is null the call does nothing.
		/// </summary>
		protected virtual void SetDescription(object msg)
		{
			Control descriptionControl = DescriptionControl;
			if (descriptionControl != null)
			{
				Utils.SetText(descriptionControl, (msg == null) ? "" : msg.ToString());
			}
		}

		protected virtual void SetStatus()
		{
			SetStatus("");
		}

		/// <summary>
		/// Writes to the form's own status bar, so it works without any override.
		/// </summary>
		protected virtual void SetStatus(object msg)
		{
			Utils.SetText(statusBar, (msg == null) ? "" : msg.ToString());
		}

		/// <summary>
		/// Must run before RestoreFocus; until it has run, RestoreFocus does nothing.
		/// </summary>
		protected void BackupFocus()
		{
			focusedControl = Utils.FindFocusedControl(this);
		}

		protected void RestoreFocus()
		{
			if (focusedControl != null)
			{
				Utils.Focus(focusedControl);
			}
		}

		/// <summary>
		/// Cancelling validation means the description control never passes validation.
		/// </summary>
		protected virtual void Description_Validating(object sender, CancelEventArgs e)
		{
			e.Cancel = true;
		}

		protected virtual void Description_GotFocus(object sender, EventArgs e)
		{
			Utils.Focus(this);
		}

		protected virtual void Description_KeyDown(object sender, KeyEventArgs e)
		{
			OnKeyDown(e);
		}

		protected virtual void Description_KeyPress(object sender, KeyPressEventArgs e)
		{
			OnKeyPress(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(TaskCommonForm));
			statusBar = new System.Windows.Forms.StatusBar();
			base.SuspendLayout();
			resources.ApplyResources(statusBar, "statusBar");
			statusBar.Name = "statusBar";
			base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			base.Controls.Add(statusBar);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "TaskCommonForm";
			base.ResumeLayout(false);
		}
	}
}
