/*
 * Reads the whole request body into a byte array, then walks it from one boundary delimiter to the
 * next and hands each span between them to ParsePart. ParsePart splits a span at its first blank
 * line into headers and content, reads the field name, filename and content type with regular
 * expressions, and stores the part in Files or Parameters. IndexOf is the byte search both of them
 * use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace QrDisplayTray
{
    /// <summary>
    /// Splits a multipart/form-data body on its boundary, byte for byte, so file parts keep any
    /// byte values. Text parts go to Parameters and parts with a filename to Files, both keyed by
    /// the form field's name; a missing key throws as a dictionary does.
    /// </summary>
    public class MultipartParser
    {
        /// <summary>
        /// True when at least one text or file part was stored; a body whose parts are all unnamed
        /// or malformed leaves it false.
        /// </summary>
        public bool Success { get; private set; }
        public Dictionary<string, string> Parameters { get; } = new Dictionary<string, string>();
        public Dictionary<string, FilePart> Files { get; } = new Dictionary<string, FilePart>();

        public class FilePart
        {
            public string FileName { get; set; }
            public string ContentType { get; set; }
            public byte[] Data { get; set; }
        }

        public MultipartParser(Stream body, string boundary)
        {
            byte[] data;
            using (MemoryStream ms = new MemoryStream())
            {
                // The stream is read from its current position to its end, and it is not rewound
                // afterwards.
                body.CopyTo(ms);
                data = ms.ToArray();
            }
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
            int start = IndexOf(data, delimiter, 0);
            while (start >= 0)
            {
                // partStart points at the CRLF that follows the delimiter, so the headers
                // ParsePart reads begin with that CRLF.
                int partStart = start + delimiter.Length;
                // "--" after the delimiter closes the body.
                if (partStart + 1 < data.Length && data[partStart] == '-' && data[partStart + 1] == '-')
                {
                    break;
                }
                int next = IndexOf(data, delimiter, partStart);
                // A part with no delimiter after it is never parsed.
                if (next < 0)
                {
                    break;
                }
                ParsePart(data, partStart, next);
                start = next;
            }
            Success = Parameters.Count > 0 || Files.Count > 0;
        }

        private void ParsePart(byte[] data, int from, int to)
        {
            byte[] headerEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
            int split = IndexOf(data, headerEnd, from);
            // A part with no blank line, or whose blank line lies past the next delimiter, is
            // skipped.
            if (split < 0 || split >= to)
            {
                return;
            }
            string headers = Encoding.UTF8.GetString(data, from, split - from);
            // Example: for "--xyz\r\n...name=\"a\"\r\n\r\nhi\r\n--xyz--", contentStart is on "h"
            // and to is on the second "--xyz", so contentLength = to - 2 - contentStart = 2, which
            // gives "hi".
            int contentStart = split + headerEnd.Length;
            // The CRLF before the next delimiter belongs to the delimiter.
            int contentLength = Math.Max(0, to - 2 - contentStart);
            // Browsers quote the field name and filename; .NET's HttpClient sends them bare.
            Match name = Regex.Match(headers, "\\bname=(?:\"([^\"]*)\"|([^;\\s]+))", RegexOptions.IgnoreCase);
            // \b keeps name= from matching inside filename=, because "e" and "n" are both word
            // characters.
            if (!name.Success)
            {
                return;
            }
            Match fileName = Regex.Match(headers, "\\bfilename=(?:\"([^\"]*)\"|([^;\\s]+))", RegexOptions.IgnoreCase);
            if (fileName.Success)
            {
                byte[] content = new byte[contentLength];
                Array.Copy(data, contentStart, content, 0, contentLength);
                Match type = Regex.Match(headers, "Content-Type:\\s*([^\\r\\n]*)", RegexOptions.IgnoreCase);
                // Only one of the two groups matches, so joining them gives the quoted or the bare
                // value. A repeated field name overwrites the earlier entry, and a part with no
                // Content-Type header gets an empty string.
                Files[name.Groups[1].Value + name.Groups[2].Value] = new FilePart { FileName = fileName.Groups[1].Value + fileName.Groups[2].Value, ContentType = type.Groups[1].Value.Trim(), Data = content };
            }
            else
            {
                Parameters[name.Groups[1].Value + name.Groups[2].Value] = Encoding.UTF8.GetString(data, contentStart, contentLength);
            }
        }

        /// <summary>
        /// Returns the first index at or after from where the whole pattern matches, or -1 when
        /// there is none.
        /// </summary>
        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                {
                    j++;
                }
                if (j == pattern.Length)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
