/*
 * Defines the sequential-layout structures and state values passed to WinSCard: the protocol
 * header for transmit, the per-reader record for status-change waits, the bit flags that fill its
 * state fields, and the card states SCardStatus reports.
 */
using System;
using System.Runtime.InteropServices;

namespace AldaTo
{
    [StructLayout( LayoutKind.Sequential, CharSet = CharSet.Ansi )]
    public struct SCard_IO_Request
    {
        /// <summary>
        /// A PROTOCOL value, then the header's own length in bytes, which is 8 for these two
        /// fields.
        /// </summary>
        public UInt32 m_dwProtocol;
        public UInt32 m_cbPciLength;
    }

    [StructLayout( LayoutKind.Sequential, CharSet = CharSet.Ansi )]
    public struct SCARD_READERSTATE
    {
        /// <summary>
        /// The reader name goes over as a single-byte string pointer, matching the ANSI names
        /// ListReaders returns.
        /// </summary>
        [MarshalAs( UnmanagedType.LPStr )]
        public string szReader;
        public IntPtr pvUserData;
        /// <summary>
        /// Callers set dwCurrentState to the state they last saw; the call writes the new flags
        /// into dwEventState.
        /// </summary>
        public uint dwCurrentState;
        public uint dwEventState;
        public uint cbAtr;
        /// <summary>
        /// A fixed 36-byte ATR buffer held inline in the struct; cbAtr tells how many of its bytes
        /// are valid.
        /// </summary>
        [MarshalAs( UnmanagedType.ByValArray, SizeConst = 36 )]
        public byte[] rgbAtr;
    }

    /// <summary>
    /// Bit flags that combine, for example PRESENT | INUSE = 0x120 for a card in shared use.
    /// </summary>
    public enum SCARD_STATE : int
    {
        SCARD_STATE_UNAWARE     = 0x00000000,  /**< App wants status */
        SCARD_STATE_IGNORE      = 0x00000001,  /**< Ignore Reader */
        SCARD_STATE_CHANGED     = 0x00000002,  /**< State changed */
        SCARD_STATE_UNKNOWN     = 0x00000004,  /**< Reader unknown */
        SCARD_STATE_UNAVAILABLE = 0x00000008,  /**< Status unavailable */
        SCARD_STATE_EMPTY       = 0x00000010,  /**< Card removed */        
        SCARD_STATE_PRESENT     = 0x00000020,  /**< Card inserted */       
        SCARD_STATE_ATRMATCH    = 0x00000040,  /**< ATR matches card */    
        SCARD_STATE_EXCLUSIVE   = 0x00000080,  /**< Exclusive Mode */      
        SCARD_STATE_INUSE       = 0x00000100,  /**< Shared Mode */         
        SCARD_STATE_MUTE        = 0x00000200,  /**< Unresponsive card */   
        SCARD_STATE_UNPOWERED   = 0x00000400   /**< Unpowered card */
    }

    /// <summary>
    /// Single sequential codes rather than flags, so exactly one value describes the card.
    /// </summary>
    public enum STATE : int
    {
        SCARD_UNKNOWN   = 0x0000,
        SCARD_ABSENT    = 0x0001,
        SCARD_PRESENT   = 0x0002,
        SCARD_SWALLOWED = 0x0003,
        SCARD_POWERED   = 0x0004,
        SCARD_NEGOTIABLE= 0x0005,
        SCARD_SPECIFIC  = 0x0006
    }
}
