/*
 * Declares int-backed response result codes and three byte-backed tone volume levels.
 */
namespace WX_CX200.Models
{
    public enum ResponseResult : int
    {
        Success = 0x00,
        SetToneVolSuccess = 0x1fff,
        Failure = 0x01
   };

    public enum ToneVolume : byte
    {
        LOW = 0x01,
        MID = 0x02,
        HIGH = 0x03
    }
}
