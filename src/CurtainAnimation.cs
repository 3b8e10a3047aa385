/*
 * Unity component that plays matching animator states on the left and right curtain objects and
 * shows the end-of-battle victory, failure, particle and damage displays. Each curtain method
 * looks up the first Animator under each curtain and plays the same named state on both. Both
 * curtains therefore need an Animator whose controller has that state.
 */
using UnityEngine;

public class CurtainAnimation : MonoBehaviour
{
    public GameObject leftCurtain;
    public GameObject rightCurtain;

    public GameObject victoryAnim;
    public GameObject failAnim;
    public GameObject victoryParticle;
    public GameObject showDamage;
    public UILabel lblDamage;

	// Use this for initialization
	void Start ()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {
    }

    /// <summary>
    /// Unlike Close, this does not activate the curtains, so they must already be active for an
    /// Animator to be found.
    /// </summary>
    public void Open()
    {
        Animator anim = leftCurtain.GetComponentInChildren<Animator>();
        anim.Play("Open");
        anim = rightCurtain.GetComponentInChildren<Animator>();
        anim.Play("Open");
    }

    public void Close()
    {
        // Activated first because GetComponentInChildren without includeInactive skips inactive
        // objects, so a hidden curtain would yield no Animator.
        leftCurtain.SetActive(true);
        rightCurtain.SetActive(true);
        Animator anim = leftCurtain.GetComponentInChildren<Animator>();
        anim.Play("Close");
        anim = rightCurtain.GetComponentInChildren<Animator>();
        anim.Play("Close");
    }

    public void OpenOver()
    {
        Animator anim = leftCurtain.GetComponentInChildren<Animator>();
        anim.Play("OpenOver");
        anim = rightCurtain.GetComponentInChildren<Animator>();
        anim.Play("OpenOver");
    }

    public void CloseOver()
    {
        Animator anim = leftCurtain.GetComponentInChildren<Animator>();
        anim.Play("CloseOver");
        anim = rightCurtain.GetComponentInChildren<Animator>();
        anim.Play("CloseOver");
    }

    public void PlayVictoryFall()
    {
        if (victoryAnim != null)
        {
            victoryAnim.SetActive(true);
        }
    }

    public void ShowDamage(int damage)
    {
        NGUITools.SetActive(showDamage, true);
        lblDamage.text = damage.ToString();
    }

    public void PlayFailFall()
    {
        if (failAnim != null)
        {
            failAnim.SetActive(true);
        }
    }

    public void PlayVictoryParticle()
    {
        victoryParticle.SetActive(true);
        // Passing true also starts the particle systems on child objects.
        victoryParticle.GetComponent<ParticleSystem>().Play(true);
    }
}
