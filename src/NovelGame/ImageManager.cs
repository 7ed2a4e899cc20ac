/*
 * Places sprite images under parent objects chosen by short string keys, and removes them again,
 * either at once or with a fade over a given time. Awake builds the key-to-parent map and the
 * imgNow record. PutImage and RemoveImage keep imgNow in step with what they place or clear, and
 * PutImage stores each placement as a space-separated string. Fades run as coroutines that change
 * an Image's alpha in 21 equal waits. Images placed under "D1" are moved under the "D1m" parent
 * after creation, so RemoveImage looks for them there.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


namespace NovelGame{
    public class ImageManager : MonoBehaviour
    {
        [SerializeField]GameObject _backgroundObject_1stLayer = default;
        [SerializeField]GameObject _backgroundObject_2ndLayer = default;
        [SerializeField]GameObject _characterPosition_1st = default;
        [SerializeField]GameObject _characterPosition_2nd = default;
        [SerializeField]GameObject _characterPosition_3rd = default;
        [SerializeField]GameObject _characterPosition_4th = default;
        [SerializeField]GameObject _characterPosition_5th = default;
        [SerializeField]GameObject _dialogueCharacter_1st = default;
        [SerializeField]GameObject _dialogueCharacter_1st_mask = default;
        [SerializeField]GameObject _itemPosition_1st = default;
        [SerializeField]GameObject _itemPosition_2nd = default;
        [SerializeField]GameObject _itemPosition_3rd = default;
        [SerializeField]GameObject _imagePrefab = default;

        /// <summary>
        /// Maps each key accepted by PutImage and RemoveImage to its parent object. A key not added
        /// in Awake makes either method throw KeyNotFoundException.
        /// </summary>
        Dictionary<string, GameObject> _textToParentObject;
        /// <summary>
        /// Holds, per key, the last placement written by PutImage, or an empty string after
        /// RemoveImage. Keys outside the initial set are added the first time the indexer writes
        /// them.
        /// </summary>
        public Dictionary<string, string> imgNow;

        /// <summary>
        /// Reads GameManager.Instance and its two inventory UI references during Awake, so they
        /// must already be set, or building the map fails with a null reference.
        /// </summary>
        void Awake(){
            _textToParentObject = new Dictionary<string, GameObject>(); //初期化
            //キーと値のセットを追加
            _textToParentObject.Add("BG1", _backgroundObject_1stLayer);
            _textToParentObject.Add("BG2", _backgroundObject_2ndLayer);
            _textToParentObject.Add("C1", _characterPosition_1st);
            _textToParentObject.Add("C2", _characterPosition_2nd);
            _textToParentObject.Add("C3", _characterPosition_3rd);
            _textToParentObject.Add("C4", _characterPosition_4th);
            _textToParentObject.Add("C5", _characterPosition_5th);
            _textToParentObject.Add("D1", _dialogueCharacter_1st);
            // Registered so that RemoveImage can reach the images PutImage moves here from "D1".
            // This key has no imgNow entry until one is written.
            _textToParentObject.Add("D1m", _dialogueCharacter_1st_mask);
            _textToParentObject.Add("I1", _itemPosition_1st);
            _textToParentObject.Add("I2", _itemPosition_2nd);
            _textToParentObject.Add("I3", _itemPosition_3rd);
            _textToParentObject.Add("Item_Kakudai", GameManager.Instance.inventoryUI_TEIJI.item_Kakudai);
            _textToParentObject.Add("PhotoLandscape", GameManager.Instance.inventoryUI_IDOU.photoLandscape);
            
            //表示している画像の情報　PutImageやRemoveImageで値を更新する
            imgNow = new Dictionary<string, string>(); //初期化
            //キーと値のセットを追加
            imgNow.Add("BG1", "a");
            imgNow.Add("BG2", "");
            imgNow.Add("C1", "");
            imgNow.Add("C2", "");
            imgNow.Add("C3", "");
            imgNow.Add("C4", "");
            imgNow.Add("C5", "");
            imgNow.Add("D1", "");
            imgNow.Add("I1", "");
            imgNow.Add("I2", "");
            imgNow.Add("I3", "");

        }
        /// <summary>
        /// Records the call in imgNow, loads the sprite from Resources and scales the whole parent,
        /// which affects every image under it. It then creates the prefab as the parent's child at
        /// a world position. With displayTime 0 the sprite is set at once; otherwise fadeIn sets it
        /// and raises the alpha. Example: image "x", position 1,2, scale 1,1 and time 0 record "x 1
        /// 2 1 1 0", with the numbers in the current culture's format.
        /// </summary>
        public void PutImage(string imageName, string parentObjectName, float positionX, float positionY, float scaleX, float scaleY, float displayTime){
            //呼び出されたときに、表示されている画像の情報を残す
            imgNow[parentObjectName] = imageName+" "+positionX.ToString()+" "+positionY.ToString()+" "+scaleX.ToString()+" "+scaleY.ToString()+" "+displayTime.ToString();

            //呼び出された画像を配置
            Sprite image = Resources.Load<Sprite>(imageName);
            // An unregistered key throws here, after imgNow has already been changed.
            GameObject parentObject = _textToParentObject[parentObjectName];
            Transform tr = parentObject.transform;
            tr.localScale = new Vector2(scaleX, scaleY);
            Vector2 pos = new Vector2(positionX,positionY);
            GameObject item = Instantiate(_imagePrefab, pos, Quaternion.identity, tr);
                        if(displayTime == 0){
                            //フェードインなし
                            item.GetComponent<Image>().sprite = image;
                        }else{
                            //フェードインあり(コルーチン開始)
                            StartCoroutine(fadeIn(image, item, displayTime));
                        }
                        // Dialogue images go under the mask object. SetParent keeps their world
                        // position.
                        if(parentObjectName == "D1"){
                            item.transform.SetParent(_dialogueCharacter_1st_mask.transform);
                        }

        }
        /// <summary>
        /// Clears the imgNow entry first, then destroys or fades out every child of the parent. For
        /// "D1" it looks under the mask object, because PutImage puts those images there. A
        /// displayTime of 0 destroys them at once.
        /// </summary>
        public void RemoveImage(string parentObjectName, float displayTime = 0){

            //この関数が呼び出されたらその情報を消去
            imgNow[parentObjectName] = "";

            if(parentObjectName == "D1"){
                //フェードアウト処理
                foreach(Transform child in _textToParentObject["D1m"].transform){
                    if(displayTime == 0){
                        //フェードアウトなし
                        Destroy(child.gameObject);
                    }else{
                        //フェードアウトあり
                        StartCoroutine(fadeOut(child, displayTime));
                    }
                }
            }else{
                //フェードアウト処理
                foreach(Transform child in _textToParentObject[parentObjectName].transform){
                    if(displayTime == 0){
                        //フェードアウトなし
                        Destroy(child.gameObject);
                    }else{
                        //フェードアウトあり
                        StartCoroutine(fadeOut(child, displayTime));
                    }
                }
            }
        }
        /// <summary>
        /// Deactivates the five character parents. This hides their images without destroying them
        /// or changing imgNow.
        /// </summary>
        public void AllCharacterImageHide(float displayTime){
            _characterPosition_1st.SetActive(false);
            _characterPosition_2nd.SetActive(false);
            _characterPosition_3rd.SetActive(false);
            _characterPosition_4th.SetActive(false);
            _characterPosition_5th.SetActive(false);
        }
        /// <summary>
        /// Reactivates the five character parents, which shows whatever images are still under
        /// them.
        /// </summary>
        public void AllCharacterImageAppear(float displayTime){
            _characterPosition_1st.SetActive(true);
            _characterPosition_2nd.SetActive(true);
            _characterPosition_3rd.SetActive(true);
            _characterPosition_4th.SetActive(true);
            _characterPosition_5th.SetActive(true);
        }
        /// <summary>
        /// Removes the images from all five character slots with the same fade time.
        /// </summary>
        public void AllCharacterImageRemove(float displayTime = 0){
            RemoveImage("C1", displayTime);
            RemoveImage("C2", displayTime);
            RemoveImage("C3", displayTime);
            RemoveImage("C4", displayTime);
            RemoveImage("C5", displayTime);
        }

        /// <summary>
        /// Clears the character, item, dialogue and both background slots. The "Item_Kakudai" and
        /// "PhotoLandscape" parents are not included.
        /// </summary>
        public void AllImageRemove(float displayTime){
            RemoveImage("C1", displayTime);
            RemoveImage("C2", displayTime);
            RemoveImage("C3", displayTime);
            RemoveImage("C4", displayTime);
            RemoveImage("C5", displayTime);
            RemoveImage("I1", displayTime);
            RemoveImage("I2", displayTime);
            RemoveImage("I3", displayTime);
            RemoveImage("D1", displayTime);
            RemoveImage("BG1", displayTime);
            RemoveImage("BG2", displayTime);
        }

        //fadeIn <displayTimeの値を引数に>
        private IEnumerator fadeIn(Sprite image, GameObject item, float displayTime){
            //displayTimeを21段階に分けてフェードインする
            for(int i = 0; 21 > i; i++){
                
                // i runs from 0 to 20, so alpha goes 0, 0.05, … 1.0, with 21 waits of
                // displayTime/21 each. For example, displayTime 2.1 gives 0.1 s per step. The
                // first step runs inside StartCoroutine, so the image starts transparent.
                item.GetComponent<Image>().color = new Color(1,1,1,1.0f*i/20);
                item.GetComponent<Image>().sprite = image;
                yield return new WaitForSeconds(displayTime/21);
            }
        }
        //fadeOut <displayTimeの値を引数に>
        private IEnumerator fadeOut(Transform child, float displayTime){
            //displayTimeを21段階に分けてフェードアウトする
            for(int i = 21; i > 0; i--){
                // i runs from 21 down to 1, so alpha starts at 21/20 and drops by 0.05 per step,
                // with a wait of displayTime/21 after each step. After the last wait, alpha is set
                // to 0 and the object is destroyed, so the whole fade takes displayTime.
                child.GetComponent<Image>().color = new Color(1,1,1,1.0f*i/20);
                yield return new WaitForSeconds(displayTime/21);
                if(i == 1){
                    child.GetComponent<Image>().color = new Color(1,1,1,0.0f);
                    Destroy(child.gameObject);
                }
            }
        }

        

        
    }
}
