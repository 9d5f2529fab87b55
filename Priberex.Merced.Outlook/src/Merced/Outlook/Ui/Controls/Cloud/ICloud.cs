/*
 * Defines a cloud that holds items and tracks which of them are activated. Adding or activating an
 * item has a matching event, and each event handler receives the affected item.
 */
using System.Collections.Generic;

namespace Priberex.Merced.Outlook.Ui.Controls.Cloud
{
    public delegate void ItemAddedHandler(ICloudItem item);
    public delegate void ItemActivatedHandler(ICloudItem item);
    public delegate void ItemDeactivatedHandler(ICloudItem item);

    public interface ICloud
    {        
        event ItemActivatedHandler ItemActivated;
        event ItemDeactivatedHandler ItemDeactivated;
        event ItemAddedHandler ItemAdded;

        void Add(ICloudItem item);
        void Activate(ICloudItem item);

        IEnumerable<ICloudItem> Items { get; }
        IEnumerable<ICloudItem> ActivatedItems { get; }
    }
}
