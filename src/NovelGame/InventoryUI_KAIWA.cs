/*
 * Builds a list of conversation buttons for one partner from the inventory and records the
 * player's choice. UpdateUI keeps only entries whose partner matches and whose enable flag is set.
 * It then makes the number of child buttons under contentHolder equal the number of those entries,
 * and wires each button to store that entry's number and desc and set
 * GameManager.FLAG["KAIWA_decision"]. The other public methods read or write the alread and enable
 * flags of entries matched by desc.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace NovelGame
{
    public class InventoryUI_KAIWA : MonoBehaviour
    {
        public GameObject KAIWA_Panel;

        public GameObject buttonPrefab;

        public Button closeButton;

        public GameObject contentHolder;

        public int targetIndex { get; private set; }

        public string targetName { get; private set; }

        public bool pb_Cancel { get; private set; }

        private void Awake()
        {
            // A close click sets pb_Cancel, which stays true only until this component's
            // LateUpdate clears it, so callers must poll it within that same frame.
            closeButton.onClick.AddListener(() => pb_Cancel = true);

            // -1 means no conversation has been chosen yet.
            targetIndex = -1;

            targetName = "";
        }

        void LateUpdate()
        {
            pb_Cancel = false;
        }


        //外部から呼び出されるメソッド
        public void UpdateUI(Inventory inventory, string partner)
        {
            // インベントリ一覧を取得
            int childCount = contentHolder.transform.childCount;
            int dataCount = inventory.data_KAIWA_list.Count;

            // This filtered list is captured by DecideIndex, so buttons wired in one call keep
            // using the list built in that call.
            List<Inventory.Data_KAIWA> data_KAIWA_list2 = new List<Inventory.Data_KAIWA>();

            for (int i = 0; i < dataCount; i++)
            {
                if (inventory.data_KAIWA_list[i].partner == partner)
                {
                    if (inventory.data_KAIWA_list[i].enable == true)
                    {
                        data_KAIWA_list2.Add(inventory.data_KAIWA_list[i]);
                    }
                }
            }

            int dataCount2 = data_KAIWA_list2.Count;

            // For example, 2 existing buttons and 5 matching entries means 3 new buttons are added
            // at the end.
            if (childCount < dataCount2) //箱の子のほうが箱の数より少ない場合
            {
                int addCount = dataCount2 - childCount;

                for (int i = 0; i < addCount; i++)
                {
                    var button = Instantiate(buttonPrefab);
                    button.transform.SetParent(contentHolder.transform, false);
                }
            }
            else if (childCount > dataCount2) //箱の子のほうが箱の数より多い場合
            {
                // Removes children from the last down to index dataCount2. With 5 children and 2
                // entries, this removes indices 4, 3 and 2, and indices 0 and 1 stay valid for the
                // loop below.
                for (int i = childCount - 1; i > dataCount2 - 1; i--)
                {
                    Destroy(contentHolder.transform.GetChild(i).gameObject);
                }
            }

            for (int i = 0; i < dataCount2; i++)
            {
                var item = data_KAIWA_list2[i];
    
                var buttonObject = contentHolder.transform.GetChild(i).gameObject;

                // テキストを設定
                var nameText = buttonObject.GetComponentInChildren<TextMeshProUGUI>();
                nameText.text = item.desc;

                var button = buttonObject.GetComponent<Button>();
                // Clears listeners left by earlier UpdateUI calls, so that a click runs
                // DecideIndex only once.
                button.onClick.RemoveAllListeners(); // 安全のため一度クリア
                // The button's sibling index is used as its position in data_KAIWA_list2.
                button.onClick.AddListener(() => DecideIndex(buttonObject.transform.GetSiblingIndex()));
            }

            void DecideIndex(int index)
            {
                // Stores the entry's own number field, not its position in the list.
                targetIndex = data_KAIWA_list2[index].number;
                targetName = data_KAIWA_list2[index].desc;

                GameManager.FLAG["KAIWA_decision"] = true;
            }
        }

        /// <summary>
        /// Sets alread on every entry whose desc equals name. If nothing matches, nothing changes.
        /// </summary>
        public void KAIWA_AlreadChange(Inventory inventory, string name, bool enable)
        {
            int dataCount = inventory.data_KAIWA_list.Count;

            for (int i = 0; i < dataCount; i++)
            {
                if(inventory.data_KAIWA_list[i].desc == name)
                {
                    inventory.data_KAIWA_list[i].alread = enable;
                }
            }
        }

        /// <summary>
        /// Returns alread of the last matching entry, or false when no entry matches.
        /// </summary>
        public bool KAIWA_AlreadCheck(Inventory inventory, string name)
        {
            int dataCount = inventory.data_KAIWA_list.Count;

            bool ret = false;

            for (int i = 0; i < dataCount; i++)
            {
                if (inventory.data_KAIWA_list[i].desc == name)
                {
                    ret = inventory.data_KAIWA_list[i].alread;
                }
            }

            return ret;
        }

        /// <summary>
        /// The enable flag decides whether UpdateUI lists the entry.
        /// </summary>
        public void KAIWA_EnableChange(Inventory inventory, string name, bool enable)
        {
            int dataCount = inventory.data_KAIWA_list.Count;

            for (int i = 0; i < dataCount; i++)
            {
                if (inventory.data_KAIWA_list[i].desc == name)
                {
                    inventory.data_KAIWA_list[i].enable = enable;
                }
            }
        }

        /// <summary>
        /// Returns enable of the last matching entry, or false when no entry matches.
        /// </summary>
        public bool KAIWA_EnableCheck(Inventory inventory, string name)
        {
            int dataCount = inventory.data_KAIWA_list.Count;

            bool ret = false;

            for (int i = 0; i < dataCount; i++)
            {
                if (inventory.data_KAIWA_list[i].desc == name)
                {
                    ret = inventory.data_KAIWA_list[i].enable;
                }
            }

            return ret;
        }


    }
}
