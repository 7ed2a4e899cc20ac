/*
 * Plays one fixed sound effect through the shared GameManager's sound manager.
 */
using UnityEngine;
using NovelGame;

public class SEtestPlay : MonoBehaviour
{
    public void SEVolumetestPlay()
    {
        NovelGame.GameManager.Instance.soundManager.SEPlay("Sound/SE/SE_startgame");
    }
}
