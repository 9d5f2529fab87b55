/*
 * Index mapping delegate that takes an int index and returns an int.
 */
namespace Priberex.Merced.Text
{
    public delegate int MapHandler(int index);
}
