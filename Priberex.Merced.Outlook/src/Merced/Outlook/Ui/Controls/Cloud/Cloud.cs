/*
 * Keeps the cloud's items in their arrival order, plus a set of ids for the active ones.
 * Initialize and Add mark each incoming item active; Activate toggles an item by id and raises
 * ItemActivated or ItemDeactivated; ActivatedItems filters the list by the set.
 */
using System.Collections.Generic;
using System.Linq;

namespace Priberex.Merced.Outlook.Ui.Controls.Cloud
{
    /// <summary>
    /// The items of a cloud and which of them are active. An item is active when it comes in, as
    /// its control is shown; activating an active item deactivates it.
    /// </summary>
    public class Cloud : ICloud
    {
        private readonly List<ICloudItem> _items = new List<ICloudItem>();
        /// <summary>
        /// Activity is tracked by CloudItemId, so items that share an id are switched on and off
        /// together.
        /// </summary>
        private readonly HashSet<string> _activatedIds = new HashSet<string>();

        public event ItemActivatedHandler ItemActivated;
        public event ItemDeactivatedHandler ItemDeactivated;
        public event ItemAddedHandler ItemAdded;

        /// <summary>
        /// Replaces the items.
        /// </summary>
        public void Initialize(IEnumerable<ICloudItem> items)
        {
            // Unlike Add, Initialize raises no ItemAdded for the items it puts in.
            _items.Clear();
            _activatedIds.Clear();
            foreach (ICloudItem item in items)
            {
                _items.Add(item);
                _activatedIds.Add(item.CloudItemId);
            }
        }

        public void Add(ICloudItem item)
        {
            _items.Add(item);
            _activatedIds.Add(item.CloudItemId);
            if (ItemAdded != null)
            {
                ItemAdded(item);
            }
        }

        public void Activate(ICloudItem item)
        {
            // Remove returns true only for an active id, so one call both tests and deactivates: a
            // new item goes inactive on its first Activate and active again on the second.
            if (_activatedIds.Remove(item.CloudItemId))
            {
                if (ItemDeactivated != null)
                {
                    ItemDeactivated(item);
                }
            }
            else
            {
                _activatedIds.Add(item.CloudItemId);
                if (ItemActivated != null)
                {
                    ItemActivated(item);
                }
            }
        }

        public IEnumerable<ICloudItem> Items
        {
            get { return _items; }
        }

        public IEnumerable<ICloudItem> ActivatedItems
        {
            // Filtered lazily, so each enumeration reflects the set as it is at that moment.
            get { return _items.Where(item => _activatedIds.Contains(item.CloudItemId)); }
        }
    }
}
