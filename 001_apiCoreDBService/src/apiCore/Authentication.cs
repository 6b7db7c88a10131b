namespace apiCore
{
    /// <summary>
    /// The host's licence state. The host sets both after its own licence check; nothing in this
    /// library does, and the defaults refuse.
    /// </summary>
    public static class Authentication
    {
        public static bool isValid { get; set; }
        public static int deviceCount { get; set; }
    }
}
