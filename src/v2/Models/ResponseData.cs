/*
 * Reply envelope whose Data is held as a string; Success defaults to true and TaskStatus to
 * sts_InPlan.
 */
namespace DradeZa.v2.Models
{
    public class ResponseData
    {
        public OperationResult OperationResult;
        public string Data = string.Empty;
        public string Message = string.Empty;
        public string Description = string.Empty;
        public bool Success = true;
        public TaskStatus TaskStatus = TaskStatus.sts_InPlan;
    }
}
