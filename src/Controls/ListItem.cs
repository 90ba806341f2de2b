/*
 * Holds one list row as display strings plus background and foreground colours, which default to
 * white on black. Each constructor converts the given objects to text.
 */
using System.Collections.Generic;
using System.Drawing;

namespace DradeZa.Controls
{
    public class ListItem
    {
        public List<string> Values = new List<string>();
        public Color BackColor = Color.White;
        public Color ForeColor = Color.Black;

        public ListItem()
        {
            
        }

        public ListItem(List<object> values)
        {
            Values = new List<string>();

            // Each value is stored as its ToString text, so a null element in the list throws a
            // NullReferenceException here.
            foreach (object valueObj in values)
                Values.Add(valueObj.ToString());
        }

        public ListItem(List<object> values, Color foreColor)
        {
            Values = new List<string>();
            foreach (object valueObj in values)
                Values.Add(valueObj.ToString());

            ForeColor = foreColor;
        }

        public ListItem(List<object> values, Color backColor, Color foreColor)
        {
            Values = new List<string>();

            foreach (object valueObj in values)
                Values.Add(valueObj.ToString());

            BackColor = backColor;
            ForeColor = foreColor;
        }
    }
}
