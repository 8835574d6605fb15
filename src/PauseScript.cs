/*
 * Pausing freezes game time by setting Time.timeScale to 0 and shows the panel; resuming hides the
 * panel, then restores a scale of 1.
 */
using UnityEngine;

public class PauseScript : MonoBehaviour
{
    [SerializeField] private GameObject pnlPause;

    public void OnPauseClick()
    {
        Time.timeScale = 0f;
        pnlPause.SetActive(true);
    }

    public void OnResumeClick()
    {
        pnlPause.SetActive(false);
        Time.timeScale = 1f;
    }
}
