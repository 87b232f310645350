/*
 * Six string settings with no logic; even FLength and FStep are strings, so any arithmetic on them
 * needs parsing first.
 */
namespace PDAWebService.model
{
    public class BatchSet
    {
        public string FEnd { get; set; }
        public string FHead { get; set; }
        public string FLength { get; set; }
        public string FStart { get; set; }
        public string FStep { get; set; }
        public string FTail { get; set; }
    }
}
