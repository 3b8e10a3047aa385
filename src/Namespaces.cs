// Namespaces that files import with `using` but take nothing from; a namespace exists only with a type in it.
namespace Global
{
    // Imported by AttackDonateRankWindow, AttackKillRecord, AttackTotalDonateRank and GameManager.DrawVersionAndBookProgress.
    internal static class GlobalNamespace { }
}

namespace Model
{
    // Imported by BattleEnd, whose one Model.ServerTime use now names src's ServerTime.
    internal static class ModelNamespace { }
}

namespace MNE
{
    // Imported by Utils.
    internal static class MNENamespace { }
}

namespace GameTable
{
    // Imported by GameManager.GuildRequests.
    internal static class GameTableNamespace { }
}

namespace GameNetMessage
{
    // Imported by LoadingPopup.
    internal static class GameNetMessageNamespace { }
}

namespace StateMachineDef
{
    // Imported by BattleEnd.
    internal static class StateMachineDefNamespace { }
}

namespace SimpleFraction
{
    // Imported by GameManager.PostMessages.
    internal static class SimpleFractionNamespace { }
}

namespace UIAnimationFramework
{
    // Imported by AnySDKInitState and AnySDKPaymnetState.
    internal static class UIAnimationFrameworkNamespace { }
}
