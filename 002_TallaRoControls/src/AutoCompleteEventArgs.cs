/*
 * Event-argument types for an autocomplete flow. A probe carries text and a position, and handlers
 * set the activator type and start index. An items request carries the same inputs and collects
 * candidate items. An accepting event carries an acceptor and lets handlers supply the accept
 * behavior.
 */
using System;

namespace TallaRo.Controls
{
    public class AutoCompleteProbeEventArgs
    {
        public string Text { get; }
        public int Position { get; }
        public AutoCompleteActivatorType Type { get; set; }
        public int StartIndex { get; set; }

        #region CTORS

        public AutoCompleteProbeEventArgs(string text, int position)
        {
            this.Text = text;
            this.Position = position;
            // With these defaults, a handler that changes nothing reports a deactivator starting
            // at the given position.
            this.StartIndex = position;
            this.Type = AutoCompleteActivatorType.Deactivator;
        }

        #endregion
    }

    public class AutoCompleteItemsRequestEventArgs : EventArgs
    {
        public string Text { get; }
        public int Position { get; }
        /// <summary>
        /// Items stays null until a handler assigns it.
        /// </summary>
        public AutoCompleteItem[] Items { get; set; }

        #region CTORS

        public AutoCompleteItemsRequestEventArgs(string text, int position)
        {
            this.Text = text;
            this.Position = position;
        }

        #endregion
    }

    public class AutoCompleteAcceptingEventArgs : EventArgs
    {
        public AutoCompleteAcceptor Acceptor { get; }
        /// <summary>
        /// Starts null until a handler assigns a behavior.
        /// </summary>
        public AutoCompleteAcceptHandler AcceptBehavior { get; set; }

        #region CTORS

        public AutoCompleteAcceptingEventArgs(AutoCompleteAcceptor acceptor)
        {
            this.Acceptor = acceptor;
        }

        #endregion
    }
}
