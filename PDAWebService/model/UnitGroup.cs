/*
 * Two string properties with no behaviour; FItemID is a string here, unlike the int FItemID of
 * most other classes in this namespace.
 */
namespace PDAWebService.model
{
    public class UnitGroup
    { 
        public string FItemID { get; set; }
        public string FName { get; set; }
    }
}
