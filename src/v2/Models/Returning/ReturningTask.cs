/*
 * Returning task header. Type defaults to stt_Preparing and strings start empty.
 */
namespace DradeZa.v2.Models.Returning
{
	public class ReturningTask
	{
		public string ID = string.Empty;

		public string Number = string.Empty;

		public TaskStatus Status;

		public TaskType Type = TaskType.stt_Preparing;

		public string AccountName = string.Empty;

		public string InvoiceNumber = string.Empty;
	}
}
