/*
 * A list view row that wraps a Model.Item. It passes on the item's state image, badge image and
 * subitem count, returning null or 0 when there is no item. It also holds the preview text, a
 * highlight flag and one character-range array per subitem, stored in the order they are added.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Core = Priberex.Merced.Outlook.Core;
using Model = Priberex.Merced.Outlook.Model;
using Ui = Priberex.Merced.Outlook.Ui;

namespace Priberex.Merced.Outlook.Ui.Controls
{
	public class ListViewItemEx : ListViewItem
	{
		#region Constructors

		/// <summary>
		/// The range list exists only when there is an item, and is sized by its subitem count;
		/// without an item, added ranges are ignored.
		/// </summary>
		private ListViewItemEx(Model.Item item)
		{
			_item = item;
			if (item != null)
			{
				_subItemRanges = new List<CharacterRange[]>(item.SubItemCount);
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Calls GetPreviewText on the item, so the item must not be null here even though the
		/// constructor allows null.
		/// </summary>
		public static ListViewItemEx CreateFromItem(Model.Item item)
		{
			var lvi = new ListViewItemEx(item)
			{
				PreviewText = item.GetPreviewText()
			};
			return lvi;
		}

		#endregion

		#region Public properties

		public Model.Item Item
		{
			get { return _item; }
		}

		public Image StateImage
		{
			get { return Item != null ? Item.StateImage : null; }
		}

		public Image BadgeImage
		{
			get { return Item != null ? Item.BadgeImage : null; }
		}

		public int SubItemCount
		{
			get { return Item != null ? Item.SubItemCount : 0; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// The position in the list is the subitem index, so ranges must be added in subitem order.
		/// </summary>
		public void AddSubItemCharacterRange(CharacterRange[] range)
		{
			if (_subItemRanges != null)
			{
				_subItemRanges.Add(range);
			}
		}

		/// <summary>
		/// Returns null when there is no list or the index is past the end. For example, with 2
		/// ranges added, index 2 gives null.
		/// </summary>
		public CharacterRange[] GetSubItemCharacterRange(int index)
		{
			CharacterRange[] range = null;
			if ((_subItemRanges != null) && (_subItemRanges.Count > index))
			{
				range = _subItemRanges[index];
			}
			return range;
		}

		#endregion

		#region Public Properties

		public bool Highlighted
		{
			get { return _highlighted; }
			set
			{
				_highlighted = value;
			}
		}

		public string PreviewText
		{
			get
			{
				return _previewText;
			}
			set
			{
				_previewText = value;
			}
		}

		#endregion
		#region Private fields

		private string _previewText = string.Empty;
		private Model.Item _item;
		private bool _highlighted;
		private List<CharacterRange[]> _subItemRanges;

		#endregion
	}
}
