/*
 * A slot identified by ID and Code, both empty unless the two-argument constructor sets them.
 */
namespace DradeZa.v2.Models
{
	public class BaseSlot
	{
		public string ID = string.Empty;
		public string Code = string.Empty;

		public BaseSlot()
		{
		}

		public BaseSlot(string ID, string Code)
		{
			this.ID = ID;
			this.Code = Code;
		}
	}
}
