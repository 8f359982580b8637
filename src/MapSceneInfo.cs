/*
 * One map row; ChapterList is not serialized and is filled after loading.
 */
using System.Collections.Generic;

//地图表
[System.Serializable]
public class MapSceneInfo
{
	public int id;
	public string name;
	//本图的章节，载入后由 LocalData 填入
	[System.NonSerialized]
	public List<ChapterInfo> ChapterList = new List<ChapterInfo>();
}
