/*
 * Checks FileUtilities.CalculateSafeFilePath and MakeValidPath against randomly built names and
 * paths. The CalculateSafeFilePath facts size the directory from MAX_FOLDER_LENGTH and vary the
 * file name's length, extension and characters. They assert whether the combined path comes back
 * unchanged and which parts survive. The MakeValidPath facts check that well-formed paths pass
 * through untouched and that paths full of invalid characters are altered into something Path can
 * parse.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;
namespace Priberex.Merced.Utilities.Test {
    public class FileUtilitiesTest {
        private readonly Random _rnd = new Random();
        [Fact]
        public void CalculateSafeFilePath_NonTruncated() {
            var dirLength = FileUtilities.MAX_FOLDER_LENGTH / 2;
            var tailLength = 54;
            // The prefix counts toward dirLength, so the directory is exactly half of
            // MAX_FOLDER_LENGTH; the name is 54 characters plus ".extension", 64 in all, and must
            // come back as Path.Combine would build it.
            var directory = BuildString("C:\\", "DIRECTORY\\", dirLength);
            var fileName  = BuildString("File-", "FILE", tailLength) + ".extension";
            var calculatedPath = FileUtilities.CalculateSafeFilePath(directory, fileName);
            Assert.Equal(Path.Combine(directory, fileName), calculatedPath);
        }
        [Fact]
        public void CalculateSafeFilePath_Truncated_PreservesExtension() {
            var dirLength = FileUtilities.MAX_FOLDER_LENGTH / 2;
            var tailLength = 218;
            // This filler has no backslash, so the directory is one long segment; the
            // 228-character name must be shortened while keeping both its extension and its
            // directory.
            var directory = BuildString("C:\\", "DIRECTORY", dirLength);
            var fileName  = BuildString("File-", "FILE", tailLength) + ".extension";
            var calculatedPath = FileUtilities.CalculateSafeFilePath(directory, fileName);
            Assert.NotEqual(Path.Combine(directory, fileName), calculatedPath);
            Assert.Equal(".extension", Path.GetExtension( calculatedPath ) );
            Assert.Equal(directory, Path.GetDirectoryName( calculatedPath ) );
        }
        [Fact]
        public  void CalculateSafeFilePath_Truncated_DirTooLong() {
            var dirLength = FileUtilities.MAX_FOLDER_LENGTH;
            var tailLength = 109;
            var directory = BuildString("C:\\", "DIRECTORY\\", dirLength);
            // With the directory at the full MAX_FOLDER_LENGTH and a very long extension, the
            // extension must still end the result, which stays longer than 218 characters.
            var fileName  = BuildString("File-", "FILE", tailLength) + ".really_long_extension_that_will_exceed_available_space";
            var calculatedPath = FileUtilities.CalculateSafeFilePath(directory, fileName);
            Assert.NotEqual(Path.Combine(directory, fileName), calculatedPath);
            Assert.Equal(".really_long_extension_that_will_exceed_available_space", Path.GetExtension( calculatedPath ) );
            Assert.True( calculatedPath.Length > 218);
        }
        [Fact]
        public void CalculateSafeFilePath_InvalidChars() {
            var dirLength = FileUtilities.MAX_FOLDER_LENGTH / 2;
            var tailLength = 54;
            var directory = BuildString("C:\\", "DIRECTORY\\", dirLength);
            // Names drawn from this filler mix in quote, colon and pipe, so the result is expected
            // to differ from the plain concatenation.
            var fileName  = BuildString("File-", "FILE &|\":[]{}", tailLength) + ".eml";
            var calculatedPath = FileUtilities.CalculateSafeFilePath(directory, fileName);
            Assert.NotEmpty(calculatedPath);
            Assert.NotEqual(directory + Path.DirectorySeparatorChar + fileName, calculatedPath);
        }
        [Fact]
        public void CalculateSafeFilePath_InvalidChars_SpecificFailingCase1() {
            var dirLength = FileUtilities.MAX_FOLDER_LENGTH / 2;
            var directory = BuildString("C:\\", "DIRECTORY\\", dirLength);
            // This literal name holds a tab and a colon.
            var calculatedPath = FileUtilities.CalculateSafeFilePath(directory, "[shared] Fwd: [Announcements] CFP Research in the Large workshop at\tUbiComp 2010 & Special Issue IJMHCI.msg");
            Assert.NotEmpty(calculatedPath);
            Assert.NotEqual(directory + Path.DirectorySeparatorChar + "[shared] Fwd: [Announcements] CFP Research in the Large workshop at\tUbiComp 2010 & Special Issue IJMHCI.msg", calculatedPath);
        }
        [Fact]
        public void MakeValidPath_ValidPathsUnchanged() {
            // UNC, volume-prefixed, rooted, relative with dot segments, bare-name and
            // trailing-separator paths must each come back identical.
            Assert.Equal(@"\\server\dir\file.txt", FileUtilities.MakeValidPath(@"\\server\dir\file.txt"));
            Assert.Equal(@"volume:\dir\subdir\anotherFile.longExtension", FileUtilities.MakeValidPath(@"volume:\dir\subdir\anotherFile.longExtension"));
            Assert.Equal(@"\first\second\theFile.jiggy", FileUtilities.MakeValidPath(@"\first\second\theFile.jiggy"));
            Assert.Equal(@"subdir1\subdir2\subdir3\theFile.pdf", FileUtilities.MakeValidPath(@"subdir1\subdir2\subdir3\theFile.pdf"));
            Assert.Equal(@"..\..\..\.\subdir\fileWithoutExtensionOrDirectory", FileUtilities.MakeValidPath(@"..\..\..\.\subdir\fileWithoutExtensionOrDirectory"));
            Assert.Equal(@"someFilename.abc", FileUtilities.MakeValidPath(@"someFilename.abc"));
            Assert.Equal(@"dir1\dir2\", FileUtilities.MakeValidPath(@"dir1\dir2\"));
        }
        [Fact]
        public void MakeValidPath_InvalidPaths() {
            //Test that path chars and then a lot of filename chars all are handled properly.
            var sb = new StringBuilder();
            sb.Append(Path.GetInvalidPathChars());
            sb.Append(Path.GetInvalidFileNameChars());
            var testChars = sb.ToString() + "Some valid path chars 1234";
            // With an empty prefix this yields five characters taken only from the invalid path
            // characters, and every path below starts with them, so MakeValidPath always has
            // something to change.
            var prefix = BuildString(string.Empty, new string(Path.GetInvalidPathChars()), 5);
            var dirLength = FileUtilities.MAX_FOLDER_LENGTH / 2;
            string invalidPath = null;
            string validatedPath = null;
            for (int i = 0; i < 100; i++) {
                // Lengths run from 1 to dirLength; below 5 the string is just the prefix, since
                // BuildString never trims it.
                invalidPath = BuildString(prefix, testChars, _rnd.Next(1, dirLength+1));
                validatedPath = FileUtilities.MakeValidPath(invalidPath);
                Assert.NotEqual(invalidPath, validatedPath);
                // These calls are there so that any exception fails the fact; on .NET Framework
                // both throw ArgumentException for invalid path characters.
                Path.GetDirectoryName(validatedPath);   //no exceptions, yay!
                Path.GetExtension(validatedPath);       //no exceptions, yay!
            }
        }
        /// <summary>
        /// Appends characters picked at random from fillerCharacters after prefix until the total
        /// length reaches numChars, with the prefix counted; for example BuildString("C:\\", "AB",
        /// 6) gives C:\ followed by three letters, each A or B.
        /// </summary>
        private string BuildString(string prefix, string fillerCharacters, int numChars) {
            var chars = fillerCharacters.ToArray();
            var builder = new StringBuilder(numChars);
            builder.Append(prefix);
            while (builder.Length < numChars) {
                builder.Append(chars[_rnd.Next(0, chars.Length)]);
            }
            return builder.ToString();
        }
    }
}
