using com.garrarel.conman.collectible.type;

/// <summary>
/// A collectible the player owns: its template and its saved data (copies per condition).
/// </summary>
public class Collectible
{
    public Collectible(AbstractCollectible aTemplate, CollectibleData aData)
    {
        Template = aTemplate;
        Data = aData;
    }

    public AbstractCollectible Template { get; private set; }

    public CollectibleData Data { get; private set; }

    /// <summary>
    /// The best condition (ECollectibleCondition as a number) of which a copy is owned; 0 when none.
    /// </summary>
    public int GetHighestCondition()
    {
        if (Data.AmountPerCondition == null)
        {
            return 0;
        }

        for (int condition = Data.AmountPerCondition.Count - 1; condition > 0; condition--)
        {
            if (Data.AmountPerCondition[condition] > 0)
            {
                return condition;
            }
        }
        return 0;
    }
}
