/*
 * Drives a novel-game dialogue window. ScenarioRead loads a text resource into the koma
 * dictionary, mapping each key to a space-separated string of & commands. DisplayText runs one
 * koma's commands at once, collecting its sentences, image packets and next-koma target.
 * LateUpdate then reveals those sentences one advance at a time, places images whose order matches
 * the advance count, and plays any pending video. On the last sentence it opens the next koma or
 * hands control back to GameManager through a state or place change, while FixedUpdate types the
 * visible text one character at a time. ScenarioRead must fill koma before DisplayText is called
 * with any of its keys.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace NovelGame
{
    /// <summary>
    /// Reacts to input only while GameManager's During_HATSUGEN or During_JINMON flag is set; the
    /// flags and fields below carry state between DisplayText, LateUpdate and FixedUpdate across
    /// frames.
    /// </summary>
    public class MainTextController : MonoBehaviour
    {
        [SerializeField]
        private TextAsset _textFile;
        public TextMeshProUGUI _mainTextObject;
        [SerializeField]
        private TextMeshProUGUI _characterTextObject;

        /// <summary>
        /// Set by DisplayText when the koma has at least one sentence; LateUpdate consumes and
        /// clears it to show the first sentence.
        /// </summary>
        public bool FLAG_FirstDialogueRead;
        /// <summary>
        /// Set when a koma has no sentences, or when the last sentence leads to changeplace or
        /// not_changeplace; LateUpdate then acts on nextKoma and clears it.
        /// </summary>
        public bool FLAG_NothingText;
        /// <summary>
        /// Cleared on each advance and on the first sentence; set by FixedUpdate once every
        /// character of textBuffer is visible.
        /// </summary>
        public bool FLAG_TextDisplayEnd;
        /// <summary>
        /// Stays true until the video manager reports the end; the one-time flag below makes
        /// LateUpdate hide the windows and start playback on the first frame only.
        /// </summary>
        public bool FLAG_VideoInterrupt;
        public bool FLAG_VideoInterruptOneTimeOccur;
        /// <summary>
        /// Threshold _time must reach before one more character is revealed; with MESSAGE_SPEED 25,
        /// a character appears every 4 fixed steps.
        /// </summary>
        float _feedTime = 100.0f;
        /// <summary>
        /// These color parts persist across komas until a later &amp;lettercolor changes them, and
        /// are applied to both text objects when a koma's first sentence appears.
        /// </summary>
        float lettercolor_R = 1f;
        float lettercolor_G = 1f;
        float lettercolor_B = 1f;
        float lettercolor_A = 1f;
        /// <summary>
        /// Characters FixedUpdate has made visible so far; DisplayText resets it to 0.
        /// </summary>
        int _displayedSentenceLength;
        /// <summary>
        /// Advances made in the current koma, which is also the index of the latest sentence shown
        /// and the value matched against each image packet's order.
        /// </summary>
        int _mouseButtonCount;
        List<string> mainTextOfDialogue = new List<string>();
        /// <summary>
        /// Set by &amp;m to either a koma key or one of the words end, still, changeplace,
        /// not_changeplace, choice or syoko, which LateUpdate handles itself.
        /// </summary>
        string nextKoma = "";
        public string previous_koma_key = "";
        float _time;
        float _timeDelta;
        /// <summary>
        /// All sentences revealed so far in the current koma, joined; FixedUpdate types from it.
        /// </summary>
        string textBuffer = "";
        /// <summary>
        /// Only &amp;c changes this, so a koma without &amp;c keeps the previous speaker name.
        /// </summary>
        string characterOfDialogue;
        /// <summary>
        /// Scratch object filled by &amp;img and replaced after each add, so every list entry is a
        /// separate object.
        /// </summary>
        public PutImagePacket packet = new PutImagePacket();
        public List<PutImagePacket> packet_list = new List<PutImagePacket>();
        public PutVideoPacket vpacket = new PutVideoPacket();

        /// <summary>
        /// Both set by &amp;changeplace, then consumed and cleared when LateUpdate handles the
        /// changeplace target.
        /// </summary>
        string previousPlace = "";
        string nextPlace = ""; 



        /// <summary>
        /// Maps a koma key to its command string; ScenarioRead overwrites an existing key.
        /// </summary>
        public Dictionary<string, string> koma = new Dictionary<string, string>();

        /// <summary>
        /// One image placement from &amp;img: order 0 is applied when the first sentence appears,
        /// order n on the nth advance.
        /// </summary>
        public class PutImagePacket
        {
            public int order;
            public string imageName;
            public string parentObjectName;
            public float positionX;
            public float positionY;
            public float scaleX;
            public float scaleY;
            public float displayTime;
        }
        /// <summary>
        /// Target of &amp;videoplay, started by LateUpdate through the video manager.
        /// </summary>
        public class PutVideoPacket
        {
            public string videoName;
            public string parentObjectName;
        }

        void Start()
        {
            _time = 0f;
            _timeDelta = GameManager.MESSAGE_SPEED;
            // A zero visible count hides any text until FixedUpdate starts revealing it.
            _mainTextObject.maxVisibleCharacters = 0;
            _mouseButtonCount = 0;
            FLAG_FirstDialogueRead = false;
            FLAG_TextDisplayEnd = false;
            FLAG_VideoInterrupt = false;
            _displayedSentenceLength = 0;
        }

        /// <summary>
        /// Runs in order: textless or deferred komas, the first sentence, the video interrupt, then
        /// click or Ctrl advance. The nothing-text check comes before the click block, so a
        /// FLAG_NothingText set by a click is acted on in the next frame.
        /// </summary>
        void LateUpdate()
        {
            if (FLAG_NothingText)
            {
                if (GameManager.FLAG["During_HATSUGEN"]|| GameManager.FLAG["During_JINMON"])
                {
                    FLAG_NothingText = false;

                    //次のコマが実質的なコマの場合
                    if (nextKoma != "end" && nextKoma != "still" && nextKoma != "changeplace"&& nextKoma != "not_changeplace")
                    {
                        // Any other value is taken as a koma key; a run of textless komas advances
                        // one koma per frame, since DisplayText sets FLAG_NothingText again for
                        // each.
                        DisplayText(nextKoma);
                        textBuffer = "";
                    }
                    //場所移動後
                    else if (nextKoma == "changeplace")
                    {
                        // Clears the dialogue, ends the investigation at the place recorded by
                        // &changeplace, removes all character images and returns to the default
                        // window before moving to nextPlace.
                        _mainTextObject.text = "";
                        _characterTextObject.text = "";
                        textBuffer = "";

                        GameManager.FLAG["During_HATSUGEN"] = false;
                        GameManager.FLAG["CHOSA_NotOverYet"] = false;

                        //調査を終了する
                        GameManager.Instance.uI_CHOSA.FinishCHOSA(previousPlace);
                        previousPlace = "";

                        GameManager.Instance.imageManager.AllCharacterImageRemove();//全立ち絵を削除
                        GameManager.Instance.uI_CHOSA.CHOSA_Panel.SetActive(false);
                        GameManager.ChangeState(GameManager.gmState.Window_Default);
                        GameManager.ChangePlace(nextPlace);
                        nextPlace = "";
                        nextKoma = "";

                    }
                    //場所移動しない
                    else if (nextKoma == "not_changeplace")
                    {
                        // Clears the dialogue and returns to Window_CHOSA without moving;
                        // CHOSA_NotOverYet is left as it is.
                        _mainTextObject.text = "";
                        _characterTextObject.text = "";
                        textBuffer = "";

                        GameManager.FLAG["During_HATSUGEN"] = false;

                        GameManager.ChangeState(GameManager.gmState.Window_CHOSA);
                        nextKoma = "";
                    }
                    //終了後
                    else if (nextKoma == "end" || nextKoma == "still")
                    {
                        _mainTextObject.text = "";
                        _characterTextObject.text = "";
                        textBuffer = "";

                        GameManager.FLAG["During_HATSUGEN"] = false;

                        if (nextKoma == "still")
                        {
                            GameManager.ChangeState(GameManager.gmState.During_STILL);
                        }
                        else if (nextKoma == "end")
                        {
                            // end returns to the investigation window while CHOSA_NotOverYet is
                            // set, otherwise to the default window.
                            if (GameManager.FLAG["CHOSA_NotOverYet"])
                            {
                                GameManager.ChangeState(GameManager.gmState.Window_CHOSA);
                            }
                            else
                            {
                                GameManager.ChangeState(GameManager.gmState.Window_Default);
                            }
                        }
                    }
                }
            }

            if (FLAG_FirstDialogueRead && (GameManager.FLAG["During_HATSUGEN"] || GameManager.FLAG["During_JINMON"]))
            {
                FLAG_FirstDialogueRead = false;
                FLAG_TextDisplayEnd = false;
                // DisplayText reset _displayedSentenceLength to 0, so FixedUpdate types this first
                // sentence from its start.
                textBuffer = mainTextOfDialogue[0];
                _mainTextObject.text = textBuffer;
                _mainTextObject.color = new Color(lettercolor_R, lettercolor_G, lettercolor_B, lettercolor_A);
                _characterTextObject.color = new Color(lettercolor_R, lettercolor_G, lettercolor_B, lettercolor_A);

                if (packet_list.Count > 0)
                {
                    for (int j = 0; j < packet_list.Count; j++)
                    {
                        if (packet_list[j].order == 0)
                        {
                            // Removing the parent's image first makes the new image replace
                            // whatever occupied that slot.
                            GameManager.Instance.imageManager.RemoveImage(packet_list[j].parentObjectName);
                            GameManager.Instance.imageManager.PutImage(packet_list[j].imageName, packet_list[j].parentObjectName, packet_list[j].positionX, packet_list[j].positionY, packet_list[j].scaleX, packet_list[j].scaleY, packet_list[j].displayTime);
                        }
                    }
                }

                // With a choice target, the choice state is entered as soon as the first sentence
                // is shown, whatever the sentence count.
                if (nextKoma == "choice")
                {
                    GameManager.ChangeState(GameManager.gmState.During_SENTAKU);
                }
            }

            if (FLAG_VideoInterrupt)
            {
                if (FLAG_VideoInterruptOneTimeOccur)//一度のみ起こる処理
                {
                    GameManager.Instance.dialogueWindow.SetActive(false);
                    GameManager.Instance.utilityWindow.SetActive(false);
                    FLAG_VideoInterruptOneTimeOccur = false;
                    GameManager.Instance.videoManager.PlayVideo(vpacket.videoName, vpacket.parentObjectName);
                }
                // After playback the windows are restored and nextKoma is opened as a koma key, so
                // a koma with &videoplay continues to its &m target.
                if (GameManager.Instance.videoManager.FLAG_VideoEnd)
                {
                    GameManager.Instance.videoManager.FLAG_VideoEnd = false;
                    FLAG_VideoInterrupt = false;
                    GameManager.Instance.dialogueWindow.SetActive(true);
                    GameManager.Instance.utilityWindow.SetActive(true);

                    DisplayText(nextKoma);
                }
            }

            // A released mouse button advances once; a held LeftControl matches on every frame, so
            // it advances each frame. Nothing advances while the backlog is open.
            if ((Input.GetMouseButtonUp(0) || Input.GetKey(KeyCode.LeftControl)) && (GameManager.FLAG["During_HATSUGEN"]|| GameManager.FLAG["During_JINMON"]) && !GameManager.FLAG["During_Backlog"])
            {
                // Hide, save and option screens block the click while open; the _1 variants and
                // the two UI flags below are one-shot, cleared and consumed so the click that
                // closed that screen does not also advance the text.
                if (GameManager.FLAG["Open_HIDE"])
                {
                    return;
                }
                if (GameManager.FLAG["During_Save"])
                {
                    return;
                }
                if (GameManager.FLAG["During_Save_1"])
                {
                    GameManager.FLAG["During_Save_1"] = false;
                    return;
                }
                if (GameManager.FLAG["During_Option"])
                {
                    return;
                }
                if (GameManager.FLAG["During_Option_1"])
                {
                    GameManager.FLAG["During_Option_1"] = false;
                    return;
                }

                if (GameManager.Instance.backlogUI.FLAG_Backlog_to_PreviousState)
                {
                    GameManager.Instance.backlogUI.FLAG_Backlog_to_PreviousState = false;
                    return;
                }
                // The choice-return flag is consumed only when the state before the previous one
                // was not Window_CHOSA; otherwise it stays set and the click advances.
                if (GameManager.Instance.inventoryUI_SENTAKU.FLAG_SENTAKU_to_HATSUGEN == true && !(GameManager.prepreviousState == GameManager.gmState.Window_CHOSA))
                {
                    GameManager.Instance.inventoryUI_SENTAKU.FLAG_SENTAKU_to_HATSUGEN = false;
                    return;
                }

                // The advance happens whether or not typing has finished; FixedUpdate keeps
                // revealing from its current count over the longer buffer.
                FLAG_TextDisplayEnd = false;
                _mouseButtonCount += 1;

                if (packet_list.Count > 0)
                {
                    for (int j = 0; j < packet_list.Count; j++)
                    {
                        if (_mouseButtonCount == packet_list[j].order)
                        {
                            GameManager.Instance.imageManager.RemoveImage(packet_list[j].parentObjectName);
                            GameManager.Instance.imageManager.PutImage(packet_list[j].imageName, packet_list[j].parentObjectName, packet_list[j].positionX, packet_list[j].positionY, packet_list[j].scaleX, packet_list[j].scaleY, packet_list[j].displayTime);
                        }
                    }
                }

                // With sentences A, B, C: count 1 gives "AB", count 2 gives "ABC", and the third
                // click makes count 3 equal to Count, which takes the koma-ending branch.
                if (_mouseButtonCount < mainTextOfDialogue.Count)
                {
                    string buffersum = mainTextOfDialogue[0];

                    for (int i = 0; i < _mouseButtonCount; i++)
                    {
                        buffersum = buffersum.Insert(buffersum.Length, mainTextOfDialogue[i + 1]);
                    }

                    textBuffer = buffersum;
                    _mainTextObject.text = textBuffer;

                    // The state switch happens once the last sentence is added; the next click
                    // then returns below without opening anything.
                    if ((_mouseButtonCount == mainTextOfDialogue.Count - 1) && nextKoma == "choice")
                    {
                        GameManager.ChangeState(GameManager.gmState.During_SENTAKU);
                    }
                    if ((_mouseButtonCount == mainTextOfDialogue.Count - 1) && nextKoma == "syoko")
                    {
                        GameManager.ChangeState(GameManager.gmState.During_SYOKO);
                    }
                }
                else if ((_mouseButtonCount == mainTextOfDialogue.Count))
                {
                    // Resetting here lets the next koma start from an empty, hidden text.
                    _time = 0f;
                    _mainTextObject.maxVisibleCharacters = 0;
                    _mouseButtonCount = 0;

                    //選択肢の場合
                    if (nextKoma == "choice")
                    {
                        return;
                    }
                    if (nextKoma == "syoko")
                    {
                        return;
                    }
                    //終了後
                    if (nextKoma == "end" || nextKoma == "still")
                    {
                        _mainTextObject.text = "";
                        _characterTextObject.text = "";
                        textBuffer = "";

                        GameManager.FLAG["During_HATSUGEN"] = false;

                        if (nextKoma == "still")
                        {
                            GameManager.ChangeState(GameManager.gmState.During_STILL);
                            return;
                        }
                        else if (nextKoma == "end")
                        {
                            // Only this click path clears GameManager.currentKoma at the end.
                            GameManager.currentKoma = "";

                            if (GameManager.FLAG["CHOSA_NotOverYet"])
                            {
                                GameManager.ChangeState(GameManager.gmState.Window_CHOSA);
                                return;
                            }
                            else
                            {
                                GameManager.ChangeState(GameManager.gmState.Window_Default);
                                return;
                            }
                        }
                    }
                    //場所移動する・しない場合（文のないコマと同じく次のフレームで処理する）
                    else if (nextKoma == "changeplace" || nextKoma == "not_changeplace")
                    {
                        // Deferred to the nothing-text block on the next frame, which does the
                        // place change or return.
                        FLAG_NothingText = true;
                    }
                    //実質的なコマの場合
                    else
                    {
                        DisplayText(nextKoma);
                        textBuffer = "";
                    }
                }
                return;
            }
            else
            {
                return;
            }

        }

        /// <summary>
        /// MESSAGE_SPEED is read each step, so a speed change applies at once. _time resets to 0 on
        /// reaching the threshold, dropping any overshoot: speed 30 reaches 120 after 4 steps,
        /// giving one character per 4 steps.
        /// </summary>
        void FixedUpdate()
        {
            _timeDelta = GameManager.MESSAGE_SPEED;
            _time += _timeDelta;
            if (_time >= _feedTime)
            {
                _time = 0f;
                // Within a koma textBuffer only grows, so characters already visible stay shown
                // and only the appended sentence is typed.
                if (_displayedSentenceLength < textBuffer.Length)
                {
                    _displayedSentenceLength++;
                    _mainTextObject.maxVisibleCharacters = _displayedSentenceLength;
                    if (_displayedSentenceLength == textBuffer.Length)
                    {
                        FLAG_TextDisplayEnd = true;
                        return;
                    }
                    return;
                }
                return;
            }
        }

        /// <summary>
        /// Runs commands such as sound, flags, image removal and state changes immediately, but
        /// leaves sentences, images and the next koma to LateUpdate. A missing key throws
        /// KeyNotFoundException. Arguments are the words after a command, and every word, arguments
        /// included, is tested against the cases.
        /// </summary>
        public void DisplayText(string koma_key)
        {

            _mouseButtonCount = 0;
            _displayedSentenceLength = 0;

            previous_koma_key = koma_key;

            // ScenarioRead's trailing spaces give empty words that match no case; because of the
            // split, a sentence must be a single word without spaces.
            string[] words = koma[koma_key].Split(' ');

            // Fresh packets keep images from the previous koma from being placed again.
            packet = new PutImagePacket();
            packet_list = new List<PutImagePacket>();
            vpacket = new PutVideoPacket();

            GameManager.currentKoma = koma_key;

            int sentenceCount = 0;

            for (int i = 0; i < words.Length; i++)
            {
                switch (words[i])
                {
                    case "&img":
                        // Invariant culture makes "0.5" parse the same in every locale; missing
                        // arguments throw IndexOutOfRangeException.
                        packet.order = int.Parse(words[i + 1]);
                        packet.imageName = words[i + 2];
                        packet.parentObjectName = words[i + 3];
                        packet.positionX = float.Parse(words[i + 4], CultureInfo.InvariantCulture);
                        packet.positionY = float.Parse(words[i + 5], CultureInfo.InvariantCulture);
                        packet.scaleX = float.Parse(words[i + 6], CultureInfo.InvariantCulture);
                        packet.scaleY = float.Parse(words[i + 7], CultureInfo.InvariantCulture);
                        packet.displayTime = float.Parse(words[i + 8], CultureInfo.InvariantCulture);
                        packet_list.Add(packet);
                        packet = new PutImagePacket();
                        break;

                    case "&rmimg":
                        string buffer_imagename = words[i + 1];
                        // &rmimg takes an image name and a number passed to RemoveImage.
                        GameManager.Instance.imageManager.RemoveImage(buffer_imagename, float.Parse(words[i + 2], CultureInfo.InvariantCulture));
                        break;

                    case "&bgmplay":
                        // &bgmplay takes a name and four numbers passed straight to PlayBgm.
                        GameManager.Instance.soundManager.PlayBgm(words[i + 1], float.Parse(words[i + 2], CultureInfo.InvariantCulture), float.Parse(words[i + 3], CultureInfo.InvariantCulture), float.Parse(words[i + 4], CultureInfo.InvariantCulture), float.Parse(words[i + 5], CultureInfo.InvariantCulture));
                        break;

                    case "&bgmstop":
                        GameManager.Instance.soundManager.StopBgm(float.Parse(words[i + 1], CultureInfo.InvariantCulture));
                        break;

                    case "&bgmchange":
                        GameManager.Instance.soundManager.ChangeBgm(words[i + 1], float.Parse(words[i + 2], CultureInfo.InvariantCulture), float.Parse(words[i + 3], CultureInfo.InvariantCulture), float.Parse(words[i + 4], CultureInfo.InvariantCulture), float.Parse(words[i + 5], CultureInfo.InvariantCulture), float.Parse(words[i + 6], CultureInfo.InvariantCulture));
                        break;

                    case "&bgmpause":
                        GameManager.Instance.soundManager.PauseBgm();
                        break;

                    case "&bgmunpause":
                        GameManager.Instance.soundManager.UnPauseBgm();
                        break;

                    case "&o":
                        // &o plays a sound effect by name and also logs that name.
                        GameManager.Instance.soundManager.SEPlay(words[i + 1]);
                        Debug.Log(words[i + 1]);
                        break;

                    case "&videoplay":
                        vpacket.videoName = words[i + 1];
                        vpacket.parentObjectName = words[i + 2];
                        // &videoplay only records the target and sets the flags; playback starts
                        // in LateUpdate.
                        FLAG_VideoInterrupt = true;
                        FLAG_VideoInterruptOneTimeOccur = true;
                        break;

                    case "&c":
                        characterOfDialogue = words[i + 1];
                        break;

                    case "&s":
                        // The scenario writes a backslash followed by n, which becomes a real line
                        // break here.
                        words[i + 1] = words[i + 1].Replace("\\n", "\n");//改行指定
                        sentenceCount += 1;
                        // Existing list entries are reused in place, and any left over are trimmed
                        // after the loop.
                        if (mainTextOfDialogue.Count < sentenceCount )
                        {
                            mainTextOfDialogue.Add(words[i + 1]);
                        }
                        else if (mainTextOfDialogue.Count >= sentenceCount)
                        {
                            mainTextOfDialogue[(sentenceCount - 1)] = words[i + 1];
                        }
                        break;

                    case "&lettercolor":
                        lettercolor_R = float.Parse(words[i + 1], CultureInfo.InvariantCulture);
                        lettercolor_G = float.Parse(words[i + 2], CultureInfo.InvariantCulture);
                        lettercolor_B = float.Parse(words[i + 3], CultureInfo.InvariantCulture);
                        lettercolor_A = float.Parse(words[i + 4], CultureInfo.InvariantCulture);
                        break;

                    case "&flag":
                        string buffer_key = words[i + 1];
                        // Convert.ToBoolean accepts "true" or "false" in any letter case and
                        // throws FormatException otherwise.
                        bool buffer_value = System.Convert.ToBoolean(words[i + 2]);
                        GameManager.FLAG[buffer_key] = buffer_value;
                        break;

                    case "&enable":
                        // &enable takes a target (IDOU or TEIJI), a name and a boolean; other
                        // targets do nothing.
                        if (words[i + 1] == "IDOU")
                        {
                            GameManager.Instance.inventoryUI_IDOU.IDOU_EnableChange(
                            GameManager.Instance.inventory, words[i + 2], System.Convert.ToBoolean(words[i + 3]));
                        }
                        if (words[i + 1] == "TEIJI")
                        {
                            GameManager.Instance.inventoryUI_TEIJI.TEIJI_EnableChange(
                            GameManager.Instance.inventory, words[i + 2], System.Convert.ToBoolean(words[i + 3]));
                        }
                        break;

                    case "&alread":
                        if (words[i + 1] == "CHOSA")
                        {
                            GameManager.Instance.uI_CHOSA.CHOSA_AlreadChange(
                            GameManager.Instance.inventory, words[i + 2], System.Convert.ToBoolean(words[i + 3]));
                        }
                        break;

                    case "&changeplace":
                        // The current place is recorded at parse time, before any move happens.
                        previousPlace = GameManager.currentPlace;
                        nextPlace = words[i + 1];
                        break;

                    case "&choice":
                        // Passes the integer after &choice to CatchChoiceNumber.
                        GameManager.Instance.inventoryUI_SENTAKU.CatchChoiceNumber(int.Parse(words[i + 1]));
                        break;

                    case "&jinmon":
                        // &jinmon switches state during parsing, before any sentence is shown.
                        GameManager.ChangeState(GameManager.gmState.During_JINMON);
                        break;

                    case "&m":
                        // If a koma has several &m commands, the last one wins.
                        nextKoma = words[i + 1];
                        break;
                }
            }

            // If the previous koma had 3 sentences and this one has 1, the last two are removed.
            if (mainTextOfDialogue.Count > sentenceCount)
            {
                mainTextOfDialogue.RemoveRange(sentenceCount, mainTextOfDialogue.Count - sentenceCount);
            }

            sentenceCount = 0;

            // A koma with no sentences goes down the nothing-text path instead of showing text.
            if (mainTextOfDialogue.Count == 0)
            {
                FLAG_NothingText = true;
            }
            else
            {
                FLAG_FirstDialogueRead = true;
            }

            // The speaker name appears at once; its color is applied with the first sentence.
            _characterTextObject.text = characterOfDialogue;

            string StringForBacklog = "";
            for (int i = 0; i < mainTextOfDialogue.Count; i++)
            {
                StringForBacklog += mainTextOfDialogue[i];
            }
            // The backlog gets the speaker and all sentences joined without separators, once per
            // DisplayText call.
            GameManager.Instance.backlogUI.BacklogMessenger(characterOfDialogue, StringForBacklog);

        }

        /// <summary>
        /// Lines between "&amp;n key" and "&amp;e" form one koma. Each word is appended with a
        /// trailing space, so line breaks become spaces. Lines between an &amp;e and the next
        /// &amp;n are dropped when &amp;n clears the builder. Entries are merged into koma without
        /// clearing it, and Resources.Load returns null for a missing path, so .text then throws.
        /// </summary>
        public void ScenarioRead(string filePath)
        {
            TextAsset textasset = Resources.Load<TextAsset>(filePath);

            string mainTextKoma = "";
            StringBuilder sb = new StringBuilder("");

            StringReader reader = new StringReader(textasset.text);

            while (reader.Peek() != -1)
            {
                string line = reader.ReadLine();

                //読み取った文の先頭のみを取り出して切り分ける
                string[] cols = line.Split(' ');

                //先頭文字が&nの場合、key名として認識し、sbを空にする。
                if (cols[0] == "&n")
                {
                    // An &n line needs a key word after it, or cols[1] throws.
                    mainTextKoma = cols[1];
                    sb.Clear();
                }

                //先頭文字が&eの場合、今までの文をひと塊とし、dictionaryに放り込む。
                else if (cols[0] == "&e")
                {
                    string val = sb.ToString();
                    koma[mainTextKoma] = val;
                }

                //それ以外の初端文字、及び&n以外の場合、その文全てをsbに保存
                else
                {
                    for (int i = 0; i < cols.Length; i++)
                    {
                        sb.Append(cols[i] + " ");
                    }
                }
            }
        }


        /// <summary>
        /// Waits about displayTime seconds in 11 equal slices; 2.2 gives 11 waits of 0.2 s each.
        /// </summary>
        IEnumerator waitTime(float displayTime)
        {
            for (int i = 0; i < 11; i++)
            {
                yield return new WaitForSeconds(displayTime / 11);
            }
        }

    }
}
