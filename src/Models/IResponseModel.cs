namespace WX_CX200.Models
{
    /// <summary>
    /// Mirrors INotificationModel for responses: Validate and Parse each take the received bytes
    /// and return whether they succeeded.
    /// </summary>
    public interface IResponseModel
    {
        /// <summary>
        /// Response Code
        /// </summary>
        byte Code { get; }

        /// <summary>
        /// Validate receive data
        /// </summary>
        /// <param name="_recvData">Response data</param>
        /// <returns>Validation result</returns>
        bool Validate(byte[] _recvData);

        /// <summary>
        /// Parse Responce
        /// </summary>
        /// <param name="_recvData">Response data</param>
        /// <returns>Result of Parse</returns>
        bool Parse(byte[] _recvData);
    }
}
