/*
 * One rank badge. It stores the rank number that RankProgressBar sorts by and sets its sprites,
 * mask visibility and scale.
 */
using UnityEngine;

public class RankProgressItem : MonoBehaviour
{
    public UISprite backSprite;
    public UISprite rankSprite;
    public UISprite maskSprite;

    private int mRank;

    public int Rank
    {
        get { return mRank; }
    }

    private void Start()
    {
        
    }

    private void Update()
    {
        
    }

    public void SetRank(int rank, string spritename, bool enablemask, bool bmax)
    {
        mRank = rank;
        rankSprite.spriteName = spritename;

        // Only the true case swaps sprites, so a later call with bmax false keeps the final-rank
        // sprites already set.
        if (bmax)
        {
            backSprite.spriteName = "classbackfinal";
            maskSprite.spriteName = "classbackfinalmask";
        }

        maskSprite.gameObject.SetActive(enablemask);

        if (bmax)
        {
            // The top rank is drawn 1.2 times larger in x and y; every other rank is reset to
            // normal size.
            transform.localScale = new Vector3(1.2f, 1.2f, 1f);
        }
        else
        {
            transform.localScale = Vector3.one;
        }
    }
}
