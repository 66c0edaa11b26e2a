/*
 * Collects name-value pairs as "name: value" text lines and returns them all, in order, through
 * ToString.
 */
using System.Text;

namespace BFClientTools
{
    public class BFDebugInfoSection
    {
        private readonly StringBuilder lines = new StringBuilder();

        public void AddLine(string name, string value) => lines.AppendLine($"{name}: {value}");

        public override string ToString() => lines.ToString();
    }
}
