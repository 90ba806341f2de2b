/*
 * Outcome of a request: result, task status, message and description.
 */
namespace DradeZa.v1
{
	public class ResultInfo
	{
		public OperationResult OperationResult;

		public TaskStatus TaskStatus;

		public string Message = string.Empty;

		public string Description = string.Empty;
	}
}
