//英雄升星
public class HeroStageUpInfo
{
	public HeroSave save;
	public int oldstep;
	public int newstep;

	/// <summary>
	/// Keeps the HeroSave reference passed in rather than a copy.
	/// </summary>
	public HeroStageUpInfo(HeroSave _save, int _oldstep, int _newstep)
	{
		save = _save;
		oldstep = _oldstep;
		newstep = _newstep;
	}
}
