/*
 * Declares the P/Invoke entry points into WinSCard.dll and two constants. Each function returns
 * the native status code as an int, and zero means success. Handles travel as IntPtr: the context
 * handle from SCardEstablishContext feeds the context-level calls, and the card handle from
 * SCardConnect feeds the card-level ones. Data buffers are plain byte arrays, and their sizes are
 * passed next to them.
 */
using System;
using System.Runtime.InteropServices;

namespace AldaTo
{
    public class WinSCardNative
    {
        // This value causes SCardListReaders to return a pointer to a multiple SZ that contains the list of card readers in the user's system.
        public const uint SCARD_AUTOALLOCATE = unchecked((uint)-1);

        // Status code every WinSCard call returns on success.
        public const uint SCARD_S_SUCCESS = 0;

        // Intercepted system calls
        [DllImport("WinSCard.dll", EntryPoint = "SCardEstablishContext")]
        public static extern int SCardEstablishContext(
            uint dwScope,
            IntPtr nNotUsed1,
            IntPtr nNotUsed2,
            [Out] out IntPtr phContext );

        /// <summary>
        /// Frees a context; after success the handle must not be used again.
        /// </summary>
        [DllImport("WinSCard.dll", EntryPoint="SCardReleaseContext")]
        public static extern int SCardReleaseContext( IntPtr hContext );

        /// <summary>
        /// A null mszGroups asks for all readers. With the default ANSI character set the runtime
        /// binds the A variant, so names arrive as single-byte characters that the caller decodes
        /// itself. pcchReaders carries the buffer size in and the written length out.
        /// </summary>
        [DllImport("WinSCard.dll", EntryPoint="SCardListReaders")]
        public static extern int SCardListReaders(
            IntPtr hContext,
            string mszGroups,
            [MarshalAs( UnmanagedType.LPArray)] byte[] mszReaders,
            ref int pcchReaders
            );

        /// <summary>
        /// CharSet.Auto selects the wide variant on current Windows; the out parameters return the
        /// card handle and the protocol actually negotiated.
        /// </summary>
        [DllImport( "WinSCard.dll", EntryPoint = "SCardConnect", CharSet = CharSet.Auto )]
        public static extern int SCardConnect(
          IntPtr hContext,
          string szReader,
          uint dwShareMode,
          uint dwPreferredProtocols,
          [Out] out IntPtr phCard,
          [Out] out uint pdwActiveProtocol );

        /// <summary>
        /// The disposition takes DISCONNECT values and decides what happens to the card when the
        /// handle closes.
        /// </summary>
        [DllImport("WinSCard.dll", EntryPoint="SCardDisconnect")]
        public static extern int SCardDisconnect(
            IntPtr hCard,
            uint dwDisposition
            );

        /// <summary>
        /// Keeps the same card handle while renegotiating share mode and protocol; dwInitialization
        /// takes DISCONNECT values for the reset action.
        /// </summary>
        [DllImport("WinSCard.dll", EntryPoint="SCardReconnect")]
        public static extern int SCardReconnect(
            IntPtr hCard,
            uint dwShareMode,
            uint dwPreferredProtocols,
            uint dwInitialization,
            [Out] out uint pdwActiveProtocol
            );

        /// <summary>
        /// Reader names return as a raw pointer, which must be released with SCardFreeMemory when
        /// SCARD_AUTOALLOCATE was requested; pbcAtrLen gives the ATR buffer capacity on entry and
        /// the ATR length on return.
        /// </summary>
        [DllImport("WinSCard.dll", EntryPoint="SCardStatus")]
        public static extern int SCardStatus(
            IntPtr hCard,
            [Out] out IntPtr mszReaders,
            ref uint pcchReaderLen,
            [Out] out uint pdwState,
            [Out] out uint pdwProtocol,
            byte[] pbAtr,
            ref uint pbcAtrLen
            );

        /// <summary>
        /// The send header is passed by reference and the receive header as a pointer;
        /// pcbRecvLength gives the receive buffer capacity in and the response length out.
        /// </summary>
        [DllImport("WinSCard.dll", EntryPoint = "SCardTransmit")]
        public static extern int SCardTransmit(
            IntPtr hCard,
            ref SCard_IO_Request pioSendPci,
            byte[] pbSendBuffer,
            int cbSendLength,
            IntPtr pioRecvPci,
            byte[] pbRecvBuffer,
            ref int pcbRecvLength
            );

        /// <summary>
        /// Begin and End bracket exclusive access to the card, so command sequences from other
        /// processes cannot interleave.
        /// </summary>
        [DllImport("WinSCard.dll", EntryPoint="SCardBeginTransaction")]
        public static extern int SCardBeginTransaction(
            IntPtr hCard
            );

        [DllImport("WinSCard.dll", EntryPoint="SCardEndTransaction")]
        public static extern int SCardEndTransaction(
            IntPtr hCard,
            uint dwDisposition
            );

        /// <summary>
        /// dwControlCode is a control code such as GetCtlCode builds; lpBytesReturned reports how
        /// much of lpOutBuffer was filled.
        /// </summary>
        [DllImport("WinSCard.dll", EntryPoint = "SCardControl")]
        public static extern int SCardControl(
            IntPtr hCard,
            uint dwControlCode,
            byte[] lpInBuffer,
            int nInBufferSize,
            byte[] lpOutBuffer,
            int nOutBufferSize,
            ref uint lpBytesReturned
            );

        /// <summary>
        /// Blocks up to dwTimeout milliseconds until some reader state differs from its
        /// dwCurrentState; the array is copied in and back out so the caller sees dwEventState.
        /// </summary>
        [DllImport("WinSCard.dll", EntryPoint="SCardGetStatusChange")]
        public static extern int SCardGetStatusChange(
            IntPtr hContext,
            uint dwTimeout,
            [In, Out] SCARD_READERSTATE[] rgReaderState,
            uint cReaders
            );

        /// <summary>
        /// Can be called from another thread to wake a blocked SCardGetStatusChange on the same
        /// context.
        /// </summary>
        [DllImport("WinSCard.dll", EntryPoint="SCardCancel")]
        public static extern int SCardCancel(
            IntPtr hContext
            );

        /// <summary>
        /// Releases memory the library allocated for a call made with SCARD_AUTOALLOCATE.
        /// </summary>
        [DllImport("WinSCard.dll", EntryPoint="SCardFreeMemory")]
        public static extern int SCardFreeMemory(
            IntPtr hContext,
            IntPtr pvMem
            );
    }
}
