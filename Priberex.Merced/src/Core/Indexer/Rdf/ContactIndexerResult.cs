/*
 * Immutable result of indexing one contact: the person and address identities and which parts were
 * indexed. Empty is the all-default value.
 */
namespace Priberex.Merced.Core.Indexer.Rdf
{
	internal struct ContactIndexerResult
	{
		public static readonly ContactIndexerResult Empty = default(ContactIndexerResult);

		public readonly Identity PersonId;
		public readonly Identity AddressId;
		public readonly ContactIndexedParts Parts;

		public ContactIndexerResult(Identity personId, Identity addressId, ContactIndexedParts parts)
		{
			PersonId = personId;
			AddressId = addressId;
			Parts = parts;
		}
	}
}
