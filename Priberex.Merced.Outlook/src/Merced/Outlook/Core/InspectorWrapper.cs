/*
 * Connects one Outlook inspector window to the add-in's custom sidebar UI. The constructor reads
 * the window handle, stores the inspector and context, and attaches handlers for the dispatcher's
 * SidebarEnabling event and the inspector's Activate and Close events. On the first Activate the
 * wrapper builds an OutlookUiExpander. For a mail item with an entry ID, it also builds an
 * OutlookInspectorUiController, hands it to the expander's panel and activates it. Close is only
 * forwarded to the event dispatcher. Dispose detaches the handlers, disposes the expander and
 * controller, and releases the COM references.
 */
using System;
using Microsoft.Office.Interop.Outlook;
using System.Runtime.CompilerServices;
using Priberex.Merced.Utilities;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Ui.Core;


namespace Priberex.Merced.Outlook.Core
{
    /// <summary>
    /// Wraps the Microsoft Outlook Inspector class. 
    /// </summary>
    public partial class InspectorWrapper : IDisposable
    {
        /// <summary>
        /// Passed to the expander's SetWidthAdjustment, together with false, when the custom UI is
        /// built.
        /// </summary>
        private const int WIDTH_ADJUSTMENT = 8;

        private ApplicationContext _context;
        private Inspector _inspector;
        private InspectorEvents_Event _inspectorEvents;
        private bool _expandSidebar;

        private OutlookUiExpander _outlookUiExpander;
        private OutlookInspectorUiController _controller;

        private EventDispatcher.SidebarEnablingHandler _sidebarEnablingHandler;
        private InspectorEvents_ActivateEventHandler _inspectorActivatedHandler;
        private InspectorEvents_CloseEventHandler _inspectorClosedHandler;

        /// <summary>
        /// Set to false on the first Activate, so ShowCustomUi runs at most once per wrapper.
        /// </summary>
        bool _firstActivation = true;

        /// <summary>
        /// Built once in the constructor from Id, so every log scope of this wrapper names the same
        /// inspector.
        /// </summary>
        private readonly string InspectorIdLogString;

        #region Constructor/Initialization/Cleanup

        public InspectorWrapper( Inspector inspector, ApplicationContext context, bool expandSidebar )
        {
            Id = Guid.NewGuid();
            InspectorIdLogString = string.Format( "Inspector.Id = {0}", Id );
            // An inspector that does not expose IOleWindow leaves WindowHandle as IntPtr.Zero.
            var oleWindow = inspector as Utilities.IOleWindow;
            IntPtr wh = IntPtr.Zero;
            if( oleWindow != null )
            {
                oleWindow.GetWindow( out wh );
            }
            WindowHandle = wh;

            using( LogMethodCheckPointScope.Create( InspectorIdLogString ) )
            {
                _inspector = inspector;
                _inspectorEvents = inspector as InspectorEvents_Event;

                _context = context;
                _expandSidebar = expandSidebar;
                // Runs last, after _context and _inspectorEvents are set, because
                // SubscribeToEvents dereferences both.
                this.SubscribeToEvents();
            }
        }

        /// <remarks>
        /// Caller has to avoid calling methods on this object after this method. 
        /// </remarks>
        public void Dispose()
        {
            using( LogMethodCheckPointScope.Create( InspectorIdLogString ) )
            {
                // Handlers are detached first, while _context and _inspectorEvents are still set.
                // UnsubscribeFromEvents uses both, so running it after they are nulled would
                // throw.
                this.UnsubscribeFromEvents();

                if( _outlookUiExpander != null )
                {
                    _outlookUiExpander.Dispose();
                    _outlookUiExpander = null;
                }

                if( _controller != null )
                {
                    _controller.Dispose();
                    _controller = null;
                }

                this._context = null;

                if( _inspectorEvents != null )
                {
                    // The events interface is released before the inspector it was cast from.
                    OutlookUtilities.ReleaseAllOutstandingReferencesOnComObject( _inspectorEvents );
                    _inspectorEvents = null;
                }

                if( _inspector != null )
                {
                    OutlookUtilities.ReleaseAllOutstandingReferencesOnComObject( _inspector );
                    _inspector = null;
                }
            }
        }

        #endregion


        public Inspector Inspector
        {
            get { return _inspector; }
        }

        public ApplicationContext Context
        {
            get { return _context; }
        }

        public OutlookUiExpander OutlookUiExpander
        {
            get { return this._outlookUiExpander; }
            private set { this._outlookUiExpander = value; }
        }

