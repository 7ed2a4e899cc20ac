/*
 * Saves the current screen as a PNG named after the given data name in a fixed relative folder, at
 * native resolution.
 */
using UnityEngine;


namespace NovelGame
{
    public class ScreenCapture : MonoBehaviour
    {
        /// <summary>
        /// 今の画面のスクリーンショットの保存
        /// </summary>
        public void CaptureSaveScreen(string dataname)
        {
            string FolderPath = "HouteiRevengers_Data/SaveCapture/";
            UnityEngine.ScreenCapture.CaptureScreenshot(FolderPath + dataname + ".png", 1);
        }
    }
}
