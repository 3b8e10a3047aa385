using System.Collections.Generic;

// One entry of a word book. Id is bookId * Constants.WORD_COUNT_RANGE + the word's number (from 1).
public class Word
{
    public int Id { get; set; }
    public int BookId { get; set; }
    public string Vocab { get; set; }
    public string Definition { get; set; }
    public string Pronunciation { get; set; }
    public string ExampleEn { get; set; }
    public string ExampleNative { get; set; }
    // Answer choices of the current question, filled by WordScheduler.GetCurrentQuestion.
    public List<string> OtherOptions { get; set; }
    public List<string> OtherWords { get; set; }

    public Word()
    {
        OtherOptions = new List<string>();
        OtherWords = new List<string>();
    }
}
