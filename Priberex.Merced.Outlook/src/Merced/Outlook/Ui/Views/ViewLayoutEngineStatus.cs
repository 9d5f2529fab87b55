/*
 * Maps each panel to its planned height during one layout pass; ViewLayoutEngine builds a new
 * instance for every Layout call, so planned heights never carry over.
 */
using System.Collections;
using Priberex.Merced.Outlook.Ui.Panels;

namespace Priberex.Merced.Outlook.Ui.Views
{
    class ViewLayoutEngineStatus
    {
        private Hashtable _panelSizes = new Hashtable();

        public ViewLayoutEngineStatus()
        {
        }

        public void SetPanelHeight(DataPanel panel, int height)
        {
            _panelSizes[panel] = new DataPanelLayoutStatus(height);
        }

        public int GetPanelHeight(DataPanel panel)
        {
            // A panel with no planned height reports its current Height, so sums over all visible
            // panels stay complete.
            var height = panel.Height;

            if (_panelSizes.ContainsKey(panel))
            {
                var status = _panelSizes[panel] as DataPanelLayoutStatus;
                if (status != null)
                {
                    height = status.Height;
                }
            }

            return height;
        }
    }
}
