/*
 * Draws a WinForms ListView's rows itself through its DrawItem event, laying each row out from
 * RowHeight, an optional preview strip under the text and an ItemLayout that places sub-items side
 * by side, stacked, or on two lines. Row height comes from a one-pixel-wide SmallImageList whose
 * image height equals the wanted row height, taken from a static per-height cache, while the
 * visible item images come from the separate ImageList property and are drawn by hand. Mouse moves
 * go through HitTest2, which sets HoveredItem and ItemPreviewAreaHovered; their setters repaint
 * the whole control, and HoveredItem also raises HoveredItemChanged. Group header rectangles are
 * derived from item bounds and from header heights measured once on a throwaway instance. A mouse
 * down over the hovered item arms a drag that starts once the pointer leaves the system drag box.
 */
#region Namespace Imports

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Utilities;

#endregion

namespace Priberex.Merced.Outlook.Ui.Controls
{
  /// <summary>
  /// This class represents an extended list view control. We decided that it's easier to 
  /// define our own list view control that overrides the drawing behavior of .NET's list view 
  /// control than attempt to adapt our look to the functionality of the .NET list view control.
  /// </summary>
  public class ListViewEx : ListView
  {
    // Constants
    private const int BadgeWidth = 16;
    /// <summary>
    /// With no item state image, a badge spans 8 pixels either side of the text's left edge, and
    /// the text then moves right by BadgeWidth minus BadgeOverlap (16 − 6 = 10 pixels), which
    /// leaves a 2-pixel gap after the badge.
    /// </summary>
    private const int BadgeHeight = 16;
    private const int BadgeOverlap = 6;
    /// <summary>
    /// The badge is drawn 12 pixels below the row top, so it sits in the lower part of the item
    /// image rather than level with its top.
    /// </summary>
    private const int BadgeVerticalOffset = 12;
    /// <summary>
    /// The sub-item count is shown as "[n]", right-aligned inside a 30-pixel strip at the right end
    /// of the first column.
    /// </summary>
    private const string SubItemIndicatorFormat = "[{0}]";
    private const int SubItemIndicatorWidth = 30;
    /// <summary>
    /// Fixed width used only to shrink the usable client width in CalculateSubItemBounds when a
    /// vertical scroll bar is showing.
    /// </summary>
    private const int _scrollBarWidth = 16;
    private const int DefaultImageHeight = 16;
    /// <summary>
    /// Height of the preview strip. It is added to the row height only while ShowItemPreviews is
    /// on.
    /// </summary>
    private const int PreviewHeight = 14;
    private const string StaticStyleName = "ListView";
    /// <summary>
    /// Left inset of each column's text and of the preview strip, in pixels.
    /// </summary>
    private const int LeftMargin = 3;
    private const int TextTopMargin = 1;
    private const int ItemHighlightMargin = 0;
    /// <summary>
    /// Gap after the state image and after each column's text area.
    /// </summary>
    private const int DistanceBetweenColumns = 1;
    /// <summary>
    /// DistanceFromImage follows the item image, and DistanceBetweenRows is kept between the
    /// preview strip and the row bottom and is also taken off the text area height.
    /// </summary>
    private const int DistanceFromImage = 2;
    private const int DistanceBetweenRows = 2;

    // Private fields
    // We keep a cache of ImageLists because creating instances can cause memory leak
    // in .NET. To avoid repeatedly creating the same ImageList we cach 
    private static Dictionary<int, ImageList> __shadowImageListCache =
      new Dictionary<int, ImageList>();

    #region Events and Event Handlers

    public delegate void HoveredItemChangedHandler(ListViewItem item);
    /// <summary>
    /// Backing delegate for HoveredItemChanged. The accessors below change it only through
    /// Interlocked.CompareExchange.
    /// </summary>
    private HoveredItemChangedHandler HoveredItemChangedDelegate;
    public event HoveredItemChangedHandler HoveredItemChanged
    {
      add
      {
        // Lock-free subscribe: combine the new handler with the delegate just read, then store the
        // result only if the field still holds that delegate. If another thread changed it in
        // between, CompareExchange returns the newer delegate, and the loop retries with it so no
        // concurrent subscription is lost.
        HoveredItemChangedHandler current = HoveredItemChangedDelegate;
        HoveredItemChangedHandler handler;
        
        do
        {
          handler = current;

          HoveredItemChangedHandler combined = 
            (HoveredItemChangedHandler)System.Delegate.Combine(handler, value);
          
          current = System.Threading.Interlocked.CompareExchange(
            ref HoveredItemChangedDelegate, combined, handler);

        } while (current != handler);
      }
      remove
      {
        // Same retry loop as add, using Delegate.Remove. Removing a handler that was never added
        // leaves the invocation list as it was.
        HoveredItemChangedHandler current = HoveredItemChangedDelegate;
        HoveredItemChangedHandler handler;

        do
        {
          handler = current;

          HoveredItemChangedHandler removed =
            (HoveredItemChangedHandler)System.Delegate.Remove(handler, value);

          current = System.Threading.Interlocked.CompareExchange(
            ref HoveredItemChangedDelegate, removed, handler);

        } while (current != handler);
      }
    }
    #endregion

    /// <summary>
    /// Exposes the fixed 16-pixel scroll bar width subtracted from the layout width when a vertical
    /// scroll bar is present.
    /// </summary>
    public int ScrollBarWidth
    {
      get
      {
        return _scrollBarWidth;
      }
    }
    
    #region FirstGroupHeight
    /// <remarks>
    /// The height of the first group header in the ListView. This does not change unless the
    /// system font or display settings are different.
    /// </remarks>
    private static int FirstGroupHeight
    {
      get
      {
        // The first read measures the header heights on a throwaway control; every later read
        // returns the cached static value.
        InitializeGroupHeadersHeight();

        return __firstGroupHeight;
      }
    }
    #endregion

    #region DefaultGroupHeight
    /// <remarks>
    /// The height of subsequent group headers in the ListView. This does not change unless 
    /// the system font or display settings are different.
    /// </remarks>
    private static int DefaultGroupHeight
    {
      get
      {
        // Shares the one-time measurement with FirstGroupHeight, so either property can be read
        // first.
        InitializeGroupHeadersHeight();

        return __groupHeight;
      }
    }
    #endregion

    #region Private fields

    //setup the colors
    static readonly Color BackgroundGradientColorBegin =
      Color.FromArgb(0, 255, 255, 255);
    
    /// <summary>
    /// These defaults are replaced in the static constructor whenever the style sheet has a value
    /// under the "ListView" style name.
    /// </summary>
    static readonly Color BackgroundGradientColorEnd = 
      Color.FromArgb(255, 230, 230, 230);

    static readonly Color HighlightedFillColor = Color.FromArgb(255, 194, 217, 240);
    static readonly Color HighlightedBorderColor = Color.FromArgb(255, 251, 198, 65);

    static readonly Color HoveredFillColor = Color.FromArgb(255, 238, 238, 238);
    static readonly Color HoveredHighlightedFillColor = Color.FromArgb(255, 222, 222, 222);
    static readonly Color HoveredBorderColor = Color.FromArgb(255, 182, 182, 182);
    static readonly Color HoveredPreviewSeparatorColor = Color.FromArgb(255, 182, 182, 182);

    static readonly Color ItemSeparatorColor = Color.FromArgb(255, 210, 210, 210);
    static readonly Color ItemPreviewTextColor = Color.FromArgb(255, 92, 92, 92);

    /// <summary>
    /// The static constructor replaces this pen; this one supplies only the fallback color.
    /// </summary>
    static readonly Pen ImageBorderPen = new Pen( Color.FromArgb(125, 125, 125) );

    /// <summary>
    /// Created once in the static constructor and shared by every instance. Drawing code uses them
    /// directly and disposes only the brushes it creates per call.
    /// </summary>
    static readonly SolidBrush __defaultTextBrush;
    static readonly SolidBrush __itemPreviewBrush;
    static readonly SolidBrush __highlightedItemBrush;
    static readonly SolidBrush __hoveredItemBrush;
    static readonly SolidBrush __hoveredHighlightedItemBrush;

