namespace Priberex.Merced.Outlook.Model
{
    /// <summary>
    /// How an item names itself in a list: Empty shows its usual name, PreviewPerspective its
    /// preview text.
    /// </summary>
    public class ItemPerspective
    {
        private readonly string _name;

        public ItemPerspective(string name)
        {
            _name = name ?? string.Empty;
        }

        public bool IsEmpty
        {
            get { return _name.Length == 0; }
        }

        public override string ToString()
        {
            return _name;
        }

        public static readonly ItemPerspective Empty = new ItemPerspective(string.Empty);

        public static readonly ItemPerspective PreviewPerspective = new ItemPerspective("Preview");
    }
}
