/*
 * Shows the investigation points for one place. CHOSA_Panel has one child per place, and each
 * place child has one child per entry, matched by name against Inventory.data_CHOSA_list.
 * BeginCHOSA turns on the place panel and shows or hides entries by their enable flag, and
 * FinishCHOSA hides the panel again. The other methods read or write the enable and alread flags
 * on every list entry with a given name, and pb_Cancel carries a one-frame signal from the close
 * button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace NovelGame
{
    public class UI_CHOSA : MonoBehaviour
    {
        public Button closeButton;

        public GameObject CHOSA_Panel;

        /// <summary>
        /// Set by a close-button click and cleared in LateUpdate, so it is true only for the rest
        /// of the frame of the click; readers must poll it in Update of that frame.
        /// </summary>
        public bool pb_Cancel { get; private set; }

        private void Awake()
        {
            closeButton.onClick.AddListener(() => pb_Cancel = true);
        }

        private void LateUpdate()
        {
            pb_Cancel = false;
        }

        public void BeginCHOSA(Inventory inventory, string currentplace)
        {
            // An unknown place name returns without doing anything.
            if(CHOSA_Panel.transform.Find(currentplace) == null)
                return;

                GameObject place_panel = CHOSA_Panel.transform.Find(currentplace).gameObject;



                place_panel.SetActive(true);

                int data_count = inventory.data_CHOSA_list.Count;

                int count1 = 0;

                List<Inventory.Data_CHOSA> place_CHOSA = new List<Inventory.Data_CHOSA>();

                //その場にいるCHOSAを数え、リストにまとめる
                for(int i = 0; i < data_count; i++)
                {   
                    if(inventory.data_CHOSA_list[i].place == currentplace)

                    {
                        count1++;

                        place_CHOSA.Add(inventory.data_CHOSA_list[i]);

                    }
                }

                //リストに入っている中でenableになっているCHOSAのみ表示する
                for(int j = 0; j < count1; j++)
                {
                    if(true == place_CHOSA[j].enable)
                    {
                        // Each entry for this place needs a child of the same name under the place
                        // panel; if Find returns null, the .gameObject access throws.
                        place_panel.transform.Find(place_CHOSA[j].name).gameObject.SetActive(true);
                    }

                    else
                    {
                        place_panel.transform.Find(place_CHOSA[j].name).gameObject.SetActive(false);
                    }
                }



        }


        public void FinishCHOSA(string currentplace)
        {
            if(CHOSA_Panel.transform.Find(currentplace) == null)
                return;

            CHOSA_Panel.transform.Find(currentplace).gameObject.SetActive(false);
        }

        /// <summary>
        /// Changes every entry with a matching name, so entries that share a name all change
        /// together; with no match nothing changes.
        /// </summary>
        public void CHOSA_EnableChange(Inventory inventory, string name, bool enable)
        {
            int count = inventory.data_CHOSA_list.Count;

            for(int i = 0; i < count; i++)
            {
                if(inventory.data_CHOSA_list[i].name == name)
                {
                    inventory.data_CHOSA_list[i].enable = enable;
                }
            }
        }

        public void CHOSA_AllEnableRefresh(Inventory inventoru)
        {

        }

        public void CHOSA_AlreadChange(Inventory inventory, string name, bool enable)
        {
            int count = inventory.data_CHOSA_list.Count;

            for(int i = 0; i < count; i++)
            {
                if(inventory.data_CHOSA_list[i].name == name)
                {
                    inventory.data_CHOSA_list[i].alread = enable;
                }
            }
        }

         /// <summary>
         /// When names repeat, the last matching entry decides; with no match the result is false.
         /// </summary>
         public bool CHOSA_AlreadCheck(Inventory inventory, string name)
        {
            int count = inventory.data_CHOSA_list.Count;

            bool flag = false;

            for(int i = 0; i < count; i++)
            {
                if(inventory.data_CHOSA_list[i].name == name)
                {
                    flag = inventory.data_CHOSA_list[i].alread;
                    
                }
            }

            return flag;
        }


        /// <summary>
        /// Same lookup as CHOSA_AlreadCheck, but it reads enable.
        /// </summary>
        public bool CHOSA_EnableCheck(Inventory inventory, string name)
        {
            int count = inventory.data_CHOSA_list.Count;

            bool flag = false;

            for(int i = 0; i < count; i++)
            {
                if(inventory.data_CHOSA_list[i].name == name)
                {
                    flag = inventory.data_CHOSA_list[i].enable;
                    
                }
            }

            return flag;
        }
    }
}
