/*
 * Drives an options panel where buttons pick a window mode and a text speed, and two sliders set
 * music and effect volume. The button listeners are wired once in Start. They write the choices
 * into GameManager, and the screen buttons also resize the window at once. Every LateUpdate copies
 * the sliders into GameManager's volume values, forwards them to the sound manager only while the
 * During_Option flag is set, and recolours the buttons so the stored choices show in red.
 * FixedUpdate reveals the sample message one character at a time at the chosen speed, restarting
 * whenever a speed button is pressed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using NovelGame;

public class UI_OPTION : MonoBehaviour
{
    public GameObject OPTION_Panel;

    [SerializeField]
    private TextMeshProUGUI sampleMessage;

    /// <summary>
    /// This is the threshold the accumulator must reach before one more character appears, and each
    /// fixed step adds the current MESSAGE_SPEED to it.
    /// </summary>
    private float _feedTime = 100f;

    private float _time;
    /// <summary>
    /// Starts at 0, so the sample does not animate until a speed button sets it through
    /// MessageSpeedChange.
    /// </summary>
    private float _timeDelta;
    private int _displayedSentenceLength;

    /// <summary>
    /// Set by the close button and cleared in LateUpdate, so it reads true only for the rest of the
    /// frame in which the button was clicked.
    /// </summary>
    public bool pb_Cancel { get; private set; }


    public int targetIndex;

    public Button closeButton;
    public Button size960x540_window;
    public Button size960x540_full;
    public Button size1280x720_window;
    public Button size1280x720_full;
    public Button size1920x1080_window;
    public Button size1920x1080_full;
    public Button speed_5;
    public Button speed_4;
    public Button speed_3;
    public Button speed_2;
    public Button speed_1;
    public TextMeshProUGUI value_BGM_Volume;
    public TextMeshProUGUI value_SE_Volume;
    public Slider slider_BGM_Volume;
    public Slider slider_SE_Volume;

    private void Start()
    {
        #region ボタン操作系
        closeButton.onClick.AddListener(() =>
        {
            pb_Cancel = true;
        });
        size960x540_window.onClick.AddListener(() =>
        {
            ScreenResolutionSet("size960x540_window");
        });
        size960x540_full.onClick.AddListener(() =>
        {
            ScreenResolutionSet("size960x540_full");
        });
        size1280x720_window.onClick.AddListener(() =>
        {
            ScreenResolutionSet("size1280x720_window");
        });
        size1280x720_full.onClick.AddListener(() =>
        {
            ScreenResolutionSet("size1280x720_full");
        });
        size1920x1080_window.onClick.AddListener(() =>
        {
            ScreenResolutionSet("size1920x1080_window");
        });
        size1920x1080_full.onClick.AddListener(() =>
        {
            ScreenResolutionSet("size1920x1080_full");
        });
        speed_1.onClick.AddListener(() =>
        {
            MessageSpeedChange(1);
        });
        speed_2.onClick.AddListener(() =>
        {
            MessageSpeedChange(2);
        });
        speed_3.onClick.AddListener(() =>
        {
            MessageSpeedChange(3);
        });
        speed_4.onClick.AddListener(() =>
        {
            MessageSpeedChange(4);
        });
        speed_5.onClick.AddListener(() =>
        {
            MessageSpeedChange(5);
        });
        #endregion

        // The visible character count is not limited here, and the reveal only begins once a speed
        // button has set _timeDelta.
        sampleMessage.text = "サンプルメッセージです。\nこのくらいのスピードで描画します。";

        targetIndex = -1;


    }

    private void LateUpdate()
    {
        pb_Cancel = false;

        // The product is truncated toward zero, so a slider value of 0.567 gives 56, and 56 / 100f
        // is later passed on as 0.56.
        GameManager.Instance.BGM_VOLUME = (int)(slider_BGM_Volume.value * 100f);
        GameManager.Instance.SE_VOLUME = (int)(slider_SE_Volume.value * 100f);
        value_BGM_Volume.text = GameManager.Instance.BGM_VOLUME.ToString();
        value_SE_Volume.text = GameManager.Instance.SE_VOLUME.ToString();

        // Outside this flag the GameManager values still follow the sliders, but the sound manager
        // volumes are left as they are.
        if(GameManager.FLAG["During_Option"] == true)
        {
            NovelGame.GameManager.Instance.soundManager.BgmVolume1 = GameManager.Instance.BGM_VOLUME / 100f;
            // Both music volumes receive the same value.
            NovelGame.GameManager.Instance.soundManager.BgmVolume2 = GameManager.Instance.BGM_VOLUME / 100f;
            NovelGame.GameManager.Instance.soundManager.SeVolume = GameManager.Instance.SE_VOLUME / 100f;
        }

        // Runs every frame, so the highlights follow WINDOW_SIZE and SETTING_MESSAGE_SPEED even
        // when they are changed elsewhere.
        SelectedButtonDisplay();
    }

    /// <summary>
    /// Maps speeds 1 to 5 to a step size of 2.5, 5, 7, 10 or 25 added per fixed step. Any other
    /// value leaves both settings as they were but still restarts the preview at the current speed.
    /// </summary>
    public void MessageSpeedChange(int speed)
    {
        switch(speed)
        {
            case 1:
                GameManager.SETTING_MESSAGE_SPEED = 1;
                GameManager.MESSAGE_SPEED = 2.5f;
                break;

            case 2:
                GameManager.SETTING_MESSAGE_SPEED = 2;
                GameManager.MESSAGE_SPEED = 5.0f;
                break;

            case 3:
                GameManager.SETTING_MESSAGE_SPEED = 3;
                GameManager.MESSAGE_SPEED = 7.0f;
                break;

            case 4:
                GameManager.SETTING_MESSAGE_SPEED = 4;
                GameManager.MESSAGE_SPEED = 10f;
                break;

            case 5:
                GameManager.SETTING_MESSAGE_SPEED = 5;
                GameManager.MESSAGE_SPEED = 25f;
                break;
        }

        _timeDelta = GameManager.MESSAGE_SPEED;
        // Resetting the count restarts the sample from its first character. _time is not reset, so
        // the first new character can arrive after fewer steps than the rest.
        _displayedSentenceLength = 0;
    }



    private void FixedUpdate()
    {
        // At speed 3, adding 7 per step reaches 105 after 15 steps, so one character is revealed
        // and _time drops to 0, discarding the extra 5. Speed 5 needs 4 steps per character and
        // speed 1 needs 40.
        _time += _timeDelta;

        if (_time >= _feedTime)
        {
            _time = 0;

            // Growth stops at 31 visible characters, and later steps keep resetting _time without
            // changing the text.
            if (_displayedSentenceLength < 31)
            {
                _displayedSentenceLength++;
                sampleMessage.maxVisibleCharacters = _displayedSentenceLength;
            }
        }
    }


    void SelectedButtonDisplay()
    {
        // The matching button turns red and the other five turn black. A WINDOW_SIZE that matches
        // no case leaves all colours unchanged.
        switch (GameManager.Instance.WINDOW_SIZE)
        {
            case "size960x540_window":
                size960x540_window.image.color = Color.red;
                size960x540_full.image.color = Color.black;
                size1280x720_window.image.color = Color.black;
                size1280x720_full.image.color = Color.black;
                size1920x1080_window.image.color = Color.black;
                size1920x1080_full.image.color = Color.black;
                break;
            case "size960x540_full":
                size960x540_window.image.color = Color.black;
                size960x540_full.image.color = Color.red;
                size1280x720_window.image.color = Color.black;
                size1280x720_full.image.color = Color.black;
                size1920x1080_window.image.color = Color.black;
                size1920x1080_full.image.color = Color.black;
                break;

            case "size1280x720_window":
                size960x540_window.image.color = Color.black;
                size960x540_full.image.color = Color.black;
                size1280x720_window.image.color = Color.red;
                size1280x720_full.image.color = Color.black;
                size1920x1080_window.image.color = Color.black;
                size1920x1080_full.image.color = Color.black;
                break;
            case "size1280x720_full":
                size960x540_window.image.color = Color.black;
                size960x540_full.image.color = Color.black;
                size1280x720_window.image.color = Color.black;
                size1280x720_full.image.color = Color.red;
                size1920x1080_window.image.color = Color.black;
                size1920x1080_full.image.color = Color.black;
                break;

            case "size1920x1080_window":
                size960x540_window.image.color = Color.black;
                size960x540_full.image.color = Color.black;
                size1280x720_window.image.color = Color.black;
                size1280x720_full.image.color = Color.black;
                size1920x1080_window.image.color = Color.red;
                size1920x1080_full.image.color = Color.black;
                break;
            case "size1920x1080_full":
                size960x540_window.image.color = Color.black;
                size960x540_full.image.color = Color.black;
                size1280x720_window.image.color = Color.black;
                size1280x720_full.image.color = Color.black;
                size1920x1080_window.image.color = Color.black;
                size1920x1080_full.image.color = Color.red;
                break;
        }

        // The five speed buttons follow the same scheme, keyed on the stored setting rather than
        // on MESSAGE_SPEED.
        switch (GameManager.SETTING_MESSAGE_SPEED)
        {
            case 1:
                speed_1.image.color = Color.red;
                speed_2.image.color = Color.black;
                speed_3.image.color = Color.black;
                speed_4.image.color = Color.black;
                speed_5.image.color = Color.black;
                break;
            case 2:
                speed_1.image.color = Color.black;
                speed_2.image.color = Color.red;
                speed_3.image.color = Color.black;
                speed_4.image.color = Color.black;
                speed_5.image.color = Color.black;
                break;
            case 3:
                speed_1.image.color = Color.black;
                speed_2.image.color = Color.black;
                speed_3.image.color = Color.red;
                speed_4.image.color = Color.black;
                speed_5.image.color = Color.black;
                break;
            case 4:
                speed_1.image.color = Color.black;
                speed_2.image.color = Color.black;
                speed_3.image.color = Color.black;
                speed_4.image.color = Color.red;
                speed_5.image.color = Color.black;
                break;
            case 5:
                speed_1.image.color = Color.black;
                speed_2.image.color = Color.black;
                speed_3.image.color = Color.black;
                speed_4.image.color = Color.black;
                speed_5.image.color = Color.red;
                break;
        }
    }

    void ScreenResolutionSet(string size)
    {
        // The key is stored before the switch, so an unmatched string is still saved even though
        // no resolution change is made.
        GameManager.Instance.WINDOW_SIZE = size;

        switch (size)
        {
            case "size960x540_window":
                // Windowed modes use a smaller size than the label (880x495, 1200x675 and
                // 1760x990), all still 16:9, while full-screen modes use the labelled size
                // exactly. Every case asks for a 60 Hz refresh rate given as 60/1.
                Screen.SetResolution(880, 495, FullScreenMode.Windowed ,  new RefreshRate {numerator = 60 , denominator = 1});
                break;
            case "size960x540_full":
                Screen.SetResolution(960, 540, FullScreenMode.ExclusiveFullScreen , new RefreshRate { numerator = 60, denominator = 1 });
                break;

            case "size1280x720_window":
                Screen.SetResolution(1200, 675, FullScreenMode.Windowed , new RefreshRate { numerator = 60, denominator = 1 });
                break;
            case "size1280x720_full":
                Screen.SetResolution(1280, 720, FullScreenMode.ExclusiveFullScreen , new RefreshRate { numerator = 60, denominator = 1 });
                break;

            case "size1920x1080_window":
                Screen.SetResolution(1760, 990, FullScreenMode.Windowed, new RefreshRate { numerator = 60, denominator = 1 });
                break;
            case "size1920x1080_full":
                Screen.SetResolution(1920, 1080, FullScreenMode.ExclusiveFullScreen , new RefreshRate { numerator = 60, denominator = 1 });
                break;
        }
    }
}
