namespace MouseService
{
    /// <summary>
    /// The button configuration that MoveWork follows. function[n] holds what a button does and
    /// owns data[4n..4n+3]; buttons 1 to 5 use function[11] down to function[7].
    /// </summary>
    public static class MouseConfig
    {
        public static byte[] function = new byte[12];
        public static byte[] data = new byte[48];

        /// <summary>
        /// One macro table for each button number 1 to 5 (macro[n - 1]): whole events of three
        /// bytes each, key down (1) or up (0), the key's HID usage id and the pause after it in ms.
        /// </summary>
        public static byte[][] macro = { new byte[0], new byte[0], new byte[0], new byte[0], new byte[0] };
    }
}
