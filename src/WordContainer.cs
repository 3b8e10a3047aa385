using System.Collections.Generic;

// A word book read from its text asset: one word a line, tab-separated
// id, vocab, pronunciation, definition, example sentence, its translation.
public class WordContainer
{
    public List<Word> words = new List<Word>();

    public static WordContainer LoadFromText(string text)
    {
        WordContainer container = new WordContainer();
        foreach (string line in text.Split('\n'))
        {
            string[] fields = line.TrimEnd('\r').Split('\t');
            if (fields.Length < 6)
            {
                continue;
            }
            Word word = new Word();
            word.Id = int.Parse(fields[0]);
            word.BookId = word.Id / Constants.WORD_COUNT_RANGE;
            word.Vocab = fields[1];
            word.Pronunciation = fields[2];
            word.Definition = fields[3];
            word.ExampleEn = fields[4];
            word.ExampleNative = fields[5];
            container.words.Add(word);
        }
        return container;
    }

    public Word GetWordById(int id)
    {
        return words.Find(w => w.Id == id);
    }
}
