namespace CommLib
{
    /// <summary>
    /// Whether an agent is managed by this console. The callers' spellings of one state are aliases
    /// (the value is only compared).
    /// </summary>
    public enum Managed
    {
        Unknown = 0,
        Managed,
        UnManaged,

        MANAGED = Managed,
        no = UnManaged,
    }
}
