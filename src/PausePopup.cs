using UnityEngine;

// Battle pause popup; BattleLogic keeps the answer timer and calls SetVisible.
public class PausePopup : MonoBehaviour
{
    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }
}
