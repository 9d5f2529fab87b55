/*
 * Declares a view that is bound to a Cloud, can be made read-only, and highlights or suggests sets
 * of items.
 */
using System.Collections.Generic;

namespace Priberex.Merced.Outlook.Ui.Controls.Cloud
{
    public interface ICloudView
    {
        void Initialize(Cloud cloud);

        bool ReadOnly { get; set; }
        
        void Highlight(IEnumerable<ICloudItem> items);
        void Suggest(IEnumerable<ICloudItem> items);
    }
}
