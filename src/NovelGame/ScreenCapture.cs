using System;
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
            DateTime time = DateTime.Now;
            string datetime =
                 string.Format("{0}-{1}{2}-", time.Year, time.Month.ToString("D2"), time.Day.ToString("D2"))
                     + time.Hour.ToString("D2") + time.Minute.ToString("D2") + time.Second.ToString("D2");
            string FolderPath = "HouteiRevengers_Data/SaveCapture/";
            UnityEngine.ScreenCapture.CaptureScreenshot(FolderPath + dataname + ".png", 1);
        }
    }
}
