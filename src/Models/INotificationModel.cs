namespace WX_CX200.Models
{
    /// <summary>
    /// A notification carries a code, and received bytes pass through Validate and Parse, each
    /// reporting success as a bool.
    /// </summary>
    public interface INotificationModel
    {
        /// <summary>
        /// Notification Code
        /// </summary>
        byte Code { get; }

        /// <summary>
        /// Validate receive data
        /// </summary>
        /// <param name="_recvData">Response data</param>
        /// <returns>Validation result</returns>
        bool Validate(byte[] _recvData);

        /// <summary>
        /// Parse Notification
        /// </summary>
        /// <param name="_recvData">Response data</param>
        /// <returns>Result of Parse</returns>
        bool Parse(byte[] _recvData);
    }
}
