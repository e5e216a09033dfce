/*
 * Saves pictures into the phone's media library from a stream, a bitmap or a remote URL. A bitmap
 * is encoded to JPEG in memory and passed to the stream overload. A remote picture is downloaded
 * asynchronously with WebClient, and the chosen file name travels as the request's user state
 * until the completion handler saves the response stream. Download errors, cancellation and any
 * exception during saving are dropped without notice.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Media.Imaging;
using Microsoft.Xna.Framework.Media;
using Torrerio.WindowsPhone.Common;

namespace Torrerio.WindowsPhone.Phone
{
    public class MediaLibraryHelper
    {
        public static void SavePicture(string filename, Stream stream)
        {
            using (MediaLibrary mediaLibrary = new MediaLibrary())
            {
                mediaLibrary.SavePicture(filename, stream);
            }
        }
        
        public static void SavePicture(string name, WriteableBitmap bitmap)
        {
            // Uses quality 100, the top of the JPEG quality range.
            SavePicture(name, bitmap, 100);
        }

        public static void SavePicture(string name, WriteableBitmap bitmap, int quality)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // Encodes at the bitmap's own pixel size; 0 is the orientation argument.
                bitmap.SaveJpeg(stream, bitmap.PixelWidth, bitmap.PixelHeight, 0, quality);
                // Rewinds after encoding; without this the library would read from the end of the
                // stream and get no data.
                stream.Seek(0, SeekOrigin.Begin);
                SavePicture(name, stream);
            }
        }
        
        public static void SaveRemotePicture(string remoteUrl)
        {
            var uri = new Uri(remoteUrl);
            // A name is kept only when the last path segment has an extension. For example,
            // /img/cat.jpg gives cat.jpg, while /img/cat gives null, so the handler generates a
            // name.
            string filename = string.IsNullOrEmpty(uri.LocalPath) ? null : System.IO.Path.GetFileName(uri.LocalPath);
            string ext = string.IsNullOrEmpty(uri.LocalPath) ? null : System.IO.Path.GetExtension(uri.LocalPath);
            SaveRemotePicture(string.IsNullOrEmpty(ext) ? null : filename, remoteUrl);
        }
        
        public static void SaveRemotePicture(string filename, string remoteUrl)
        {
            WebClient client = new WebClient();
            client.OpenReadCompleted += webClient_OpenReadCompleted;
            // Buffers the whole response so that e.Result can be read in full inside the
            // completion handler.
            client.AllowReadStreamBuffering = true;
            client.OpenReadAsync(new Uri(remoteUrl, UriKind.Absolute), filename);
        }

        private static void webClient_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            if (!e.Cancelled && e.Error == null)
            {
                try
                {
                    // UserState is the file name passed to OpenReadAsync. A null or empty value
                    // falls back to a generated name.
                    string filename = ObjectHelper.ToStringIsEmpty(e.UserState) ? null : e.UserState.ToString();
                    if (string.IsNullOrEmpty(filename))
                    {
                        // The generated name is image_ followed by the local time as formatted by
                        // DateTimeHelper, with no extension added.
                        filename = "image_" + DateTimeHelper.ToyyyyMMddTHHmmssZ(DateTime.Now);
                    }

                    using (Stream result = e.Result)
                    {
                        SavePicture(filename, result);
                    }
                }
                catch (Exception)
                {
                }

            }
        }

        private static string GetResponseContentType(WebClient webClient)
        {
            return webClient.ResponseHeaders[HttpRequestHeader.ContentType];
        }
    }
}
