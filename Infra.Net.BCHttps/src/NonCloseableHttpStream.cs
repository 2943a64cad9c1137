using System;
using System.IO;
using System.Text;

namespace Infra.Net.BCHttps
{
	/// <summary>
	/// HTTP stream that skips chunk headers (if present) and does not actually close the underlying stream
	/// </summary>
	class NonCloseableHttpStream : Stream
	{
		private readonly byte[] crLf = Encoding.ASCII.GetBytes("\r\n");

		private Stream stream = null;
		private bool chunked = false;
		private long? contentLengthToRead = null;
		private long bytesReadFromStream = 0;

		// When reading from chunked HTTP stream, we keep track of the current chunk length and
		// how much of it was already passed to the client, so chunk data is read directly
		// into the client buffer and the chunk trailer is skipped once the full chunk was read.
		private int internalChunkBufferLen = 0;
		private int internalChunkBufferOffset = 0;
		private bool lastChunkRead = false;

		public NonCloseableHttpStream(Stream baseStream)
			: this(baseStream, false) { }

		public NonCloseableHttpStream(Stream baseStream, bool chunked)
		{
			this.stream = baseStream;
			this.chunked = chunked;
		}

		public NonCloseableHttpStream(Stream baseStream, bool chunked, long? contentLengthToRead)
		{
			this.stream = baseStream;
			this.chunked = chunked;
			this.contentLengthToRead = contentLengthToRead;
		}

		public override bool CanRead
		{
			get { return stream.CanRead; }
		}

		public override bool CanSeek
		{
			get { return stream.CanSeek; }
		}

		public override bool CanWrite
		{
			get { return stream.CanWrite; }
		}

		public override long Length
		{
			get { return stream.Length; }
		}

		public override long Position
		{
			get
			{
				return stream.Position;
			}
			set
			{
				stream.Position = value;
			}
		}

		public override void Flush()
		{
			stream.Flush();
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			int ret = 0;
			if (!chunked)
			{
				// With a declared length, no read goes past that many bytes, leaving any following
				// response on the shared connection unread. Without one, reads go until the
				// connection ends.
				if (!contentLengthToRead.HasValue ||
					(bytesReadFromStream < contentLengthToRead.Value))
				{
					ret = stream.Read(buffer, offset, contentLengthToRead.HasValue ? (int)Math.Min(count, contentLengthToRead.Value - bytesReadFromStream) : count);
					// number of bytes read may be LESS than requested, so count number of bytes actually read
					bytesReadFromStream += ret;
				}
			}
			else
			{
				int bytesLeft = internalChunkBufferLen - internalChunkBufferOffset;
				if (bytesLeft == 0 && !lastChunkRead)
				{
					// read another chunk
					// read chunk header
					byte[] chunkHeader = StreamHelper.ReadResponseUntilByteSequence(stream, crLf);

					// The header returned includes the trailing CRLF, so the last two bytes are
					// dropped before parsing; chunk extensions after a ';' are not stripped and
					// would fail the hex parse.
					string chunkHeaderStr = Encoding.ASCII.GetString(chunkHeader, 0, chunkHeader.Length - 2);
					// conversion errors, if any, must be handled in parent method
					int chunkLen = int.Parse(chunkHeaderStr,
											 System.Globalization.NumberStyles.HexNumber);
					if (chunkLen < 0)
					{
						throw new FormatException("Invalid chunk length: " + chunkHeaderStr);
					}

					internalChunkBufferLen = chunkLen;
					internalChunkBufferOffset = 0;

					// A zero-length chunk ends the body; the two reads consume the CRLF after it,
					// assuming no trailer headers follow. Later reads return 0 without reading on.
					if (chunkLen == 0)
					{
						stream.ReadByte(); // skip \r
						stream.ReadByte(); // skip \n
						lastChunkRead = true;
					}

					bytesLeft = chunkLen;
				}
				if (bytesLeft > 0 && count > 0)
				{
					ret = stream.Read(buffer, offset, Math.Min(bytesLeft, count));
					if (ret <= 0)
					{
						throw new EndOfStreamException("Unexpected end of stream while reading chunk data");
					}
					internalChunkBufferOffset += ret;
					// Each chunk's data is followed by CRLF, skipped here only once the whole
					// chunk has been handed out, so a chunk split across several Read calls keeps
					// its data intact.
					if (internalChunkBufferOffset == internalChunkBufferLen)
					{
						stream.ReadByte(); // skip \r
						stream.ReadByte(); // skip \n
					}
				}
				else
				{
					ret = 0;
				}
			}
			return ret;
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			return stream.Seek(offset, origin);
		}

		public override void SetLength(long value)
		{
			stream.SetLength(value);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			if (!chunked)
			{
				stream.Write(buffer, offset, count);
			}
			else if (count > 0) //chunked; a zero-length chunk would end the body
			{
				// write chunk header (length)
				byte[] chunkSizeBytes = Encoding.ASCII.GetBytes(count.ToString("X"));
				// Example: a 300-byte write produces "12C\r\n", the 300 bytes, then "\r\n".
				stream.Write(chunkSizeBytes, 0, chunkSizeBytes.Length);
				stream.Write(crLf, 0, crLf.Length);
				// write chunk
				stream.Write(buffer, offset, count);
				stream.Write(crLf, 0, crLf.Length);
			}
		}

		/// <summary>
		/// The underlying stream is never closed so the connection can be reused; for chunked
		/// bodies this only writes "0\r\n\r\n" to end the body.
		/// </summary>
		public override void Close()
		{
			if (chunked)
			{
				// send terminating chunk
				byte[] chunkSizeBytes = Encoding.ASCII.GetBytes(0.ToString("X"));
				stream.Write(chunkSizeBytes, 0, chunkSizeBytes.Length);
				stream.Write(crLf, 0, crLf.Length);
				stream.Write(crLf, 0, crLf.Length);
				stream.Flush();
			}
		}
	}

}
