using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Diagnostics;


namespace Priberex.Merced.Utilities
{
	/// <summary>
	/// Caches are keyed by the upper-cased extension with its dot (".TXT"), so lookups are
	/// case-insensitive. The registry scan runs once per process; icons are extracted on first
	/// request and kept for the process lifetime.
	/// </summary>
	public static class FileIconRegistry
	{
		#region Members
		private const int SMALL_ICON_SIZE = 16;
		private const int LARGE_ICON_SIZE = 32;
		private const int UnknownFileTypeIconIndex = 0;

		private static bool __initialized = false;
		/// <summary>
		/// Doubles as the lock object for one-time initialization and maps each extension to its
		/// raw DefaultIcon string, such as "path,index".
		/// </summary>
		private static Hashtable __iconsInfo = new Hashtable();
		private static Hashtable __iconImages = new Hashtable();
		private static Hashtable __iconLargeImages = new Hashtable();
		private static Hashtable __documentTypes = new Hashtable();
		#endregion

		#region Unmanaged Functions
		[DllImport("shell32.dll", CharSet=CharSet.Auto)]
			// Returns NULL if it fails.
		private static extern IntPtr ExtractIcon (int hInst, string lpszExeFileName, int nIconIndex);
	
		[DllImport("shell32.dll", CharSet=CharSet.Auto)]
			// Returns UINT_MAX if it fails, if nIcons is 0, then returns count.
		private static extern uint ExtractIconEx (string szFileName, int nIconIndex, IntPtr[] phiconLarge, IntPtr[] phiconSmall, uint nIcons);

		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		private static extern bool DestroyIcon (IntPtr handle);

		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		private static extern int DrawIconEx(IntPtr hdc, int xLeft, int yTop, IntPtr hIcon, int cxWidth, int cyWidth, uint istepIfAniCur, IntPtr dbrFlickerFreeDraw, uint diFlags);

		#endregion
		
		#region Return file icon
		/// <summary>
		/// Read the cache for this image type. 
		/// If the image doesn't exist, insert it into the cache and try again.
		/// </summary>
		/// <param name="file">Image to find</param>
		/// <returns>Image</returns>
		public static Image GetIconForFile(string @file)
		{
			return GetIconForFile(@file,false);
		}

        /// <summary>
        /// Get the extension for the given file.
        /// This function properly handles the case where the file has no extension.
        /// If the file has no extension, then this function returns an empty string.
        /// If the file's last segment detects as an extension, then this function returns that extension
        /// </summary>
        /// <param name="file">The file whose extension</param>
        /// <returns></returns>
        public static string GetFileExtension(string file)
        {
            string extension = String.Empty;
            if (!String.IsNullOrEmpty(file))
            {
                // Takes the text from the last dot on, dot included: "a.b.txt" gives ".txt";
                // "archive.tar.gz" gives ".gz"; a name with no dot gives an empty string.
                int index = file.LastIndexOf(".");
                if (index >= 0)
                {
                    extension = file.Substring(index);
                }
            }
            return extension;
        }

        /// <summary>
        /// Read the cache for this image type. 
        /// If the image doesn't exist, insert it into the cache and try again.
        /// </summary>
        /// <param name="file">Image to find</param>
        /// <param name="large">large Icon is needed</param>
        /// <returns>Image</returns>
        public static Image GetIconForFile(string file, bool large)
        {
            string extension = GetFileExtension(file);
            // A file with no extension has no association to look up, so callers get null rather
            // than a default icon.
            if (!String.IsNullOrEmpty(extension))
            {
                return GetIconForFileType(extension, large);
            }
            return null;
        }

        /// <summary>
        /// Get the document type for the given file.
        /// This function properly handles the case where the file has no extension.
        /// </summary>
        /// <param name="file">The file to get the document type for</param>
        /// <returns></returns>
        public static string GetDocumentTypeForFile(string file)
		{
            string extension = GetFileExtension(file);
            if (!String.IsNullOrEmpty(extension))
            {
                return GetDocumentTypeForFileType(extension);
            }
            return null;
		}
		#endregion

		#region fileType
		/// <summary>
		/// File type equivalent of GetIconForFile
		/// </summary>
		/// <param name="fileType">File type to find the image for</param>
		/// <returns>Image</returns>
		public static Image GetIconForFileType (string fileType)
		{
			return GetIconForFileType (fileType, false);
		}

		// this function can be used to inquire the cache for an icon for
		// the given fileType, without filling the cache
		public static Image GetCachedIconForFileType (string fileType, bool large)
		{
			Image image = null;
			InitializeIfNeeded();
			fileType = NormalizeFileType(fileType);
			// A small request is answered only from the small cache and a large request only from
			// the large cache, so the two sizes never substitute for each other.
			if (__iconImages.ContainsKey (fileType) && !large)			
				image = __iconImages[fileType] as Image;
			else
			{
				if (__iconLargeImages.ContainsKey(fileType))
				{
					if (large)
						image = __iconLargeImages[fileType] as Image;
				}
			}
			return image;
		}

