/*
 * Generic reply envelope: a typed Data plus result, message, description, success flag and task
 * status, with defaults.
 */
namespace DradeZa.v2.Models
{
    public class Response<T>
    {
        public OperationResult OperationResult;
        public T Data = default(T);
        public string Message = string.Empty;
        public string Description = string.Empty;
        public bool Success = true;
        public TaskStatus TaskStatus = TaskStatus.sts_InPlan;
    }
}
