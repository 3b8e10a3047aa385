/// <summary>
/// Reply of /Nickname: the player's nickname as the server holds it.
/// </summary>
public class NicknameData
{
    private string nickName = string.Empty;

    public int Id { get; set; }
    public int PlayerId { get; set; }
    public string NickName
    {
        get { return nickName; }
        set { nickName = value; }
    }
}
