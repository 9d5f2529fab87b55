/*
 * Turns a node kind into an English display label, singular or plural depending on the flag. Each
 * kind in the switch has its own pair of words. Any kind not listed falls back to "Item" or
 * "Items".
 */
namespace Priberex.Merced.Outlook.Model
{
	using Core = Priberex.Merced.Core;
	using Outlook = Priberex.Merced.Outlook;
	using Ui = Priberex.Merced.Outlook.Ui;
	using Controls = Priberex.Merced.Outlook.Ui.Controls;
	using Utilities = Priberex.Merced.Outlook.Utilities;

	public static class ItemUtilities
	{
		/// <summary>
		/// Example: (Person, true) gives "People", and (Document, false) gives "Attachment".
		/// </summary>
		public static string GetNodeKindString(Core.NodeKind nodeKind, bool plural)
		{
			string itemType;
			switch (nodeKind)
			{
			case Core.NodeKind.DateTime:
				itemType = plural ? "Dates" : "Date";
				break;
			case Core.NodeKind.Person:
				itemType = plural ? "People" : "Person";
				break;
			case Core.NodeKind.Url:
				itemType = plural ? "Links" : "Link";
				break;
			case Core.NodeKind.Topic:
				itemType = plural ? "Topics" : "Topic";
				break;
			case Core.NodeKind.StreetAddress:
				itemType = plural ? "Addresses" : "Address";
				break;
			case Core.NodeKind.Organization:
				itemType = plural ? "Organizations" : "Organization";
				break;
			// EmailMessage and NewsMessage share the same "Message" label.
			case Core.NodeKind.EmailMessage:
				itemType = plural ? "Messages" : "Message";
				break;
			// Documents are labelled as attachments, not documents.
			case Core.NodeKind.Document:
				itemType = plural ? "Attachments" : "Attachment";
				break;
			case Core.NodeKind.NewsMessage:
				itemType = plural ? "Messages" : "Message";
				break;
			case Core.NodeKind.EmailAppointment:
				itemType = plural ? "Appointments" : "Appointment";
				break;
			case Core.NodeKind.EmailConversation:
				itemType = plural ? "Conversations" : "Conversation";
				break;
			case Core.NodeKind.Signature:
				itemType = plural ? "Signatures" : "Signature";
				break;
			case Core.NodeKind.Abbreviation:
				itemType = plural ? "Abbreviations" : "Abbreviation";
				break;
			case Core.NodeKind.Location:
				itemType = plural ? "Locations" : "Location";
				break;
			case Core.NodeKind.ThreadDelimiter:
				// The only label made of two words; its plural changes just the last word.
				itemType = plural ? "Thread delimiters" : "Thread delimiter";
				break;
			case Core.NodeKind.CapitalizedSequence:
				itemType = plural ? "Sequences" : "Sequence";
				break;
			// Any kind not matched above, including ones added later, shows as a generic item.
			default:
				itemType = plural ? "Items" : "Item";
				break;
			}
			return itemType;
		}
	}
}
