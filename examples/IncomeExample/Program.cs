// A caller's part for the v2 income workflow: IncomeExample.exe HOST talks to the warehouse
// server at http://HOST:11015 and prints what each step returned.
using System;
using DradeZa;
using DradeZa.v2.Models.Income;

static class Program
{
    static int Main(string[] args)
    {
        // The program takes exactly one argument, the host. Any other count prints the usage line
        // and exits with code 2.
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: IncomeExample.exe HOST");
            return 2;
        }
        Settings.Server = args[0];

        var income = new IncomeProcessor();
        // Messages raised through OnError are printed as they arrive, alongside the lines that
        // each step's callback prints.
        income.OnError += message => Console.WriteLine("OnError: " + message);

        income.GetTasksList(1, (tasks, result) =>
        {
            // The tasks list may be null. In that case the count shows 0 and the loop is skipped,
            // but result.Message is printed either way.
            Console.WriteLine("Tasks: {0} ({1})", tasks == null ? 0 : tasks.Count, result.Message);
            if (tasks != null)
                foreach (var task in tasks)
                    Console.WriteLine("  {0} {1} {2}", task.Number, task.AccountName, task.Status);
        });

        // The ?. operators turn a null task into blank fields instead of an exception.
        income.GetTaskByCode("ПН-0042", (task, result) =>
            Console.WriteLine("Task: {0} id {1}, {2} of {3} done", task?.Number, task?.ID, task?.ExecutedAmount, task?.TotalAmount));

        income.GetBucketSlot("B-0007", (slot, result) =>
            Console.WriteLine("Bucket slot: {0} id {1}, task status {2}", slot?.Code, slot?.ID, income.StoreTaskStatus));

        // This call returns nothing here, so the offering is read back from income.Offering, which
        // may be null.
        income.GetOfferingWithAddToBucketSlot("4006381333931");
        Console.WriteLine("Offering: {0} {1} [{2}], in task {3}", income.Offering?.Index, income.Offering?.Name, income.Offering?.Unit, income.Offering?.InTask);
        var added = income.AddOfferingToBucketSlot();
        Console.WriteLine("Added to bucket: {0} {1}", added?.Success, added?.Message);

        Console.WriteLine("Amount in bucket: {0}", income.GetOnBucketSlotAmount());
        Console.WriteLine("Executed: {0} {1}", income.ExecuteIncome(), income.Message);
        // The program exits with 0 whatever the steps reported; failures show only in the printed
        // text.
        return 0;
    }
}