		// this function can be used to inquire the cache for the document type for
		// the given fileType, without filling the cache

		public static string GetCachedDocumentTypeForFileType (string fileType)
		{
			// Unknown extensions yield an empty string here, whereas GetDocumentTypeForFile
			// returns null for a file without an extension.
			string documentType = ""; 
			InitializeIfNeeded();
			fileType = NormalizeFileType(fileType);
			if (__documentTypes.ContainsKey(fileType))
				documentType = __documentTypes[fileType] as string;
			return documentType;
		}

		private static string NormalizeFileType(string fileType)
		{
			// Throws NullReferenceException for a null file type; every public file-type entry
			// point passes through here.
			string extension = fileType.ToUpper();
			return extension;
		}

		/// <summary>
		/// Writes lock their table and use the indexer, so two threads that both miss the cache for
		/// the same extension do not collide here.
		/// </summary>
		private static void CacheIconForFileType(Image image, string fileType, bool large)
		{
			if (image != null)
			{
				fileType = NormalizeFileType(fileType);
				if (large)
					lock (__iconLargeImages) __iconLargeImages[fileType] = image;
				else
					lock (__iconImages) __iconImages[fileType] = image;
			}

		}

		private static void CacheDocumentTypeForFileType(string documentType, string fileType)
		{
			if (documentType != null)
			{
				fileType = NormalizeFileType(fileType);
				__documentTypes.Add (fileType, documentType);
			}
		}
		public static Image GetIconForFileType (string fileType, bool large)
		{
			InitializeIfNeeded();
			Image image = GetCachedIconForFileType(fileType, large);
			// A failed extraction returns null and is not cached, so that extension is extracted
			// again on every request.
			if (image == null)
			{
				image = ExtractIconForFileType( fileType, large);
				CacheIconForFileType(image, fileType, large);
			}
			return image;
		}

		/// <summary>
		/// Document types are filled only during the registry scan; this never reads the registry
		/// for an extension the scan missed.
		/// </summary>
		public static string GetDocumentTypeForFileType (string fileType)
		{
			InitializeIfNeeded();
			string docType = GetCachedDocumentTypeForFileType (fileType);
			return docType;
		}


