// Stand-in for SpringCard.PCSC's reader list type, outside code that no package registry serves.
// The agent only declares fields of this type and calls none of its members; card insertion and
// removal are watched with AldaTo.
namespace SpringCard.PCSC
{
    public class SCardReaderList
    {
    }
}
