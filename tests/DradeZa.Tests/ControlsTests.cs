using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DradeZa.Controls;
using Xunit;

namespace DradeZa.Tests
{
    public class ControlsTests
    {
        static GridView OpenGrid(Form form)
        {
            var grid = new GridView();
            form.Controls.Add(grid);
            grid.SetParentSize(new Size(480, 320))
                .SetHeaders(new List<ListHeader> { new ListHeader("ID", 30), new ListHeader("Назва", 70) })
                .SetListItems(new List<ListItem> {
                    new ListItem(new List<object> { "7", "Перший" }),
                    new ListItem(new List<object> { "9", "Другий" }, Color.Red) })
                .SetTitle("Завдання")
                .ShowControl();
            return grid;
        }

        [Fact]
        public void GridView_EnterOnItemRaisesOnSelectAndCloses()
        {
            using (var form = new Form())
            {
                var grid = OpenGrid(form);
                int index = -1; string id = null;
                grid.OnSelect += (i, s) => { index = i; id = s; };

                var list = Ui.Find<ListView>(grid, "listView");
                Assert.Equal(2, list.Items.Count);
                Assert.Equal(Color.Red, list.Items[1].ForeColor);
                Assert.Equal("Завдання", grid.Title);
                list.Items[0].Selected = false; // the arrow key moves the selection down
                grid.SelectByIndex(1);
                Ui.Key(list, Keys.Enter);

                Assert.Equal(1, index);
                Assert.Equal("9", id);
                Assert.False(grid.Visible);
            }
        }

        class Screen : TaskCommonForm
        {
            public void Status(string text) { SetStatus(text); }
            public void Warn(string text) { ShowWarning(text); }
        }

        [Fact]
        public void TaskCommonForm_ShowsStatusText()
        {
            using (var screen = new Screen())
            {
                screen.Status("Сканування");
                Assert.Equal("Сканування", Ui.Find<StatusBar>(screen, "statusBar").Text);
                Assert.Equal("TaskCommonForm", screen.Text);
            }
        }
    }
}