    /// <summary>
    /// Row indexes to repaint selectively. While it is non-empty, OnDrawItem skips every other row,
    /// and WndProc clears it after the paint pass that uses it.
    /// </summary>
    private readonly HashSet<int> _invalidatingItems = new HashSet<int>();
    static readonly Pen __itemSeparatorPen;
    /// <summary>
    /// While set, WndProc swallows background erases and turns a full paint into a repaint of the
    /// rows listed in _invalidatingItems.
    /// </summary>
    private bool _updating;

    /// <summary>
    /// Height of the text part of a row. The preview strip is added on top of this when the
    /// SmallImageList height is set.
    /// </summary>
    private int _rowHeight = DefaultImageHeight;
    private string _textToHighlight;
    private bool _showItemPreviews = false;
    private bool _showItemBadge = false;
    private bool _showSubItemCount = false;
    private bool _highlightHoveredImage = true;
    /// <summary>
    /// Images drawn beside column 0. Its only effect on row height is that null removes the
    /// height-giving SmallImageList.
    /// </summary>
    private ImageList _imageList = new ImageList();
    /// <summary>
    /// Cached result of PrepareGroupParams. It is rebuilt on the next GroupParams read after a
    /// paint or after RefreshGroupParams sets the flag below.
    /// </summary>
    private IEnumerable<GroupDrawParams> _groupsParams = new List<GroupDrawParams>();
    private bool _groupParamsRequireRefresh = true;
    /// <summary>
    /// Comes from the static cache and may be shared with other instances of the same row height,
    /// so Dispose only drops the reference.
    /// </summary>
    private ImageList _shadowImageList;
    private ListViewItemLayout _itemLayout;
    /// <summary>
    /// Compared by reference in the drawing code to pick the hover rendering.
    /// </summary>
    private ListViewItem _hoveredItem;
    private bool _isItemPreviewAreaHovered = false;
    
    /// <summary>
    /// Kept as fields so UnSubscribeFromEvents can remove the exact delegate instances that were
    /// added.
    /// </summary>
    private DrawListViewItemEventHandler _drawItemHandler;
    private EventHandler _gotFocusHandler;
    private EventHandler _mouseEnterHandler;
    private MouseEventHandler _mouseMoveHandler;
    private EventHandler _mouseLeaveHandler;

    #endregion

    /// <summary>
    /// Each color is looked up under "ListView" with its current value as the fallback. The brushes
    /// and the separator pen are built only after all lookups, so they use the styled colors and
    /// not the defaults.
    /// </summary>
    static ListViewEx()
    {
      // Allow the style sheet to override the default colors
      BackgroundGradientColorBegin = StyleManager.GetColor(StaticStyleName, "BackgroundGradientColorBegin", BackgroundGradientColorBegin);
      BackgroundGradientColorEnd = StyleManager.GetColor(StaticStyleName, "BackgroundGradientColorEnd", BackgroundGradientColorEnd);
      HighlightedFillColor = StyleManager.GetColor(StaticStyleName, "HighlightedFillColor", HighlightedFillColor);
      HighlightedBorderColor = StyleManager.GetColor(StaticStyleName, "HighlightedBorderColor", HighlightedBorderColor);
      HoveredFillColor = StyleManager.GetColor(StaticStyleName, "HoveredFillColor", HoveredFillColor);
      HoveredHighlightedFillColor = StyleManager.GetColor(StaticStyleName, "HoveredHighlightedFillColor", HoveredHighlightedFillColor);
      HoveredBorderColor = StyleManager.GetColor(StaticStyleName, "HoveredBorderColor", HoveredBorderColor);
      HoveredPreviewSeparatorColor = StyleManager.GetColor(StaticStyleName, "HoveredPreviewSeparatorColor", HoveredPreviewSeparatorColor);
      ItemSeparatorColor = StyleManager.GetColor(StaticStyleName, "ItemSeparatorColor", ItemSeparatorColor);
      ItemPreviewTextColor = StyleManager.GetColor(StaticStyleName, "ItemPreviewTextColor", ItemPreviewTextColor);
      ImageBorderPen = new Pen(StyleManager.GetColor(StaticStyleName, "ImageBorderColor", ImageBorderPen.Color));

      // Used only as the source of the black color for sub-items that follow the item style. The
      // text brush itself is created per call.
      __defaultTextBrush = new SolidBrush(Color.Black);
      __itemPreviewBrush = new SolidBrush(ItemPreviewTextColor);
      __highlightedItemBrush = new SolidBrush(HighlightedFillColor);
      __hoveredItemBrush = new SolidBrush(HoveredFillColor);
      __hoveredHighlightedItemBrush = new SolidBrush(HoveredHighlightedFillColor);
      __itemSeparatorPen = new Pen(ItemSeparatorColor);
    }

    /// <summary>
    /// Marks the given rectangle of the window as already valid, so Windows drops it from the
    /// pending update region and sends no paint for it.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    private static extern bool ValidateRect(IntPtr handle, ref RECT rect);

    /// <summary>
    /// The shadow list's image height becomes the full row height. For example, RowHeight 32 with
    /// previews on gives 32 + 14 = 46, so a 1×46 list is installed.
    /// </summary>
    private void UpdateItemsHeight()
    {
      var itemHeight = RowHeight + CalculatePreviewHeight();
      _shadowImageList = FindOrCreateImageList(itemHeight);
      UpdateSmallImageList();
    }

    /// <summary>
    /// The shadow list is installed only while ImageList is non-null. The visible images themselves
    /// are drawn from ImageList in OnDrawSubItem.
    /// </summary>
    private void UpdateSmallImageList()
    {
      SmallImageList = _imageList == null ? null : _shadowImageList;
    }

    #region FindOrCreateImageList(int rowHeight)
    /// <summary>
    /// Static and shared by all instances: the first control that asks for a height creates the
    /// list, and later ones reuse it. Nothing is ever removed from the cache.
    /// </summary>
    private static ImageList FindOrCreateImageList(int rowHeight)
    {
      ImageList imageList = null;

      // Try to find the ImageList, and if it doesn't exist, create a new instance

      if (!__shadowImageListCache.TryGetValue(rowHeight, out imageList))
      {
        // If the ImageList doesn't exist, then create one
        imageList = new ImageList();
        // One pixel wide, so the list adds height without taking noticeable width.
        imageList.ImageSize = new Size(1, rowHeight);

        // Add this new instance to the cache
        __shadowImageListCache.Add(rowHeight, imageList);
      }

      return imageList;
    }
    #endregion

    #region Constructor / Destructor / Dispose

    public ListViewEx()
    {
      // Enables double buffering, sizes rows through the shadow list and hooks the drawing and
      // mouse handlers before any item is added.
      InitializeComponent();

      IsSingleLine = false;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Removes the handlers first, so no draw or mouse callback reaches the control while it is
        // being torn down.
        UnSubscribeFromEvents();

        _shadowImageList = null;
        // Setting ImageList to null below also runs UpdateSmallImageList, which leaves
        // SmallImageList null as well.
        SmallImageList = null;
        ImageList = null;
      }

      base.Dispose(disposing);
    }
    #endregion

    public void ClearControl()
    {
      // The HoveredItem setter repaints and notifies only if the item actually changes, while the
      // preview-area flag is reset directly with no repaint of its own.
      HoveredItem = null;
      _isItemPreviewAreaHovered = false;
    }
    // The ListView.HitTest is not sufficient for ListViewEx
    // This one also reports whether the state image or the item image is hit
    public ListViewHitTestInfo HitTest2(System.Drawing.Point location)
    {
      // Mono's HitTest throws for a point above or left of the list; .NET's gives an empty hit outside it.
      ListViewHitTestInfo hitTestResult = ClientRectangle.Contains(location) ? HitTest(location)
        : new ListViewHitTestInfo(null, null, ListViewHitTestLocations.None);

      // For a hit on an item, the location is rebuilt as Label plus the StateImage and Image flags
      // whose computed rectangles contain the point. With a 16-pixel state image list and item X
      // of 0, a point at x = 10 gets StateImage, and points from x = 17 up to the image bounds'
      // right edge get Image.
      if (hitTestResult.Item != null)
      {
        ListViewItem item = hitTestResult.Item;
        ListViewItem.ListViewSubItem subItem = hitTestResult.SubItem;
        ListViewHitTestLocations hitTestLocation = ListViewHitTestLocations.Label;
        // An empty rectangle comes back when there is no StateImageList, and its Contains is
        // always false, so the flag is then never set.
        Rectangle stateImageBounds = CalculateStateImageBounds(hitTestResult.Item);
        var isHoveringOverStateImage = stateImageBounds.Contains(location);
        if (isHoveringOverStateImage)
          hitTestLocation = hitTestLocation | ListViewHitTestLocations.StateImage;

        Rectangle itemImageBounds = CalculateItemImageBounds(hitTestResult.Item);
        var isHoveringOverItemImage = itemImageBounds.Contains(location);
        if (isHoveringOverItemImage)
          hitTestLocation = hitTestLocation | ListViewHitTestLocations.Image;

        hitTestResult = new ListViewHitTestInfo(item, subItem, hitTestLocation);
      }

      return hitTestResult;
    }

