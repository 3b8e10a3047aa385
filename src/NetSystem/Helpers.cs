namespace NetSystem.Helpers
{
    // GameManager.PostMessages imports this namespace; a namespace exists only with a type in it.
    internal static class NetHelpers
    {
    }
}
