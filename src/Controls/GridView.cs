/*
 * A WinForms user control that shows a titled, single-select detail list with an optional search
 * box above it. It is set up through chained methods that each return the grid. Callers give the
 * parent size, headers, rows (or a source and a list builder) and handlers, then call ShowControl
 * to size, show and focus it. Keys then drive it: Enter selects and closes, Escape closes or
 * clears the search, and F3 previews. Handlers set through the Set... methods take precedence over
 * the matching public events, and Reset or ClearHandlers drop most of them so one instance can be
 * reused.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace DradeZa.Controls
{
	public class GridView : UserControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.ListView listView;
		private System.Windows.Forms.Panel panelMain;
		private System.Windows.Forms.TextBox textBoxSearch;
		private System.Windows.Forms.Label labelSearch;

		/// <summary>
		/// Guards SetHeaders so columns are added only once; Reset sets it back to false.
		/// </summary>
		private bool hasHeaders = false;
		/// <summary>
		/// Kept so ResizeControl can recompute each column from its header's percentage; its
		/// entries line up with listView.Columns by position.
		/// </summary>
		private List<ListHeader> headers;
		/// <summary>
		/// Receives the return value of onSelectItem when Enter selects a row.
		/// </summary>
		private object selectedItem = null;
		/// <summary>
		/// Used for sizing when no parent form was given through Init.
		/// </summary>
		private Size _parentSize;
		private Form _parentForm = null;

		/// <summary>
		/// OnSelect is raised on Enter only when none of the select handlers have been set.
		/// </summary>
		public delegate void OnSelectEventHandler(int index, String id);
		public event OnSelectEventHandler OnSelect;

		public delegate void OnPreviewEventHandler(int index, String id);
		public event OnPreviewEventHandler OnPreview;

		public delegate void OnSelectionChangedEventHandler(int selectedIndex);
		public event OnSelectionChangedEventHandler OnSelectionChanged;

		public delegate void OnKeyDownEventHandler(object sender, KeyEventArgs e);
		public event OnKeyDownEventHandler OnCustomKeyDown;

		public delegate void OnHideEventHandler(object source);
		public event OnHideEventHandler OnHide;

		/// <summary>
		/// Showing makes the search row visible before moving the list down under it; hiding moves
		/// the list up before making the row invisible.
		/// </summary>
		public bool HasSearch
		{
			get => textBoxSearch.Visible;
			set
			{
				if(value)
				{
					textBoxSearch.Visible = value;
					labelSearch.Visible = value;
					UpdateListViewUI(value);
				}
				else
				{
					UpdateListViewUI(value);
					textBoxSearch.Visible = value;
					labelSearch.Visible = value;
				}
			}
		}

		public string SearchText
		{
			get => Utils.GetText(textBoxSearch);
			set => Utils.SetText(textBoxSearch, value);
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// The list starts at y=46, the layout for a visible search row, while the search box and
		/// its label start hidden; Initialize moves the list to match.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelTitle = new System.Windows.Forms.Label();
			this.listView = new System.Windows.Forms.ListView();
			this.panelMain = new System.Windows.Forms.Panel();
			this.textBoxSearch = new System.Windows.Forms.TextBox();
			this.labelSearch = new System.Windows.Forms.Label();
			this.panelMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelTitle
			// 
			this.labelTitle.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.labelTitle.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.labelTitle.Location = new System.Drawing.Point(3, 3);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(470, 18);
			this.labelTitle.Text = "Title";
			this.labelTitle.TextAlign = ContentAlignment.TopCenter;
			// 
			// listView
			// 
			this.listView.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
			this.listView.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.listView.FullRowSelect = true;
			this.listView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this.listView.Location = new System.Drawing.Point(0, 46);
			this.listView.MultiSelect = false;
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size(476, 267);
			this.listView.TabIndex = 1;
			this.listView.View = View.Details;
			this.listView.SelectedIndexChanged += listView_SelectedIndexChanged;
			this.listView.KeyDown += listView_OnKeyDown;
			// 
			// panelMain
			// 
			this.panelMain.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
			this.panelMain.Controls.Add(this.textBoxSearch);
			this.panelMain.Controls.Add(this.labelSearch);
			this.panelMain.Controls.Add(this.listView);
			this.panelMain.Controls.Add(this.labelTitle);
			this.panelMain.Location = new System.Drawing.Point(3, 3);
			this.panelMain.Name = "panelMain";
			this.panelMain.Size = new System.Drawing.Size(476, 312);
			// 
			// textBoxSearch
			// 
			this.textBoxSearch.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.textBoxSearch.BackColor = System.Drawing.SystemColors.Info;
			this.textBoxSearch.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
			this.textBoxSearch.ForeColor = System.Drawing.SystemColors.ControlText;
			this.textBoxSearch.Location = new System.Drawing.Point(58, 21);
			this.textBoxSearch.Name = "textBoxSearch";
			this.textBoxSearch.Size = new System.Drawing.Size(418, 24);
			this.textBoxSearch.TabIndex = 2;
			this.textBoxSearch.Visible = false;
			this.textBoxSearch.GotFocus += this.textBoxSearch_GotFocus;
			this.textBoxSearch.KeyDown += textBoxSearch_KeyDown;
			// 
			// labelSearch
			// 
			this.labelSearch.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.labelSearch.Location = new System.Drawing.Point(3, 23);
			this.labelSearch.Name = "labelSearch";
			this.labelSearch.Size = new System.Drawing.Size(61, 20);
			this.labelSearch.Text = "Пошук";
			this.labelSearch.Visible = false;
			// 
			// GridView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.BorderStyle = BorderStyle.FixedSingle;
			this.Controls.Add(this.panelMain);
			this.Name = "GridView";
			this.Size = new System.Drawing.Size(485, 318);
			this.panelMain.ResumeLayout(false);
			this.ResumeLayout(false);
		}
        #endregion

        [DllImport("coredll.dll")]
        private static extern int SendMessageW(Int32 hWnd, uint wMsg, Int32 wParam, ref Point lParam);

        [DllImport("coredll.dll")]
        private static extern int SendMessageW(Int32 hWnd, Int32 wMsg, Int32 wParam, Int32 lParam);

        /// <summary>
        /// Reads the list view's extended style, ORs in the gridlines flag and writes it back, so
        /// extended styles already set are kept.
        /// </summary>
        public void setGridLines(ListView lvw)
		{
			int i = SendMessageW((Int32) lvw.Handle, Utils.LVM_GETEXTENDEDLISTVIEWSTYLE, 0, 0);

			i = i | Utils.LVS_EX_GRIDLINES;

			SendMessageW((Int32) lvw.Handle, Utils.LVM_SETEXTENDEDLISTVIEWSTYLE, 0, i);
		}

        /// <summary>
        /// Passes the colour to the title and search labels but not to the list.
        /// </summary>
        public override Color ForeColor
		{
			get => base.ForeColor;
			set
			{
				base.ForeColor = value;
				labelTitle.ForeColor = value;
				labelSearch.ForeColor = value;
			}
		}
        public string Title
        {
            set => Utils.SetText(labelTitle, value);
            get => Utils.GetText(labelTitle);
        }
        private object listSource = null;
        /// <summary>
        /// Setting the source stores it, then needs a builder from SetListBuilder or throws; the
        /// value stays stored even when it throws. The builder gets this grid and the source, and
        /// is expected to fill headers and rows.
        /// </summary>
        private object ListSource
        {
            get => listSource;
            set
            {
                listSource = value;
                if(buildList == null)
                    throw new NullReferenceException("Action<GridView> buildList is null. Call SetListBuilder method before setting source");

                buildList(this, listSource);
            }
        }

        /// <summary>
        /// Passes the colour to the panel and title label, leaving the list with its own colour.
        /// </summary>
        public override Color BackColor
        {
            get => base.BackColor;
            set
            {
                base.BackColor = value;
                panelMain.BackColor = value;
                labelTitle.BackColor = value;
            }
        }

        /// <summary>
        /// Passed to OnHide when the control closes without a close handler.
        /// </summary>
        public Control CurrentControl { get; set; }

        private DListBuilder buildList = null;
        /// <summary>
        /// Each handler field is a one-shot override set by its Set... method; ClearHandlers nulls
        /// all of them except onPreview.
        /// </summary>
        private OnSelectItemHandler onSelectItem = null;
        private OnSelectIndexHandler onSelectIndex = null;
		private OnSelectIdHandler onSelectId = null;
        private OnKeyDownEventHandler onKeyDown = null;
        private OnCloseHandler onClose = null;
        private OnSearchHandler onSearch = null;
        private OnPreviewEventHandler onPreview = null;

        /// <summary>
        /// setGridLines needs the list handle, so it runs once the handle is made; reading the
        /// handle earlier leaves the header row blank under Mono. The control starts hidden until
        /// ShowControl is called.
        /// </summary>
        public GridView()
		{
            InitializeComponent();

            Initialize();

            listView.HandleCreated += (s, e) => setGridLines(listView);

            Hide();
		}

		/// <summary>
		/// The list sits below the title (y=26), or below the search row too (y=46), and fills the
		/// rest of the height less 8. With Height 318 it becomes 264 high when search is shown and
		/// 284 when hidden.
		/// </summary>
		private void UpdateListViewUI(bool value)
		{
			if(value)
			{
				listView.Location = new Point(0, 46);
				listView.Height = Height - 8 - 46;
			}
			else
			{
				listView.Height = Height - 8 - 26;
				listView.Location = new Point(0, 26);
			}
		}
		private void Initialize()
		{
			UpdateListViewUI(textBoxSearch.Visible);
		}

        [Obsolete("TODO :: Remove ForControl property")]
		        public GridView ForControl(Control control)
		        {
					CurrentControl = control;
			        return this;
		        }
        [Obsolete("Параметр більше не підтримуватиметься. Використовувати SetParentSize(Size size).", false)]
        public GridView Init(Form parentForm)
		{
			// Once set, the parent form's size takes priority over SetParentSize in ShowControl
			// and SetHeaders.
			_parentForm = parentForm;
			// The control is made 10 pixels smaller than the form in each direction.
			Size = new Size(_parentForm.Size.Width - 10, _parentForm.Size.Height - 10);
			return this;
		}
		public GridView SetParentSize(Size size)
		{
			_parentSize = size;
			return this;
		}

		/// <summary>
		/// Fills the parent, sized from the form if one was given, otherwise from SetParentSize.
		/// Columns are resized before docking, and the first row is focused and selected, so the
		/// list is assumed to hold at least one item. When search is shown and still empty, focus
		/// moves on to the search box.
		/// </summary>
		public GridView ShowControl()
		{
			Location = new Point(0, 0);
			Size = _parentForm != null ? _parentForm.Size : _parentSize;
            Show();
			ResizeControl();
			BringToFront();
            Dock = DockStyle.Fill;
            Utils.Focus(listView);
            listView.Items[0].Focused = true;
            listView.Items[0].Selected = true;

			if(HasSearch && string.IsNullOrEmpty(Utils.GetText(textBoxSearch)))
			{
				Utils.Focus(textBoxSearch, true);
			}

			return this;
		}
        /// <summary>
        /// Repaints and moves selection back to the first row.
        /// </summary>
        public GridView Update()
        {
            Refresh();
            Utils.Focus(listView);
            listView.Items[0].Focused = true;
            listView.Items[0].Selected = true;
            return this;
        }

		public GridView ShowSearch()
		{
			HasSearch = true;
			return this;
		}
        public GridView HideSearch()
        {
			HasSearch = false;
            return this;
        }
		public GridView FocusSearch()
		{
			Utils.Focus(textBoxSearch, true);
			return this;
		}

        public GridView ShowControl(int width, int height)
        {
            return ShowControl(width, height, 10, 10);
        }
        /// <summary>
        /// Places the control one grid cell into the parent and sizes it to whole cells of its own
        /// current size, with integer division. For example, with a parent of 480x320, a control of
        /// 485x318, width 8, height 6 and counts of 10, the location is (48,32) and the size is
        /// (48*8, 31*6) = (384,186). Parent must be set.
        /// </summary>
        public GridView ShowControl(int width, int height, int widthCount, int heightCount)
        {
            return ShowControl(new Point(Parent.Size.Width / widthCount, Parent.Size.Height / heightCount), new Size(Size.Width / widthCount * width, Size.Height / heightCount * height));
        }
        public GridView ShowControl(Point point, Size size)
        {
            Location = point;
            Size = size;
            ResizeControl();
            // Dock is set to None so that the explicit location and size set above are kept.
            Dock = DockStyle.None;
            Show();
            BringToFront();
            Utils.Focus(listView);
            listView.Items[0].Focused = true;
            listView.Items[0].Selected = true;
            return this;
        }

		/// <summary>
		/// A close handler runs once and is then cleared. OnHide is raised only when no close
		/// handler is set.
		/// </summary>
		public GridView HideControl()
		{
			Hide();

			if(onClose != null)
			{
				onClose();
				onClose = null;
			}
			else
			{
				OnHide?.Invoke(CurrentControl);
			}
			
			return this;
		}
        /// <summary>
        /// Hides without running any close handler or OnHide, then clears rows, columns, handlers
        /// and title.
        /// </summary>
        public GridView Discard()
        {
            Hide();
            Reset();
            return this;
        }

		/// <summary>
		/// The list is 8 narrower than the control, and each column takes its header's percentage
		/// of that width less 2, never below 0. For example, Width 485 gives a list 477 wide, and a
		/// 30% header gives 30*477/100-2 = 141.
		/// </summary>
		private void ResizeControl()
		{
			listView.Width = Width - 8;

			for(int j = 0; j < listView.Columns.Count; j++)
			{
				int w = (headers[j].Width * listView.Width) / 100 - 2;
				listView.Columns[j].Width = w < 0 ? 0 : w;
			}
		}

		public GridView Set(List<ListHeader> headers) => SetHeaders(headers);
        public GridView Set(List<ListItem> listItem) => SetListItems(listItem);
        public GridView Set(string title) => SetTitle(title);
        public GridView Set(Font font) => SetFont(font);

        /// <summary>
        /// Indices at or beyond the item count are ignored.
        /// </summary>
        public GridView SelectByIndex(int indx)
        {
            if(indx + 1 > listView.Items.Count)
                return this;

            listView.Items[indx].Selected = true;
            listView.Items[indx].Focused = true;

            return this;
        }
        /// <summary>
        /// Matches on the first cell's text against id.ToString() and selects only the first match;
        /// with no match the selection is unchanged.
        /// </summary>
        public GridView SelectByID(object id)
        {
            foreach(ListViewItem item in listView.Items)
                if(item.SubItems[0].Text == id.ToString())
                {
                    item.Selected = true;
                    item.Focused = true;
                    break;
                }
            return this;
        }

		public GridView SetFont(Font font)
		{
			listView.Font = font;
			return this;
		}
		public GridView HideHeader()
		{
			listView.HeaderStyle = ColumnHeaderStyle.None;
			return this;
		}
		public GridView SetBGColor(Color color)
		{
			BackColor = color;
			return this;
		}
		public GridView SetForeColor(Color color)
		{
			ForeColor = color;
			return this;
		}
		/// <summary>
		/// The list width comes from the parent form or parent size less 6, so the parent should be
		/// set first. Columns use the same percentage rule as ResizeControl, and any later calls
		/// are ignored until Reset.
		/// </summary>
		public GridView SetHeaders(List<ListHeader> headers)
		{
			if(hasHeaders)
				return this;

			this.headers = headers;
			listView.Width = (_parentForm != null ? _parentForm.Size : _parentSize).Width - 6;
			foreach(var column in headers.Select(header => new ColumnHeader
			{
				Text = header.Name,
				Width = (header.Width * listView.Width) / 100 - 2 < 0 ? 0 : (header.Width * listView.Width) / 100 - 2
			}))
			{
				listView.Columns.Add(column);
			}
			hasHeaders = true;
			return this;
		}
		/// <summary>
		/// Replaces all rows; each ListItem's Values become the row's cells in order, and its first
		/// value is the id used by SelectByID and the Enter key.
		/// </summary>
		public GridView SetListItems(List<ListItem> items)
		{
			listView.Items.Clear();
			foreach(var listViewItem in items.Select(item => new ListViewItem(item.Values.ToArray())
			{
				BackColor = item.BackColor,
				ForeColor = item.ForeColor
			}))
			{
				listView.Items.Add(listViewItem);
			}
			return this;
		}
		public GridView ClearList()
		{
			listView.Items.Clear();
			return this;
		}
        /// <summary>
        /// Also undoes HideHeader and lets SetHeaders run again.
        /// </summary>
        public GridView Reset()
        {
            listView.Items.Clear();
            listView.Columns.Clear();
            listView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            ClearHandlers();
            hasHeaders = false;
            Title = "";
            
            return this;
        }
        public GridView ClearHandlers()
        {
            onSelectItem = null;
            onSelectIndex = null;
            onSelectId = null;
            onKeyDown = null;
            onClose = null;
            onSearch = null;
            return this;
        }

        /// <summary>
        /// Errors are shown in a message box and the control is closed.
        /// </summary>
        private void textBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                switch(e.KeyCode)
                {
                    case Keys.Enter:
                        onSearch?.Invoke(Utils.GetText(sender as TextBox));
                        break;
                    case Keys.Escape:
                        // Escape on an empty search closes the control; otherwise it only resets
                        // the text and the control stays open.
                        if(string.IsNullOrEmpty(Utils.GetText(sender as TextBox)))
                        {
                            HideControl();
                            return;
                        }
                        else
                        {
                            Utils.SetText(sender as TextBox);
                        }
                        break;
                }
            }
            catch(Exception exc)
            {
                MessageBox.Show(exc.Message);
                HideControl();
            }
        }

        private void listView_OnKeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				switch(e.KeyCode)
				{
					case Keys.Enter:
						// The first selected index and its id are read before HideControl runs,
						// because the close handler may change the list.
						int idx = listView.SelectedIndices[0];
						string id = listView.Items[idx].SubItems[0].Text;
						// Closing runs first, so a close handler has already run and been cleared
						// when the select handlers run.
						HideControl();
						// With no select handler set, OnSelect is raised and the method returns,
						// so the key is not passed on to the key-down handlers.
						if(onSelectItem == null && onSelectIndex == null && onSelectId == null)
						{
							if(OnSelect != null)
							{
								OnSelect(idx, id);
							}
							return;
						}
						else
						{
                            // The item handler runs first, with the current ListSource, then the
                            // index handler and then the id handler.
                            if(onSelectItem != null)
                            {
                                selectedItem = onSelectItem(id, ListSource);
                            }
                            if(onSelectIndex != null)
							{
								onSelectIndex(idx);
							}
                            if(onSelectId != null)
                            {
                                onSelectId(id);
                            }
						}
						break;
					// Escape closes and returns without passing the key on.
					case Keys.Escape:
						HideControl();
						return;
					case Keys.F3:
						// A preview handler set through SetPreviewHandler wins over the OnPreview
						// event; with neither, F3 closes the control.
						if(onPreview != null)
						{
							int selectedIndex = listView.SelectedIndices[0];
							onPreview(selectedIndex, listView.Items[selectedIndex].SubItems[0].Text);
						}
						else if(OnPreview != null)
						{
							int selectedIndex = listView.SelectedIndices[0];
							OnPreview(selectedIndex, listView.Items[selectedIndex].SubItems[0].Text);
						}
						else
						{
							HideControl();
							return;
						}
						break;
				}
                // Keys that did not return above are passed on to the set key-down handler, or
                // else to OnCustomKeyDown.
                if(onKeyDown != null)
                    onKeyDown(sender, e);
                else
                    OnCustomKeyDown?.Invoke(sender, e);
            }
			catch(Exception exc)
			{
				MessageBox.Show(exc.Message);
				HideControl();
			}
		}
		private void listView_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The event is raised only while exactly one row is selected, so the empty selection
			// in between two selections is skipped.
			if((listView.SelectedIndices.Count != 1) || (OnSelectionChanged == null))
				return;
			OnSelectionChanged(listView.SelectedIndices[0]);
		}

        /// <summary>
        /// Runs the action at once with this grid; null is ignored.
        /// </summary>
        public GridView SetItems(Action<GridView> buildItems)
        {
            buildItems?.Invoke(this);
            return this;
        }
        public GridView SetListBuilder(DListBuilder buildList)
        {
            this.buildList = buildList;
            return this;
        }
        public GridView SetSelectIndexHandler(OnSelectIndexHandler selectIndex)
        {
            onSelectIndex = selectIndex;
            return this;
        }
        public GridView SetSelectIdHandler(OnSelectIdHandler selectedId)
        {
            onSelectId = selectedId;
            return this;
        }
        public GridView SetPreviewHandler(OnPreviewEventHandler onPreview)
        {
            this.onPreview = onPreview;
            return this;
        }
        public GridView SetSelectItemHandler(OnSelectItemHandler itemSelector)
        {
            onSelectItem = itemSelector;
            return this;
        }
        /// <summary>
        /// Sets the same field as SetSelectItemHandler; the last call wins.
        /// </summary>
        public GridView SetItemSelector(OnSelectItemHandler itemSelector)
        {
            onSelectItem = itemSelector;
            return this;
        }
        public GridView SetOnCloseHandler(OnCloseHandler onClose)
        {
            this.onClose = onClose;
            return this;
        }
        public GridView SetKeyDownHandler(OnKeyDownEventHandler onKeyDown)
        {
            this.onKeyDown = onKeyDown;
            return this;
        }
        public GridView SetSearchHandler(OnSearchHandler onSearch)
        {
            this.onSearch = onSearch;
            return this;
        }
        public GridView SetSource(object dataSource)
        {
            this.ListSource = dataSource;
            return this;
        }
        public GridView SetTitle(string title) { this.Title = title; return this; }

        public delegate void DListBuilder(GridView gridView, object listSource);

        public delegate void OnCloseHandler();
        /// <summary>
        /// Its return value is stored in selectedItem.
        /// </summary>
        public delegate object OnSelectItemHandler(string id, object listSource);
        public delegate void OnSelectIndexHandler(int selectedIndex);
        public delegate void OnSelectIdHandler(string selectedId);
        public delegate void OnSearchHandler(string searchText);

		/// <summary>
		/// Selecting all text on focus lets typing replace the previous query.
		/// </summary>
		private void textBoxSearch_GotFocus(object sender, EventArgs e)
		{
			(sender as TextBox).SelectAll();
		}
	}

}