    #region OnDrawItem
    private void OnDrawItem(object sender, DrawListViewItemEventArgs e)
    {
      // While a selective repaint is in progress, only rows listed in _invalidatingItems are
      // drawn. The rest keep their current pixels.
      if (_invalidatingItems.Count > 0 && 
        !_invalidatingItems.Contains(e.ItemIndex))
      {
        return;
      }

      // Later steps paint over earlier ones: the default background first, then the custom fill
      // and hover highlight, then each column's text from left to right, then the preview strip
      // and the overlay indicator on top.
      e.DrawBackground();

      DrawItemBackground(e);

      for (int columnIndex = 0; columnIndex < Columns.Count; columnIndex++)
        OnDrawSubItem(e.Graphics, e.Item, columnIndex);

      DrawItemPreview(e);
      DrawItemOverlay(e);
    }
    #endregion

    #region GroupParams
    /// <remarks>
    /// Gets the parameters for each group header.
    /// </remarks>
    internal IEnumerable<GroupDrawParams> GroupParams
    {
      get
      {
        // Computed lazily and cached. OnPaint marks the cache stale after every paint, because
        // item positions can move with any layout change.
        if (_groupParamsRequireRefresh)
        {
          _groupsParams = PrepareGroupParams();
          _groupParamsRequireRefresh = false;
        }
        return _groupsParams;
      }
    }
    #endregion

    #region PrepareGroupParams()
    /// <returns>
    /// An IEnumerable of the GroupDrawParams.
    /// </returns>
    private IEnumerable<GroupDrawParams> PrepareGroupParams()
    {
      // For each group the header rectangle sits just above its topmost item. If a group's item
      // tops are 31 and 48, the boundary is 30, and with a 31-pixel first header the rectangle is
      // Y = −1, height 31, spanning the client width.
      List<GroupDrawParams> paramsCollection = new List<GroupDrawParams>();

      // Shared across all groups, so after the loop LastGroupedItemIndex names the item with the
      // greatest top in the whole list. IsLastItem relies on it, and it is updated only when
      // GroupParams is rebuilt.
      var lastItemPosition = 0;
      foreach (ListViewGroup group in this.Groups)
      {
        var groupInfo = new GroupDrawParams();
        groupInfo.Name = group.Name;

        // lowBoundary is the y position of the group header in ListView coordinates.
        int lowBoundary = int.MaxValue;
        if (group.Items.Count > 0)
        {
          // Because the items are ordered, the lowest top in all of the group items
          // should be the top y for the group header.
          foreach (ListViewItem item in group.Items)
          {
            // One pixel above the item so the header meets the row's top border line.
            lowBoundary = Math.Min(lowBoundary, item.Bounds.Top - 1);
            if (item.Bounds.Top > lastItemPosition)
            {
              LastGroupedItemIndex = item.Index;
              lastItemPosition = item.Bounds.Top;
            }
          }
        }
        else // If the group is empty
        {
          // If the group is empty, it will be empty to the last implicit line.
          lowBoundary = FirstGroupHeight;
        }

        // An empty group gets a boundary equal to FirstGroupHeight, which places its rectangle at
        // Y = 0.
        Rectangle modelBounds =
         new Rectangle(
          0,
          lowBoundary - FirstGroupHeight,
          ClientRectangle.Width,
          FirstGroupHeight
         );

        groupInfo.Bounds = modelBounds;
        paramsCollection.Add(groupInfo);
      }
      return paramsCollection;
    }
    #endregion

    private Rectangle GetItemPreviewArea(ListViewItem item)
    {
      // Uses the item's whole bounds, including all sub-items.
      return GetItemPreviewArea(item, item.GetBounds(ItemBoundsPortion.Entire));
    }

    private Rectangle GetItemPreviewArea(ListViewItem item, Rectangle itemBounds)
    {
      // The preview area runs from x = 0 to the right edge of the item image bounds, over the
      // item's full height. With no ImageList those bounds are empty, so the area has zero width.
      Rectangle itemImageBounds = CalculateItemImageBounds(item);

      int indicatorWidth = itemImageBounds.Right;

      return new Rectangle(
        0,
        itemBounds.Top,
        indicatorWidth,
        itemBounds.Height);
    }

    private void DrawItemBackground(DrawListViewItemEventArgs e)
    {
      try
      {
        Graphics graphics = e.Graphics;

        // Get a pointer to the item and determine if it's highlighted (only used if enabled)

        ListViewItemEx item = e.Item as ListViewItemEx;
        // Only a ListViewItemEx can be highlighted. Any other item gives a null item here and is
        // treated as not highlighted.
        bool isHighlighted = (item != null && item.Highlighted);

        // Create a rectangle to draw the background in. We'll show the default selection if 
        // the control is not hovered over and (optionally) the item is highlighted.

        Rectangle itemRectangle;
        // Both variants end on the same bottom line. For bounds Top 20 and Height 47, the grouped
        // rectangle is Y 19, H 47 and the ungrouped one is Y 20, H 46, so the separator lands at y
        // = 66 in both cases.
        if (Groups.Count > 0)
        {
         itemRectangle = new Rectangle(
            0,
            e.Bounds.Top - 1,
            ClientRectangle.Width,
            e.Bounds.Height
          );
        }
        else
        {
          itemRectangle = new Rectangle(
            0,
            e.Bounds.Top,
            ClientRectangle.Width,
            e.Bounds.Height - 1
          );
        }

        // Fill the background

        Brush brush;
        // Multi-line rows get the ItemBackColorBegin-to-ItemBackColorEnd gradient; single-line
        // rows get a flat fill in ItemBackColorEnd.
        if (!IsSingleLine)
        {
          brush = CreateLinearGradientBrush(itemRectangle);
        }
        else
        {
          brush = new SolidBrush(ItemBackColorEnd);
        }

        // The brush is created for this call only, so it is disposed here. The shared static
        // brushes are not.
        using (brush)
        {
          graphics.FillRectangle(brush, itemRectangle);
        }

        // The hover test compares references with the cast item, so this branch runs when
        // _hoveredItem is the same reference as the item as a ListViewItemEx.
        if (object.ReferenceEquals(_hoveredItem, item))
        {
          Rectangle itemImageBounds = CalculateItemImageBounds(item);
          int indicatorWidth = itemImageBounds.Right;

          Rectangle backgroundRegion = itemRectangle;
          graphics.FillRectangle(__hoveredItemBrush, backgroundRegion);

          // The whole row first gets the light hover fill. The darker fill then marks either the
          // preview area, when the pointer is over the images, or the rest of the row to its
          // right.
          if (HighlightHoveredImage)
          {
            Rectangle itemRegion = GetItemPreviewArea(item);

            Rectangle highlightRegion;
            if (ItemPreviewAreaHovered)
            {
              highlightRegion = itemRegion;
            }
            else
            {
              // backgroundRegion.Left is 0, so the darker fill starts one pixel past the preview
              // area's right edge and runs to the row's right edge.
              highlightRegion = new Rectangle(
                indicatorWidth + 1 - backgroundRegion.Left,
                backgroundRegion.Top,
                backgroundRegion.Right - indicatorWidth,
                backgroundRegion.Height);
            }

            graphics.FillRectangle(__hoveredHighlightedItemBrush, highlightRegion);

            // The indicator sits one pixel in from the preview area's left edge, with its bottom
            // one pixel above the area's bottom.
            Point indicatorOrigin = new Point(
              itemRegion.Left + 1,
              itemRegion.Bottom - (Assets.Assets.PreviewIndicator.Height + 1));

            graphics.DrawImage(Assets.Assets.PreviewIndicator, indicatorOrigin);
          }
        }
        else if (isHighlighted)
        {
          graphics.FillRectangle(__highlightedItemBrush, itemRectangle);
        }

        // Draw the separator line

        if (!IsSingleLine && !IsLastItem(e))
        {
          // The line is drawn along the bottom of the fill rectangle. It is skipped for the last
          // item, so the list does not end with a separator.
          graphics.DrawLine(__itemSeparatorPen, itemRectangle.X, 
            itemRectangle.Y + itemRectangle.Height,
            itemRectangle.X + itemRectangle.Width, 
            itemRectangle.Y + itemRectangle.Height);
        }
      }
      catch (Exception exception)
      {
        // Any drawing failure is logged and not rethrown, so the row keeps whatever was drawn
        // before it and the remaining drawing steps still run.
        ReportingUtilities.ReportException(exception, Priberex.Reporting.ReportingMode.Log);
      }
    }

