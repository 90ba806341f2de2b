/*
 * Plain holder for a task's ID, number, account name, type and status, with type defaulting to
 * stt_Storing.
 */
using System;

namespace DradeZa.v2.Models.Storing
{
    public class StoringTask
    {
        public string ID;
        public string Number = string.Empty;
        public string AccountName;
        public TaskType Type = TaskType.stt_Storing;
        public TaskStatus Status;
    }
}
