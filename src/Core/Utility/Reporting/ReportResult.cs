namespace IXRARIX.Core.Utility.Reporting
{
    /// <summary>
    /// One report row: a name and its shown value.
    /// </summary>
    public class ReportResult
    {
        public ReportResult(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public string Value { get; }
    }
}
