/*
 * Shows the current depth label at a world position through the animator. It then compares the
 * depth with the stored best depth. When the new depth is greater, it stores the position's Y and
 * the depth as the new best and shows the best-score icon; otherwise the icon is hidden.
 */
using UnityEngine;

public class ScoreLabelManager : MonoBehaviour {

    public ScoreLabelScript currentScoreLabel;
    public GameObject iconBestScore;

    public Animator animatorController;

    public void ShowLabel(Vector3 position, int depth)
    {
        currentScoreLabel.gameObject.SetActive(true);
        animatorController.SetTrigger("ShowCurrent");
        currentScoreLabel.Show(position, depth);
        UpdateBestDepth(position, depth);
    }

    public void HideLabel()
    {
        animatorController.SetTrigger("HideCurrent");
    }

    private void UpdateBestDepth(Vector3 position,int depth)
    {
        // The old best is read before saving, so the icon test compares against it. For example, a
        // best of 40 and a depth of 55 saves 55 and shows the icon; a later call with 55 is not
        // greater, so the icon is hidden.
        float bestDepth = GetBestScoreDepth();
        if(depth > bestDepth)
        {
            SetBestScorePosition(position);
            SetBestScoreDepth(depth);
        }
            
        iconBestScore.SetActive(depth > bestDepth);
    }

    //best
    public void SetBestScorePosition(Vector3 position)
    {
        // Only the Y coordinate of the position is kept.
        Profile.GameState.Instance.CommonStates.SetBestScorePosition(position.y);
    }

    private int GetBestScoreDepth()
    {
        return Profile.GameState.Instance.CommonStates.GetBestScoreDepth();
    }

    public void SetBestScoreDepth(int depth)
    {
        Profile.GameState.Instance.CommonStates.SettBestScoreDepth(depth);
    }
}
