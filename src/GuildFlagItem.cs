/*
 * Shows a guild's rank in one of two ways: a medal sprite for ranks 1 to 3, or a text label for
 * any other rank. It switches which of the two objects is active.
 */
using UnityEngine;

public class GuildFlagItem : MonoBehaviour
{
    public UILabel rankShortLabel;
    public UILabel rankLongLabel;
    public UISprite rankIcon;


	// Use this for initialization
	void Start () 
    {

	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void SetRank(int rank)
    {
        // Zero and negative ranks fall to the text branch as well.
        if (rank >= 1 && rank <= 3) //1,2,3
        {
            rankLongLabel.gameObject.SetActive(false);
            rankIcon.gameObject.SetActive(true);
            if (rank == 1)
            {
                rankIcon.spriteName = "guild_1";
            }
            else if(rank == 2)
            {
                rankIcon.spriteName = "guild_2";
            }
            else if (rank == 3)
            {
                rankIcon.spriteName = "guild_3";
            }
        }
        else //others
        {
            rankIcon.gameObject.SetActive(false);
            rankLongLabel.gameObject.SetActive(true);


            rankLongLabel.text = string.Format("排名:{0}", rank);
        }
    }
}
