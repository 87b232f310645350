/*
 * Pairs the string FPDASn with an int FCount that defaults to 0.
 */
namespace PDAWebService.model
{
    public class SnInfo
    {
        public string FPDASn { get; set; }

        public int FCount { get; set; }
    }
}
