/*
 * Supplies suggestions for a text asynchronously by passing the resulting items to a callback.
 */
using System;
using System.Collections.Generic;

namespace Priberex.Merced.Outlook.Ui.Controls.Cloud
{
    public interface IItemSuggestionProvider
    {
        void ProvideSuggestions(string text, Action<IEnumerable<ICloudItem>> callback);
    }
}
