/*
 * When clicked, stores this object's name in GameManager.checkedCHOSAPoint and sets the
 * CHOSA_decision and CHOSA_NotOverYet flags for other code to read.
 */
using UnityEngine;
using static NovelGame.GameManager;
using NovelGame;

namespace NovelGame
{
    public class CHOSA_Click : MonoBehaviour
    {
        public Texture2D cursor_yellow;
        public void ChosaClick()
        {
            GameManager.checkedCHOSAPoint = gameObject.name;
            GameManager.FLAG["CHOSA_decision"] = true;
            GameManager.FLAG["CHOSA_NotOverYet"] = true;
        }

        public void ChosaMouseOn()
        {
        }
    }
}
