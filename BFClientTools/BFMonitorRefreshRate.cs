/*
 * Keeps a refresh rate as an exact decimal quotient plus an interlace flag, and prints it
 * invariantly.
 */
using System.Globalization;

namespace BFClientTools
{
    public class BFMonitorRefreshRate
    {
        public BFMonitorRefreshRate(int numerator, int denominator, bool isInterlaced)
        {
            // Decimal division: 60000/1001 gives 59.9400599..., which prints as 59.94; a zero
            // denominator throws DivideByZeroException.
            VFrequencyDEC = (decimal)numerator / denominator;
            IsInterlaced = isInterlaced;
        }

        public decimal VFrequencyDEC { get; }
        public bool IsInterlaced { get; }

        public override string ToString() => VFrequencyDEC.ToString("0.##", CultureInfo.InvariantCulture) + (IsInterlaced ? "i" : "");
    }
}
