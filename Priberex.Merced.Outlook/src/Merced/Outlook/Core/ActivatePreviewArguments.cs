using System.Drawing;
using Priberex.Merced.Outlook.Model;
namespace Priberex.Merced.Outlook.Core
{
	/// <summary>
	/// Options passed along when opening a preview; all members are optional and settable after
	/// construction.
	/// </summary>
	public class ActivatePreviewArguments
	{
		/// <summary>
		/// The item which triggers to show this preview.
		/// For instance, if the user had clicked call-to-action "Learn more" on conversation preview,
		/// then the InitiatingItem of the preview of MessageItem will be ConversationItem instance.
		/// </summary>
		public Item InitiatingItem { get; set; }
		/// <summary>
		/// The absolute location of the activation trigger
		/// </summary>
		public Point Location { get; set; }
		/// <summary>
		/// The text to be highlighted, may be empty or null
		/// </summary>
		public string TextToHighlight { get; set; }
		/// <summary>
		/// Should the entity cloud be shown immediately
		/// </summary>
		public bool ShowEntityCloud { get; set; }
		
	}
}
