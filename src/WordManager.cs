/*
 * WordPolicy returns the highest word id in the book's word records modulo
 * Constants.WORD_COUNT_RANGE, or -1 when there is no progress or no record.
 */
using System.Linq;
using UnityEngine;

public class WordIterateInterface
{
}
public class WordPolicy
{

    public int GetNextWordId(BookProgress bookProgress)
    {
        int wordId = -1;
        if (bookProgress != null && bookProgress.WordRecord.Count > 0)
        {
            wordId = bookProgress.WordRecord.Select(w => w.WordId).Max();
            wordId = wordId % Constants.WORD_COUNT_RANGE;
        }
        return wordId;
    }


}
