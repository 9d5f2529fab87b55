/*
 * Runs as a pipe-hosted process that renders document thumbnails: Main starts the Server loop with
 * the pipe name from the arguments, and each request names a source document and an output file
 * path. Handle asks the shared ThumbnailCreator2 for a bitmap and writes it as PNG. The response
 * element is empty on success and carries an error text otherwise. The loop thread runs at lowest
 * priority and disposes the creator when it finishes, whether it ends normally or by an exception.
 */
using System.Drawing.Imaging;
using Priberex.Host;
using System;
using System.IO;
using System.Drawing;
using System.Threading;
using System.Xml.Linq;


namespace Priberex.Merced.Utilities
{
    public class ThumbnailCreatorServer : Server
    {
        public static void Main(string[] args)
        {
            Server.Run(args, pipeName => new ThumbnailCreatorServer(pipeName));
        }

        private ThumbnailCreator2 _creator = new ThumbnailCreator2();

        public ThumbnailCreatorServer(string pipeName) : base(pipeName)
        {
        }

        protected override XElement Handle(XElement request, Stream readStream)
        {
            // A request missing either element throws here, outside the try, so that exception
            // leaves Handle instead of becoming a response.
            var inputDocument = request.Element(ThumbnailCreatorModel.DocumentPathElement).Value;
            var outputImage = request.Element(ThumbnailCreatorModel.ThumbnailResultPathElement).Value;
            var response = new XElement(ThumbnailCreatorModel.ResponseElement);

			try
			{
	            using (Bitmap bitmap = _creator.GetThumbnail(inputDocument))
	            {
                    if (bitmap != null)
                    {
                        using (FileStream resultStream = File.OpenWrite(outputImage))
                        {
                            bitmap.Save(resultStream, ImageFormat.Png);
                        }
                    }
                    else
                    {
                        response.Value = "ThumbnailCreator returned null result.";
                    }
	            }
			}
			catch (Exception e)
			{
				// Any failure is returned as message plus stack trace instead of being thrown, so
				// the loop keeps serving later requests.
				response.Value = e.Message + "\n" + e.StackTrace;
			}

			return response;
        }

        protected override Thread CreateThread(ThreadStart threadStart)
        {
            return new Thread(() =>
            {
                try
                {
                    threadStart();
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (_creator != null)
                    {
                        _creator.Dispose();
                    }
                }
            })
                {
                    Priority = ThreadPriority.Lowest
                };
        }
    }
}
