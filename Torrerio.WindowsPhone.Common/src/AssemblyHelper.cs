/*
 * Reads an embedded manifest resource from the assembly that called into this class, taking the
 * first resource whose name ends with the given file name. ReadFileFromEmbeddedResource returns it
 * as text. ReadBinaryFromEmbeddedResource copies its bytes into a buffer the caller supplies. Both
 * methods swallow every exception, returning null or 0 instead.
 */
using System;
using System.IO;
using System.Reflection;


namespace Torrerio.WindowsPhone.Common
{
    public class AssemblyHelper
    {
        public static string ReadFileFromEmbeddedResource(string filename)
        {
            string content = null;
            try
            {
                // GetCallingAssembly resolves to the caller's assembly, so the resource must be
                // embedded there and not in this library.
                Assembly assembly = Assembly.GetCallingAssembly();
                foreach (string resName in assembly.GetManifestResourceNames())
                {
                    // This is a suffix match, and the first matching name in manifest order wins,
                    // so a short file name can match several resources.
                    if (resName.EndsWith(filename))
                    {
                        using (StreamReader stream = new StreamReader(assembly.GetManifestResourceStream(resName)))
                        {
                            content = stream.ReadToEnd();
                        }
                        break;
                    }
                }
            }
            catch { }
            return content;
        }

        public static int ReadBinaryFromEmbeddedResource(string filename, byte[] buffer)
        {
            int readBytes = 0;
            try
            {
                Assembly assembly = Assembly.GetCallingAssembly();
                foreach (string resName in assembly.GetManifestResourceNames())
                {
                    if (resName.EndsWith(filename))
                    {
                        using (BinaryReader stream = new BinaryReader(assembly.GetManifestResourceStream(resName)))
                        {
                            // One Read call fills at most buffer.Length bytes and returns the
                            // count it read; any bytes past the buffer size are not returned.
                            readBytes = stream.Read(buffer, 0, buffer.Length);
                        }
                        break;
                    }
                }
            }
            catch { }
            return readBytes;
        }
    }
}
