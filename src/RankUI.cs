/*
 * Fills a rank badge component with the name from the rank table, the icon, the star count and the
 * display controllers.
 */
using FairyGUI;

//段位: 名称 图标 星星
public class RankUI
{
    GComponent gcom;

    public void Init(GComponent c)
    {
        gcom = c;
    }

    //玩家自己的段位
    public void Refresh(bool self, int size)
    {
        Refresh(GameManager.GetInstance().savedata.account.rank, GameManager.GetInstance().savedata.account.rankstar, self, size);
    }

    //self: 显示星星 size: 图标大小
    public void Refresh(int rank, int star, bool self, int size)
    {
        gcom.GetChild("title").text = GameManager.GetInstance().localdata.GetRankInfo(rank).name;
        gcom.GetChild("icon").icon = "ui://arena/rank" + rank;
        gcom.GetController("star").selectedIndex = star;
        gcom.GetController("self").selectedIndex = self ? 1 : 0;
        gcom.GetController("size").selectedIndex = size;
    }
}
