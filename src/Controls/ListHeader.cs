/*
 * Describes one list column with a display name, which defaults to "ID", and a width, which
 * defaults to 0.
 */
namespace DradeZa.Controls
{
    public class ListHeader
    {
        public string Name = "ID";
        public int Width = 0;

        public ListHeader()
        {
        }

        public ListHeader(int width)
        {
            Width = width;
        }

        public ListHeader(string name, int width)
        {
            Name = name;
            Width = width;
        }
    }
}
