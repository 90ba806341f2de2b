/*
 * Mutable record of an incoming task. It holds identifying numbers, a type and a status that both
 * start at their Undefined members, account and supplier text, and four amount counters that start
 * at zero.
 */
using System;

namespace DradeZa.v1.Models.Income
{
	public class IncomeTask
	{
		public string ID = string.Empty;
		public string Number = string.Empty;
		public TaskType Type = TaskType.stе_Undefined;
		public TaskStatus Status = TaskStatus.sts_Undefined;
		public string AccountName = string.Empty;
		public string SupplierSF = string.Empty;
		public string OMNumber = string.Empty;
		public double ExecutedAmount = 0;
		public double TotalAmount = 0.0;
		public double OnSlotAmount = 0;
		public double OnBucketSlotAmount = 0;

		public IncomeTask()
		{
		}
	}
}
