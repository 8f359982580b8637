//章节宝箱
public class ChapterRewadBox
{
	//领取每个宝箱需要的章节星数
	public static int[] needStar = { 3, 6, 9 };
}
