using stdole;

namespace Priberex.Merced.OutlookShell
{
    /// <summary>
    /// Callback set that the backing add-in's ribbon object provides and this proxy forwards ribbon
    /// events to.
    /// </summary>
    public interface IRibbonExtensibilityImpl
    {
        /// <summary>
        /// Loads the image associated with the control (context of GetImage attribute must be an attribute in the Custom UI xml definition) and returns it
        /// </summary>
        IPictureDisp OnGetRibbonButtonImage(Microsoft.Office.Core.IRibbonControl control);

        /// <summary>
        /// The callback that handles toggle button click events.  This code effects a button press
        /// behavior for the toggle button.
        /// </summary>
        void OnToggleRibbonButtonClick(Microsoft.Office.Core.IRibbonControl control, bool isPressed);

        /// <summary>
        /// Returns whether the toggle button is pressed.
        /// </summary>
        bool IsRibbonButtonPressed(Microsoft.Office.Core.IRibbonControl control);

        /// <summary>
        /// The callback that handles button click events.
        /// </summary>
        void OnRibbonButtonClick(Microsoft.Office.Core.IRibbonControl control);
    }

    /// <summary>
    /// Implemented by the backing add-in so the proxy can get the ribbon object that handles the
    /// callbacks.
    /// </summary>
    public interface IRibbonExtensibilityLoader
    {
        /// <summary>
        /// Caches the IRibbonUI instance, so we can invoke callbacks
        /// </summary>
        /// <returns> the custom ribbon </returns>
        IRibbonExtensibilityImpl OnRibbonLoad(Microsoft.Office.Core.IRibbonUI ribbon);
    }

}
