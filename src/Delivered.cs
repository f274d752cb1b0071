/*
 * Stores a delivered reading as time and value strings taken unchanged from parsed text.
 */
namespace Elmerex
{

    /// <summary>
    /// Shared base for delivered and received readings.
    /// </summary>
    internal abstract class TimeValue
    {
        public string Time { get; set; }

        public string Value { get; set; }

        public TimeValue(string time, string value)
        {
            this.Time = time;
            this.Value = value;
        }
    }

    internal class Delivered : TimeValue
    {
        public Delivered(string time, string value)
            : base(time, value)
        {
        }
    }
}
