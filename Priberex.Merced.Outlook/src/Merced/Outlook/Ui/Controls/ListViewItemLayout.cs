/*
 * Lists the ways list view items can be laid out.
 */
namespace Priberex.Merced.Outlook.Ui.Controls
{
    public enum ListViewItemLayout
    {
        Horizontal,
        Vertical,
        HorizontalDoubleLine,
        VerticalDoubleColumn
    }
}
