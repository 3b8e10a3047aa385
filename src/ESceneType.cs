/// <summary>
/// Three scene kinds: Normal 0, Event 1, Expedition 2.
/// </summary>
public enum ESceneType
{
    Normal = 0,
    Event,
    Expedition
}
