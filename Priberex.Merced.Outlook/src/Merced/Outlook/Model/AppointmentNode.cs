/*
 * Holds a fixed copy of an appointment's entry id, subject and start and end times, with settable
 * organizer and location, and presents it as a Core.INode of kind EmailAppointment. It carries no
 * typed properties: Has returns false, Get returns the default, and GetAll and Properties are
 * empty sequences. CreateFromAppointmentItem fills it from an RDO appointment.
 */
namespace Priberex.Merced.Outlook.Model
{
	using System;
	using System.Collections.Generic;
	using Core = Priberex.Merced.Core;
	using Outlook = Priberex.Merced.Outlook;
	using Ui = Priberex.Merced.Outlook.Ui;
	using Redemption;

	public class AppointmentNode : Core.INode
	{
		public AppointmentNode(string entryId, string subject, DateTime startDate, DateTime endDate)
		{
			_subject = subject;
			_entryId = entryId;
			_startDate = startDate;
			_endDate = endDate;
		}

		#region Public methods

		public static AppointmentNode CreateFromAppointmentItem(RDOAppointmentItem appointmentItem)
		{
			// Values are copied out, so the node does not keep the RDO appointment.
			return new AppointmentNode(appointmentItem.EntryID, appointmentItem.Subject, appointmentItem.Start, appointmentItem.End)
			{
				Organizer = appointmentItem.Organizer,
				Location = appointmentItem.Location
			};
		}

		#endregion

		#region Public properties

		public Core.NodeKind Kind
		{
			get { return Core.NodeKind.EmailAppointment; }
		}

		public Core.Identity Id
		{
			// Built from EntryId again on every read.
			get { return Core.Identity.FromString(EntryId); }
		}

		/// <summary>
		/// The node has no typed properties, so every query reports none whatever the type.
		/// </summary>
		public bool Has<T>()
					where T : Core.IProperty
		{
			return false;
		}

		public T Get<T>()
			where T : Core.IProperty
		{
			return default(T);
		}

		public IEnumerable<T> GetAll<T>()
					where T : Core.IProperty
		{
			yield break;
		}

		public IEnumerable<Core.IProperty> Properties
		{
			get { yield break; }
		}

		public string Subject
		{
			get { return _subject; }
		}

		public string EntryId
		{
			get { return _entryId; }
		}

		public DateTime Start
		{
			get { return _startDate; }
		}

		public DateTime End
		{
			get { return _endDate; }
		}

		public string Organizer
		{
			get { return _organizer; }
			set { _organizer = value; }
		}

		public string Location
		{
			get { return _location; }
			set { _location = value; }
		}

		#endregion

		#region Private fields

		private string _subject;
		private string _entryId;
		private string _organizer;
		private string _location;
		private DateTime _startDate;
		private DateTime _endDate;

		#endregion
	}
}