        /// <summary>
        /// Extracts an Icon from the file associated with fileType
        /// </summary>
        /// <param name="fileType"></param>
        /// <param name="large">True to get a big icon, false to get a small icon</param>
        /// <returns></returns>
        public static Image ExtractIconForFileType(string fileType, bool large)
        {
            fileType = NormalizeFileType(fileType);
            Image image = null;
            string fileName = ""; 
            int iconIndex = 0;

			// Extensions without a DefaultIcon entry get the shell's unknown-file icon; that
			// result is cached like any other.
			if (!TryGetFileNameAndIconIndex(fileType, out fileName, out iconIndex))
			{
				//we did not recognize the file type, so we just return a default icon
                //and do not attempt to extract an icon from the file
				return DefaultIcon();
			}

            IntPtr[] largeIcon = new IntPtr[1] { IntPtr.Zero };
            IntPtr[] smallIcon = new IntPtr[1] { IntPtr.Zero };
            try
            {
                // For a large request the arrays swap places, so the wanted handle always lands in
                // smallIcon and the code after this reads one slot for both sizes.
                uint iconHandleCount = large ? ExtractIconEx(fileName, iconIndex, smallIcon, largeIcon, 1) : ExtractIconEx(fileName, iconIndex, largeIcon, smallIcon, 1);
                if (iconHandleCount > 0 && smallIcon[0] != IntPtr.Zero)
                {
                    // there's nothing that guarantees that the icon handle is of the requested size.
                    // Note that the circumstances under which you get an icon image of another size
                    // are very rare.  To ensure that this function returns an image of the correct size
                    // we draw the icon into a new bitmap of that size.
                    using (Icon icon = Icon.FromHandle(smallIcon[0]))
                    {
                        using (Icon clonedIcon = (Icon)icon.Clone())
                        {
                            using (SolidBrush brush = new SolidBrush(Color.White))
                            {
                                int iconDimension = large ? LARGE_ICON_SIZE : SMALL_ICON_SIZE;
                                // A 16x16 or 32x32 bitmap with a white background; the caller owns
                                // it and must dispose it.
                                Bitmap bmp = new Bitmap(iconDimension, iconDimension);
                                using (Graphics gfx = Graphics.FromImage(bmp))
                                {
                                    gfx.FillRectangle(brush, 0, 0, iconDimension, iconDimension);
                                    gfx.DrawIcon(clonedIcon, new Rectangle(0, 0, iconDimension, iconDimension));
                                }
                                image = bmp;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Note.  These calls to destroy the icons immediately after we have used them 
                // does look rather scary, but if it weren't needed then it also wouldn't be in the
                // example code provided in the Platform SDK
                foreach (IntPtr icon in smallIcon)
                {
                    if (icon != IntPtr.Zero)
                        DestroyIcon(icon);
                }
                foreach (IntPtr icon in largeIcon)
                {
                    if (icon != IntPtr.Zero)
                        DestroyIcon(icon);
                }
            }
            return image;
        }

		private static Image DefaultIcon()
		{
			IntPtr handle = Process.GetCurrentProcess().Handle;
			string fileName = System.IO.Path.Combine(Environment.SystemDirectory, "shell32.dll");
			// Without Windows' shell32 (under Mono) the unknown file type gets Windows Forms'
			// application icon.
			if (!System.IO.File.Exists(fileName))
				return SystemIcons.Application.ToBitmap();
			// The return of ExtractIcon is not checked before Icon.FromHandle. This handle is
			// never destroyed.
			IntPtr hIcon = ExtractIcon(handle.ToInt32(), fileName, UnknownFileTypeIconIndex);
			Icon icon = Icon.FromHandle(hIcon);
			return icon.ToBitmap();
		}

		/// <summary>
		/// Initializes the FileIconRegistry.
		/// </summary>
		public static void Initialize()
		{
			InitializeIfNeeded();
		}

		private static void InitializeIfNeeded()
		{
			// Serializes the one-time scan, so concurrent first callers wait for the full registry
			// walk.
			lock (__iconsInfo) 
			{
				if (!__initialized)
				{
					try
					{
						LogMethodInfoScope scope = LogMethodInfoScope.Create();
						{
							using (scope)
							{
								LogUtilities.LogFormattedMethodInfo("Accessing ClassesRoot");
								RegistryKey rkRoot = Registry.ClassesRoot;
                                
								LogUtilities.LogFormattedMethodInfo("Accessing ClassesRoot sub key names");
								// Enumerates every key under HKEY_CLASSES_ROOT; this can be
								// thousands of keys and is the slow part of startup.
								string[] subKeyNames = rkRoot.GetSubKeyNames();
								
								LogUtilities.LogFormattedMethodInfo("ClassesRoot sub key count = {0}", subKeyNames.Length);

								foreach (string keyName in subKeyNames)
								{
									InitializeFromRegistryKey(rkRoot, keyName);
								}

								rkRoot.Close();

							}
						}
					}
					catch (Exception e)
					{
						throw e;
					}
					finally
					{
						// Set even when the scan throws, so a failed scan is never retried and the
						// caches stay partly filled.
						__initialized = true;
					}
				}
			}
		}

		/// <summary>
		/// Each key is isolated by the catch, so one unreadable or malformed key does not stop the
		/// scan of the rest.
		/// </summary>
		private static void InitializeFromRegistryKey(RegistryKey rkRoot, string keyName)
		{
            try
            {
                LogUtilities.LogFormattedMethodInfo("Initializing icon from registry key: {0}", keyName);
                string fileType = NormalizeFileType(keyName);
                ExtensionInfo extensionInfo;
                if (TryGetExtensionInfo(fileType, rkRoot, out extensionInfo))
                {
                    LogUtilities.LogFormattedMethodInfo("Found extension info for registry key: {0}", fileType);
                    if (!String.IsNullOrEmpty(extensionInfo.IconPath))
                        __iconsInfo.Add(fileType, extensionInfo.IconPath);
                    if (!String.IsNullOrEmpty(extensionInfo.DocumentType))
                        CacheDocumentTypeForFileType(extensionInfo.DocumentType, fileType);
                }
            }
            catch (Exception)
            {
            }

		}


		private static bool TryGetFileNameAndIconIndex(string fileType,  out string fileName, out int iconIndex)
		{
			fileName = "";
			iconIndex = 0;

			if (!__iconsInfo.ContainsKey(fileType))
			{
                return false;
			}
			string iconPath = __iconsInfo[fileType].ToString();
			if (String.IsNullOrEmpty(iconPath))
			{
				return false;
			}

			string iconIndexString = "";

			// "shell32.dll,-3" splits into file "shell32.dll" and index "-3". A comma at position
			// 0 is not split, so the whole string becomes the file name.
			int n = iconPath.IndexOf(",");
			if (n > 0)
			{
				fileName = iconPath.Substring(0, n);
				iconIndexString = iconPath.Substring(n+1);
			}
			else
			{
				fileName =  iconPath;                        
			}


			if (!String.IsNullOrEmpty(iconIndexString))
			{
				// A non-numeric index throws FormatException out to the caller of
				// GetIconForFileType. An index of -1 is mapped to 0; other negatives pass through
				// to ExtractIconEx.
				iconIndex = int.Parse(iconIndexString);
				if (iconIndex == -1)
					iconIndex = 0;
			}
            return true;
		}

		private static bool TryGetExtensionInfo(string extension, RegistryKey rkRoot, out ExtensionInfo extensionInfo)
		{
			bool gotInfo = false;
			extensionInfo = new ExtensionInfo();
			extensionInfo.IconPath = string.Empty;
			extensionInfo.DocumentType = string.Empty;

			string keyIcon = string.Empty;
			string documentType = string.Empty;

			if (String.IsNullOrEmpty(extension))
				return false;

			int n = extension.IndexOf(".");

			// Only keys starting with a dot are extensions; ProgID keys such as "txtfile" are
			// skipped here.
			if(n != 0)		// ignore cases like "KeyName" REG_SZ "file.ext" in HKEY_CLASSES_ROOT
				return false;

			// access HKEY_CLASSES_ROOT\.ext and get the default key
			RegistryKey rkExt = rkRoot.OpenSubKey(extension);
			if(rkExt == null)
				return false;

			// getvalue returns null if the key doesn't exit
			object o = rkExt.GetValue("");
			if (o == null)
				return false;

			keyIcon = ExtractDefaultIconFromKey(o.ToString(), rkRoot);
			documentType = ExtractDocumentTypeFromKey(o.ToString(), rkRoot);

			// If the ProgID has no DefaultIcon, its CurVer ProgID is tried for the icon and the
			// document type, replacing the first document type even if that one was found.
			if (string.IsNullOrEmpty(keyIcon))
			{
				string curVer = ExtractCurrentVersionFromKey(o.ToString(), rkRoot);
				if (!string.IsNullOrEmpty(curVer))
				{
					keyIcon = ExtractDefaultIconFromKey(curVer, rkRoot); // try CurVer
					documentType = ExtractDocumentTypeFromKey(curVer, rkRoot);
				}
			}

			if (!string.IsNullOrEmpty(keyIcon)) // got the icon
			{
				extensionInfo.IconPath = keyIcon;
				gotInfo = true;
			}

			if (!string.IsNullOrEmpty(documentType)) // got the document type
			{
				extensionInfo.DocumentType = documentType;
				gotInfo = true;
			}

			rkExt.Close();
			return gotInfo;
		}
		
		private static string ExtractDocumentTypeFromKey(string key, RegistryKey rkRoot)
		{
			// access HKEY_CLASSES_ROOT\key and get the default key
            string documentType = string.Empty;
            RegistryKey rkFile = rkRoot.OpenSubKey(key);
            if(rkFile != null)
            {
                object o = rkFile.GetValue("");
                if (o != null)
                {
                    documentType = o.ToString();
                }
                rkFile.Close();
            }
            return documentType;
		}

		private static string ExtractDefaultIconFromKey(string key, RegistryKey rkRoot)
		{
			string keyIcon = null;
			RegistryKey rkFile = rkRoot.OpenSubKey(key);
            string filtype = "";
            if (rkFile != null && rkFile.GetValue("") != null)
            {
                filtype = rkFile.GetValue("").ToString();
            }
			string keyPth = key + @"\DefaultIcon";
			// access HKEY_CLASSES_ROOT\key\DefaultIcon and get the default key
			RegistryKey rkIco = rkRoot.OpenSubKey(keyPth);
			if(rkIco != null)
			{
				object o = rkIco.GetValue("");
				if (o != null)
				{
					// Quotes are removed so a quoted path with an ",index" suffix still splits on
					// the comma.
					keyIcon = o.ToString().Replace("\"", "");
				}
				rkIco.Close();
			}
			LogUtilities.LogFormattedMethodInfo("{0}: {1}: {2}", key, keyIcon, filtype);
			return keyIcon;
		}

		private static string ExtractCurrentVersionFromKey(string key, RegistryKey rkRoot)
		{
			string curVer = null;
			string keyCurVerPth = key + @"\CurVer";
			// access HKEY_CLASSES_ROOT\key\CurVer and get the current version of the file association
			RegistryKey rkCurVer = rkRoot.OpenSubKey(keyCurVerPth);
			if(rkCurVer != null)
			{
				object o = rkCurVer.GetValue("");
				if (o != null)
				{
					curVer = o.ToString();
				}
				rkCurVer.Close();
			}
			return curVer;
		}
		#endregion Private Members

        #region Private Classes
        private class ExtensionInfo
        {
            public string IconPath = string.Empty;
            public string DocumentType = string.Empty;
        }
        #endregion

    }
}
