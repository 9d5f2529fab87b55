/*
 * Sidebar controller for a panel-hosted UI: its window handle is the parent panel's, and its
 * selected mail comes from the active explorer. SelectedMailItem rebuilds a light mail item from
 * SelectedEntryId on every read. ObjectValidator applies business rules and narrows the caller's
 * analysis flags. Process drives the mini-base controller through processing, queueing, list
 * extraction, progress reporting and optional diagnostics. AddReplyEntities copies reply data into
 * the application object one entry at a time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Utilities;
using Exception = System.Exception;
using Attachment = Microsoft.Office.Interop.Outlook.Attachment;

namespace Priberex.Merced.Outlook.Ui.Core
{
    public class OutlookSideBarController : SideBarController
    {
        private bool _initializeUiCalled;

        public OutlookSideBarController(PanelEx uiControl)
            : base(uiControl)
        {
            
        }

        /// <summary>
        /// IntPtr.Zero when the UI control's parent is not a WinForms Panel.
        /// </summary>
        public override IntPtr GetWindowHandle()
        {
            var panel = UiControl.Parent as System.Windows.Forms.Panel;
            return panel != null ? panel.Handle : IntPtr.Zero;
        }

        public override Redemption.RDOMail GetSelectedMailItem()
        {
            var explorer = Globals.ThisAddIn.Application.ActiveExplorer();
            return Utilities.OutlookUtilities.SelectedMailItem(explorer);
        }

        /// <summary>
        /// Each get calls CreateFromEntryId anew; both rule methods below read it once and keep the
        /// result.
        /// </summary>
        public Model.LightMailItem SelectedMailItem
        {
            get
            {
                return Model.LightMailItem.CreateFromEntryId(SelectedEntryId);
            }
        }

        protected override void ApplyStandardBusinessRulesOnMailItem()
        {
            var ov = ObjectValidator.CreateStandard(Context.SuppressionRulesData, Context.WhiteList);
            ov.ApplyBusinessRulesOnMailItem(SelectedMailItem);
        }

        /// <summary>
        /// The flags can only be switched off here. Example: analyzeBody true, both hide flags
        /// false and IndexBody non-null keeps it true; any hide flag true or null content makes it
        /// false. If the validator returns something other than an OutlookBusinessItem, both flags
        /// are left unchanged.
        /// </summary>
        protected override void ApplyStandardBusinessRulesOnCurrentMessage(ref bool analyzeAttachments, ref bool analyzeBody)
        {
            var ov = ObjectValidator.CreateMinimum(Context.SuppressionRulesData, Context.WhiteList);

            var obi = ov.BusinessRulesOnMailItem(SelectedMailItem);
            var obj = obi as OutlookBusinessItem;

            if (obj != null)
            {
                analyzeBody = analyzeBody & !obj.HideBodyEntities && !obj.HideBody && (!TextUtilities.IsNullContent(obj.IndexBody));
                analyzeAttachments = analyzeAttachments & !obj.HideAttachments && (!TextUtilities.IsNullContent(obj.IndexAttachment));
            }
        }

        /// <summary>
        /// Builds the light item from the base's _currentEntryId and returns, through om, the
        /// business item produced by enqueuing it.
        /// </summary>
        protected override void CreateCurrentItem(ref LightMailItem sm, ref OutlookBusinessItem om)
        {
            sm = new Model.LightMailItem();
            sm.LoadMailItem(_currentEntryId, false);
            om = _miniBaseController.EnqueueItem(Globals.ThisAddIn.m_MiniBase, Globals.Merced.Updater, sm);
        }

        /// <summary>
        /// Progress is reported as step 1 of 4 before the work and 4 of 4 after it, with no
        /// intermediate steps. The item is enqueued again after ProcessMail, and that return value
        /// is discarded. External information and diagnostics are loaded only when
        /// Globals.DiagnosticsOn is set.
        /// </summary>
        protected override void Process(LightMailItem sm, OutlookBusinessItem om)
        {
            SignifyWork(true);
            SignifyWorkProgress(SignifyWorkReportType.GroupProgress, 1, 4, LocalResources.DatabaseOperation_FindingRelatedMessages);

            _miniBaseController.ProcessMail(sm);

            _miniBaseController.EnqueueItem(Globals.ThisAddIn.m_MiniBase, Globals.Merced.Updater, sm);

            _miniBaseController.ExtractList("document", InformationStoreType.Document, 7);
            _miniBaseController.ExtractList("entity", InformationStoreType.Entity, 4);
            _miniBaseController.ExtractList("fact", InformationStoreType.Fact, 7);

            SignifyWorkProgress(SignifyWorkReportType.GroupProgress, 4, 4, LocalResources.DatabaseOperation_FindingRelatedMessages);

            if (Globals.DiagnosticsOn)
            {
                _miniBaseController.LoadExternalInformations();
                LogDiagnostics(om);
            }
        }

        #region Helper methods

        /// <summary>
        /// Utility function to add reply entities.
        /// </summary>
        protected void AddReplyEntities(IEnumerable<Priberex.Merced.Outlook.Db.ReplyData.ReplyEntityData> replies)
        {
            //Add Reply entities to Core data
            if (Globals.Merced == null)
            {
                // With no application object nothing is added; the error is logged and the method
                // returns.
                LogUtilities.LogError("OSBC:AddReplyEntities: Null Merced ptr!");
                return;
            }


            // replies must not be null, since the loop itself is outside the try. Each entry is
            // converted and added on its own, so one failure is logged and the rest still go
            // through.
            foreach (var rd in replies)
            {
                try
                {
                    var entity = new Datastructures.ReplyEntity(rd.Entity, rd.VText, rd.Context, rd.Uri, rd.SText,
                        rd.ReplyId, rd.ReplyHash);
                    Globals.Merced.AddReplyEntity(entity);
                }
                catch (Exception e)
                {
                    LogUtilities.LogError("AddReplyEntities could not add to core: " + e.Message);
                }
            }
        }

        #endregion


    }
}
