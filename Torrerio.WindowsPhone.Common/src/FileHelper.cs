/*
 * Wraps the application's isolated storage in static calls that create folders and write, read,
 * copy, list and delete files. Each call opens the application's user store and disposes it before
 * returning, so no store handle outlives a call. Methods ending in NE run the same operation and
 * discard any exception. They report failure by a null or false result, or not at all.
 */
namespace Torrerio.WindowsPhone.Common
{
    using System;
    using System.IO;
    using System.IO.IsolatedStorage;

    public class FileHelper
    {
        #region functions

        public static void CreateDirectory(string dir)
        {
            using (var appStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Checking first makes repeated calls with the same folder do nothing.
                if (!appStorage.DirectoryExists(dir))
                {
                    appStorage.CreateDirectory(dir);
                }
            }
        }

        public static void WriteTo(string fileName, Stream stream, FileMode mode)
        {
            using (var appStorage = IsolatedStorageFile.GetUserStoreForApplication())
            using (var fileStream = new IsolatedStorageFileStream(fileName, mode, appStorage))
            using (var streamWriter = new StreamWriter(fileStream))
            {
                // The char buffer is sized by the stream's length, and a single Read call fills it
                // from the stream's current position.
                char[] buffer = new char[stream.Length];
                // Disposing the StreamReader also closes the caller's stream, so that stream
                // cannot be used after this call.
                using (var reader = new StreamReader(stream))
                {
                    // Read returns the count of chars actually decoded; only those are written.
                    int count = reader.Read(buffer, 0, buffer.Length);
                    streamWriter.Write(buffer, 0, count);
                }
            }
        }

        public static void WriteTo(string fileName, byte[] buffer, FileMode mode)
        {
            using (var appStorage = IsolatedStorageFile.GetUserStoreForApplication())
            using (var fileStream = new IsolatedStorageFileStream(fileName, mode, appStorage))
            using (var binaryWriter = new BinaryWriter(fileStream))
            {
                // BinaryWriter.Write(byte[]) writes the raw bytes with no length prefix, so under
                // Create the file size equals the buffer length.
                binaryWriter.Write(buffer);
            }
        }

        public static void WriteTo(string fileName, string content, FileMode mode)
        {
            using (var appStorage = IsolatedStorageFile.GetUserStoreForApplication())
            using (var fileStream = new IsolatedStorageFileStream(fileName, mode, appStorage))
            using (var writer = new StreamWriter(fileStream))
            {
                // Append adds the text after the existing contents, while Create replaces them.
                writer.Write(content);
            }
        }

        public static void WriteToNE(string fileName, string content, FileMode mode)
        {
            // Swallows every exception, so the caller gets no sign that the write failed.
            try
            {
                WriteTo(fileName, content, mode);
            }
            catch (Exception)
            {
            }
        }

        public static void WriteToNE(string fileName, Stream stream, FileMode mode)
        {
            try
            {
                WriteTo(fileName, stream, mode);
            }
            catch (Exception)
            {
            }
        }

        public static void WriteTo(string fileName, string content)
        {
            WriteTo(fileName, content, FileMode.Create);
        }

        public static void WriteToNE(string fileName, string content)
        {
            WriteToNE(fileName, content, FileMode.Create);            
        }

        public static void WriteToNE(string fileName, Stream content)
        {
            WriteToNE(fileName, content, FileMode.Create);
        }

        public static void AppendTo(string fileName, string content)
        {
            WriteTo(fileName, content, FileMode.Append);
        }

        public static string ReadFrom(string fileName)
        {
            string content = null;
            using (var appStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // A missing file returns null, whereas an existing empty file returns an empty
                // string.
                if (appStorage.FileExists(fileName))
                {
                    using (var fileStream = new IsolatedStorageFileStream(fileName, FileMode.Open, FileAccess.Read, appStorage))
                    using (var reader = new StreamReader(fileStream))
                    {
                        content = reader.ReadToEnd();
                    }
                }
            }

            return content;
        }

        public static string ReadFromNE(string fileName)
        {
            string content = null;
            try
            {
                // Null here can mean either a missing file or a failed read.
                content = ReadFrom(fileName);
            }
            catch (Exception)
            {
            }

            return content;
        }

        public static bool ReadByteFrom(string fileName, byte[] bytes)
        {
            bool success = false;
            using (var appStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (appStorage.FileExists(fileName))
                {
                    using (var fileStream = new IsolatedStorageFileStream(fileName, FileMode.Open, FileAccess.Read, appStorage))
                    {
                        // A single Read may fill fewer bytes than the array holds, and the rest
                        // keeps its previous contents. The result only reports that the file
                        // existed.
                        fileStream.Read(bytes, 0, bytes.Length);
                        success = true;
                    }
                }
            }

            return success; 
        }

        public static byte[] ReadByteFrom(string fileName)
        {
            byte[] bytes = null;
            using (var appStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (appStorage.FileExists(fileName))
                {
                    using (var fileStream = new IsolatedStorageFileStream(fileName, FileMode.Open, FileAccess.Read, appStorage))
                    {
                        // The array is sized to the file's length; a missing file leaves bytes
                        // null.
                        bytes = new byte[fileStream.Length];
                        fileStream.Read(bytes, 0, bytes.Length);
                    }
                }
            }

            return bytes;
        }


        public static Stream GetStreamFrom(string fileName)
        {
            var buffer = ReadByteFrom(fileName);
            // A missing file makes buffer null, so reading buffer.Length throws
            // NullReferenceException.
            return new MemoryStream(buffer, 0, buffer.Length);
        }

        public static bool Exists(string filename)
        {
            bool exists = false;
            using (var appStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                exists = appStorage.FileExists(filename);
            }

            return exists;
        }

        public static string[] GetFiles(string searchPattern)
        {
            using (var appStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                return appStorage.GetFileNames(searchPattern);
            }
        }

        public static string[] GetFilesInFolder(string folderName)
        {
            var names = GetFiles(folderName + "\\*.*");
            for (int i = 0; i < names.Length; i++)
            {
                // GetFileNames returns bare names, so each gets the folder prefix: folder Saves
                // holding a.txt gives Saves\a.txt.
                names[i] = folderName + "\\" + names[i];
            }
            return names;
        }

        //if the destination file exits it will be overwritten.
        public static void CopyFile(string from, string to)
        {
            // A missing source fails before the destination is opened, so that file is kept.
            var buffer = ReadByteFrom(from);
            if (buffer == null)
            {
                // The whole source is read into memory before the destination is written.
                throw new FileNotFoundException(null, from);
            }
            WriteTo(to, buffer, FileMode.Create);
        }

        public static void DeleteFile(string filename)
        {
            using (var appStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                appStorage.DeleteFile(filename);
            }
        }

        public static bool DeleteFileNE(string filename)
        {
            var flag = false;
            try
            {
                using (var appStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    appStorage.DeleteFile(filename);
                }
                // Reached only when DeleteFile returned without throwing, so true means the delete
                // went through.
                flag = true;
            }
            catch { }

            return flag;
        }

        public static void DeleteDirectory(string folderName)
        {
            using (var appStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                appStorage.DeleteDirectory(folderName);
            }
        }

        public static bool DeleteDirectoryNE(string folderName)
        {
            var flag = false;
            try
            {
                using (var appStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    appStorage.DeleteDirectory(folderName);
                }
                // Same pattern as DeleteFileNE: false covers any exception from opening the store
                // or deleting.
                flag = true;
            }
            catch { }

            return flag;            
        }
        #endregion
    }
}
