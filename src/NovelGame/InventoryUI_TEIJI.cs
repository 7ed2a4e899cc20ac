/*
 * Shows the enabled entries of the inventory's data_TEIJI_list as image buttons, with a
 * description and paged enlarged images. UpdateUI copies the enabled entries into a local list and
 * resizes the buttons under contentHolder to match. It wires each button to the local function
 * ClickTeijiIndex, which records targetIndex and targetName, shows the description and the first
 * page, and rebinds the slide buttons to ClickTeijiSlide. ClickTeijiSlide pages forward or back
 * with wraparound, sharing the pageNumber field. The close and decision buttons raise pb_Cancel
 * and pb_Decision, which LateUpdate clears each frame. TEIJI_EnableChange and TEIJI_EnableCheck
 * write and read the enable flags by name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace NovelGame
{
    public class InventoryUI_TEIJI : MonoBehaviour
    {
        public GameObject TEIJI_Panel;

        public GameObject button_TEIJI_Prefab;

        public Button closeButton;

        public Button decisionButton;

        public Button slideLeftButton;

        public Button slideRightButton;

        public GameObject contentHolder;

        public TextMeshProUGUI descText;

        public TextMeshProUGUI pageNumberText;

        public GameObject item_Kakudai;

        public int targetIndex { get; private set; }

        public string targetName { get; private set; }

        /// <summary>
        /// Becomes true on a close click and is reset in this object's LateUpdate, so readers must
        /// check it within the same frame.
        /// </summary>
        public bool pb_Cancel { get; private set; }

        public bool pb_Decision { get; private set; }

        /// <summary>
        /// Zero-based page within the selected entry's kakudai_list, shared by both local functions
        /// in UpdateUI.
        /// </summary>
        int pageNumber;

        private void Awake()
        {
            // Added once here; UpdateUI never rewires the close or decision buttons.
            closeButton.onClick.AddListener(() => pb_Cancel = true);

            decisionButton.onClick.AddListener(() => pb_Decision = true);

            targetIndex = -1;

            targetName = "";

            pageNumber = 0;
        }

        void LateUpdate()
        {
            // Reset every frame, so each click reads as a one-frame pulse.
            pb_Cancel = false;
            pb_Decision = false;
        }

        //外部から呼び出されるメソッド
        public void UpdateUI(Inventory inventory)
        {
            descText.text = "";

            // インベントリ一覧を取得
            int childCount = contentHolder.transform.childCount;
            int dataCount = inventory.data_TEIJI_list.Count();

            // Buttons map to positions in this filtered list, not in data_TEIJI_list: enable flags
            // [true, false, true] give two buttons, and the second shows data entry 2.
            List<Inventory.Data_TEIJI> data_TEIJI_list2 = new List<Inventory.Data_TEIJI>();

            for (int i = 0; i < dataCount; i++)
            {
                if (inventory.data_TEIJI_list[i].enable == true)
                {
                    data_TEIJI_list2.Add(inventory.data_TEIJI_list[i]);
                }
            }

            int dataCount2 = data_TEIJI_list2.Count();

            // The button pool is resized the same way as the choice panel: missing buttons are
            // created, and extra ones are destroyed from the end.
            if (childCount < dataCount2) //箱の子のほうが箱の数より少ない場合
            {
                int addCount = dataCount2 - childCount;

                for (int i = 0; i < addCount; i++)
                {
                    var button = Instantiate(button_TEIJI_Prefab);
                    button.transform.SetParent(contentHolder.transform, false);
                }
            }
            else if (childCount > dataCount2) //箱の子のほうが箱の数より多い場合
            {
                for (int i = childCount - 1; i > dataCount2 - 1; i--)
                {
                    Destroy(contentHolder.transform.GetChild(i).gameObject);
                }
            }

            for (int i = 0; i < dataCount2; i++)
            {
                var item = data_TEIJI_list2[i];

                var buttonObject = contentHolder.transform.GetChild(i).gameObject;

                // 写真を設定
                var image = buttonObject.GetComponent<Image>();
                if(item.enable == true) image.sprite = item.image;

                var button = buttonObject.GetComponent<Button>();
                button.onClick.RemoveAllListeners(); // 安全のため一度クリア
                // The local function captures this call's filtered list, so a later UpdateUI
                // rewires each button to its own fresh list.
                button.onClick.AddListener(() => ClickTeijiIndex(buttonObject.transform.GetSiblingIndex(), inventory));
            }

            void ClickTeijiIndex(int index, Inventory inventory)
            {
                // Takes the entry's number field, not the button position.
                targetIndex = data_TEIJI_list2[index].number; //インベントリ内にあるメニュー内の、リストの添え字を取得して渡す。
                targetName = data_TEIJI_list2[index].name; //インベントリ内にある資料の名前を取得して渡す。

                descText.text = data_TEIJI_list2[index].desc;
                pageNumberText.text = "";


                // The previous enlarged image is removed by its tag, and the page resets to 0
                // before the first page is put.
                GameManager.Instance.imageManager.RemoveImage("Item_Kakudai", 0f);
                pageNumber = 0;

                GameManager.Instance.imageManager.PutImage(data_TEIJI_list2[index].kakudai_list[pageNumber].imagepathkakudai, "Item_Kakudai", data_TEIJI_list2[index].kakudai_list[pageNumber].x_pos, data_TEIJI_list2[index].kakudai_list[pageNumber].y_pos, data_TEIJI_list2[index].kakudai_list[pageNumber].x_scale, data_TEIJI_list2[index].kakudai_list[pageNumber].y_scale, 0.0f);

                // The page label appears only for entries with more than one page; otherwise it
                // stays empty, as set above.
                if (data_TEIJI_list2[index].kakudai_list.Count() > 1)
                {
                    pageNumberText.text = "1ページ／" + data_TEIJI_list2[index].kakudai_list.Count().ToString() + "ページ";
                }

                // Old listeners are cleared so the slide buttons act only on the most recently
                // clicked entry.
                slideLeftButton.onClick.RemoveAllListeners();
                slideRightButton.onClick.RemoveAllListeners();

                slideLeftButton.onClick.AddListener(() => ClickTeijiSlide(false, true, index));
                slideRightButton.onClick.AddListener(() => ClickTeijiSlide(true, false, index));
            }

            // With both flags false the page stays the same and the image is only redrawn.
            void ClickTeijiSlide(bool pageNext, bool pagePrev, int index)
            {
                GameManager.Instance.imageManager.RemoveImage("Item_Kakudai", 0f);

                if(pageNext)
                {
                    pageNumber++;

                    // With 3 pages, going forward runs 1, 2, then wraps to 0; going back from 0
                    // wraps to 2.
                    if (pageNumber >= data_TEIJI_list2[index].kakudai_list.Count())
                    {
                        pageNumber = 0;
                    }
                }
                else if(pagePrev)
                {
                    pageNumber--;

                    if (pageNumber < 0)
                    {
                        pageNumber = data_TEIJI_list2[index].kakudai_list.Count() - 1;
                    }
                }

                GameManager.Instance.imageManager.PutImage(data_TEIJI_list2[index].kakudai_list[pageNumber].imagepathkakudai, "Item_Kakudai", data_TEIJI_list2[index].kakudai_list[pageNumber].x_pos, data_TEIJI_list2[index].kakudai_list[pageNumber].y_pos, data_TEIJI_list2[index].kakudai_list[pageNumber].x_scale, data_TEIJI_list2[index].kakudai_list[pageNumber].y_scale, 0.0f);

                if (data_TEIJI_list2[index].kakudai_list.Count() > 1)
                {
                    // The label is one-based: pageNumber 1 of 3 shows page 2 of 3.
                    pageNumberText.text = (pageNumber+1).ToString() + "ページ／" + data_TEIJI_list2[index].kakudai_list.Count().ToString() + "ページ";
                }
            }
        }

        //string聞き取り時点で、決定をいじる。
        public void TEIJI_EnableChange(Inventory inventory, string name, bool enableflag)
        {
            // Every entry with this name is updated, not just the first.
            int dataCount = inventory.data_TEIJI_list.Count;

            for (int i = 0; i < dataCount; i++)
            {
                if (inventory.data_TEIJI_list[i].name == name)
                {
                    inventory.data_TEIJI_list[i].enable = enableflag;
                }
            }
        }

        public bool TEIJI_EnableCheck(Inventory inventory, string name)
        {
            int dataCount = inventory.data_TEIJI_list.Count;

            bool ret = false;

            // If names repeat, the last match decides; with no match the result stays false.
            for (int i = 0; i < dataCount; i++)
            {
                if (inventory.data_TEIJI_list[i].name == name)
                {
                    ret = inventory.data_TEIJI_list[i].enable;
                }
            }

            return ret;
        }

    }
}
