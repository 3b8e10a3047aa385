/*
 * Holds one record of a player and a book: a row id plus the player and book ids, with no logic
 * beyond property access.
 */
using System;

[Serializable]
public class BookConsumeRecord : NetSystem.NetRecord
{
    private int id;
    private int playerId;
    private int bookId;
    public BookConsumeRecord()
    {

    }
    public int Id
    {
        get { return id; }
        set { id = value; }
    }
    public int PlayerId
    {
        get { return playerId; }
        set { playerId = value; }
    }

    public int BookId
    {
        get { return bookId; }
        set { bookId = value; }
    }

}
