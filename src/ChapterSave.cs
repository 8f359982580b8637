/*
 * Holds one chapter's save. GetInfo searches localdata.chapters by id and returns null if none
 * matches.
 */
using System.Collections.Generic;

public class ChapterSave
{
	public int id;
	public ChapterRewardStat crewardstat;
	public List<LevelSave> levelsavelist = new List<LevelSave>();

	public ChapterInfo GetInfo()
	{
		foreach (ChapterInfo info in GameManager.GetInstance().localdata.chapters) {
			if (info.id == id) {
				return info;
			}
		}
		return null;
	}
}
