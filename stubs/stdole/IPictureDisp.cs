// Stand-in for stdole: the OLE picture type that ribbon and command-bar images are handed over in.
namespace stdole
{
    /// <summary>
    /// A picture passed between the add-in and Office; the add-in only returns and assigns it.
    /// </summary>
    public interface IPictureDisp
    {
    }
}
