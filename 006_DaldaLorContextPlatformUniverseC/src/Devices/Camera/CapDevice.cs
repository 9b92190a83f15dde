/*
 * Lists the display names of the machine's video input devices through DirectShow's COM device
 * enumerator. DeviceMonikers creates the enumerator from the class id SystemDeviceEnum and asks it
 * for the device class VideoInputDeviceCategory. It then walks the monikers one at a time, reading
 * each display name through a bind context and releasing the moniker. Any failure ends the walk,
 * from a missing COM class to an exception partway through, and the names gathered so far are
 * returned, which may be none.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace DaldaLor.ContextPlatform.Universe.Devices.Camera
{
    /// <summary>
    /// The video capture devices (cameras) of the machine, as DirectShow lists them.
    /// </summary>
    public class CapDevice
    {
        private static readonly Guid SystemDeviceEnum = new Guid("62BE5D10-60EB-11d0-BD3B-00A0C911CE86");
        private static readonly Guid VideoInputDeviceCategory = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");

        /// <summary>
        /// Only the one method the code calls is declared. PreserveSig hands back the HRESULT as an
        /// int instead of throwing, so S_FALSE can be told apart from success.
        /// </summary>
        [ComImport, Guid("29840822-5B84-11D0-BD3B-00A0C911CE86"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface ICreateDevEnum
        {
            [PreserveSig]
            int CreateClassEnumerator([In] ref Guid type, out IEnumMoniker enumMoniker, int flags);
        }

        [DllImport("ole32.dll")]
        private static extern int CreateBindCtx(int reserved, out IBindCtx bindCtx);

        /// <summary>
        /// The monikers of the video input devices; none where DirectShow is absent.
        /// </summary>
        public static string[] DeviceMonikers
        {
            get
            {
                var monikers = new List<string>();
                try
                {
                    Type type = Type.GetTypeFromCLSID(SystemDeviceEnum);
                    if (type == null)
                        return monikers.ToArray();

                    var devEnum = (ICreateDevEnum)Activator.CreateInstance(type);
                    // Copied into a local because a static readonly field cannot be passed by ref.
                    Guid category = VideoInputDeviceCategory;
                    IEnumMoniker enumMoniker;
                    // S_FALSE (1) and no enumerator: the category is empty
                    if (devEnum.CreateClassEnumerator(ref category, out enumMoniker, 0) != 0 || enumMoniker == null)
                        return monikers.ToArray();

                    IBindCtx bindCtx;
                    CreateBindCtx(0, out bindCtx);
                    var moniker = new IMoniker[1];
                    // Next returns 0 only when it filled the single slot, so the loop stops at the
                    // end of the list or on any error.
                    while (enumMoniker.Next(1, moniker, IntPtr.Zero) == 0)
                    {
                        string displayName;
                        moniker[0].GetDisplayName(bindCtx, null, out displayName);
                        monikers.Add(displayName);
                        // Each moniker is released as soon as its name has been read.
                        Marshal.ReleaseComObject(moniker[0]);
                    }
                    Marshal.ReleaseComObject(enumMoniker);
                }
                catch (Exception)
                {
                    // no DirectShow (or no COM) on this machine: no cameras
                }
                return monikers.ToArray();
            }
        }
    }
}
