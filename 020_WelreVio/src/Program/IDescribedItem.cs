namespace WelreVio.Program
{
    /// <summary>
    /// Item that provides its name, type and location descriptions.
    /// </summary>
    public interface IDescribedItem
    {
        /// <summary>
        /// Name and location texts used when describing an item, e.g. in problem reports.
        /// </summary>
        string Name { get; }

        string ShortLocationDescription { get; }

        string FullLocationDescription { get; }

        /// <summary>
        /// Parent item in the description chain.
        /// </summary>
        IDescribedItem ParentDescription { get; }

        string ItemType { get; }
    }
}
