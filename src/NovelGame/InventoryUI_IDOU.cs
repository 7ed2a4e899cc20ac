/*
 * Builds a two-level selection panel from an inventory's IDOU entries. UpdateUI keeps only enabled
 * entries, splits them by division into major and minor lists, and fills the major container with
 * one button per major entry. Clicking a major button records its category, shows its description
 * and photo, and fills the minor container with the minor entries of that category. Clicking a
 * minor button highlights it, sets targetLabel to its place and tints the decision button. Close
 * and decision clicks are exposed as one-frame flags that LateUpdate clears, so a caller polls
 * them together with targetLabel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;


namespace NovelGame{
    public class InventoryUI_IDOU : MonoBehaviour {
    
        public GameObject IDOU_Panel;
        public GameObject buttonPrefab;
        public Button closeButton;
        public Button decisionButton;
        public GameObject contentHolderMajor;
        public GameObject contentHolderMinor;
        public GameObject photoLandscape;
        /// <summary>
        /// Holds "noselect" until a minor button is clicked, then that entry's place; a major click
        /// or UpdateUI sets it back to "noselect".
        /// </summary>
        public string targetLabel { get; private set; }
        /// <summary>
        /// Is -1 after UpdateUI until a major button is clicked, then that entry's category, which
        /// selects the matching minor entries.
        /// </summary>
        public int targetMajorNumber { get; private set; }

        public TextMeshProUGUI descText;
        /// <summary>
        /// Set by the close button's listener and cleared in LateUpdate, so it reads true only
        /// until the end of the frame in which the click was handled.
        /// </summary>
        public bool pb_Cancel { get; private set; }
        public bool pb_Decision { get; private set; }

        private void Awake() {
            //closeボタンが押されたらフラグを更新
            closeButton.onClick.AddListener(() => pb_Cancel = true);
            decisionButton.onClick.AddListener(() => pb_Decision = true);
            // The cyan tint marks "nothing chosen"; the reddish tint (1, 0.6, 0.6) is applied only
            // once a minor entry is picked.
            decisionButton.image.color = new Color(0.6f, 1f, 1f, 0.6f);
            //初期化
            targetLabel = "noselect";
        }

        private void LateUpdate(){
            //UpdateUIの下で初期化するとなぜか書いた画像がすぐに消えてしまうので調整
            pb_Cancel = false;
            pb_Decision = false;
        }

        //移動先のボタンをパネルに表示するメソッド
        public void UpdateUI(Inventory inventory){
            //変数
            descText.text = "";
            // Clears the previous selection so a caller cannot read a stale place after the panel
            // is refilled.
            targetMajorNumber = -1;
            targetLabel = "noselect";
            
            int childCount = contentHolderMajor.transform.childCount;
            int jouhou_num = inventory.data_IDOU_list.Count;
            
            
            //enableな要素だけを残す//
            List<Inventory.Data_IDOU> data_IDOU_list_all = new List<Inventory.Data_IDOU>();
            for(int i = 0; i < jouhou_num; i++){
                if(inventory.data_IDOU_list[i].enable == true){
                    data_IDOU_list_all.Add(inventory.data_IDOU_list[i]);
                }
            }
            int jouhou_num2 = data_IDOU_list_all.Count;

            //分類別のリスト作成//
            List<Inventory.Data_IDOU> data_IDOU_list_major = new List<Inventory.Data_IDOU>();
            List<Inventory.Data_IDOU> data_IDOU_list_minor = new List<Inventory.Data_IDOU>();
            for(int i = 0; i < jouhou_num2; i++){
                // Comparison is exact and case-sensitive; an entry whose division is neither
                // "major" nor "minor" is dropped.
                if(data_IDOU_list_all[i].division == "major"){
                    data_IDOU_list_major.Add(data_IDOU_list_all[i]);
                }else if(data_IDOU_list_all[i].division == "minor"){
                    data_IDOU_list_minor.Add(data_IDOU_list_all[i]);
                }
            }
            int major_num = data_IDOU_list_major.Count;
            int minor_num = data_IDOU_list_minor.Count;

            //majorのボタン画像を生成//
            if(childCount < major_num){
                // Button objects are reused and only the difference is created or destroyed, e.g.
                // 2 children and 3 majors instantiates 1.
                int num = major_num - childCount;
                for(int i = 0; i < num; i++){
                    //buttonPrefabのインスタンスを生成し、contentHolderMajorに子として保存
                    GameObject obj = Instantiate(buttonPrefab);
                    obj.transform.SetParent(contentHolderMajor.transform, false);
                }
            }else if(childCount > major_num){
                // Destroys from the end down, e.g. 5 children and 3 majors removes indices 4 and
                // 3, leaving 0 to 2 in place.
                for(int i = childCount-1; i > major_num-1; i--){
                    Destroy(contentHolderMajor.transform.GetChild(i).gameObject);
                }
            }
            // Destroy takes effect at the end of the frame, but only indices below major_num are
            // touched here, and none of those are being destroyed.
            for(int i = 0; i < major_num; i++){
                //ボタン画像の更新
                Inventory.Data_IDOU data = data_IDOU_list_major[i];

                GameObject buttonObject = contentHolderMajor.transform.GetChild(i).gameObject;

                buttonObject.GetComponentInChildren<TextMeshProUGUI>().text = data.name;
                
                Button buttonObject_script = buttonObject.GetComponent<Button>();
                buttonObject_script.image.color = new Color(0.6f, 1f, 1f, 0.6f);;
                // Without clearing, each UpdateUI call would stack another listener on a reused
                // button, all firing with older lists.
                buttonObject_script.onClick.RemoveAllListeners(); //指定しているボタンをすべてクリア

                // The sibling index is read at click time and equals i, because only trailing
                // children are ever added or removed.
                buttonObject_script.onClick.AddListener(()=>Major_ButtonClick(buttonObject.transform.GetSiblingIndex(), inventory));
            }

            //majorのボタンを押した時の処理
            void Major_ButtonClick(int index, Inventory targetInventory){
                //ラベル付加//
                targetLabel = "noselect";
                targetMajorNumber = data_IDOU_list_major[index].category;
                descText.text = data_IDOU_list_major[index].desc;

                // Removing first keeps at most one PhotoLandscape image when switching between
                // entries.
                GameManager.Instance.imageManager.RemoveImage("PhotoLandscape", 0); //表示されていた場合は初期化
                GameManager.Instance.imageManager.PutImage(data_IDOU_list_major[index].imagepath, "PhotoLandscape", -4, 2, 1, 1, 0);
                // Choosing a major resets targetLabel, so the decision button returns to the
                // unselected tint.
                decisionButton.image.color = new Color(0.6f, 1f, 1f, 0.6f);

                MinorButtonCreate(targetMajorNumber, data_IDOU_list_minor);
            }
 
        }

        //minorのボタン生成
        private void MinorButtonCreate(int targetMajorNumber, List<Inventory.Data_IDOU> data_IDOU_list_minor){

            int childCount = contentHolderMinor.transform.childCount;
            int minor_num = data_IDOU_list_minor.Count;

            //そもそも選択したItemに関連するものがあるかのフィルター
            List<Inventory.Data_IDOU> data_IDOU_list_minor2 = new List<Inventory.Data_IDOU>();
            for(int i = 0; i < minor_num; i++){
                // A major entry with category 3 shows only minor entries whose category is also 3.
                if(data_IDOU_list_minor[i].category == targetMajorNumber){
                    data_IDOU_list_minor2.Add(data_IDOU_list_minor[i]);
                }
            }
            int minor_num2 = data_IDOU_list_minor2.Count;
            
            // Same resize scheme as the major container: add buttons at the end or destroy from
            // the end.
            if(childCount < minor_num2){  //childCountが少ない時はボタンを増やして数をそろえる
                int num = minor_num2 - childCount;
                for(int i = 0; i < num; i++){
                    //buttonPrefabのインスタンスを生成し、contentHolderMinorに子として保存
                    GameObject obj = Instantiate(buttonPrefab);
                    obj.transform.SetParent(contentHolderMinor.transform, false);
                }
            }else if(childCount > minor_num2){    //childCountが多い時はボタンを消して数をそろえる
                for(int i = childCount-1; i > minor_num2-1; i--){
                    Destroy(contentHolderMinor.transform.GetChild(i).gameObject);
                }
            }

            

            for(int i = 0; i < minor_num2; i++){
                //ボタン画像の更新
                Inventory.Data_IDOU data = data_IDOU_list_minor2[i];

                GameObject buttonObjectMinor = contentHolderMinor.transform.GetChild(i).gameObject;

                buttonObjectMinor.GetComponentInChildren<TextMeshProUGUI>().text = data.name;
                
                Button buttonObject_script = buttonObjectMinor.GetComponent<Button>();
                buttonObject_script.image.color = new Color(0.6f, 1f, 1f, 0.6f);;
                buttonObject_script.onClick.RemoveAllListeners(); //指定しているボタンをすべてクリア

                // The closure captures this call's filtered list, so the click index maps into the
                // minors of the major that was last clicked.
                buttonObject_script.onClick.AddListener(()=>Minor_ButtonClick(buttonObjectMinor.transform.GetSiblingIndex()));
            }

            //minorのボタンを押した時の処理
            void Minor_ButtonClick(int index){

                // All minor buttons are reset before the clicked one is tinted, so at most one
                // shows as selected.
                for(int i = 0; i < contentHolderMinor.transform.childCount; i++){
                    contentHolderMinor.transform.GetChild(i).GetComponent<Button>().image.color = new Color(0.6f, 1f, 1f, 0.6f);
                }
                contentHolderMinor.transform.GetChild(index).gameObject.GetComponent<Button>().image.color = new Color(1f, 0.6f, 0.6f, 0.6f);
                
                // targetLabel becomes the entry's place, which a caller reads along with
                // pb_Decision.
                targetLabel = data_IDOU_list_minor2[index].place;
                descText.text = data_IDOU_list_minor2[index].desc;

                GameManager.Instance.imageManager.RemoveImage("PhotoLandscape", 0); //表示されていた場合は初期化
                GameManager.Instance.imageManager.PutImage(data_IDOU_list_minor2[index].imagepath, "PhotoLandscape", -4, 2, 1, 1, 0);
                // The reddish decision tint signals that a destination is now chosen.
                decisionButton.image.color = new Color(1f, 0.6f, 0.6f, 0.6f);

            }
 
        }

        /// <summary>
        /// Removes the photo and destroys every button in both containers; the next UpdateUI
        /// instantiates new ones. targetLabel and descText are left as they are.
        /// </summary>
        public void IDOU_InitializationAll(){
            GameManager.Instance.imageManager.RemoveImage("PhotoLandscape", 0); //表示されていた場合は初期化
            decisionButton.image.color = new Color(0.6f, 1f, 1f, 0.6f);
            //固有選択UIオブジェクトの初期化
            foreach(Transform n in contentHolderMinor.transform){
                Destroy(n.gameObject);
            }
            foreach(Transform n in contentHolderMajor.transform){
                Destroy(n.gameObject);
            }
        }

        /// <summary>
        /// Sets the flag on every entry whose name matches, so duplicates all change and an unknown
        /// name changes nothing. Assigning through the list indexer compiles only because Data_IDOU
        /// is a reference type.
        /// </summary>
        public void IDOU_EnableChange(Inventory inventory, string name, bool enableflag){
            int jouhou_num = inventory.data_IDOU_list.Count;
            for(int i = 0; i < jouhou_num; i++){
                if(inventory.data_IDOU_list[i].name == name){
                    inventory.data_IDOU_list[i].enable = enableflag;
                }
            }
        }

        /// <summary>
        /// Returns the flag of the last entry with a matching name, or false when no entry matches.
        /// </summary>
        public bool IDOU_EnableCheck(Inventory inventory, string name){      
            int jouhou_num = inventory.data_IDOU_list.Count;
            bool buffer = false;
            for(int i = 0; i < jouhou_num; i++){
                if(inventory.data_IDOU_list[i].name == name){
                    buffer = inventory.data_IDOU_list[i].enable;
                }
            }
            return buffer;
        }

    }
}
