// Namespaces the files import but take no member from.
namespace Kingdee.DRAVEZA.PDA.StockService.DataDal.DbUtils { internal static class NamespaceMarker { } }
