using System;

namespace DradeZa.v2.Models
{
    /// <summary>
    /// The outcome of an operation, with a success flag, message, description and task status. A
    /// new ResultInfo() reports success with empty texts.
    /// </summary>
    public class ResultInfo
    {
        public Boolean Success = true;
        public String Message = String.Empty;
        public String Description = String.Empty;
        public TaskStatus TaskStatus;
        [Obsolete("will be removed")]
        public OperationResult OperationResult;

        public ResultInfo() { }
        /// <summary>
        /// Copies four fields from the response. Description is not copied and stays empty.
        /// </summary>
        public ResultInfo(ResponseData responseData)
        {
            Success = responseData.Success;
            Message = responseData.Message;
            TaskStatus = responseData.TaskStatus;
            OperationResult = responseData.OperationResult;
        }
        public ResultInfo(String message, Boolean success)
        {
            Success = success;
            Message = message;
        }
    }
}
