/*
 * Task data holder; Number starts empty and Type starts with a preset string.
 */
namespace DradeZa.v1.Models.Storing {
    public class StoringTask {
        public string ID;
        public string Number = string.Empty;
        public string Status;
        public string AccountName;
        public string Type = "stt_Stroring";
    }
}
