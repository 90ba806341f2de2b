/*
 * Builds a URL from a base part and query pairs added in order. For example, new UrlBuilder("api",
 * "tasks").Append("id", 5).Append("n", "x") gives "api/tasks?id=5&n=x".
 */
using System.Text;

namespace DradeZa
{
    public class UrlBuilder
    {
        string url = "";
        /// <summary>
        /// Accumulates the query part only; the base is joined in by ToString.
        /// </summary>
        StringBuilder query = new StringBuilder();

        public UrlBuilder(object str)
        {
            url = str.ToString();
        }

        public UrlBuilder(params string[] p) { url = string.Join("/", p); }

        public UrlBuilder Append(string name, object value)
        {
            // The first pair gets "?", and every later pair gets "&".
            query.Append(query.Length != 0 ? "&" : "?");
            query.Append(name);
            query.Append("=");
            query.Append(value.ToString());
            return this;
        }

        public override string ToString() { return url + query.ToString(); }
    }
}
