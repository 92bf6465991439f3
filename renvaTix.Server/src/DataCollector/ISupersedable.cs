/*
 * Lets an object's superseded flag be both read and set.
 */
using renvaTix.Server.DataCollector;

namespace renvaTix.Server.DataCollector
{
    public interface ISupersedable
    {
        bool IsSuperseded { get; set; }
    }
}
