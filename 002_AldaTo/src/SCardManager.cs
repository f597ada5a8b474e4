/*
 * Wraps one WinSCard resource-manager context for reader-level calls. EstablishContext has to run
 * first, because ListReaders, CreateConnection, Cancel and GetStatusChange all pass the saved
 * context handle, and ReleaseContext frees it and resets the handle to zero. Each native status
 * code is kept as the last error. A nonzero code becomes an SCardException with the code in hex in
 * its message, except the timeout and no-readers results that GetStatusChange lets through.
 */
using System;
using System.Text;

namespace AldaTo
{
    public class SCardManager : ISCardManager
    {
        // number of most recent error
        private Int32 m_nLastError;

        // Saved context
        private IntPtr m_hContext = IntPtr.Zero;

        public SCardManager()
        {
        }

        public void EstablishContext( SCOPE dwScope )
        {
            try
            {
                m_nLastError = WinSCardNative.SCardEstablishContext( (uint)dwScope, IntPtr.Zero, IntPtr.Zero, out m_hContext );
                if ( m_nLastError != 0 )
                {
                    throw new SCardException( "SCardEstablishContext error: " + Convert.ToString( m_nLastError, 16 ), m_nLastError );
                }
            }
            catch
            {
                throw;
            }
        }

        public void ReleaseContext()
        {
            // A zero handle means no context is held, so calling this twice, or before
            // EstablishContext, does nothing.
            if ( m_hContext != IntPtr.Zero )
            {
                m_nLastError = WinSCardNative.SCardReleaseContext( m_hContext );
                if ( m_nLastError != 0 )
                {
                    throw new SCardException( "SCardReleaseContext error: " + Convert.ToString( m_nLastError, 16 ), m_nLastError );
                }

                // Cleared only after a successful release; on failure the exception leaves the
                // handle set, so the release can be tried again.
                m_hContext = IntPtr.Zero;
            }
        }

        public string[] ListReaders()
        {
            string[] astrbReaders = null;
            int nerReaders = 0;

            // A null buffer makes the native call only report the required size into nerReaders.
            m_nLastError = WinSCardNative.SCardListReaders( m_hContext, null, null, ref nerReaders );
            if ( m_nLastError != 0 )
            {
                throw new SCardException( "SCardListReaders error: " + Convert.ToString( m_nLastError, 16 ), m_nLastError );
            }

            try
            {
                // The second call fills a buffer of exactly that size; if it fails, the method
                // returns null instead of throwing.
                byte[] abReaders = new byte[ nerReaders ];
                m_nLastError = WinSCardNative.SCardListReaders( m_hContext, null, abReaders, ref nerReaders );
                // The length counts both trailing nulls, so cutting two characters leaves only the
                // names: "reader1\0reader2\0\0" is 17 bytes, Substring(0, 15) keeps
                // "reader1\0reader2", and that splits into two names.
                if ( m_nLastError == 0 )
                {
                    // The return list is a sequence of null-terminated strings,
                    // finished with an additional null. 
                    // It looks like "reader1\x00reader2\x00reader3\x00\x00"
                    astrbReaders = Encoding.ASCII.GetString( abReaders ).Substring( 0, nerReaders - 2 ).Split( new char[]{'\0' }  );
                    // Readers come back ordered by name under the default string comparison.
                    Array.Sort( astrbReaders );
                }
            }
            catch
            {
                throw;
            }

            return astrbReaders;
        }

        public SCardConnection CreateConnection( string reader )
        {
            // The connection receives the current context handle, so a context should already be
            // established.
            return new SCardConnection( m_hContext, reader );
        }

        public void Cancel()
        {
            // Asks the resource manager to end outstanding calls on this context, such as a
            // blocked GetStatusChange.
            m_nLastError = WinSCardNative.SCardCancel( m_hContext );
            if ( m_nLastError != 0 )
            {
                throw new SCardException( "SCardCancel error: " + Convert.ToString( m_nLastError, 16 ), m_nLastError );
            }
        }

        public Int64 GetStatusChange( UInt32 dwTimeout, SCARD_READERSTATE[] readersState )
        {
            try
            {
                UInt32 nReaders = (uint)readersState.Length;
                // The array goes in and comes back out, so callers read the updated event states
                // from the same elements.
                m_nLastError = WinSCardNative.SCardGetStatusChange( m_hContext, dwTimeout, readersState, nReaders );
                // A timeout is returned as its code instead of being thrown; no readers available
                // is treated like success and yields 0.
                if ( m_nLastError == SCardException.SCARD_E_TIMEOUT )
                    return m_nLastError;
                else if ( (m_nLastError != 0) && (m_nLastError != SCardException.SCARD_E_NO_READERS_AVAILABLE) )
                    throw new SCardException( "SCardGetStatusChange error: " + Convert.ToString( m_nLastError, 16 ), m_nLastError ); 
            }
            catch
            {
                throw;
            }

            return 0;
        }

        public int GetCtlCode( int code )
        {
            // Puts 0x31 in the high word and the function code above the two low bits, with those
            // low bits zero; for example, code 3500 gives 0x310000 | 14000 = 0x3136B0.
            return ( 0x0031 << 16 | code << 2 | 0 );
        }
    }
}
