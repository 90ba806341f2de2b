using System;

namespace DradeZa.v3.Models.Moving
{
    /// <summary>
    /// A moving task header. Type defaults to TaskType.stt_Moving, and HasOfferings defaults to
    /// false.
    /// </summary>
    public class MovingTask
    {
        public string ID = String.Empty;
        public string Number = String.Empty;
        public TaskType Type = TaskType.stt_Moving;
        public TaskStatus Status;
        public Boolean HasOfferings = false;
    }
}
