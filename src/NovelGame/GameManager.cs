/*
 * Runs the story flow of a Unity novel game from one singleton MonoBehaviour. Update checks the
 * section flags in the static FLAG dictionary in a fixed else-if order and runs only the first one
 * that is raised. That section runs its one-time setup and scripted events, then calls
 * StateExecuteMain, a state machine keyed on the static currentState. Generated buttons only store
 * their sibling index in commandIndex, commandIndex2 or commandIndexT, and a later
 * StateExecuteMain pass maps that index back to a Command list. Transitions that must rerun a
 * state's entry block go through ChangeState. Timed steps use Invoke to raise
 * FLAG["OnlyWaitingTime"], which a later frame consumes.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace NovelGame
{
    /// <summary>
    /// Publishes itself through the static Instance, which is set in Awake, so the managers and
    /// panels referenced below can be reached from other scripts. Most of the UI components are
    /// fetched with GetComponent from this same GameObject. The text, image, sound and video
    /// managers and the GameObject references are not set anywhere in this class, so they must be
    /// assigned before play, for example in the Inspector.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        //テキストバージョン表記
        public TextMeshProUGUI version_display;

        //各スクリプトへの参照
        public MainTextController mainTextController;
        /// <summary>
        /// Update calls mainTextController, imageManager, soundManager and videoManager from the
        /// very first title frame onward, and nothing here checks them for null. A missing
        /// reference therefore fails as soon as the title screen sets up.
        /// </summary>
        public ImageManager imageManager;
        public SoundManager soundManager;
        public VideoManager videoManager;
        /// <summary>
        /// Awake replaces this with a new Inventory, and Chap1_Section2 replaces it again before
        /// InventoryRead. The place handlers index data_KAIWA_list and data_TEIJI_list directly
        /// with the panel's targetIndex. Those lists must therefore already hold every index the
        /// panels can return, for example 0 to 2 for the detention room topics.
        /// </summary>
        public Inventory inventory;
        /// <summary>
        /// Awake overwrites these UI references with GetComponent on this GameObject, so any value
        /// set in the Inspector is replaced. GetComponent returns null when the component is not
        /// attached here.
        /// </summary>
        public InventoryUI_TEIJI inventoryUI_TEIJI;
        public InventoryUI_IDOU inventoryUI_IDOU;
        public InventoryUI_KAIWA inventoryUI_KAIWA;
        public InventoryUI_SENTAKU inventoryUI_SENTAKU;
        public UI_CHOSA uI_CHOSA;
        public UtilityUI utilityUI;
        public BacklogUI backlogUI;
        /// <summary>
        /// Handles both slot files and system settings. The title setup reads system data,
        /// Window_OPTION writes it whenever the option panel closes, and Window_SAVE reads or
        /// writes Savedata/SavedataN.txt for the selected slot.
        /// </summary>
        public SaveLoadRead saveLoadRead;
        public ScreenCapture screenCapture;
        public UI_OPTION uI_OPTION;


        //GameManageのインスタンス
        public static GameManager Instance { get; private set; }

        /// <summary>
        /// UI modes that StateExecuteMain switches on. Window_ values are panels that wait for a
        /// pick or a cancel, and During_ values are text or overlay modes. Nothing and During_MOVIE
        /// have no case of their own in StateExecuteMain and fall to its empty default branch.
        /// </summary>
        public enum gmState
        {
            Nothing,
            Window_Default,
            Window_IDOU,
            Window_CHOSA,
            Window_KAIWA,
            Window_TEIJI,
            Window_SAVE,
            Window_LOAD,
            Window_OPTION,
            Window_Backlog,
            Window_CREDIT,
            /// <summary>
            /// The plain text mode. Most windows return here after a pick so that the text Update
            /// starts can play. Its entry raises FLAG["During_HATSUGEN"], and the SENTAKU, SYOKO
            /// and JINMON entries lower it again.
            /// </summary>
            During_HATSUGEN,
            During_MOVIE,
            During_SENTAKU,
            During_SYOKO,
            /// <summary>
            /// Reads previousState both to decide which windows and buttons to hide and to decide
            /// where a right click returns. previousState must therefore point at the interrupted
            /// mode before this state is entered.
            /// </summary>
            During_HIDE,
            During_JINMON,
            During_STILL,
        }

        /// <summary>
        /// Actions a generated button can stand for. Each button list below fixes the order in
        /// which its commands appear, and a pressed button's sibling index is looked up in the same
        /// list to get its Command back.
        /// </summary>
        private enum Command
        {
            Open_IDOU,
            Open_CHOSA,
            Open_KAIWA,
            Open_TEIJI,
            SHITSUMON,
            Open_QSAVE,
            Open_QLOAD,
            Open_SAVE,
            Open_LOAD,
            Open_HIDE,
            Open_PRTSCR,
            Open_OPTION,
            Open_CREDIT,
            Start_Game,
        }
        /// <summary>
        /// Holds the vertical scroll delta read at the top of each StateExecuteMain call. A
        /// positive value, meaning a scroll up, opens the backlog.
        /// </summary>
        private float mousewheel = -1;

        /// <summary>
        /// These lists are filled once in Awake. commandList feeds the four action buttons of
        /// Window_Default, commandList2 feeds the single item button of SENTAKU and SYOKO, and
        /// commandList3 feeds the two JINMON buttons. All three share commandIndex, so an index
        /// only has meaning against the list of the state that built the buttons now on screen.
        /// </summary>
        private List<Command> commandList = new List<Command>();
        private List<Command> commandList2 = new List<Command>();
        private List<Command> commandList3 = new List<Command>();
        /// <summary>
        /// Awake fills this in the order SAVE, HIDE, OPTION, and commandIndex2 indexes it. For
        /// example, the second button has sibling index 1 and maps to Open_HIDE.
        /// </summary>
        private List<Command> playerInterfaceCommandList = new List<Command>();
        /// <summary>
        /// Holds start, load, option and credit in that order, and the title branch of Update
        /// indexes it with commandIndexT. For example, the fourth button gives index 3 and opens
        /// Window_CREDIT.
        /// </summary>
        private List<Command> titleButtonCommandList = new List<Command>();

        //コマンドボタン用
        public GameObject buttonPrefab;
        public GameObject button_PI_Prefab;
        public GameObject button_Title_Prefab;
        /// <summary>
        /// The value -1 means no button has been pressed. The click listeners write the pressed
        /// button's sibling index here. State entry blocks reset the index to -1 so that a press
        /// made on an earlier set of buttons is not acted on a second time.
        /// </summary>
        private int commandIndex = -1;
        private int commandIndex2 = -1;
        /// <summary>
        /// Holds the title screen selection. The title branch of Update stops at its -1 check until
        /// a title button sets this. Start_Game leaves it set for the whole start delay, so that
        /// switch case is reached again on every frame until the wait ends.
        /// </summary>
        private int commandIndexT = -1;

        //各オブジェクト格納場所
        public GameObject buttonHolder;
        public GameObject buttonHolder2;
        /// <summary>
        /// Parent of the SAVE/LOAD, HIDE and OPTION buttons. Window_IDOU and Window_CHOSA
        /// deactivate the whole holder instead of destroying its buttons, and reactivate it on
        /// exit. Window_KAIWA destroys the buttons and rebuilds them.
        /// </summary>
        public GameObject playerInterfaceHolder;
        public GameObject titlePanel;
        public GameObject titleButtonHolder;
        /// <summary>
        /// Each StateExecuteMain call begins by setting this window's visibility from
        /// FLAG["ForbidUtilityWindow"]. While that flag is true, a SetActive(true) made anywhere
        /// else only lasts until the next call.
        /// </summary>
        public GameObject utilityWindow;
        public GameObject dialogueWindow;
        public GameObject credit_Panel;


        //送信元確認用フラグ
        private bool FLAG_TEIJI_from_SENTAKU = false;
        private bool FLAG_TEIJI_to_SENTAKU = false;
        private bool FLAG_TEIJI_from_SYOKO = false;
        private bool FLAG_TEIJI_to_SYOKO = false;
        private bool FLAG_TEIJI_from_JINMON = false;

        //フラグ・カウント変数類
        public static Dictionary<string, bool> FLAG = new Dictionary<string, bool>();
        public static List<bool> FLAG_Chap1_sub = new List<bool>();
        /// <summary>
        /// Key for the place switch in Chap1_Section3 and for the DetentionRoom block in
        /// Chap1_Section2, and it is also passed to BeginCHOSA. Window_IDOU sets it from the chosen
        /// label, and ChangePlace sets it directly. An empty string matches no place case, so no
        /// place handler runs.
        /// </summary>
        public static string currentPlace;
        /// <summary>
        /// Window_IDOU sets this from currentPlace when a move is confirmed, and the Shop and
        /// Office arrival blocks also set it. Chap1_Section3 compares it with "Shop" to restore the
        /// investigation music after leaving the shop.
        /// </summary>
        public static string previousPlace;
        /// <summary>
        /// This class only reads this value. When FLAG["CHOSA_decision"] is raised, the place
        /// handlers use it to choose the text for the examined point, and a value with no case
        /// shows nothing.
        /// </summary>
        public static string checkedCHOSAPoint;
        /// <summary>
        /// Decides whom the conversation and item picks are addressed to. Place arrivals and events
        /// assign it and usually pass it to inventoryUI_KAIWA.UpdateUI straight away. The KAIWA and
        /// TEIJI handlers branch on its value.
        /// </summary>
        public static string partnerKAIWA = "";
        /// <summary>
        /// Chap1_Section4 reads this to decide whether a questioning press gets a follow-up text.
        /// Nothing in this class assigns it.
        /// </summary>
        public static string currentKoma = "";
        /// <summary>
        /// scenarioNow and inventoryNow record the scenario and inventory resource paths that the
        /// Chap0 and Chap1_Section2 setups load.
        /// </summary>
        public static string scenarioNow = "";
        public static string inventoryNow = "";
        /// <summary>
        /// Passed to uI_OPTION.MessageSpeedChange during title setup, immediately after
        /// SystemDataRead. It therefore carries whatever that read left in it.
        /// </summary>
        public static int SETTING_MESSAGE_SPEED;
        /// <summary>
        /// Integer volumes that title setup copies into the option sliders after dividing by 100f.
        /// For example, a BGM_VOLUME of 66 sets the BGM slider to 0.66.
        /// </summary>
        public int BGM_VOLUME;
        public int SE_VOLUME;
        public string WINDOW_SIZE;

        //GMのステートに関する変数
        public static gmState currentState = gmState.Window_Default;
        /// <summary>
        /// Holds where a window or overlay returns to, and most transitions copy currentState here
        /// before changing. prepreviousState keeps the original opener when SAVE, OPTION or SENTAKU
        /// start. This matters because previousState is overwritten on exit and also when a backlog
        /// is opened from inside those windows.
        /// </summary>
        public static gmState previousState;
        public static gmState prepreviousState;
        private static gmState saveState;
        /// <summary>
        /// ChangeState sets this to true. Each state's entry block runs while it is true and clears
        /// it, so a state's setup happens on its first pass only. During_SYOKO leaves it true until
        /// the current text has finished.
        /// </summary>
        private static bool stateEnter = true;

        public static float MESSAGE_SPEED = 10f;

        //gmのステート変更（基本的にこちらを利用すること）
        public static void ChangeState(gmState newState)
        {
            // stateEnter is raised even when newState equals currentState. That reruns the state's
            // entry block, and the load path in Window_SAVE relies on this.
            currentState = newState;
            stateEnter = true;
        }
        /// <summary>
        /// Raising PlaceInOneTimeOccur before switching places makes the place handler in Update
        /// run its arrival block once for the new place. For example, Event6 calls
        /// ChangePlace("ClubArea"). Later in the same Update pass, the ClubArea case sees the flag,
        /// clears it and sets the backdrop and partner.
        /// </summary>
        public static void ChangePlace(string newPlace)
        {
            FLAG["PlaceInOneTimeOccur"] = true;
            currentPlace = newPlace;
        }

        /// <summary>
        /// Builds one button per command under buttonHolder, in list order, so button i stands for
        /// commandList[i]. A command with no label case keeps the prefab's text. Destroy takes
        /// effect at the end of the frame, so when a later click arrives the old children are gone.
        /// GetSiblingIndex then gives the position in the new set: the third Window_Default button
        /// yields 2, which is Open_KAIWA.
        /// </summary>
        private void CreateActionCommandButton(List<Command> commandList)
        {
            //既に作られたボタンを全て削除する
            DeleteActionCommandButton();

            //ボタンを一つ作る。
            foreach (Command command in commandList)
            {
                GameObject newButton = Instantiate(buttonPrefab);

                //ボタンの位置をButtonHolderに揃える。
                newButton.transform.SetParent(buttonHolder.transform, false);
                switch (command)
                {
                    case Command.Open_IDOU:
                        newButton.GetComponentInChildren<TextMeshProUGUI>().text = "移動"; break;
                    case Command.Open_CHOSA:
                        newButton.GetComponentInChildren<TextMeshProUGUI>().text = "調査"; break;
                    case Command.Open_KAIWA:
                        newButton.GetComponentInChildren<TextMeshProUGUI>().text = "会話"; break;
                    case Command.Open_TEIJI:
                        newButton.GetComponentInChildren<TextMeshProUGUI>().text = "提示"; break;
                }

                // The closure captures newButton and reads its sibling index when the click
                // happens, not when the button is built. The index therefore follows the button's
                // place under its holder at click time.
                newButton.GetComponent<Button>().onClick.AddListener(() =>
                {
                    commandIndex = newButton.transform.GetSiblingIndex();
                });
            }
        }

        /// <summary>
        /// Same pattern for the item row under buttonHolder2; only the Open_TEIJI label is set. The
        /// deletion at the top empties buttonHolder, which is the action row, so entering SENTAKU
        /// or SYOKO also removes the Window_Default buttons. Clearing buttonHolder2 itself is done
        /// by DeleteActionCommandButton2, which the SENTAKU and SYOKO entries call just before this
        /// method.
        /// </summary>
        private void CreateActionCommandButton2(List<Command> commandList)
        {
            //既に作られたボタンを全て削除する
            DeleteActionCommandButton();

            //ボタンを一つ作る。
            foreach (Command command in commandList)
            {
                GameObject newButton = Instantiate(buttonPrefab);

                //ボタンの位置をButtonHolderに揃える。
                newButton.transform.SetParent(buttonHolder2.transform, false);
                if (command == Command.Open_TEIJI)
                {
                    newButton.GetComponentInChildren<TextMeshProUGUI>().text = "アイテム"; 
                }

                newButton.GetComponent<Button>().onClick.AddListener(() =>
                {
                    commandIndex = newButton.transform.GetSiblingIndex();
                });
            }
        }

        /// <summary>
        /// Builds the JINMON row from commandList3 under buttonHolder2. Button 0 is SHITSUMON and
        /// button 1 is Open_TEIJI, following the order set in Awake, and presses go to
        /// commandIndex.
        /// </summary>
        private void CreateActionCommandButton3(List<Command> commandList)
        {
            //既に作られたボタンを全て削除する
            DeleteActionCommandButton();

            //ボタンを一つ作る。
            foreach (Command command in commandList)
            {
                GameObject newButton = Instantiate(buttonPrefab);

                //ボタンの位置をButtonHolderに揃える。
                newButton.transform.SetParent(buttonHolder2.transform, false);

                switch (command)
                {
                    case Command.Open_TEIJI:
                        newButton.GetComponentInChildren<TextMeshProUGUI>().text = "反駁"; break;
                    case Command.SHITSUMON:
                        newButton.GetComponentInChildren<TextMeshProUGUI>().text = "質問"; break;
                }

                newButton.GetComponent<Button>().onClick.AddListener(() =>
                {
                    commandIndex = newButton.transform.GetSiblingIndex();
                });
            }
        }

        /// <summary>
        /// Destroys every child of buttonHolder. Destroy is deferred to the end of the frame, so
        /// childCount and GetChild(i) stay the same while the loop runs and each child is visited
        /// once.
        /// </summary>
        public void DeleteActionCommandButton()
        {
            for (int i = 0; i < buttonHolder.transform.childCount; i++)
            {
                Destroy(buttonHolder.transform.GetChild(i).gameObject);
            }
        }


        /// <summary>
        /// The same deferred clearing for buttonHolder2. SENTAKU, SYOKO, JINMON, HIDE and the item
        /// window call it when the second row has to go.
        /// </summary>
        public void DeleteActionCommandButton2()
        {
            for (int i = 0; i < buttonHolder2.transform.childCount; i++)
            {
                Destroy(buttonHolder2.transform.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Rebuilds the SAVE/LOAD, HIDE and OPTION buttons under playerInterfaceHolder. Presses go
        /// to commandIndex2, which the HATSUGEN, SENTAKU, SYOKO, Default, KAIWA and JINMON cases
        /// read. Window_KAIWA deletes these buttons on entry and calls this method again on each of
        /// its exits.
        /// </summary>
        private void CreatePlayerInterfaceCommandButton(List<Command> commandList)
        {
            //既に作られたボタンを全て削除する
            DeletePlayerInterfaceCommandButton();

            //ボタンを一つ作る。
            foreach (Command command in commandList)
            {
                GameObject newButton = Instantiate(buttonPrefab);

                //ボタンの位置をButtonHolderに揃える。
                newButton.transform.SetParent(playerInterfaceHolder.transform, false);
                switch (command)
                {
                    case Command.Open_SAVE:
                        newButton.GetComponentInChildren<TextMeshProUGUI>().text = "SAVE/LOAD"; break;
                    case Command.Open_HIDE:
                        newButton.GetComponentInChildren<TextMeshProUGUI>().text = "HIDE"; break;
                    case Command.Open_OPTION:
                        newButton.GetComponentInChildren<TextMeshProUGUI>().text = "OPTION"; break;
                }

                newButton.GetComponent<Button>().onClick.AddListener(() =>
                {
                    commandIndex2 = newButton.transform.GetSiblingIndex();
                });
            }
        }

        private void DeletePlayerInterfaceCommandButton()
        {
            for (int i = 0; i < playerInterfaceHolder.transform.childCount; i++)
            {
                Destroy(playerInterfaceHolder.transform.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Only shows the existing window. The next StateExecuteMain call still applies
        /// FLAG["ForbidUtilityWindow"] to it.
        /// </summary>
        private void CreateUtilityWindow(){
            utilityWindow.SetActive(true);
        }

        private void DeleteUtilityWindow()
        {
            utilityWindow.SetActive(false);
        }

        /// <summary>
        /// Builds the four title buttons from button_Title_Prefab under titleButtonHolder. Their
        /// presses write commandIndexT, and only the title branch of Update reads that value.
        /// </summary>
        private void CreateTitleButton(List<Command> commandList)
        {
            //既に作られたボタンを全て削除する
            DeleteTitleButton();

            //ボタンを一つ作る。
            foreach (Command command in commandList)
            {
                GameObject newButton = Instantiate(button_Title_Prefab);

                //ボタンの位置をButtonHolderに揃える。
                newButton.transform.SetParent(titleButtonHolder.transform, false);
                switch (command)
                {
                    case Command.Start_Game:
                        newButton.GetComponentInChildren<TextMeshProUGUI>().text = "はじめから"; break;
                    case Command.Open_LOAD:
                        newButton.GetComponentInChildren<TextMeshProUGUI>().text = "つづきから"; break;
                    case Command.Open_OPTION:
                        newButton.GetComponentInChildren<TextMeshProUGUI>().text = "設定"; break;
                    case Command.Open_CREDIT:
                        newButton.GetComponentInChildren<TextMeshProUGUI>().text = "クレジット"; break;
                }

                newButton.GetComponent<Button>().onClick.AddListener(() =>
                {
                    commandIndexT = newButton.transform.GetSiblingIndex();
                });
            }
        }

        private void DeleteTitleButton()
        {
            for (int i = 0; i < titleButtonHolder.transform.childCount; i++)
            {
                Destroy(titleButtonHolder.transform.GetChild(i).gameObject);
            }
        }


        // Awake is called when the script instance is being loaded
        void Awake()
        {
            version_display.text = "v.0.0.2";
            // Update and StateExecuteMain sometimes reach imageManager, inventoryUI_IDOU and
            // videoManager through Instance, so Instance has to point at this object. Each Awake
            // overwrites it.
            Instance = this;

            //各スクリプトの置き場を設定する(gameObjectにコンポーネント）
            inventory = new Inventory();
            // Every one of these components must sit on the same GameObject as GameManager.
            // Otherwise GetComponent yields null, and the first state that opens that panel throws
            // a NullReferenceException.
            inventoryUI_IDOU = GetComponent<InventoryUI_IDOU>();
            inventoryUI_TEIJI = GetComponent<InventoryUI_TEIJI>();
            inventoryUI_KAIWA = GetComponent<InventoryUI_KAIWA>();
            inventoryUI_SENTAKU = GetComponent<InventoryUI_SENTAKU>();
            uI_CHOSA = GetComponent<UI_CHOSA>();
            utilityUI = GetComponent<UtilityUI>();
            backlogUI = GetComponent<BacklogUI>();
            saveLoadRead = GetComponent<SaveLoadRead>();
            screenCapture = GetComponent<ScreenCapture>();
            uI_OPTION = GetComponent<UI_OPTION>();

            //各スクリプトのフラグ設定
            FLAG.Add("During_Title", false);
            FLAG.Add("During_HATSUGEN", false);
            FLAG.Add("During_SENTAKU", false);
            FLAG.Add("During_SYOKO", false);
            FLAG.Add("During_JINMON", false);
            FLAG.Add("CHOSA_decision", false);
            FLAG.Add("CHOSA_NotOverYet", false);
            FLAG.Add("TEIJI_decision", false);
            FLAG.Add("KAIWA_decision", false);
            FLAG.Add("SENTAKU_decision", false);
            FLAG.Add("IDOU_restrict_1", false);
            FLAG.Add("IDOU_restrict_2", false);
            FLAG.Add("IDOU_BGMChange", false);
            FLAG.Add("During_Backlog", false);
            FLAG.Add("During_Save", false);
            FLAG.Add("During_Save_1", false);
            FLAG.Add("During_Option", false);
            FLAG.Add("During_Option_1", false);
            // Starts true so that the first Update of the active section runs its setup. Each
            // section clears it once setup is done, and every ChapEnd hand-off raises it again for
            // the next section.
            FLAG.Add("ChapterInOneTimeOccur", true);
            FLAG.Add("ChapEnd", false);
            FLAG.Add("PlaceInOneTimeOccur", false);
            FLAG.Add("Open_HIDE", false);
            FLAG.Add("SHITSUMON_decision", false);
            FLAG.Add("GameStartOneTimeOccur", false);
            FLAG.Add("ChangeSceneOneTimeOccur", false);
            FLAG.Add("OnlyWaitingTime", false);
            // Starts true, and most section setups set it to true again, so StateExecuteMain keeps
            // the utility window hidden for as long as no other code clears this flag.
            FLAG.Add("ForbidUtilityWindow", true);
            FLAG.Add("Blank_savedata", false);
            FLAG.Add("Title", false);
            FLAG.Add("Chap0", false);
            FLAG.Add("Chap1_1", false);
            FLAG.Add("Chap1_Section1", false);
            FLAG.Add("Chap1_Section2", false);
            FLAG.Add("Chap1_Section3", false);
            FLAG.Add("Chap1_Section4", false);
            FLAG.Add("Chap1_Section2_Event1", false);
            FLAG.Add("Chap1_Section2_Event2", false);
            FLAG.Add("Chap1_Section2_Event3", false);
            // The _FirstIn flags start true. The matching place case clears each one after that
            // place's opening text, so each introduction plays once. The Chap1_Section3 setup
            // re-arms three of them.
            FLAG.Add("Chap1_Section3_CollegeEntrance_FirstIn", true);
            FLAG.Add("Chap1_Section3_CollegeBuilding_FirstIn", true);
            FLAG.Add("Chap1_Section3_ClubArea_FirstIn", true);
            FLAG.Add("Chap1_Section3_ClubArea_ClubHouseInAllowed", false);
            FLAG.Add("Chap1_Section3_WorkingRoom_FirstIn", true);
            FLAG.Add("Chap1_Section3_ClubRoom_FirstIn", true);
            FLAG.Add("Chap1_Section3_Shop_FirstIn", true);
            FLAG.Add("Chap1_Section3_Event1_1", false);
            FLAG.Add("Chap1_Section3_Event1_2", false);
            FLAG.Add("Chap1_Section3_Event2", false);
            FLAG.Add("Chap1_Section3_Event3", false);
            FLAG.Add("Chap1_Section3_Event4", false);
            FLAG.Add("Chap1_Section3_Event4_1", false);
            // Event5, Event8 and Event11 start armed. Update fires each one once its other
            // conditions are met: all five WorkingRoom checks for Event5, or the listed
            // conversation topics for Event8 and Event11. It then clears the flag.
            FLAG.Add("Chap1_Section3_Event5", true);
            FLAG.Add("Chap1_Section3_Event6", false);
            FLAG.Add("Chap1_Section3_Event7", false);
            FLAG.Add("Chap1_Section3_Event8", true);
            FLAG.Add("Chap1_Section3_Event9", false);
            FLAG.Add("Chap1_Section3_Event10", false);
            FLAG.Add("Chap1_Section3_Event10_1", false);
            FLAG.Add("Chap1_Section3_Event11", true);
            FLAG.Add("Chap1_Section3_Event12", false);
            FLAG.Add("Chap1_Section3_Question1", false);
            FLAG.Add("Chap1_Section4_Question1", false);
            FLAG.Add("Omake",false);

            //ボタン表示用の変数のリスト化
            commandList.Add(Command.Open_IDOU);
            commandList.Add(Command.Open_CHOSA);
            commandList.Add(Command.Open_KAIWA);
            commandList.Add(Command.Open_TEIJI);
            commandList2.Add(Command.Open_TEIJI);
            commandList3.Add(Command.SHITSUMON);
            commandList3.Add(Command.Open_TEIJI);
            playerInterfaceCommandList.Add(Command.Open_SAVE);
            playerInterfaceCommandList.Add(Command.Open_HIDE);
            playerInterfaceCommandList.Add(Command.Open_OPTION);
            titleButtonCommandList.Add(Command.Start_Game);
            titleButtonCommandList.Add(Command.Open_LOAD);
            titleButtonCommandList.Add(Command.Open_OPTION);
            titleButtonCommandList.Add(Command.Open_CREDIT);

            //起動時にメニュウを非表示にする。
            utilityWindow.SetActive(false);
            // Leaves the title branch selected with both one-shot guards raised, so the first
            // Update builds the title screen.
            FLAG["Title"] = true;
            FLAG["ChapterInOneTimeOccur"] = true;
            FLAG["ChangeSceneOneTimeOccur"] = true;
        }

        // Update is called once per frame
        void Update()
        {
            //タイトル関係はこのスクリプトに書かない方がよかったかも
            if(FLAG["Title"]){
                // Title setup on the first title frame. It raises During_Title, which blocks the
                // backlog wheel and saving. It arms GameStartOneTimeOccur so Start_Game acts once,
                // builds the title buttons, hides the dialogue and utility windows, and starts the
                // title background and music.
                if (FLAG["ChapterInOneTimeOccur"])
                {
                    FLAG["ChapterInOneTimeOccur"] = false;
                    FLAG["GameStartOneTimeOccur"] = true;
                    FLAG["During_Title"] = true;
                    // Must come before the next three lines, because SystemDataRead supplies
                    // SETTING_MESSAGE_SPEED, BGM_VOLUME and SE_VOLUME, which are then copied into
                    // the option panel.
                    saveLoadRead.SystemDataRead();
                    uI_OPTION.MessageSpeedChange(SETTING_MESSAGE_SPEED);
                    uI_OPTION.slider_BGM_Volume.value = Instance.BGM_VOLUME / 100f;
                    uI_OPTION.slider_SE_Volume.value = Instance.SE_VOLUME / 100f;
                    utilityWindow.SetActive(false);
                    CreateTitleButton(titleButtonCommandList);
                    dialogueWindow.SetActive(false);
                    titlePanel.SetActive(true);
                    imageManager.PutImage("Images/Background/TitleBG","BG1",0,0,1,1,0);
                    soundManager.PlayBgm("Sound/BGM/TitleBGM",0,66,0,0);

                    // Clears any title pick left over from an earlier visit, so the title waits
                    // for a fresh click.
                    commandIndexT = -1;
                }
                // The value -1 means no title button has been pressed. StateExecuteMain still runs
                // so that a save, option or credit window opened from the title keeps working. The
                // dialogue window stays hidden, any action buttons are removed, and return skips
                // the rest of Update.
                if(commandIndexT == -1){
                    StateExecuteMain();
                    dialogueWindow.SetActive(false);
                    DeleteActionCommandButton();
                    return;
                }
                switch (titleButtonCommandList[commandIndexT])
                {
                    // On the first frame after the press, GameStartOneTimeOccur lets this block
                    // run once. It clears the title and starts a 4 second wait through Invoke.
                    // commandIndexT still points at Start_Game, so this case is reached every
                    // frame until OnlyWaitingTime arrives. At that point the index is cleared and
                    // ChapEnd is raised.
                    case Command.Start_Game:
                        if (FLAG["GameStartOneTimeOccur"])
                        {
                            FLAG["GameStartOneTimeOccur"] = false;
                            FLAG["During_Title"] = false;
                            soundManager.SEPlay("Sound/SE/SE_startgame");
                            DeleteTitleButton();
                            titlePanel.SetActive(false);
                            imageManager.RemoveImage("BG1",1);
                            soundManager.StopBgm(3);
                            Invoke("OnlyWaitingTimeFunc", 4f);
                        }
                        if (FLAG["OnlyWaitingTime"])
                        {
                            FLAG["OnlyWaitingTime"] = false;
                            commandIndexT = -1;
                            FLAG["ChapEnd"] = true;
                        }
                        break;
                    // Hides the title panel and opens Window_SAVE straight away. commandIndexT
                    // goes back to -1, so from the next frame the -1 branch keeps calling
                    // StateExecuteMain for the save window. Cancelling there while During_Title is
                    // set shows the title panel again.
                    case Command.Open_LOAD:
                        titlePanel.SetActive(false);
                        ChangeState(gmState.Window_SAVE);
                        StateExecuteMain();
                        commandIndexT = -1;
                        break;
                    case Command.Open_OPTION:
                        ChangeState(gmState.Window_OPTION);
                        StateExecuteMain();
                        commandIndexT = -1;
                        break;
                    case Command.Open_CREDIT:
                        ChangeState(gmState.Window_CREDIT);
                        StateExecuteMain();
                        commandIndexT = -1;
                        break;
                    default:
                        break;
                }
                // The hand-off pattern each section uses: clear the current section flag, raise
                // the next one, and re-arm both one-shot guards. The next section's setup then
                // starts on the following frame.
                if (FLAG["ChapEnd"])
                {
                    FLAG["ChapEnd"] = false;
                    FLAG["Title"] = false;
                    FLAG["Chap0"] = true;
                    FLAG["ChapterInOneTimeOccur"] = true;
                    FLAG["ChangeSceneOneTimeOccur"] = true;
                }
            }
            else if(FLAG["Omake"]){
                // Two-stage setup. The first frame shows the player interface buttons and
                // schedules a 1 second wait. When OnlyWaitingTime arrives, it shows the dialogue
                // window, loads the extra scenario, starts text at sec1 and empties currentPlace.
                // StateExecuteMain runs only after setup has finished.
                if (FLAG["ChapterInOneTimeOccur"])
                {
                    if (FLAG["ChangeSceneOneTimeOccur"])
                    {
                        FLAG["ChangeSceneOneTimeOccur"] = false;
                        FLAG["ForbidUtilityWindow"] = true;
                        CreatePlayerInterfaceCommandButton(playerInterfaceCommandList);
                        Invoke("OnlyWaitingTimeFunc", 1f);
                    }
                    if (FLAG["OnlyWaitingTime"])
                    {
                        FLAG["OnlyWaitingTime"] = false;
                        dialogueWindow.SetActive(true);
                        mainTextController.ScenarioRead("Scenario/Omake/Section1_omake_kanondogeza");
                        ChangeState(gmState.During_HATSUGEN);
                        mainTextController.DisplayText("sec1");
                        FLAG["ChapterInOneTimeOccur"] = false;
                        currentPlace = "";
                    }
                }
                else
                {
                    StateExecuteMain();
                }
            }
            else if (FLAG["Chap0"])
            {
                // Places the prologue backdrop and waits 2 seconds. It then stores the prologue
                // scenario path in scenarioNow, loads it, enters During_HATSUGEN and starts text
                // at sec1. When ChapEnd comes up, this branch clears the dialogue window, the
                // backdrop and the music before handing over to Chap1_Section1.
                if (FLAG["ChapterInOneTimeOccur"])
                {
                    if (FLAG["ChangeSceneOneTimeOccur"])
                    {
                        FLAG["ChangeSceneOneTimeOccur"] = false;
                        FLAG["ForbidUtilityWindow"] = true;
                        imageManager.PutImage("Images/Background/Jimusyo_soto_prologue","BG1",0,0,1,1,1);
                        Invoke("OnlyWaitingTimeFunc", 2f);
                    }
                    if (FLAG["OnlyWaitingTime"])
                    {
                        FLAG["OnlyWaitingTime"] = false;
                        scenarioNow = "Scenario/Prologue/Section1_prologue";
                        mainTextController.ScenarioRead(scenarioNow);
                        ChangeState(gmState.During_HATSUGEN);
                        mainTextController.DisplayText("sec1");
                        dialogueWindow.SetActive(true);
                        FLAG["ChapterInOneTimeOccur"] = false;
                    }
                }
                else
                {
                    StateExecuteMain();
                }
                if (FLAG["ChapEnd"])
                {
                    dialogueWindow.SetActive(false);
                    imageManager.RemoveImage("BG1",1);
                    soundManager.StopBgm(3);
                    FLAG["ChapEnd"] = false;
                    FLAG["Chap0"] = false;
                    FLAG["Chap1_Section1"] = true;
                    FLAG["ChapterInOneTimeOccur"] = true;
                    FLAG["ChangeSceneOneTimeOccur"] = true;
                }
            }
            else if (FLAG["Chap1_Section1"])
            {
                // Waits 3 seconds, then plays the prologue movie through videoManager.
                // ChapterInOneTimeOccur is only cleared at that point, so the wait is scheduled
                // once and the movie started once.
                if (FLAG["ChapterInOneTimeOccur"])
                {
                    if (FLAG["ChangeSceneOneTimeOccur"])
                    {
                        FLAG["ForbidUtilityWindow"] = true;
                        FLAG["ChangeSceneOneTimeOccur"] = false;
                        Invoke("OnlyWaitingTimeFunc", 3f);
                    }
                    if (FLAG["OnlyWaitingTime"])
                    {
                        Debug.Log("動画始まる？？");
                        FLAG["OnlyWaitingTime"] = false;
                        videoManager.PlayVideo("Video/PrologueMovie", "V1", 0, 0);
                        FLAG["ChapterInOneTimeOccur"] = false;
                    }
                }

                // Polled on every frame of this section. Once videoManager reports the end of the
                // video, ChapEnd puts play into During_HATSUGEN, removes the action buttons and
                // moves on to Chap1_Section2.
                if (videoManager.FLAG_VideoEnd)
                {
                    FLAG["ChapEnd"] = true;
                }
                if (FLAG["ChapEnd"])
                {
                    FLAG["ChapEnd"] = false;
                    ChangeState(gmState.During_HATSUGEN);
                    StateExecuteMain();
                    DeleteActionCommandButton();
                    FLAG["Chap1_Section1"] = false;
                    FLAG["Chap1_Section2"] = true;
                    FLAG["ChapterInOneTimeOccur"] = true;
                    FLAG["ChangeSceneOneTimeOccur"] = true;
                }
            }
            else if (FLAG["Chap1_Section2"])
            {
                // Shows the office exterior and waits 3 seconds. It then builds the player
                // buttons, loads the Chapter 1 scenario from sec0_0 and reads the chapter
                // inventory. ChangeSceneOneTimeOccur is raised again at the end because Event3
                // later uses it as its own one-shot guard.
                if (FLAG["ChapterInOneTimeOccur"])
                {
                    if (FLAG["ChangeSceneOneTimeOccur"])
                    {
                        FLAG["ChangeSceneOneTimeOccur"] = false;
                        FLAG["ForbidUtilityWindow"] = true;
                        imageManager.PutImage("Images/Background/Jimusyo_soto_chap1","BG1",0,0,1,1,1);
                        Invoke("OnlyWaitingTimeFunc", 3f);
                    }
                    if (FLAG["OnlyWaitingTime"])
                    {
                        FLAG["OnlyWaitingTime"] = false;
                        CreatePlayerInterfaceCommandButton(playerInterfaceCommandList);
                        ChangeState(gmState.During_HATSUGEN);
                        dialogueWindow.SetActive(true);
                        scenarioNow = "Scenario/Chapter1/Section1";
                        mainTextController.ScenarioRead(scenarioNow);
                        mainTextController.DisplayText("sec0_0");
                        inventoryNow = "Inventory/Inventory_Chapter1";
                        // Replaced before InventoryRead, so the read goes into a new object
                        // instead of the one created in Awake.
                        inventory = new Inventory();
                        inventory.InventoryRead(inventoryNow);
                        FLAG["ChapterInOneTimeOccur"] = false;
                        FLAG["ChangeSceneOneTimeOccur"] = true;
                        currentPlace = "";
                    }
                }
                if (FLAG["ChapEnd"])
                {
                    FLAG["ChapEnd"] = false;
                    FLAG["Chap1_Section2"] = false;
                    FLAG["Chap1_Section3"] = true;
                    FLAG["ChapterInOneTimeOccur"] = true;
                    FLAG["ChangeSceneOneTimeOccur"] = true;
                }

                // Runs on every frame of this section, even during the setup wait, and before the
                // event checks below. A flag raised by a window in this pass, such as a refused
                // move or a conversation pick, is therefore handled in the same frame.
                StateExecuteMain();
                // Window_Default raises IDOU_restrict_2 when a move is chosen while
                // IDOU_restrict_1 is set. The refusal text then plays in During_HATSUGEN with the
                // action row removed. Chap1_Section3 repeats this block.
                if (FLAG["IDOU_restrict_2"])
                {
                    Debug.Log("移動制限に入る？？");
                    Debug.Log(currentState);
                    FLAG["IDOU_restrict_2"] = false;
                    ChangeState(gmState.During_HATSUGEN);
                    dialogueWindow.SetActive(true);
                    DeleteActionCommandButton();
                    mainTextController.DisplayText("secIDOU_rest_1");
                }
                // Moves the player into DetentionRoom through ChangePlace and arms Event2. The
                // DetentionRoom block further down then sets up that room in the same pass.
                if (FLAG["Chap1_Section2_Event1"])
                {
                    FLAG["Chap1_Section2_Event1"] = false;
                    FLAG["Chap1_Section2_Event2"] = true;
                    ChangePlace("DetentionRoom");
                }
                // Fires once the topics at indexes 1 and 2 of data_KAIWA_list are both marked read
                // and FLAG["During_HATSUGEN"] is false. Within this class, only the SENTAKU, SYOKO
                // and JINMON entries lower that flag. It then plays sec27.
                if (FLAG["Chap1_Section2_Event2"] && inventory.data_KAIWA_list[1].alread && inventory.data_KAIWA_list[2].alread && !FLAG["During_HATSUGEN"])
                {
                    FLAG["Chap1_Section2_Event2"] = false;
                    ChangeState(gmState.During_HATSUGEN);
                    DeleteActionCommandButton();
                    StateExecuteMain();
                    mainTextController.DisplayText("sec27");
                }
                // Clears the scene and starts the chapter movie once, guarded by
                // ChangeSceneOneTimeOccur. A left click stops the video and raises ChapEnd. The
                // ChapEnd check sits above this block, so it is handled on the next frame.
                if (FLAG["Chap1_Section2_Event3"])
                {
                    if (FLAG["ChangeSceneOneTimeOccur"])
                    {
                        Instance.imageManager.RemoveImage("BG1", 0);
                        currentPlace = "";
                        DeletePlayerInterfaceCommandButton();
                        DeleteUtilityWindow();
                        dialogueWindow.SetActive(false);
                        DeleteActionCommandButton();
                        FLAG["ForbidUtilityWindow"] = true;
                        FLAG["ChangeSceneOneTimeOccur"] = false;
                        videoManager.PlayVideo("Video/Chap1StartMovie", "V1", 1, 1);
                    }
                    if (Input.GetMouseButtonDown(0))
                    {
                        Debug.Log("おしまい");
                        Instance.videoManager.FinishPlayingVideo(Instance.videoManager.videoPlayer);
                        FLAG["Chap1_Section2_Event3"] = false;
                        FLAG["ChapEnd"] = true;
                    }
                }

                // On arrival, removes both backdrop layers and the C1 character and puts up the
                // room's two layers. Conversation picks are matched by targetIndex 0, 1 or 2 and
                // marked read, which is what Event2 waits for. Item picks are matched by item
                // name, and an item without a case gets no reply here.
                if (currentPlace == "DetentionRoom")
                {
                    if (FLAG["PlaceInOneTimeOccur"])
                    {
                        FLAG["PlaceInOneTimeOccur"] = false;
                        imageManager.RemoveImage("BG1", 0);
                        imageManager.RemoveImage("BG2", 0);
                        imageManager.RemoveImage("C1", 0);
                        imageManager.PutImage("Images/Background/DetentionRoom1", "BG1", 0, 0, 1, 1, 0);
                        imageManager.PutImage("Images/Background/DetentionRoom2", "BG2", 0, 0, 1, 1, 0);
                        partnerKAIWA = "maika";
                    }

                    if (FLAG["KAIWA_decision"])
                    {
                        FLAG["KAIWA_decision"] = false;

                        switch (inventoryUI_KAIWA.targetIndex)
                        {
                            case 1:
                                mainTextController.DisplayText("sec_KAIWA_maika_1_0");
                                inventory.data_KAIWA_list[inventoryUI_KAIWA.targetIndex].alread = true;
                                break;
                            case 2:
                                mainTextController.DisplayText("sec_KAIWA_maika_2_0");
                                inventory.data_KAIWA_list[inventoryUI_KAIWA.targetIndex].alread = true;
                                break;
                            case 0:
                                mainTextController.DisplayText("sec_KAIWA_maika_5_0");
                                inventory.data_KAIWA_list[inventoryUI_KAIWA.targetIndex].alread = true;
                                break;
                        }
                    }
                    if (FLAG["TEIJI_decision"])
                    {
                        FLAG["TEIJI_decision"] = false;

                        switch (inventoryUI_TEIJI.targetName)
                        {
                            case "弁護士バッジ":
                                mainTextController.DisplayText("sec_TEIJI_maika_1_0");
                                inventory.data_TEIJI_list[inventoryUI_TEIJI.targetIndex].alreadyread = true;
                                break;
                            case "供述調書":
                                mainTextController.DisplayText("sec_TEIJI_maika_2_0");
                                inventory.data_TEIJI_list[inventoryUI_TEIJI.targetIndex].alreadyread = true;
                                break;
                        }
                    }
                }
            }

            else if (FLAG["Chap1_Section3"])
            {
                // The first frame disables three investigation points, stops the music, shows the
                // college entrance and waits 3 seconds. The delayed part re-arms three FirstIn
                // flags, places the player at CollegeEntrance with its partner and clears
                // PlaceInOneTimeOccur, so no arrival block runs until the next move.
                // ChangeSceneOneTimeOccur is raised again for the entrance's own 1 second wait.
                if (FLAG["ChapterInOneTimeOccur"])
                {
                    if (FLAG["ChangeSceneOneTimeOccur"])
                    {
                        FLAG["ChangeSceneOneTimeOccur"] = false;
                        FLAG["ForbidUtilityWindow"] = true;
                        uI_CHOSA.CHOSA_EnableChange(inventory, "WorkingRoom_check_6", false);
                        uI_CHOSA.CHOSA_EnableChange(inventory, "CollegeBuilding_check_3", false);
                        uI_CHOSA.CHOSA_EnableChange(inventory, "CollegeEntrance_check_2", false);
                        soundManager.StopBgm(3);
                        imageManager.PutImage("Images/Background/CollegeEntrance","BG1",0,0,1,1,1.5f);
                        Invoke("OnlyWaitingTimeFunc", 3f);
                    }
                    if (FLAG["OnlyWaitingTime"])
                    {
                        FLAG["OnlyWaitingTime"] = false;
                        CreatePlayerInterfaceCommandButton(playerInterfaceCommandList);
                        FLAG["IDOU_restrict_1"] = false;
                        FLAG["Chap1_Section3_CollegeEntrance_FirstIn"] = true;
                        FLAG["Chap1_Section3_CollegeBuilding_FirstIn"] = true;
                        FLAG["Chap1_Section3_WorkingRoom_FirstIn"] = true;
                        currentPlace = "CollegeEntrance";
                        partnerKAIWA = "kevin_bean";
                        inventoryUI_KAIWA.UpdateUI(inventory, partnerKAIWA);
                        ChangeState(gmState.During_HATSUGEN);
                        dialogueWindow.SetActive(true);
                        FLAG["PlaceInOneTimeOccur"] = false;
                        FLAG["ChapterInOneTimeOccur"] = false;
                        FLAG["ChangeSceneOneTimeOccur"] = true;
                    }
                }
                // Unlike the other hand-offs, only ChapterInOneTimeOccur is re-armed here. The
                // Chap1_Section4 setup does not check ChangeSceneOneTimeOccur.
                if (FLAG["ChapEnd"])
                {
                    FLAG["ChapEnd"] = false;
                    FLAG["Chap1_Section3"] = false;
                    FLAG["Chap1_Section4"] = true;
                    FLAG["ChapterInOneTimeOccur"] = true;
                }

                StateExecuteMain();
                if (FLAG["IDOU_restrict_2"])
                {
                    Debug.Log("移動制限に入る？？");
                    Debug.Log(currentState);
                    FLAG["IDOU_restrict_2"] = false;
                    ChangeState(gmState.During_HATSUGEN);
                    dialogueWindow.SetActive(true);
                    DeleteActionCommandButton();
                    mainTextController.DisplayText("secIDOU_rest_1");
                }
                // Raised on every confirmed move. The music changes back only when the move left
                // the Shop, whose arrival switched to its own track. The flag is cleared either
                // way, so moves between other places leave the music alone.
                if (FLAG["IDOU_BGMChange"])
                {
                    FLAG["IDOU_BGMChange"] = false;
                    if (previousPlace == "Shop")
                    {
                        soundManager.ChangeBgm("Sound/BGM/investigation1",0,0,0,76.75f,0);
                    }
                }

                // Shows the hidden character images again and makes the entrance pair the
                // conversation partner. Event1_2 then changes what the entrance shows on later
                // arrivals and which text one of its checks gives.
                if (FLAG["Chap1_Section3_Event1_1"])
                {
                    FLAG["Chap1_Section3_Event1_1"] = false;
                    FLAG["Chap1_Section3_Event1_2"] = true;
                    Instance.imageManager.AllCharacterImageAppear(0);
                    partnerKAIWA = "kevin_bean";
                    inventoryUI_KAIWA.UpdateUI(inventory, partnerKAIWA);
                }
                // Fires when all five WorkingRoom checks are marked done. GameObject.Find only
                // returns active objects, so the investigation panel is switched on just long
                // enough to find and disable its WorkingRoom child, then switched off again.
                if (FLAG["Chap1_Section3_Event5"]
                    && uI_CHOSA.CHOSA_AlreadCheck(inventory, "WorkingRoom_check_1")
                    && uI_CHOSA.CHOSA_AlreadCheck(inventory, "WorkingRoom_check_2")
                    && uI_CHOSA.CHOSA_AlreadCheck(inventory, "WorkingRoom_check_3")
                    && uI_CHOSA.CHOSA_AlreadCheck(inventory, "WorkingRoom_check_4")
                    && uI_CHOSA.CHOSA_AlreadCheck(inventory, "WorkingRoom_check_5")
                    )
                {
                    FLAG["Chap1_Section3_Event5"] = false;
                    FLAG["CHOSA_NotOverYet"] = false;
                    uI_CHOSA.CHOSA_Panel.SetActive(true);
                    GameObject.Find("CHOSA_Panel/WorkingRoom").SetActive(false);
                    uI_CHOSA.CHOSA_Panel.SetActive(false);
                    ChangeState(gmState.During_HATSUGEN);
                    mainTextController.DisplayText("sec1400");
                }
                if (FLAG["Chap1_Section3_Event6"])
                {
                    FLAG["Chap1_Section3_Event6"] = false;
                    ChangePlace("ClubArea");
                    mainTextController.DisplayText("sec1500");
                }
                // Fires only in Window_Default, so an open window or running text postpones it. It
                // also needs three topics read by name. It then removes the action row, changes
                // the partner and plays sec1700.
                if (FLAG["Chap1_Section3_Event8"] && currentState == gmState.Window_Default
                    && inventoryUI_KAIWA.KAIWA_AlreadCheck(inventory, "舞華ちゃんのこと")
                    && inventoryUI_KAIWA.KAIWA_AlreadCheck(inventory, "被害者のこと")
                    && inventoryUI_KAIWA.KAIWA_AlreadCheck(inventory, "昨日の行動"))
                {
                    Debug.Log("ここに入ったのだろうか？？？？");
                    FLAG["Chap1_Section3_Event8"] = false;
                    FLAG["CHOSA_NotOverYet"] = false;
                    DeleteActionCommandButton();
                    partnerKAIWA = "nobuyori";
                    inventoryUI_KAIWA.UpdateUI(inventory, partnerKAIWA);
                    ChangeState(gmState.During_HATSUGEN);
                    mainTextController.DisplayText("sec1700");
                }
                // Makes WorkingRoom_check_6 available again after the section setup disabled it.
                if (FLAG["Chap1_Section3_Event9"])
                {
                    FLAG["Chap1_Section3_Event9"] = false;
                    uI_CHOSA.CHOSA_EnableChange(inventory, "WorkingRoom_check_6", true);
                }
                // Enables two conversation topics and arms Event10_1. The entrance conversation
                // handler only answers those two topics once Event10_1 is set.
                if (FLAG["Chap1_Section3_Event10"])
                {
                    FLAG["Chap1_Section3_Event10"] = false;
                    FLAG["Chap1_Section3_Event10_1"] = true;
                    Instance.inventoryUI_KAIWA.KAIWA_EnableChange(inventory, "巡回中のこと", true);
                    Instance.inventoryUI_KAIWA.KAIWA_EnableChange(inventory, "防犯カメラの映像", true);
                    partnerKAIWA = "kevin_bean";
                    inventoryUI_KAIWA.UpdateUI(inventory, partnerKAIWA);
                }
                // Like Event8, it waits for Window_Default and for both new topics to be read. It
                // then re-enables CollegeEntrance_check_2, which the section setup disabled, and
                // plays sec1050.
                if (FLAG["Chap1_Section3_Event11"] && currentState == gmState.Window_Default
                    && inventoryUI_KAIWA.KAIWA_AlreadCheck(inventory, "巡回中のこと")
                    && inventoryUI_KAIWA.KAIWA_AlreadCheck(inventory, "防犯カメラの映像"))
                {
                    Debug.Log("Event11とおるか？？");
                    FLAG["Chap1_Section3_Event11"] = false;
                    uI_CHOSA.CHOSA_EnableChange(inventory, "CollegeEntrance_check_2", true);
                    FLAG["CHOSA_NotOverYet"] = false;
                    DeleteActionCommandButton();
                    ChangeState(gmState.During_HATSUGEN);
                    mainTextController.DisplayText("sec1050");
                }
                // Plays the section's closing text with the action row removed and
                // CHOSA_NotOverYet cleared.
                if (FLAG["Chap1_Section3_Event12"])
                {
                    Debug.Log("最後の文章");
                    FLAG["Chap1_Section3_Event12"] = false;
                    FLAG["CHOSA_NotOverYet"] = false;
                    DeleteActionCommandButton();
                    ChangeState(gmState.During_HATSUGEN);
                    mainTextController.DisplayText("sec10000");
                }


                // Each place case follows the same order: arrival setup guarded by
                // PlaceInOneTimeOccur, first-visit text, then the examine, conversation and item
                // results. FLAG["TEIJI_decision"] is raised in Window_TEIJI, and Window_CHOSA and
                // Window_KAIWA watch the other two decision flags. Each case clears a decision
                // flag before showing text, so a pick is answered once, even when no branch
                // matches it.
                switch (currentPlace)
                {
                    case "DetentionRoom":
                        // Removes every character image before placing the backdrop layers and the
                        // C1 character, so nothing from the previous place stays on screen.
                        if (FLAG["PlaceInOneTimeOccur"])
                        {
                            FLAG["PlaceInOneTimeOccur"] = false;
                            imageManager.RemoveImage("BG1", 0);
                            imageManager.RemoveImage("BG2", 0);
                            imageManager.AllCharacterImageRemove(0);
                            imageManager.PutImage("Images/Background/DetentionRoom1", "BG1", 0, 0, 1, 1, 0.3f);
                            imageManager.PutImage("Images/Background/DetentionRoom2", "BG2", 0, 0, 1, 1, 0.3f);
                            imageManager.PutImage("Images/Character/maika_1/maika_1_1_1", "C1", -0.5f, -8, 2.5f, 2.5f, 0.3f);
                            partnerKAIWA = "maika";
                            inventoryUI_KAIWA.UpdateUI(inventory, partnerKAIWA);
                        }

                        if (FLAG["KAIWA_decision"])
                        {
                            FLAG["KAIWA_decision"] = false;

                            switch (inventoryUI_KAIWA.targetIndex)
                            {
                                case 1:
                                    mainTextController.DisplayText("sec_KAIWA_maika_1_0");
                                    inventory.data_KAIWA_list[inventoryUI_KAIWA.targetIndex].alread = true;
                                    break;
                                case 2:
                                    mainTextController.DisplayText("sec_KAIWA_maika_2_0");
                                    inventory.data_KAIWA_list[inventoryUI_KAIWA.targetIndex].alread = true;
                                    break;
                                case 0:
                                    mainTextController.DisplayText("sec_KAIWA_maika_5_0");
                                    inventory.data_KAIWA_list[inventoryUI_KAIWA.targetIndex].alread = true;
                                    break;
                            }
                        }
                        if (FLAG["TEIJI_decision"])
                        {
                            FLAG["TEIJI_decision"] = false;

                            switch (inventoryUI_TEIJI.targetName)
                            {
                                case "弁護士バッジ":
                                    mainTextController.DisplayText("sec_TEIJI_maika_1_0");
                                    inventory.data_TEIJI_list[inventoryUI_TEIJI.targetIndex].alreadyread = true;
                                    break;
                                case "供述調書":
                                    mainTextController.DisplayText("sec_TEIJI_maika_2_0");
                                    inventory.data_TEIJI_list[inventoryUI_TEIJI.targetIndex].alreadyread = true;
                                    break;
                                // Unlike the Chap1_Section2 version of this room, any other item
                                // gets a fallback reply here and is not marked read.
                                default:
                                    mainTextController.DisplayText("sec_TEIJI_maika_3_0");
                                    break;
                            }
                        }
                        break;

                    case "CollegeEntrance":
                        // The partner here depends on Event1_2. Once it is set, the two characters
                        // are drawn at x -4 and 4 and become the partner. Before that, the partner
                        // key most places use applies.
                        if (FLAG["PlaceInOneTimeOccur"])
                        {
                            FLAG["PlaceInOneTimeOccur"] = false;
                            imageManager.RemoveImage("BG1", 0);
                            imageManager.RemoveImage("BG2", 0);
                            imageManager.AllCharacterImageRemove(0);
                            imageManager.PutImage("Images/Background/CollegeEntrance", "BG1", 0, 0, 1, 1, 0.3f);
                            if (FLAG["Chap1_Section3_Event1_2"])
                            {
                                imageManager.PutImage("Images/Character/kevin_bean/kevin_1_1_1", "C1", -4, -8, 3.3f, 2.5f, 0.3f);
                                imageManager.PutImage("Images/Character/kevin_bean/bean_1_1_1", "C2", 4, -8, 3.3f, 2.5f, 0.3f);
                                partnerKAIWA = "kevin_bean";
                                inventoryUI_KAIWA.UpdateUI(inventory, partnerKAIWA);

                            }
                            else
                            {
                                partnerKAIWA = "nobuyori";
                                inventoryUI_KAIWA.UpdateUI(inventory, partnerKAIWA);
                            }
                        }

                        // While this flag is set, the partner and conversation panel are reset on
                        // every frame. The 1 second wait is scheduled once through
                        // ChangeSceneOneTimeOccur, and when it ends sec1000 plays and the flag
                        // drops. This needs ChangeSceneOneTimeOccur to be true on arrival, which
                        // the Chap1_Section3 setup ensures.
                        if (FLAG["Chap1_Section3_CollegeEntrance_FirstIn"])
                        {
                            partnerKAIWA = "nobuyori";
                            inventoryUI_KAIWA.UpdateUI(inventory, partnerKAIWA);
                            if (FLAG["ChangeSceneOneTimeOccur"])
                            {
                                FLAG["ChangeSceneOneTimeOccur"] = false;
                                Invoke("OnlyWaitingTimeFunc", 1f);
                            }
                            if (FLAG["OnlyWaitingTime"])
                            {
                                FLAG["OnlyWaitingTime"] = false;
                                mainTextController.DisplayText("sec1000");
                                FLAG["Chap1_Section3_CollegeEntrance_FirstIn"] = false;
                            }
                        }
                        if (FLAG["CHOSA_decision"])
                        {
                            FLAG["CHOSA_decision"] = false;
                            switch (checkedCHOSAPoint)
                            {
                                case "CollegeEntrance_check_1":
                                    mainTextController.DisplayText("sec_CHOSA_CollegeEntrance_check_1_1");
                                    break;
                                case "CollegeEntrance_check_2":
                                    mainTextController.DisplayText("sec_CHOSA_CollegeEntrance_check_2_1");
                                    break;
                                case "CollegeEntrance_check_3":
                                    mainTextController.DisplayText("sec_CHOSA_CollegeEntrance_check_3_1");
                                    break;
                                case "CollegeEntrance_check_4":
                                    // Event1_2 decides which text this point gives, so its reply
                                    // changes after the pair has appeared.
                                    if (FLAG["Chap1_Section3_Event1_2"])
                                    {
                                        mainTextController.DisplayText("sec_CHOSA_CollegeEntrance_check_4_B_1");
                                    }
                                    else
                                    {
                                        mainTextController.DisplayText("sec_CHOSA_CollegeEntrance_check_4");
                                    }
                                    break;
                            }
                        }
                        // Topic 0 with the usual partner is matched by index and marked read
                        // directly. The pair's topics are matched by name, only once Event10_1 is
                        // set, and are marked through KAIWA_AlreadChange, which is what Event11
                        // checks.
                        if (FLAG["KAIWA_decision"])
                        {
                            FLAG["KAIWA_decision"] = false;
                            if (partnerKAIWA == "nobuyori" && inventoryUI_KAIWA.targetIndex == 0)
                            {
                                mainTextController.DisplayText("sec_KAIWA_nobuyori_1_0");
                                inventory.data_KAIWA_list[inventoryUI_KAIWA.targetIndex].alread = true;
                            }
                            if (partnerKAIWA == "kevin_bean" && FLAG["Chap1_Section3_Event10_1"])
                            {
                                switch (inventoryUI_KAIWA.targetName)
                                {
                                    case "巡回中のこと":
                                        mainTextController.DisplayText("sec_KAIWA_kevin_bean_1_1");
                                        inventoryUI_KAIWA.KAIWA_AlreadChange(inventory, "巡回中のこと", true);
                                        break;
                                    case "防犯カメラの映像":
                                        mainTextController.DisplayText("sec_KAIWA_kevin_bean_2_1");
                                        inventoryUI_KAIWA.KAIWA_AlreadChange(inventory, "防犯カメラの映像", true);
                                        break;
                                }
                            }
                        }
                        // With the usual partner, any item gets the same reply. With the pair, one
                        // item gets a first reply and is marked read before Event10_1, and a
                        // different reply after it. Any other item gets a generic reply.
                        if (FLAG["TEIJI_decision"])
                        {
                            FLAG["TEIJI_decision"] = false;
                            if (partnerKAIWA == "nobuyori")
                            {
                                mainTextController.DisplayText("sec_TEIJI_noone");
                            }
                            if (partnerKAIWA == "kevin_bean")
                            {
                                if (inventoryUI_TEIJI.targetName == "弁護士バッジ")
                                {
                                    if (!FLAG["Chap1_Section3_Event10_1"])
                                    {
                                        mainTextController.DisplayText("sec_TEIJI_kevin_bean_1_0");
                                        inventory.data_TEIJI_list[inventoryUI_TEIJI.targetIndex].alreadyread = true;
                                    }
                                    else
                                    {
                                        mainTextController.DisplayText("sec_TEIJI_kevin_bean_1_100");
                                    }
                                }
                                else
                                {
                                    mainTextController.DisplayText("sec_TEIJI_kevin_bean_0_0");
                                }
                            }
                        }
                        break;


                    // Each arrival enables this place's entry in the move list and disables
                    // CollegeBuilding_check_3 again.
                    case "CollegeBuilding":
                        if (FLAG["PlaceInOneTimeOccur"])
                        {
                            FLAG["PlaceInOneTimeOccur"] = false;
                            imageManager.RemoveImage("BG1", 0);
                            imageManager.RemoveImage("BG2", 0);
                            imageManager.RemoveImage("C1", 0);
                            imageManager.PutImage("Images/Background/CollegeBuilding", "BG1", 0, 0, 1, 1, 0.3f);
                            partnerKAIWA = "nobuyori";
                            inventoryUI_KAIWA.UpdateUI(inventory, partnerKAIWA);
                            inventoryUI_IDOU.IDOU_EnableChange(inventory, "校舎前", true);
                            uI_CHOSA.CHOSA_EnableChange(inventory, "CollegeBuilding_check_3", false);
                        }

                        // The HATSUGEN entry does not remove action buttons, so the row is deleted
                        // here before the introduction text starts.
                        if (FLAG["Chap1_Section3_CollegeBuilding_FirstIn"])
                        {
                            DeleteActionCommandButton();
                            ChangeState(gmState.During_HATSUGEN);
                            mainTextController.DisplayText("sec1100");
                            FLAG["Chap1_Section3_CollegeBuilding_FirstIn"] = false;
                        }

                        // Sets IDOU_restrict_1, so from then on a move press in Window_Default
                        // raises IDOU_restrict_2 and shows the refusal text. It also switches the
                        // partner and plays sec1600.
                        if (FLAG["Chap1_Section3_Event7"])
                        {
                            FLAG["Chap1_Section3_Event7"] = false;
                            FLAG["IDOU_restrict_1"] = true;
                            DeleteActionCommandButton();
                            partnerKAIWA = "meibi";
                            inventoryUI_KAIWA.UpdateUI(inventory, partnerKAIWA);
                            ChangeState(gmState.During_HATSUGEN);
                            mainTextController.DisplayText("sec1600");
                        }
                        if (FLAG["CHOSA_decision"])
                        {
                            FLAG["CHOSA_decision"] = false;
                            switch (checkedCHOSAPoint)
                            {
                                case "CollegeBuilding_check_1":
                                    mainTextController.DisplayText("sec_CHOSA_CollegeBuilding_check_1_1");
                                    break;
                                case "CollegeBuilding_check_2":
                                    // Event8 starts true and is cleared when its scene fires. The
                                    // first text therefore applies before that scene and the _B_
                                    // text after it.
                                    if (FLAG["Chap1_Section3_Event8"])
                                    {
                                        mainTextController.DisplayText("sec_CHOSA_CollegeBuilding_check_2_1");
                                    }
                                    else
                                    {
                                        mainTextController.DisplayText("sec_CHOSA_CollegeBuilding_check_2_B_1");
                                    }
                                    break;
                                case "CollegeBuilding_check_3":
                                    mainTextController.DisplayText("sec_CHOSA_CollegeBuilding_check_3_1");
                                    break;
                                case "CollegeBuilding_check_4":
                                    mainTextController.DisplayText("sec_CHOSA_CollegeBuilding_check_4_1_1");
                                    break;
                            }
                        }
                        if (FLAG["KAIWA_decision"])
                        {
                            FLAG["KAIWA_decision"] = false;
                            if (partnerKAIWA == "nobuyori" && inventoryUI_KAIWA.targetIndex == 0)
                            {
                                mainTextController.DisplayText("sec_KAIWA_nobuyori_1_0");
                                inventory.data_KAIWA_list[inventoryUI_KAIWA.targetIndex].alread = true;
                            }
                            // Each of the four topics is marked read by name. Event8 waits for
                            // three of them.
                            if (partnerKAIWA == "meibi")
                            {
                                switch (inventoryUI_KAIWA.targetName)
                                {
                                    case "鳴美ちゃんのスリーサイズ":
                                        mainTextController.DisplayText("sec_KAIWA_meibi_1_0");
                                        inventoryUI_KAIWA.KAIWA_AlreadChange(inventory, "鳴美ちゃんのスリーサイズ", true);
                                        break;
                                    case "舞華ちゃんのこと":
                                        mainTextController.DisplayText("sec_KAIWA_meibi_2_0");
                                        inventoryUI_KAIWA.KAIWA_AlreadChange(inventory, "舞華ちゃんのこと", true);
                                        break;
                                    case "被害者のこと":
                                        mainTextController.DisplayText("sec_KAIWA_meibi_3_0");
                                        inventoryUI_KAIWA.KAIWA_AlreadChange(inventory, "被害者のこと", true);
                                        break;
                                    case "昨日の行動":
                                        mainTextController.DisplayText("sec_KAIWA_meibi_4_0");
                                        inventoryUI_KAIWA.KAIWA_AlreadChange(inventory, "昨日の行動", true);
                                        break;
                                }
                            }
                        }
                        if (FLAG["TEIJI_decision"])
                        {
                            FLAG["TEIJI_decision"] = false;
                            if (partnerKAIWA == "nobuyori")
                            {
                                mainTextController.DisplayText("sec_TEIJI_noone");
                            }
                            if (partnerKAIWA == "meibi")
                            {
                                // The first presentation of this item shows _1_0 and later ones
                                // show _1_7, because alreadyread is tested before it is set.
                                if (inventoryUI_TEIJI.targetName == "会議レジュメ（表）／看板の変更指示（裏）")
                                {
                                    if (!inventory.data_TEIJI_list[inventoryUI_TEIJI.targetIndex].alreadyread)
                                    {
                                        mainTextController.DisplayText("sec_TEIJI_meibi_1_0");
                                    }
                                    else
                                    {
                                        mainTextController.DisplayText("sec_TEIJI_meibi_1_7");
                                    }
                                    inventory.data_TEIJI_list[inventoryUI_TEIJI.targetIndex].alreadyread = true;
                                }
                                else
                                {
                                    mainTextController.DisplayText("sec_TEIJI_meibi_0_0");
                                }
                            }
                        }
                        break;


                    // Arrival enables this place in the move list and sets the usual partner.
                    case "ClubArea":
                        if (FLAG["PlaceInOneTimeOccur"])
                        {
                            FLAG["PlaceInOneTimeOccur"] = false;
                            imageManager.RemoveImage("BG1", 0);
                            imageManager.RemoveImage("BG2", 0);
                            imageManager.RemoveImage("C1", 0);
                            imageManager.PutImage("Images/Background/ClubArea", "BG1", 0, 0, 1, 1, 0.3f);
                            partnerKAIWA = "nobuyori";
                            inventoryUI_KAIWA.UpdateUI(inventory, partnerKAIWA);
                            inventoryUI_IDOU.IDOU_EnableChange(inventory, "クラブエリア入口", true);
                        }

                        if (FLAG["Chap1_Section3_ClubArea_FirstIn"])
                        {
                            DeleteActionCommandButton();
                            ChangeState(gmState.During_HATSUGEN);
                            mainTextController.DisplayText("sec1200");
                            FLAG["Chap1_Section3_ClubArea_FirstIn"] = false;
                        }

                        if (FLAG["CHOSA_decision"])
                        {
                            FLAG["CHOSA_decision"] = false;
                            switch (checkedCHOSAPoint)
                            {
                                // The reply depends on whether the WorkingRoom entry in the move
                                // list is enabled yet. The WorkingRoom arrival block enables it.
                                case "ClubArea_check_1":
                                    if (!Instance.inventoryUI_IDOU.IDOU_EnableCheck(inventory, "作業室"))
                                    {
                                        mainTextController.DisplayText("sec_CHOSA_ClubArea_check_1_1");
                                    }
                                    else
                                    {
                                        mainTextController.DisplayText("sec_CHOSA_ClubArea_check_1_7");
                                    }
                                    break;
                                case "ClubArea_check_2":
                                    mainTextController.DisplayText("sec_CHOSA_ClubArea_check_2_1");
                                    break;
                                case "ClubArea_check_4":
                                    mainTextController.DisplayText("sec_CHOSA_ClubArea_check_4_1");
                                    break;
                            }
                        }
                        // Only topic 0 gets a reply here, but the flag is cleared for any index.
                        if (FLAG["KAIWA_decision"])
                        {
                            FLAG["KAIWA_decision"] = false;
                            if (inventoryUI_KAIWA.targetIndex == 0)
                            {
                                mainTextController.DisplayText("sec_KAIWA_nobuyori_1_0");
                                inventory.data_KAIWA_list[inventoryUI_KAIWA.targetIndex].alread = true;
                            }
                        }
                        if (FLAG["TEIJI_decision"])
                        {
                            FLAG["TEIJI_decision"] = false;
                            mainTextController.DisplayText("sec_TEIJI_noone");
                        }
                        break;

                    // Event4_1 is tested before Event4. Once Event4_1 is set, the partner stays
                    // the same but the C1 image is not drawn. With neither flag set, the usual
                    // partner applies.
                    case "WorkingRoom":
                        if (FLAG["PlaceInOneTimeOccur"])
                        {
                            FLAG["PlaceInOneTimeOccur"] = false;
                            imageManager.RemoveImage("BG1", 0);
                            imageManager.RemoveImage("BG2", 0);
                            imageManager.RemoveImage("C1", 0);
                            imageManager.PutImage("Images/Background/WorkingRoom_1", "BG1", 0, 0, 1, 1, 0.3f);
                            if (FLAG["Chap1_Section3_Event4_1"])
                            {
                                Debug.Log("はいってる？？？１");
                                partnerKAIWA = "komei";
                            }
                            else if (FLAG["Chap1_Section3_Event4"])
                            {
                                Debug.Log("はいってる？？？２");
                                imageManager.PutImage("Images/Character/komei/komei_1_1_1", "C1", 0, -5.5f, 3.2f, 2f, 0f);
                                partnerKAIWA = "komei";
                            }
                            else
                            {
                                partnerKAIWA = "nobuyori";
                            }
                            inventoryUI_KAIWA.UpdateUI(inventory, partnerKAIWA);
                            inventoryUI_IDOU.IDOU_EnableChange(inventory, "作業室", true);
                        }

                        // AllCharacterImageAppear runs first so that characters hidden earlier are
                        // visible during the introduction text.
                        if (FLAG["Chap1_Section3_WorkingRoom_FirstIn"])
                        {
                            FLAG["Chap1_Section3_WorkingRoom_FirstIn"] = false;
                            Instance.imageManager.AllCharacterImageAppear(0);
                            DeleteActionCommandButton();
                            ChangeState(gmState.During_HATSUGEN);
                            mainTextController.DisplayText("sec1300");
                        }
                        if (FLAG["CHOSA_decision"])
                        {
                            FLAG["CHOSA_decision"] = false;
                            switch (checkedCHOSAPoint)
                            {
                                case "WorkingRoom_check_1":
                                    mainTextController.DisplayText("sec_CHOSA_WorkingRoom_check_1_1");
                                    break;
                                case "WorkingRoom_check_2":
                                    mainTextController.DisplayText("sec_CHOSA_WorkingRoom_check_2_1");
                                    break;
                                case "WorkingRoom_check_3":
                                    mainTextController.DisplayText("sec_CHOSA_WorkingRoom_check_3_1");
                                    break;
                                case "WorkingRoom_check_4":
                                    mainTextController.DisplayText("sec_CHOSA_WorkingRoom_check_4_1");
                                    break;
                                case "WorkingRoom_check_5":
                                    mainTextController.DisplayText("sec_CHOSA_WorkingRoom_check_5_1");
                                    break;
                                case "WorkingRoom_check_6":
                                    mainTextController.DisplayText("sec_CHOSA_WorkingRoom_check_6_1");
                                    break;
                            }
                        }
                        // Calls StateExecuteMain once more before matching the pick, and matches
                        // topic index 1 here rather than 0.
                        if (FLAG["KAIWA_decision"])
                        {
                            FLAG["KAIWA_decision"] = false;
                            StateExecuteMain();
                            if (inventoryUI_KAIWA.targetIndex == 1)
                            {
                                mainTextController.DisplayText("sec_KAIWA_nobuyori_1_0");
                                inventory.data_KAIWA_list[inventoryUI_KAIWA.targetIndex].alread = true;
                            }
                        }
                        if (FLAG["TEIJI_decision"])
                        {
                            FLAG["TEIJI_decision"] = false;
                            if (partnerKAIWA == "nobuyori")
                            {
                                mainTextController.DisplayText("sec_TEIJI_noone");
                            }
                            // Question1 is a one-shot prompt: the next item presented answers it,
                            // with one item taking the _2_1 branch and any other taking _1_1, and
                            // the flag is cleared either way. Outside the prompt, one item leads
                            // to sec1900 and any other gets a standard reply.
                            if (partnerKAIWA == "komei")
                            {
                                if (FLAG["Chap1_Section3_Question1"])
                                {
                                    FLAG["Chap1_Section3_Question1"] = false;
                                    if (inventoryUI_TEIJI.targetName == "弁護士バッジ")
                                    {
                                        mainTextController.DisplayText("sec1307_2_1");
                                    }
                                    else
                                    {
                                        mainTextController.DisplayText("sec1307_1_1");
                                    }
                                }
                                else
                                {
                                    if (inventoryUI_TEIJI.targetName == "トレーディングカード")
                                    {
                                        mainTextController.DisplayText("sec1900");
                                    }
                                    else
                                    {
                                        mainTextController.DisplayText("sec_TEIJI_komei_1_1");
                                    }
                                }
                            }
                        }
                        break;
                    // Switches to the shop music and sets previousPlace to "Shop". The
                    // IDOU_BGMChange check uses that value after the next move.
                    case "Shop":
                        if (FLAG["PlaceInOneTimeOccur"])
                        {
                            FLAG["PlaceInOneTimeOccur"] = false;
                            imageManager.RemoveImage("BG1", 0);
                            imageManager.RemoveImage("BG2", 0);
                            imageManager.RemoveImage("C1", 0);
                            imageManager.PutImage("Images/Background/Shop", "BG1", 0, 0, 1, 1, 0.3f);
                            partnerKAIWA = "nobuyori";
                            inventoryUI_KAIWA.UpdateUI(inventory, partnerKAIWA);
                            inventoryUI_IDOU.IDOU_EnableChange(inventory, "購買", true);
                            soundManager.ChangeBgm("Sound/BGM/shopping",0,0,0,120,0);
                            Debug.Log("current場所がshop???" + currentPlace);
                            Debug.Log("previous場所がshop???" + currentPlace);
                            previousPlace = "Shop";
                        }

                        if (FLAG["Chap1_Section3_Shop_FirstIn"])
                        {
                            FLAG["Chap1_Section3_Shop_FirstIn"] = false;
                            DeleteActionCommandButton();
                            ChangeState(gmState.During_HATSUGEN);
                            mainTextController.DisplayText("sec1800");
                        }
                        if (FLAG["KAIWA_decision"])
                        {
                            FLAG["KAIWA_decision"] = false;
                            if (inventoryUI_KAIWA.targetIndex == 0)
                            {
                                mainTextController.DisplayText("sec_KAIWA_nobuyori_1_0");
                                inventory.data_KAIWA_list[inventoryUI_KAIWA.targetIndex].alread = true;
                            }
                        }
                        if (FLAG["TEIJI_decision"])
                        {
                            FLAG["TEIJI_decision"] = false;
                            mainTextController.DisplayText("sec_TEIJI_noone");
                        }
                        break;


                    // Only one topic name gets a conversation reply here, and an examine pick is
                    // cleared without any text.
                    case "Office":
                        if (FLAG["PlaceInOneTimeOccur"])
                        {
                            FLAG["PlaceInOneTimeOccur"] = false;
                            imageManager.RemoveImage("BG1", 0);
                            imageManager.RemoveImage("BG2", 0);
                            imageManager.RemoveImage("C1", 0);
                            imageManager.PutImage("Images/Background/Jimusyo_naka_chap1", "BG1", 0, 0, 1, 1, 0.3f);
                            partnerKAIWA = "nobuyori";
                            inventoryUI_KAIWA.UpdateUI(inventory, partnerKAIWA);
                            previousPlace = "Office";
                        }
                        if (FLAG["KAIWA_decision"])
                        {
                            FLAG["KAIWA_decision"] = false;
                            if(inventoryUI_KAIWA.targetName == "ひとりごと"){
                                mainTextController.DisplayText("sec_KAIWA_nobuyori_2_0");
                            }
                        }
                        if (FLAG["TEIJI_decision"])
                        {
                            FLAG["TEIJI_decision"] = false;
                            mainTextController.DisplayText("sec_TEIJI_noone");
                        }
                        if (FLAG["CHOSA_decision"])
                        {
                            FLAG["CHOSA_decision"] = false;

                        }
                        break;

                }
            }

            else if (FLAG["Chap1_Section4"])
            {
                // Runs in a single frame with no wait. It rebuilds the player buttons, shows the
                // utility window, calls ChangeSashiire(0, 1) and reloads the chapter scenario and
                // inventory into the existing inventory object. It then plays sec_houtei_123 with
                // no place active.
                if (FLAG["ChapterInOneTimeOccur"])
                {
                    FLAG["ChapterInOneTimeOccur"] = false;
                    CreatePlayerInterfaceCommandButton(playerInterfaceCommandList);
                    CreateUtilityWindow();
                    utilityUI.ChangeSashiire(0, 1);
                    mainTextController.ScenarioRead("Scenario/Chapter1/Section1");
                    inventory.InventoryRead("Inventory/Inventory_Chapter1");
                    ChangeState(gmState.During_HATSUGEN);
                    mainTextController.DisplayText("sec_houtei_123");
                    currentPlace = "";
                }
                // Awake never added the Chap1_Section5 key, so assigning it through the indexer
                // adds it.
                if (FLAG["ChapEnd"])
                {
                    FLAG["ChapEnd"] = false;
                    FLAG["Chap1_Section4"] = false;
                    FLAG["Chap1_Section5"] = true;
                }

                StateExecuteMain();
                // While Question1 is pending, the presented item's index decides the answer: index
                // 7 gives _2_1 and any other index gives _1_1. A second StateExecuteMain call runs
                // first, in the same frame.
                if (FLAG["TEIJI_decision"])
                {
                    FLAG["TEIJI_decision"] = false;
                    StateExecuteMain();
                    if (FLAG["Chap1_Section4_Question1"])
                    {
                        FLAG["Chap1_Section4_Question1"] = false;
                        if (inventoryUI_TEIJI.targetIndex == 7)
                        {
                            mainTextController.DisplayText("sec_houtei_123_2_1");
                        }
                        else
                        {
                            mainTextController.DisplayText("sec_houtei_123_1_1");
                        }
                    }
                }
                // During_JINMON raises this flag when its question button is pressed. A follow-up
                // text is shown only when currentKoma names the matching questioning block.
                if (FLAG["SHITSUMON_decision"])
                {
                    FLAG["SHITSUMON_decision"] = false;
                    if (currentKoma == "sec_jinmon_1")
                    {
                        mainTextController.DisplayText("sec_jinmon_1_1");
                    }
                }
            }
        }


        //大元の稼働部分
        //GMのステートごとの実行内容
        public void StateExecuteMain()
        {
            // Called from Update at least once per frame and handles the current state on each
            // call. A state's entry block runs once after ChangeState, after which the state polls
            // its buttons, mouse and panel flags. The utility window's visibility is reset from
            // ForbidUtilityWindow at the start of every call.
            if (FLAG["ForbidUtilityWindow"])
            {
                utilityWindow.SetActive(false);
            }
            else
            {
                utilityWindow.SetActive(true);
            }

            // A scroll up opens the backlog unless a backlog or the title is already active or the
            // item window is open. previousState keeps where the backlog returns to. currentState
            // has already changed, so the switch below handles Window_Backlog in this same call.
            mousewheel = Input.mouseScrollDelta.y;
            if (mousewheel > 0 && !FLAG["During_Backlog"] && !FLAG["During_Title"] && currentState != gmState.Window_TEIJI)
            {
                previousState = currentState;
                ChangeState(gmState.Window_Backlog);
            }
            switch (currentState)
            {
                // Entry shows the dialogue window, raises FLAG["During_HATSUGEN"] and drops any
                // pending button index. After that, only the player interface buttons are acted on
                // in this state.
                case gmState.During_HATSUGEN:
                    if (stateEnter)
                    {
                        dialogueWindow.SetActive(true);
                        stateEnter = false;
                        FLAG["During_HATSUGEN"] = true;
                        commandIndex = -1;
                        commandIndex2 = -1;
                    }
                    if (commandIndex2 != -1)
                    {
                        // The index follows playerInterfaceCommandList: 0 opens save/load, 1
                        // hides, 2 opens options. Each case sets its FLAG and stores the current
                        // state so the window can come back to it.
                        switch (playerInterfaceCommandList[commandIndex2])
                        {
                            case Command.Open_HIDE:
                                FLAG["Open_HIDE"] = true;
                                previousState = currentState;
                                ChangeState(gmState.During_HIDE);
                                break;
                            case Command.Open_SAVE:
                                FLAG["During_Save"] = true;
                                previousState = currentState;
                                ChangeState(gmState.Window_SAVE);
                                break;
                            case Command.Open_OPTION:
                                FLAG["During_Option"] = true;
                                previousState = currentState;
                                ChangeState(gmState.Window_OPTION);
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                // Stores previousState in prepreviousState and lowers During_HATSUGEN. It rebuilds
                // the item button row and shows the choice panel. SENTAKU_display_delay fills that
                // panel 0.3 seconds later.
                case gmState.During_SENTAKU:
                    if (stateEnter)
                    {
                        stateEnter = false;
                        prepreviousState = previousState;
                        FLAG["During_HATSUGEN"] = false;
                        FLAG["During_SENTAKU"] = true;
                        DeleteActionCommandButton2();
                        CreateActionCommandButton2(commandList2);
                        inventoryUI_SENTAKU.SENTAKU_Panel.SetActive(true);
                        Invoke("SENTAKU_display_delay", 0.3f);
                        commandIndex = -1;
                        commandIndex2 = -1;
                    }
                    // Set when Window_TEIJI is cancelled. That return assigns currentState without
                    // ChangeState, so the entry block above is skipped and the item button is
                    // rebuilt here instead.
                    if (FLAG_TEIJI_to_SENTAKU)
                    {
                        FLAG_TEIJI_to_SENTAKU = false;
                        DeleteActionCommandButton2();
                        CreateActionCommandButton2(commandList2);
                        commandIndex = -1;
                        commandIndex2 = -1;
                    }

                    // commandIndex is read against commandList2, whose only entry is Open_TEIJI.
                    // Pressing the item button, index 0, therefore opens Window_TEIJI and records
                    // that it came from SENTAKU.
                    if (commandIndex != -1 && commandList2[commandIndex] == Command.Open_TEIJI)
                    {
                        FLAG_TEIJI_from_SENTAKU = true;
                        previousState = currentState;
                        ChangeState(gmState.Window_TEIJI);
                    }
                    if (commandIndex2 != -1)
                    {
                        switch (playerInterfaceCommandList[commandIndex2])
                        {
                            case Command.Open_HIDE:
                                FLAG["Open_HIDE"] = true;
                                previousState = currentState;
                                ChangeState(gmState.During_HIDE);
                                break;
                            case Command.Open_SAVE:
                                FLAG["During_Save"] = true;
                                previousState = currentState;
                                ChangeState(gmState.Window_SAVE);
                                break;
                            case Command.Open_OPTION:
                                FLAG["During_Option"] = true;
                                previousState = currentState;
                                ChangeState(gmState.Window_OPTION);
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                // The entry stays pending, with stateEnter still true, until mainTextController
                // reports FLAG_TextDisplayEnd. The item button appears only after that.
                case gmState.During_SYOKO:
                    if (stateEnter)
                    {
                        if (mainTextController.FLAG_TextDisplayEnd)
                        {
                            stateEnter = false;
                            FLAG["During_HATSUGEN"] = false;
                            FLAG["During_SYOKO"] = true;
                            DeleteActionCommandButton2();
                            CreateActionCommandButton2(commandList2);
                            commandIndex = -1;
                            commandIndex2 = -1;
                        }
                    }
                    if (FLAG_TEIJI_to_SYOKO)
                    {
                        FLAG_TEIJI_to_SYOKO = false;
                        DeleteActionCommandButton2();
                        CreateActionCommandButton2(commandList2);
                        commandIndex = -1;
                        commandIndex2 = -1;
                    }
                    if (commandIndex != -1 && commandList2[commandIndex] == Command.Open_TEIJI)
                    {
                        FLAG_TEIJI_from_SYOKO = true;
                        previousState = currentState;
                        ChangeState(gmState.Window_TEIJI);
                    }
                    if (commandIndex2 != -1)
                    {
                        switch (playerInterfaceCommandList[commandIndex2])
                        {
                            case Command.Open_HIDE:
                                FLAG["Open_HIDE"] = true;
                                previousState = currentState;
                                ChangeState(gmState.During_HIDE);
                                break;
                            case Command.Open_SAVE:
                                FLAG["During_Save"] = true;
                                previousState = currentState;
                                ChangeState(gmState.Window_SAVE);
                                break;
                            case Command.Open_OPTION:
                                FLAG["During_Option"] = true;
                                previousState = currentState;
                                ChangeState(gmState.Window_OPTION);
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                // Entry shows the dialogue window, builds the IDOU/CHOSA/KAIWA/TEIJI row and
                // clears both indexes. With no press pending, the case exits immediately. Player
                // interface presses reset their own index here. Action presses delete the action
                // row instead, so coming back to Window_Default builds it again.
                case gmState.Window_Default:
                    if (stateEnter)
                    {
                        stateEnter = false;
                        dialogueWindow.SetActive(true);
                        CreateActionCommandButton(commandList);
                        utilityWindow.SetActive(true);
                        commandIndex = -1;
                        commandIndex2 = -1;
                    }
                    if (commandIndex == -1 && commandIndex2 == -1)
                    {
                        break;
                    }
                    if (commandIndex2 != -1)
                    {
                        switch (playerInterfaceCommandList[commandIndex2])
                        {
                            case Command.Open_HIDE:
                                FLAG["Open_HIDE"] = true;
                                previousState = currentState;
                                ChangeState(gmState.During_HIDE);
                                commandIndex2 = -1;
                                break;
                            case Command.Open_SAVE:
                                FLAG["During_Save"] = true;
                                previousState = currentState;
                                ChangeState(gmState.Window_SAVE);
                                commandIndex2 = -1;
                                break;
                            case Command.Open_OPTION:
                                FLAG["During_Option"] = true;
                                previousState = currentState;
                                ChangeState(gmState.Window_OPTION);
                                commandIndex2 = -1;
                                break;
                            default:
                                break;
                        }
                    }
                    if (commandIndex != -1)
                    {
                        switch (commandList[commandIndex])
                        {
                            case Command.Open_TEIJI:
                                previousState = currentState;
                                ChangeState(gmState.Window_TEIJI);
                                DeleteActionCommandButton();
                                break;
                            // While IDOU_restrict_1 is set, a move press only raises
                            // IDOU_restrict_2. commandIndex stays set, so this repeats on each
                            // pass until Update shows the refusal text and enters During_HATSUGEN,
                            // whose entry clears the index.
                            case Command.Open_IDOU:
                                if (FLAG["IDOU_restrict_1"])
                                {
                                    FLAG["IDOU_restrict_2"] = true;
                                }
                                else
                                {
                                    previousState = currentState;
                                    ChangeState(gmState.Window_IDOU);
                                    DeleteActionCommandButton();
                                }
                                break;
                            case Command.Open_KAIWA:
                                previousState = currentState;
                                ChangeState(gmState.Window_KAIWA);
                                DeleteActionCommandButton();
                                break;
                            case Command.Open_CHOSA:
                                previousState = currentState;
                                ChangeState(gmState.Window_CHOSA);
                                DeleteActionCommandButton();
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                // Both exits restore previousState by direct assignment and leave stateEnter
                // false, so the interrupted state resumes without rerunning its entry block.
                // Afterwards previousState reads Window_Backlog. Only the panel's cancel button
                // also sets backlogUI.FLAG_Backlog_to_PreviousState.
                case gmState.Window_Backlog:
                    if (stateEnter)
                    {
                        stateEnter = false;
                        FLAG["During_Backlog"] = true;
                        backlogUI.Backlog_Panel.SetActive(true);
                        backlogUI.BacklogDisplay();
                    }
                    if (Input.GetMouseButtonDown(1))
                    {
                        backlogUI.Backlog_Panel.SetActive(false);
                        mousewheel = -1;
                        FLAG["During_Backlog"] = false;
                        currentState = previousState;
                        previousState = gmState.Window_Backlog;
                    }
                    if (backlogUI.pb_Cancel)
                    {
                        backlogUI.Backlog_Panel.SetActive(false);
                        mousewheel = -1;
                        FLAG["During_Backlog"] = false;
                        backlogUI.FLAG_Backlog_to_PreviousState = true;
                        currentState = previousState;
                        previousState = gmState.Window_Backlog;
                    }
                    break;
                // Entry hides the player interface holder and fills the move panel from the
                // inventory. A right click or the panel's cancel returns to Window_Default without
                // moving.
                case gmState.Window_IDOU:
                    if (stateEnter)
                    {
                        stateEnter = false;
                        playerInterfaceHolder.SetActive(false);
                        inventoryUI_IDOU.IDOU_Panel.SetActive(true);
                        inventoryUI_IDOU.UpdateUI(inventory);
                    }
                    if (Input.GetMouseButtonDown(1) || inventoryUI_IDOU.pb_Cancel)
                    {
                        inventoryUI_IDOU.IDOU_InitializationAll();
                        inventoryUI_IDOU.IDOU_Panel.SetActive(false);
                        playerInterfaceHolder.SetActive(true);
                        previousState = currentState;
                        ChangeState(gmState.Window_Default);
                    }
                    // A decision while targetLabel is "noselect" is ignored and the window stays
                    // open. Otherwise the label becomes currentPlace and previousPlace keeps the
                    // old place. PlaceInOneTimeOccur and IDOU_BGMChange make Update set up the new
                    // place and check the music. Labels must match the place names in Update's
                    // switch, such as "Shop".
                    if (inventoryUI_IDOU.pb_Decision)
                    {
                        if (inventoryUI_IDOU.targetLabel == "noselect")
                        {
                            break;
                        }
                        FLAG["PlaceInOneTimeOccur"] = true;
                        FLAG["IDOU_BGMChange"] = true;
                        previousPlace = currentPlace;
                        currentPlace = inventoryUI_IDOU.targetLabel;
                        inventoryUI_IDOU.IDOU_InitializationAll();
                        inventoryUI_IDOU.IDOU_Panel.SetActive(false);
                        Instance.imageManager.AllCharacterImageRemove(0);
                        playerInterfaceHolder.SetActive(true);
                        previousState = currentState;
                        ChangeState(gmState.Window_Default);
                    }
                    break;
                // Entry hides the dialogue window, the player interface and the character images,
                // then starts the investigation for currentPlace. Cancelling undoes these steps
                // and calls FinishCHOSA. When CHOSA_decision is raised, the panel closes and
                // During_HATSUGEN starts. The flag itself is left for the place handler in Update,
                // which clears it and chooses text from checkedCHOSAPoint.
                case gmState.Window_CHOSA:
                    if (stateEnter)
                    {
                        stateEnter = false;
                        uI_CHOSA.CHOSA_Panel.SetActive(true);
                        dialogueWindow.SetActive(false);
                        playerInterfaceHolder.SetActive(false);
                        Instance.imageManager.AllCharacterImageHide(0);
                        uI_CHOSA.BeginCHOSA(inventory, currentPlace);
                    }
                    if (Input.GetMouseButtonDown(1) | uI_CHOSA.pb_Cancel)
                    {
                        FLAG["CHOSA_NotOverYet"] = false;
                        Instance.imageManager.AllCharacterImageAppear(0);
                        uI_CHOSA.CHOSA_Panel.SetActive(false);
                        playerInterfaceHolder.SetActive(true);
                        uI_CHOSA.FinishCHOSA(currentPlace);
                        previousState = currentState;
                        ChangeState(gmState.Window_Default);
                    }
                    if (FLAG["CHOSA_decision"])
                    {
                        soundManager.SEPlay("Sound/SE/SE_decision1");
                        Instance.imageManager.AllCharacterImageAppear(0);
                        uI_CHOSA.CHOSA_Panel.SetActive(false);
                        playerInterfaceHolder.SetActive(true);
                        previousState = currentState;
                        ChangeState(gmState.During_HATSUGEN);
                    }
                    break;

                // Entry hides the utility window and fills the item panel from the current
                // inventory.
                case gmState.Window_TEIJI:
                    if (stateEnter)
                    {
                        stateEnter = false;
                        utilityWindow.SetActive(false);
                        inventoryUI_TEIJI.TEIJI_Panel.SetActive(true);
                        inventoryUI_TEIJI.UpdateUI(inventory);
                    }
                    // Cancelling returns to whichever mode opened the window. With no origin flag
                    // it goes to Window_Default. From SENTAKU or SYOKO it assigns the state
                    // directly and sets a to_ flag so that mode rebuilds its button. From JINMON
                    // it uses ChangeState, so the JINMON entry runs again and rebuilds its row.
                    if (Input.GetMouseButtonDown(1) | inventoryUI_TEIJI.pb_Cancel)
                    {
                        utilityWindow.SetActive(true);
                        inventoryUI_TEIJI.TEIJI_Panel.SetActive(false);
                        if (!FLAG_TEIJI_from_SENTAKU && !FLAG_TEIJI_from_SYOKO && !FLAG_TEIJI_from_JINMON)
                        {
                            previousState = currentState;
                            ChangeState(gmState.Window_Default);
                        }
                        if (FLAG_TEIJI_from_SENTAKU)
                        {
                            FLAG_TEIJI_from_SENTAKU = false;
                            FLAG_TEIJI_to_SENTAKU = true;
                            previousState = currentState;
                            currentState = gmState.During_SENTAKU;
                        }
                        if (FLAG_TEIJI_from_SYOKO)
                        {

                            FLAG_TEIJI_from_SYOKO = false;
                            FLAG_TEIJI_to_SYOKO = true;
                            previousState = currentState;
                            currentState = gmState.During_SYOKO;
                        }
                        if (FLAG_TEIJI_from_JINMON)
                        {
                            FLAG_TEIJI_from_JINMON = false;
                            ChangeState(gmState.During_JINMON);
                        }
                    }
                    // A decision raises FLAG["TEIJI_decision"] for Update and moves to
                    // During_HATSUGEN, except when the window came from SENTAKU, where this method
                    // ignores a decision. When the window came from SYOKO or JINMON, the next
                    // block also runs in the same pass, clears the origin flags and removes the
                    // second button row.
                    if (inventoryUI_TEIJI.pb_Decision && !FLAG_TEIJI_from_SENTAKU)
                    {
                        FLAG["TEIJI_decision"] = true;
                        utilityWindow.SetActive(true);
                        inventoryUI_TEIJI.TEIJI_Panel.SetActive(false);
                        previousState = currentState;
                        ChangeState(gmState.During_HATSUGEN);
                    }
                    if (inventoryUI_TEIJI.pb_Decision && (FLAG_TEIJI_from_SYOKO || FLAG_TEIJI_from_JINMON))
                    {
                        FLAG_TEIJI_from_SYOKO = false;
                        FLAG_TEIJI_from_JINMON = false;
                        FLAG["TEIJI_decision"] = true;
                        utilityWindow.SetActive(true);
                        inventoryUI_TEIJI.TEIJI_Panel.SetActive(false);
                        DeleteActionCommandButton2();
                        previousState = currentState;
                        ChangeState(gmState.During_HATSUGEN);
                    }
                    break;

                // Entry hides the dialogue window and removes the player interface buttons, and
                // each exit (right click, cancel or decision) rebuilds them. A decision leaves
                // FLAG["KAIWA_decision"] set for the place handler in Update and moves to
                // During_HATSUGEN.
                case gmState.Window_KAIWA:
                    if (stateEnter)
                    {
                        stateEnter = false;
                        dialogueWindow.SetActive(false);
                        DeletePlayerInterfaceCommandButton();
                        inventoryUI_KAIWA.KAIWA_Panel.SetActive(true);
                        inventoryUI_KAIWA.UpdateUI(inventory, partnerKAIWA);
                    }
                    if (commandIndex2 != -1)
                    {
                        switch (playerInterfaceCommandList[commandIndex2])
                        {
                            case Command.Open_HIDE:
                                FLAG["Open_HIDE"] = true;
                                previousState = currentState;
                                ChangeState(gmState.During_HIDE);
                                commandIndex2 = -1;
                                break;
                            case Command.Open_SAVE:
                                FLAG["During_Save"] = true;
                                previousState = currentState;
                                ChangeState(gmState.Window_SAVE);
                                commandIndex2 = -1;
                                break;
                            case Command.Open_OPTION:
                                FLAG["During_Option"] = true;
                                previousState = currentState;
                                ChangeState(gmState.Window_OPTION);
                                commandIndex2 = -1;
                                break;
                            default:
                                break;
                        }
                    }
                    if (Input.GetMouseButtonDown(1))
                    {
                        inventoryUI_KAIWA.KAIWA_Panel.SetActive(false);
                        CreatePlayerInterfaceCommandButton(playerInterfaceCommandList);
                        previousState = currentState;
                        ChangeState(gmState.Window_Default);
                    }
                    if (inventoryUI_KAIWA.pb_Cancel)
                    {
                        inventoryUI_KAIWA.KAIWA_Panel.SetActive(false);
                        CreatePlayerInterfaceCommandButton(playerInterfaceCommandList);
                        previousState = currentState;
                        ChangeState(gmState.Window_Default);
                    }
                    if (FLAG["KAIWA_decision"])
                    {
                        inventoryUI_KAIWA.KAIWA_Panel.SetActive(false);
                        CreatePlayerInterfaceCommandButton(playerInterfaceCommandList);
                        previousState = currentState;
                        ChangeState(gmState.During_HATSUGEN);
                    }
                    break;
                // Entry hides windows and buttons according to previousState and returns from
                // StateExecuteMain immediately, so the right-click check waits for the next call.
                // For an origin not listed, such as During_JINMON, nothing is hidden.
                case gmState.During_HIDE:
                    if (stateEnter)
                    {
                        stateEnter = false;
                        switch (previousState)
                        {
                            case gmState.Window_Default:
                                dialogueWindow.SetActive(false);
                                utilityWindow.SetActive(false);
                                DeleteActionCommandButton();
                                DeletePlayerInterfaceCommandButton();
                                return;
                            case gmState.During_HATSUGEN:
                                dialogueWindow.SetActive(false);
                                utilityWindow.SetActive(false);
                                DeletePlayerInterfaceCommandButton();
                                return;
                            case gmState.During_SENTAKU:
                                dialogueWindow.SetActive(false);
                                utilityWindow.SetActive(false);
                                DeleteActionCommandButton2();
                                DeletePlayerInterfaceCommandButton();
                                inventoryUI_SENTAKU.SENTAKU_Panel.SetActive(false);
                                return;
                            case gmState.During_SYOKO:
                                dialogueWindow.SetActive(false);
                                utilityWindow.SetActive(false);
                                DeleteActionCommandButton2();
                                DeletePlayerInterfaceCommandButton();
                                return;
                            default:
                                break;
                        }
                    }
                    // A right click rebuilds what the entry removed and switches back through
                    // ChangeState, so the origin's entry block runs again as well. The utility
                    // window reappears only when ForbidUtilityWindow is clear. During_MOVIE and
                    // any unlisted origin simply switch back.
                    if (Input.GetMouseButtonDown(1))
                    {
                        FLAG["Open_HIDE"] = false;
                        switch (previousState)
                        {
                            case gmState.Window_Default:
                                {
                                    dialogueWindow.SetActive(true);
                                    if (!FLAG["ForbidUtilityWindow"])
                                    {
                                        utilityWindow.SetActive(true);
                                    }
                                    CreateActionCommandButton(commandList);
                                    CreatePlayerInterfaceCommandButton(playerInterfaceCommandList);
                                    ChangeState(gmState.Window_Default);
                                    break;
                                }
                            case gmState.During_HATSUGEN:
                                {
                                    dialogueWindow.SetActive(true);
                                    CreatePlayerInterfaceCommandButton(playerInterfaceCommandList);
                                    if (!FLAG["ForbidUtilityWindow"])
                                    {
                                        utilityWindow.SetActive(true);
                                    }
                                    ChangeState(gmState.During_HATSUGEN);
                                    break;
                                }
                            case gmState.During_SENTAKU:
                                {
                                    dialogueWindow.SetActive(true);
                                    CreatePlayerInterfaceCommandButton(playerInterfaceCommandList);
                                    if (!FLAG["ForbidUtilityWindow"])
                                    {
                                        utilityWindow.SetActive(true);
                                    }
                                    CreateActionCommandButton2(commandList2);
                                    inventoryUI_SENTAKU.SENTAKU_Panel.SetActive(true);
                                    ChangeState(gmState.During_SENTAKU);
                                    break;
                                }
                            case gmState.During_SYOKO:
                                {
                                    dialogueWindow.SetActive(true);
                                    if (!FLAG["ForbidUtilityWindow"])
                                    {
                                        utilityWindow.SetActive(true);
                                    }
                                    CreateActionCommandButton2(commandList2);
                                    CreatePlayerInterfaceCommandButton(playerInterfaceCommandList);
                                    ChangeState(gmState.During_SYOKO);
                                    break;
                                }
                            case gmState.During_MOVIE:
                            default:
                                ChangeState(previousState);
                                break;
                        }
                    }
                    break;

                // Hides the same elements as During_HIDE, chosen by previousState. This case has
                // no exit of its own, so leaving this state needs a ChangeState call from outside
                // it.
                case gmState.During_STILL:
                    if (stateEnter)
                    {
                        stateEnter = false;
                        switch (previousState)
                        {
                            case gmState.Window_Default:
                                dialogueWindow.SetActive(false);
                                utilityWindow.SetActive(false);
                                DeleteActionCommandButton();
                                DeletePlayerInterfaceCommandButton();
                                break;
                            case gmState.During_HATSUGEN:
                                dialogueWindow.SetActive(false);
                                utilityWindow.SetActive(false);
                                DeletePlayerInterfaceCommandButton();
                                break;
                            case gmState.During_SENTAKU:
                                dialogueWindow.SetActive(false);
                                utilityWindow.SetActive(false);
                                DeleteActionCommandButton2();
                                DeletePlayerInterfaceCommandButton();
                                inventoryUI_SENTAKU.SENTAKU_Panel.SetActive(false);
                                break;
                            case gmState.During_SYOKO:
                                dialogueWindow.SetActive(false);
                                utilityWindow.SetActive(false);
                                DeleteActionCommandButton2();
                                DeletePlayerInterfaceCommandButton();
                                break;
                        }
                    }
                    break;

                // prepreviousState keeps the state that opened the window. previousState is
                // overwritten with Window_SAVE on exit, and it also changes if a backlog is opened
                // from here.
                case gmState.Window_SAVE:
                    if (stateEnter)
                    {
                        stateEnter = false;
                        FLAG["During_Save"] = true;
                        prepreviousState = previousState;
                        saveLoadRead.UpdateUI();
                        saveLoadRead.SAVELOAD_Panel.SetActive(true);
                    }
                    // On the title screen the state is left as it is and only the title panel
                    // returns. Otherwise play goes back to the state stored on entry. Closing with
                    // the cancel button, rather than a right click, also raises During_Save_1.
                    if (Input.GetMouseButtonDown(1) || saveLoadRead.pb_Cancel)
                    {
                        FLAG["During_Save"] = false;
                        saveLoadRead.DeleteSaveButton();
                        saveLoadRead.SAVELOAD_Panel.SetActive(false);
                        commandIndex = -1;
                        commandIndex2 = -1;
                        if (FLAG["During_Title"])
                        {
                            titlePanel.SetActive(true);
                            Debug.Log("タイトル復活？");
                        }
                        else
                        {
                            previousState = gmState.Window_SAVE;
                            ChangeState(prepreviousState);
                            FLAG["During_Save"] = false;
                            if (saveLoadRead.pb_Cancel)
                            {
                                FLAG["During_Save_1"] = true;
                            }
                        }
                    }
                    // A negative targetIndex means no slot has been chosen. Slot 3, for example,
                    // uses "Savedata/Savedata3.txt". SaveDataBlancCheck reports an empty file
                    // through FLAG["Blank_savedata"], which this block clears after showing the
                    // message.
                    if (saveLoadRead.pb_LOAD_Decision)
                    {
                        if (saveLoadRead.targetIndex < 0)
                        {
                            saveLoadRead.descText.text = "セーブデータが選択されてません。";
                        }
                        else
                        {
                            saveLoadRead.SaveDataBlancCheck("Savedata/Savedata" + saveLoadRead.targetIndex.ToString() + ".txt");
                            if (FLAG["Blank_savedata"])
                            {
                                saveLoadRead.descText.text = "空のデータです。読み込みできません。";
                                FLAG["Blank_savedata"] = false;
                            }
                            else
                            {
                                // Stops the music, removes all images and the title buttons, and
                                // rebuilds the player interface before SaveDataRead.
                                // ChangeState(currentState) keeps whatever state currentState
                                // holds after the read and raises stateEnter so that state's entry
                                // block runs. When that state is During_HATSUGEN, the action row
                                // is also removed.
                                FLAG["During_Save"] = false;
                                soundManager.StopBgm(0);
                                saveLoadRead.DeleteSaveButton();
                                imageManager.AllImageRemove(0);
                                CreatePlayerInterfaceCommandButton(playerInterfaceCommandList);
                                saveLoadRead.SAVELOAD_Panel.SetActive(false);
                                DeleteTitleButton();
                                saveLoadRead.SaveDataRead("Savedata/Savedata" + saveLoadRead.targetIndex.ToString() + ".txt");
                                previousState = gmState.Window_SAVE;
                                ChangeState(currentState);
                                if (currentState == gmState.During_HATSUGEN)
                                {
                                    DeleteActionCommandButton();
                                }
                            }
                        }
                    }
                    // Saving is refused on the title screen and when no slot is chosen; break
                    // leaves the window open showing the message. A successful write closes the
                    // window, returns to the state stored on entry and raises During_Save_1.
                    if (saveLoadRead.pb_SAVE_Decision)
                    {
                        if (FLAG["During_Title"])
                        {
                            saveLoadRead.descText.text = "タイトル画面なのでセーブはできません。";
                            break;
                        }
                        if (saveLoadRead.targetIndex < 0)
                        {
                            saveLoadRead.descText.text = "セーブデータが選択されてません。";
                            break;
                        }
                        saveLoadRead.DeleteSaveButton();
                        saveLoadRead.SAVELOAD_Panel.SetActive(false);
                        saveLoadRead.SaveDataWrite("Savedata/Savedata" + saveLoadRead.targetIndex.ToString() + ".txt");
                        previousState = gmState.Window_SAVE;
                        ChangeState(prepreviousState);
                        FLAG["During_Save"] = false;
                        FLAG["During_Save_1"] = true;
                    }
                    break;
                // Mirrors Window_SAVE. The entry stores the opener in prepreviousState, and every
                // close writes system data through SystemDataWrite. Outside the title, closing
                // returns to the opener and raises During_Option_1 when the cancel button was
                // used.
                case gmState.Window_OPTION:
                    if (stateEnter)
                    {
                        stateEnter = false;
                        FLAG["During_Option"] = true;
                        prepreviousState = previousState;
                        uI_OPTION.OPTION_Panel.SetActive(true);
                    }

                    if (Input.GetMouseButtonDown(1) || uI_OPTION.pb_Cancel)
                    {
                        FLAG["During_Option"] = false;
                        uI_OPTION.OPTION_Panel.SetActive(false);
                        saveLoadRead.SystemDataWrite();
                        commandIndex = -1;
                        commandIndex2 = -1;
                        if (!FLAG["During_Title"])
                        {
                            previousState = gmState.Window_OPTION;
                            ChangeState(prepreviousState);
                            if (uI_OPTION.pb_Cancel)
                            {
                                FLAG["During_Option_1"] = true;
                            }
                        }
                    }
                    break;
                // Sets previousState to During_JINMON itself, so a During_HIDE opened by the HIDE
                // button below returns here. Entry lowers During_HATSUGEN and builds the
                // SHITSUMON/TEIJI row.
                case gmState.During_JINMON:
                    if (stateEnter)
                    {
                        stateEnter = false;
                        previousState = currentState;
                        FLAG["During_HATSUGEN"] = false;
                        FLAG["During_JINMON"] = true;
                        DeleteActionCommandButton2();
                        CreateActionCommandButton3(commandList3);
                        commandIndex = -1;
                    }
                    // commandIndex maps into commandList3. Index 0 raises SHITSUMON_decision for
                    // Update and returns to text, and index 1 opens the item window marked as
                    // coming from JINMON. Of the player buttons, only HIDE is acted on in this
                    // state.
                    if (commandIndex != -1)
                    {
                        switch (commandList3[commandIndex])
                        {
                            case Command.Open_TEIJI:
                                FLAG_TEIJI_from_JINMON = true;
                                FLAG["During_JINMON"] = false;
                                ChangeState(gmState.Window_TEIJI);
                                break;
                            case Command.SHITSUMON:
                                FLAG["SHITSUMON_decision"] = true;
                                commandIndex = -1;
                                DeleteActionCommandButton2();
                                ChangeState(gmState.During_HATSUGEN);
                                break;
                        }
                    }
                    if (commandIndex2 != -1)
                    {
                        if (playerInterfaceCommandList[commandIndex2] == Command.Open_HIDE)
                        {
                            FLAG["Open_HIDE"] = true;
                            ChangeState(gmState.During_HIDE);
                        }
                    }
                    break;
                // Entry shows the credit panel and clears commandIndexT. A right click or the
                // option panel's cancel flag hides the panel, but this case does not change the
                // state.
                case gmState.Window_CREDIT:
                    if (stateEnter)
                    {
                        stateEnter = false;
                        credit_Panel.SetActive(true);
                        commandIndexT = -1;
                    }

                    if (Input.GetMouseButtonDown(1) || uI_OPTION.pb_Cancel)
                    {
                        credit_Panel.SetActive(false);
                    }
                    break;
                default:
                    break;
            }
        }



        /// <summary>
        /// Coroutine that waits displayTime in 11 equal steps and logs each one. For example, 2.2
        /// seconds gives eleven waits of 0.2 seconds.
        /// </summary>
        IEnumerator waitTime(float displayTime)
        {
            for (int i = 0; i < 11; i++)
            {
                Debug.Log("時間待ちしてる？");
                yield return new WaitForSeconds(displayTime / 11);
            }

        }

        //Invokeで実行する系
        private void SENTAKU_display_delay()
        {
            // Invoked 0.3 seconds after During_SENTAKU starts, so the choice panel is filled from
            // the inventory after it has been activated.
            inventoryUI_SENTAKU.UpdateUI(inventory);
        }



        //指定時間後の1フレーム目のみで実行する動作を記述
        private void OnlyWaitingTimeFunc()
        {
            // Target of Invoke("OnlyWaitingTimeFunc", t). It only raises the flag; the Update
            // branch that scheduled the call sees it on its next pass and clears it, so each wait
            // triggers its delayed step once. Invoke finds the method by its name string, so
            // renaming it stops every delayed step.
            FLAG["OnlyWaitingTime"] = true;
        }
    }
}
