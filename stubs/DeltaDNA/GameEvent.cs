// Stand-in for the DeltaDNA analytics SDK: not its code; written from what the game's scripts call.
using System;
using System.Collections.Generic;

namespace DeltaDNA
{
    /// <summary>A named event and its parameters.</summary>
    public class GameEvent
    {
        public GameEvent(string aName)
        {
            if (string.IsNullOrEmpty(aName)) throw new ArgumentException("Event name cannot be null or empty.");
            Name = aName;
            Parameters = new Dictionary<string, object>();
        }

        public string Name { get; private set; }

        public Dictionary<string, object> Parameters { get; private set; }

        /// <summary>A Product value is stored as its dictionary. A repeated key keeps the last value.</summary>
        public GameEvent AddParam(string aKey, object aValue)
        {
            Parameters[aKey] = aValue is Product ? ((Product)aValue).AsDictionary() : aValue;
            return this;
        }
    }

    /// <summary>A request for a decision at a decision point.</summary>
    public class Engagement
    {
        public Engagement(string aDecisionPoint)
        {
            if (string.IsNullOrEmpty(aDecisionPoint)) throw new ArgumentException("Decision point cannot be null or empty.");
            DecisionPoint = aDecisionPoint;
            Parameters = new Dictionary<string, object>();
        }

        public string DecisionPoint { get; private set; }

        public Dictionary<string, object> Parameters { get; private set; }

        public Engagement AddParam(string aKey, object aValue)
        {
            Parameters[aKey] = aValue;
            return this;
        }
    }

    /// <summary>What a transaction spent or received: a real currency and virtual currencies.</summary>
    public class Product
    {
        private Dictionary<string, object> mRealCurrency;
        private readonly List<Dictionary<string, object>> mVirtualCurrencies = new List<Dictionary<string, object>>();

        /// <param name="aAmount">In the currency's minor units.</param>
        public Product SetRealCurrency(string aCurrencyType, int aAmount)
        {
            mRealCurrency = new Dictionary<string, object>
            {
                {"realCurrencyType", aCurrencyType},
                {"realCurrencyAmount", aAmount}
            };
            return this;
        }

        public Product AddVirtualCurrency(string aName, string aType, int aAmount)
        {
            mVirtualCurrencies.Add(new Dictionary<string, object>
            {
                {"virtualCurrency", new Dictionary<string, object>
                    {
                        {"virtualCurrencyName", aName},
                        {"virtualCurrencyType", aType},
                        {"virtualCurrencyAmount", aAmount}
                    }
                }
            });
            return this;
        }

        public Dictionary<string, object> AsDictionary()
        {
            var result = new Dictionary<string, object>();
            if (mRealCurrency != null) result["realCurrency"] = mRealCurrency;
            if (mVirtualCurrencies.Count > 0) result["virtualCurrencies"] = new List<Dictionary<string, object>>(mVirtualCurrencies);
            return result;
        }
    }
}
