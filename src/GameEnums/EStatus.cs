namespace GameEnums
{
    /// <summary>
    /// Statuses an attendant can carry at once (kept by its <see cref="StateSystem"/>); the AI
    /// states add, remove and test them to steer its behaviour.
    /// </summary>
    public enum EStatus
    {
        Busy,
        Trapped,
        NeedToPee,
        Hungry,
        ArrivedAtConvention,
        Nauseous,
        Panic,
        IsLeavingConvention,
        Fever,
        Disturbed,
        Broke,
        InQueue,
        SeenWrayBooth,
        VisitedWrayBooth,
        BeingSurveyed,
        Annoyed,
        Scared,
        TakenPictureOfSurpriseVip
    }
}
