namespace AldaTo
{
    /// <summary>
    /// Command header bytes in order CLA, INS, P1, P2, P3. No data field is held here.
    /// </summary>
    public struct APDU
    {
	    public byte bCla, bIns, bP1, bP2, bP3;

        //data bytes string (without any LC leading byte, or LE trailing byte,
        //or any other additional wrapper bytes) can be appended to the header.
    }
}
