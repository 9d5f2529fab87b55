/*
 * An exception that carries a reporting mode and a string dictionary of details for error reports.
 * Every constructor chains to the four-argument one, which stores the mode and passes details
 * through AddDetails. Details given to the constructor are therefore filtered the same way as
 * details added later. Constructors that take no mode use LogAndShowToUser.
 */
namespace Priberex.Reporting
{
	using System;
	using System.Collections.Generic;

	public class ReportableException : Exception
	{
		#region Static properties

		public const ReportingMode DefaultMode = ReportingMode.LogAndShowToUser;

		#endregion

		#region Fields

		/// <summary>
		/// Holds only entries whose key and value are both non-empty; a repeated key keeps the last
		/// value.
		/// </summary>
		private readonly Dictionary<string, string> _details = new Dictionary<string, string>();
		private ReportingMode _mode;

		#endregion

		#region Constructor + Destructor

		public ReportableException(string message) : this(message, ReportingMode.LogAndShowToUser)
		{
		}

		public ReportableException(string message, ReportingMode mode) : this(message, null, mode)
		{
		}

		public ReportableException(string message, Exception inner) : this(message, null, ReportingMode.LogAndShowToUser, inner)
		{
		}

		public ReportableException(string message, IEnumerable<KeyValuePair<string, string>> details) : this(message, details, ReportingMode.LogAndShowToUser)
		{
		}

		public ReportableException(string message, IEnumerable<KeyValuePair<string, string>> details, ReportingMode mode) : this(message, details, mode, null)
		{
		}

		public ReportableException(string message, IEnumerable<KeyValuePair<string, string>> details, ReportingMode mode, Exception innerException) : base(message, innerException)
		{
			_mode = mode;

			AddDetails(details);
		}

		#endregion

		#region Public properties

		/// <summary>
		/// A missing name returns String.Empty rather than throwing, so callers cannot tell a
		/// missing name from one that was never added.
		/// </summary>
		public string this[string name]
		{
			get
			{
				string val;
				if (_details.TryGetValue(name, out val))
					return val;

				return String.Empty;
			}
		}

		/// <summary>
		/// Exposes the live dictionary, so details added after this is read show up in later
		/// enumerations.
		/// </summary>
		public IEnumerable<KeyValuePair<string, string>> Details
		{
			get { return _details; }
		}

		public ReportingMode Mode
		{
			get { return _mode; }
		}

		#endregion

		#region Methods

		public void AddDetail(string key, string value)
		{
			// Pairs with a null or empty key or value are skipped silently.
			if (!String.IsNullOrEmpty(key) && !String.IsNullOrEmpty(value))
			{
				_details[key] = value;
			}
		}

		public void AddDetails(IEnumerable<KeyValuePair<string, string>> details)
		{
			if (details != null)
			{
				foreach (var kvp in details)
				{
					AddDetail(kvp.Key, kvp.Value);
				}
			}
		}

		#endregion
	}
}
