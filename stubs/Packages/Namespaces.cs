// Stand-in for namespaces that src imports but uses nothing from: Rewired, GTMobileUtils.
namespace Rewired { internal static class NamespaceAnchor { } }
namespace GTMobileUtils { internal static class NamespaceAnchor { } }
