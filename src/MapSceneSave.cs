/*
 * Saved state of one map: its id and its chapters' saves.
 */
using System.Collections.Generic;

public class MapSceneSave
{
	public int id;
	public List<ChapterSave> chaptersavelist = new List<ChapterSave>();
}
