/*
 * Analytics event named transactionStartedCancelled that carries no fields of its own.
 */
using System.Collections.Generic;

public class TransactionStartedCancelledAnalyticEvent : BaseAnalyticEvent
{
    public TransactionStartedCancelledAnalyticEvent()
    {
        Name = "transactionStartedCancelled";
    }

    public override Dictionary<string, object> GetData()
    {
        // Returns GenericParameter directly, with no event-specific entries added.
        return GenericParameter;
    }
}
