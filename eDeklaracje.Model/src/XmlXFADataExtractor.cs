using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;

namespace eDeklaracje.Model
{
    /// <summary>
    /// Reads the data of the form being filled in a running PDF viewer (Adobe Reader/Acrobat) out
    /// of that viewer process's memory: the XFA data packet (&lt;xfa:data&gt;…&lt;/xfa:data&gt;) the viewer
    /// keeps for an XFA form holds the form's XML as the user filled it.
    /// </summary>
    public class XmlXFADataExtractor
    {
        private const int Window = 16 << 20, Overlap = 1 << 20;
        private static readonly byte[] start = Encoding.ASCII.GetBytes("<xfa:data"), end = Encoding.ASCII.GetBytes("</xfa:data>");

        /// <summary>
        /// The form's XML from the last complete, well-formed data packet found in the process's
        /// writable memory; null when the process is gone, cannot be read or holds no packet.
        /// </summary>
        public XmlDocument FindXmlData(int acrobatProcessId)
        {
            XmlDocument found = null;
            try
            {
                foreach (byte[] block in ReadMemory(acrobatProcessId))
                    for (int i = IndexOf(block, start, 0); i >= 0; i = IndexOf(block, start, i + 1))
                    {
                        XmlDocument data = ReadPacket(block, i);
                        if (data != null)
                            found = data;
                    }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is Win32Exception || ex is ArgumentException)
            {
            }
            return found;
        }

        /// <summary>
        /// The first element inside the packet that starts at the given position (its start tag may
        /// carry attributes, &lt;xfa:datasets&gt; is not one).
        /// </summary>
        private static XmlDocument ReadPacket(byte[] block, int position)
        {
            int tagEnd = position + start.Length;
            if (tagEnd >= block.Length || (block[tagEnd] != '>' && !char.IsWhiteSpace((char)block[tagEnd])))
                return null;
            tagEnd = Array.IndexOf(block, (byte)'>', tagEnd);
            int close = tagEnd < 0 ? -1 : IndexOf(block, end, tagEnd);
            if (close < 0)
                return null;
            try
            {
                var data = new XmlDocument();
                data.LoadXml(Encoding.UTF8.GetString(block, tagEnd + 1, close - tagEnd - 1).Trim());
                return data;
            }
            catch (XmlException)
            {
                return null;
            }
        }

        private static int IndexOf(byte[] block, byte[] pattern, int from)
        {
            for (int i = Array.IndexOf(block, pattern[0], from); i >= 0 && i <= block.Length - pattern.Length; i = Array.IndexOf(block, pattern[0], i + 1))
            {
                int k = 1;
                while (k < pattern.Length && block[i + k] == pattern[k])
                    k++;
                if (k == pattern.Length)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// The process's writable memory in overlapping blocks: through /proc on Linux, through
        /// the Win32 debugging functions on Windows.
        /// </summary>
        private static IEnumerable<byte[]> ReadMemory(int processId)
        {
            string maps = "/proc/" + processId + "/maps";
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                return File.Exists(maps) ? ReadProcFs(processId, File.ReadAllLines(maps)) : new byte[0][];
            return ReadWin32(processId);
        }

        private static IEnumerable<byte[]> ReadProcFs(int processId, string[] maps)
        {
            using (var memory = new FileStream("/proc/" + processId + "/mem", FileMode.Open, FileAccess.Read))
                foreach (string line in maps)
                {
                    // "start-end perms offset dev inode [path]"
                    string[] parts = line.Split(new[] { ' ' }, 6, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length < 2 || !parts[1].StartsWith("rw") || line.EndsWith("]") && !line.EndsWith("[heap]"))
                        continue;
                    string[] range = parts[0].Split('-');
                    long from = Convert.ToInt64(range[0], 16), to = Convert.ToInt64(range[1], 16);
                    foreach (byte[] block in Blocks(from, to, (address, buffer) =>
                    {
                        memory.Seek(address, SeekOrigin.Begin);
                        return memory.Read(buffer, 0, buffer.Length);
                    }))
                        yield return block;
                }
        }

        private static IEnumerable<byte[]> ReadWin32(int processId)
        {
            IntPtr process = OpenProcess(0x0410 /* QUERY_INFORMATION | VM_READ */, false, processId);
            if (process == IntPtr.Zero)
                throw new Win32Exception();
            try
            {
                MemoryInfo info;
                for (long address = 0; VirtualQueryEx(process, new IntPtr(address), out info, Marshal.SizeOf(typeof(MemoryInfo))) != 0;
                    address = info.BaseAddress.ToInt64() + info.RegionSize.ToInt64())
                {
                    // committed read-write (or write-copy) pages without guard or no-access flags
                    if (info.State != 0x1000 || (info.Protect & 0xCC) == 0 || (info.Protect & 0x101) != 0)
                        continue;
                    long from = info.BaseAddress.ToInt64();
                    foreach (byte[] block in Blocks(from, from + info.RegionSize.ToInt64(), (at, buffer) =>
                    {
                        IntPtr read;
                        return ReadProcessMemory(process, new IntPtr(at), buffer, new IntPtr(buffer.Length), out read) ? read.ToInt32() : 0;
                    }))
                        yield return block;
                }
            }
            finally
            {
                CloseHandle(process);
            }
        }

        /// <summary>
        /// A region read in windows that overlap, so a packet across a window's end is whole in
        /// the next one; a window that cannot be read is left out.
        /// </summary>
        private static IEnumerable<byte[]> Blocks(long from, long to, Func<long, byte[], int> read)
        {
            for (long address = from; address < to; address += Window - Overlap)
            {
                var buffer = new byte[Math.Min(Window, to - address)];
                int count;
                try
                {
                    count = read(address, buffer);
                }
                catch (IOException)
                {
                    count = 0;
                }
                if (count > 0)
                    yield return count == buffer.Length ? buffer : Sub(buffer, count);
                if (address + buffer.Length >= to)
                    break;
            }
        }

        private static byte[] Sub(byte[] buffer, int count)
        {
            var part = new byte[count];
            Array.Copy(buffer, part, count);
            return part;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MemoryInfo
        {
            public IntPtr BaseAddress, AllocationBase;
            public uint AllocationProtect;
            public IntPtr RegionSize;
            public uint State, Protect, Type;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr OpenProcess(int access, bool inherit, int processId);

        [DllImport("kernel32.dll")]
        private static extern int VirtualQueryEx(IntPtr process, IntPtr address, out MemoryInfo info, int length);

        [DllImport("kernel32.dll")]
        private static extern bool ReadProcessMemory(IntPtr process, IntPtr address, byte[] buffer, IntPtr size, out IntPtr read);

        [DllImport("kernel32.dll")]
        private static extern bool CloseHandle(IntPtr handle);
    }
}
