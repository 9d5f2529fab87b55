/*
 * Turns one email contact into RDF triples describing a person node and an email-address node.
 * BeginEmit copies the contact's trimmed name and address, type, phone and source attributes into
 * a ContactState and hands it to the scheduler as a task. EndEmit takes that task, cleans the name
 * into a display name, extracts a lowercase email address with the loaded patterns, and builds
 * triples. These link the person, address, email domain, phone number and contact source. When
 * neither a display name nor an email address results, EndEmit returns the empty result and an
 * empty triple list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Priberex.Fsm;
using Priberex.Merced.Core.Rdf;
using Priberex.Threading;

namespace Priberex.Merced.Core.Indexer.Rdf
{
	internal sealed class ContactRdfEmitter : RdfAsynchronousEmitter2
	{
		/// <summary>
		/// Counts the cleaned name including spaces: "Al" gives no display name, while "Al B" does.
		/// </summary>
		private const int PersonNameMinimumLength = 3;

		private readonly FsmClient _client;
		private readonly OrganizationDnsDomainRdfEmitter2 _organizationDnsDomainRdfEmitter;

		/// <summary>
		/// Identity recorded as EntitySource for each contact source. It is filled by the static
		/// constructor and only read afterwards.
		/// </summary>
		private static readonly Dictionary<EmailContactRdfSource, Identity> __contactSourceIds;

		public ContactRdfEmitter(
			Scheduler scheduler
			, FsmClient client
			, OrganizationDnsDomainRdfEmitter2 organizationDnsDomainRdfEmitter) : base(scheduler)
		{
			_client = client;
			// Registers pattern networks under the names that EndEmit passes to
			// ApplyAndLocatePatterns ("EmailAddress" and "PhoneNumber").
			_client.LoadDefined("DisplayName", @"Networks\DisplayName.net");
			_client.LoadDefined("EmailAddress", @"Networks\EmailAddress.net");
			_client.LoadDefined("PhoneNumber", @"Networks\PhoneNumber.net");
			_organizationDnsDomainRdfEmitter = organizationDnsDomainRdfEmitter;
		}

		public IAsyncResult BeginEmit(
			RdfEmittingContext context
			, IEmailContact contact
			, EmailContactRdfSource source
			, AsyncCallback callback
			, object asyncState)
		{
			// Copied once so the trace and the task state share one snapshot, even when
			// SourceAttributes is a lazy sequence.
			var sourceAttributes = contact.SourceAttributes.ToArray();
			var trace = new ThreadingTraceBuilder("EmitContactRdf");

			foreach (var attribute in sourceAttributes)
			{
				trace.Add(attribute.Key, attribute.Value);
			}

			// A null name or address becomes an empty string and both are trimmed, so EndEmit
			// compares them without null checks. The phone number is passed as is.
			var task = Scheduler.CreateTask(
				new ContactState(
					context,
					sourceAttributes,
					contact.Name == null ? String.Empty : contact.Name.Trim(),
					contact.Address == null ? String.Empty : contact.Address.Trim(),
					contact.AddressType,
					contact.PhoneNumber,
					source),
				callback,
				asyncState,
				trace.Complete());

			return task;
		}

		private static String NormalizeNamePart(String part)
		{
			// Upper-cases only a first character that is not already upper-case: "smith" becomes
			// "Smith", "mcDonald" becomes "McDonald". Null or empty input is returned unchanged.
			if (!String.IsNullOrEmpty(part) && !Char.IsUpper(part[0]))
				return new String(Char.ToUpperInvariant(part[0]), 1) + part.Substring(1);
			return part;
		}

		public KeyValuePair<ContactIndexerResult, RdfTripleList> EndEmit(IAsyncResult ar)
		{
			using (var task = (Task<ContactState>)ar)
			{
				try
				{
					string emailAddress = null;

					string displayName = null;
					// A name equal to the address is ignored, so a contact named by its own
					// address gets no display name.
					if (!String.IsNullOrEmpty(task.State.Name) && task.State.Name != task.State.Address)
					{
						displayName = ExtractPersonName(task.State.Name);
					}

					StringBuilder sb;

					// SMTP contacts scan only the address. Other types scan name and address
					// joined by a space, so an email address inside either is still found.
					if (task.State.AddressType == AddressType.Smtp)
						sb = new StringBuilder(task.State.Address);
					else
					{
						sb = new StringBuilder(task.State.Name);
						sb.Append(' ');
						sb.Append(task.State.Address);
					}

					if (sb.Length > 0)
					{
						// Takes the first EmailAddress match and lower-cases it; with no match
						// emailAddress stays null.
						var value = _client.ApplyAndLocatePatterns("EmailAddress", sb.ToString()).FirstOrDefault();
						if (value != null)
							emailAddress = value.Match.ToLowerInvariant();
					}

					if (!String.IsNullOrEmpty(emailAddress) || !String.IsNullOrEmpty(displayName))
					{
						Identity sourceId;
						// An unmapped source gives Identity.Empty, and then both EntitySource
						// triples are skipped.
						if (!__contactSourceIds.TryGetValue(task.State.Source, out sourceId))
							sourceId = Identity.Empty;

						var triples = new RdfTripleList();

						Identity personId;
						if (!String.IsNullOrEmpty(displayName))
						{
							// The person identity is derived from the display name when there is
							// one, otherwise from the email address.
							personId = GetAtomicIdentity(NodeKind.Person.ToType(), displayName);

							triples.Add(
								personId,
								RdfCoreProperty.Name,
								displayName);
						}
						else
						{
							personId = GetAtomicIdentity(NodeKind.Person.ToType(), emailAddress);
						}

						triples.Add(RdfCoreClass.CreatePerson(personId));
						
						if (!sourceId.IsEmpty)
							triples.Add(personId, RdfCoreProperty.EntitySource, sourceId);

						Identity addressId;
						if (!String.IsNullOrEmpty(emailAddress))
						{
							addressId = GetAtomicIdentity(NodeKind.EmailAddress.ToType(), emailAddress);

							triples.Add(
								addressId,
								RdfCoreProperty.Name,
								emailAddress);

							// The domain emitter returns the domain node's identity and its
							// triples. An empty key means nothing is linked.
							var result = _organizationDnsDomainRdfEmitter.Emit(
								task.State.Context
								, emailAddress);

							if (!result.Key.IsEmpty)
							{
								triples.Add(
									addressId,
									RdfCoreProperty.DnsDomainOfEmailAddress,
									result.Key);
								triples.AddList(result.Value);
							}
						}
						else
						{
							// Without an email address the address node is keyed on the display
							// name, so every non-empty result has both a person and an address
							// node.
							addressId = GetAtomicIdentity(NodeKind.EmailAddress.ToType(), displayName);
						}

						triples.Add(RdfCoreClass.CreateEmailAddress(addressId));

						if (!sourceId.IsEmpty)
							triples.Add(addressId, RdfCoreProperty.EntitySource, sourceId);

						// Source attributes are attached to the person node only.
						triples.AddList(RdfEmitter2.AttributesToTriples(personId, task.State.SourceAttributes));

						// Only a pattern match is kept. The matched text, not the raw phone
						// number, becomes the node's name and identity input.
						var phoneNumber = String.IsNullOrEmpty(task.State.PhoneNumber) ? null
							: _client.ApplyAndLocatePatterns("PhoneNumber", task.State.PhoneNumber).FirstOrDefault();
						if (phoneNumber != null)
						{
							var phoneNumberId = GetAtomicIdentity(NodeKind.PhoneNumber.ToType(), phoneNumber.Match);
							triples.Add(phoneNumberId, RdfCoreProperty.Name, phoneNumber.Match);
							triples.Add(RdfTypePredicate.Default.CreateTriple(phoneNumberId, NodeKind.PhoneNumber.ToType()));
							triples.Add(personId, RdfCoreProperty.PhoneNumberOfPerson, phoneNumberId);
						}

						ContactIndexedParts parts;
						// Links depend on what was found. Address only writes person-to-address, a
						// name only writes address-to-person, and both write links each way; parts
						// records the same case.
						if (String.IsNullOrEmpty(displayName))
						{
							triples.Add(personId, RdfCoreProperty.PrimaryAddressOfPerson, addressId);
							parts = ContactIndexedParts.AddressOnly;
						}
						else if (String.IsNullOrEmpty(emailAddress))
						{
							triples.Add(addressId, RdfCoreProperty.PrimaryPersonOfAddress, personId);
							parts = ContactIndexedParts.PersonOnly;
						}
						else
						{
							triples.Add(personId, RdfCoreProperty.PrimaryAddressOfPerson, addressId);
							triples.Add(addressId, RdfCoreProperty.PrimaryPersonOfAddress, personId);
							parts = ContactIndexedParts.All;
						}

						return new KeyValuePair<ContactIndexerResult, RdfTripleList>(
							new ContactIndexerResult(
								personId,
								addressId,
								parts),
							triples);
					}
				}
				catch (Exception x)
				{
					// Any failure is wrapped by the emitting context's CreateException before
					// being rethrown; the using block still disposes the task.
					throw task.State.Context.CreateException(x);
				}
			}
			return new KeyValuePair<ContactIndexerResult, RdfTripleList>(
				ContactIndexerResult.Empty,
				RdfTripleList.Empty);
		}

		public String[] nameParts { get; set; }

		internal String ExtractPersonName(String unprocessedName)
		{
			String displayName = null;
			String lastNamePostComma = null;
			// Splits on spaces, tabs and line breaks, dropping empty pieces.
			String[] nameParts = unprocessedName.Split(new[] { ' ', '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			StringBuilder sb = new StringBuilder();
			foreach (var part in nameParts)
			{
				var trimmedPart = part.Trim();
				// A piece ending in a comma is held back and appended last, so "smith, john"
				// becomes "John Smith". When several pieces end in commas, only the last is kept.
				if (trimmedPart.EndsWith(","))
				{
					lastNamePostComma = trimmedPart.TrimEnd(',');
				}
				else if (!String.IsNullOrEmpty(trimmedPart))
				{
					// "via" in any case ends the name, so "Ann Lee via List" yields "Ann Lee". A
					// comma piece seen before it is still appended.
					if (trimmedPart.Equals("via", StringComparison.InvariantCultureIgnoreCase))
						break;

					if (sb.Length != 0)
						sb.Append(' ');
					sb.Append(NormalizeNamePart(trimmedPart));
				}
			}
			if (!String.IsNullOrEmpty(lastNamePostComma))
			{
				if (sb.Length != 0)
					sb.Append(' ');
				sb.Append(NormalizeNamePart(lastNamePostComma));
			}
			// Results shorter than PersonNameMinimumLength give null, which EndEmit treats as no
			// display name.
			if (sb.Length >= PersonNameMinimumLength)
				displayName = sb.ToString();
			return displayName;
		}

		static ContactRdfEmitter()
		{
			__contactSourceIds = new Dictionary<EmailContactRdfSource, Identity>();
			__contactSourceIds[EmailContactRdfSource.Message] = Identity.FromString(@"http://schema.merced.priberex.com/Email/2009/Enumeration/EntitySource/MessageContact");
			__contactSourceIds[EmailContactRdfSource.Local] = Identity.FromString(@"http://schema.merced.priberex.com/Email/2009/Enumeration/EntitySource/LocalContact");
			__contactSourceIds[EmailContactRdfSource.Directory] = Identity.FromString(@"http://schema.merced.priberex.com/Email/2009/Enumeration/EntitySource/DirectoryContact");
		}

		/// <summary>
		/// Immutable inputs captured by BeginEmit and read back in EndEmit through the task's
		/// State.
		/// </summary>
		private class ContactState
		{
			public readonly RdfEmittingContext Context;
			public readonly IEnumerable<KeyValuePair<String, String>> SourceAttributes;
			public readonly String Name;
			public readonly String Address;
			public readonly AddressType AddressType;
			public readonly String PhoneNumber;
			public readonly EmailContactRdfSource Source;

			public ContactState(
				RdfEmittingContext context,
				IEnumerable<KeyValuePair<String, String>> sourceAttributes,
				String name,
				String address,
				AddressType addressType,
				String phoneNumber,
				EmailContactRdfSource source)
			{
				Context = context;
				SourceAttributes = sourceAttributes;
				Name = name;
				Address = address;
				AddressType = addressType;
				PhoneNumber = phoneNumber;
				Source = source;
			}
		}
	}
}
