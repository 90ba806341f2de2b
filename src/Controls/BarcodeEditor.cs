/*
 * A UserControl for editing the barcodes of one offering. SetOffering loads the offering's
 * barcodes into a DataTable whose columns come from Barcode's properties by reflection, and a
 * DataGrid shows that table. Choosing a cell copies its value into textBox; the value is checked
 * in Validating and written back to the row in Validated. A single key handler is wired to the
 * grid, the text box, the printer combo and the control itself, and acts according to the sender;
 * it moves focus, hides the control, adds and deletes rows, and saves. Results leave through
 * events: OnSave with the row data, OnDelete with a row's ID, OnHide and OnTextBoxFocus. Callers
 * chain SetParentSize and SetOffering, then call ShowControl; HideControl clears the editor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DradeZa.v2.Models.BarcodeEditor;

namespace DradeZa.Controls;

public class BarcodeEditor : UserControl
{
    public delegate void OnDeleteEventHandler(object sender, BarcodeEventArgs e);

    public delegate void OnHideEventHandler(object sender, BarcodeEventArgs e);

    public delegate void OnSaveEventHandler(object sender, BarcodeEventArgs e);

    public delegate void OnTextBoxFocusEventHandler(bool focused);

    /// <summary>
    /// String form of Guid.Empty. DeleteBarcode compares a row's ID column with it to tell rows
    /// that exist only in the table from saved ones.
    /// </summary>
    private string EmptyGuid;

    /// <summary>
    /// Name of the DataTable and also the MappingName of its grid style. GetCellData finds the
    /// style by this name, so the two must stay equal.
    /// </summary>
    private string tableName;

    private DataTable dataTable;

    /// <summary>
    /// The cell being edited. The key handlers, row deletion, validation and write-back all index
    /// the table by its row and column numbers.
    /// </summary>
    private DataGridCell currentCell;

    private DataGridColumnStyle currentColumnStyle;

    /// <summary>
    /// Data type of the current table column, taken in GetCellData. It decides which checks
    /// textBox_Validating runs and whether EditNumber accepts '.'.
    /// </summary>
    private Type columnDataType;

    /// <summary>
    /// Receives the parsed number from validation, so the range checks can be run on it.
    /// </summary>
    private object currentValue;

    /// <summary>
    /// Text of the current cell when it was selected. Escape in the text box puts this text back.
    /// </summary>
    private object oldValue;

    private BarcodeOffering _offering;

    private BarcodeEditor.OnDeleteEventHandler onDeleteHandler;

    private BarcodeEditor.OnHideEventHandler onHideHandler;

    private BarcodeEditor.OnSaveEventHandler onSaveHandler;

    private BarcodeEditor.OnTextBoxFocusEventHandler onTextBoxFocusHandler;

    private bool _IsVisible;

    private bool _IsTextBoxFocused;

    /// <summary>
    /// Size that ShowControl applies before it docks the control to fill its parent.
    /// </summary>
    private Size _parentSize;

    private IContainer components = null;

    private Panel panelMain;

    private Button buttonAdd;

    private DataGrid dataGrid;

    private Label labelIndex;

    private Label labelCodeCaption;

    private Label labelOfferingName;

    private TextBox textBox;

    private Label labelFieldName;

    private ComboBox comboBoxPrinters;

    public event BarcodeEditor.OnDeleteEventHandler OnDelete
    {
        // Synchronized add and remove accessors lock the instance, so subscribers can be added and
        // removed from more than one thread.
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            onDeleteHandler = (BarcodeEditor.OnDeleteEventHandler)Delegate.Combine(onDeleteHandler, value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            onDeleteHandler = (BarcodeEditor.OnDeleteEventHandler)Delegate.Remove(onDeleteHandler, value);
        }
    }

    public event BarcodeEditor.OnHideEventHandler OnHide
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            onHideHandler = (BarcodeEditor.OnHideEventHandler)Delegate.Combine(onHideHandler, value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            onHideHandler = (BarcodeEditor.OnHideEventHandler)Delegate.Remove(onHideHandler, value);
        }
    }

    public event BarcodeEditor.OnSaveEventHandler OnSave
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            onSaveHandler = (BarcodeEditor.OnSaveEventHandler)Delegate.Combine(onSaveHandler, value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            onSaveHandler = (BarcodeEditor.OnSaveEventHandler)Delegate.Remove(onSaveHandler, value);
        }
    }

    public event BarcodeEditor.OnTextBoxFocusEventHandler OnTextBoxFocus
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            onTextBoxFocusHandler = (BarcodeEditor.OnTextBoxFocusEventHandler)Delegate.Combine(onTextBoxFocusHandler, value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            onTextBoxFocusHandler = (BarcodeEditor.OnTextBoxFocusEventHandler)Delegate.Remove(onTextBoxFocusHandler, value);
        }
    }

    private BarcodeOffering Offering
    {
        get => _offering;
        set
        {
            // When one offering replaces another, the old state is cleared first so the new
            // barcodes are not appended to the old rows. Setting null clears through the call
            // after the assignment.
            if (_offering != null && value != null)
            {
                OfferingChanged(null);
            }
            _offering = value;
            OfferingChanged(_offering);
        }
    }

    private void OfferingChanged(BarcodeOffering offering)
    {
        if (offering == null)
        {
            // Null offering: the labels and text box are reset, the rows are dropped, and the
            // cached column type and parsed value are cleared, so validation sees no column until
            // a cell is chosen again.
            Utils.SetText(textBox);
            Utils.SetText(labelOfferingName);
            Utils.SetText(labelIndex);
            dataTable.Clear();
            columnDataType = null;
            currentValue = null;
            return;
        }
        Utils.SetText(labelOfferingName, $"{offering.Name} [{offering.Unit}]");
        Utils.SetText(labelIndex, offering.Index);
        if (offering.Barcodes != null && offering.Barcodes.Count > 0)
        {
            AddRow<Barcode>(offering.Barcodes);
            // Column 0 is the hidden ID column, so the selection starts on Code, column 1. A grid
            // without a handle can't take it yet; ShowControl sets the current cell then.
            if (dataGrid.IsHandleCreated)
            {
                dataGrid.CurrentCell = new DataGridCell(0, 1);
            }
        }
    }

    /// <summary>
    /// Under Mono the grid takes Enter and Escape for its own navigation before its KeyDown, so
    /// while the grid has the focus they are handed to onKeyDown here.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if ((keyData == Keys.Enter || keyData == Keys.Escape) && dataGrid.ContainsFocus)
        {
            onKeyDown(dataGrid, new KeyEventArgs(keyData));
            return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    public bool IsVisible
    {
        get => _IsVisible;
        set => _IsVisible = value;
    }

    public bool IsTextBoxFocused
    {
        get => _IsTextBoxFocused;
        set => _IsTextBoxFocused = value;
    }

    public BarcodeEditor()
    {
        EmptyGuid = Guid.Empty.ToString();
        tableName = "Barcode";
        InitializeComponent();
        InitializeControls();
    }

    private void InitializeControls()
    {
        // The editor starts hidden. The table and its grid style are built once here, and only the
        // rows change later.
        IsVisible = false;
        InitDataTable<Barcode>();
        Hide();
        if (Settings.Printers.Length > 0)
        {
            foreach (string printer in Settings.Printers)
            {
                comboBoxPrinters.Items.Add(printer);
            }
        }
        // Setting SelectedItem raises SelectedValueChanged, which writes the same printer back to
        // Settings.
        if (!string.IsNullOrEmpty(Settings.SelectedPrinter))
        {
            comboBoxPrinters.SelectedItem = Settings.SelectedPrinter;
        }
    }

    public BarcodeEditor SetParentSize(Size size)
    {
        _parentSize = size;
        return this;
    }

    public BarcodeEditor SetOffering(BarcodeOffering offering)
    {
        Offering = offering;
        return this;
    }

    public void ShowControl()
    {
        try
        {
            Location = new Point(0, 0);
            Size = _parentSize;
            BringToFront();
            Dock = DockStyle.Fill;
            Show();
            IsVisible = true;
            Utils.Focus(dataGrid);
            if (dataTable.Rows.Count > 0)
            {
                // Column 3 in the style order is Copies, so the first row opens on the copy count.
                // This is the column that onKeyPress edits directly from the keyboard.
                dataGrid.CurrentCell = new DataGridCell(0, 3);
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message);
        }
    }

    public BarcodeEditor HideControl()
    {
        // The offering is cleared before OnHide is raised, and the event is passed null arguments.
        Clear();
        IsVisible = false;
        Hide();
        if (this.onHideHandler != null)
        {
            this.onHideHandler(this, null);
        }
        return this;
    }

    public BarcodeEditor Clear()
    {
        Offering = null;
        return this;
    }

    /// <summary>
    /// Each public property of T becomes one column. A generic property type such as int? is
    /// replaced by its first type argument, because DataColumn cannot hold Nullable&lt;T&gt;.
    /// </summary>
    private void InitDataTable<T>()
    {
        dataTable = new DataTable(tableName);
        PropertyInfo[] properties = typeof(T).GetProperties();
        foreach (PropertyInfo propertyInfo in properties)
        {
            Type propertyType = propertyInfo.PropertyType;
            if (propertyType.IsGenericType)
            {
                propertyType = propertyType.GetGenericArguments()[0];
            }
            dataTable.Columns.Add(propertyInfo.Name, propertyType);
        }
        dataTable.RowDeleted += dataTable_RowDeleted;
        // Mono's grid does not repaint a cell whose value changes in the table.
        dataTable.ColumnChanged += (sender, e) => dataGrid.Invalidate();
        dataGrid.DataSource = dataTable;
        SetTableStyle();
    }

    private void dataTable_RowDeleted(object sender, DataRowChangeEventArgs e)
    {
        // When the last row is gone there is no cell to select, so only the text box is reset.
        if (dataTable.Rows.Count == 0)
        {
            Utils.SetText(textBox);
            return;
        }
        // After a deletion the current row may point past the end. Example: with 3 rows and
        // current row 2, deleting leaves 2 rows, and the loop lowers the row to 1 before it is
        // selected again.
        while (dataTable.Rows.Count < currentCell.RowNumber + 1)
        {
            currentCell.RowNumber -= 1;
        }
        SelectCell(currentCell.RowNumber, currentCell.ColumnNumber);
    }

    private void SetTableStyle()
    {
        // Column widths are set in hundredths of the control width less 15, using integer
        // division. Example: Width 267 gives 252/100 = 2, so Code is 80, Quantifier 40, Copies 40
        // and Weight 30. The ID column is width 0, which hides it.
        int widthUnit = (Width - 15) / 100;
        DataGridTableStyle dataGridTableStyle = new DataGridTableStyle();
        // The style applies only because MappingName equals the table name.
        dataGridTableStyle.MappingName = dataTable.TableName;
        DataGridColumnStyle idColumnStyle = new DataGridTextBoxColumn();
        idColumnStyle.MappingName = "ID";
        idColumnStyle.HeaderText = "";
        idColumnStyle.Width = 0;
        dataGridTableStyle.GridColumnStyles.Add(idColumnStyle);
        DataGridColumnStyle codeColumnStyle = new DataGridTextBoxColumn();
        codeColumnStyle.MappingName = "Code";
        codeColumnStyle.HeaderText = "Код";
        codeColumnStyle.Width = widthUnit * 40;
        dataGridTableStyle.GridColumnStyles.Add(codeColumnStyle);
        DataGridColumnStyle quantifierColumnStyle = new DataGridTextBoxColumn();
        quantifierColumnStyle.MappingName = "Quantifier";
        quantifierColumnStyle.HeaderText = "Комплектація";
        quantifierColumnStyle.Width = widthUnit * 20;
        dataGridTableStyle.GridColumnStyles.Add(quantifierColumnStyle);
        DataGridColumnStyle copiesColumnStyle = new DataGridTextBoxColumn();
        copiesColumnStyle.MappingName = "Copies";
        copiesColumnStyle.HeaderText = "Друк";
        copiesColumnStyle.Width = widthUnit * 20;
        dataGridTableStyle.GridColumnStyles.Add(copiesColumnStyle);
        DataGridColumnStyle weightColumnStyle = new DataGridTextBoxColumn();
        weightColumnStyle.MappingName = "Weight";
        weightColumnStyle.HeaderText = "Вага";
        weightColumnStyle.Width = widthUnit * 15;
        dataGridTableStyle.GridColumnStyles.Add(weightColumnStyle);
        dataGrid.TableStyles.Add(dataGridTableStyle);
        // The grid only displays: under Mono it would edit a cell in place in its own text box,
        // which takes the focus and the keys. Kept hidden, the grid keeps the focus, and editing
        // goes through textBox with its validation.
        foreach (DataGridTextBoxColumn column in dataGridTableStyle.GridColumnStyles)
        {
            column.TextBox.VisibleChanged += (sender, e) => ((Control)sender).Hide();
        }
    }

    private void ResetTableStyle()
    {
        // Resize can fire while no style exists yet. Otherwise the single style is removed and
        // rebuilt so the widths follow the new Width.
        if (dataGrid.TableStyles.Count == 0)
        {
            return;
        }
        dataGrid.TableStyles.RemoveAt(0);
        SetTableStyle();
    }

    public void AddRow<T>(T dataItem)
    {
        PropertyInfo[] properties = typeof(T).GetProperties();
        DataRow dataRow = dataTable.NewRow();
        dataRow.BeginEdit();
        foreach (PropertyInfo propertyInfo in properties)
        {
            // A null property is skipped, so that column keeps DBNull. GetBarcodesData's casts
            // throw on DBNull if the row is saved in that state.
            if (propertyInfo.GetValue(dataItem, null) != null)
            {
                dataRow[propertyInfo.Name] = propertyInfo.GetValue(dataItem, null);
            }
        }
        dataRow.EndEdit();
        dataTable.Rows.Add(dataRow);
    }

    public void AddRow<T>(IEnumerable<T> collection)
    {
        PropertyInfo[] properties = typeof(T).GetProperties();
        foreach (T dataItem in collection)
        {
            DataRow dataRow = dataTable.NewRow();
            dataRow.BeginEdit();
            foreach (PropertyInfo propertyInfo in properties)
            {
                if (propertyInfo.GetValue(dataItem, null) != null)
                {
                    dataRow[propertyInfo.Name] = propertyInfo.GetValue(dataItem, null);
                }
            }
            dataRow.EndEdit();
            dataTable.Rows.Add(dataRow);
        }
    }

    private void onKeyPress(object sender, KeyPressEventArgs e)
    {
        // Typing goes straight into the grid only on column 3 (Copies) and only while there are
        // rows. Other columns are edited through textBox.
        if (dataGrid != sender as DataGrid || dataTable.Rows.Count <= 0 || 3 != currentCell.ColumnNumber)
        {
            return;
        }
        object cellValue = dataGrid[currentCell.RowNumber, currentCell.ColumnNumber];
        string number = EditNumber(cellValue, columnDataType, e);
        // The edited string is written to the row, and the table converts it to the column's type.
        // textBox mirrors the value so both show the same text.
        dataTable.Rows[currentCell.RowNumber][currentCell.ColumnNumber] = number;
        Utils.SetText(textBox, number);
    }

    private void onKeyDown(object sender, KeyEventArgs e)
    {
        Keys keys = e.KeyCode;
        // Enter moves the focus between textBox and the grid. Leaving the text box triggers
        // Validating and Validated, which commit its value to the row.
        if (keys == Keys.Enter)
        {
            if (textBox == sender as TextBox)
            {
                Utils.Focus(dataGrid);
            }
            if (dataGrid == sender as DataGrid)
            {
                Utils.Focus(textBox);
            }
            return;
        }
        if (keys == Keys.Escape)
        {
            // Escape hides the editor from any sender except the text box. In the text box it only
            // restores oldValue and selects it.
            if (textBox != sender as TextBox)
            {
                HideControl();
            }
            else
            {
                if (dataTable.Rows.Count <= 0)
                {
                    return;
                }
                Utils.SetText(textBox, oldValue);
                textBox.SelectAll();
            }
            return;
        }
        // The branches follow the Keys values: Delete and F1 to F5 lie at or below F5, F8 lies
        // above F7, and F7 adds a row from any sender.
        if (keys <= Keys.F5)
        {
            switch (keys)
            {
                case Keys.Delete:
                    if (dataGrid == sender as DataGrid)
                    {
                        DeleteBarcode();
                    }
                    break;
                case Keys.F1:
                    MessageBox.Show("F1 - Довідка \nF2 - Зберегти \nF5 - Зберегти/Вибрати \nF7 - Добавить\nF8 - Генер. штрих-код");
                    break;
                case Keys.F2:
                    if (this.onSaveHandler != null)
                    {
                        // F2 sends every row. F5 sends the same list and also the current row
                        // number.
                        this.onSaveHandler(this, new BarcodeEventArgs(GetBarcodesData()));
                    }
                    break;
                case Keys.F5:
                    if (this.onSaveHandler != null)
                    {
                        this.onSaveHandler(this, new BarcodeEventArgs(currentCell.RowNumber, GetBarcodesData()));
                    }
                    break;
            }
        }
        else if (keys != Keys.F7)
        {
            switch (keys)
            {
                case Keys.F8:
                    if (textBox == sender as TextBox)
                    {
                        // F8 fills the text box with a new value from Utils.NewBarcode only while
                        // the text box is the sender. The value reaches the row when the text box
                        // is validated.
                        Utils.SetText(textBox, Utils.NewBarcode("T"));
                        textBox.SelectAll();
                    }
                    break;
            }
        }
        else
        {
            AddNewBarcodeRow();
        }
    }

    public void SetBarcode(string barcode)
    {
        // The barcode is accepted only while textBox has focus. A listener can follow this state
        // through OnTextBoxFocus.
        if (textBox.Focused)
        {
            Utils.SetText(textBox, barcode);
            textBox.SelectAll();
        }
    }

    /// <summary>
    /// Every row must have non-null ID, Code, Quantifier, Weight and Copies, because a DBNull value
    /// makes these casts throw.
    /// </summary>
    private List<BarcodeDto> GetBarcodesData()
    {
        List<BarcodeDto> list = new List<BarcodeDto>();
        foreach (DataRow row in dataTable.Rows)
        {
            list.Add(new BarcodeDto((string)row["ID"], (string)row["Code"], (double)row["Quantifier"], (double)row["Weight"], (int)row["Copies"]));
        }
        return list;
    }

    private void DeleteBarcode()
    {
        if (dataTable.Rows.Count == 0 || dataTable.Rows.Count < currentCell.RowNumber + 1)
        {
            return;
        }
        // A row whose ID reads as Guid.Empty's string is removed from the table at once, with no
        // prompt and no event. For any other row the user is asked, with No as the default button,
        // and only OnDelete is raised with the ID; the row itself stays in the table.
        if (EmptyGuid.Equals(dataGrid[currentCell.RowNumber, 0].ToString()))
        {
            dataTable.Rows.RemoveAt(currentCell.RowNumber);
        }
        else if (DialogResult.Yes == MessageBox.Show($"Удалить штрих-код?\n{dataGrid[currentCell.RowNumber, 1].ToString()}", "Подтверждение", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) && this.onDeleteHandler != null)
        {
            this.onDeleteHandler(this, new BarcodeEventArgs(new BarcodeDto(dataGrid[currentCell.RowNumber, 0].ToString())));
        }
    }

    public void DeleteBarcodeRow()
    {
        // Removes the current row by its number as it stands. RowDeleted then moves the selection
        // back into range.
        dataTable.Rows.RemoveAt(currentCell.RowNumber);
    }

    private void buttonAdd_Click(object sender, EventArgs e)
    {
        AddNewBarcodeRow();
    }

    private void AddNewBarcodeRow()
    {
        // The new Barcode row is selected on column 3 (Copies), and the grid gets the focus.
        AddRow(new Barcode());
        SelectCell(dataTable.Rows.Count - 1, 3);
        Utils.Focus(dataGrid);
    }

    private void dataGrid_CurrentCellChanged(object sender, EventArgs e)
    {
        currentCell = (sender as DataGrid).CurrentCell;
        // The hidden ID column cannot be chosen. Setting CurrentCell to column 1 raises this
        // handler again, so by the time the outer GetCellData runs, currentCell already points at
        // column 1.
        if (currentCell.ColumnNumber == 0)
        {
            dataGrid.CurrentCell = new DataGridCell(currentCell.RowNumber, 1);
        }
        GetCellData();
    }

    private void SelectCell(int row, int column)
    {
        if (dataTable.Rows.Count == 0)
        {
            return;
        }
        // The requested cell is clamped to column 1 or more and row 0 or more. The row has no
        // upper bound, so callers pass a row that exists. currentCell is set here directly as well
        // as by the CurrentCellChanged handler.
        if (column <= 0)
        {
            column = 1;
        }
        if (row < 0)
        {
            row = 0;
        }
        DataGridCell dataGridCell = new DataGridCell(row, column);
        dataGrid.CurrentCell = dataGridCell;
        currentCell = dataGridCell;
        GetCellData();
    }

    private void GetCellData()
    {
        // The same column number indexes both the style's columns and the table's columns, so the
        // two orders must match. oldValue is stored as text so that Escape can put it back.
        currentColumnStyle = dataGrid.TableStyles[tableName].GridColumnStyles[currentCell.ColumnNumber];
        columnDataType = dataTable.Columns[currentCell.ColumnNumber].DataType;
        Utils.SetText(labelFieldName, currentColumnStyle.HeaderText);
        oldValue = dataGrid[currentCell.RowNumber, currentCell.ColumnNumber].ToString();
        Utils.SetText(textBox, oldValue);
    }

    private void textBox_GotFocus(object sender, EventArgs e)
    {
        (sender as TextBox).SelectAll();
        IsTextBoxFocused = true;
        if (this.onTextBoxFocusHandler != null)
        {
            this.onTextBoxFocusHandler(IsTextBoxFocused);
        }
    }

    private void textBox_Validating(object sender, CancelEventArgs e)
    {
        // Without rows there is no cell to check. Validation also looks only at int and double
        // columns, so text columns such as Code accept any text.
        if (dataTable.Rows.Count <= 0)
        {
            return;
        }
        if (columnDataType == typeof(int))
        {
            bool parsed = Utils.TryParse<int>((sender as TextBox).Text, out currentValue);
            // Copies must parse as an int and must not be negative. Setting e.Cancel keeps the
            // focus in the text box, so the value is never written.
            e.Cancel = !parsed || (currentColumnStyle != null && currentColumnStyle.MappingName == "Copies" && (int)currentValue < 0);
            if (e.Cancel)
            {
                Utils.Beep(BeepType.MB_ICONWARNING);
            }
        }

        if (columnDataType == typeof(double))
        {
            bool parsed = Utils.TryParse<double>((sender as TextBox).Text, out currentValue);
            // Quantifier must be greater than 0, and Weight must be 0 or more. Example: "0" is
            // refused for Quantifier and accepted for Weight.
            e.Cancel = !parsed || ((currentColumnStyle != null && currentColumnStyle.MappingName == "Quantifier" && (double)currentValue <= 0.0) || (currentColumnStyle != null && currentColumnStyle.MappingName == "Weight" && (double)currentValue < 0.0));
            if (e.Cancel)
            {
                Utils.Beep(BeepType.MB_ICONWARNING);
            }
        }
    }

    private void textBox_Validated(object sender, EventArgs e)
    {
        if (dataTable.Rows.Count > 0)
        {
            // This runs only after Validating passes. The text is written into the current cell,
            // and the DataTable converts it to the column type.
            dataTable.Rows[currentCell.RowNumber][currentCell.ColumnNumber] = Utils.GetText(textBox);
        }
    }

    private void BarcodeEditor_Resize(object sender, EventArgs e)
    {
        ResetTableStyle();
    }

    private void textBox_LostFocus(object sender, EventArgs e)
    {
        IsTextBoxFocused = false;
        if (this.onTextBoxFocusHandler != null)
        {
            this.onTextBoxFocusHandler(IsTextBoxFocused);
        }
    }

    public static string EditNumber(object text, Type columnType, KeyPressEventArgs e)
    {
        // Applies one key press to the number's text. A digit replaces a lone "0" or is appended,
        // so "0" then '5' gives "5". A '.' is added only for double columns and only if none is
        // present yet. Backspace drops the last character and never leaves the text empty: "12"
        // becomes "1", and "1" becomes "0". Any other key leaves the text unchanged.
        string number = text.ToString();
        switch (e.KeyChar)
        {
            default:
                if ("0123456789".IndexOf(e.KeyChar) >= 0)
                {
                    if (number == "0")
                    {
                        number = "";
                    }
                    number += e.KeyChar;
                }
                else if (columnType == typeof(double) && '.' == e.KeyChar && number.IndexOf(e.KeyChar) < 0)
                {
                    number += '.';
                }
                break;
            case '\b':
                if (number.Length > 0)
                {
                    number = number.Remove(number.Length - 1, 1);
                }
                if (number.Length == 0)
                {
                    number = "0";
                }
                break;
        }
        return number;
    }

    private void comboBoxPrinters_SelectedValueChanged(object sender, EventArgs e)
    {
        // Every selection of a printer is saved at once to Settings.SelectedPrinter.
        if ((sender as ComboBox).SelectedItem != null)
        {
            Settings.SelectedPrinter = comboBoxPrinters.SelectedItem.ToString();
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The dataGrid, textBox, comboBoxPrinters and the control itself all send KeyDown to
    /// onKeyDown. The handler compares the sender to decide what each key does, for example Delete
    /// only from the grid and F8 only from the text box.
    /// </summary>
    private void InitializeComponent()
    {
        panelMain = new Panel();
        buttonAdd = new Button();
        dataGrid = new DataGrid();
        labelFieldName = new Label();
        textBox = new TextBox();
        labelOfferingName = new Label();
        labelCodeCaption = new Label();
        labelIndex = new Label();
        comboBoxPrinters = new ComboBox();
        panelMain.SuspendLayout();
        SuspendLayout();
        panelMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        panelMain.Controls.Add(comboBoxPrinters);
        panelMain.Controls.Add(buttonAdd);
        panelMain.Controls.Add(dataGrid);
        panelMain.Controls.Add(labelFieldName);
        panelMain.Controls.Add(textBox);
        panelMain.Controls.Add(labelOfferingName);
        panelMain.Controls.Add(labelCodeCaption);
        panelMain.Controls.Add(labelIndex);
        panelMain.Location = new Point(3, 3);
        panelMain.Name = "panelMain";
        panelMain.Size = new Size(261, 250);
        buttonAdd.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        buttonAdd.BackColor = Color.Green;
        buttonAdd.ForeColor = SystemColors.ControlLightLight;
        buttonAdd.Location = new Point(136, 89);
        buttonAdd.Name = "buttonAdd";
        buttonAdd.Size = new Size(122, 42);
        buttonAdd.TabIndex = 52;
        buttonAdd.Text = "Додати";
        buttonAdd.Click += buttonAdd_Click;
        dataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        dataGrid.BackgroundColor = Color.FromArgb(128, 128, 128);
        dataGrid.Location = new Point(3, 133);
        dataGrid.Name = "dataGrid";
        dataGrid.RowHeadersVisible = false;
        dataGrid.SelectionBackColor = SystemColors.Desktop;
        dataGrid.Size = new Size(255, 113);
        dataGrid.TabIndex = 44;
        dataGrid.CurrentCellChanged += dataGrid_CurrentCellChanged;
        dataGrid.KeyPress += onKeyPress;
        dataGrid.KeyDown += onKeyDown;
        labelFieldName.Location = new Point(3, 88);
        labelFieldName.Name = "labelFieldName";
        labelFieldName.Size = new Size(124, 17);
        labelFieldName.Text = "Значення";
        textBox.Location = new Point(3, 108);
        textBox.Name = "textBox";
        textBox.Size = new Size(127, 23);
        textBox.TabIndex = 30;
        textBox.LostFocus += textBox_LostFocus;
        textBox.GotFocus += textBox_GotFocus;
        textBox.Validated += textBox_Validated;
        textBox.Validating += textBox_Validating;
        textBox.KeyDown += onKeyDown;
        labelOfferingName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        labelOfferingName.BackColor = SystemColors.ControlLight;
        labelOfferingName.Font = new Font("Tahoma", 8f, FontStyle.Regular);
        labelOfferingName.Location = new Point(3, 23);
        labelOfferingName.Name = "labelOfferingName";
        labelOfferingName.Size = new Size(255, 40);
        labelCodeCaption.Location = new Point(3, 2);
        labelCodeCaption.Name = "labelCodeCaption";
        labelCodeCaption.Size = new Size(76, 20);
        labelCodeCaption.Text = "Артикул";
        labelIndex.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        labelIndex.BackColor = SystemColors.Info;
        labelIndex.Location = new Point(78, 2);
        labelIndex.Name = "labelIndex";
        labelIndex.Size = new Size(180, 20);
        comboBoxPrinters.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        comboBoxPrinters.Location = new Point(3, 64);
        comboBoxPrinters.Name = "comboBoxPrinters";
        comboBoxPrinters.Size = new Size(255, 23);
        comboBoxPrinters.TabIndex = 57;
        comboBoxPrinters.SelectedValueChanged += comboBoxPrinters_SelectedValueChanged;
        comboBoxPrinters.KeyDown += onKeyDown;
        AutoScaleMode = AutoScaleMode.Inherit;
        BackColor = Color.DodgerBlue;
        Controls.Add(panelMain);
        Name = "BarcodeEditor";
        Size = new Size(267, 256);
        Resize += BarcodeEditor_Resize;
        KeyDown += onKeyDown;
        panelMain.ResumeLayout(false);
        ResumeLayout(false);
    }
}
