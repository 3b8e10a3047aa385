/// <summary>
/// Analytics event names MainMenu logs; the same strings as the E_ constants in Constants.
/// </summary>
public static class LogEventName
{
    /// <summary>
    /// Every field here is a const set from the Constants entry of the same name, so both spell the
    /// same event string; a new name must exist in Constants first, because a const can only be set
    /// from another constant expression.
    /// </summary>
    public const string E_ENTER_SCENE = Constants.E_ENTER_SCENE;
    public const string E_ENTER_QUEST = Constants.E_ENTER_QUEST;
    public const string E_MENU_HOME = Constants.E_MENU_HOME;
    public const string E_MENU_ADVENTURE = Constants.E_MENU_ADVENTURE;
    public const string E_MENU_WORD = Constants.E_MENU_WORD;
    public const string E_MENU_SHOP = Constants.E_MENU_SHOP;
    public const string E_MENU_SYSTEM = Constants.E_MENU_SYSTEM;
    public const string E_MENU_WORD_LIST = Constants.E_MENU_WORD_LIST;
    public const string E_MENU_REWARD = Constants.E_MENU_REWARD;
    public const string E_MENU_HERO_SELL = Constants.E_MENU_HERO_SELL;
    public const string E_CLICK_SELL = Constants.E_CLICK_SELL;
    public const string E_MENU_EVO = Constants.E_MENU_EVO;
    public const string E_MENU_LEVELUP = Constants.E_MENU_LEVELUP;
    public const string E_MENU_FRIEND = Constants.E_MENU_FRIEND;
    public const string E_MENU_FRIEND_REQUEST = Constants.E_MENU_FRIEND_REQUEST;
}
