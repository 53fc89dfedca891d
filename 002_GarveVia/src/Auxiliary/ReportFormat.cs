namespace GarveVia.Auxiliary
{
    /// <summary>
    /// One progress report: the percent done and the message to show beside it.
    /// </summary>
    public class ReportFormat
    {
        public int Percent { get; set; }
        public string Msg { get; set; }
    }
}
