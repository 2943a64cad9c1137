/*
 * Reads a stream one byte at a time until a given byte sequence has been read, and returns every
 * byte consumed, the sequence included. Reading single bytes means no byte past the header block
 * is taken from the stream, so the stream stays positioned for the TLS handshake or the response
 * body.
 */
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto.Tls;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;

namespace Infra.Net.BCHttps
{
  class StreamHelper
  {
    internal static byte[] ReadResponseUntilByteSequence(Stream stream, byte[] sequence)
    {
      var singleByteBuffer = new byte[1];
      bool keepReading = true;
      byte[] res;

      using (MemoryStream memStream = new MemoryStream())
      {
        while (keepReading) // Always abort in inner loop
        {
          ReadByteFromStream(stream, memStream, singleByteBuffer);
          // Once a byte equals sequence[0], the inner loop keeps reading while the following bytes
          // match. On a mismatch the outer loop starts over with a fresh byte.
          for (int i = 0; i < sequence.Length; i++)
          {
            if (singleByteBuffer[0] == sequence[i])
            {
              if (i == sequence.Length - 1)
              {
                keepReading = false;
                break;
              }
              ReadByteFromStream(stream, memStream, singleByteBuffer);
            }
            else
            {
              break;
            }
          }
        }
        res = memStream.ToArray();
      }
      return res;
    }

    private static void ReadByteFromStream(Stream inStream, MemoryStream memStream, byte[] singleByteBuffer)
    {
      int len = inStream.Read(singleByteBuffer, 0, 1);
      if (len == 1)
      {
        memStream.WriteByte(singleByteBuffer[0]);
      }
      else
      {
        // A stream that ends before the sequence appears raises EndOfStreamException, e.g. when
        // the connection closes partway through the headers.
        throw new EndOfStreamException();
      }
    }
  }
}