    private LinearGradientBrush CreateLinearGradientBrush(Rectangle itemRectangle)
    {
      // The gradient rectangle starts one pixel above the fill and is one pixel taller. For a fill
      // of Y 19, H 47, the brush spans Y 18, H 48.
      var rectLinearGradientBrush = new Rectangle(itemRectangle.X, itemRectangle.Y - 1, itemRectangle.Width, itemRectangle.Height + 1);
      return new LinearGradientBrush(rectLinearGradientBrush, ItemBackColorBegin, ItemBackColorEnd, GradientMode);
    }

    private bool IsLastItem(DrawListViewItemEventArgs drawListViewItemEventArgs)
    {
      // Without groups the last item is the one with the highest index. With groups it is the
      // lowest item on screen, as recorded by PrepareGroupParams.
      if (Groups.Count == 0)
      {
        return drawListViewItemEventArgs.ItemIndex == Items.Count - 1;
      }

      return drawListViewItemEventArgs.ItemIndex == LastGroupedItemIndex;
    }
    #region DrawItemOverlay(e)
    /// <summary>
    /// Draws the item overlay elements. This is used to draw the expand/collapse toggle icon.
    /// </summary>
    /// <param name="e">The DrawListViewItemEventArgs for painting.</param>
    private void DrawItemOverlay(DrawListViewItemEventArgs e)
    {
      try
      {
        ListViewItemEx itemEx = e.Item as ListViewItemEx;
        // Only the hovered row gets the overlay, and only while HighlightHoveredImage is on.
        if (!object.ReferenceEquals(_hoveredItem, itemEx) || !HighlightHoveredImage)
        {
          return;
        }

        Graphics graphics = e.Graphics;

        Rectangle itemRegion = GetItemPreviewArea(itemEx);

        Point indicatorOrigin = new Point(
          itemRegion.Left + 1,
          itemRegion.Bottom - (Assets.Assets.PreviewIndicator.Height + 1));

        // Redraws the indicator after the text, at the same place DrawItemBackground used, so text
        // cannot cover it. The hovered image variant is used while the pointer is over the preview
        // area.
        graphics.DrawImage(
          ItemPreviewAreaHovered
            ? Assets.Assets.PreviewIndicatorHovered
            : Assets.Assets.PreviewIndicator,
          indicatorOrigin);
      }
      catch (Exception exception)
      {
        ReportingUtilities.ReportException(exception, Priberex.Reporting.ReportingMode.Log);
      }
    }
    #endregion

    #region DrawItemPreview(e)
    /// <summary>
    /// Draws the preview area where we're showing the message body.
    /// </summary>
    /// <param name="e">The DrawListViewItemEventArgs for painting.</param>
    private void DrawItemPreview(DrawListViewItemEventArgs e)
    {
      try
      {
        // With previews off, rows have no preview strip at all, because CalculatePreviewHeight is
        // then 0.
        if (!ShowItemPreviews)
          return;

        ListViewItemEx item = e.Item as ListViewItemEx;

        Graphics graphics = e.Graphics;
        // The strip is PreviewHeight tall and ends DistanceBetweenRows above the row bottom. A row
        // whose bottom is at 66 gets a strip from y = 50 to 64, starting at x = 3.
        Rectangle previewRegion = new Rectangle(
          LeftMargin,
          e.Bounds.Bottom - (PreviewHeight + DistanceBetweenRows),
          ClientRectangle.Width - LeftMargin,
          PreviewHeight
        );

        var format = new StringFormat();
        format.Trimming = StringTrimming.EllipsisCharacter;
        
        graphics.SmoothingMode = SmoothingMode.None;
        graphics.PixelOffsetMode = PixelOffsetMode.None;

        // need special snippet formatting for virtual search results
        if (item != null && item.Item != null && item.Item.SearchSnippet != null && item.Item.SearchSnippet.ContentSnippet != null)
        {
          // Items with a search snippet content take their text and highlighted character ranges
          // from the snippet. TextToHighlight is not used for them.
          string previewText = item.Item.SearchSnippet.ContentSnippet.Text;

          if (!string.IsNullOrEmpty(previewText))
          {
            CharacterRange[] charRanges = QueryUtilities.ConvertToCharacterRanges(item.Item.SearchSnippet.ContentSnippet);
            GraphicsExtensions.DrawStringEx(graphics, previewText, e.Item.Font, __itemPreviewBrush, previewRegion, format, charRanges);
          }
        }
        else
        {
          // Other rows show PreviewText with TextToHighlight. A non-extended item or empty text
          // draws nothing.
          string previewText = item != null ? item.PreviewText : string.Empty;
          if (!string.IsNullOrEmpty(previewText))
          {
            GraphicsExtensions.DrawStringEx(graphics, previewText, e.Item.Font, __itemPreviewBrush, previewRegion, format, TextToHighlight);
          }
        }
      }
      catch (Exception exception)
      {
        ReportingUtilities.ReportException(exception, Priberex.Reporting.ReportingMode.Log);
      }
    }
    #endregion

