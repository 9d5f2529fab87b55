/*
 * Connects a Cloud model to an ICloudView and an optional suggestion provider. It loads items into
 * the model and binds the view to it, forwards view events to the model, and routes search text to
 * the provider, whose callback returns the suggested items to the view.
 */
using System.Collections.Generic;

namespace Priberex.Merced.Outlook.Ui.Controls.Cloud
{
    public class CloudController : ICloudController
    {
        #region Instance Members

        #region Private

        private Cloud                   _cloud;
        private ICloudView              _view;
        private IItemSuggestionProvider _suggestionProvider;

        #endregion

        #endregion

        #region Construction

        public CloudController( Cloud cloud, ICloudView view, IItemSuggestionProvider suggestionProvider )
        {
            _cloud              = cloud;
            _view               = view;
            _suggestionProvider = suggestionProvider;

            // The view is bound to the cloud as soon as the controller exists; Display repeats
            // this after the items are reloaded.
            _view.Initialize( _cloud );
        }

        #endregion

        #region Methods

        #region ICloudController Members

        public void Display( IEnumerable<ICloudItem> items )
        {
            // The model is reloaded before the view is bound again, so the view is never handed
            // the model while it still holds the old items.
            _cloud.Initialize( items );

            _view.Initialize( _cloud );
        }

        public void Highlight( IEnumerable<ICloudItem> items )
        {
            _view.Highlight( items );
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// Passed as the callback to ProvideSuggestions; it hands the items to the view unchanged.
        /// </summary>
        void SuggestionsCallback( IEnumerable<ICloudItem> items )
        {
            _view.Suggest( items );
        }

        #endregion
                
        #region Events

        public void OnItemActivated( ICloudItem item )
        {
            _cloud.Activate( item );
        }

        public void OnItemSearched( string text )
        {
            // A null provider is allowed: search text is then ignored and no suggestions reach the
            // view.
            if( _suggestionProvider != null )
            {
                _suggestionProvider.ProvideSuggestions( text, SuggestionsCallback );
            }
        }

        public void OnItemAdded( ICloudItem item )
        {
            _cloud.Add( item );
        }

        #endregion

        #endregion
    }
}
