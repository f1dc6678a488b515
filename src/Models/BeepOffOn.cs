namespace WX_CX200.Models
{
    /// <summary>
    /// Radio button item list of BEEP
    /// </summary>
    public enum BeepOffOn : byte
    {
        /// <summary>
        /// OFF is 0 and ON is 1, so the underlying byte matches a boolean off/on flag.
        /// </summary>
        OFF = 0x00,
        ON = 0x01,
    }
}
