// Stand-in for libraries src only imports (SimpleJSON, SimpleJson2, Mp3Lib, UniRx, SmartLocalization, BestHTTP): one placeholder type each so `using` compiles.
namespace SimpleJSON { internal static class NamespaceAnchor {} }
namespace SimpleJson2 { internal static class NamespaceAnchor {} }
namespace Mp3Lib { internal static class NamespaceAnchor {} }
namespace UniRx { internal static class NamespaceAnchor {} }
namespace SmartLocalization { internal static class NamespaceAnchor {} }
namespace BestHTTP { internal static class NamespaceAnchor {} }
