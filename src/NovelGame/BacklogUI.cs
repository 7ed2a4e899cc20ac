/*
 * Keeps a list of spoken lines, each a speaker and a sentence, and rebuilds a scroll view of
 * prefab boxes from it on demand. BacklogMessenger only appends to the list, and nothing appears
 * on screen until BacklogDisplay is called. That call resizes the set of boxes to match the list,
 * fills each box and scrolls to the bottom. The close button raises pb_Cancel, which LateUpdate
 * clears, so code polling it sees it only in the frame of the click.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

namespace NovelGame
{
    public class BacklogUI : MonoBehaviour
    {
        public GameObject Backlog_Panel;
        public GameObject Backlog_holder; //ScrollView>Viewport>Content
        public GameObject Backlog_box_Prefab;
        public Button closeButton;
        public ScrollRect scrollRect;

        public bool FLAG_Backlog_to_PreviousState;
        public bool pb_Cancel { get; private set; }

        private void Awake()
        {
            #region ボタン操作系
            closeButton.onClick.AddListener(() =>
            {
                pb_Cancel = true;
            });
            #endregion

            scrollRect.verticalNormalizedPosition = 0; //ScrollViewを一番下に移動させる。

        }

        private void LateUpdate()
        {
            pb_Cancel = false;
        }

        public void BacklogDisplay()
        {

            int kazu1 = Backlog_holder.transform.childCount;
            int kazu2 = HATSUGEN_Log_list.Count;

            // Boxes are reused, and only the difference is added or removed. For example, 3 boxes
            // and 5 entries instantiate 2 boxes, while 7 boxes and 5 entries destroy children 6
            // and 5, walking down from the end.
            if (kazu1 < kazu2)
            {
                for (int i = 0; i < kazu2 - kazu1; i++)
                {
                    GameObject obj = Instantiate(Backlog_box_Prefab);

                    // Passing false keeps the prefab's local layout values under the new parent
                    // instead of its world position.
                    obj.transform.SetParent(Backlog_holder.transform, false); // 親の設定

                }
            }
            else if (kazu1 > kazu2)
            {
                for (int i = kazu1 - 1; i > kazu2 - 1; i--)
                {


                    // Destroy takes effect at the end of the frame, so childCount is unchanged for
                    // the fill loop below. That loop still works because only trailing children
                    // beyond the list length were marked.
                    Destroy(Backlog_holder.transform.GetChild(i).gameObject);

                }
            }

            for (int i = 0; i < kazu2; i++)
            {

                GameObject part = Backlog_holder.transform.GetChild(i).gameObject;

                //ふたつのText_Tmpro部品をFindで取得しておく。
                TextMeshProUGUI characterText = part.transform.Find("Text_character").GetComponentInChildren<TextMeshProUGUI>();
                TextMeshProUGUI sentenceText = part.transform.Find("Text_sentence").GetComponentInChildren<TextMeshProUGUI>();
                characterText.text = HATSUGEN_Log_list[i].character;
                sentenceText.text = HATSUGEN_Log_list[i].sentence;
            }
            scrollRect.verticalNormalizedPosition = 0; //ScrollViewを一番下に移動させる。
        }

        //Backlog用　発言記録
        public class HATSUGEN_Log
        {
            public int number;
            public string character = null;
            public string sentence = null;
        }

        public HATSUGEN_Log HATSUGEN_Log_buffer = new HATSUGEN_Log();
        public List<HATSUGEN_Log> HATSUGEN_Log_list = new List<HATSUGEN_Log>();

        public void BacklogMessenger(string charecter, string sentence)
        {
            
            HATSUGEN_Log HATSUGEN_Log_diff = new HATSUGEN_Log();
            HATSUGEN_Log_diff.character = charecter;
            HATSUGEN_Log_diff.sentence = sentence;
            // Every call appends a fresh entry, so repeated lines are kept as separate entries.
            HATSUGEN_Log_list.Add(HATSUGEN_Log_diff);
            
        }
    }
}
