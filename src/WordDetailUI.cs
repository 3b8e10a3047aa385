/*
 * Shows one word's spelling, definition, example pair and pronunciation, hands the word to the
 * battle level widget and plays its clip from Resources under Words/. The previous and next
 * handlers find the WordListMenu in the scene and locate the shown word on its visible page. They
 * step one place, turning the page at an edge, and redisplay the neighbour through SetWord.
 */
using UnityEngine;
using System.Collections.Generic;

public class WordDetailUI : MonoBehaviour
{
    Word curWord;
    public UILabel English;
    public UILabel Chinese;
    public UILabel ExampleEnglish;
    public UILabel ExampleChinese;
    public UILabel Symbol;
    public AudioSource wordSound;
    public WordBattleLevelUI wordBattleLevelScript;
    public GameObject goPre;
    public GameObject goNext;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public void SetVisible(bool visible_)
    {
        this.gameObject.SetActive(visible_);
    }
    //设置我的词汇的选中框
    public void SetWordFight(Word word)
    {
        // Hidden only on this entry point; SetWord leaves the buttons as they are.
        NGUITools.SetActive(goPre, false);
        NGUITools.SetActive(goNext, false);
        curWord = word;
        English.text = string.Format("{0}", curWord.Vocab);
        Chinese.text = string.Format("{0}", curWord.Definition);
        ExampleEnglish.text = string.Format("{0}", curWord.ExampleEn);
        ExampleChinese.text = string.Format("{0}", curWord.ExampleNative);
        Symbol.text = string.Format("{0}", curWord.Pronunciation);
        wordBattleLevelScript.SetWord(curWord, false);
        OnVoice(curWord);
    }
    //设置单词表的选中框
    public void SetWord(Word word)
    {
        curWord = word;
        English.text = string.Format("{0}", curWord.Vocab);
        Chinese.text = string.Format("{0}", curWord.Definition);
        ExampleEnglish.text = string.Format("{0}", curWord.ExampleEn);
        ExampleChinese.text = string.Format("{0}", curWord.ExampleNative);
        Symbol.text = string.Format("{0}", curWord.Pronunciation);
        wordBattleLevelScript.SetWord(curWord, false);
        OnVoice(curWord);
    }
    public void OnVoice(Word word)
    {
        if (wordSound != null)
        {
            // Read from the game's word sound setting on every playback, so a changed setting
            // applies to the next word.
            wordSound.volume = GameManager.GetInstance().SoundWord;
            string path = string.Format("Words/{0}", word.Vocab);
            if (wordSound != null)
            {
                // The resource name is the word's spelling; when no AudioClip matches, the cast
                // gives null and the source is left with no clip.
                Object clip = Resources.Load(path, typeof(AudioClip));
                wordSound.clip = (clip as AudioClip);
                wordSound.Play();
            }
        }
    }

    public void OnPanelClicked()
    {
        UISystem.Instance.DestroyUIPrefab(this.gameObject);
    }

    public void OnVoiceButtonClicked()
    {
        OnVoice(curWord);
    }

    public void OnNextWordClicked()
    {
        WordListMenu wordListScript = FindObjectOfType<WordListMenu>();
        if(wordListScript == null)
        {
            return;
        }
        List<WordProgress> wordProgressList = wordListScript.GetPageWordList();
        if(wordProgressList == null || wordProgressList.Count == 0)
        {
            return;
        }
        // Matched by word id; if the shown word is not on the visible page, the click does
        // nothing.
        int index = wordProgressList.FindIndex(p => p.WordId == curWord.Id);

        if (index < 0)
        {
            return;
        }

        WordProgress wp = null;
        int tempIndex = 0;
        // At the page's last item, it stops on the last page and otherwise turns forward and shows
        // the new page's first word. At index 9 of a 10-word page 2 of 3, the next word is index 0
        // of page 3.
        if(index == wordProgressList.Count -1)
        {
            //检测是否可以翻页
            if(wordListScript.PageCount == wordListScript.GetMaxPage())
            {
                return;
            }
            wordListScript.OnForward();

            // Fetched again after the turn so the index below refers to the new page.
            wordProgressList = wordListScript.GetPageWordList();
            tempIndex = 0;
        }
        else
        {
            tempIndex = index + 1;
        }
        wp = wordProgressList[tempIndex];
        GameApplication.Instance.LogObject(wp);
        Word selectword = BookShelf.Instance.GetWord(wp.WordId);
        SetWord(selectword);
    }

    public void OnPrevWordClicked()
    {
        WordListMenu wordListScript = FindObjectOfType<WordListMenu>();
        if (wordListScript == null)
        {
            return;
        }
        List<WordProgress> wordProgressList = wordListScript.GetPageWordList();
        if (wordProgressList == null || wordProgressList.Count == 0)
        {
            return;
        }
        int index = wordProgressList.FindIndex(p => p.WordId == curWord.Id);

        if (index < 0)
        {
            return;
        }

        WordProgress wp = null;
        int tempIndex = 0;
        // Mirror of the next case: at index 0 of page 1 it stops, and otherwise it turns back and
        // takes the previous page's last word.
        if (index == 0)
        {
            //检测是否可以翻页
            if (wordListScript.PageCount == 1)
            {
                return;
            }
            wordListScript.OnBackward();

            wordProgressList = wordListScript.GetPageWordList();
            tempIndex = wordProgressList.Count - 1;
        }
        else
        {
            tempIndex = index - 1;
        }
        wp = wordProgressList[tempIndex];
        GameApplication.Instance.LogObject(wp);
        Word selectword = BookShelf.Instance.GetWord(wp.WordId);
        SetWord(selectword);
    }
}
