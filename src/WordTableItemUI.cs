/*
 * One row of a word table: it shows a word and its definition, keeps the Word it was given, and
 * opens the word detail panel for that word when clicked. The definition label can be toggled, or
 * forced on or off, separately from the rest of the row.
 */
using UnityEngine;

public class WordTableItemUI : MonoBehaviour
{
    public UILabel wordLabel;
    public UILabel wordExplainLabel;
    private Word mWord;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

    public void SetVisible(bool visible_)
    {
        gameObject.SetActive(visible_);
    }

	public void SetWord(Word word)
	{
	   mWord = word;
	   
	   wordLabel.text = word.Vocab;
	   wordExplainLabel.text = word.Definition;
	}
	
	public Word GetWord()
	{
	   return mWord;
	}
	
	public void OnWordClickedFight()
	{
		// A row that was never given a word ignores clicks.
		if (mWord != null)
	    {
	        UICamera ui = FindObjectOfType(typeof(UICamera)) as UICamera;
	       
			// The detail panel is loaded under the scene's UICamera object and placed at the
			// origin; this handler differs from OnWordClicked only in calling SetWordFight.
			GameObject obj = UISystem.Instance.LoadUIPrefab("WordDetail", ui.gameObject, "UIPrefabs/WordDetailUI");
    		obj.transform.localPosition = Vector3.zero;
    		obj.transform.position = Vector3.zero;
        
	        WordDetailUI wordUIScript = obj.GetComponent<WordDetailUI>();
	        
	        wordUIScript.SetWordFight(mWord);
        }
	}
	
	public void OnWordClicked()
	{
	    if (mWord != null)
	    {
	        UICamera ui = FindObjectOfType(typeof(UICamera)) as UICamera;
	       
			GameObject obj = UISystem.Instance.LoadUIPrefab("WordDetail", ui.gameObject, "UIPrefabs/WordDetailUI");
    		obj.transform.localPosition = Vector3.zero;
    		obj.transform.position = Vector3.zero;
        
	        WordDetailUI wordUIScript = obj.GetComponent<WordDetailUI>();
	        
	        wordUIScript.SetWord(mWord);
        }
	
	}
	
	public void ResetUI()
	{
	    // Clears the labels but keeps the stored word, so clicks still open it.
	    wordLabel.text = string.Empty;
	    wordExplainLabel.text = string.Empty;
	
	}

    public void ShowOrHideExplain()
    {
        // Flips the definition label's current on or off state.
        wordExplainLabel.gameObject.SetActive(!wordExplainLabel.gameObject.activeSelf);
    }

    public void ShowOrHideExplain(bool enable_)
    {
        wordExplainLabel.gameObject.SetActive(enable_);
    }
}
