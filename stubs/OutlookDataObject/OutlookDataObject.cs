// Stands for iwantedue.Windows.Forms.OutlookDataObject: reads the virtual files that Outlook puts on the clipboard.
// "FileGroupDescriptorW" gives their names (string[]), "FileContents" their contents (MemoryStream[], one per name,
// fetched through the COM data object by index); any other format is handed on to the wrapped data object.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Windows.Forms;

namespace iwantedue.Windows.Forms
{
    /// <summary>
    /// Unlike the public class, which implements System.Windows.Forms.IDataObject with its GetData,
    /// GetDataPresent, GetFormats and SetData overloads, this stub implements no interface and
    /// offers only GetData(string).
    /// </summary>
    public class OutlookDataObject
    {
        // FILEDESCRIPTORW: 72 bytes of flags, class id, sizes, attributes and times, then cFileName as 260 UTF-16 chars
        private const int FileNameOffset = 72;
        private const int FileNameChars = 260;
        private const int FileDescriptorSize = FileNameOffset + FileNameChars * 2;

        private readonly System.Windows.Forms.IDataObject m_dataObject;

        [DllImport("ole32.dll")]
        private static extern void ReleaseStgMedium(ref STGMEDIUM medium);

        public OutlookDataObject(System.Windows.Forms.IDataObject dataObject)
        {
            m_dataObject = dataObject;
        }

        public object GetData(string format)
        {
            // The public class also decodes the ANSI "FileGroupDescriptor" format into names; this
            // stub hands that format to the wrapped object unchanged.
            switch (format)
            {
                case "FileGroupDescriptorW":
                    return GetFileNames();
                case "FileContents":
                    var fileNames = GetFileNames();
                    var contents = new MemoryStream[fileNames.Length];
                    for (int index = 0; index < fileNames.Length; index++)
                        contents[index] = GetFileContents(index);
                    return contents;
                default:
                    return m_dataObject.GetData(format);
            }
        }

        private string[] GetFileNames()
        {
            var descriptor = m_dataObject.GetData("FileGroupDescriptorW") as MemoryStream;
            if (descriptor == null)
                return new string[0];

            byte[] bytes = descriptor.ToArray();
            int count = BitConverter.ToInt32(bytes, 0);
            var fileNames = new string[count];
            for (int index = 0; index < count; index++)
            {
                int start = 4 + index * FileDescriptorSize + FileNameOffset;
                string fileName = Encoding.Unicode.GetString(bytes, start, FileNameChars * 2);
                int end = fileName.IndexOf('\0');
                fileNames[index] = end < 0 ? fileName : fileName.Substring(0, end);
            }
            return fileNames;
        }

        private MemoryStream GetFileContents(int index)
        {
            var comDataObject = m_dataObject as System.Runtime.InteropServices.ComTypes.IDataObject;
            if (comDataObject == null)
                return index == 0 ? m_dataObject.GetData("FileContents") as MemoryStream : null;

            var format = new FORMATETC
            {
                cfFormat = (short)DataFormats.GetFormat("FileContents").Id,
                dwAspect = DVASPECT.DVASPECT_CONTENT,
                lindex = index,
                ptd = IntPtr.Zero,
                tymed = TYMED.TYMED_ISTREAM | TYMED.TYMED_HGLOBAL
            };
            STGMEDIUM medium;
            comDataObject.GetData(ref format, out medium);
            try
            {
                var contents = new MemoryStream();
                if (medium.tymed == TYMED.TYMED_ISTREAM)
                {
                    var stream = (IStream)Marshal.GetObjectForIUnknown(medium.unionmember);
                    var buffer = new byte[4096];
                    IntPtr read = Marshal.AllocHGlobal(sizeof(int));
                    try
                    {
                        while (true)
                        {
                            stream.Read(buffer, buffer.Length, read);
                            int count = Marshal.ReadInt32(read);
                            if (count <= 0)
                                break;
                            contents.Write(buffer, 0, count);
                        }
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(read);
                        Marshal.ReleaseComObject(stream);
                    }
                }
                else if (medium.tymed == TYMED.TYMED_HGLOBAL)
                {
                    int size = (int)GlobalSize(medium.unionmember);
                    IntPtr data = GlobalLock(medium.unionmember);
                    try
                    {
                        var bytes = new byte[size];
                        Marshal.Copy(data, bytes, 0, size);
                        contents.Write(bytes, 0, size);
                    }
                    finally
                    {
                        GlobalUnlock(medium.unionmember);
                    }
                }
                contents.Position = 0;
                return contents;
            }
            finally
            {
                ReleaseStgMedium(ref medium);
            }
        }

        [DllImport("kernel32.dll")]
        private static extern UIntPtr GlobalSize(IntPtr hMem);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GlobalLock(IntPtr hMem);

        [DllImport("kernel32.dll")]
        private static extern bool GlobalUnlock(IntPtr hMem);
    }
}
