/*
 * Builds a panel of choice buttons from one entry of the inventory's data_SENTAKU_list, picked by
 * the number last passed to CatchChoiceNumber, so that call must come before UpdateUI. UpdateUI
 * consumes that number and grows or trims the buttons under contentHolder to match the entry's
 * option count. It then sets each button's text and wires its click to Selected. Selected plays a
 * sound, destroys the buttons, hides the panel and sets FLAG_SENTAKU_to_HATSUGEN. It then switches
 * the game state to During_HATSUGEN and hands the chosen option's result text to the main text
 * controller.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace NovelGame
{
    public class InventoryUI_SENTAKU : MonoBehaviour
    {
        public GameObject SENTAKU_Panel;

        public GameObject buttonPrefab;

        public GameObject contentHolder;

        /// <summary>
        /// Starts at -1 in Awake, and nothing in this class assigns it afterwards.
        /// </summary>
        public int targetIndex { get; private set; }

        /// <summary>
        /// Set to true by Selected just before the state change; this class never sets it back to
        /// false.
        /// </summary>
        public bool FLAG_SENTAKU_to_HATSUGEN = false;

        private void Awake()
        {
            targetIndex = -1;
        }

        void LateUpdate()
        {
        }

        /// <summary>
        /// Number of the entry UpdateUI will show; -1 means nothing has been caught since the last
        /// UpdateUI.
        /// </summary>
        public int catchChoiceNumber = -1;

        public void CatchChoiceNumber(int number)
        {
            catchChoiceNumber = number;
        }

        public void UpdateUI(Inventory inventory)
        {
            // 選択肢インベントリから読み取るnumberを決める
            int choiceNumber = catchChoiceNumber;

            // Cleared at once, so a later UpdateUI without a fresh CatchChoiceNumber does not
            // reuse this number.
            catchChoiceNumber = -1;

            int choiceNumber2 = -1; //リスト上の順番になる

            // 選択肢のためのインベントリ一覧を取得
            int dataCount = inventory.data_SENTAKU_list.Count;

            // Matches on each entry's number field, not its list position, and the last match
            // wins: numbers [3, 7, 3] with choiceNumber 3 give choiceNumber2 = 2.
            for (int i = 0; i < dataCount; i++)
            {
                if (inventory.data_SENTAKU_list[i].number == choiceNumber)
                {
                    choiceNumber2 = i;
                }
            }

            //選択肢のボタンの数を決める
            int dataCount2 = inventory.data_SENTAKU_list[choiceNumber2].sentakushi_list.Count;

            GameManager.Instance.soundManager.SEPlay("Sound/SE/SE_SENTAKUSHI_display");

            // Boxの子のオブジェクトの数を取得
            int childCount = contentHolder.transform.childCount;

            // Existing buttons are reused, so only the shortfall is created: 2 children and 4
            // options instantiate 2 more.
            if (childCount < dataCount2) //箱の子のほうが箱の数より少ない場合
            {
                int addCount = dataCount2 - childCount;

                for(int i=0;i<addCount;i++)
                {
                    var button = Instantiate(buttonPrefab);
                    button.transform.SetParent(contentHolder.transform, false);
                }
            }
            else if (childCount > dataCount2) //箱の子のほうが箱の数より多い場合
            {
                // Walks from the last child down to index dataCount2: 5 children and 3 options
                // destroy indices 4 and 3, leaving 0 to 2 for the setup loop.
                for (int i = childCount-1; i > dataCount2-1; i--)
                {
                    Destroy(contentHolder.transform.GetChild(i).gameObject);
                }
            }

            //ボタンの設定
            for (int i = 0; i < dataCount2; i++)
            {
                var item = inventory.data_SENTAKU_list[choiceNumber2];

                var buttonObject = contentHolder.transform.GetChild(i).gameObject;

                // テキストを設定
                var nameText = buttonObject.GetComponentInChildren<TextMeshProUGUI>();
                nameText.text = item.sentakushi_list[i].bunsyo;
                nameText.fontSize = 28;
                // Font size and scale are set on every pass, so reused and new buttons end up
                // alike.
                buttonObject.transform.localScale = new Vector3(1.5f, 1.5f, 1f);

                // ボタンイベント登録
                var button = buttonObject.GetComponent<Button>();
                button.onClick.RemoveAllListeners(); // 安全のため一度クリア
                // The option index is read from the sibling index at click time, while
                // choiceNumber2 is fixed when the listener is added.
                button.onClick.AddListener(() => Selected(buttonObject.transform.GetSiblingIndex(), inventory, choiceNumber2));
            }
        }
        
        /// <summary>
        /// index is the option's position within the entry, and number is the entry's position in
        /// data_SENTAKU_list.
        /// </summary>
        void Selected(int index, Inventory inventory, int number)
        {
            GameManager.Instance.soundManager.SEPlay("Sound/SE/SE_decision1");

            foreach (Transform child in contentHolder.transform)
            {
                Destroy(child.gameObject);
            }

            // Hides the panel held by GameManager's inventoryUI_SENTAKU reference.
            GameManager.Instance.inventoryUI_SENTAKU.SENTAKU_Panel.SetActive(false);

            //ここに、PB譲渡コマンドのボタン撤去命令
            GameManager.Instance.DeleteActionCommandButton2();

            string choiceResult = inventory.data_SENTAKU_list[number].sentakushi_list[index].result;

            FLAG_SENTAKU_to_HATSUGEN = true;
            // previousState is saved before ChangeState runs, so it holds the state from before
            // the choice.
            GameManager.previousState = GameManager.currentState; // 現在の状態を保存
            GameManager.ChangeState(GameManager.gmState.During_HATSUGEN);

            // Called after the state change, so the result text is shown while the state is
            // During_HATSUGEN.
            GameManager.Instance.mainTextController.DisplayText(choiceResult); //発言テキストを表示
            return;
        }

    }
}
