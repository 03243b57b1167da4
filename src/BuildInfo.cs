/*
 * Reads the link timestamp from the PE/COFF file header of the compiled script assembly and
 * formats it as a local build date. GetBuildDateTime follows the header offset stored at 0x3C,
 * skips the four-byte PE signature and reads the file header into a buffer. It then pins the
 * buffer and marshals it into the struct. A missing file yields default(DateTime).
 */
using System;
using System.IO;
using UnityEngine;
using System.Reflection;
using System.Runtime.InteropServices;

public static class BuildInfo
{
    public static string GetScriptBuildDateTime()
    {
        string path = Path.Combine(Application.dataPath, "Managed/Assembly-CSharp.dll");
        return GetBuildDateTime(path).ToString("yyyy-MM-dd HH:mm");
    }

    public static DateTime GetBuildDateTime(string objectPath)
    {
        if (File.Exists(objectPath))
        {
            // At least 4 bytes so the same buffer can first hold the 32-bit header offset.
            var buffer = new byte[Math.Max(Marshal.SizeOf(typeof(_IMAGE_FILE_HEADER)), 4)];
            using (var fileStream = new FileStream(objectPath, FileMode.Open, FileAccess.Read))
            {
                fileStream.Position = 0x3C;
                fileStream.Read(buffer, 0, 4);
                fileStream.Position = BitConverter.ToUInt32(buffer, 0); // COFF header offset
                fileStream.Read(buffer, 0, 4); // "PE\0\0"
                fileStream.Read(buffer, 0, buffer.Length);
            }
            var pinnedBuffer = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                var coffHeader = (_IMAGE_FILE_HEADER)Marshal.PtrToStructure(pinnedBuffer.AddrOfPinnedObject(), typeof(_IMAGE_FILE_HEADER));

                // TimeDateStamp counts seconds since 1970-01-01 UTC. It is converted to ticks,
                // added to the epoch and shifted to local time.
                return TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1) + new TimeSpan(coffHeader.TimeDateStamp * TimeSpan.TicksPerSecond));
            }
            finally
            {
                pinnedBuffer.Free();
            }
        }
        return new DateTime();
    }


    /// <summary>
    /// Field order and sizes follow the 20-byte PE file header. Marshalling depends on this layout
    /// matching the bytes read.
    /// </summary>
    struct _IMAGE_FILE_HEADER
    {
        public UInt16 Machine;
        public UInt16 NumberOfSections;
        public UInt32 TimeDateStamp;
        public UInt32 PointerToSymbolTable;
        public UInt32 NumberOfSymbols;
        public UInt16 SizeOfOptionalHeader;
        public UInt16 Characteristics;
    }

}
