/*
 * Wraps a single leave type string, LvType, with nothing else.
 */
namespace MasterDetails.ViewModels
{
    public class LeaveType
    {
        public string LvType { get; set; }
    }
}
