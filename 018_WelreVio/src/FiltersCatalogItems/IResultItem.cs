namespace WelreVio.FiltersCatalogItems
{
    /// <summary>
    /// pozycja znajdująca się w wynikach filtracji
    /// </summary>
    internal interface IResultItem
    {
        /// <summary>
        /// The score of a match in filter results. ResultSourceName names where the result came
        /// from.
        /// </summary>
        int Score { get; }
        string ResultSourceName { get; }
    }
}
