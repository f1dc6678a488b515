namespace WX_CX200.Models
{
    /// <summary>
    /// Send and Receive return byte counts. Receive takes its buffer by ref, so an implementation
    /// may replace the caller's array.
    /// </summary>
    internal interface ICommunicationDeviceModel
    {
        /// <summary>Open device</summary>
        /// <returns>open success or failure</returns>
        bool Open();

        /// <summary>Close device</summary>
        void Close();

        /// <summary>Write data</summary>
        /// <param name="_data">Data</param>
        /// <returns>Number of write data</returns>
        int Send(byte[] _data);

        /// <summary>Read data</summary>
        /// <param name="_data">Buffer</param>
        /// <returns>Number of read data</returns>
        int Receive(ref byte[] _data);
    }
}
