/*
 * Analytics event named transactionStartedCompleted that carries no fields of its own.
 */
using System.Collections.Generic;

public class TransactionStartedCompletedAnalyticEvent : BaseAnalyticEvent
{
    public TransactionStartedCompletedAnalyticEvent()
    {
        Name = "transactionStartedCompleted";
    }

    public override Dictionary<string, object> GetData()
    {
        // Returns GenericParameter directly, with no event-specific entries added.
        return GenericParameter;
    }
}
