/*
 * Declares the contract for a card context: establish and release it, list readers, open reader
 * connections, wait on or cancel state changes, and build control codes.
 */
using System;

namespace AldaTo
{
    public enum SCOPE : int
    {
        User = 0,
        Terminal = 1,
        System = 2
    }

    public interface ISCardManager
    {
        void EstablishContext( SCOPE Scope );
        void ReleaseContext();
        string[] ListReaders();
        SCardConnection CreateConnection( string reader );
        void Cancel();
        Int64 GetStatusChange( uint dwTimeout, SCARD_READERSTATE[] rgReaderStates );
        int GetCtlCode( int code );
    }
}
