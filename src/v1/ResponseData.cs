/*
 * Plain holder of an operation result, three strings that default to empty, and a task status that
 * starts at sts_InPlan.
 */
namespace DradeZa.v1
{
    public class ResponseData
    {
        public OperationResult OperationResult;
        public string Data = string.Empty;
        public string Message = string.Empty;
        public string Description = string.Empty;
        public TaskStatus TaskStatus = TaskStatus.sts_InPlan;
    }
}
