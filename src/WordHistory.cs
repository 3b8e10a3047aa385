// Server record of one player's progress in one book: WordJson is the BookProgress as JSON,
// compressed by ZipHelper unless it starts with '['.
public class WordHistory
{
    public int PlayerId { get; set; }
    public int BookId { get; set; }
    public string WordJson { get; set; }

    public WordHistory()
    {
        WordJson = string.Empty;
    }
}
