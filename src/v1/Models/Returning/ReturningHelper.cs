/*
 * Static shared state: a stored operation result and one DataFetcher.
 */
namespace DradeZa.v1.Models.Returning
{
	public static class ReturningHelper
	{
		public static OperationResult OperationResult;

		public static DataFetcher DataFetcher = new DataFetcher();
	}
}