    private void OnDrawSubItem(Graphics graphics, ListViewItem item, int columnIndex)
    {
      try
      {
        // The bounds depend on ItemLayout, but the images and badge below are drawn at x offsets
        // that do not include subItemBounds.X; only the text adds it.
        Rectangle subItemBounds = CalculateSubItemBounds(item, columnIndex);

        ListViewItem.ListViewSubItem subItem = item.SubItems[columnIndex];

        ListViewItemEx itemEx = item as ListViewItemEx;

        // left_margin accumulates the horizontal space taken before the text. With a 16-pixel
        // state image list and a 32-pixel image list it is 3 + 17 + 34 = 54, and 64 with the badge
        // gap.
        int totalH = subItemBounds.Y;
        int left_margin = LeftMargin;
        int right_count_width = 0;
        int textOffset = 0;

        // The space for the state image list is reserved whenever the list exists, even for an
        // item that shows no state image. An item's own StateImage takes precedence over the list
        // index.
        if (columnIndex == 0 && StateImageList != null)
        {
          if (itemEx != null && itemEx.StateImage != null)
          {
            Image image = itemEx.StateImage;

            // Drawing happens inside a lock on the Image instance, so it is serialized with any
            // other code that locks the same image.
            lock (image)
            {
              Rectangle rect = new Rectangle(left_margin, totalH, image.Width, image.Height);
              graphics.DrawImage(itemEx.StateImage, rect);
            }
          }
          else if (item.StateImageIndex >= 0)
          {
            StateImageList.Draw(graphics, left_margin, totalH,
                  StateImageList.ImageSize.Width, StateImageList.ImageSize.Height,
                  item.StateImageIndex);
          }

          // Reserving a fixed width keeps the text of every row aligned, whatever image each row
          // shows.
          left_margin += DistanceBetweenColumns + StateImageList.ImageSize.Width;
        }

        if (columnIndex == 0 && ImageList != null)
        {
          // Out-of-range or negative indexes draw nothing, but the image column's width is still
          // reserved below.
          if (item.ImageIndex >= 0 && item.ImageIndex < ImageList.Images.Count)
          {
            Image image = ImageList.Images[item.ImageIndex];

            lock (image)
            {
              // Centers the image in the text part of the row. A 32-pixel image in a RowHeight of
              // 40 starts 4 pixels down.
              int centerImage = (RowHeight - image.Height) / 2;
              Rectangle rect = new Rectangle(left_margin, totalH + centerImage, image.Width, image.Height);
              graphics.DrawImage(image, rect); 

              // Conversation, message and person items get a border around their image.
              if (itemEx != null && IsPersonPicture(itemEx.Item))
              {
                graphics.DrawRectangle(ImageBorderPen, rect);
              }
            }
          }

          left_margin += DistanceFromImage + ImageList.ImageSize.Width;
        }

        textOffset = 0;

        // The model item's state image goes right after the item image. textOffset keeps the wider
        // of it and the badge gap, so they share the same horizontal space.
        if (columnIndex == 0 && itemEx != null && itemEx.Item != null 
          && itemEx.Item.StateImage != null)
        {
          Image image = itemEx.Item.StateImage;

          lock (image)
          {
            graphics.DrawImage(image, left_margin, totalH, 
              image.Width, image.Height);

            textOffset = Math.Max(textOffset, image.Width);
          }
        }

        if (columnIndex == 0 && ShowItemBadge)
        {
          if (itemEx != null && itemEx.BadgeImage != null)
          {
            // any subitem badge indicators
            Image image = itemEx.BadgeImage;

            lock (image)
            {
              // The badge is centered on the current left edge, before textOffset is added, so it
              // straddles the image's right side.
              graphics.DrawImage(
                image,
                left_margin - BadgeWidth / 2,
                totalH + BadgeVerticalOffset,
                BadgeWidth,
                BadgeHeight);
            }
          }

          // The 10-pixel gap is reserved whenever badges are enabled, so text lines up in rows
          // with and without a badge.
          textOffset = Math.Max(textOffset, BadgeWidth - BadgeOverlap);
        }

        left_margin += textOffset;

        //choose brush
        SolidBrush sb = (!item.UseItemStyleForSubItems)
                ? new SolidBrush(subItem.ForeColor)
                : new SolidBrush(__defaultTextBrush.Color);

        using (sb)
        {
          graphics.SmoothingMode = SmoothingMode.None;
          graphics.PixelOffsetMode = PixelOffsetMode.None;

          //choose font
          Font font = columnIndex == 0 ? item.Font : subItem.Font;

          // The count is drawn first, so its measured width can be taken off the main text's
          // width.
          if (columnIndex == 0 && ShowSubItemCount && itemEx.SubItemCount > 0)
          {
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Far;
            format.Trimming = StringTrimming.None;
            // The strip's x is measured from the column's own width, placing it flush with the
            // column's right end.
            Rectangle rect = new Rectangle(
              subItemBounds.Width - SubItemIndicatorWidth - 1,
              totalH + 1,
              SubItemIndicatorWidth,
              subItemBounds.Height);

            var text = string.Format(SubItemIndicatorFormat, itemEx.SubItemCount);
            var sizeF = graphics.MeasureString(text, font, SubItemIndicatorWidth, format);

            graphics.DrawString(text, font, sb, rect, format);
            // Reserves the measured text width plus one pixel. For example, a count text 17.3
            // pixels wide reserves 19.
            right_count_width = 1 + (int)Math.Ceiling(sizeF.Width);
          }

          //choose text
          string text2 = columnIndex == 0 ? item.Text : subItem.Text;

          ColumnHeader columnHeader = Columns[columnIndex];
          
          StringFormat format2 = new StringFormat();
          format2.Alignment = HorizontalAlignmentToStringAlignment(columnHeader.TextAlign);
          format2.Trimming = StringTrimming.EllipsisCharacter;
          format2.FormatFlags = StringFormatFlags.LineLimit; //prevents text from slightly overflowing its container dimensions
          
          int x = left_margin + subItemBounds.X;
          int y = totalH + TextTopMargin;
          // The width subtracts the whole left_margin, including the image space, as well as the
          // gap and the count strip. A 200-pixel column with a left_margin of 54 and no count
          // leaves 145.
          int width = subItemBounds.Width - (left_margin + DistanceBetweenColumns + right_count_width);
          int height = subItemBounds.Height;

          RectangleF textRect = new RectangleF(x, y, width, height);

          var textRanges = itemEx.GetSubItemCharacterRange(columnIndex);
          
          // Per-column character ranges from the item take precedence over TextToHighlight.
          if (textRanges != null)
          {
            GraphicsExtensions.DrawStringEx(graphics, text2, font, sb, textRect, format2, textRanges);
          }
          else
          {
            GraphicsExtensions.DrawStringEx(graphics, text2, font, sb, textRect, format2, 
              TextToHighlight);
          }
        }
      }
      catch (Exception ex)
      {
        ReportingUtilities.ReportException(ex, Priberex.Reporting.ReportingMode.Log);
      }
    }

    #region Private methods

    private static bool IsPersonPicture(Item item)
    {
      return item is ConversationItem || item is MessageItem || item is PersonItem;
    }

    /// <summary>
    /// Maps column alignment to text alignment. Any value not listed falls back to Near, which is
    /// left-aligned.
    /// </summary>
    private static StringAlignment HorizontalAlignmentToStringAlignment(HorizontalAlignment horizontalAlignment)
    {
      switch (horizontalAlignment)
      {
        case HorizontalAlignment.Center:
          return StringAlignment.Center;
        case HorizontalAlignment.Left:
          return StringAlignment.Near;
        case HorizontalAlignment.Right:
          return StringAlignment.Far;

        default:
          return StringAlignment.Near;
      }
    }
    #endregion

    #region Public Properties

    /// <summary>
    /// Start color of the multi-line row gradient; ItemBackColorEnd is its end, and also the flat
    /// fill of single-line rows.
    /// </summary>
    public Color ItemBackColorBegin
    {
      get;
      set;
    }

    public Color ItemBackColorEnd
    {
      get;
      set;
    }

    /// <summary>
    /// Direction of the row gradient, passed straight to LinearGradientBrush.
    /// </summary>
    public System.Drawing.Drawing2D.LinearGradientMode GradientMode
    {
      get;
      set;
    }

    /// <summary>
    /// Coloring to give to highlighted text within the list
    /// </summary>
    public string TextToHighlight
    {
      private get
      {
        return _textToHighlight;
      }
      set
      {
        // Every assignment repaints at once, even if the value is unchanged.
        _textToHighlight = value;
        Refresh();
      }
    }

    /// <summary>
    /// Controls the item and subitem layout
    /// </summary>
    public ListViewItemLayout ItemLayout 
    {
      private get
      {
        return _itemLayout;
      }
      set
      {
        _itemLayout = value;
        Refresh();
      }
    }

    /// <summary>
    /// Controls display of the message preview
    /// </summary>
    public bool ShowItemPreviews
    {
      get
      {
        return _showItemPreviews;
      }
      set
      {
        _showItemPreviews = value;
        // Turning previews on or off changes the row height by PreviewHeight, so the shadow image
        // list is swapped before the repaint.
        UpdateItemsHeight();
        Refresh();
      }
    }

    /// <summary>
    /// Controls display of subitem badge indicators
    /// </summary>
    public bool ShowItemBadge
    {
      get
      {
        return _showItemBadge;
      }
      set
      {
        _showItemBadge = value;
        Refresh();
      }
    }

    /// <summary>
    /// Controls display of conversation subitem count
    /// </summary>
    public bool ShowSubItemCount
    {
      get
      {
        return _showSubItemCount;
      }
      set
      {
        _showSubItemCount = value;
        Refresh();
      }
    }

    /// <summary>
    /// Controls highlight effect over preview area
    /// </summary>
    public bool HighlightHoveredImage
    {
      private get
      {
        return _highlightHoveredImage;
      }
      set
      {
        _highlightHoveredImage = value;
        Refresh();
      }
    }

