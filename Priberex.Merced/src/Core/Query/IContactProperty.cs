/*
 * A contact's email address, phone and organization nodes.
 */
namespace Priberex.Merced.Core.Query
{
  public interface IContactProperty : IProperty
  {
    INode EmailAddress { get; }
    INode PhoneNumber { get; }
    INode Organization { get; }
  }
}
