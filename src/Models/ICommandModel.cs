namespace WX_CX200.Models
{
    /// <summary>
    /// Code identifies the command, and CreateData returns its bytes.
    /// </summary>
    public interface ICommandModel
    {
        /// <summary>
        /// Command Code
        /// </summary>
        byte Code { get; }

        /// <summary>
        /// Create Command data
        /// </summary>
        byte[] CreateData();
    }
}
