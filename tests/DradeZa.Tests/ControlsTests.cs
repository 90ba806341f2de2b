/*
 * These tests put each DradeZa.Controls control in a freshly shown Form, which a using block
 * disposes. They then press keys, move focus and check visibility, raised events and the order in
 * which handlers run. The GridView tests share OpenGrid, which fills two rows, the second one red.
 * SplashInputExt, BarcodeEditor, Selector and a TaskCommonForm subclass are each exercised on
 * their own. Settings values written here are static and carry over into later tests.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DradeZa.Controls;
using DradeZa.v2.Models.BarcodeEditor;
using Xunit;

namespace DradeZa.Tests
{
    public class ControlsTests
    {
        /// <summary>
        /// The grid joins the form, and the form is shown, before any setup call. Every setter
        /// returns the grid, so the calls chain.
        /// </summary>
        static GridView OpenGrid(Form form)
        {
            var grid = new GridView();
            form.Controls.Add(grid);
            form.Show();
            grid.SetParentSize(new Size(480, 320))
                .SetHeaders(new List<ListHeader> { new ListHeader("ID", 30), new ListHeader("Назва", 70) })
                .SetListItems(new List<ListItem> {
                    new ListItem(new List<object> { "7", "Перший" }),
                    new ListItem(new List<object> { "9", "Другий" }, Color.Red) })
                .SetTitle("Завдання");
            // The grid is returned without ShowControl, so callers choose between ShowControl and
            // ShowSearch first.
            return grid;
        }

        [Fact]
        public void GridView_EnterOnItemRaisesOnSelectAndCloses()
        {
            using (var form = new Form())
            {
                var grid = OpenGrid(form).ShowControl();
                // The sentinels -1 and null make the later asserts prove that OnSelect really
                // fired.
                int index = -1; string id = null;
                grid.OnSelect += (i, s) => { index = i; id = s; };

                var list = Ui.Find<ListView>(grid, "listView");
                Assert.Equal(2, list.Items.Count);
                Assert.Equal(Color.Red, list.Items[1].ForeColor);
                // 139 is the pixel width expected for the 30 header with a parent width of 480.
                // Changing SetParentSize or the header weights changes it.
                Assert.Equal(139, list.Columns[0].Width);
                Assert.Equal("Завдання", grid.Title);
                grid.SelectByIndex(1);
                // With row 1 selected, Enter is expected to raise OnSelect with index 1 and the
                // first-column value "9", then hide the grid.
                Ui.Key(list, Keys.Enter);

                Assert.Equal(1, index);
                Assert.Equal("9", id);
                Assert.False(grid.Visible);
            }
        }

        [Fact]
        public void GridView_HandlersPreviewAndEscape()
        {
            using (var form = new Form())
            {
                var grid = OpenGrid(form);
                var seen = new List<string>();
                // OnSelect and OnHide are subscribed as events, while the other callbacks go in
                // through the Set...Handler methods.
                grid.OnSelect += (i, s) => seen.Add("event " + s);
                grid.OnHide += c => seen.Add("hide");
                grid.SetSelectIdHandler(s => seen.Add("id " + s))
                    .SetSelectIndexHandler(i => seen.Add("index " + i))
                    .SetPreviewHandler((i, s) => seen.Add("preview " + s))
                    .SetOnCloseHandler(() => { seen.Add("close"); grid.SetListItems(new List<ListItem> { new ListItem(new List<object> { "5", "Інший" }) }); })
                    .ShowControl();
                var list = Ui.Find<ListView>(grid, "listView");

                // The expected trace runs as follows. F3 previews the default row 0 ("7"). Enter
                // runs the close handler, which swaps in a new list, and then the index and id
                // handlers still report the earlier row 0 and "7". No "event" entry appears, so
                // OnSelect is not expected once select handlers are set. The second ShowControl
                // and Escape add only "hide".
                Ui.Key(list, Keys.F3);
                Ui.Key(list, Keys.Enter);
                grid.ShowControl();
                Ui.Key(list, Keys.Escape);

                Assert.Equal(new[] { "preview 7", "close", "index 0", "id 7", "hide" }, seen);
            }
        }

        [Fact]
        public void GridView_SearchBoxSearchesClearsThenCloses()
        {
            using (var form = new Form())
            {
                // ShowSearch is called before the handlers are attached, so the search box is part
                // of the grid from the start.
                var grid = OpenGrid(form).ShowSearch();
                string searched = null; bool hidden = false;
                grid.SetSearchHandler(t => searched = t);
                grid.OnHide += c => hidden = true;
                grid.ShowControl();
                var box = Ui.Find<TextBox>(grid, "textBoxSearch");
                box.Text = "цвях";

                // Enter hands the box text to the search handler. The first Escape only empties
                // the text and leaves the grid visible, and the second Escape hides it.
                Ui.Key(box, Keys.Enter);
                Ui.Key(box, Keys.Escape);
                Assert.Equal("", grid.SearchText);
                Assert.True(grid.Visible);
                Ui.Key(box, Keys.Escape);

                Assert.Equal("цвях", searched);
                Assert.True(hidden);
                Assert.False(grid.Visible);
            }
        }

        [Fact]
        public void SplashInput_EnterReportsAndClosesEscapeClearsThenCloses()
        {
            using (var form = new Form())
            {
                var input = new SplashInputExt();
                form.Controls.Add(input);
                form.Show();
                int changes = 0, hides = 0;
                input.OnValueChanged += (s, e) => changes++;
                input.OnHide += (s, e) => hides++;
                input.SetParentSize(new Size(480, 320)).SetTitle("Кількість").IsCloseOnEnter = true;
                input.Description = "Введіть кількість";
                input.DescriptionLines = 2;
                input.ShowControl();
                Assert.True(input.IsVisible);
                // The width of 288 inside a 480 parent leaves 96 on each side, so the input is
                // centred horizontally.
                Assert.Equal(new Rectangle(96, 53, 288, 80), input.Bounds);
                var box = Ui.Find<TextBox>(input, "textBoxValue");

                box.Text = "12";
                // With IsCloseOnEnter set and a subscriber present, Enter gives one change and
                // hides the input. The text "12" then reads back as a string, an int and a
                // decimal.
                Ui.Type(input, Keys.Enter, '\r');
                Assert.Equal(1, changes);
                Assert.Equal("12", input.ValAsStr);
                Assert.Equal(12, input.ValAsInt);
                Assert.Equal(12m, input.ValAsDecimal);
                Assert.False(input.IsVisible);

                input.ShowControl();
                // Escape first clears the value and keeps the input open, and the next Escape
                // closes it. hides reaches 2: one from the Enter close and one from this one.
                Ui.Key(box, Keys.Escape);
                Assert.Equal("", input.ValAsStr);
                Assert.True(input.IsVisible);
                Ui.Key(box, Keys.Escape);
                Assert.False(input.IsVisible);
                Assert.Equal(2, hides);
            }
        }

        [Fact]
        public void SplashInput_EnterWithoutSubscriberKeepsItOpen()
        {
            using (var form = new Form())
            {
                // IsCloseOnEnter is set but nobody subscribes to OnValueChanged, and the test
                // expects Enter to leave the input visible.
                var input = new SplashInputExt { IsCloseOnEnter = true };
                form.Controls.Add(input);
                form.Show();
                input.SetParentSize(new Size(480, 320)).ShowControl();
                Ui.Key(Ui.Find<TextBox>(input, "textBoxValue"), Keys.Enter);
                Assert.True(input.IsVisible);
            }
        }

        [Fact]
        public void BarcodeEditor_EditsAddsValidatesSavesAndDeletes()
        {
            // The printer name containing backslashes checks that the combo box shows the names
            // exactly as they were stored in Settings.Printers.
            Settings.Printers = new[] { @"\\srv\p", "Zebra" };
            Settings.SelectedPrinter = "Zebra";
            using (var form = new Form { Size = new Size(480, 600) })
            {
                var editor = new BarcodeEditor();
                form.Controls.Add(editor);
                form.Show();
                List<BarcodeDto> saved = null;
                editor.OnSave += (s, e) => saved = e.Barcodes;
                // One barcode row is set up. The save assertions show that this row keeps weight
                // 0.25 and copies 2, while column 2 takes the quantifier edit.
                editor.SetParentSize(new Size(480, 600)).SetOffering(new BarcodeOffering {
                    ID = "o1", Index = "A-17", Name = "Цвях", Unit = "шт",
                    Barcodes = new List<Barcode> { new Barcode("b1", "4006381333931", 1, 0.25, 2) } });
                editor.ShowControl();
                var grid = Ui.Find<DataGrid>(editor, "dataGrid");
                var box = Ui.Find<TextBox>(editor, "textBox");
                var printers = Ui.Find<ComboBox>(editor, "comboBoxPrinters");
                Assert.Equal("Цвях [шт]", Ui.Find<Label>(editor, "labelOfferingName").Text);
                Assert.Equal("A-17", Ui.Find<Label>(editor, "labelIndex").Text);
                Assert.Equal(new object[] { @"\\srv\p", "Zebra" }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Cast<object>(printers.Items)));
                Assert.Equal("Zebra", printers.SelectedItem);

                // F7 adds a second row, and the typed '3' lands in the text box. That value ends
                // up as the new row's Copies of 3.
                Ui.Type(editor, Keys.F7);
                Ui.Type(editor, Keys.D3, '3');
                Assert.Equal("3", box.Text);
                grid.CurrentCell = new DataGridCell(0, 2);
                box.Text = "0";
                // A quantifier of 0 is refused on leave (false), while 2 is accepted.
                Assert.False(Ui.Leave(box));
                box.Text = "2";
                Assert.True(Ui.Leave(box));
                // F2 raises OnSave with every grid row converted to a BarcodeDto.
                Ui.Type(editor, Keys.F2);

                Assert.Equal(2, saved.Count);
                Assert.Equal("4006381333931", saved[0].Code);
                Assert.Equal(2.0, saved[0].Quantifier);
                Assert.Equal(0.25, saved[0].Weight);
                Assert.Equal(2, saved[0].Copies);
                Assert.Equal(3, saved[1].Copies);

                grid.CurrentCell = new DataGridCell(1, 1);
                // Delete on the current cell in row 1 removes that row, so the next save carries
                // one barcode.
                Ui.Type(editor, Keys.Delete);
                Ui.Type(editor, Keys.F2);
                Assert.Single(saved);

                printers.SelectedIndex = 0;
                // Choosing a printer in the combo box writes it straight back to
                // Settings.SelectedPrinter.
                Assert.Equal(@"\\srv\p", Settings.SelectedPrinter);
                Ui.Key(box, Keys.F8);
                // F8 fills the box with a generated code of T followed by seven digits.
                Assert.Matches(@"^T\d{7}$", box.Text);
            }
        }

        [Fact]
        public void BarcodeEditor_RefusesBadCopiesAndWeight()
        {
            using (var form = new Form { Size = new Size(480, 600) })
            {
                var editor = new BarcodeEditor();
                form.Controls.Add(editor);
                form.Show();
                int hides = 0;
                editor.OnHide += (s, e) => hides++;
                editor.SetParentSize(new Size(480, 600)).SetOffering(new BarcodeOffering { Barcodes = new List<Barcode> { new Barcode("b1", "1", 1, 0.5, 1) } });
                editor.ShowControl();
                var grid = Ui.Find<DataGrid>(editor, "dataGrid");
                var box = Ui.Find<TextBox>(editor, "textBox");

                // Column 3 refuses a negative or non-numeric value. Column 4, checked next,
                // refuses -0.5 but takes 0.
                grid.CurrentCell = new DataGridCell(0, 3);
                box.Text = "-1";
                Assert.False(Ui.Leave(box));
                box.Text = "x";
                Assert.False(Ui.Leave(box));
                grid.CurrentCell = new DataGridCell(0, 4);
                box.Text = "-0.5";
                Assert.False(Ui.Leave(box));
                box.Text = "0";
                Assert.True(Ui.Leave(box));

                Ui.Type(editor, Keys.OemMinus, '-');
                Ui.Type(editor, Keys.D9, '9');
                grid.CurrentCell = new DataGridCell(0, 3);
                // Typing "-9" into column 4 and then moving away leaves the stored weight at the
                // 0.0 accepted earlier.
                Assert.Equal(0.0, grid[0, 4]);
                // Enter moves focus into the text box. After focus goes back to the grid, Escape
                // hides the editor exactly once.
                Ui.Type(editor, Keys.Enter);
                Assert.True(box.Focused);
                grid.Focus();
                Ui.Type(editor, Keys.Escape);
                Assert.Equal(1, hides);
            }
        }

        [Fact]
        public void Selector_IsCreatedAndShown()
        {
            using (var form = new Form())
            {
                // Without any setup, a Selector is expected to show the title "Title" and three
                // list items.
                var selector = new Selector();
                form.Controls.Add(selector);
                form.Show();
                Assert.True(selector.Visible);
                Assert.Equal("Title", Ui.Find<Label>(selector, "labelTitle").Text);
                Assert.Equal(3, Ui.Find<ListView>(selector, "listView").Items.Count);
            }
        }

        /// <summary>
        /// Screen exposes the protected members of TaskCommonForm. Its DescriptionControl override
        /// supplies the label that SetDescription writes into.
        /// </summary>
        class Screen : TaskCommonForm
        {
            public readonly Label Description = new Label();
            protected override Control DescriptionControl { get { return Description; } }
            public void Status(string text) { SetStatus(text); }
            public void Describe(object text) { SetDescription(text); }
            public void Backup() { BackupFocus(); }
            public void Restore() { RestoreFocus(); }
        }

        [Fact]
        public void TaskCommonForm_ShowsStatusAndDescription()
        {
            using (var screen = new Screen())
            {
                screen.Status("Сканування");
                screen.Describe("Задача 12");
                Assert.Equal("Сканування", Ui.Find<StatusBar>(screen, "statusBar").Text);
                Assert.Equal("Задача 12", screen.Description.Text);
                screen.Describe(null);
                // A null description is expected to give empty text, not an exception.
                Assert.Equal("", screen.Description.Text);

                var first = new TextBox();
                var second = new TextBox();
                screen.Controls.Add(first);
                screen.Controls.Add(second);
                // Focus only works on a shown form, so Show comes before the Backup and Restore
                // checks.
                screen.Show();
                first.Focus();
                screen.Backup();
                second.Focus();
                // Restore is expected to return focus to the control that was saved, even though
                // second took focus in between.
                screen.Restore();
                Assert.True(first.Focused);
                Assert.Equal("TaskCommonForm", screen.Text);
            }
        }
    }
}