    /// <summary>
    /// Controls the height of each item area
    /// </summary>
    public int RowHeight
    {
      get
      {
        return _rowHeight;
      }
      set
      {
        _rowHeight = value;
        // Only the shadow list is swapped here; unlike the other setters, this one calls no
        // Refresh.
        UpdateItemsHeight();
      }
    }

    /// <summary>
    /// Controls the item and subitem layout. When IsSingleLine is true, the
    /// rendering will be a single item line as used in OneSearch, when false,
    /// each item will be rendered as in standard Outlook MessageItemListView.
    /// </summary>
    public bool IsSingleLine { private get; set; }

    /// <summary>
    /// Read at mouse down. When false, no drag is ever armed.
    /// </summary>
    public bool AllowDragItems { get; set; }

    /// <summary>
    /// Set by PrepareGroupParams. Without groups it is not used.
    /// </summary>
    private int LastGroupedItemIndex { get; set; }

    /// <summary>
    /// Controls the image to display for each item
    /// </summary>
    public ImageList ImageList
    {
      private get
      {
        return _imageList;
      }
      set
      {
        // Also decides whether the height-giving shadow list stays installed, so assigning null
        // changes row sizing too.
        _imageList = value;
        UpdateSmallImageList();
      }
    }

    /// <summary>
    /// The item visible under the mouse cursor
    /// </summary>
    public ListViewItem HoveredItem
    {
      get
      {
        return _hoveredItem;
      }
      set
      {
        // Assigning the same reference does nothing: no repaint and no HoveredItemChanged.
        if (object.ReferenceEquals(_hoveredItem, value))
        {
          return;
        }

        _hoveredItem = value;
        // Repaints before notifying, so listeners run after the new hover rendering is drawn.
        Refresh();

        // notify listeners
        OnHoveredItemChanged(_hoveredItem);
      }
    }

    public bool ItemPreviewAreaHovered
    {
      private get
      {
        return _isItemPreviewAreaHovered;
      }
      set
      {
        // Changes only on a real transition, which prevents a full repaint on every mouse move
        // inside the same area.
        if (_isItemPreviewAreaHovered == value)
        {
          return;
        }

        _isItemPreviewAreaHovered = value;
        Refresh();
      }
    }

    #endregion

    /// <summary>
    /// Control.Refresh invalidates and repaints at once, so every setter that calls this paints
    /// before it returns.
    /// </summary>
    public override void Refresh()
    {
      // Tell the framework to invalidate the entire control
      base.Refresh();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      // The stale flag is set after painting, so the next GroupParams read recomputes from the
      // positions just drawn.
      base.OnPaint(e);

      // Indicate that the group parameters are invalid because the list layout may have changed
      _groupParamsRequireRefresh = true;
    }

    protected override void WndProc(ref Message message)
    {
      // These message numbers are used only while _updating is set. Otherwise every message goes
      // straight to the base class.
      const int WM_ERASEBKGND = 0x0014;
      const uint WM_PAINT = 0x000F;

      bool isInvalidationPhase = false;

      if (_updating)
        switch (message.Msg)
        {
          case WM_ERASEBKGND:
            // Turning the erase into WM_NULL keeps the existing pixels, so rows not repainted do
            // not flash to the background color.
            message.Msg = 0x0000; // WM_NULL
            break;
          case (int)WM_PAINT:
            // The control's Left, Top, Right and Bottom are its position in the parent's client
            // coordinates. That rectangle is validated before only the pending rows are
            // invalidated again.
            RECT windowRect = GetWindowRECT();
            
            ValidateRect(this.Handle, ref windowRect);
            
            if (_invalidatingItems.Count > 0)
            {
              foreach (var index in _invalidatingItems)
              {
                // Each pending row's bounds are invalidated again, so the paint that follows
                // covers only those rows, and OnDrawItem draws only the listed indexes.
                this.Invalidate(Items[index].Bounds);
              }
            
              isInvalidationPhase = true;
            }
            break;
        }

      base.WndProc(ref message);

      if (isInvalidationPhase)
      {
        // The set is cleared only after the base class has handled the paint. Clearing it earlier
        // would let OnDrawItem draw every row during this same pass.
        _invalidatingItems.Clear();
      }
    }

    #region Private methods

    /// <summary>
    /// Width before the text that does not depend on the item: state image list plus gap, image
    /// list plus gap, and the 10-pixel badge gap. With 16- and 32-pixel lists and badges on, it is
    /// 17 + 34 + 10 = 61.
    /// </summary>
    private int CalculateTextHorizontalOffset()
    {
      int textOffset = 0;

      if (StateImageList != null)
          textOffset += DistanceBetweenColumns + StateImageList.ImageSize.Width;

      if (ImageList != null)
          textOffset += DistanceFromImage + ImageList.ImageSize.Width;

      int badgeImageWidth = 0;
      if (ShowItemBadge)
        badgeImageWidth = Math.Max(badgeImageWidth, BadgeWidth - BadgeOverlap);

      textOffset += badgeImageWidth;

      return textOffset;
    }

    private int CalculateColumnWidth(int columnIndex)
    {
      ColumnHeader column = Columns[columnIndex];
      int columnWidth = column.Width;
      // Columns of type ListViewColumnHeader are laid out by their PropertyWidth instead of the
      // header's Width.
      if (column is ListViewColumnHeader)
        columnWidth = (column as ListViewColumnHeader).PropertyWidth;

      return columnWidth;
    }

    /// <summary>
    /// Covers the first StateImageList-width pixels of the item across its full height. Without a
    /// state list the result is empty and never contains a point.
    /// </summary>
    private Rectangle CalculateStateImageBounds(ListViewItem item)
    {
      Rectangle stateImageBounds = new Rectangle();
      if (StateImageList != null)
      {
        Rectangle itemBounds = item.Bounds;

        stateImageBounds.X = itemBounds.X;
        stateImageBounds.Y = item.Bounds.Y;
        stateImageBounds.Width = StateImageList.ImageSize.Width;
        stateImageBounds.Height = item.Bounds.Height;
      }

      return stateImageBounds;
    }

    private Rectangle CalculateItemImageBounds(ListViewItem item)
    {
      Rectangle itemImageBounds = new Rectangle();
      int stateImageLeftOffset = 0;
      if (StateImageList != null)
        stateImageLeftOffset += DistanceBetweenColumns + StateImageList.ImageSize.Width;

      if (ImageList != null)
      {
        // Starts after the state image column. With a 16-pixel state list and item X of 0, it
        // starts at 17.
        itemImageBounds.X = item.Bounds.X + stateImageLeftOffset; 
        itemImageBounds.Y = item.Bounds.Y;
        
        // The image area reaches two pixels past the text offset. Continuing the example with an
        // offset of 61, the width is 61 + 2 − 17 = 46, so the right edge is at 63.
        var width = CalculateTextHorizontalOffset() + DistanceFromImage - itemImageBounds.X;
        itemImageBounds.Width = width;
        
        // The area spans the full row height, including the preview strip and borders, so hovering
        // anywhere below the image still counts as the image area.
        itemImageBounds.Height = CalculateEffectiveRowHeight();
      }
      return itemImageBounds;
    }

