/*
 * Keeps three gauge values from 0 to 100 and shows each one on a slider as value/100 and on a text
 * label. It also has three supply slots whose image switches between an empty and a full sprite.
 * Awake draws the starting values 20, 30 and 50 and sets all slots empty. ChangeGaugeParameter and
 * ChangeSashiire are the update paths, and the FLAG_sashiire fields expose the slot state to other
 * code.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace NovelGame
{
    public class UtilityUI : MonoBehaviour
    {
        public TextMeshProUGUI value_Trust;
        public TextMeshProUGUI value_Mental;
        public TextMeshProUGUI value_Impression;
        public Slider slider_Trust;
        public Slider slider_Mental;
        public Slider slider_Impression;
        public GameObject sashiire_foods;
        public GameObject sashiire_zakka;
        public GameObject sashiire_goraku;
        /// <summary>
        /// Integer gauge values, which ChangeGaugeParameter keeps within 0 to 100; the sliders
        /// receive them divided by 100.
        /// </summary>
        private int parameter_Trust = 20;
        private int parameter_Mental = 30;
        private int parameter_Impression = 50;

        public bool FLAG_sashiire_foods = false;
        public bool FLAG_sashiire_zakka = false;
        public bool FLAG_sashiire_goraku= false;

        private void Awake()
        {
            slider_Trust.value = parameter_Trust/100f;
            slider_Mental.value = parameter_Mental/100f;
            slider_Impression.value = parameter_Impression/100f;

            value_Trust.text = parameter_Trust.ToString();
            value_Mental.text = parameter_Mental.ToString();
            value_Impression.text = parameter_Impression.ToString();

            // All three slots start empty, matching the false defaults of the FLAG_sashiire
            // fields.
            sashiire_foods.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/Utility/img_sashiire_empty");
            sashiire_zakka.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/Utility/img_sashiire_empty");
            sashiire_goraku.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/Utility/img_sashiire_empty");
            
        }

        /// <summary>
        /// kinds is 0 to 2 and onoff is 0 (empty) or 1 (full); any other value in either one leaves
        /// the flag and the sprite unchanged. Each call loads the sprite through Resources.Load
        /// again.
        /// </summary>
        public void ChangeSashiire(int kinds, int onoff)
        {

            switch(kinds)
            {
                //食品
                case 0:
                if(0 == onoff)
                {
                    FLAG_sashiire_foods = false;
                    sashiire_foods.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/Utility/img_sashiire_empty");
                }

                else if(1 == onoff)
                {
                    FLAG_sashiire_foods = true;
                    sashiire_foods.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/Utility/img_sashiire_full");

                }

                break;

                //雑貨
                case 1:
                if(0 == onoff)
                {
                    FLAG_sashiire_zakka = false;
                    sashiire_zakka.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/Utility/img_sashiire_empty");
                }

                else if(1 == onoff)
                {
                    FLAG_sashiire_zakka = true;
                    sashiire_zakka.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/Utility/img_sashiire_full");

                }
                break;

                //娯楽
                case 2:
                if(0 == onoff)
                {
                    FLAG_sashiire_goraku = false;
                    sashiire_goraku.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/Utility/img_sashiire_empty");
                }

                else if(1 == onoff)
                {
                    FLAG_sashiire_goraku = true;
                    sashiire_goraku.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/Utility/img_sashiire_full");

                }
                break;



            }

        }

        /// <summary>
        /// selectedGauge counts from 1, while kinds in ChangeSashiire counts from 0. An unknown
        /// number changes no value but still redraws all gauges.
        /// </summary>
        public void ChangeGaugeParameter(int selectedGauge, int delta)
        {
            switch(selectedGauge)
            {
                case 1:
                    // Example: trust at 20 with delta -30 gives Clamp(-10, 0, 100) = 0, so the
                    // slider shows 0 and the label "0"; with delta +95 it stops at 100.
                    parameter_Trust = Mathf.Clamp(parameter_Trust + delta, 0, 100);
                break;

                case 2:
                    parameter_Mental = Mathf.Clamp(parameter_Mental + delta, 0, 100);
                break;

                case 3:
                    parameter_Impression = Mathf.Clamp(parameter_Impression + delta, 0, 100);
                break;
            }

            // All three gauges are redrawn, not only the changed one, which keeps every slider and
            // label in step with the stored values.
            slider_Trust.value = parameter_Trust/100f;
            slider_Mental.value = parameter_Mental/100f;
            slider_Impression.value = parameter_Impression/100f;

            value_Trust.text = parameter_Trust.ToString();
            value_Mental.text = parameter_Mental.ToString();
            value_Impression.text = parameter_Impression.ToString();
        }

        public void CalculateGaugeParameter(int i)
        {

        }
    }
}
