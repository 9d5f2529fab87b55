/*
 * Supplies Outlook's ribbon with its XML and with callbacks for the add-in's buttons. GetCustomUI
 * returns the embedded ribbon XML only for the main explorer window. OnRibbonLoad keeps the
 * IRibbonUI so that later changes to the sidebar state can invalidate the show/hide buttons, which
 * makes Outlook call IsRibbonButtonPressed again. Button ids come in pairs, a plain id and one
 * ending in "Home", and each pair shares an image and an action. State is held in static fields,
 * so every instance shares the ribbon handle, the task pane and the pressed state.
 */
using System.IO;
using System.Reflection;
using Microsoft.Office.Core;
using Priberex.Merced.Outlook.Commands.Core;
using Priberex.Merced.Outlook.Commands.UI;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Dialogs;
using Priberex.Merced.Outlook.Utilities;
using stdole;

namespace Priberex.Merced.Outlook.Core
{
    public class MercedRibbon
        : IRibbonExtensibility, Priberex.Merced.OutlookShell.IRibbonExtensibilityImpl
    {
        #region Public Methods
        /// <summary>
        /// Wraps the static field, so setting it through one instance changes it for all.
        /// </summary>
        public IRibbonUI RibbonUI
        {
            get => _ribbonUI;
            set => _ribbonUI = value;
        }
        public string GetCustomUI(string ribbonID)
        {
            using (var sc = Priberex.Merced.Utilities.LogMethodInfoScope.Create(string.Format("RibbonID = {0}", ribbonID)))
            {
                // Other ribbon ids get an empty string, so no custom UI is supplied for those
                // windows.
                string ribbon = string.Empty;

                if(ribbonID == "Microsoft.Outlook.Explorer")
                {
                    try
                    {
                        // Only IOException is caught and reported here; the reader is closed only
                        // on the success path.
                        var reader = new StreamReader(RibbonXmlStream);
                        ribbon = reader.ReadToEnd();
                        reader.Close();
                    }
                    catch (IOException ex)
                    {

                        ExceptionHandler.HandleAndReport(ex);
                    }
                }


                return ribbon;
            }
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Opens a new stream on every access; the name must match the embedded resource's full
        /// manifest name.
        /// </summary>
        private static Stream RibbonXmlStream => Assembly.GetExecutingAssembly().GetManifestResourceStream("Priberex.Merced.Outlook.Ribbon.xml");

        #endregion
        #region Private members

        private static CustomTaskPane _prilatorCTP = null;
        private static IRibbonUI _ribbonUI = null;
        /// <summary>
        /// Starts true, so the toggle shows as pressed until the sidebar setting or a click changes
        /// it.
        /// </summary>
        private static bool _showHideButtonIsPressed = true;
        #endregion
        #region Public static methods
        public static CustomTaskPane PrilatorCTP
        {
            get
            {
                return _prilatorCTP;
            }
            set
            {
                _prilatorCTP = value;
            }
        }
        #endregion
        #region show hide sidebar button
        /// <summary>
        /// Both ids are invalidated so every copy of the toggle is queried again; before
        /// OnRibbonLoad has run, only the field changes, and Outlook reads it when the ribbon is
        /// first shown.
        /// </summary>
        public void SetShowHideButtonIsPressed(bool isSideBarEnabled)
        {
            _showHideButtonIsPressed = isSideBarEnabled;
            if(RibbonUI != null)
            {
                RibbonUI.InvalidateControl("buttonShowHide");
                RibbonUI.InvalidateControl("buttonShowHideHome");
            }
        }
        #endregion

        #region Outlook Ribbon callbacks
        public void OnRibbonLoad(IRibbonUI ribbonUI)
        {
            using (Priberex.Merced.Utilities.LogMethodInfoScope.Create())
            {
                _ribbonUI = ribbonUI;
            }
        }

        public IPictureDisp OnGetRibbonButtonImage(IRibbonControl control)
        {
            using (Priberex.Merced.Utilities.LogMethodInfoScope.Create(string.Format("control.Id = {0}",
                control.Id)))
            {
                IPictureDisp result = null;
                // Ids not listed here get null, so those controls show no image from this
                // callback.
                switch (control.Id)
                {
                    case "buttonShowHide":
                    case "buttonShowHideHome":
                        result = Assets.LogoLargeIcon.ToPictureDisp();
                        break;
                    case "buttonAbout":
                    case "buttonAboutHome":
                        result = Assets.AboutSmallIcon.ToPictureDisp();
                        break;
                    case "buttonSettings":
                    case "buttonSettingsHome":
                        result = Assets.SettingsSmallIcon.ToPictureDisp();
                        break;
                    case "buttonFeedback":
                    case "buttonFeedbackHome":
                        result = Assets.FeedbackLargeIcon.ToPictureDisp();
                        break;
                    case "buttonTellAFriend":
                    case "buttonTellAFriendHome":
                        result = Assets.TellAFriendSmallIcon.ToPictureDisp();
                        break;
                }
                return result;
            }
         }

        public void OnToggleRibbonButtonClick(IRibbonControl control, bool isPressed)
        {
            // The state is recorded before notifying, so a redraw triggered by the notification
            // already sees the new value.
            _showHideButtonIsPressed = isPressed;
            MercedAddIn.Context.EventDispatcher.NotifySidebarEnabling(isPressed);
        }

        /// <summary>
        /// Ignores which control is asking, so every toggle wired to this callback shows the same
        /// state.
        /// </summary>
        public bool IsRibbonButtonPressed(IRibbonControl control)
        {
            return _showHideButtonIsPressed;
        }

        public void OnRibbonButtonClick(IRibbonControl control)
        {
            using (Priberex.Merced.Utilities.LogMethodInfoScope.Create(string.Format("control.Id = {0}",
                control.Id)))
            {
                switch (control.Id)
                {
                    case "buttonAbout":
                    case "buttonAboutHome":
                        {
                            // Shown modally and disposed once it closes.
                            using (var box = new AboutBox())
                                box.ShowDialog();
                        }
                        break;
                    case "buttonSettings":
                    case "buttonSettingsHome":
                        {
                        // Runs the settings dialog through the command processor's queue rather
                        // than directly, and does nothing if the add-in context is not yet set.
                        if (MercedAddIn.Context != null)
                            {
                                var cmd = new ShowSettingsDialogCommand(MercedAddIn.Context);
                                MercedAddIn.Context.CommandProcessor.QueueItem(cmd);
                            }
                        }
                        break;
                    case "buttonFeedback":
                    case "buttonFeedbackHome":
                        {
                        // Opens a message addressed to the feedback address with the feedback
                        // subject, both taken from resources.
                        OutlookUtilities.SendEmail(
                                    Properties.Resources.FeedbackEmailAddress,
                                    Properties.Resources.FeedbackSubject );
                        }
                        break;
                    case "buttonTellAFriend":
                    case "buttonTellAFriendHome":
                        {
                            // No recipient is filled in; only the subject and body come from
                            // resources.
                            OutlookUtilities.SendEmail(string.Empty,
                                    Properties.Resources.TellAFriendSubject,
                                    Properties.Resources.TellAFriendBody);
                        }
                        break;

                }
        }
    }

        #endregion
    }
}
