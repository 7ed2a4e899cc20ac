/*
 * Runs a save/load panel and reads and writes plain-text save files under Application.dataPath.
 * Button clicks raise one-frame flags (pb_Cancel, pb_SAVE_Decision, pb_LOAD_Decision) that
 * LateUpdate clears, so other code polls them instead of receiving callbacks. UpdateUI builds
 * numSaveData slot buttons, each labelled with the timestamp read from Savedata/SavedataN.txt, and
 * a click records a 1-based targetIndex. SaveDataWrite turns GameManager state into
 * space-separated lines keyed by '&' tags between &SAVE_start and &SAVE_end, and SaveDataRead
 * parses the same tags back into GameManager, its inventory and its image and sound managers. A
 * separate systemdata.txt holds settings through SystemDataRead and SystemDataWrite.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using System.Text;
using System.IO;
using TMPro;

namespace NovelGame{
    public class SaveLoadRead : MonoBehaviour
    {
        public GameObject SAVELOAD_Panel;
        /// <summary>
        /// Cloned once per save slot in UpdateUI. The clone needs a Button on its root and a
        /// TextMeshProUGUI somewhere below it.
        /// </summary>
        public GameObject button_SAVELOAD_Prefab;
        public Button SAVELOAD_CloseButton;
        public Button SAVE_DecisionButton;
        public Button LOAD_DecisionButton;
        /// <summary>
        /// Parent of the slot buttons. Sibling order is slot order: child 0 is slot 1.
        /// </summary>
        public GameObject contentHolder;
        public TextMeshProUGUI descText;

        /// <summary>
        /// -1 means nothing is selected. Otherwise it holds the 1-based slot number from
        /// OnClickDataSelectButton, so the first button gives 1.
        /// </summary>
        public int targetIndex { get; private set; } //選択したセーブデータのインデックス
        public string targetName { get; private set; }
        /// <summary>
        /// Each flag is true only from the click until this component's LateUpdate in the same
        /// frame. Readers must check it during that frame, and one click cannot be acted on twice.
        /// </summary>
        public bool pb_Cancel { get; private set; } = false;
        public bool pb_SAVE_Decision { get; private set; } = false;
        public bool pb_LOAD_Decision { get; private set; } = false;
        /// <summary>
        /// Set to 10 in Awake. UpdateUI keeps exactly this many buttons and reads Savedata1.txt
        /// through SavedataN.txt.
        /// </summary>
        int numSaveData; //セーブデータの数

        void Awake()
        {
            // Listeners are added once in Awake. The lambdas only raise flags, so the close and
            // decision actions happen in whatever code polls them.
            SAVELOAD_CloseButton.onClick.AddListener(() =>
            {
                pb_Cancel = true;
            });
            SAVE_DecisionButton.onClick.AddListener(() =>
            {
                pb_SAVE_Decision = true;
            });
            LOAD_DecisionButton.onClick.AddListener(() =>
            {
                pb_LOAD_Decision = true;
            });
            targetIndex = -1;
            targetName = "";
            numSaveData = 10;
        }
        private void LateUpdate()
        {
            // Resetting here turns each click into a single-frame pulse.
            pb_Cancel = false;
            pb_SAVE_Decision = false;
            pb_LOAD_Decision = false;
        }

        // SAVE_LOADボタンが押されることを想定
        public void UpdateUI()
        {
            // Clears the selection text and index so a reopened panel starts with no slot chosen.
            descText.text = "";
            targetIndex = -1;
            //デフォルトで必要なセーブデータボタンの数に調整する
            int currentCount = contentHolder.transform.childCount;
            // Brings the child count to numSaveData by cloning the prefab or destroying extra
            // children.
            int numNeeded = numSaveData;
            if (currentCount < numNeeded)
            {
                // Example: 7 existing children and 10 needed gives 3 clones.
                int numToCreate = numNeeded - currentCount;
                for (int i = 0; i < numToCreate; i++)
                {
                    GameObject newbutton = Instantiate(button_SAVELOAD_Prefab);
                    // Passing false keeps the prefab's local layout values instead of preserving
                    // its world position under the new parent.
                    newbutton.transform.SetParent(contentHolder.transform, false);
                }
            }
            else if (currentCount > numNeeded)
            {
                // Removes from the last child down to index numNeeded. Example: 12 children and 10
                // needed destroys indices 11 and 10. Destroy only takes effect at the end of the
                // frame, but the labelling loop below touches only indices below numNeeded, so it
                // is unaffected.
                for (int i = currentCount - 1; i > (numNeeded - 1); --i)
                {
                    Destroy(contentHolder.transform.GetChild(i).gameObject);
                }
            }
            for (int i = 0; i < numNeeded; ++i)
            {
                GameObject buttonObject = contentHolder.transform.GetChild(i).gameObject;
                // Example: i = 0 reads Savedata/Savedata1.txt. TimeStampRead opens each file
                // without checking, so every slot file must exist before the panel is built. An
                // empty timestamp leaves only the slot label.
                buttonObject.GetComponentInChildren<TextMeshProUGUI>().text = "セーブデータ" + (i + 1).ToString() + "："+ TimeStampRead("Savedata/Savedata" + (i + 1).ToString() + ".txt");
                //セーブデータ選択ボタンにaddlistenerする
                Button button = buttonObject.GetComponent<Button>();
                // Buttons are reused across calls, so old handlers are removed first; otherwise
                // each UpdateUI would add another handler per click.
                button.onClick.RemoveAllListeners();
                // The sibling index is read when the click happens. Because the buttons sit in
                // slot order, it equals the loop's i.
                button.onClick.AddListener(() => OnClickDataSelectButton(buttonObject.transform.GetSiblingIndex(),button));
            }
        }
        void OnClickDataSelectButton(int index, Button button)
        {
            // Converts the 0-based sibling index to a slot number. Example: the third button has
            // index 2, which stores 3 and shows slot 3 as selected.
            targetIndex = index+1;
            descText.text = "セーブデータ" + (index + 1).ToString() + "を選択中";

        }


        //実験用
        public void DeleteSaveButton()
        {
            // Destroys the first three slot buttons. GetChild throws if fewer than three children
            // exist. The next UpdateUI clones replacements to restore the count.
            for(int i = 0; i < 3; i++)
            {
                Destroy(contentHolder.transform.GetChild(i).gameObject);
            }
        }
        /// <summary>
        ///ボタンデータのタイムスタンプを読み込むメソッド
        /// </summary>
        /// <param name="filePath"></param>
        public string TimeStampRead(string filePath)
        {
            //セーブデータ内を一通り探索する
            bool SaveFlag = false;
            // Returns "" when the file has no &timestamp line inside a &SAVE_start…&SAVE_end
            // section. If there are several, the last one read wins.
            string time = "";
            // The path is relative to Application.dataPath. Opening throws if the file is missing.
            StreamReader sr = new StreamReader(new FileInfo(Application.dataPath + "/" + filePath).OpenRead(), Encoding.UTF8);
            while (sr.EndOfStream == false)
            {
                // Tokens are split on single spaces, so a blank line gives [""] and falls to the
                // default branch harmlessly.
                string[] words = sr.ReadLine().Split(' ');
                switch (words[0])
                {
                    //各要素記載の始まり・終わりフラグ
                    case "&SAVE_start":
                        SaveFlag = true;
                        break;
                    case "&SAVE_end":
                        SaveFlag = false;
                        break;
                    default:
                        // &timestamp lines outside a save section are ignored.
                        if (SaveFlag && (words[0] == "&timestamp"))
                        {
                            // Uses tokens 1–5 as year, month, day, hour and minute, in the order
                            // SaveDataWrite emits them, joined with Japanese unit characters. A
                            // line with fewer than six tokens throws.
                            time = words[1] + "年" + words[2] + "月" + words[3] + "日" + words[4] + "時" + words[5] + "分";
                        }
                        break;
                }

            }
            // Releases the file handle so the same file can later be deleted and rewritten by
            // SaveDataWrite.
            sr.Close();

            return time;
        }

        /// <summary>
        /// Sets FLAG "Blank_savedata" to true when any &amp;saved line's value is not "notblank".
        /// It never sets the flag back to false, so a caller must reset it before checking another
        /// file. Unlike the other readers, it looks at &amp;saved lines whether or not they are
        /// inside a save section.
        /// </summary>
        public void SaveDataBlancCheck(string filePath)
        {
            StreamReader sr = new StreamReader(new FileInfo(Application.dataPath + "/" + filePath).OpenRead(), Encoding.UTF8);
            while (sr.EndOfStream == false)
            {
                string[] words = sr.ReadLine().Split(' ');
                switch (words[0])
                {
                    //空欄のセーブデータかどうか
                    case "&saved":
                        if (words[1] != "notblank")
                        {
                            GameManager.FLAG["Blank_savedata"] = true;
                        }
                        break;

                }
            }
            sr.Close();
        }

        //セーブデータ読み込み
        public void SaveDataRead(string filePath)
        {
            //備品・カテゴリを閉じる
            GameManager.Instance.DeleteActionCommandButton2();
            // Closes the open command buttons and selection panel and resets the state to Nothing
            // before applying the file. Any &state or &koma line later moves the game out of
            // Nothing.
            GameManager.Instance.inventoryUI_SENTAKU.SENTAKU_Panel.SetActive(false);
            GameManager.currentState = GameManager.gmState.Nothing;

            //読み込んだデータを反映する
            //セーブデータ内を一通り探索する
            bool SaveFlag = false;
            // Empties the main text before the scenario and koma from the file are shown.
            GameManager.Instance.mainTextController._mainTextObject.text = null;

            StreamReader sr = new StreamReader(new FileInfo(Application.dataPath + "/" + filePath).OpenRead(), Encoding.UTF8);
            while (sr.EndOfStream == false)
            {
                string[] words = sr.ReadLine().Split(' ');
                //セーブ範囲外の要素は読み込まない
                if (!SaveFlag && words[0] != "&SAVE_start" && words[0] != "&SAVE_end" && words[0] != "&saved")
                {
                    // Outside a section, only the section markers and &saved are acted on. Every
                    // other tag is skipped until &SAVE_start is seen.
                    continue;
                }
                switch (words[0])
                {
                    //各要素記載の始まり・終わりフラグ
                    case "&SAVE_start":
                        SaveFlag = true;
                        break;
                    case "&SAVE_end":
                        SaveFlag = false;
                        // The inventory UI is refreshed at the section end, after &inventory and
                        // the category lines have rebuilt the inventory.
                        GameManager.Instance.inventoryUI_IDOU.UpdateUI(GameManager.Instance.inventory);
                        break;
                    
                    //読み込むセーブデータにデータが存在しない場合
                    case "&saved":
                        // A blank slot turns SaveFlag off, so the remaining lines of the section
                        // are skipped. SaveDataWrite puts &saved before any state line, so nothing
                        // from the slot is applied.
                        if (words[1] != "notblank")
                        {
                            SaveFlag = false;
                            GameManager.FLAG["Blank_savedata"] = true;
                        }
                        break;

                    //フラグ
                    case "&f":
                        // Only the exact spellings True/False or true/false change the flag; any
                        // other value leaves it as it was. Any flag name in the file is written
                        // into FLAG, including names not already present.
                        if (words[2] == "False" || words[2] == "false") { GameManager.FLAG[words[1]] = false;  }
                        else if (words[2] == "True" || words[2] == "true"){ GameManager.FLAG[words[1]] = true;  }
                        break;
                    //インベントリ(大カテゴリー)
                    case "&inventory":
                        // Replaces the inventory with a fresh one loaded by name. The category
                        // cases below search the current inventory's lists, so they only take
                        // effect on this new inventory if they follow this line, as SaveDataWrite
                        // orders them.
                        GameManager.inventoryNow = words[1];
                        GameManager.Instance.inventory = new Inventory();
                        GameManager.Instance.inventory.InventoryRead(GameManager.inventoryNow);
                        break;
                    //定時カテゴリー要素
                    case "&TEIJI":
                        // Every entry whose name matches token 1 is updated. An unknown name
                        // changes nothing.
                        int TEIJIcount = GameManager.Instance.inventory.data_TEIJI_list.Count;
                        for (int i = 0; i < TEIJIcount; i++)
                        {
                            if (GameManager.Instance.inventory.data_TEIJI_list[i].name == words[1])
                            {
                                if (words[2] == "False" || words[2] == "false") { GameManager.Instance.inventory.data_TEIJI_list[i].enable = false; }
                                else if (words[2] == "True" || words[2] == "true") { GameManager.Instance.inventory.data_TEIJI_list[i].enable = true;}
                            }
                        }
                        break;
                    //移動カテゴリー要素
                    case "&IDOU":
                        int IDOUcount = GameManager.Instance.inventory.data_IDOU_list.Count;
                        for (int i = 0; i < IDOUcount; i++)
                        {
                            if (GameManager.Instance.inventory.data_IDOU_list[i].name == words[1])
                            {
                                if (words[2] == "False" || words[2] == "false") { GameManager.Instance.inventory.data_IDOU_list[i].enable = false; }
                                else if (words[2] == "True" || words[2] == "true") { GameManager.Instance.inventory.data_IDOU_list[i].enable = true; }
                            }
                        }
                        break;
                    //会話カテゴリー要素
                    case "&KAIWA":
                        // Conversation entries are matched on desc, which is the field
                        // SaveDataWrite writes for them. Token 2 sets enable and token 3 sets
                        // alread, so a line needs four tokens.
                        int KAIWAcount = GameManager.Instance.inventory.data_KAIWA_list.Count;
                        for (int i = 0; i < KAIWAcount; i++)
                        {
                            if (GameManager.Instance.inventory.data_KAIWA_list[i].desc == words[1])
                            {
                                if (words[2] == "False" || words[2] == "false") { GameManager.Instance.inventory.data_KAIWA_list[i].enable = false; }
                                else if (words[2] == "True" || words[2] == "true") { GameManager.Instance.inventory.data_KAIWA_list[i].enable = true; }
                                if (words[3] == "False" || words[3] == "false") { GameManager.Instance.inventory.data_KAIWA_list[i].alread = false; }
                                else if (words[3] == "True" || words[3] == "true") { GameManager.Instance.inventory.data_KAIWA_list[i].alread = true; }
                            }
                        }
                        break;
                    //調査カテゴリー要素
                    case "&CHOSA":
                        // Same layout as conversation lines, but matched on name. Tokens 2 and 3
                        // set enable and alread.
                        int CHOSAcount = GameManager.Instance.inventory.data_CHOSA_list.Count;
                        for (int i = 0; i < CHOSAcount; i++)
                        {
                            if (GameManager.Instance.inventory.data_CHOSA_list[i].name == words[1])
                            {
                                if (words[2] == "False" || words[2] == "false") { GameManager.Instance.inventory.data_CHOSA_list[i].enable = false; }
                                else if (words[2] == "True" || words[2] == "true") { GameManager.Instance.inventory.data_CHOSA_list[i].enable = true; }
                                if (words[3] == "False" || words[3] == "false") { GameManager.Instance.inventory.data_CHOSA_list[i].alread = false; }
                                else if (words[3] == "True" || words[3] == "true") { GameManager.Instance.inventory.data_CHOSA_list[i].alread = true; }
                            }
                        }
                        break;

                    //シーン状況読み込み
                    case "&scenario":
                        // Loads the scenario before storing its name as scenarioNow.
                        GameManager.Instance.mainTextController.ScenarioRead(words[1]);
                        GameManager.scenarioNow = words[1];
                        break;
                    //場面転換時変動させる必要があるシーン設定
                    case "&place":
                        // Only stores the place name; nothing here redraws the scene.
                        GameManager.currentPlace = words[1];
                        break;
                    // Maps the stored state name to a gmState and applies it with ChangeState. An
                    // unrecognised name keeps the Nothing state set at the start of this method,
                    // and ChangeState is still called.
                    case "&state":
                        Debug.Log("ステート読み込みはいるか？");
                        switch (words[1])
                        {
                            case "Window_Default":
                                GameManager.currentState = GameManager.gmState.Window_Default;
                                break;
                            case "During_HATSUGEN":
                                GameManager.currentState = GameManager.gmState.During_HATSUGEN;
                                break;
                            case "During_SENTAKU":
                                GameManager.currentState = GameManager.gmState.During_HATSUGEN;
                                break;
                            case "During_SYOKO":
                                GameManager.currentState = GameManager.gmState.During_SYOKO;
                                break;
                            case "During_JINMON":
                                GameManager.currentState = GameManager.gmState.During_JINMON;
                                break;
                        }
                        GameManager.ChangeState(GameManager.currentState);
                        break;
                    //ゲーム中の場合はコマ
                    case "&koma":
                        // "nothing" is what SaveDataWrite writes for an empty currentKoma.
                        // Otherwise the game enters During_HATSUGEN and displays that koma. The
                        // &state line that follows in the file then calls ChangeState again, so
                        // the saved state is applied last.
                        if (words[1] != "nothing")
                        {
                            GameManager.ChangeState(GameManager.gmState.During_HATSUGEN);
                            GameManager.Instance.mainTextController.DisplayText(words[1]);
                        }
                        break;
                    //相棒読み込み
                    case "&partner":
                        // Stores the partner as a plain string with no further loading.
                        GameManager.partnerKAIWA = words[1];
                        break;
                    //画像読み込み
                    case "&img":
                        // An empty imgNow value leaves token 2 as "" and the slot is skipped.
                        // Otherwise tokens 3 to 6 must parse as floats, so the stored value must
                        // itself carry those four numbers after the image name, or float.Parse
                        // throws.
                        if(words[2] != null && words[2] != "")
                        {
                            GameManager.Instance.imageManager.PutImage(words[2], words[1], float.Parse(words[3]), float.Parse(words[4]), float.Parse(words[5]), float.Parse(words[6]),0.0f);
                        }
                        break;
                    //BGM読み込み
                    case "&bgm":
                        // Same rule as images: an empty name skips playback, and otherwise tokens
                        // 2 to 5 must parse as floats.
                        if (words[1] != null && words[1] != "")
                        {
                            GameManager.Instance.soundManager.PlayBgm(words[1], float.Parse(words[2]), float.Parse(words[3]),float.Parse(words[4]), float.Parse(words[5]));
                        }
                        break;
                    //　その他要素
                    default:
                        // Tags without a case here, such as &timestamp, are ignored.
                        break;

                }
            }
            sr.Close();
        }

        /// <summary>
        ///セーブを読み込む場合を想定 セーブデータを生成する
        /// </summary>
        public void SaveDataWrite(string fileName)
        {
            //書き出しファイルの作りなおしのため一度ファイルを消す処理
            File.Delete(Application.dataPath + "/" + fileName);

            // The delete above does not fail when the file is missing. The writer recreates the
            // file with StreamWriter's default UTF-8 encoding, matching what the readers expect.
            System.IO.StreamWriter sw = new System.IO.StreamWriter(Application.dataPath + "/" + fileName);
            sw.WriteLine("&SAVE_start");

            //空欄でないことを明示する
            System.DateTime now = System.DateTime.Now;
            // Five numbers separated by spaces, in the token order TimeStampRead expects.
            sw.WriteLine("&timestamp "+ now.Year.ToString() + " " + now.Month.ToString() + " " + now.Day.ToString() + " " + now.Hour.ToString() + " " + now.Minute.ToString());
            // Put directly after the timestamp so a blank check stops a load before any state
            // line.
            sw.WriteLine("&saved notblank");

            //シーン状況
            sw.WriteLine("&scenario " + GameManager.scenarioNow);
            //コマ・ステート・場所・問い掛け
            if ( GameManager.currentKoma == ""){
                // Writes the "nothing" sentinel because an empty value would leave &koma without a
                // token 1, which the reader indexes.
                sw.WriteLine("&koma nothing");
            }
            else
            {
                sw.WriteLine("&koma " + GameManager.currentKoma);
            }
            sw.WriteLine("&place " + GameManager.currentPlace);
            // Writes previousState. The &state case on load recognises only the state names listed
            // in its switch.
            sw.WriteLine("&state " + GameManager.previousState  );
            sw.WriteLine("&partner " + GameManager.partnerKAIWA);

            //BGMの記録 名前だけ記録し読み込みのときに再生開始させる
            sw.WriteLine("&bgm " + GameManager.Instance.soundManager.bgmNow);
            //画像の記録 パスと名前だけ記録し読み込みのときに再生開始させる
            sw.WriteLine("&img BG1 " + GameManager.Instance.imageManager.imgNow["BG1"]);
            // One line per image slot as "&img slot value". The reader takes token 1 as the slot
            // and the following tokens from the stored value.
            sw.WriteLine("&img BG2 " + GameManager.Instance.imageManager.imgNow["BG2"]);
            sw.WriteLine("&img C1 " + GameManager.Instance.imageManager.imgNow["C1"]); 
            sw.WriteLine("&img C2 " + GameManager.Instance.imageManager.imgNow["C2"]);
            sw.WriteLine("&img C3 " + GameManager.Instance.imageManager.imgNow["C3"]);
            sw.WriteLine("&img C4 " + GameManager.Instance.imageManager.imgNow["C4"]);
            sw.WriteLine("&img C5 " + GameManager.Instance.imageManager.imgNow["C5"]);
            sw.WriteLine("&img D1 " + GameManager.Instance.imageManager.imgNow["D1"]);
            sw.WriteLine("&img I1 " + GameManager.Instance.imageManager.imgNow["I1"]);
            sw.WriteLine("&img I2 " + GameManager.Instance.imageManager.imgNow["I2"]);
            sw.WriteLine("&img I3 " + GameManager.Instance.imageManager.imgNow["I3"]);

            //インベントリ
            sw.WriteLine("&inventory " + GameManager.inventoryNow);
            //定時カテゴリー
            int count = GameManager.Instance.inventory.data_TEIJI_list.Count;
            // &inventory is written before the category lines on purpose: the reader rebuilds the
            // inventory at &inventory and then matches the category lines against it.
            for (int i = 0; i < count; i++)
            {
                // bool.ToString gives "True" or "False", which are spellings the reader accepts.
                sw.WriteLine("&TEIJI " + GameManager.Instance.inventory.data_TEIJI_list[i].name +" "+ GameManager.Instance.inventory.data_TEIJI_list[i].enable.ToString());
            }
            //移動カテゴリー
            count = GameManager.Instance.inventory.data_IDOU_list.Count;
            for (int i = 0; i < count; i++)
            {
                sw.WriteLine("&IDOU " + GameManager.Instance.inventory.data_IDOU_list[i].name + " " + GameManager.Instance.inventory.data_IDOU_list[i].enable.ToString());
            }
            //会話カテゴリー
            count = GameManager.Instance.inventory.data_KAIWA_list.Count;
            for (int i = 0; i < count; i++)
            {
                // A desc containing spaces would shift the enable and alread tokens on load, so
                // matching assumes single-token desc values. The same applies to names in the
                // other category lines.
                sw.WriteLine("&KAIWA " + GameManager.Instance.inventory.data_KAIWA_list[i].desc + " " + GameManager.Instance.inventory.data_KAIWA_list[i].enable.ToString() + " " + GameManager.Instance.inventory.data_KAIWA_list[i].alread.ToString());
            }
            //調査カテゴリー
            count = GameManager.Instance.inventory.data_CHOSA_list.Count;
            for (int i = 0; i < count; i++)
            {
                sw.WriteLine("&CHOSA " + GameManager.Instance.inventory.data_CHOSA_list[i].name + " " + GameManager.Instance.inventory.data_CHOSA_list[i].enable.ToString() + " " + GameManager.Instance.inventory.data_CHOSA_list[i].alread.ToString());
            }
            //選択カテゴリー
            count = GameManager.Instance.inventory.data_SENTAKU_list.Count;
            for (int i = 0; i < count; i++)
            {
                sw.WriteLine("&SENTAKU " + GameManager.Instance.inventory.data_SENTAKU_list[i].name + " " + GameManager.Instance.inventory.data_SENTAKU_list[i].enable.ToString());
            }

            //基本フラグ
            sw.WriteLine("&f "+ "During_Title "+ GameManager.FLAG["During_Title"].ToString());
            // Each flag becomes "&f name value". The reader stores token 2 under token 1, so each
            // listed flag is restored by name.
            sw.WriteLine("&f " + "During_HATSUGEN " + GameManager.FLAG["During_HATSUGEN"].ToString());
            sw.WriteLine("&f " + "During_SENTAKU " + GameManager.FLAG["During_SENTAKU"].ToString());
            sw.WriteLine("&f " + "During_SYOKO " + GameManager.FLAG["During_SYOKO"].ToString());
            sw.WriteLine("&f " +"During_JINMON "+ GameManager.FLAG["During_JINMON"].ToString());
            sw.WriteLine("&f " +"CHOSA_decision "+ GameManager.FLAG["CHOSA_decision"].ToString());
            sw.WriteLine("&f " +"CHOSA_NotOverYet "+ GameManager.FLAG["CHOSA_NotOverYet"].ToString());
            sw.WriteLine("&f " +"TEIJI_decision "+ GameManager.FLAG["TEIJI_decision"].ToString());
            sw.WriteLine("&f " +"KAIWA_decision "+ GameManager.FLAG["KAIWA_decision"].ToString());
            sw.WriteLine("&f " +"SENTAKU_decision "+ GameManager.FLAG["SENTAKU_decision"].ToString());
            sw.WriteLine("&f " +"IDOU_restrict_1 "+ GameManager.FLAG["IDOU_restrict_1"].ToString());
            sw.WriteLine("&f " +"IDOU_restrict_2 "+ GameManager.FLAG["IDOU_restrict_2"].ToString());
            sw.WriteLine("&f " +"During_Backlog "+ GameManager.FLAG["During_Backlog"].ToString());
            sw.WriteLine("&f " +"ChapterInOneTimeOccur "+ GameManager.FLAG["ChapterInOneTimeOccur"].ToString());
            sw.WriteLine("&f " +"ChapEnd "+ GameManager.FLAG["ChapEnd"].ToString());
            sw.WriteLine("&f " +"PlaceInOneTimeOccur "+ GameManager.FLAG["PlaceInOneTimeOccur"].ToString());
            sw.WriteLine("&f " +"Open_HIDE "+ GameManager.FLAG["Open_HIDE"].ToString());
            sw.WriteLine("&f " +"SHITSUMON_decision "+ GameManager.FLAG["SHITSUMON_decision"].ToString());
            sw.WriteLine("&f " +"GameStartOneTimeOccur "+ GameManager.FLAG["GameStartOneTimeOccur"].ToString());
            sw.WriteLine("&f " + "ChangeSceneOneTimeOccur "+ GameManager.FLAG["ChangeSceneOneTimeOccur"].ToString());
            sw.WriteLine("&f " +"OnlyWaitingTime "+ GameManager.FLAG["OnlyWaitingTime"].ToString());
            sw.WriteLine("&f " +"ForbidUtilityWindow "+ GameManager.FLAG["ForbidUtilityWindow"].ToString());
            sw.WriteLine("&f " +"Title "+ GameManager.FLAG["Title"].ToString());

            //演出フラグ
            sw.WriteLine("&f "+"Chap0 " + GameManager.FLAG["Chap0"].ToString());
            sw.WriteLine("&f " +"Chap1_1 "+ GameManager.FLAG["Chap1_1"].ToString());
            sw.WriteLine("&f " +"Chap1_Section1 "+ GameManager.FLAG["Chap1_Section1"].ToString());
            sw.WriteLine("&f " +"Chap1_Section2 "+ GameManager.FLAG["Chap1_Section2"].ToString());
            sw.WriteLine("&f " +"Chap1_Section3 "+ GameManager.FLAG["Chap1_Section3"].ToString());
            sw.WriteLine("&f " +"Chap1_Section4 "+ GameManager.FLAG["Chap1_Section4"].ToString());
            sw.WriteLine("&f " +"Chap1_Section2_Event1 "+ GameManager.FLAG["Chap1_Section2_Event1"].ToString());
            sw.WriteLine("&f " +"Chap1_Section2_Event2 "+ GameManager.FLAG["Chap1_Section2_Event2"].ToString());
            sw.WriteLine("&f " +"Chap1_Section2_Event3 "+ GameManager.FLAG["Chap1_Section2_Event3"].ToString());
            sw.WriteLine("&f " +"Chap1_Section3_CollegeEntrance_FirstIn "+ GameManager.FLAG["Chap1_Section3_CollegeEntrance_FirstIn"].ToString());
            sw.WriteLine("&f "+ "Chap1_Section3_CollegeBuilding_FirstIn " + GameManager.FLAG["Chap1_Section3_CollegeBuilding_FirstIn"].ToString());
            sw.WriteLine("&f " +"Chap1_Section3_ClubArea_FirstIn "+ GameManager.FLAG["Chap1_Section3_ClubArea_FirstIn"].ToString());
            sw.WriteLine("&f " +"Chap1_Section3_ClubArea_ClubHouseInAllowed "+ GameManager.FLAG["Chap1_Section3_ClubArea_ClubHouseInAllowed"].ToString());
            sw.WriteLine("&f " +"Chap1_Section3_WorkingRoom_FirstIn "+ GameManager.FLAG["Chap1_Section3_WorkingRoom_FirstIn"].ToString());
            sw.WriteLine("&f " +"Chap1_Section3_ClubRoom_FirstIn "+ GameManager.FLAG["Chap1_Section3_ClubRoom_FirstIn"].ToString());
            sw.WriteLine("&f " +"Chap1_Section3_Shop_FirstIn "+ GameManager.FLAG["Chap1_Section3_Shop_FirstIn"].ToString());
            sw.WriteLine("&f " +"Chap1_Section3_Event1_1 "+ GameManager.FLAG["Chap1_Section3_Event1_1"].ToString());
            sw.WriteLine("&f " +"Chap1_Section3_Event1_2 "+ GameManager.FLAG["Chap1_Section3_Event1_2"].ToString());
            sw.WriteLine("&f " +"Chap1_Section3_Event2 "+ GameManager.FLAG["Chap1_Section3_Event2"].ToString());
            sw.WriteLine("&f " +"Chap1_Section3_Event3 "+ GameManager.FLAG["Chap1_Section3_Event3"].ToString());
            sw.WriteLine("&f " +"Chap1_Section3_Event4 "+ GameManager.FLAG["Chap1_Section3_Event4"].ToString());
            sw.WriteLine("&f " +"Chap1_Section3_Event4_1 "+ GameManager.FLAG["Chap1_Section3_Event4_1"].ToString());
            sw.WriteLine("&f " +"Chap1_Section3_Event5 "+ GameManager.FLAG["Chap1_Section3_Event5"].ToString());
            sw.WriteLine("&f " +"Chap1_Section3_Event6 "+ GameManager.FLAG["Chap1_Section3_Event6"].ToString());
            sw.WriteLine("&f " +"Chap1_Section3_Event7 "+ GameManager.FLAG["Chap1_Section3_Event7"].ToString());
            sw.WriteLine("&f " +"Chap1_Section3_Event8 "+ GameManager.FLAG["Chap1_Section3_Event8"].ToString());
            sw.WriteLine("&f " +"Chap1_Section3_Event9 "+ GameManager.FLAG["Chap1_Section3_Event9"].ToString());
            sw.WriteLine("&f " +"Chap1_Section3_Event10 "+ GameManager.FLAG["Chap1_Section3_Event10"].ToString());
            sw.WriteLine("&f " +"Chap1_Section3_Event10_1 "+ GameManager.FLAG["Chap1_Section3_Event10_1"].ToString());
            sw.WriteLine("&f " +"Chap1_Section3_Event11 "+ GameManager.FLAG["Chap1_Section3_Event11"].ToString());
            sw.WriteLine("&f " +"Chap1_Section3_Question1 "+ GameManager.FLAG["Chap1_Section3_Question1"].ToString());
            sw.WriteLine("&f " +"Chap1_Section4_Question1 "+ GameManager.FLAG["Chap1_Section4_Question1"].ToString());
            sw.WriteLine("&f " +"ChapterInOneTimeOccur "+ GameManager.FLAG["ChapterInOneTimeOccur"].ToString());
            sw.WriteLine("&f " +"ChangeSceneOneTimeOccur "+ GameManager.FLAG["ChangeSceneOneTimeOccur"].ToString());

            //アクセスの終了タグ
            sw.WriteLine("&SAVE_end");

            //書きだし
            sw.Flush();
            // Flush and Close push the buffered lines to disk and release the file so the readers
            // can open it.
            sw.Close();
        }


        /// <summary>
        ///セーブを読み込んでいない状態でも行われる読み込み(初期設定)
        /// </summary>
        public void SystemDataRead()
        {
            //読み込んだデータを反映する
            StreamReader sr = new StreamReader(new FileInfo(Application.dataPath + "/Savedata/systemdata.txt").OpenRead(), Encoding.UTF8);
            // Reads settings from a fixed Savedata/systemdata.txt. Unknown tags are ignored, and
            // int.Parse throws on a non-numeric value.
            while (sr.EndOfStream == false)
            {
                string[] words = sr.ReadLine().Split(' ');
                switch (words[0])
                {
                    case "&WindowSize":
                        // Takes only token 1, so a window size stored with spaces would be cut off
                        // at the first space.
                        GameManager.Instance.WINDOW_SIZE = words[1];
                        break;
                    case "&MessageSpeed":
                        GameManager.SETTING_MESSAGE_SPEED = int.Parse(words[1]);
                        break;
                    case "&BGMVolume":
                        GameManager.Instance.BGM_VOLUME = int.Parse(words[1]);
                        break;
                    case "&SEVolume":
                        GameManager.Instance.SE_VOLUME = int.Parse(words[1]);
                        break;
                }
            }
            sr.Close();
        }

        /// <summary>
        ///セーブを読み込んでいない状態でも行われる読み込み(初期設定)を記録する
        /// </summary>
        ///
        public void SystemDataWrite()
        {
            //書き出しファイルの作りなおしのため一度ファイルを消す処理

            File.Delete(Application.dataPath + "/Savedata/systemdata.txt");

            // Writes the four settings in the tag format SystemDataRead parses, replacing the old
            // file.
            System.IO.StreamWriter sw = new System.IO.StreamWriter(Application.dataPath + "/Savedata/systemdata.txt");

            //基本フラグ
            sw.WriteLine("&WindowSize "+ GameManager.Instance.WINDOW_SIZE); //ウィンドウサイズ
            sw.WriteLine("&MessageSpeed " + GameManager.SETTING_MESSAGE_SPEED.ToString()); //メッセージのスピード
            sw.WriteLine("&BGMVolume " + GameManager.Instance.BGM_VOLUME.ToString()); //BGM音声の量
            sw.WriteLine("&SEVolume " + GameManager.Instance.SE_VOLUME.ToString()); //SE音声の量

            //書きだし
            sw.Flush();
            sw.Close();

        }




    }
}