    private Rectangle CalculateSubItemBounds(ListViewItem item, int columnIndex)
    {
      Rectangle subItemBounds;
      Rectangle firstSubItemBounds = CalculateFirstSubItemBounds(item);
      if (columnIndex == 0)
        subItemBounds = firstSubItemBounds;
      else
      {
        Rectangle itemBounds = item.Bounds;
        itemBounds.Height = itemBounds.Height;

        int columnWidth = CalculateColumnWidth(columnIndex);
        // The usable width excludes the vertical scroll bar when one is shown, so the last column
        // does not run under it.
        int clientWidth = UiUtilities.HasVerticalScrollBar(this) ? Width - ScrollBarWidth : Width;

        // The height of the text lines: the row height less the preview strip and the row gap. A
        // 47-pixel row with previews gives 47 − 16 = 31.
        int combinedHeight = itemBounds.Height - (CalculatePreviewHeight() + DistanceBetweenRows);

        bool isLastColumn = columnIndex == Columns.Count - 1;

        int x = itemBounds.X;
        int y = itemBounds.Y;
        int width = columnWidth;
        int height = combinedHeight;
        switch (ItemLayout)
        {
          // Columns are placed side by side, each starting after the summed widths of the columns
          // before it. Column 2 with columns of 100 and 80 starts at x = 180.
          case ListViewItemLayout.Horizontal:
            {
              int additionalWidth = CalculateCombinedColumnWidth(0, columnIndex - 1);

              x = additionalWidth;
              y = itemBounds.Y;
              width = columnWidth;
              height = combinedHeight;
            }
            break;
          // Each column takes a horizontal band of equal height across the full width. With 31
          // pixels and 3 columns, each band is 10 pixels and column 2 starts 20 pixels down.
          case ListViewItemLayout.Vertical:
            {
              int rowHeight = combinedHeight / Columns.Count;
              int textHorizontalOffset = CalculateTextHorizontalOffset();

              x = itemBounds.X + textHorizontalOffset;
              y = itemBounds.Y + rowHeight * columnIndex;
              width = clientWidth;
              height = rowHeight;
            }
            break;
          // Column 0 fills the first line, and columns from 1 on share the second. Only column 1
          // is shifted by the text offset, and the last column takes what remains. With a
          // 300-pixel width and columns 1 and 2 of 100 and 80, column 3 starts at x = 180 and is
          // 120 wide.
          case ListViewItemLayout.HorizontalDoubleLine:
            int additionalXCoordinate = columnIndex == 1 ? CalculateTextHorizontalOffset() : 0;
            int widthOfColumnsAdded = CalculateCombinedColumnWidth(1, columnIndex - 1);
            int remainingWidth = clientWidth - widthOfColumnsAdded;
            
            int rowHeightLocal = combinedHeight / 2;

            x = itemBounds.X + (additionalXCoordinate + widthOfColumnsAdded);
            y = itemBounds.Y + rowHeightLocal;
            width = isLastColumn ?  remainingWidth : columnWidth;
            height = rowHeightLocal;
            break;
          // Column 0 keeps the left side, and the other columns stack in the right part. This
          // branch runs only for column indexes of 1 or more, so Columns.Count − 1 is at least 1.
          case ListViewItemLayout.VerticalDoubleColumn:
            {
              int firstSubItemWidth = firstSubItemBounds.Width;
              int rowHeight2 = combinedHeight / (Columns.Count - 1);

              x = itemBounds.X + firstSubItemWidth;
              y = itemBounds.Y + ((columnIndex - 1) * rowHeight2);
              width = clientWidth - firstSubItemWidth;
              height = rowHeight2;
            }
            break;
        }

        subItemBounds = new Rectangle(x, y, width, height);
      }
      return subItemBounds;
    }

    /// <summary>
    /// Column 0 always starts at the item's origin. Only its size depends on the layout: full width
    /// for the stacked and two-line layouts, its own column width otherwise.
    /// </summary>
    private Rectangle CalculateFirstSubItemBounds(ListViewItem item)
    {
      Rectangle itemBounds = item.Bounds;
      itemBounds.Height = itemBounds.Height;

      int columnWidth = CalculateColumnWidth(0);
      int combinedHeight = itemBounds.Height - (CalculatePreviewHeight() + DistanceBetweenRows);

      int x = itemBounds.X;
      int y = itemBounds.Y;
      int width = columnWidth;
      int height = combinedHeight;
      switch (ItemLayout)
      {
        case ListViewItemLayout.Horizontal:
          width = columnWidth;
          height = combinedHeight;
          break;
        case ListViewItemLayout.Vertical:
          Rectangle itemRect = ClientRectangle;
          width = itemRect.Width;
          height = combinedHeight / Columns.Count;
          break;
        case ListViewItemLayout.HorizontalDoubleLine:
          width = ClientRectangle.Width;
          height = combinedHeight / 2;
          break;
        case ListViewItemLayout.VerticalDoubleColumn:
          width = columnWidth;
          height = combinedHeight;
          break;
      }

      Rectangle subItemBounds = new Rectangle(x, y, width, height);

      return subItemBounds;
    }

    /// <summary>
    /// The range is inclusive. A last index below the first, as for column 1 in the two-line
    /// layout, sums nothing and gives 0.
    /// </summary>
    private int CalculateCombinedColumnWidth(int firstColumnIndex, int lastColumnIndex)
    {
      int combinedColumnWidth = 0;
      for (int columnIndex = firstColumnIndex; 
        columnIndex <= lastColumnIndex; 
        columnIndex++)
      {
        combinedColumnWidth += CalculateColumnWidth(columnIndex);
      }
      return combinedColumnWidth;
    }

    #endregion

    #region Event Handlers
    /// <summary>
    /// Clears the selection each time the control gains focus, whether by click or by keyboard.
    /// </summary>
    private void OnFocused(object sender, EventArgs e)
    {
      // Deselect all items
      SelectedItems.Clear();
    }
    #endregion

    #region Internal Methods

    /// <summary>
    /// The pixel height each row takes: the text height, the preview strip and a 1-pixel border,
    /// plus one more pixel when groups are shown. For example, 32 + 14 + 1 + 1 = 48.
    /// </summary>
    public int CalculateEffectiveRowHeight()
    {
      int effectiveRowHeight = RowHeight + CalculatePreviewHeight() + 1; // 1 pixel height added for bottom border

      if (Groups.Count > 0)
      {
        effectiveRowHeight += 1; // 1 pixel for group border bottom
      }

      return effectiveRowHeight;
    }

    /// <summary>
    /// Gets the height of the item preview area, or zero when previews are not shown.
    /// </summary>
    private int CalculatePreviewHeight() 
    {
      // Reads the field rather than ShowItemPreviews, so it gives the same answer during the
      // property's own setter.
      if (!_showItemPreviews)
        return 0;

      return PreviewHeight;
    }

    /// <summary>
    /// Calculates the maximum height the ListView needs to be so that it doesn't
    /// scroll. This isn't used everywhere since some controls have maximum heights
    /// per design. 
    /// </summary>
    public int CalculateMaximumHeight()
    {
      // Five grouped items at 48 pixels give 240, reduced to 239 below. Three groups with measured
      // headers of 31 and 44 give 31 + 88 = 119, reduced to 118, for a total of 357.
      int itemHeight = Items.Count * CalculateEffectiveRowHeight();       // here we use full height for items
      int groupHeight = 0;
      if (Groups.Count > 0)
        groupHeight += FirstGroupHeight;                                  // here we use group header height for grouping
      if (Groups.Count > 1)
      {
        groupHeight += (Groups.Count - 1) * DefaultGroupHeight; 
      }
      // The bottom pixel of the last item and of the group headers overlap, so one pixel is taken
      // off each total.
      if (Items.Count > 0)
        itemHeight--;                                                     // very bottom of items touches group header
      if (Groups.Count > 0)
        groupHeight--;

      var maximumHeight = itemHeight + groupHeight;
      return maximumHeight;
    }

    #endregion

    private RECT GetWindowRECT()
    {
      var rect = new RECT();
      rect.left = Left;
      rect.right = Right;
      rect.top = Top;
      rect.bottom = Bottom;

      return rect;
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();

      DoubleBuffered = true;

      UpdateItemsHeight();

      SmallImageList = _shadowImageList;

      SubscribeToEvents();

      this.ResumeLayout(false);
    }

    /// <summary>
    /// Set once the first measurement succeeds. It is static, so the measurement runs at most once
    /// per process.
    /// </summary>
    private static bool __headerSizeInitialized = false;

    #region InitializeListViewExHeadersHeight()
    /// <summary>
    /// Because the code is tightly coupled to the presentation elements and applied
    /// styles, we're computing the header group sizes from a fake instance. This
    /// should be pretty safe once the first instance of the object is created.
    /// </summary>
    private static int __firstGroupHeight = 31; // we're setting to default values to avoid another test on Equals check
    /// <summary>
    /// Default gap between groups, used only until the measurement has run.
    /// </summary>
    private static int __groupHeight = 44;

