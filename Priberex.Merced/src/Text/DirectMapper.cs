/*
 * Identity mapping: Map returns its argument unchanged, so 7 maps to 7.
 */
namespace Priberex.Merced.Text
{
    public static class DirectMapper
    {
        //
        // public methods
        //
        public static int Map(int index)
        {
            return index;
        }
    }
}
