/*
 * Wraps one PC/SC card handle opened in a given resource-manager context and reader. Connect must
 * succeed first: it stores the card handle and negotiated protocol that the status, transmit,
 * control and transaction calls pass to WinSCard. Each WinSCard result is kept in m_nLastError,
 * and any non-success status is thrown as an SCardException with that code. Disconnect zeroes the
 * handle, after which Disconnect and Reconnect do nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace AldaTo
{
 //------------------ Wrapping class for card connection ------------------------------
    public class SCardConnection : ISCardConnection
    {
 	    /// <summary>
 	    /// The context is only used, not released: it goes to SCardConnect and to SCardFreeMemory
 	    /// in GetStatus.
 	    /// </summary>
 	    private IntPtr m_hContext;
	    private IntPtr m_hCard;
        /// <summary>
        /// Starts as T0 and is overwritten by SCardConnect or SCardReconnect; Transmit and
        /// TransmitEx put it into the send PCI.
        /// </summary>
        private UInt32 m_nProtocol = (uint)PROTOCOL.T0;
	    private string m_reader = "";
        private int m_nLastError;
        private bool m_connected;
  	
        //--------------------
	    public SCardConnection(IntPtr hContext, string reader)
        {
            this.m_hContext = hContext;
            this.m_reader = reader;
            this.m_connected = false;
        }
  	
        //--------------------
	    public void Connect(SHARE ShareMode, PROTOCOL PreferredProtocols)
        {
            try
            {
                m_nLastError = WinSCardNative.SCardConnect(
                    m_hContext, m_reader, (uint)ShareMode, (uint)PreferredProtocols, out m_hCard, out m_nProtocol);

                // On failure m_connected stays false, so cleanup code that checks Connected skips
                // Disconnect.
                if (m_nLastError != (int)WinSCardNative.SCARD_S_SUCCESS)
                {
                    throw new SCardException(m_nLastError);
                }
            
                m_connected = true;
            }
            catch { throw; }
        }
		
        //--------------------
        public void Disconnect(DISCONNECT Disposition)
        {
            // A zero handle means never connected or already disconnected, and the call is then a
            // no-op.
            if (this.m_hCard != IntPtr.Zero)
            {
                m_nLastError = WinSCardNative.SCardDisconnect(m_hCard, (uint)Disposition);
                if (m_nLastError != (int)WinSCardNative.SCARD_S_SUCCESS)
                {
                    // When SCardDisconnect fails, the handle and the connected flag keep their
                    // values.
                    throw new SCardException(m_nLastError);
                }
                this.m_connected = false;
                this.m_hCard = IntPtr.Zero;
            }
        }
        
        //--------------------
        public void Reconnect(SHARE ShareMode, PROTOCOL PreferredProtocols, DISCONNECT Initialization)
        {
            try
            {
                // Without a handle nothing happens and m_connected is unchanged, so a connection
                // that was disconnected cannot be reopened here.
                if (this.m_hCard != IntPtr.Zero)
                {
                    m_nLastError = WinSCardNative.SCardReconnect(
                        this.m_hCard, (uint)ShareMode, (uint)PreferredProtocols, (uint)Initialization, out this.m_nProtocol);

                    if (m_nLastError != (int)WinSCardNative.SCARD_S_SUCCESS)
                    {
                        throw new SCardException(m_nLastError);
                    }

                    this.m_connected = true;
                }
            }
            catch { throw; }
        }
        
        //--------------------
        public bool Connected
        {
            get { return this.m_connected; }
        }
        
        //--------------------
        public byte[] GetStatus(out String[] szListReaders, out STATE State, out PROTOCOL Protocol)
        {
            // With SCARD_AUTOALLOCATE, WinSCard allocates the reader list, which must be released
            // with SCardFreeMemory as below.
            UInt32 dwLen = WinSCardNative.SCARD_AUTOALLOCATE;
            IntPtr lpReaders = IntPtr.Zero;
            String readers;
            byte[] pbAtr = new byte[33];//MAX_ATR_SIZE = 33
            UInt32 dwAtrLen = 33;

            UInt32 dwState, dwProto;
            m_nLastError = WinSCardNative.SCardStatus(
                m_hCard, out lpReaders, ref dwLen, out dwState, out dwProto, pbAtr, ref dwAtrLen);
            if (m_nLastError == (int)WinSCardNative.SCARD_S_SUCCESS)
            {
                State = (STATE)dwState;
                Protocol = (PROTOCOL)dwProto;

                // dwLen counts the characters of the multi-string including its two terminating
                // nulls. For one reader named "R1", dwLen is 4 and 2 characters are kept; the
                // split below then yields the names.
                readers = Marshal.PtrToStringUni(lpReaders, (int)dwLen-2);
                WinSCardNative.SCardFreeMemory(this.m_hContext, lpReaders);

                char[] seps = { Convert.ToChar(0x00) };
                szListReaders = readers.Split(seps);
                Array.Sort(szListReaders); 

                // The ATR is cut to the length WinSCard reported, at most the 33 bytes the buffer
                // holds.
                byte[] atr = new byte[dwAtrLen];
                Array.Copy(pbAtr, atr, (int)dwAtrLen);
                return atr;
            }

            throw new SCardException(m_nLastError);
        }
		
        //--------------------
        public byte[] Transmit(byte[] baSendBuffer, uint cbSendLength)
        {
            SCard_IO_Request pioSendPci;
            pioSendPci.m_dwProtocol = this.m_nProtocol;
            pioSendPci.m_cbPciLength = 8;
			
            //Prepare recv buffer
            byte[] baRecvBuffer = new byte[258];
            int cbRecvLength = baRecvBuffer.Length;

            m_nLastError = WinSCardNative.SCardTransmit(
                m_hCard, ref pioSendPci, baSendBuffer, (int)cbSendLength, IntPtr.Zero, baRecvBuffer, ref cbRecvLength);
            if (m_nLastError != (int)WinSCardNative.SCARD_S_SUCCESS)
            {
                throw new SCardException(m_nLastError);
            }

            // The 258-byte buffer is trimmed to the byte count SCardTransmit writes back into
            // cbRecvLength.
            byte[] buf = new byte[cbRecvLength];
            Array.Copy(baRecvBuffer, buf, cbRecvLength);
            return buf;
        }
		
        //--------------------
        public byte[] TransmitEx(byte[] baSendBuffer, uint cbSendLength, uint pcbRecvLength)
        {
            SCard_IO_Request pioSendPci;
            pioSendPci.m_dwProtocol = this.m_nProtocol;
            pioSendPci.m_cbPciLength = 8;
			
            //Prepare recv buffer
            byte[] baRecvBuffer = new byte[(int)pcbRecvLength];
            // Same as Transmit, except the caller chooses the receive capacity instead of 258
            // bytes.
            int cbRecvLength = (int)pcbRecvLength;

            m_nLastError = WinSCardNative.SCardTransmit(
                m_hCard, ref pioSendPci, baSendBuffer, (int)cbSendLength, IntPtr.Zero, baRecvBuffer, ref cbRecvLength);
            if (m_nLastError != (int)WinSCardNative.SCARD_S_SUCCESS)
            {
                throw new SCardException(m_nLastError);
            }

            byte[] buf = new byte[cbRecvLength];
            Array.Copy(baRecvBuffer, buf, cbRecvLength);
            return buf;
        }
        //--------------------
        public byte[] Control(uint dwControlCode, byte[] lpInBuffer, uint nInBufferSize, uint nOutBufferSize)
        {
            uint dwBytesReturned = 0;
            byte[] lpOutBuffer = new byte[(int)nOutBufferSize];

            try
            {
                m_nLastError = WinSCardNative.SCardControl(
                    m_hCard, dwControlCode, lpInBuffer, (int)nInBufferSize, lpOutBuffer, (int)nOutBufferSize, ref dwBytesReturned);
                if (m_nLastError != (int)WinSCardNative.SCARD_S_SUCCESS)
                {
                    throw new SCardException(m_nLastError);
                }
            }
            catch { throw; }

            // The whole nOutBufferSize buffer is returned; the count SCardControl writes into
            // dwBytesReturned is not passed back.
            return lpOutBuffer;
        }

        //--------------------
        public void BeginTransaction()
        {
            // SCardEndTransaction on the same handle ends what this starts; in between, WinSCard
            // gives this handle exclusive access to the card.
            m_nLastError = WinSCardNative.SCardBeginTransaction(this.m_hCard);
            if (m_nLastError != (int)WinSCardNative.SCARD_S_SUCCESS)
            {
                throw new SCardException(m_nLastError);
            }
        }
        
        //--------------------
        public void EndTransaction(DISCONNECT Disposition)
        {
            this.m_nLastError = WinSCardNative.SCardEndTransaction(this.m_hCard, (UInt32) Disposition);
            if (this.m_nLastError != (int)WinSCardNative.SCARD_S_SUCCESS)
            {
                throw new SCardException(m_nLastError);
            }
        }

 	}
}
