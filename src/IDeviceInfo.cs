/*
 * Declares a contract for obtaining a device's phone number as text.
 */
namespace MasterDetails
{
    public interface IDeviceInfo
    {
        string GetPhoneNumber();
    }
}
