using System.Globalization;
using System.IO;
using NovelGame;
using UnityEngine;
using Xunit;

[Collection("in-process")]
public class InventoryTests
{
    [Fact]
    public void InventoryReadFillsEverySection()
    {
        string folder = Game.NewFolder();
        Directory.CreateDirectory(Path.Combine(folder, "Resources", "Inventory"));
        File.WriteAllText(Path.Combine(folder, "Resources", "Inventory", "Small.txt"), string.Join("\n",
            "&TEIJI_start", "&number 0", "&name 資料", "&enable false", "&img Images/Item/doc",
            "&imgkakudai Images/Item/doc_1 1.5 -2 3 4", "&imgkakudai Images/Item/doc_2 0 0 1 1",
            "&desc 一行目", "&desc \\n二行目", "&desc_end", "&TEIJI_end",
            "&IDOU_start", "&category 1", "&number 3", "&division minor", "&place Office", "&name 事務所", "&enable true",
            "&img Images/Place/office", "&desc 自分の事務所。", "&desc_end", "&IDOU_end",
            "&KAIWA_start", "&number 2", "&partner maika", "&name 話題", "&enable true", "&alread false", "&desc 話題", "&desc_end", "&KAIWA_end",
            "&CHOSA_start", "&number 5", "&name Office_check_1", "&place Office", "&enable true", "&alread true", "&CHOSA_end",
            "&SENTAKU_start", "&number 1", "&name 質問", "&enable true", "&sentakushi 0 はい sec_yes", "&sentakushi 1 いいえ sec_no", "&SENTAKU_end"));
        Application.dataPath = folder;

        var inventory = new Inventory();
        inventory.InventoryRead("Inventory/Small");

        Inventory.Data_TEIJI item = Assert.Single(inventory.data_TEIJI_list);
        Assert.Equal(("資料", false, "Images/Item/doc", "一行目\n二行目"), (item.name, item.enable, item.imagepath, item.desc));
        Assert.Equal(2, item.kakudai_list.Count);
        Assert.Equal(("Images/Item/doc_1", 1.5f, -2f, 3f, 4f), (item.kakudai_list[0].imagepathkakudai, item.kakudai_list[0].x_pos, item.kakudai_list[0].y_pos, item.kakudai_list[0].x_scale, item.kakudai_list[0].y_scale));
        Assert.Equal("Images/Item/doc_2", item.kakudai_list[1].imagepathkakudai);
        Inventory.Data_IDOU place = Assert.Single(inventory.data_IDOU_list);
        Assert.Equal((1, 3, "minor", "Office", "事務所", true, "自分の事務所。"), (place.category, place.number, place.division, place.place, place.name, place.enable, place.desc));
        Inventory.Data_KAIWA topic = Assert.Single(inventory.data_KAIWA_list);
        Assert.Equal((2, "maika", "話題", true, false), (topic.number, topic.partner, topic.desc, topic.enable, topic.alread));
        Inventory.Data_CHOSA point = Assert.Single(inventory.data_CHOSA_list);
        Assert.Equal((5, "Office_check_1", "Office", true, true), (point.number, point.name, point.place, point.enable, point.alread));
        Inventory.Data_SENTAKU choice = Assert.Single(inventory.data_SENTAKU_list);
        Assert.Equal((1, 2), (choice.number, choice.sentakushi_list.Count));
        Assert.Equal((1, "いいえ", "sec_no"), (choice.sentakushi_list[1].number, choice.sentakushi_list[1].bunsyo, choice.sentakushi_list[1].result));

        // Under a locale with a decimal comma the zoom image's dotted numbers keep their value.
        CultureInfo before = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
        var french = new Inventory();
        french.InventoryRead("Inventory/Small");
        CultureInfo.CurrentCulture = before;
        Assert.Equal(1.5f, french.data_TEIJI_list[0].kakudai_list[0].x_pos);
    }
}
