/*
 * Declares the option enums and the contract for one reader connection: connect, reconnect and
 * disconnect, read status, send commands or reader control codes, and bracket exchanges in a
 * transaction.
 */
namespace AldaTo
{
    public enum SHARE : int
    {
        Exclusive = 1,
        Shared = 2,
        Direct = 3
    }

    public enum PROTOCOL : int
    {
        Undefined = 0x0000,
        T0        = 0x0001,
        T1        = 0x0002,
        Raw       = 0x10000,
        /// <summary>
        /// The high bit alone; unchecked is needed because 0x80000000 does not fit in a signed int.
        /// </summary>
        Default   = unchecked((int)0x80000000), 
        /// <summary>
        /// Both protocol flags ORed together, value 3, so either protocol may be negotiated.
        /// </summary>
        T0orT1    = T0 | T1
    }

    public enum DISCONNECT : int
    {
        Leave   = 0x0000,
        Reset   = 0x0001,
        Unpower = 0x0002,
        Eject   = 0x0003
    }
    
    public interface ISCardConnection
    {
        void Connect( SHARE ShareMode, PROTOCOL PreferredProtocols );
        void Disconnect( DISCONNECT Disposition );
        void Reconnect( SHARE ShareMode, PROTOCOL PreferredProtocols, DISCONNECT Initialization );
        bool Connected
        {
            get;
        }
        byte[] GetStatus( out string[] szReaderName, out STATE State, out PROTOCOL Protocol );
        byte[] Transmit( byte[] abSendBuffer, uint cbSendLength );
        byte[] TransmitEx( byte[] abSendBuffer, uint cbSendLength, uint pcbRecvLength );
        byte[] Control( uint dwControlCode, byte[] lpInBuffer, uint nInBufferSize, uint nOutBufferSize );
        void BeginTransaction();
        void EndTransaction( DISCONNECT Disposition );
    }
}
