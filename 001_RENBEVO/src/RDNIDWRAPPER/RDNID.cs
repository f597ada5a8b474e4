/*
 * Declares the cdecl P/Invoke entry points of the ID-card native library and its separate ZD
 * library. Calls that take a name or path go through a private extern plus a public wrapper that
 * appends a zero byte. The other calls are public externs that receive the caller's buffers
 * directly. selectReaderRD returns an IntPtr of the kind the per-card calls take as card. Because
 * the runtime loads a DllImport library on its first call, a missing RDNIDLibZD.dll shows up as a
 * DllNotFoundException at the first ZD call.
 */
using System;
using System.Runtime.InteropServices;

namespace RDNIDWRAPPER
{
    /// <summary>
    /// Entry points of the ID-card library (RDNIDLib) and of its ZD companion, which is a library
    /// of its own so that its absence can be told. Names and paths come from RDDll as code page
    /// 874 bytes without a terminating zero; the zero is added here before the native call.
    /// </summary>
    internal class RDNID
    {
        const string RDLib = "RDNIDLib.dll";
        const string ZDLib = "RDNIDLibZD.dll";

        private static byte[] Terminated(byte[] text)
        {
            // The new array is one byte longer, and its last byte keeps the zero it was allocated
            // with. Three bytes become four with [3] = 0, and null becomes a single zero byte.
            byte[] terminated = new byte[(text == null ? 0 : text.Length) + 1];
            if (text != null) Array.Copy(text, terminated, text.Length);
            return terminated;
        }

        [DllImport(RDLib, EntryPoint = "openNIDLibRD", CallingConvention = CallingConvention.Cdecl)]
        private static extern int _openNIDLibRD(byte[] licenseFile);
        /// <summary>
        /// The caller passes the bytes without a terminator; the wrapper adds it.
        /// </summary>
        public static int openNIDLibRD(byte[] licenseFile) { return _openNIDLibRD(Terminated(licenseFile)); }

        [DllImport(RDLib, CallingConvention = CallingConvention.Cdecl)]
        public static extern int getNIDLibHandleDD(ref IntPtr handle);

        [DllImport(RDLib, CallingConvention = CallingConvention.Cdecl)]
        public static extern int closeNIDLibRD();

        /// <summary>
        /// The caller owns the buffer and passes its capacity in size; the text reads below work
        /// the same way.
        /// </summary>
        [DllImport(RDLib, CallingConvention = CallingConvention.Cdecl)]
        public static extern int getReaderListRD(byte[] readerList, int size);

        [DllImport(RDLib, CallingConvention = CallingConvention.Cdecl)]
        public static extern int getRidDD(IntPtr card, byte[] rid);

        [DllImport(RDLib, EntryPoint = "selectReaderRD", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr _selectReaderRD(byte[] readerName);
        public static IntPtr selectReaderRD(byte[] readerName) { return _selectReaderRD(Terminated(readerName)); }

        [DllImport(RDLib, CallingConvention = CallingConvention.Cdecl)]
        public static extern int deselectReaderRD(IntPtr card);

        [DllImport(RDLib, CallingConvention = CallingConvention.Cdecl)]
        public static extern int connectCardRD(IntPtr card);

        [DllImport(RDLib, CallingConvention = CallingConvention.Cdecl)]
        public static extern int disconnectCardRD(IntPtr card);

        [DllImport(RDLib, CallingConvention = CallingConvention.Cdecl)]
        public static extern int getNIDNumberRD(IntPtr card, byte[] number);

        [DllImport(RDLib, CallingConvention = CallingConvention.Cdecl)]
        public static extern int getNIDTextRD(IntPtr card, byte[] text, int size);

        [DllImport(RDLib, CallingConvention = CallingConvention.Cdecl)]
        public static extern int getATextDD(IntPtr card, byte[] text, int size);

        /// <summary>
        /// The photo buffer is allocated by the caller, and the library reports the byte count
        /// through size.
        /// </summary>
        [DllImport(RDLib, CallingConvention = CallingConvention.Cdecl)]
        public static extern int getNIDPhotoRD(IntPtr card, byte[] photo, out int size);

        [DllImport(RDLib, CallingConvention = CallingConvention.Cdecl)]
        public static extern int getSoftwareInfoRD(byte[] info);

        [DllImport(RDLib, CallingConvention = CallingConvention.Cdecl)]
        public static extern int getLicenseInfoRD(byte[] info);

        [DllImport(RDLib, EntryPoint = "updateLicenseFileRD", CallingConvention = CallingConvention.Cdecl)]
        private static extern int _updateLicenseFileRD(byte[] licenseFile);
        public static int updateLicenseFileRD(byte[] licenseFile) { return _updateLicenseFileRD(Terminated(licenseFile)); }

        /// <summary>
        /// Takes a library handle of the kind getNIDLibHandleDD fills through its ref parameter.
        /// </summary>
        [DllImport(ZDLib, CallingConvention = CallingConvention.Cdecl)]
        public static extern int attachLibZD(IntPtr libHandle);

        [DllImport(ZDLib, CallingConvention = CallingConvention.Cdecl)]
        public static extern int getSoftwareInfoZD(byte[] info);

        [DllImport(ZDLib, EntryPoint = "getSTextZD", CallingConvention = CallingConvention.Cdecl)]
        private static extern int _getSTextZD(IntPtr card, byte[] name, byte[] sText);
        /// <summary>
        /// Only name is terminated; sText is an output buffer passed on unchanged.
        /// </summary>
        public static int getSTextZD(IntPtr card, byte[] name, byte[] sText) { return _getSTextZD(card, Terminated(name), sText); }
    }
}
