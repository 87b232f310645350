// Stand-in for ERP platform namespaces that 001 imports but takes no member from.
namespace Kingdee.K3.PUBLIC.COMMON.DB { internal static class NamespaceMarker { } }
namespace Kingdee.K3.PUBLIC.COMMON.Util { internal static class NamespaceMarker { } }
namespace Kingdee.K3.MFG.Service.OperateService { internal static class NamespaceMarker { } }
