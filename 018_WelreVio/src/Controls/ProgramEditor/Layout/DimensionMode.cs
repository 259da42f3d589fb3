namespace WelreVio.Controls.ProgramEditor.Layout
{
    /// <summary>
    /// How an element sizes itself in one dimension.
    /// </summary>
    internal enum DimensionMode
    {
        /// <summary>
        /// Wymiar jest dopasowany do zawartości.
        /// </summary>
        Shrink,
        /// <summary>
        /// W danym wymiarze preferowany jest stały rozmiar elementu. Na przykład
        /// w lini, gdzie równiez preferuje się stałe rozmiary pinów, jedyne dopasowyające się
        /// wymiary to szerokość instancji i wysokość frame'a. O ile wysokość pinów jest fixed,
        /// o tyle szerokość instancji - shrink, i to właśnie decyduje o szerokości lini.
        /// </summary>
        Fixed,
        /// <summary>
        /// Wymiar jest "maksymalny". Elementy z przypisanym fillem będą zajmowały wszystek
        /// wolne (w wymiarze) miejsce w containerze, do którego zostały przypisane. Przykładem
        /// może się wydawać container prostokątny, w którym w lini znajduje się exception selector:
        /// pomimo tego że oczekiwanym wymiarem tego containera może się naturalnie wydawać komplet wymiarów
        /// exception selectora, to jednak wymiar pionowy exception selectora jest dopasowany do wysokości lini
        /// lub prostokąta - jednym słowem - do wysokości największego elementu (container's matching dimesion).
        /// Fill wszędzie except prostokąt - shrink.
        /// </summary>
        Fill,
        ClippedShrink,
    }
}
