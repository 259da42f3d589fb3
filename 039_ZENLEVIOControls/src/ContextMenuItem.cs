using System;
using System.Windows.Forms;

namespace ZENLEVIO.Controls
{
    /// <summary>
    ///     Menu pozycja w kontekstowym menu.
    /// </summary>
    public class ContextMenuItem
    {
        /// <summary>
        /// The data object is passed unchanged to the single-parameter delegate on every call to
        /// Execute. It is never read otherwise.
        /// </summary>
        private object data;

        /// <summary>
        /// At most one of function and functionObj is non-null after construction. Execute depends
        /// on that to choose which one to call.
        /// </summary>
        private NoParamFunction function;
        private SingleParamFunction functionObj;

        ///<summary>
        ///     Ikona dołączona do pozycji menu.
        ///</summary>
        public ContextMenuItemIcon Icon;

        public String Name { get; private set; }

        ///<summary>
        ///     Określa, czy dana pozycja jest dostępna. Wartość domyślna &lt;&gt;true&lt;&gt;.
        ///</summary>
        public bool State = true; // default value

        /// <summary>
        ///     Określa klawiszowy skrót tej pozycji. Wartość domyślna &lt;&gt;Keys.None&lt;&gt;
        /// </summary>
        public Keys Shortcut;

        ///<summary>
        ///     Konstruktor.
        ///     Funkcja na wejściu nie przyjmuje żadnego parametru.
        ///</summary>
        ///<param name="name">Nazwa.</param>
        ///<param name="function">Funkcja.</param>
        public ContextMenuItem(String name, NoParamFunction function)
        {
            Name = name;
            this.function = function;
            Shortcut = Keys.None;
        }

        ///<summary>
        ///     Konstruktor.
        ///     Funkcja na wejściu nie przyjmuje żadnego parametru.
        ///</summary>
        ///<param name="name">Nazwa.</param>
        ///<param name="function">Funkcja.</param>
        ///<param name="shortcut">Skrót klawiszowy.</param>
        public ContextMenuItem(String name, NoParamFunction function, Keys shortcut)
        {
            Name = name;
            this.function = function;
            Shortcut = shortcut;
        }

        ///<summary>
        ///     Konstruktor.
        ///     Funkcja na wejściu nie przyjmuje żadnego parametru.
        ///</summary>
        ///<param name="name">Nazwa.</param>
        ///<param name="function">Funkcja.</param>
        ///<param name="shortcut">Skrót klawiszowy.</param>
        ///<param name="enabled">Informuje czy pozycja jest włączona/dostepna.</param>
        public ContextMenuItem(String name, NoParamFunction function, Keys shortcut, bool enabled)
        {
            Name = name;
            this.function = function;
            Shortcut = shortcut;
            State = enabled;
        }

        ///<summary>
        ///     Konstruktor.
        ///     Funkcja na wejściu nie przyjmuje żadnego parametru.
        ///</summary>
        ///<param name="name">Nazwa.</param>
        ///<param name="function">Funkcja.</param>
        ///<param name="shortcut">Skrót klawiszowy.</param>
        ///<param name="enabled">Informuje czy pozycja jest włączona/dostepna.</param>
        ///<param name="icon">Ikona.</param>
        public ContextMenuItem(String name, NoParamFunction function, Keys shortcut, bool enabled, ContextMenuItemIcon icon)
        {
            Name = name;
            this.function = function;
            Shortcut = shortcut;
            State = enabled;
            Icon = icon;
        }

        ///<summary>
        ///     Konstruktor.
        ///     Funkcja na wejściu przyjmuje obiekt.
        ///</summary>
        ///<param name="name">Nazwa.</param>
        ///<param name="function">Funkcja.</param>
        ///<param name="data">Obiekt przkazywany na wejście funkcji.</param>
        public ContextMenuItem(String name, SingleParamFunction function, object data)
        {
            Name = name;
            // This explicitly clears the no-parameter delegate, so Execute will always use
            // functionObj for this item.
            this.function = null;
            functionObj = function;
            this.data = data;
            Shortcut = Keys.None;
        }

        ///<summary>
        ///     Konstruktor.
        ///     Funkcja na wejściu przyjmuje obiekt.
        ///</summary>
        ///<param name="name">Nazwa.</param>
        ///<param name="function">Funkcja.</param>
        ///<param name="data">Obiekt przkazywany na wejście funkcji.</param>
        ///<param name="shortcut">Skrót klawiszowy.</param>
        public ContextMenuItem(String name, SingleParamFunction function, object data, Keys shortcut)
        {
            Name = name;
            this.function = null;
            functionObj = function;
            this.data = data;
            Shortcut = shortcut;
        }

        ///<summary>
        ///     Konstruktor.
        ///     Funkcja na wejściu przyjmuje obiekt.
        ///</summary>
        ///<param name="name">Nazwa.</param>
        ///<param name="function">Funkcja.</param>
        ///<param name="data">Obiekt przkazywany na wejście funkcji.</param>
        ///<param name="shortcut">Skrót klawiszowy.</param>
        ///<param name="icon">Ikona.</param>
        public ContextMenuItem(String name, SingleParamFunction function, object data,
            Keys shortcut, bool state, ContextMenuItemIcon icon)
        {
            Name = name;
            this.function = null;
            functionObj = function;
            this.data = data;
            Shortcut = shortcut;
            State = state;
            Icon = icon;
        }

        /// <summary>
        /// This constructor creates an item with a name and no action, so Execute on it has no
        /// effect. The data and both delegates are left null.
        /// </summary>
        public ContextMenuItem(String name)
        {
            Name = name;
            function = null;
            functionObj = null;
            data = null;
            Shortcut = Keys.None;
        }

        #region Funkcje

        public void Execute()
        {
            // The no-parameter delegate wins when both are set. The data constructors clear it, so
            // only one is ever set. An item built with the name-only constructor, or with a null
            // delegate, does nothing when executed.
            if (function != null) {
                function();
            } else if (functionObj != null) {
                // The data is passed even when it is null. The delegate has to handle a null
                // argument itself.
                functionObj(data);
            }
        }

        #endregion
    }
}