        private void ShowCustomUi( ViewActivatedEventArgs arguments )
        {
            using( LogMethodCheckPointScope.Create() )
            {
                // The expander is created even when no controller follows. For an item that is not
                // a valid MailItem or has an empty EntryID, Initialize and ShowCustomUi are never
                // called and Controller stays null.
                _outlookUiExpander = new OutlookUiExpander( Context, arguments );
                _outlookUiExpander.SetWidthAdjustment( WIDTH_ADJUSTMENT, false );

                
                var mail = this._inspector.CurrentItem as MailItem;
                // IsValid is checked before EntryID is read. A non-mail item or an invalid one
                // yields the empty string and skips the block below.
                string entryId = mail != null && mail.IsValid() ? mail.EntryID : string.Empty;
                if( !string.IsNullOrEmpty( entryId ) )
                {
                    _controller = new OutlookInspectorUiController( this, entryId );
                    // The controller is attached to the panel before the expander is initialized
                    // and shown. It is activated only after the panel's Expanded state is set from
                    // the constructor's expandSidebar flag.
                    _outlookUiExpander.ExpanderPanel.Controller = _controller;

                    // The expander is positioned using two window handles the utilities find for
                    // this inspector: a parent and a sibling.
                    IntPtr windowHandle = OutlookUtilities.FindOutlookInspectorParentWindow( this.Inspector );
                    IntPtr inspectorSiblingWindow = OutlookUtilities.FindOutlookInspectorSiblingWindow( this.Inspector );
                    _outlookUiExpander.Initialize( windowHandle, inspectorSiblingWindow );

                    _outlookUiExpander.ShowCustomUi();
                    _outlookUiExpander.ExpanderPanel.Expanded = _expandSidebar;

                    _controller.Activate( arguments );
                }
            }
        }

        #region Event Handling

        /// <summary>
        /// A new random value per wrapper, used here only to build the log string.
        /// </summary>
        private Guid Id { get; set; }

        public OutlookInspectorUiController Controller
        {
            get { return this._controller; }
        }

        public IntPtr WindowHandle { get; private set; }

        private void SubscribeToEvents()
        {
            // The handler fields are cleared and refilled by InitializeEventHandlers. The same
            // stored delegates are attached here and removed in UnsubscribeFromEvents.
            this.UnInitializeEventHandlers();
            this.InitializeEventHandlers();

            this._context.EventDispatcher.SidebarEnabling += this._sidebarEnablingHandler;
            this._inspectorEvents.Activate += this._inspectorActivatedHandler;
            this._inspectorEvents.Close += this._inspectorClosedHandler;
        }

        private void UnsubscribeFromEvents()
        {
            // Removal must come before UnInitializeEventHandlers: once the fields are null, -=
            // with null removes nothing and the handlers would stay attached.
            this._context.EventDispatcher.SidebarEnabling -= this._sidebarEnablingHandler;
            this._inspectorEvents.Activate -= this._inspectorActivatedHandler;
            this._inspectorEvents.Close -= this._inspectorClosedHandler;

            this.UnInitializeEventHandlers();
        }

        private void UnInitializeEventHandlers()
        {
            this._sidebarEnablingHandler = null;
            this._inspectorActivatedHandler = null;
            this._inspectorClosedHandler = null;
        }

        /// <summary>
        /// The first activation builds the expander; before that OutlookUiExpander is null.
        /// </summary>
        private void OnSidebarEnabling( bool enable )
        {
            using( LogMethodInfoScope.Create( InspectorIdLogString ) )
            {
                // A request that arrives before the first activation is dropped, not remembered
                // for later.
                if( this.OutlookUiExpander != null )
                {
                    this.OutlookUiExpander.ShowSidebar( enable );
                }
            }
        }

        private void OnInspectorActivated()
        {
            using( var scope = LogMethodInfoScope.Create( InspectorIdLogString ) )
            {
                LogUtilities.LogMethodInfo( string.Format( "FirstActivation = {0}", _firstActivation ) );

                // Unsubscribe the event to avoid multiple invokation of the Activate event handler
                this._inspectorEvents.Activate -= this._inspectorActivatedHandler;

                // Because the Activate handler is removed above, later activations no longer reach
                // here. Removing it again in UnsubscribeFromEvents does nothing.
                if( _firstActivation )
                {
                    _firstActivation = false;

                    // The sidebar always refreshes first upon open (if enabled), regardless of whether it
                    // will promote later
                    var arguments = new ViewActivatedEventArgs
                    {
                        Source = this,
                        SourceType = EventSourceType.OutlookInspectorActivated,
                        ActivatedManually = false
                    };

                    this.ShowCustomUi( arguments );
                }
            }
        }

        private void OnInspectorClosed()
        {
            using( LogMethodInfoScope.Create( InspectorIdLogString ) )
            {
                // The wrapper only notifies the dispatcher here and does not dispose itself.
                Context.EventDispatcher.NotifyInspectorClosed( this.Inspector );
            }
        }

        #endregion

    }
}
