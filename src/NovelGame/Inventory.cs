/*
 * Parses a tagged text resource into five public lists of record objects. InventoryRead reads the
 * TextAsset line by line, splits each line on single spaces and treats the first token as a tag. A
 * start tag opens a block with a fresh record, the lines inside fill its fields through a switch,
 * and the matching end tag appends the record to its list. One shared StringBuilder gathers
 * description fragments until a desc end tag copies them into the current record.
 */
using System;
using System.Globalization;
using UnityEngine;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace NovelGame{
    public class Inventory{

        public class Data_TEIJI{//定時報告データ
            public int number;//管理用番号
            public string name;//名前
            public string desc;//概要欄
            public bool enable;//有効無効フラグ
            public Sprite image;//画像
            public string imagepath;//画像
            public bool alreadyread; //すでにタッチされたかを判定
            /// <summary>
            /// Gets one entry per "&amp;imgkakudai" line, in file order.
            /// </summary>
            public List<Kakudai> kakudai_list = new List<Kakudai>(); //拡大表示の際の画像Listの追加
        }
        /// <summary>
        /// Holds an image path with its position and scale, each parsed from one "&amp;imgkakudai"
        /// line.
        /// </summary>
        public class Kakudai{
            public string imagepathkakudai;
            public float x_pos;
            public float y_pos;
            public float x_scale;
            public float y_scale;
        }
        public class Data_IDOU{//移動記録データ
            public int category;//カテゴリー
            public int number;//管理用番号
            public string division;//major or minor
            public string place;//場所
            public string name;//名前
            public string desc;//概要欄
            public bool enable;//有効無効フラグ
            public Sprite image;//画像
            public string imagepath;//ファイルパス
        }
        public class Data_KAIWA{//会話記録データ
            public int number;//管理用番号
            public string partner;//会話相手
            public string name;//名前
            public string desc;//概要欄
            public bool enable;//有効無効フラグ
            public bool alread;//すでに会話を見たか
        }
        public class Data_CHOSA{//調査記録データ
            public int number;//管理用番号
            public string name;//調査した事象の名前（表示しない）
            public string place;//場所
            public bool enable;//有効無効フラグ
            public bool alread;//すでに見たか
        }
        public class Data_SENTAKU{//選択記録データ
            public int number;//管理用番号
            public string name;//名前
            public bool enable;//有効無効フラグ
            public List<Sentakushi> sentakushi_list = new List<Sentakushi>();//選択肢追加用
        }
        public class Sentakushi{//選択肢のデータ
            public int number;//選択肢の番号
            public string bunsyo;//選択肢の文書
            public string result;//選択後の結果
        }
        public struct struct_buffer{
            public int number;
            public string bunsyo;
            public string result;
        }
        /// <summary>
        /// InventoryRead only appends to these lists and never clears them, so reading a second
        /// file adds to the entries already there.
        /// </summary>
        public List<Data_TEIJI> data_TEIJI_list = new List<Data_TEIJI>();
        public List<Data_IDOU> data_IDOU_list = new List<Data_IDOU>();
        public List<Data_KAIWA> data_KAIWA_list = new List<Data_KAIWA>();
        public List<Data_CHOSA> data_CHOSA_list = new List<Data_CHOSA>();
        public List<Data_SENTAKU> data_SENTAKU_list = new List<Data_SENTAKU>();

        /// <summary>
        /// Loads the text from Resources, and a missing resource makes the StringReader line throw
        /// on a null TextAsset. Lines outside any block, blank lines and unknown tags are ignored.
        /// A tag without its value token throws IndexOutOfRangeException. Bad numeric or boolean
        /// text makes Convert throw FormatException.
        /// </summary>
        public void InventoryRead(string filePath) {
            //データを読み込むために、filePathからtxtファイルを取得して、txtをstringに変換
            TextAsset textasset = Resources.Load<TextAsset>(filePath);
            
            //変数
            bool flag_TEIJI = false;
            bool flag_IDOU = false;
            bool flag_KAIWA = false;
            bool flag_CHOSA = false;
            bool flag_SENTAKU = false;
 
            Data_TEIJI data_TEIJI =new Data_TEIJI();
            Data_IDOU data_IDOU = new Data_IDOU();
            Data_KAIWA data_KAIWA = new Data_KAIWA();
            Data_CHOSA data_CHOSA = new Data_CHOSA();
            Data_SENTAKU data_SENTAKU = new Data_SENTAKU();
            // Shared by the three record types that have descriptions. It is reset at every start
            // tag and cleared at each desc end tag.
            StringBuilder bld_desc = new StringBuilder("");

            StringReader reader = new StringReader(textasset.text);
            while(reader.Peek() != -1){ //ファイルの終端まで繰り返し
                // The split is on single spaces, so a value cannot contain a space: for "&name A
                // B" only "A" is stored. Two spaces in a row produce an empty token.
                string[] line = reader.ReadLine().Split(' '); //タグ列の読み込み
                // A start tag seen while a block is still open drops the unfinished record,
                // because it is replaced without being added.
                if(line[0] == "&TEIJI_start"){ //定時報告項目タグを見つけたらデータ変数リセット、スコープ内の処理を開始
                    flag_TEIJI = true;
                    data_TEIJI =new Data_TEIJI();
                    bld_desc = new StringBuilder("");
                }else if(line[0] == "&TEIJI_end"){ //定時報告項目タグの終了を受け取ったら、スコープ内の処理を終了し、配列に登録する処理を行う
                    flag_TEIJI = false;
                    data_TEIJI_list.Add(data_TEIJI);
                }else if(flag_TEIJI == true){ //定時報告項目タグの内部処理

                    // While a TEIJI block is open, every other line reaches this switch, including
                    // other blocks' start tags. Those match no case and are ignored.
                    switch(line[0]){ //タグ上で指定した変数に入れるデータを読み込む

                        case "&number":
                            data_TEIJI.number = Convert.ToInt32(line[1]);
                            break;
                        case "&name":
                            data_TEIJI.name = line[1];
                            break;
                        case "&enable":
                            data_TEIJI.enable = Convert.ToBoolean(line[1]);
                            break;
                        case "&img":
                            data_TEIJI.image = Resources.Load<Sprite>(line[1]);
                            data_TEIJI.imagepath = line[1];
                            break;
                        // Example: "&imgkakudai pic 0.5 -1 2 2" gives path "pic", position 0.5,-1
                        // and scale 2,2. InvariantCulture makes a dot the decimal point in any
                        // locale. Fewer than five numbers throws.
                        case "&imgkakudai": //拡大表示で表示する画像の登録
                            Kakudai kaku = new Kakudai();
                            kaku.imagepathkakudai = line[1];
                            kaku.x_pos = float.Parse(line[2], CultureInfo.InvariantCulture);
                            kaku.y_pos = float.Parse(line[3], CultureInfo.InvariantCulture);
                            kaku.x_scale = float.Parse(line[4], CultureInfo.InvariantCulture);
                            kaku.y_scale = float.Parse(line[5], CultureInfo.InvariantCulture);
                            data_TEIJI.kakudai_list.Add(kaku);
                            break;
                        // The two characters backslash and n become a newline. Fragments are
                        // appended with no separator, so "&desc a" then "&desc b" store "ab".
                        case "&desc":
                            line[1] = line[1].Replace("\\n", "\n");
                            bld_desc.Append(line[1]);
                            break;
                        // If this tag does not come before the end tag, desc stays null. The
                        // gathered text is then lost when the next start tag resets the builder.
                        case "&desc_end":
                            data_TEIJI.desc = bld_desc.ToString();
                            bld_desc.Clear();
                            break;
                    }
                }else if(line[0] == "&IDOU_start"){
                    flag_IDOU = true;
                    data_IDOU = new Data_IDOU();
                    bld_desc = new StringBuilder("");
                }else if(line[0] == "&IDOU_end"){
                    flag_IDOU = false;
                    data_IDOU_list.Add(data_IDOU);
                }else if(flag_IDOU == true){
                    
                    // Follows the TEIJI pattern without the kakudai list. Category, division and
                    // place are stored exactly as given.
                    switch(line[0]){

                        case "&category":
                            data_IDOU.category = Convert.ToInt32(line[1]);
                            break;
                        case "&number":
                            data_IDOU.number = Convert.ToInt32(line[1]);
                            break;
                        case "&division":
                            data_IDOU.division = line[1];
                            break;
                        case "&place":
                            data_IDOU.place = line[1];
                            break;
                        case "&name":
                            data_IDOU.name = line[1];
                            break;
                        case "&enable":
                            data_IDOU.enable = Convert.ToBoolean(line[1]);
                            break;
                        case "&img":
                            data_IDOU.image = Resources.Load<Sprite>(line[1]);
                            data_IDOU.imagepath = line[1];
                            break;
                        case "&desc":
                            line[1] = line[1].Replace("\\n", "\n");
                            bld_desc.Append(line[1]);
                            break;
                        case "&desc_end":
                            data_IDOU.desc = bld_desc.ToString();
                            bld_desc.Clear();
                            break;
                    }
                }else if(line[0] == "&KAIWA_start"){
                    flag_KAIWA = true;
                    data_KAIWA = new Data_KAIWA();
                    bld_desc = new StringBuilder("");
                }else if(line[0] == "&KAIWA_end"){
                    flag_KAIWA = false;
                    data_KAIWA_list.Add(data_KAIWA);
                }else if(flag_KAIWA == true){
                    
                    // "&alread" is parsed like "&enable". Convert.ToBoolean accepts True or False
                    // in any letter case.
                    switch(line[0]){

                        case "&number":
                            data_KAIWA.number = Convert.ToInt32(line[1]);
                            break;
                        case "&partner":
                            data_KAIWA.partner = line[1];
                            break;
                        case "&name":
                            data_KAIWA.name = line[1];
                            break;
                        case "&enable":
                            data_KAIWA.enable = Convert.ToBoolean(line[1]);
                            break;
                        case "&alread":
                            data_KAIWA.alread = Convert.ToBoolean(line[1]);
                            break;
                        case "&desc":
                            line[1] = line[1].Replace("\\n", "\n");
                            bld_desc.Append(line[1]);
                            break;
                        case "&desc_end":
                            data_KAIWA.desc = bld_desc.ToString();
                            bld_desc.Clear();
                            break;
                    }
                }else if(line[0] == "&CHOSA_start"){
                    flag_CHOSA = true;
                    data_CHOSA = new Data_CHOSA();
                    bld_desc = new StringBuilder("");
                }else if(line[0] == "&CHOSA_end"){
                    flag_CHOSA = false;
                    data_CHOSA_list.Add(data_CHOSA);
                }else if(flag_CHOSA == true){
                    // CHOSA records have no description, so "&desc" lines inside this block match
                    // no case and are ignored.
                    switch(line[0]){
                        case "&number":
                            data_CHOSA.number = Convert.ToInt32(line[1]);
                            break;
                        case "&name":
                            data_CHOSA.name = line[1];
                            break;
                        case "&place":
                            data_CHOSA.place = line[1];
                            break;
                        case "&enable":
                            data_CHOSA.enable = Convert.ToBoolean(line[1]);
                            break;
                        case "&alread":
                            data_CHOSA.alread = Convert.ToBoolean(line[1]);
                            break;

                    }
                }else if(line[0] == "&SENTAKU_start"){
                    flag_SENTAKU = true;
                    data_SENTAKU = new Data_SENTAKU();
                    bld_desc = new StringBuilder("");
                }else if(line[0] == "&SENTAKU_end"){
                    flag_SENTAKU = false;
                    // The record carries its gathered choices in its own list, and the next start
                    // tag creates a new record with an empty list.
                    data_SENTAKU_list.Add(data_SENTAKU);
                }else if(flag_SENTAKU == true){
                    switch(line[0]){
                        case "&number":
                            data_SENTAKU.number = Convert.ToInt32(line[1]);
                            break;
                        case "&name":
                            data_SENTAKU.name = line[1];
                            break;
                        case "&enable":
                            data_SENTAKU.enable = Convert.ToBoolean(line[1]);
                            break;
                        // Example: "&sentakushi 1 yes ok" adds choice 1 with text "yes" and result
                        // "ok". int.Parse reads the number in the current culture.
                        case "&sentakushi":
                            Sentakushi sentakushi = new Sentakushi();
                            sentakushi.number = int.Parse(line[1]);
                            sentakushi.bunsyo = line[2];
                            sentakushi.result = line[3];
                            data_SENTAKU.sentakushi_list.Add(sentakushi);
                            break;
                    }
                }

                
            }




        }
    }

}
