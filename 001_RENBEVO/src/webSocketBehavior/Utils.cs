namespace SocketBehavior
{
    /// <summary>
    /// Holds the WebSocket session that is open now.
    /// </summary>
    public static class Utils
    {
        public static webSocketBehavior.IDCardService IDCardSer;
    }
}
