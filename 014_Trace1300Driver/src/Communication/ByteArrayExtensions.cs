namespace Trace1300.Driver.Communication
{
    /// <summary>Byte order helper the big-endian converter calls on its scratch arrays.</summary>
    internal static class ByteArrayExtensions
    {
        /// <summary>Reverses the array's bytes in place.</summary>
        public static void ReverseBytes(this byte[] bytes)
        {
            System.Array.Reverse(bytes);
        }
    }
}
