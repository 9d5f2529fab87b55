/*
 * Hosts a request loop over a named pipe: the constructor blocks until one client connects, and
 * Run drives ServerThread on a thread from CreateThread, then disconnects once that thread ends.
 * Each request is a line with a decimal character count followed by that many characters of XML. A
 * subclass answers it in Handle, and the reply goes back in the same count-then-text form.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Xml.Linq;

namespace Priberex.Host
{
	public abstract class Server
	{
		private readonly NamedPipeServerStream _stream;

		/// <summary>
		/// Does nothing when no arguments are given; otherwise args[0] is the pipe name passed to
		/// the factory.
		/// </summary>
		public static void Run(string[] args, Func<string, Server> ctor)
		{
            if(args.Length > 0)
			    ctor(args[0]).Run();
		}

		public Server(string pipeName)
		{
			_stream = new NamedPipeServerStream(pipeName, PipeDirection.InOut);
			_stream.WaitForConnection();
		}

		protected abstract XElement Handle(XElement request, Stream readStream);

		protected virtual Thread CreateThread(ThreadStart threadStart)
		{
			return new Thread(threadStart);
		}

		/// <summary>
		/// Join blocks the caller until the request loop ends, so the pipe is disconnected only
		/// after the last reply has been flushed.
		/// </summary>
		private void Run()
		{
			Thread thread = CreateThread(ServerThread);

			thread.Start();

			thread.Join();

			_stream.Disconnect();
		}

		private void ServerThread()
		{
			// The reader takes one byte at a time, so it never holds bytes that follow a request and
			// that Handle reads from the stream itself.
			var reader = new StreamReader(new SingleByteReadStream(_stream), System.Text.Encoding.UTF8, false);
			var writer = new StreamWriter(_stream, new System.Text.UTF8Encoding(false));

			string line = null;

			bool exit = false;
			while (!exit && ((line = reader.ReadLine()) != null))
			{
				var length = int.Parse(line);

				var result = string.Empty;
				// A zero count skips parsing and Handle but still answers, with a reply whose
				// length line is 0.
				if (length != 0) {
					
					if (length < 0)
						throw new InvalidDataException("Request length must not be negative.");

					var xml = XElement.Parse(ReadChars(reader, length));
					if (xml.Name.LocalName == "Exit") {
						exit = true;
					} else {
						// Handle gets the raw pipe so it can read any payload bytes that follow
						// the XML itself.
						var results = Handle(xml, _stream);
						if (results != null)
						{
							result = results.ToString(SaveOptions.DisableFormatting);
						}
					}
				}

				writer.WriteLine(result.Length);
				writer.Write(result);
				writer.Flush();
                System.GC.Collect(System.GC.MaxGeneration, GCCollectionMode.Forced); // may release some unused memory
			}
		}

		private sealed class SingleByteReadStream : Priberex.IO.StreamWrapper
		{
			public SingleByteReadStream(Stream stream) : base(stream) { }

			public override int Read(byte[] buffer, int offset, int count)
			{
				return base.Read(buffer, offset, Math.Min(count, 1));
			}
		}

		/// <summary>
		/// The length counts characters, not bytes; if the stream ends early, the shorter text read
		/// so far is returned as it is.
		/// </summary>
		private static string ReadChars(StreamReader reader, int length)
		{
			var builder = new System.Text.StringBuilder();
			var buffer = new char[Math.Min(length, 4096)];
			int remaining = length;
			while (remaining > 0)
			{
				int read = reader.ReadBlock(buffer, 0, Math.Min(buffer.Length, remaining));
				if (read == 0)
					break;
				builder.Append(buffer, 0, read);
				remaining -= read;
			}
			return builder.ToString();
		}
	}
}
