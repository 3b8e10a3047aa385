/*
 * Shows a word's battle level: the level number, the reward experience text, and a mask filled by
 * progress from the current level's threshold toward the next. Awake makes sure the level
 * animation object has scale and position tweens, disables them and hides the object, so that
 * ResetUI and PlayAnimation can fetch them. PlayAnimation configures and starts both tweens, and
 * the object hides itself again when the position tween finishes.
 */
using UnityEngine;

//在练习战斗中使用
public class WordBattleLevelUI : MonoBehaviour
{
    public UISprite mask;
    public UILabel level;

    public GameObject levelAnimation;

    public UILabel rewardExpLabel;

    public Vector3 scale_from = new Vector3(1.2f, 1.2f, 1.2f);
    public Vector3 scale_to = new Vector3(0.2f, 0.2f, 0.2f);
    public UITweener.Method scale_method = UITweener.Method.EaseInOut;
    public AnimationCurve scale_curve = new AnimationCurve(
        new Keyframe(0f, 0f, 0f, 1f),
        new Keyframe(1f, 1f, 1f, 0f)
    );

    public Vector3 position_from = new Vector3(0f, 70f, 0f);
    public Vector3 position_to = Vector3.zero;
    public UITweener.Method position_method = UITweener.Method.EaseInOut;
    public AnimationCurve position_curve = new AnimationCurve(
        new Keyframe(0f, 0f, 0f, 1f),
        new Keyframe(1f, 1f, 1f, 0f)
    );

    // Use this for initialization
    void Awake()
    {
        TweenScale twnScale = levelAnimation.GetComponent<TweenScale>();
        if (twnScale == null)
        {
            twnScale = levelAnimation.AddComponent<TweenScale>();
        }
        twnScale.enabled = false;
        
        TweenPosition twnPosition = levelAnimation.GetComponent<TweenPosition>();
        if (twnPosition == null)
        {
            twnPosition = levelAnimation.AddComponent<TweenPosition>();
        }
        twnPosition.enabled = false;

        levelAnimation.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetWord(Word word, bool playanim)
    {
        base.gameObject.SetActive(true);

		// Looks up the progress by word Id, then shares the WordProgress path.
		WordProgress wordprogress = BookShelf.Instance.GetWordProgress(word.Id, -1);
        SetWord(wordprogress, playanim);
    }

    public void SetWord(WordProgress wordprogress, bool playAnim)
    {
        base.gameObject.SetActive(true);

        // With no progress, the defaults from ResetUI are shown.
        if (wordprogress == null)
        {
            ResetUI();
            return;
        }

        level.text = wordprogress.BatteleLevel.ToString();

		BattleLogic battleLogic = NGUITools.FindInParents<BattleLogic>(base.gameObject);
		if (battleLogic != null) {
			// The reward text changes only when a BattleLogic is found in a parent. Otherwise the
			// label keeps its earlier text.
			rewardExpLabel.text = wordprogress.BattleLevelRewardExp(battleLogic.lastSelection) + "熟练";
		}

        int minexp, maxexp;
        minexp = GlobalData.WordBattleLevelToExp(wordprogress.BatteleLevel);
        maxexp = GlobalData.WordBattleLevelToExp(wordprogress.BatteleLevel + 1);
        
        // With thresholds 100 and 250 and Exp 160, curexp is 60 and the fill is 60 / 150 = 0.4.
        // Exp below the lower threshold is clamped to 0.
        int range = maxexp - minexp;
        int curexp = Mathf.Max(0, wordprogress.Exp - minexp);
        mask.fillAmount = (float)(curexp) / (float)(range);

        // The animation plays only when the next level's threshold is above the current one.
        if (playAnim && maxexp > minexp)
        {
            PlayAnimation();
        }
    }

    private void ResetUI()
    {
        level.text = "1";
        rewardExpLabel.text = string.Empty;
        mask.fillAmount = 0.1f;

        levelAnimation.SetActive(false);

        TweenScale twnScale = levelAnimation.GetComponent<TweenScale>();
        // Removes finish callbacks so that none of them fires after the reset.
        twnScale.onFinished.Clear();

        TweenPosition twnPosition = levelAnimation.GetComponent<TweenPosition>();
        twnPosition.onFinished.Clear();
    }

    public void PlayAnimation()
    {
        levelAnimation.SetActive(true);

        TweenScale twnScale = levelAnimation.GetComponent<TweenScale>();
        twnScale.enabled = true;
        // Rewinds the tween before its new endpoints, method and curve are set.
        twnScale.ResetToBeginning();
        twnScale.from = scale_from;
        twnScale.to = scale_to;
        twnScale.method = scale_method;
        twnScale.animationCurve = scale_curve;

        TweenPosition twnPosition = levelAnimation.GetComponent<TweenPosition>();
        twnPosition.enabled = true;
        twnPosition.ResetToBeginning();
        twnPosition.from = position_from;
        twnPosition.to = position_to;
        twnPosition.method = position_method;
        twnPosition.animationCurve = position_curve;
        // Clearing first keeps repeated plays from stacking OnAnimationEnd callbacks.
        twnPosition.onFinished.Clear();
        twnPosition.onFinished.Add(new EventDelegate(OnAnimationEnd));
    }

    /// <summary>
    /// Only the position tween's finish calls this, and it hides the object.
    /// </summary>
    private void OnAnimationEnd()
    {
        levelAnimation.SetActive(false);
    }

}
