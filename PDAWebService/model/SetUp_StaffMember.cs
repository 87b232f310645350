/*
 * Holds an FItemID, an FNumber, an FName, the int FDeleted flag and the bool FDetail flag.
 */
namespace PDAWebService.model
{
    public class SetUp_StaffMember
    {
        public int FDeleted { get; set; }

        public int FItemID { get; set; }

        public string FNumber { get; set; }

        public string FName { get; set; }

        public bool FDetail { get; set; }
    }
}
