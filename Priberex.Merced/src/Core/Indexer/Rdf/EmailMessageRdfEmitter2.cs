/*
 * Builds the RDF triple list for one email message in two phases. BeginEmit snapshots the message
 * into a MessageState and produces one continue handler for each piece to index: sender, each To,
 * Cc and Bcc contact, the subject, conversation subject and body text, and each attachment file.
 * Each handler starts a sub-emitter and stores its async result in the shared MessageState.
 * EndEmit ends those results in a fixed order and links them into conversation, message,
 * participant and attachment triples. It routes atomic document nodes through EnrichNode, so the
 * nodes are tied back to the message, conversation and participants.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Priberex.Merced.Core.Rdf;
using Priberex.Threading;

namespace Priberex.Merced.Core.Indexer.Rdf
{
	/// <summary>
	/// Emits RDF from an email message, attachments and text documents.
	/// </summary>
	internal sealed class EmailMessageRdfEmitter2 : RdfAsynchronousEmitter2
	{
		/// <summary>
		/// Ends the sender and recipient emissions in EndEmit; each result pairs a
		/// ContactIndexerResult with its triples.
		/// </summary>
		private readonly ContactRdfEmitter _contactRdfEmitter;
		/// <summary>
		/// May be null; CreateContinueHandlers then makes no attachment handlers, and EndEmit finds
		/// MessageState.Attachments empty.
		/// </summary>
		private readonly FileRdfEmitter2 _fileRdfEmitter;
		/// <summary>
		/// Handles the subject, conversation subject and body; EndEmit keeps a result only when its
		/// identity key is not empty.
		/// </summary>
		private readonly ITextRdfEmitter2 _textRdfEmitter;

		public EmailMessageRdfEmitter2(Scheduler scheduler, ITextRdfEmitter2 textRdfEmitter, ContactRdfEmitter contactRdfEmitter, FileRdfEmitter2 fileRdfEmitter) : base(scheduler)
		{
			_textRdfEmitter = textRdfEmitter;
			_contactRdfEmitter = contactRdfEmitter;
			_fileRdfEmitter = fileRdfEmitter;
		}

		public IAsyncResult BeginEmit(RdfEmittingContext context, IEmailMessage message, AsyncCallback callback, object asyncState)
		{
			// ToArray takes one snapshot, so the trace and the attribute triples in EndEmit use
			// the same pairs, and the source is enumerated once.
			var sourceAttributes = message.SourceAttributes.ToArray();

			var state = new MessageState(context, sourceAttributes, message.Id, message.ConversationId, message.Direction, message.Subject, message.DateTime);

			// The trace records the message and conversation ids plus every source attribute, so a
			// scheduled task can be matched to its message.
			var traceBuilder = new ThreadingTraceBuilder("EmitMessageRdf");

			traceBuilder.Add("MessageId", state.Id.ToString());
			traceBuilder.Add("ConversationId", state.ConversationId.ToString());

			foreach (var sourceAttribute in sourceAttributes)
				traceBuilder.Add(sourceAttribute.Key, sourceAttribute.Value);

			// The handlers are built eagerly via CreateContinueHandlersSafe, so a failure while
			// reading the message surfaces here, wrapped by the context. The state object passed
			// alongside is where each handler stores its async result for EndEmit.
			return Scheduler.CreateContinueTask(state, callback, asyncState, CreateContinueHandlersSafe(context, state.Subject, message), traceBuilder.Complete());
		}

		/// <summary>
		/// Emits the RDF for a black-box entity representing a combination of a person with an address. This black-box
		/// entity can then be used for participants in messages, entries, etc.
		/// </summary>
		private static KeyValuePair<Identity, RdfTripleList> EmitParticipant(Identity participationId, ContactIndexerResult participant)
		{
			// With Parts None there is nothing to link, so NullRdf comes back. EndEmit only passes
			// contacts whose Parts is not None, so that branch is not reached from there.
			if (participant.Parts != ContactIndexedParts.None)
			{
				var rdf = new RdfTripleList();
				// The participant id hashes the enclosing id with the address and person ids. The
				// same contact therefore gets a separate participant node for each conversation,
				// message or atomic entity it joins.
				var participantId = Identity.Hash(participationId, participant.AddressId, participant.PersonId);

				// Any Parts value other than these three cases adds no class triple, but the
				// address and person triples below are still added.
				switch (participant.Parts)
				{
					case ContactIndexedParts.AddressOnly:
						rdf.Add(RdfCoreClass.CreateParticipantWithAddressOnly(participantId));
						break;
					case ContactIndexedParts.PersonOnly:
						rdf.Add(RdfCoreClass.CreateParticipantWithPersonOnly(participantId));
						break;
					case ContactIndexedParts.All:
						rdf.Add(RdfCoreClass.CreateParticipant(participantId));
						break;
				}
				rdf.Add(participantId, RdfCoreProperty.AddressOfParticipant, participant.AddressId);
				rdf.Add(participantId, RdfCoreProperty.PersonOfParticipant, participant.PersonId);
				return new KeyValuePair<Identity, RdfTripleList>(participantId, rdf);
			}
			return NullRdf;
		}

		/// <summary>
		/// Emits the RDF for a contact participant in a conversation.
		/// </summary>
		private static RdfTripleList EmitConversationParticipant(Identity conversationId, ContactIndexerResult participant, bool isSender, EmailMessageDirection messageDirection)
		{
			var rdf = new RdfTripleList();
			var participation = EmitParticipant(conversationId, participant);
			var participantId = participation.Key;

			rdf.AddList(participation.Value);
			rdf.Add(participantId, RdfCoreProperty.ConversationOfParticipant, conversationId);

			// Exchanged triples mark traffic that crossed between parties. A sender is exchanged
			// only when the direction includes Received, and a recipient only when it includes
			// Sent. For example, with Direction Sent the sender gets just
			// ConversationOfSenderParticipant, while each recipient also gets both exchanged
			// properties.
			if (isSender)
			{
				rdf.Add(participantId, RdfCoreProperty.ConversationOfSenderParticipant, conversationId);
				if ((messageDirection & EmailMessageDirection.Received) != EmailMessageDirection.None)
				{
					rdf.Add(participantId, RdfCoreProperty.ExchangedConversationOfSenderParticipant, conversationId);
					rdf.Add(participantId, RdfCoreProperty.ExchangedConversationOfParticipant, conversationId);
				}
			}
			else
			{
				rdf.Add(participantId, RdfCoreProperty.ConversationOfRecipientParticipant, conversationId);
				if ((messageDirection & EmailMessageDirection.Sent) != EmailMessageDirection.None)
				{
					rdf.Add(participantId, RdfCoreProperty.ExchangedConversationOfRecipientParticipant, conversationId);
					rdf.Add(participantId, RdfCoreProperty.ExchangedConversationOfParticipant, conversationId);
				}
			}

			return rdf;
		}

		/// <summary>
		/// Emits the RDF for a contact participant of a message.
		/// </summary>
		private static RdfTripleList EmitMessageParticipant(Identity messageId, ContactIndexerResult participant, bool isSender, EmailMessageDirection messageDirection)
		{
			var rdf = new RdfTripleList();
			var participation = EmitParticipant(messageId, participant);
			var participantId = participation.Key;

			rdf.AddList(participation.Value);
			rdf.Add(participantId, RdfCoreProperty.MessageOfParticipant, messageId);

			// Mirrors EmitConversationParticipant with message properties: a sender counts as
			// exchanged on a Received flag, a recipient on a Sent flag.
			if (isSender)
			{
				rdf.Add(participantId, RdfCoreProperty.MessageOfSenderParticipant, messageId);
				if ((messageDirection & EmailMessageDirection.Received) != EmailMessageDirection.None)
				{
					rdf.Add(participantId, RdfCoreProperty.ExchangedMessageOfSenderParticipant, messageId);
					rdf.Add(participantId, RdfCoreProperty.ExchangedMessageOfParticipant, messageId);
				}
			}
			else
			{
				rdf.Add(participantId, RdfCoreProperty.MessageOfRecipientParticipant, messageId);
				if ((messageDirection & EmailMessageDirection.Sent) != EmailMessageDirection.None)
				{
					rdf.Add(participantId, RdfCoreProperty.ExchangedMessageOfRecipientParticipant, messageId);
					rdf.Add(participantId, RdfCoreProperty.ExchangedMessageOfParticipant, messageId);
				}
			}

			return rdf;
		}

		/// <summary>
		/// The sender is always emitted first, then each recipient in list order. Both the
		/// conversation-level and message-level participant triples are built for each contact.
		/// </summary>
		private static RdfTripleList EmitMessageAndConversationParticipants(Identity messageId, Identity conversationId, ContactIndexerResult sender, IEnumerable<ContactIndexerResult> receipients, EmailMessageDirection messageDirection)
		{
			var rdf = new RdfTripleList();

			rdf.AddList(EmitConversationParticipant(conversationId, sender, true, messageDirection));
			rdf.AddList(EmitMessageParticipant(messageId, sender, true, messageDirection));
			foreach (var receipient in receipients)
			{
				rdf.AddList(EmitConversationParticipant(conversationId, receipient, false, messageDirection));
				rdf.AddList(EmitMessageParticipant(messageId, receipient, false, messageDirection));
			}

			return rdf;
		}

		/// <summary>
		/// Unlike the message and conversation variants, no plain participant property is added
		/// here. An atomic participant is linked only when the direction makes it an exchanged
		/// sender or recipient; otherwise only the participant class and its address and person
		/// triples are added.
		/// </summary>
		private static RdfTripleList EmitAtomicParticipant(Identity atomicId, ContactIndexerResult participant, bool isSender, EmailMessageDirection messageDirection)
		{
			var rdf = new RdfTripleList();
			var participation = EmitParticipant(atomicId, participant);
			var participantId = participation.Key;

			rdf.AddList(participation.Value);

			if (isSender)
			{
				if ((messageDirection & EmailMessageDirection.Received) != EmailMessageDirection.None)
				{
					rdf.Add(participantId, RdfCoreProperty.ExchangedAtomicOfSenderParticipant, atomicId);
					rdf.Add(participantId, RdfCoreProperty.ExchangedAtomicOfParticipant, atomicId);
				}
			}
			else
			{
				if ((messageDirection & EmailMessageDirection.Sent) != EmailMessageDirection.None)
				{
					rdf.Add(participantId, RdfCoreProperty.ExchangedAtomicOfRecipientParticipant, atomicId);
					rdf.Add(participantId, RdfCoreProperty.ExchangedAtomicOfParticipant, atomicId);
				}
			}

			return rdf;
		}

		/// <summary>
		/// Called back by DocumentRdfEnricher for nodes in text and file documents. Only kinds
		/// carrying the AtomicEntity flag get triples; any other kind yields an empty list.
		/// </summary>
		private static RdfTripleList EnrichNode(NodeKind kind, Identity id, Identity messageId, Identity conversationId, ContactIndexerResult sender, IEnumerable<ContactIndexerResult> receipients, EmailMessageDirection messageDirection)
		{
			var rdf = new RdfTripleList();

			if ((kind & NodeKind.AtomicEntity) != NodeKind.None)
			{
				rdf.Add(messageId, RdfCoreProperty.AtomicOccurrenceOfMessage, id);
				rdf.Add(conversationId, RdfCoreProperty.AtomicOccurrenceOfConversation, id);
				rdf.AddList(EmitAtomicParticipant(id, sender, true, messageDirection));
				foreach (var receipient in receipients)
					rdf.AddList(EmitAtomicParticipant(id, receipient, false, messageDirection));
			}

			return rdf;
		}

		public KeyValuePair<Identity, RdfTripleList> EndEmit(IAsyncResult ar)
		{
			// The task is disposed when EndEmit leaves by any path. Any exception inside,
			// including one from a sub-emitter's EndEmit, is rethrown as the context's exception
			// type.
			using (var task = (Task<MessageState>)ar) try
			{
				var rdf = new RdfTripleList();

				var messageId = task.State.Id;
				var conversationId = task.State.ConversationId;

				rdf.Add(RdfCoreClass.CreateConversation(conversationId));
				rdf.Add(RdfCoreClass.CreateMessage(messageId));
				// The message is recorded as both head and tail of its conversation.
				rdf.Add(conversationId, RdfCoreProperty.HeadMessageOfConversation, messageId);
				rdf.Add(conversationId, RdfCoreProperty.TailMessageOfConversation, messageId);
				rdf.Add(messageId, RdfCoreProperty.ConversationOfMessage, conversationId);

				// ContactIndexerResult.Empty stands for "no usable sender"; the check below on its
				// Parts decides whether any triples are returned at all.
				var sender = ContactIndexerResult.Empty;
				var receipients = new List<ContactIndexerResult>();

				// Sender

				if (task.State.EmitSenderResult != null)
				{
					var result = _contactRdfEmitter.EndEmit(task.State.EmitSenderResult);
					// A sender whose Parts is None is treated as missing, so its triples are
					// dropped along with everything else.
					if (result.Key.Parts != ContactIndexedParts.None)
					{
						sender = result.Key;
						rdf.AddList(result.Value);
					}
				}

				// Other people

				if (sender.Parts != ContactIndexedParts.None)
				{
					foreach (var emitToListResult in task.State.EmitToListResults)
					{
						var result = _contactRdfEmitter.EndEmit(emitToListResult);
						if (result.Key.Parts != ContactIndexedParts.None)
						{
							receipients.Add(result.Key);
							rdf.AddList(result.Value);
						}
					}

					foreach (var emitCcListResult in task.State.EmitCcListResults)
					{
						var result = _contactRdfEmitter.EndEmit(emitCcListResult);
						if (result.Key.Parts != ContactIndexedParts.None)
						{
							receipients.Add(result.Key);
							rdf.AddList(result.Value);
						}
					}

					foreach (var emitBccListResult in task.State.EmitBccListResults)
					{
						var result = _contactRdfEmitter.EndEmit(emitBccListResult);
						if (result.Key.Parts != ContactIndexedParts.None)
						{
							receipients.Add(result.Key);
							rdf.AddList(result.Value);
						}
					}

					rdf.AddList(EmitMessageAndConversationParticipants(messageId, conversationId, sender, receipients, task.State.Direction));
				}
				else
				{
					Trace.WriteLine("Coudn't emit message without sender");
					// A message with no indexable sender produces NullRdf instead of partial
					// triples; the triples gathered so far are discarded.
					return NullRdf;
				}

				rdf.Add(messageId, RdfCoreProperty.DateTimeOfMessage, task.State.DateTime);

				// Conversation subject

				if (task.State.EmitConversationSubjectResult != null)
				{
					var emitConversationSubjectResult = _textRdfEmitter.EndEmit(task.State.EmitConversationSubjectResult);
					if (!emitConversationSubjectResult.Key.IsEmpty)
					{
						rdf.Add(conversationId, RdfCoreProperty.SubjectDocumentOfConversation, emitConversationSubjectResult.Key);
						// Text documents go through RewriteCompositesAndBlocksAndEnrich, while
						// attachments below use Enrich. The same EnrichNode callback links atomic
						// nodes to this message and conversation.
						rdf.AddList(DocumentRdfEnricher.RewriteCompositesAndBlocksAndEnrich(emitConversationSubjectResult.Value, emitConversationSubjectResult.Key, (kind, id) => EnrichNode(kind, id, messageId, conversationId, sender, receipients, task.State.Direction)));
					}
				}

				// Message subject

				if (task.State.EmitSubjectResult != null)
				{
					var emitSubjectResult = _textRdfEmitter.EndEmit(task.State.EmitSubjectResult);
					if (!emitSubjectResult.Key.IsEmpty)
					{
						rdf.Add(messageId, RdfCoreProperty.SubjectDocumentOfMessage, emitSubjectResult.Key);
						rdf.AddList(DocumentRdfEnricher.RewriteCompositesAndBlocksAndEnrich(emitSubjectResult.Value, emitSubjectResult.Key, (kind, id) => EnrichNode(kind, id, messageId, conversationId, sender, receipients, task.State.Direction)));
					}
				}

				// Message body

				if (task.State.EmitBodyResult != null)
				{
					var emitBodyResult = _textRdfEmitter.EndEmit(task.State.EmitBodyResult);
					if (!emitBodyResult.Key.IsEmpty)
					{
						rdf.Add(messageId, RdfCoreProperty.BodyDocumentOfMessage, emitBodyResult.Key);
						rdf.AddList(DocumentRdfEnricher.RewriteCompositesAndBlocksAndEnrich(emitBodyResult.Value, emitBodyResult.Key, (kind, id) => EnrichNode(kind, id, messageId, conversationId, sender, receipients, task.State.Direction)));
					}
				}

				// Attachments

				foreach (var attachment in task.State.Attachments)
				{
					// EndEmit is called on every attachment result. The attachment node is only
					// created when the file emitter returns a non-empty identity.
					var emitFileResult = _fileRdfEmitter.EndEmit(attachment.EmitFileResult);
					if (!emitFileResult.Key.IsEmpty)
					{
						rdf.Add(RdfCoreClass.CreateAttachment(attachment.Id));
						rdf.Add(attachment.Id, RdfCoreProperty.FileOfAttachment, emitFileResult.Key);
						rdf.Add(attachment.Id, RdfCoreProperty.MessageOfAttachment, messageId);
						// Each attachment carries its own source attributes, separate from the
						// message attributes added after the loop.
						rdf.AddList(AttributesToTriples(attachment.Id, attachment.SourceAttributes));
						rdf.AddList(DocumentRdfEnricher.Enrich(emitFileResult.Value, emitFileResult.Key, (kind, id) => EnrichNode(kind, id, messageId, conversationId, sender, receipients, task.State.Direction)));
					}
				}

				// Attributes

				rdf.AddList(AttributesToTriples(messageId, task.State.SourceAttributes));

				return new KeyValuePair<Identity, RdfTripleList>(messageId, rdf);
			}
			catch (Exception exception)
			{
				throw task.State.Context.CreateException(exception);
			}
		}

		/// <summary>
		/// Shared between the continue handlers, which fill in async results, and EndEmit, which
		/// ends them. A null single result means that part was never started: no sender, or empty
		/// text.
		/// </summary>
		private class MessageState
		{
			public readonly RdfEmittingContext Context;

			public readonly List<IAsyncResult> EmitToListResults = new List<IAsyncResult>();
			public readonly List<IAsyncResult> EmitCcListResults = new List<IAsyncResult>();
			public readonly List<IAsyncResult> EmitBccListResults = new List<IAsyncResult>();
			public IAsyncResult EmitSenderResult;
			public IAsyncResult EmitBodyResult;
			public IAsyncResult EmitSubjectResult;
			public IAsyncResult EmitConversationSubjectResult;
			/// <summary>
			/// Entries are added when each attachment handler runs, so the list follows handler
			/// execution, not message order.
			/// </summary>
			public readonly List<AttachmentState> Attachments = new List<AttachmentState>();
			public readonly IEnumerable<KeyValuePair<string, string>> SourceAttributes;
			public readonly Identity Id;
			public readonly Identity ConversationId;
			public readonly EmailMessageDirection Direction;
			public readonly string Subject;
			public readonly DateTime DateTime;

			public MessageState(RdfEmittingContext context, IEnumerable<KeyValuePair<string, string>> sourceAttributes, Identity id, Identity conversationId, EmailMessageDirection direction, string subject, DateTime dateTime)
			{
				Context = context;
				SourceAttributes = sourceAttributes;
				Id = id;
				ConversationId = conversationId;
				Direction = direction;
				Subject = subject;
				DateTime = dateTime;
			}
		}

		private class AttachmentState
		{
			public readonly Identity Id;
			public readonly IEnumerable<KeyValuePair<string, string>> SourceAttributes;
			public readonly IAsyncResult EmitFileResult;

			public AttachmentState(Identity id, IEnumerable<KeyValuePair<string, string>> sourceAttributes, IAsyncResult emitFileResult)
			{
				Id = id;
				SourceAttributes = sourceAttributes;
				EmitFileResult = emitFileResult;
			}
		}

		private IEnumerable<ContinueHandler<MessageState>> CreateContinueHandlersSafe(RdfEmittingContext context, string subject, IEmailMessage message)
		{
			try
			{
				// CreateContinueHandlers is a lazy iterator. ToArray forces it inside this try, so
				// errors from reading message properties are wrapped by the context here, not when
				// the scheduler enumerates.
				return CreateContinueHandlers(subject, message).ToArray();
			}
			catch (Exception exception)
			{
				throw context.CreateException(exception);
			}
		}

		private IEnumerable<ContinueHandler<MessageState>> CreateContinueHandlers(string subject, IEmailMessage message)
		{
			// Sender, conversation subject and body are read once, on the first enumeration step.
			// The handlers capture these locals instead of re-reading the message.
			var sender = message.Sender;
			var conversationSubject = message.ConversationSubject;
			var body = message.Body;

			if (sender != null)
				yield return (state, callback, asyncState) => state.EmitSenderResult = _contactRdfEmitter.BeginEmit(state.Context, sender, EmailContactRdfSource.Message, callback, asyncState);

			// One handler per To contact. Each handler appends its result to EmitToListResults,
			// which EndEmit walks in the same order.
			foreach (var nextContact in message.ToList)
				yield return (state, callback, asyncState) =>
				{
					var result = _contactRdfEmitter.BeginEmit(state.Context, nextContact, EmailContactRdfSource.Message, callback, asyncState);
					state.EmitToListResults.Add(result);
					return result;
				};

			foreach (var nextContact in message.CcList)
				yield return (state, callback, asyncState) =>
				{
					var result = _contactRdfEmitter.BeginEmit(state.Context, nextContact, EmailContactRdfSource.Message, callback, asyncState);
					state.EmitCcListResults.Add(result);
					return result;
				};

			foreach (var nextContact in message.BccList)
				yield return (state, callback, asyncState) =>
				{
					var result = _contactRdfEmitter.BeginEmit(state.Context, nextContact, EmailContactRdfSource.Message, callback, asyncState);
					state.EmitBccListResults.Add(result);
					return result;
				};

			// The subject parameter comes from MessageState.Subject, not from message.Subject. A
			// null or empty subject starts no text emission and leaves EmitSubjectResult null.
			if (!string.IsNullOrEmpty(subject))
				yield return (state, callback, asyncState) => state.EmitSubjectResult = _textRdfEmitter.BeginEmit(state.Context, subject, callback, asyncState);

			if (!string.IsNullOrEmpty(conversationSubject))
				yield return (state, callback, asyncState) => state.EmitConversationSubjectResult = _textRdfEmitter.BeginEmit(state.Context, conversationSubject, callback, asyncState);

			if (!string.IsNullOrEmpty(body))
				yield return (state, callback, asyncState) => state.EmitBodyResult = _textRdfEmitter.BeginEmit(state.Context, body, callback, asyncState);

			// An attachment is skipped when no file emitter was supplied or its File is null, so
			// EndEmit creates no attachment node for it.
			if (_fileRdfEmitter != null)
				foreach (var nextAttachment in message.Attachments)
				{
					var file = nextAttachment.File;
					var id = nextAttachment.Id;

					if (file != null)
						yield return (state, callback, asyncState) =>
						{
							var result = _fileRdfEmitter.BeginEmit(state.Context, file, callback, asyncState);
							// The attachment id and source attributes are stored with the async
							// result, so EndEmit can emit the attachment triples after the file
							// emission finishes.
							state.Attachments.Add(new AttachmentState(id, nextAttachment.SourceAttributes, result));
							return result;
						};
				}
		}
	}
}
