/*
 * Checks that text extraction agrees across paths: a plain-text file filters back to its own
 * words, a .doc filters to the same words as its .txt twin, and file-based FilterReader and
 * stream-based FilterStreamReader give the same text for one .doc. Embedded resources are copied
 * to temp files whose paths are recorded and deleted in Dispose, which xUnit calls after each test
 * because the class is IDisposable. Every comparison goes through NormalizeText, so only word
 * content and order count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

using EPocalipse.IFilter;

using Priberex.Filter;
using Priberex.IO;
using Priberex.Merced.Utilities;
using Priberex.Threading;

using Xunit;

namespace Priberex.Filter.Test
{
	/// <summary>
	/// Test the <see cref="FilterReader"/> and the <see cref="FilterStreamReader"/>.
	/// </summary>
	public class FilterReaderTest : IDisposable
	{
		#region Constructors

		public FilterReaderTest()
		{}

		#endregion Constructors

		#region Constants

		// NOTE: File names generally use this convention: {Title}_{Secondary Characteristic Abbreviations}.{extension}
		// Example: ExhibitB-Specs_S35Pages_I15Pages_M1Tab_P15Img
		// Secondary Characteristic Abbreviations:
		//   P - Picture
		//   S - Scanned
		//   I - Images Only
		//   M - Metadata

		private const string BasicWithImageAndFormatting = "BasicWithImageAndFormatting";

		#endregion Constants

		#region Fields

		/// <summary>
		/// Filled by GetResourceAsTempFile; Dispose deletes each path that still exists.
		/// </summary>
		private readonly HashSet<string> _tempFilenames = new HashSet<string>();
		#endregion Fields

		#region Methods

		#region Tests

		[Fact]
		public void PlaintextGivesSameTextBack()
		{
			string tempFilename = GetResourceAsTempFile( BasicWithImageAndFormatting + ".txt" );
			string filteredText = GetNormalizedFilteredTextFromFile( tempFilename );
			// The raw file content is normalized the same way as the filtered text, so line breaks
			// and case emitted by the filter don't affect equality.
			string expectedText = NormalizeText( File.ReadAllText( tempFilename ) );
			Assert.Equal( expectedText, filteredText );
		}

		[Fact]
		public void DocGivesJustPlaintextBack()
		{
			string textFile = GetResourceAsTempFile( BasicWithImageAndFormatting + ".txt" );
			string docFile = GetResourceAsTempFile( BasicWithImageAndFormatting + ".doc" );
			string textExtractedText = GetNormalizedFilteredTextFromFile( textFile );
			string docExtractedText = GetNormalizedFilteredTextFromFile( docFile );
			// The .doc holds an image and formatting, so equality shows that only the same words
			// as the .txt come out.
			Assert.Equal( textExtractedText, docExtractedText );
		}

		[Fact]
		public void FileAndStreamFilteringCreateSameResultForDoc()
		{
			string docFile = GetResourceAsTempFile( BasicWithImageAndFormatting + ".doc" );
			string fileText = GetNormalizedFilteredTextFromFile( docFile );
			string streamText;
			// Read straight from the assembly resource rather than a temp file, so the
			// stream-loading path of FilterStreamReader is exercised.
			using ( Stream docStream = AssemblyResourceExtensions.ResourceExtensions( Assembly.GetExecutingAssembly() )
				.GetResourceAsStreamBySuffix( BasicWithImageAndFormatting + ".doc" ) )
			{
				// Path.GetExtension returns ".doc" with its dot, which TryCreate accepts.
				string ext = Path.GetExtension( BasicWithImageAndFormatting + ".doc" );
				streamText = GetNormalizedFilteredTextFromStream( docStream, ext );
			}
			Assert.Equal( fileText, streamText );
		}
		#endregion Tests

		#region Helper methods

		/// <summary>
		/// Dispose of the <see cref="StaThreadPoolEx"/> used during testing and delete the
		/// temporary files created during testing.
		/// </summary>
		public void Dispose()
		{
			// The STA thread pool is disposed first, then each recorded temp file is removed.
			StaThreadPoolEx.Dispose();
			foreach ( string tempFilename in _tempFilenames )
			{
				// Failures are swallowed so one undeletable file doesn't stop cleanup of the rest
				// or fail teardown.
				try
				{
					if ( File.Exists( tempFilename ) )
					{
						File.Delete( tempFilename );
						LogUtilities.LogMethodInfo( String.Format( "Deleted {0}", tempFilename ) );
					}
				}
				catch ( Exception )
				{ }
			}
		}

		private string GetNormalizedFilteredTextFromFile( string filename )
		{
			FilterReader fr;
			// Asserting here makes a missing filter fail the test instead of leaving a null
			// reader.
			Assert.True( FilterReader.TryCreate( filename, out fr ) );
			using ( fr )
			{
				string filteredText = fr.ReadToEnd();
				return NormalizeText( filteredText );
			}
		}

		private string GetNormalizedFilteredTextFromStream( Stream theStream, string extension )
		{
			FilterStreamReader fsr;
			Assert.True( FilterStreamReader.TryCreate( theStream, extension, out fsr ) );
			using ( fsr )
			{
				string filteredText = fsr.ReadToEnd();
				return NormalizeText( filteredText );
			}
		}

		private static readonly char[] __splitChars = new char[] { ' ' };
		private static Regex _replaceWhitespaceRegex = new Regex( @"\s" );
		/// <summary>
		/// Each whitespace character becomes a space, the split drops empty runs, and the rest is
		/// rejoined with single spaces and lower-cased; "Hello\r\n  World\t" gives "hello world".
		/// </summary>
		private string NormalizeText( string filteredText )
		{
			string replacedWhitespace = _replaceWhitespaceRegex.Replace( filteredText, " " );

			string[] stuff = replacedWhitespace.Split( __splitChars, StringSplitOptions.RemoveEmptyEntries );
			string joined = String.Join( " ", stuff );
			string lower = joined.ToLowerInvariant();
			return lower;
		}

		private string GetResourceAsTempFile( string resourceNameSuffix )
		{
			using ( Stream resourceStream = AssemblyResourceExtensions.ResourceExtensions( Assembly.GetExecutingAssembly() )
				.GetResourceAsStreamBySuffix( resourceNameSuffix ) )
			{
				string tempFilename = Path.GetTempFileName();
				string oldTempFilename = tempFilename;
				// Path.GetExtension keeps its dot, so for ".doc" the name ends ".tmp..doc", still
				// ending in the resource's extension.
				tempFilename = tempFilename + @"." + Path.GetExtension( resourceNameSuffix );
				File.Move( oldTempFilename, tempFilename );
				// Recorded before the copy, so the file is still deleted in Dispose if writing
				// throws.
				_tempFilenames.Add( tempFilename );
				using ( Stream tempStream = File.OpenWrite( tempFilename ) )
				{
					StreamExtensions.CopyTo( resourceStream, tempStream, 50 * 1024 );
				}
				return tempFilename;
			}
		}
		#endregion Helper methods

		#endregion Methods
	}
}
