namespace NetSystem.Helpers
{
    // GameManager.5 imports this namespace; a namespace exists only with a type in it.
    internal static class NetHelpers
    {
    }
}
