/*
 * Event arguments that carry one item, which only the constructor sets.
 */
using System;

namespace GUI.Models.SIP
{
    public sealed class GEventArgs<T> : EventArgs
    {
        public T Item { get; private set; }

        public GEventArgs(T item)
        {
            Item = item;
        }
    }
}
