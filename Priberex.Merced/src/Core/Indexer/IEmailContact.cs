/*
 * A contact source: name, address, address kind and phone number.
 */
namespace Priberex.Merced.Core.Indexer
{
  public interface IEmailContact : ISource 
  {
    string Name { get; }
    string Address { get; }
    AddressType AddressType { get; }
    string PhoneNumber { get; }
  }
}
