/*
 * Exposes the reader's native control library to managed code. The nested class declares the cdecl
 * entry points, and each public static method allocates the buffers the call needs, checks the int
 * status and returns managed values. Buffer sizes are fixed here: 254 bytes for a command reply,
 * 128 for either RF block, 32 per serial number and room for 20 serials in a listing.
 * DalnoTroAntennaSelect drives these calls as one sequence: open by serial, stop polling, RF off,
 * command and RF block writes, restart polling, close.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace AldaTo
{
    /// <summary>
    /// Static wrapper over the reader's native library. Every call except RDR_CloseComm turns a
    /// nonzero native return into an DalnoTroException carrying that code.
    /// </summary>
    public class DalnoTroControl
    {
        //--------------------- Import Block begins here -------------------

        internal const int MAX_CCID_DATA_SIZE = 254;

        /// <summary>
        /// Raw signatures; each returns an int status that the wrappers below treat as success only
        /// when it is 0.
        /// </summary>
        internal class DalnoTroControlNative
        {
            [DllImport("DalnoTroControl.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int RDR_OpenComm();

            [DllImport("DalnoTroControl.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int RDR_CloseComm();

            /// <summary>
            /// The caller passes the input length, plus an output buffer whose capacity goes in
            /// lpBytesReturned; the native side writes the filled count back into it.
            /// </summary>
            [DllImport("DalnoTroControl.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int RDR_SendCommand(
                byte   byMessageType,
                byte   bySlot,
                byte[] lpInputBuffer,       //  [in]      byte:[]
                uint   nInBufferSize,
                byte[] lpOutputBuffer,      //  [out]     byte:[]
                ref uint lpBytesReturned);  //  [in,out]  uint:

            [DllImport("DalnoTroControl.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int RDR_GetFirmwareVersion(
                ref byte byMajor,
                ref byte byMinor,
                ref byte byBuild);

            [DllImport("DalnoTroControl.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int RDR_GetSerialNumber(
                byte[] lpSerialNumber);

            /// <summary>
            /// A C# bool parameter is marshalled by default as a 4-byte Win32 BOOL.
            /// </summary>
            [DllImport("DalnoTroControl.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int RDR_SetRF(bool bActive);

            [DllImport("DalnoTroControl.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int RDR_StopPolling();

            [DllImport("DalnoTroControl.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int RDR_StartPolling();

            [DllImport("DalnoTroControl.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int RDR_GetStaticRFParams(
                byte[] lpRFParams,
                ref uint dwRFParamsSize);

            [DllImport("DalnoTroControl.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int RDR_SetStaticRFParams(
                byte[] lpNewRFParams,
                uint dwNewRFParamsSize);

            [DllImport("DalnoTroControl.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int RDR_GetDynamicRFParams(
                byte[] lpRFParams,
                ref uint dwRFParamsSize);

            [DllImport("DalnoTroControl.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int RDR_SetDynamicRFParams(
                byte[] lpNewRFParams,
                uint dwNewRFParamsSize);

            [DllImport("DalnoTroControl.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int RDR_ReadCTLRegister(
                byte byAddress,
                ref byte pbyValue);

            [DllImport("DalnoTroControl.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int RDR_WriteCTLRegister(
                byte byAddress,
                byte byValue);

            /// <summary>
            /// lpSNListSize goes in as the capacity counted in serials and comes back as the number
            /// listed, which is how the wrapper reads it.
            /// </summary>
            [DllImport("DalnoTroControl.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int RDR_ListReaders(
                byte[] lpSNList,
                ref uint lpSNListSize);

            /// <summary>
            /// Takes the serial as raw bytes with no length argument; the wrapper enforces the
            /// 32-byte size.
            /// </summary>
            [DllImport("DalnoTroControl.dll", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int RDR_OpenCommEx(
                byte[] lpSN);
        }
        //--------------------- Import Block ends here -------------------

        //--------------------- Wrapper block starts here -------------------
        public static void RDR_OpenComm()
        {
            int ret = DalnoTroControlNative.RDR_OpenComm();
            if (ret != 0)
            {
                throw new DalnoTroException(ret);
            }
        }

        //--------------------
        public static void RDR_CloseComm()
        {
            // The native status is discarded, so this call can run inside a finally without
            // replacing an exception thrown earlier in the try.
            DalnoTroControlNative.RDR_CloseComm();
        }

        //--------------------
        public static byte[] RDR_SendCommand(
            byte   byMessageType,
            byte   bySlot,
            byte[] lpInputBuffer)
        {
            // The full 254-byte buffer is returned whatever count comes back in lpBytesReturned.
            // Callers read fixed offsets (DalnoTroAntennaSelect reads bytes 8 and 9) and must
            // ignore the tail.
            byte[] lpOutputBuffer = new byte[MAX_CCID_DATA_SIZE];
            uint lpBytesReturned = MAX_CCID_DATA_SIZE;
            int  ret = DalnoTroControlNative.RDR_SendCommand(
                            byMessageType,
                            bySlot,
                            lpInputBuffer,
                            (uint)lpInputBuffer.Length,
                            lpOutputBuffer,
                            ref lpBytesReturned);
            if (ret != 0)
            {
                throw new DalnoTroException(ret);
            }

            return lpOutputBuffer;
        }

        //--------------------
        public static void RDR_GetFirmwareVersion(
            ref byte byMajor,
            ref byte byMinor,
            ref byte byBuild)
        {
            int ret = DalnoTroControlNative.RDR_GetFirmwareVersion(
                            ref byMajor,
                            ref byMinor,
                            ref byBuild);
            if (ret != 0)
            {
                throw new DalnoTroException(ret);
            }
        }

        //--------------------
        public static string RDR_GetSerialNumber()
        {
            // A serial occupies exactly 32 bytes; zero padding comes back as '\0' characters,
            // which keeps the string at 32 characters and so acceptable to RDR_OpenComm(string).
            byte[] lpSerialNumber = new byte[32];

            int ret = DalnoTroControlNative.RDR_GetSerialNumber(lpSerialNumber);
            if (ret != 0)
            {
                throw new DalnoTroException(ret);
            }

            //The size is always 32 - we know it will be 32
            //Because we know the SN_SIZE
            return System.Text.Encoding.ASCII.GetString(lpSerialNumber, 0, 32);
        }

        //--------------------
        public static void RDR_SetRF(bool bActive)
        {
            int ret = DalnoTroControlNative.RDR_SetRF(bActive);
            if (ret != 0)
            {
                throw new DalnoTroException(ret);
            }
        }

        //--------------------
        public static void RDR_StopPolling()
        {
            int ret = DalnoTroControlNative.RDR_StopPolling();
            if (ret != 0)
            {
                throw new DalnoTroException(ret);
            }
        }

        //--------------------
        public static void RDR_StartPolling()
        {
            int ret = DalnoTroControlNative.RDR_StartPolling();
            if (ret != 0)
            {
                throw new DalnoTroException(ret);
            }
        }

        //--------------------
        public static byte[] RDR_GetStaticRFParams()
        {
            // The native call reports the filled size in dwRFParamsSize; anything other than 128
            // is rejected below even when the call itself returned 0.
            byte[] lpRFParams = new byte[128];
            uint  dwRFParamsSize = (uint)(lpRFParams.Length);

            int ret = DalnoTroControlNative.RDR_GetStaticRFParams(lpRFParams, ref dwRFParamsSize);
            if (ret != 0)
            {
                throw new DalnoTroException(ret);
            }

            if (dwRFParamsSize != 128)
            {
                // No native status exists for this case, so the PC/SC unknown-error constant is
                // used as the code.
                throw new DalnoTroException("Unexpected byte array size!", SCardException.SCARD_F_UNKNOWN_ERROR);
            }

            return lpRFParams;
        }

        //--------------------
        public static void RDR_SetStaticRFParams(byte[] RFParams)
        {
            int ret = DalnoTroControlNative.RDR_SetStaticRFParams(RFParams, (uint)RFParams.Length);
            if (ret != 0)
            {
                throw new DalnoTroException(ret);
            }
        }

        //--------------------
        public static byte[] RDR_GetDynamicRFParams()
        {
            // Same 128-byte rule as RDR_GetStaticRFParams. DalnoTroAntennaSelect writes at fixed
            // offsets in this block.
            byte[] lpRFParams = new byte[128];
            uint  dwRFParamsSize = (uint)(lpRFParams.Length);

            int ret = DalnoTroControlNative.RDR_GetDynamicRFParams(lpRFParams, ref dwRFParamsSize);
            if (ret != 0)
            {
                throw new DalnoTroException(ret);
            }

            if (dwRFParamsSize != 128)
            {
                throw new DalnoTroException("Unexpected byte array size!", SCardException.SCARD_F_UNKNOWN_ERROR);
            }

            return lpRFParams;
        }

        //--------------------
        public static void RDR_SetDynamicRFParams(byte[] RFParams)
        {
            // The length comes from the array, so the caller decides how many bytes are sent;
            // DalnoTroAntennaSelect always passes the 128-byte block it read.
            int ret = DalnoTroControlNative.RDR_SetDynamicRFParams(RFParams, (uint)RFParams.Length);
            if (ret != 0)
            {
                throw new DalnoTroException(ret);
            }
        }

        //--------------------
        public static string[] RDR_ListReaders()
        {
            // Room for 20 serials of 32 bytes (640 bytes). The returned count sizes sn_list, and
            // serial i is cut from offset i*32; for a count of 3 that means offsets 0, 32 and 64.
            uint lpSNListSize = 20;
            byte[] lpSNList = new byte[32 * lpSNListSize];

            int ret = DalnoTroControlNative.RDR_ListReaders(lpSNList, ref lpSNListSize);
            if (ret != 0)
            {
                throw new DalnoTroException(ret);
            }

            string[] sn_list = new string[lpSNListSize];
            for (long i = 0; i < lpSNListSize; ++i)
            {
                sn_list[i] = System.Text.Encoding.ASCII.GetString(lpSNList, (int)(i * 32), 32);
            }

            return sn_list;
        }

        //--------------------
        public static void RDR_OpenComm(string strSN)
        {
            // The length is checked in bytes after ASCII encoding. Each char becomes one byte
            // (non-ASCII chars become '?'), so the string must be exactly 32 characters, such as
            // one from RDR_ListReaders or RDR_GetSerialNumber with its padding kept.
            byte[] baSN = System.Text.Encoding.ASCII.GetBytes(strSN);
            if (baSN == null || baSN.Length != 32)
            {
                throw new System.FormatException("The format of the serial number is incorrect.");
            }

            int ret = DalnoTroControlNative.RDR_OpenCommEx(baSN);
            if (ret != 0)
            {
                throw new DalnoTroException(ret);
            }
        }
        //---------------------------
    }
}
