/*
 * Stores a received reading as time and value strings from parsed text.
 */
namespace Elmerex
{

    internal class Received : TimeValue
    {
        public Received(string time, string value)
            : base(time, value)
        {
        }
    }
}
