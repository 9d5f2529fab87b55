/*
 * Handles the add-in's Startup and Shutdown events, which InternalStartup in the designer part of
 * this class attaches. Startup runs its setup calls in a fixed order, and Shutdown shuts down the
 * world object before stopping worker threads.
 */
using System;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.UpdateService.Client;
using Priberex.Merced.Utilities;
using Exception = System.Exception;
using Random = System.Random;

namespace Priberex.Merced.Outlook
{
	public partial class ThisAddIn
	{

		private void ThisAddIn_Startup(object sender, System.EventArgs e)
		{
            Priberex.Merced.Outlook.Rules.PageRedirection.EnglishUsStateAbbreviation();
            Application.World.Init();
            _appContext = new Priberex.Merced.Outlook.Core.ApplicationContext(this);
            _excelApp = Application.Excel.Instance.App();
            // The task queue is bound to the Excel instance obtained on the previous line, so
            // these two lines must stay in this order.
            _excelQueue = new Outlook.Application.Excel.ExcelAppTaskQueue(_excelApp);
            m_Merced = new Priberex.Merced.Outlook.Application.MercedApp(this);
		}

		private void ThisAddIn_Shutdown(object sender, System.EventArgs e)
		{
            Application.World.Shutdown();
            StopWorkerThreads();
		}
	}
}
