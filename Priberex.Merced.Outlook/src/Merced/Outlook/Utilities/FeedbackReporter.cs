/*
 * Writes a plain-text report of feedback entries, custom entities and sorted item lists to a
 * timestamped file in the temporary directory, and can then open that file. Create builds the path
 * and the private constructor opens the writer. Every Report method appends its block to that one
 * shared writer. Flush should run before Launch so the buffered text is on disk when the file
 * opens.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Priberex.Merced.Core;
using Priberex.Merced.Core.Feedback;
using Priberex.Merced.Core.Query;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.Outlook.Utilities
{
	public class FeedbackReporter
	{
		private string _filePath = null;
		/// <summary>
		/// The constructor opens this writer and every Report method writes to it. Output stays
		/// buffered until Flush is called.
		/// </summary>
		private StreamWriter _feedbackWriter = null;

		private FeedbackReporter(string filePath)
		{
			_filePath = filePath;
			// File.CreateText overwrites any existing file at this path.
			_feedbackWriter = File.CreateText(filePath);
		}

		public static FeedbackReporter Create()
		{
			string tempDir = FileUtilities.GetTemporaryDirectoryPath();
			FileUtilities.EnsureDirectoryExists(tempDir);

			string reportPathTemplate = tempDir + Path.DirectorySeparatorChar + "FeedbackReport-({0}).txt";
			string reportPath = string.Format(reportPathTemplate, FileUtilities.GenerateTimestampString());
			FeedbackReporter reporter = new FeedbackReporter(reportPath);
			return reporter;
		}

		public void ReportFeedback(IEnumerable<IFeedback> feedbacks)
		{
			foreach (IFeedback feedback in feedbacks)
			{
				ReportFeedback(feedback);
			}
		}

		/// <summary>
		/// A node with an INamedProperty shows as "Name (Id)". Without one, the object falls back
		/// to its Id but the subject falls back to the node's ToString.
		/// </summary>
		public void ReportFeedback(IFeedback feedback)
		{
			INamedProperty objectName = feedback.ObjectNode.Get<INamedProperty>();
			INamedProperty subjectName = feedback.SubjectNode.Get<INamedProperty>();

			string objectString = objectName == null
									  ? feedback.ObjectNode.Id.ToString()
									  : string.Format("{0} ({1})", objectName.Name,
													  feedback.ObjectNode.Id.ToString());
			string subjectString = subjectName != null
									   ? string.Format("{0} ({1})", subjectName.Name,
													   feedback.SubjectNode.Id.ToString())
									   : feedback.SubjectNode.ToString();

			_feedbackWriter.WriteLine("Feedback entry:");
			_feedbackWriter.WriteLine("Object:  {0}", objectString);
			_feedbackWriter.WriteLine("Subject: {0}", subjectString);
			_feedbackWriter.WriteLine("Value:   {0}", feedback.Value);
			_feedbackWriter.WriteLine("");
		}

		public void ReportCustomizedNodes(IEnumerable<INode> nodes)
		{
			foreach (INode node in nodes)
			{
				// Only flags exactly equal to Custom count. A value with other bits set besides
				// Custom fails the == test and is skipped.
				if (node.Has<IFlagsProperty<EntitySourceFlags>>())
				{
					IFlagsProperty<EntitySourceFlags> flags = node.Get<IFlagsProperty<EntitySourceFlags>>();
					if (flags.Flags == EntitySourceFlags.Custom)
					{
						ReportCustomizedNode(node);
					}
				}
			}
		}

		public void ReportCustomizedNode(INode entitySourceNode)
		{
			// An unnamed node gets an empty name, so the line reads " (Id)".
			string name = entitySourceNode.Has<INamedProperty>()
							  ? entitySourceNode.Get<INamedProperty>().Name
							  : string.Empty;
			string entityString = string.Format("{0} ({1})", name, entitySourceNode.Id.ToString());

			// Kinds that GetNodeKindString does not list print as "Custom entity ():".
			_feedbackWriter.WriteLine("Custom entity ({0}):", GetNodeKindString(entitySourceNode.Kind));
			_feedbackWriter.WriteLine("Entity:  {0}", entityString);
			_feedbackWriter.WriteLine("");
		}

		public void ReportItems(IEnumerable<INode> nodes)
		{
			ReportItems(nodes, string.Empty);
		}

		public void ReportItems(IEnumerable<INode> nodes, string caption)
		{
			// The caption is written verbatim between the quotes, so the default overload yields
			// NodeKind="".
			_feedbackWriter.WriteLine("<EntityList NodeKind=\"" + caption + "\">");

			// This sorts by name with string.CompareTo. Unnamed nodes compare as the empty string
			// and therefore sort before named ones.
			Comparison<INode> compareNodesByName = (node1, node2) =>
				{
					INamedProperty node1Name = node1.Get<INamedProperty>();
					INamedProperty node2Name = node2.Get<INamedProperty>();

					var node1Str = node1Name != null ? node1Name.Name : string.Empty;
					var node2Str = node2Name != null ? node2Name.Name : string.Empty;

					return node1Str.CompareTo(node2Str);
				};

			// Copying to an array leaves the caller's sequence untouched. Array.Sort is not
			// stable, so nodes with equal names may appear in any order.
			INode[] nodeArray = nodes.ToArray();
			Array.Sort<INode>(nodeArray, compareNodesByName);

			foreach (INode node in nodeArray)
			{
				ReportItem(node);
			}

			_feedbackWriter.WriteLine("</EntityList>");
			_feedbackWriter.WriteLine("");
		}

		public void ReportItem(INode node)
		{
			INamedProperty name = node.Get<INamedProperty>();
			// Unlike ReportCustomizedNode, an unnamed item prints its Id instead of a blank.
			string nameString = name != null ? string.Format("{0}", name.Name) : node.Id.ToString();

			_feedbackWriter.WriteLine("{0}", nameString);
		}

		public void Flush()
		{
			_feedbackWriter.Flush();
		}

		/// <summary>
		/// Nothing happens if the file no longer exists. Otherwise Process.Start hands the path to
		/// the shell, which opens it with the associated program.
		/// </summary>
		public void Launch()
		{
			if (File.Exists(_filePath))
			{
				Process.Start(_filePath);
			}
		}

		/// <summary>
		/// This maps a node kind to a display label, and any kind not listed in the switch returns
		/// an empty string.
		/// </summary>
		public static string GetNodeKindString(NodeKind kind)
		{
			var nodeKindString = string.Empty;

			switch (kind)
			{
				case NodeKind.Person:
					nodeKindString = "Person";
					break;

				case NodeKind.Organization:
					nodeKindString = "Organization";
					break;

				case NodeKind.Topic:
					nodeKindString = "Topic";
					break;

				case NodeKind.DateTime:
					nodeKindString = "DateTime";
					break;

				case NodeKind.PhoneNumber:
					nodeKindString = "Phone Number";
					break;

				case NodeKind.Url:
					nodeKindString = "URL";
					break;

				case NodeKind.StreetAddress:
					nodeKindString = "Street Address";
					break;

				case NodeKind.CapitalizedSequence:
					nodeKindString = "Capitalized Sequence";
					break;

				case NodeKind.Location:
					nodeKindString = "Location";
					break;

				case NodeKind.Abbreviation:
					nodeKindString = "Abbreviation";
					break;
			}

			return nodeKindString;
		}
	}
}
