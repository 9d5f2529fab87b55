namespace Priberex.Merced.Outlook
{
	partial class ThisAddIn
	{
		#region VSTO Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InternalStartup()
		{
			this.Startup += new System.EventHandler(this.ThisAddIn_Startup);
			this.Shutdown += new System.EventHandler(this.ThisAddIn_Shutdown);
		}
		
		#endregion
	}
}
