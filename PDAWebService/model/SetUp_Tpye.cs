/*
 * A small property holder of two ints and three strings, with no behaviour.
 */
namespace PDAWebService.model
{
    public class SetUp_Tpye
    {
        public int FTypeID { get; set; }

        public int FItemID { get; set; }

        public string FNumber { get; set; }

        public string FName { get; set; }

        public string FSpec { get; set; }
    }
}
