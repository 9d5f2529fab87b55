/*
 * Runs out of process as a named-pipe server that filters documents by path. Main hands Run a
 * factory that builds a server for the given pipe name. Handle reads the document path from the
 * request and filters the file. It answers with the filtered text, a marker when no filter exists,
 * or a formatted exception. Worker threads run at lowest priority, show unhandled exceptions in a
 * message box and release the filter libraries when they end.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using EPocalipse.IFilter;
using Priberex.Host;
using Priberex.Merced.Utilities;
using Priberex.Threading;

namespace Priberex.Filter
{
    public class FilterServer : Server
    {
        public static void Main(string[] args)
        {
            Run(args, pipeName => new FilterServer(pipeName));
        }

        public FilterServer(string pipeName)
            : base(pipeName)
        {
        }

        protected override XElement Handle(XElement request, Stream readStream)
        {
            // The path is read and lowercased before the try block, so a request without this
            // element throws out of Handle rather than becoming an exception element.
            var path = request.Element(FilterModel.DocPathElement).Value.ToLower();
            var filteredTextElement = new XElement(FilterModel.FilteredTextElement);
            var response = new XElement(FilterModel.ResponseElement, filteredTextElement);
            string text = null;
            try
            {
                FilterReader reader;
                if (FilterReader.TryCreate(path, out reader))
                {
                    using (reader)
                    {
                        text = reader.ReadToEnd();
                    }
                }
                else
                {
                    response.Add(new XElement(FilterModel.NoIFilterElement));
                }
            }
            catch (Exception e)
            {
                var message = FilterModel.FormatExceptionAsString(e, FilterModel.Mode.OutOfProcess);
                response.Add(new XElement(FilterModel.ExceptionElement, message.XmlClean()));
            }

            if (text != null)
            {
                filteredTextElement.Value = text.XmlClean();
                // Serializing without formatting is only a check and its result is discarded. If
                // the cleaned text still cannot be written as XML, it is replaced by an empty
                // string so the response can be sent.
                try
                {
                    filteredTextElement.ToString(SaveOptions.DisableFormatting);
                }
                catch (Exception)
                {
                    filteredTextElement.Value = string.Empty;
                }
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
                catch (Exception e)
                {
                    MessageBox.Show(string.Format("{0}\r\n\r\n{1}", e.Message, e.StackTrace), string.Format("Unhandled exception in FilterServer host: {0}", e.GetType().FullName));
                }
                finally
                {
                    // Runs whether threadStart returns or throws, so FilterLoader's libraries are
                    // released on every exit.
                    FilterLoader.ReleaseDlls();
                }
            })
            {
                Priority = ThreadPriority.Lowest
            };
        }
    }
}