    private static void InitializeGroupHeadersHeight()
    {
      if (__headerSizeInitialized)
      {
        return;
      }

      // A throwaway control in details view, with no column header and two groups of one item
      // each. The first item's top is the first header's height, and the gap between the two items
      // is the height of every later header.
      ListViewEx list = new ListViewEx();
      list.HeaderStyle = ColumnHeaderStyle.None;
      list.View = View.Details;
      list.Columns.Add("Column1");

      ListViewGroup group1 = list.Groups.Add("Group1", "Group1");
      ListViewGroup group2 = list.Groups.Add("Group2", "Group2");

      ListViewItem item1 = list.Items.Add("Item 1");
      ListViewItem item2 = list.Items.Add("Item 2");

      item1.Group = group1;
      item2.Group = group2;

      Rectangle firstGroupBounds = item1.Bounds;
      Rectangle secondGroupBounds = item2.Bounds;

      // Because item 1 is the first line the top should be at the proper height.

      __firstGroupHeight = firstGroupBounds.Top;
      __groupHeight = secondGroupBounds.Top - firstGroupBounds.Bottom;
      // The flag is set before the throwaway control is disposed.
      __headerSizeInitialized = true;

      list.Dispose();
    }
    #endregion

    #region SubscribeToEvents()
    /// <remarks>
    /// Subscribes to certain events defined in the code-behind, such as the OnDrawItem method.
    /// </remarks>
    private void SubscribeToEvents()
    {
      _drawItemHandler = GenericUtilities.EventHandler<object, DrawListViewItemEventArgs>(OnDrawItem).Invoke;
      _gotFocusHandler = GenericUtilities.EventHandler<object, EventArgs>(OnFocused).Invoke;
      // This handler is the private (object, MouseEventArgs) method that tracks hover. The
      // protected OnMouseMove override handles dragging separately.
      _mouseMoveHandler = GenericUtilities.EventHandler<object, MouseEventArgs>(OnMouseMove).Invoke;
      _mouseLeaveHandler = GenericUtilities.EventHandler<object, EventArgs>(OnMouseLeave).Invoke;

      // DrawItem drives all row rendering. MouseEnter is added and removed through
      // _mouseEnterHandler, which this method never assigns.
      DrawItem += _drawItemHandler;
      GotFocus += _gotFocusHandler;
      MouseEnter += _mouseEnterHandler;
      MouseMove += _mouseMoveHandler;
      MouseLeave += _mouseLeaveHandler;
    }

    private void UnSubscribeFromEvents()
    {
      DrawItem -= _drawItemHandler;
      GotFocus -= _gotFocusHandler;
      MouseEnter -= _mouseEnterHandler;
      MouseMove -= _mouseMoveHandler;
      MouseLeave -= _mouseLeaveHandler;

      _drawItemHandler = null;
      _gotFocusHandler = null;
      _mouseEnterHandler = null;
      _mouseMoveHandler = null;
      _mouseLeaveHandler = null;
    }
    #endregion

    #region EventHandlers

    private void OnMouseLeave(object sender, EventArgs e)
    {
      // Re-evaluates from the real cursor position converted to client coordinates, rather than
      // assuming the pointer is outside.
      Point mouseLocation = Cursor.Position;
      mouseLocation = PointToClient(mouseLocation);

      UpdateHoveredItem(mouseLocation);
    }

    private void OnMouseMove(object sender, MouseEventArgs e)
    {
      UpdateHoveredItem(e.Location);
    }

    /// <summary>
    /// The preview area counts as hovered when the hit includes the StateImage or Image flags that
    /// HitTest2 adds.
    /// </summary>
    private static bool IsItemPreviewAreaHovered(ListViewHitTestInfo hitTestResult)
    {
      return (hitTestResult.Item != null &&
        (((int)hitTestResult.Location & (int)ListViewHitTestLocations.StateImage) > 0 ||
        ((int)hitTestResult.Location & (int)ListViewHitTestLocations.Image) > 0));
    }

    private void UpdateHoveredItem(Point location)
    {
      Rectangle controlBounds = new Rectangle(0, 0, Size.Width, Size.Height);

      // Outside the control only HoveredItem is cleared, so the preview-area flag keeps its last
      // value.
      if (ClientRectangle.Contains(location) && controlBounds.Contains(location))
      {
        ListViewHitTestInfo hitTestResult = HitTest2(location);
        HoveredItem = hitTestResult.Item;
        ItemPreviewAreaHovered = IsItemPreviewAreaHovered(hitTestResult);
      }
      else
      {
        HoveredItem = null;
      }
    }

    private void OnHoveredItemChanged(ListViewItem item)
    {
      // Raised from the HoveredItem setter after the repaint, with the new item, which is null
      // when nothing is hovered.
      if (HoveredItemChangedDelegate != null)
      {
        HoveredItemChangedDelegate(item);
      }
    }

    #endregion

    /// <summary>
    /// Allows forcing the refresh of group parameters externally, if needed.
    /// </summary>
    public void RefreshGroupParams()
    {
      // Marks the cached group rectangles stale. They are rebuilt on the next GroupParams read.
      _groupParamsRequireRefresh = true;
    }

    #region drag & drop support

    /// <summary>
    /// Set as a side effect of IsOnDraggableItem at mouse down, and used as the drag payload.
    /// </summary>
    protected Priberex.Merced.Outlook.Model.Item ItemToDrag { get; private set; }
    

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);

      // Arms a drag only over a draggable hovered item. Anywhere else the box is reset, so a later
      // move cannot start a drag.
      if (IsOnDraggableItem())
      {
        // Remember the point where the mouse down occurred. This will create a rectangle where the item
        // can be moved without causing the DragDrop operation to start.
        Size dragSize = SystemInformation.DragSize;

        // Create a rectangle using the DragSize, with the mouse position being at the center of the rectangle.
        _dragBoxFromMouseDown = new Rectangle(new Point(e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2)),  dragSize);
      }
      else
      {
        // Reset the rectangle if the mouse is not over an item in the ListBox.
        _dragBoxFromMouseDown = Rectangle.Empty;
      }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      // Releasing the button disarms the drag, so moves without a button held start nothing.
      _dragBoxFromMouseDown = Rectangle.Empty;
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);

      // A drag starts only on the first move that leaves the box with the left button held.
      // Smaller moves inside the box are treated as part of the click.
      if (!ShouldDoDragDrop(e))
      {
        return;
      }
      
      var data = new DataObject(typeof(Model.Item).ToString(), ItemToDrag);
      // Items are offered as a copy only, with the data keyed by the model item type's name.
      // Started once this move is handled: Mono's ListView reads the pressed item's index after
      // OnMouseMove, and a drop may have emptied the list by then. Later moves start no second drag.
      _dragBoxFromMouseDown = Rectangle.Empty;
      BeginInvoke(new Action(() => DoDragDrop(data, DragDropEffects.Copy)));
    }

    private bool ShouldDoDragDrop(MouseEventArgs e)
    {
      // All four conditions must hold: the add-in option read here is on, the left button is held,
      // a drag box is armed, and the pointer has left the box.
      return
        MercedAddIn.Context.OptionsManager.EnableSearchPad &&
        MouseButtonsPressed(MouseButtons.Left, e.Button) &&
        _dragBoxFromMouseDown != Rectangle.Empty &&
        !_dragBoxFromMouseDown.Contains(e.Location);
    }

    private static bool MouseButtonsPressed(MouseButtons buttonsToCheck, 
      MouseButtons buttonsPressed)
    {
      // True when every bit of buttonsToCheck is pressed, whatever other buttons are held. With
      // Left and Right down, a check for Left is true.
      return (buttonsToCheck & buttonsPressed) == buttonsToCheck;
    }

    /// <summary>
    /// Rectangle.Empty means no drag is armed. Mouse down over a draggable item sets it, and mouse
    /// up or the start of a drag clears it.
    /// </summary>
    Rectangle _dragBoxFromMouseDown = Rectangle.Empty;

    private bool IsOnDraggableItem()
    {
      if (!AllowDragItems)
        return false;
      
      if (!(Items.Count > 0))
        return false;

      // Uses the hovered item recorded by mouse tracking rather than a hit test at the press
      // point. Only extended items can be dragged, and their model item becomes ItemToDrag.
      if (HoveredItem is ListViewItemEx)
      {
        ItemToDrag = (HoveredItem as ListViewItemEx).Item;
        return true;
      }
      return false;
    }

    #endregion
  }
}
