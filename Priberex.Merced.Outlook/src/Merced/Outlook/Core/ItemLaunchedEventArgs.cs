/*
 * Event data that carries one Item to handlers of an item-launched event; the item is fixed once
 * the constructor has set it.
 */
using System;
using Priberex.Merced.Outlook.Model;

namespace Priberex.Merced.Outlook.Core
{
    public class ItemLaunchedEventArgs : EventArgs
    {
        public ItemLaunchedEventArgs(Item item)
        {
            this.Item = item;
        }

        public Item Item {get; private set;}
    }
}
