/*
 * Holds the XML element names exchanged with the filter host process, and turns a filter exception
 * into one string for an error callback.
 */
using System;
using System.Xml.Linq;

namespace Priberex.Filter
{
	internal static class FilterModel
	{
		#region Types

		internal enum Mode
		{
			InProcess,
			OutOfProcess
		}

		#endregion

		#region Methods

		internal static string FormatExceptionAsString( Exception ex, Mode theMode )
		{
			// Uses the mode's enum name, so an in-process failure reads "[IFilter handling
			// InProcess] - " followed by the message and the stack trace.
			string msg = String.Format( "[IFilter handling {0}] - {1} {2}",
				Enum.GetName( typeof(Mode), theMode ), ex.Message, ex.StackTrace );
			return msg;
		}
		#endregion

		#region Fields

		public static readonly XName RequestElement = "IFilter";
		public static readonly XName DocPathElement = "DocPath";
		public static readonly XName ResponseElement = "IFilterResponse";
		public static readonly XName FilteredTextElement = "FilteredText";
		public static readonly XName NoIFilterElement = "NoIFilter";
		public static readonly XName ExceptionElement = "Exception";

		#endregion Fields
	}
}
