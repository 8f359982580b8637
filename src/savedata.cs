/*
 * Keeps the player's progress in a local SQLite file and mirrors it in in-memory lists on this
 * object. Init copies the bundled database to the persistent folder on first run or when new data
 * is requested, adds any missing Account columns, and reads every table into memory through
 * LoadSaveData before seeding a new save. Most setters then change the in-memory value and write
 * the same value to the database, opening and closing the shared connection themselves.
 * GetAllSaveData turns the memory state into JSON, RestoreSave writes such JSON back into the
 * tables, and GetSaveFromNet reads it into a separate SaveData. The map, chapter and level views
 * are rebuilt from GameManager's localdata on every load, and they share their LevelSave and
 * ChapterRewardStat objects with the flat lists.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;


/// <summary>
/// Some methods reach the game's instance through GameManager.GetInstance().savedata rather than
/// this object, so on another instance they read that object's lists.
/// </summary>
public class SaveData  {

	
	
	//从web端获取到的pay str
	public List<paystrInfo> paystrList = new List<paystrInfo>();
	
	

	/// <summary>
	/// Nothing is loaded here. A usable save needs Init. GetSaveFromNet also uses this constructor
	/// to build a detached object that has no database path.
	/// </summary>
	public SaveData()
	
	{
		
	}
	/// <summary>
	/// When not empty, this replaces Application.persistentDataPath as the root of the hylm folder
	/// that holds the live database. It must be set before Init, because Init and LiveDatabasePath
	/// both read it.
	/// </summary>
	public string persistendatapath = string.Empty;
	public Account account = new Account();
	/// <summary>
	/// Owned heroes with their level and step. The team itself is kept separately as ids in
	/// account.teamlist.
	/// </summary>
	public List<HeroSave> herolist = new List<HeroSave>();
	public List<EquipSave> equiplist = new List<EquipSave>();
	public List<EquipPieceSave> equippiecesaves = new List<EquipPieceSave>();
	/// <summary>
	/// One entry per level in localdata, created by LoadSaveData even for levels never played, plus
	/// any that UpdateLevelSave appends for unknown ids.
	/// </summary>
	public List<LevelSave> levelsaves = new List<LevelSave>();
	/// <summary>
	/// Built by InitLevelSceneData. Each ChapterSave points at the same LevelSave and
	/// ChapterRewardStat objects held in levelsaves and chapterrewardstats.
	/// </summary>
	public List<ChapterSave> chaptersaves = new List<ChapterSave>();
	public List<MapSceneSave> mapscenesaves = new List<MapSceneSave>();
	public List<TrainSave> trainsaves = new List<TrainSave>();
	public List<ChapterRewardStat> chapterrewardstats = new List<ChapterRewardStat>();
	/// <summary>
	/// The next level to play, given as map scene, chapter and level ids. All three start at 1 and
	/// are replaced only when GetNextLevel returns a positive level id.
	/// </summary>
	public int NewMapSceneID = 1;
	public int NewChapterID = 1;
	public int NewLevelID = 1;
	/// <summary>
	/// One connection object shared by the methods below. Each operation opens it on saveData and
	/// closes it again, so the connection is not left open between public calls.
	/// </summary>
	private SQLiteDB db = new SQLiteDB();
	/// <summary>
	/// Full path of the live database file, set in Init. Until then it is empty, so every database
	/// method depends on Init having run first.
	/// </summary>
	private string saveData = string.Empty;
	
	
	/// <summary>
	/// 初始化存档数据
	/// </summary>
	public void Init(bool newdata)
	
	{
		// The bundled copy is always read, even when a live file already exists. The bytes are
		// written out only when a new save is needed.
		byte[] bytes = DatabaseData("savedata.db");
		
		string dbpath = LiveDatabasePath("savedata.db");
		saveData = dbpath;
		
		Debug.Log(dbpath);
		
		bool newSave = false;
		
		if( bytes != null )
		
			
			
		{
			
			
			
			// An existing live file is kept unless newdata is true. With newdata it is overwritten
			// by the bundled copy and the run is treated as a first login.
			if( !File.Exists(dbpath) || newdata)
			
			{
				
				newSave = true;
				
				// The folder must exist before FileStream can create the file. The root chosen
				// here matches the one LiveDatabasePath used for dbpath.
				if( persistendatapath != string.Empty ){
					
					Directory.CreateDirectory( persistendatapath + "/hylm/" );
				}
				else{
					
					
					Directory.CreateDirectory( Application.persistentDataPath + "/hylm/" );
					
				}
				
				// A failed write is only logged. The column checks and the load below still run
				// against whatever file is at dbpath.
				try
				{
					
					
					using( FileStream fsstream = new FileStream( dbpath , FileMode.Create , FileAccess.Write ) )
					
					{
						
						fsstream.Write(bytes, 0, bytes.Length);
						
					}
					
				}
				catch(Exception e)
				
				{
					
					Debug.Log(e);
					
				}
				
				
			}
			
		}
		
		
		//客户端穿越审计，新增三个字段，验证是否有SaveID存在账户表
		if(!isContainsColumnInTheSaveData("Account", "AutoSaveTime"))
		{
			//表中不存在该字段，增加三个字段
			CreatNewColumnToSaveData("Account", "AutoSaveTime", "TEXT");
			// The three audit columns are added together, so only AutoSaveTime is probed. Each new
			// column starts at 0 through the column default, and LoadSaveData reads the text 0 as
			// DateTime.MinValue for the time.
			CreatNewColumnToSaveData("Account", "SaveID", "INTEGER");
			CreatNewColumnToSaveData("Account", "SaveAccount", "TEXT");
			
			
		}
		
		//本地老的存档的id备份起来
		bool oldBackup = false;
		// OldSaveID is probed on its own. The first time it is added, oldBackup records that the
		// current SaveID must be copied into it after loading.
		if(!isContainsColumnInTheSaveData("Account", "OldSaveID"))
		{
			CreatNewColumnToSaveData("Account", "OldSaveID", "INTEGER");
			oldBackup = true;
		}
		
		// LoadSaveData queries db without opening it, so the call must stay between this Open and
		// Close. It also reads the audit columns, which is why the column checks come first.
		db.Open(saveData);
		LoadSaveData();
		db.Close();
		
		// Only a save with a positive SaveID at the moment OldSaveID was created gets that id
		// copied. Later starts skip this step, because the column already exists.
		if(oldBackup && account.saveid>0)
		{
			Debug.Log("检测到老存档id:"+account.saveid);
			SetOldSaveID(account.saveid);	
		}

		// A flag left at 1 by the previous run costs one rank star. The flag is then written back
		// to 0 on every start.
		if(account.isAIBattling==1)

		{

			MinusRankStar();
			
		}

		IsAIBattling(false);
		
		
		
		//是第一次登录
		
		if(newSave){
			
			
			// First-login seeding: ten free mop-ups, power raised by MaxPower, and hero 1 added
			// and placed into the team. The action counters that the Add...Count methods expect
			// are then created with value 0.
			SetFreeMopUpCount(10);
			
			
			AddPower(GameManager.GetInstance().MaxPower);
			
			AddHeroSaveById(1, true);

			
			// Each key created here is later read with int.Parse by an Add...Count method, so
			// those methods rely on this object. Load is the only counter created on demand.
			LitJson.JsonData jsondata = new LitJson.JsonData();
			jsondata["clicksendbtn"] = 0;
			jsondata["buysend"] = 0;
			jsondata["clicksendherobtn"] = 0;
			jsondata["buysendhero"] = 0;
			jsondata["pay"] = 0;
			SetAction(jsondata.ToJson());
			
			
		}
		
		// Runs on every start, after the save is loaded. The code table is filled only while it is
		// empty.
		LoadCodeToSaveData();
		
	}
	
	
	
	/// <summary>
	/// 装载存档
	/// </summary>
	private void LoadSaveData()
	
	{
		
		
		// Every list is cleared and account is replaced, so calling this again, as RestoreSave
		// does, rebuilds the state instead of appending to it.
		account = new Account();
		
		herolist.Clear();
		
		equiplist.Clear();
		
		equippiecesaves.Clear();
		
		levelsaves.Clear();
		
		chaptersaves.Clear();

		mapscenesaves.Clear();
		
		trainsaves.Clear();
		
		chapterrewardstats.Clear();
		
		paystrList.Clear();
		
		
		//计算地图，章节，关卡记录
		
		
		
		SQLiteQuery qr = new SQLiteQuery(db, "SELECT * FROM Account" );
		// Only the first Account row is read. A table with no rows leaves account at its defaults.
		if( qr.Step() )
		
		{
			
			account.coin = qr.GetInteger("Coin");
			
			account.diamond = qr.GetInteger("Diamond");
			
			account.accountlv = qr.GetInteger("AccountLV");
			
			account.power = qr.GetInteger("Power");
			
			// Times are stored as text by DateTime.ToString and read back with DateTime.Parse,
			// both in the current culture. The text 0, which new columns and new saves hold,
			// stands for DateTime.MinValue.
			string recoverstr = qr.GetString("PowerRecoverTime");
			
			if(recoverstr == "0"){
				
				account.powerRecoverTime = DateTime.MinValue; 
			}
			else{
				
				account.powerRecoverTime = DateTime.Parse(recoverstr);
				
			}
			
			string recoverbegintime  = qr.GetString("PowerRecoverBeginTime");
			
			if(recoverbegintime == "0"){
				
				
				account.powerRecoverBeginTime = DateTime.MinValue;
				
			}else{
				
				
				account.powerRecoverBeginTime = DateTime.Parse(recoverbegintime);
				
			}
			
			
			
			account.logindate = qr.GetString ("LoginDate");
			
			account.nickname =  qr.GetString("NickName");
			
			account.freemopupcount = qr.GetInteger("FreeMopUpCount");
			
			
			//已解锁的英雄中出站的
			string team = qr.GetString("Team");
			// Team is a comma list of hero ids by slot. For example, 1,0,3 gives teamlist [1,0,3],
			// where 0 marks an empty slot. Every part must parse as an integer.
			string[] s = team.Split(',');
			for (int i = 0; i < s.Length; i++) {
				account.teamlist.Add(int.Parse(s[i]));
			}
			
			//竞技排行
			string rank = qr.GetString("Rank");
			// Rank is stored as rank,stars. For example, 3,2 means rank 3 with two stars. Both
			// parts must be present.
			s = rank.Split(',');
			account.rank = int.Parse(s[0]);
			account.rankstar = int.Parse(s[1]);
			
			
			string guide = qr.GetString("Guide");
			// Guide holds the guide flags in order. SetGuide and SetSpeedGuideOver later index
			// positions 0 to 4, so the stored list needs five entries.
			string[] strlist = guide.Split(',');
			foreach (string key in strlist) {
				account.guide.Add(int.Parse(key));
			}
			
			
			account.action = qr.GetString("Action");
			
			
			account.isAIBattling = qr.GetInteger("IsAIBattling");
			
			account.cdk_uid = qr.GetString("cdk_uid");
			
			
			account.AccountID = qr.GetString("AccountID");
			
			account.teamRedPoint = qr.GetInteger("TeamRedPoint");
			
			account.highestRank = qr.GetInteger("HighestRank");
			
			
			//客户端穿越审计的三个字段
			string autoSaveTime = qr.GetString("AutoSaveTime");
			if(autoSaveTime.Equals("0"))
			{
				account.autoSaveTime = DateTime.MinValue;
			}
			else
			{
				account.autoSaveTime = DateTime.Parse(autoSaveTime);
			}
			account.saveid = qr.GetInteger("SaveID");
			account.saveaccount = qr.GetString("SaveAccount");
			account.oldsaveid = qr.GetInteger("OldSaveID");
		}
		qr.Release();
		
		//--------------英雄--------------
		qr = new SQLiteQuery(db, "SELECT * FROM Hero");
		while (qr.Step()) {
			HeroSave herosave = new HeroSave();
			herosave.id = qr.GetInteger("ID");
			herosave.lv = qr.GetInteger("Lv");
			
			herosave.step = qr.GetInteger("Step");
			
			
			herolist.Add(herosave);
		}
		qr.Release();
		
		//--------------装备--------------
		qr = new SQLiteQuery(db, "SELECT * FROM Equip Order By ID");
		// Ordered by ID, so equiplist and the lookups over it meet lower ids first.
		while (qr.Step()) {
			EquipSave equipsave = new EquipSave();
			equipsave.id = qr.GetInteger("ID");
			equipsave.lv = qr.GetInteger("Lv");
			equipsave.step = qr.GetInteger("Step");
			equipsave.host = qr.GetInteger("Host");
			equipsave.hostpos = qr.GetInteger("HostPos");
			equiplist.Add(equipsave);
		}
		qr.Release();
		
		//---装备碎片-----
		qr = new SQLiteQuery(db, "SELECT * FROM EquipPiece Order By ID");
		while (qr.Step()) {
			EquipPieceSave equippiecesave = new EquipPieceSave();
			equippiecesave.id = qr.GetInteger("ID");
			equippiecesave.count = qr.GetInteger("Count");
			
			equippiecesaves.Add(equippiecesave);
		}
		qr.Release();
		
		//-------训练室-----
		qr = new SQLiteQuery(db, "SELECT * FROM Train");
		while (qr.Step()) {
			TrainSave traisave = new TrainSave();
			traisave.id = qr.GetInteger("ID");
			traisave.heroid = qr.GetInteger("HeroID");
			traisave.traintime = qr.GetString("TrainTime");
			traisave.targetlv = qr.GetInteger("TargetLv");
			traisave.monsterid = qr.GetInteger("MonsterID");
			trainsaves.Add(traisave);
		}
		
		

		// Pending payment orders are loaded only when order checking is enabled and the internal
		// network is not in use. Otherwise paystrList stays empty after the clear above.
		if(GSDKpay.IsCheckOrder && !GSDKpay.IsInternalNetwork){	
		
			qr.Release();

			//--------------PayStrList--------------
			qr = new SQLiteQuery(db, "SELECT * FROM PayStrList");
			while (qr.Step()) {
				paystrInfo info;
				info = new paystrInfo();
				info.count = qr.GetInteger("Count");
				info.orderid = qr.GetString("OrderIDStr");
				info.propid = qr.GetString("PropID");
				info.hasSendMessage= false;
				paystrList.Add(info);
				
			}

		}
		
		// Releases whichever query is current: the PayStrList query when that branch ran,
		// otherwise the Train query.
		qr.Release();
		//--------------章节--------------
		qr = new SQLiteQuery(db, "SELECT * FROM Chapter");
		// One reward state per chapter in localdata is made first, with BoxRewardStat 0, so
		// chapters without a database row still have an entry.
		for (int i = 0; i < GameManager.GetInstance().localdata.chapters.Count; i++) {
			ChapterRewardStat stat = new ChapterRewardStat();
			stat.id = GameManager.GetInstance().localdata.chapters[i].id;
			stat.BoxRewardStat = 0;
			chapterrewardstats.Add(stat);
		}
		
		
		
		while (qr.Step()) {
			
			int id = qr.GetInteger("ID");
			int boxrewardstat = qr.GetInteger("BoxRewardStat");
			
			// Rows are placed by position, which assumes chapter ids run 1, 2, 3 in the same order
			// as localdata.chapters. For example, a row with ID 4 writes to index 3.
			chapterrewardstats[id-1].BoxRewardStat = boxrewardstat;
		}
		qr.Release();
		
		//--------------关卡--------------
		qr = new SQLiteQuery(db, "SELECT * FROM Level");
		// Likewise, one LevelSave per level in localdata is made with no stars and no challenges,
		// so every level exists before it is ever played.
		for (int i = 0; i < GameManager.GetInstance().localdata.levels.Count; i++) {
			LevelSave levelsave = new LevelSave();
			levelsave.id = GameManager.GetInstance().localdata.levels[i].id;
			levelsave.star = 0;
			levelsave.challengeTimes = 0;
			levelsaves.Add(levelsave);
		}
		
		
		
		
		while (qr.Step()) {
			int id = qr.GetInteger("ID");
			int star = qr.GetInteger("Star");
			int challengetimes = qr.GetInteger("ChallengeTimes");
			
			// A row is applied only when its id lies between the first level id and the level
			// count. With 120 levels starting at 1, a row with ID 130 is ignored.
			if(id >= GameManager.GetInstance().localdata.levels[0].id && id <= GameManager.GetInstance().localdata.levels.Count){
				
				LevelSave lsave = GetLevelSave(id);
				lsave.star = star;
				
				lsave.challengeTimes = challengetimes;
			}
			
		}
		
		qr.Release();
		
		//初始化关卡数据
		
		InitLevelSceneData();
		
	}
	
	/// <summary>
	/// Stamps the current local time. Like the other Account setters, it updates every Account row,
	/// and LoadSaveData reads only the first one.
	/// </summary>
	public void RefreshAutoSaveTime()
	{
		account.autoSaveTime = DateTime.Now;
		db.Open(saveData);
		
		SQLiteQuery qr = new SQLiteQuery(db, "UPDATE Account SET AutoSaveTime=(?)");
		
		qr.Bind(account.autoSaveTime.ToString());
		
		qr.Step();
		
		qr.Release();
		
		db.Close();
	}
	
	/// <summary>
	/// Writes the id that Init backs up from an older save. RestoreSave resets this column to 0 in
	/// its SQL.
	/// </summary>
	public void SetOldSaveID(int id)
	{
		account.oldsaveid = id;
		db.Open(saveData);
		
		SQLiteQuery qr = new SQLiteQuery(db, "UPDATE Account SET OldSaveID=(?)");
		
		qr.Bind(id);
		
		qr.Step();
		
		qr.Release();
		
		db.Close();
	}
	
	/// <summary>
	/// Sets the save id of the audit fields. RestoreSave clears it to 0, and this method is the
	/// call that writes it again.
	/// </summary>
	public void SetSaveID(int id)
	{
		account.saveid = id;
		db.Open(saveData);
		
		SQLiteQuery qr = new SQLiteQuery(db, "UPDATE Account SET SaveID=(?)");
		
		qr.Bind(id);
		
		qr.Step();
		
		qr.Release();
		
		db.Close();
	}
	
	public void SetSaveAccount(string s)
	{
		account.saveaccount = s;
		db.Open(saveData);
		
		SQLiteQuery qr = new SQLiteQuery(db, "UPDATE Account SET SaveAccount=(?)");
		
		qr.Bind(s);
		
		qr.Step();
		
		qr.Release();
		
		db.Close();
	}
	
	
    /// <summary>
    /// 获取所有当前存档内容
    /// </summary>
	public string GetAllSaveData()
	{
		
		
		// Builds the JSON text for the whole save. RestoreSave reads the same top-level keys back,
		// and each entry's fields come from that type's GetJson.
		LitJson.JsonData jsonData = new LitJson.JsonData();
		
		jsonData["Account"] = account.GetJson();
		
		// Each array is made from an empty string and switched to the Array type, so a list with
		// no items still serializes as an empty array.
		jsonData["Chapter"] = new LitJson.JsonData(string.Empty);
		jsonData["Chapter"].SetJsonType(LitJson.JsonType.Array);
		for (int i = 0; i < chapterrewardstats.Count; i++) {
			jsonData["Chapter"].Add(chapterrewardstats[i].GetJson());
		}
		
		jsonData["Equip"] = new LitJson.JsonData(string.Empty);
		jsonData["Equip"].SetJsonType(LitJson.JsonType.Array);
		for (int i = 0; i < equiplist.Count; i++) {
			jsonData["Equip"].Add(equiplist[i].GetJson());
		}
		
		jsonData["EquipPiece"] = new LitJson.JsonData(string.Empty);
		jsonData["EquipPiece"].SetJsonType(LitJson.JsonType.Array);
		for (int i = 0; i < equippiecesaves.Count; i++) {
			jsonData["EquipPiece"].Add(equippiecesaves[i].GetJson());
		}
		
		jsonData["Hero"] = new LitJson.JsonData(string.Empty);
		jsonData["Hero"].SetJsonType(LitJson.JsonType.Array);
		for (int i = 0; i < herolist.Count; i++) {
			jsonData["Hero"].Add(herolist[i].GetJson());
		}
		
		jsonData["Level"] = new LitJson.JsonData(string.Empty);
		jsonData["Level"].SetJsonType(LitJson.JsonType.Array);
		for (int i = 0; i < levelsaves.Count; i++) {
			jsonData["Level"].Add(levelsaves[i].GetJson());
		}
		
		jsonData["PayStrList"] = new LitJson.JsonData(string.Empty);
		jsonData["PayStrList"].SetJsonType(LitJson.JsonType.Array);
		for (int i = 0; i < paystrList.Count; i++) {
			jsonData["PayStrList"].Add(paystrList[i].GetJson());
		}
		
		jsonData["Train"] = new LitJson.JsonData(string.Empty);
		jsonData["Train"].SetJsonType(LitJson.JsonType.Array);
		for (int i = 0; i < trainsaves.Count; i++) {
			jsonData["Train"].Add(trainsaves[i].GetJson());
		}
		
		// The size counts characters of the JSON text. For example, 5120 characters log as 5.00kb.
		Debug.Log("存档容量"+(jsonData.ToJson().Length/1024.0f).ToString("f2")+"kb");
		
		return jsonData.ToJson();
		
		
	}
	
	/// <summary>
	/// 获取云存档的内容
	/// </summary>
	/// <returns>The save from net.</returns>
	/// <param name="data">Data.</param>
	public SaveData GetSaveFromNet(LitJson.JsonData data)
	{
		
		// Each part is turned back into text and parsed again as JSON before its fields are read.
		LitJson.JsonData Account = LitJson.JsonMapper.ToObject(data["Account"].ToString());

		// The result never gets a database path. It carries only levels, a few account fields,
		// heroes and equipment, so its other lists stay empty.
		SaveData save = new SaveData();
		
		for (int i = 0; i < data["Level"].Count; i++) {
			
			
			LitJson.JsonData level = LitJson.JsonMapper.ToObject(data["Level"][i].ToString());
			LevelSave lsave = new LevelSave();
			lsave.id = int.Parse(level["ID"].ToString());
			lsave.star = int.Parse(level["star"].ToString());
			lsave.challengeTimes = int.Parse(level["challengeTimes"].ToString());			
			save.levelsaves.Add(lsave);
		}
		
		//计算当前最大等级
		int maxlevel = GetLevelRecord(save);
		
		// GetNextLevel returns the level, chapter and map scene ids in that order. The defaults of
		// 1 are kept when its level id is not positive.
		int[] nextlevel = GameManager.GetInstance().localdata.GetNextLevel(maxlevel);
		
		if( nextlevel[0] > 0 ){
			
			
			save.NewLevelID = nextlevel[0];
			
			save.NewChapterID = nextlevel[1];
			
			save.NewMapSceneID = nextlevel[2];	
			
		}
		
		save.account.nickname = Account["NickName"].ToString();
		
		string s = Account["Rank"].ToString();
		string[] strs = s.Split(',');
		// The cloud Rank uses the same rank,stars text as the Account column.
		save.account.rank = int.Parse(strs[0]);
		save.account.rankstar = int.Parse(strs[1]);
		
		save.account.coin = int.Parse(Account["Coin"].ToString());
		
		save.account.diamond = int.Parse(Account["Diamond"].ToString());
		
		save.account.power = int.Parse(Account["Power"].ToString());
		
		string team = Account["Team"].ToString();
		strs = team.Split(',');
		for (int i = 0; i < strs.Length; i++) {
			save.account.teamlist.Add(int.Parse(strs[i]));
		}
		
		
		for (int i = 0; i < data["Hero"].Count; i++) {
			
			
			LitJson.JsonData hero = LitJson.JsonMapper.ToObject(data["Hero"][i].ToString());
			
			HeroSave hsave = new HeroSave();
			
			hsave.id = int.Parse(hero["ID"].ToString());
			
			hsave.lv = int.Parse(hero["lv"].ToString());
			
			hsave.step = int.Parse(hero["step"].ToString());
			
			save.herolist.Add(hsave);
		}
		
		
		for (int i = 0; i < data["Equip"].Count; i++) {
			
			
			LitJson.JsonData equip = LitJson.JsonMapper.ToObject(data["Equip"][i].ToString());
			
			EquipSave esave = new EquipSave();
			
			esave.id = int.Parse(equip["ID"].ToString());
			
			esave.lv = int.Parse(equip["lv"].ToString());
			
			esave.step = int.Parse(equip["step"].ToString());
			
			esave.host = int.Parse(equip["host"].ToString());
			
			esave.hostpos = int.Parse(equip["hostpos"].ToString());
			
			save.equiplist.Add(esave);
		}

		return save;
		
	}
	
	
	
	/// <summary>
	/// 还原到云端的存档
	/// </summary>
	public void RestoreSave(LitJson.JsonData data)
	
	{
		
		
		// Restoring overwrites the Account row, empties and refills each other table from the
		// JSON, and then reloads memory while the connection is still open.
		db.Open(saveData);
		
		// Placeholders are filled in Bind order, so the Bind calls below must stay in the same
		// order as the columns here. OldSaveID is reset to 0 in the SQL itself.
		SQLiteQuery qr = new SQLiteQuery(db, "UPDATE Account Set Coin=(?),Diamond=(?),AccountLV=(?),Rank=(?),Power=(?),LoginDate=(?),NickName=(?),Guide=(?),UID=(?),Team=(?),Action=(?) ,PowerRecoverTime=(?),PowerRecoverBeginTime=(?),FreeMopUpCount=(?),IsAIBattling=(?),cdk_uid=(?),AccountID=(?),TeamRedPoint=(?),HighestRank=(?),SaveID=(?),SaveAccount=(?),OldSaveID=0");
		
		LitJson.JsonData Account = LitJson.JsonMapper.ToObject(data["Account"].ToString());
		
		qr.Bind(int.Parse(Account["Coin"].ToString()));
		
		qr.Bind(int.Parse(Account["Diamond"].ToString()));
		
		// The cloud keys are not spelled uniformly; accountlv and teamRedPoint sit next to Coin
		// and HighestRank. Each key must match the JSON that was uploaded.
		qr.Bind(int.Parse(Account["accountlv"].ToString()));
		
		qr.Bind(Account["Rank"].ToString());
		
		qr.Bind(int.Parse(Account["Power"].ToString()));
		
		qr.Bind(Account["LoginDate"].ToString());
		
		qr.Bind(Account["NickName"].ToString());
		
		qr.Bind(Account["Guide"].ToString());
		
		// UID is always written as 0, not taken from the cloud data.
		qr.Bind(0);
		
		qr.Bind(Account["Team"].ToString());
		
		qr.Bind(Account["Action"].ToString());
		
		qr.Bind(Account["PowerRecoverTime"].ToString());
		
		qr.Bind(Account["PowerRecoverBeginTime"].ToString());
		
		qr.Bind(int.Parse(Account["FreeMopUpCount"].ToString()));
		
		qr.Bind(int.Parse(Account["IsAIBattling"].ToString()));
		
		qr.Bind(Account["cdk_uid"].ToString());
		
		qr.Bind(int.Parse(Account["AccountID"].ToString()));
		
		qr.Bind(int.Parse(Account["teamRedPoint"].ToString()));
		
		qr.Bind(int.Parse(Account["HighestRank"].ToString()));
		
		// SaveID and SaveAccount are both cleared to 0. SetSaveID and SetSaveAccount are the calls
		// that write them again.
		qr.Bind(0);
		qr.Bind(0);
		
		qr.Step();
		
		qr.Release();
		//----------章节----------
		qr = new SQLiteQuery(db, "DELETE FROM Chapter");
		qr.Step();
		qr.Release();
		// Each table is emptied first, so after the restore it holds exactly the cloud rows.
		// Chapter state comes from the Stat key.
		for (int i = 0; i < data["Chapter"].Count; i++) {
			qr = new SQLiteQuery(db, "INSERT INTO Chapter(ID,BoxRewardStat) VALUES(?,?)");
			
			LitJson.JsonData chapter = LitJson.JsonMapper.ToObject(data["Chapter"][i].ToString());
			
			qr.Bind(int.Parse(chapter["ID"].ToString()));
			qr.Bind(int.Parse(chapter["Stat"].ToString()));
			
			qr.Step();
			qr.Release();
		}
		
		
		//----------装备----------
		qr = new SQLiteQuery(db, "DELETE FROM Equip");
		qr.Step();
		qr.Release();
		for (int i = 0; i < data["Equip"].Count; i++) {
			qr = new SQLiteQuery(db, "INSERT INTO Equip(ID,Lv,Step,Host,HostPos) VALUES(?,?,?,?,?)");
			
			LitJson.JsonData equip = LitJson.JsonMapper.ToObject(data["Equip"][i].ToString());
			
			qr.Bind(int.Parse(equip["ID"].ToString()));
			qr.Bind(int.Parse(equip["lv"].ToString()));
			qr.Bind(int.Parse(equip["step"].ToString()));
			qr.Bind(int.Parse(equip["host"].ToString()));
			qr.Bind(int.Parse(equip["hostpos"].ToString()));
			
			qr.Step();
			qr.Release();
			
		}
		
		
		//----------装备碎片----------
		qr = new SQLiteQuery(db, "DELETE FROM EquipPiece");
		qr.Step();
		qr.Release();
		for (int i = 0; i < data["EquipPiece"].Count; i++) {
			qr = new SQLiteQuery(db, "INSERT INTO EquipPiece(ID,Count) VALUES(?,?)");
			
			LitJson.JsonData equippiece = LitJson.JsonMapper.ToObject(data["EquipPiece"][i].ToString());
			
			qr.Bind(int.Parse(equippiece["ID"].ToString()));
			qr.Bind(int.Parse(equippiece["count"].ToString()));
			
			qr.Step();
			qr.Release();
		}
		
		//----------英雄----------
		qr = new SQLiteQuery(db, "DELETE FROM Hero");
		qr.Step();
		qr.Release();
		for (int i = 0; i < data["Hero"].Count; i++) {
			// A restored hero's Equip1 to Equip4 columns are always 0. The equipment holder is
			// kept on the Equip rows through Host and HostPos.
			qr = new SQLiteQuery(db, "INSERT INTO Hero(ID,Lv,Step,Equip1,Equip2,Equip3,Equip4) VALUES(?,?,?,0,0,0,0)");
			
			LitJson.JsonData hero = LitJson.JsonMapper.ToObject(data["Hero"][i].ToString());
			
			qr.Bind(int.Parse(hero["ID"].ToString()));
			qr.Bind(int.Parse(hero["lv"].ToString()));
			qr.Bind(int.Parse(hero["step"].ToString()));
			
			qr.Step();
			qr.Release();
		}
		
		//----------关卡----------
		qr = new SQLiteQuery(db, "DELETE FROM Level");
		qr.Step();
		qr.Release();
		for (int i = 0; i < data["Level"].Count; i++) {
			qr = new SQLiteQuery(db, "INSERT INTO Level(ID,Star,ChallengeTimes) VALUES(?,?,?)");
			
			LitJson.JsonData level = LitJson.JsonMapper.ToObject(data["Level"][i].ToString());
			
			qr.Bind(int.Parse(level["ID"].ToString()));
			qr.Bind(int.Parse(level["star"].ToString()));
			qr.Bind(int.Parse(level["challengeTimes"].ToString()));
			
			qr.Step();
			qr.Release();
		}
		
		
		//----------PayStr----------
		qr = new SQLiteQuery(db, "DELETE FROM PayStrList");
		qr.Step();
		qr.Release();
		for (int i = 0; i < data["PayStrList"].Count; i++) {
			
			LitJson.JsonData info = LitJson.JsonMapper.ToObject(data["PayStrList"][i].ToString());
			
			// The cloud Count is copied as it is, unlike InsertPayStr, which always starts new
			// rows at 0.
			qr = new SQLiteQuery(db, "INSERT INTO PayStrList(OrderIDStr,PropID,Count) VALUES(?,?,?)");
			qr.Bind(info["OrderIDStr"].ToString());
			qr.Bind(info["PropID"].ToString());
			qr.Bind(int.Parse(info["Count"].ToString()));
			
			qr.Step();
			qr.Release();
		}
		
		//----------训练室----------
		qr = new SQLiteQuery(db, "DELETE FROM Train");
		qr.Step();
		qr.Release();
		for (int i = 0; i < data["Train"].Count; i++) {
			
			LitJson.JsonData train = LitJson.JsonMapper.ToObject(data["Train"][i].ToString());
			
			qr = new SQLiteQuery(db, "INSERT INTO Train(ID,HeroID,TrainTime,TargetLv,MonsterID) VALUES(?,?,?,?,?)");
			
			qr.Bind(int.Parse(train["ID"].ToString()));
			
			qr.Bind(int.Parse(train["HeroID"].ToString()));
			
			qr.Bind(train["TrainTime"].ToString());
			
			qr.Bind(int.Parse(train["TargetLv"].ToString()));
			
			qr.Bind(int.Parse(train["monsterid"].ToString()));
			
			qr.Step();
			
			qr.Release();
			
		}
		
		
		// Must run before Close, because LoadSaveData queries the open connection. It also
		// rebuilds the level tree and the next-level ids.
		LoadSaveData();
		
		db.Close();
		
	}
	
	
	
	
	/// <summary>
	/// Runs the daily reset when the stored login date falls on another calendar day than now or
	/// cannot be parsed. A second login on the same day does nothing.
	/// </summary>
	public void Login()
	
	{
		
		
		bool refresh = false;
		
		
		DateTime result;
		
		
		
		if(DateTime.TryParse(account.logindate,out result))
		
		{
			
			// Only the dates are compared. For example, logins at 23:59 and at 00:01 the next day
			// count as different days.
			if(result.Date != DateTime.Now.Date){
				
				refresh = true;
				
			}
			
		}
		else
			
		{
			
			refresh = true;
			
		}
		
		
		
		if(refresh)
			
		{
			
			
			Debug.Log("每日刷新~~~~~~~~~~");
			
			UpdateLoginDate();
			
			
			//关卡挑战刷新
			
			
			ResetAllLevelChallengeTimes();
			
		}
		
	}
	
	
	
	/// <summary>
	/// Parses the action JSON and returns one key as text. The key must exist in that JSON.
	/// </summary>
	public string GetAction( string prop )
	{
		
		LitJson.JsonData json= LitJson.JsonMapper.ToObject( account.action );
		
		return json[prop].ToString();
	}
	
	/// <summary>
	/// The value is bound as a parameter and kept unchanged in account.cdk_uid.
	/// </summary>
	public void SetCdkUid( string ids )
	{
		
		account.cdk_uid = ids;
		
		db.Open( saveData );
		
		SQLiteQuery qr = new SQLiteQuery(db, "UPDATE Account SET cdk_uid=(?)" );
		
		qr.Bind( account.cdk_uid );
		
		qr.Step();
		
		qr.Release();
		
		db.Close();
		
	}
	
	public void SetAccountID( string acc )
	{
		
		account.AccountID = acc;
		
		db.Open( saveData );
		
		SQLiteQuery qr = new SQLiteQuery(db, "UPDATE Account SET AccountID=(?)" );
		
		qr.Bind( account.AccountID );
		
		qr.Step();
		
		qr.Release();
		
		db.Close();
		
	}
	
	/// <summary>
	/// Raises the stored highest rank by one; it does not set a given value.
	/// </summary>
	public void SetHighestRank()
	{
		
		
		account.highestRank++;
		
		db.Open( saveData );
		
		SQLiteQuery qr = new SQLiteQuery(db, "UPDATE Account SET HighestRank=" + account.highestRank );
		
		
		qr.Step();
		
		qr.Release();
		
		db.Close();
		
		
	}
	
	
	/// <summary>
	/// The UI red-point state is stored as an integer; GetHeroByID sets it to 1 when a new hero
	/// arrives.
	/// </summary>
	public void SetTeamRedPoint( int have )
	{
		
		
		account.teamRedPoint = have;
		
		db.Open( saveData );
		
		SQLiteQuery qr = new SQLiteQuery(db, "UPDATE Account SET TeamRedPoint="+have );
		
		
		qr.Step();
		
		qr.Release();
		
		db.Close();
		
		
	}
	
	
	
	/// <summary>
	/// Sets the fifth guide flag to 1 and writes all five flags back as a comma list, such as
	/// 1,1,0,0,1. The guide list needs at least five entries.
	/// </summary>
	public void SetSpeedGuideOver( )
	
	{
		
		
		account.guide[4] = 1;
		
		string s = account.guide[0] + "," + account.guide[1] + "," + account.guide[2] + "," + account.guide[3] + "," + account.guide[4];
		
		db.Open( saveData );
		
		SQLiteQuery qr = new SQLiteQuery(db, "UPDATE Account SET Guide='" + s + "'" );
		
		
		qr.Step();
		
		qr.Release();
		
		db.Close();						
		
		
	}
	
	
	/// <summary>
	/// Replaces the first four guide flags and keeps the fifth, which only SetSpeedGuideOver sets.
	/// </summary>
	public void SetGuide( int normalGuide, int ArenaGuide, int equipGuide, int starGuide )
	
	{
		
		account.guide[0] = normalGuide;
		
		account.guide[1] = ArenaGuide;
		
		account.guide[2] = equipGuide;
		
		account.guide[3] = starGuide;
		
		string s = account.guide[0] + "," + account.guide[1] + "," + account.guide[2] + "," + account.guide[3] + "," + account.guide[4];
		
		db.Open( saveData );
		
		SQLiteQuery qr = new SQLiteQuery(db, "UPDATE Account SET Guide='" + s + "'" );
		
		
		qr.Step();
		
		qr.Release();
		
		db.Close();						
		
		
	}
	
	
	
	
	public void UpdateLoginDate()
	
	{
		
		// The stored text is the current local time in the current culture. Login compares only
		// its date part.
		account.logindate = DateTime.Now.ToString();
		
		db.Open( saveData );
		
		SQLiteQuery qr = new SQLiteQuery(db, "UPDATE Account SET LoginDate='" + account.logindate + "'" );
		
		qr.Step();
		
		qr.Release();	
		
		db.Close();
		
	}
	
	
	
	
	public void AddCoin( int count )
	
	{
		
		// A negative count lowers the total, and no lower bound is applied. The UI refresh runs
		// only when a UIManager instance exists.
		account.coin += count;
		
		
		db.Open( saveData );
		
		SQLiteQuery qr = new SQLiteQuery(db, "UPDATE Account SET Coin=" + account.coin );
		
		qr.Step();
		
		qr.Release();
		
		db.Close();
		
		UIManager m = UIManager.GetInstance();
		if( m != null)
		{
			m.RefershAccount();
		}
		
	}
	
	public void AddDiamond( int count )
	
	{
		
		// Same pattern as AddCoin, for diamonds.
		account.diamond += count;
		
		
		db.Open( saveData );
		
		SQLiteQuery qr = new SQLiteQuery(db, "UPDATE Account SET Diamond=" + account.diamond );
		
		qr.Step();
		
		qr.Release();
		
		db.Close();
		
		
		UIManager m = UIManager.GetInstance();
		if( m != null)
		{
			m.RefershAccount();
		}
		
	}
	
	
	public void AddAccountLv( int count )
	
	{
		
		// No UI refresh follows, unlike coins, diamonds and power.
		account.accountlv += count;
		
		
		db.Open( saveData );
		
		SQLiteQuery qr = new SQLiteQuery(db, "UPDATE Account SET AccountLV=" + account.accountlv );
		
		qr.Step();
		
		qr.Release();
		
		db.Close();
		
		
		
	}
	
	
	/// <summary>
	/// The name is bound as a parameter, so any text can be stored as it is.
	/// </summary>
	public void SetNickName( string s )
	
	{
		
		account.nickname = s;
		
		
		db.Open( saveData );
		
		SQLiteQuery qr = new SQLiteQuery(db, "UPDATE Account SET NickName=(?)" );
		
		qr.Bind( s );
		
		qr.Step();
		
		qr.Release();
		
		db.Close();
		
		UIManager m = UIManager.GetInstance();
		if( m != null)
		{
			m.RefershAccount();
		}
		
		
	}
	
	
	
	
	/// <summary>
	/// 测试存档字符
	/// </summary>
	public void TestSaveJson()
	
	{
		// Builds a small array and logs its text and count. It is not used by the save flow.
		LitJson.JsonData data = new LitJson.JsonData();
		data.Add(1);
		data.Add(2);
		
		Debug.Log(data.ToJson());
		
		Debug.Log(data.Count);
		
		
	}
	
	
	public void AddClickSendBtnCount()
	
	{
		
		// Read-modify-write of the action JSON: the counter is parsed, raised by one, and the
		// whole object is saved through SetAction.
		LitJson.JsonData data = LitJson.JsonMapper.ToObject(account.action);
		
		int count = int.Parse(data["clicksendbtn"].ToString());
		
		data["clicksendbtn"] = count +1;
		
		SetAction(data.ToJson());
		
	}
	
	
	public void AddBuySendCount()
	
	{
		
		LitJson.JsonData data = LitJson.JsonMapper.ToObject(account.action);
		
		int count = int.Parse(data["buysend"].ToString());
		
		data["buysend"] = count +1;
		
		SetAction(data.ToJson());
		
		
	}
	
	public void AddClickSendHeroBtnCount()

	{
		LitJson.JsonData data = LitJson.JsonMapper.ToObject(account.action);
		
		int count = int.Parse(data["clicksendherobtn"].ToString());
		
		data["clicksendherobtn"] = count +1;
		
		SetAction(data.ToJson());
	}

	public void AddBuySendHeroCount()
	
	{
		LitJson.JsonData data = LitJson.JsonMapper.ToObject(account.action);
		
		int count = int.Parse(data["buysendhero"].ToString());
		
		data["buysendhero"] = count +1;
		
		SetAction(data.ToJson());
		
		
	}	
		
		
	/// <summary>
	/// Adds price to a running total rather than counting calls. For example, prices 6 then 30 give
	/// 36.
	/// </summary>
	public void AddPayCount( int price )

	{
		
		LitJson.JsonData data = LitJson.JsonMapper.ToObject(account.action);
		
		int count = int.Parse(data["pay"].ToString());
		
		data["pay"] = count + price;
		
		SetAction(data.ToJson());
		
		
	}


	/// <summary>
	/// Resets the four send counters and keeps pay and any Load counter.
	/// </summary>
	public void ClearSendCount()

	{
		
		LitJson.JsonData data = LitJson.JsonMapper.ToObject(account.action);
		
		data["clicksendbtn"] = 0;
		
		data["buysend"] = 0;
		
		data["clicksendherobtn"] = 0;
		
		data["buysendhero"] = 0;
		
		SetAction(data.ToJson());
		
	}		
	
	
	/// <summary>
	/// Unlike the other counters, Load may be missing from older action JSON. It then starts from
	/// 0, so num 3 on a missing key stores 3.
	/// </summary>
	public void AddLoadCount( int num )
	
	{
		LitJson.JsonData data = LitJson.JsonMapper.ToObject(account.action);
		
		int count = 0;
		if (data.Keys.Contains("Load"))
		{
			count = int.Parse(data["Load"].ToString());
		}
		
		data["Load"] = count + num;
		
		SetAction(data.ToJson());	
		
		
	}

	/// <summary>
	/// Every action counter ends here. It updates both account.action and the Action column with
	/// the full JSON text.
	/// </summary>
	public void SetAction( string s )
	
	{
		
		account.action = s;
		
		
		db.Open( saveData );
		
		SQLiteQuery qr = new SQLiteQuery(db, "UPDATE Account SET Action=(?)" );
		
		qr.Bind( s );
		
		qr.Step();
		
		qr.Release();
		
		db.Close();		
		
		
	}
	
	
	
	
	//设置是否打过竞技场
	
	public void IsAIBattling( bool flag )
	
	{
		
		
		// Stored as 1 or 0. At startup, Init turns a leftover 1 into a lost rank star.
		if( flag ){
			
			
			account.isAIBattling = 1;
			
			
		}
		else{
			
			
			account.isAIBattling = 0;
			
		}
		
		
		db.Open( saveData );
		
		
		SQLiteQuery qr = new SQLiteQuery(db, "UPDATE ACCOUNT SET ISAIBATTLING=(?)" );
		
		qr.Bind( account.isAIBattling );
		
		qr.Step();
		
		qr.Release();
		
		db.Close();		
		
		
	}
	
	
	
	
	/// <summary>
	/// 胜利时竞技场加排名
	/// </summary>
	
	public void AddRank()
	
	{
		
		
		// Moves up one rank and clears the stars, unless the rank already equals the rank count in
		// localdata. At the top, the stars are kept as they are.
		if(account.rank < GameManager.GetInstance().localdata.ranks.Count){
			
			
			account.rankstar = 0;
			
			account.rank += 1;
			
		}
		
		
		
		
		string str = account.rank + "," + account.rankstar;
		
		db.Open( saveData );
		
		SQLiteQuery qr = new SQLiteQuery(db, "UPDATE ACCOUNT SET RANK=(?)" );
		
		qr.Bind( str );
		
		qr.Step();
		
		qr.Release();
		
		db.Close();	
		
	}
	
	
	
	
	/// <summary>
	/// 失败时竞技场减排名
	/// </summary>
	
	public void MinusRank()
	
	
	{
		
		
		
		// Drops one rank and clears the stars. At rank 1, only the stars are cleared.
		if(account.rank > 1 ){
			
			account.rankstar = 0;
			
			account.rank -= 1;
			
		}
		else{
			
			
			
			account.rankstar = 0;
			
			
		}
		
		
		
		
		
		string str = account.rank + "," + account.rankstar;
		
		db.Open( saveData );
		
		SQLiteQuery qr = new SQLiteQuery(db, "UPDATE ACCOUNT SET RANK=(?)" );
		
		qr.Bind( str );
		
		qr.Step();
		
		qr.Release();
		
		db.Close();
		
		
		
	}
	
	
	
	
	
	/// <summary>
	/// 竞技场星星排名加一颗星星
	/// </summary>
	
	public void AddRankStar()
	
	
	{
		
		
		
		// Three stars move the player up a rank. For example, rank 3 with two stars gains one,
		// reaches 3, and becomes rank 4 with 0. At the highest rank the stars stay at 3.
		account.rankstar += 1;
		
		
		
		if( account.rankstar >= 3){
			
			
			if(account.rank < GameManager.GetInstance().localdata.ranks.Count){
				
				
				account.rankstar = 0;
				
				account.rank += 1;
				
			}
			else{
				
				
				
				account.rankstar = 3;
				
			}
			
		}
		
		
		
		
		string str = account.rank + "," + account.rankstar;
		
		db.Open( saveData );
		
		SQLiteQuery qr = new SQLiteQuery(db, "UPDATE ACCOUNT SET RANK=(?)" );
		
		qr.Bind( str );
		
		qr.Step();
		
		qr.Release();
		
		db.Close();		
		
		
	}
	
	
	
	/// <summary>
	/// 竞技场星星排名减少一颗星星
	/// </summary>
	
	public void MinusRankStar()
	{
		
		
		
		
		// Falling below zero stars drops a rank and refills to two stars. For example, rank 3 with
		// 0 stars becomes rank 2 with 2. At rank 1 the stars stop at 0.
		account.rankstar -= 1;
		
		
		
		if( account.rankstar < 0){
			
			
			if( account.rank > 1){
				
				
				
				
				account.rankstar = 2;
				
				
				account.rank -= 1;
				
				
				
			}
			else{
				
				
				account.rankstar = 0;				
				
				
			}
			
		}
		
		
		
		
		
		string str = account.rank + "," + account.rankstar;
		

		db.Open( saveData );
		
		SQLiteQuery qr = new SQLiteQuery(db, "UPDATE ACCOUNT SET RANK=(?)" );
		
		qr.Bind( str );
		
		qr.Step();
		
		qr.Release();
		
		db.Close();	
		
		
		
		
	}
	
	
	/// <summary>
	/// 增加体力
	/// </summary>
	
	public void AddPower( int count )
	
	{
		
		// Non-positive amounts are ignored. The total is not capped here, so power can go above
		// MaxPower.
		if( count <= 0 ){
			
			return;
			
		}
		
		
		account.power += count;
		
		Debug.Log("account.power :" + account.power+ "  "+ GameManager.GetInstance().MaxPower);
		
		db.Open( saveData );
		
		SQLiteQuery qr = new SQLiteQuery(db, "UPDATE Account SET Power=" + account.power );
		
		qr.Step();
		
		qr.Release();
		
		db.Close();
		
		UIManager m = UIManager.GetInstance();
		if( m != null)
		{
			m.RefershAccount();
		}
		
		
		
		
	}
	
	
	/// <summary>
	/// 扣除体力
	/// </summary>
	
	public void UsePower( int count )
	
	{
		
		if( count <= 0 ){
			
			return;
			
		}
		
		// Checked before subtracting. Spending from a full bar starts the recovery clock now,
		// while spending from a partly full bar keeps the earlier start time.
		if(account.power >= GameManager.GetInstance().MaxPower) {
			
			//当前体力达到上限开始计算恢复时间
			
			RefreshPowerRecoverBegin();
			
		}
		
		
		account.power -= count;
		
		// Clamped at 0. For example, 5 power spending 6 leaves 0.
		if( account.power <0 ){
			
			account.power =0;
			
		}
		
		
		db.Open( saveData );
		
		SQLiteQuery qr = new SQLiteQuery(db, "UPDATE Account SET Power=" + account.power );
		
		qr.Step();
		
		qr.Release();	
		
		db.Close();	
		
		
		UIManager m = UIManager.GetInstance();
		if( m != null)
		{
			m.RefershAccount();
		}
		
		
	}
	
	
	
	/// <summary>
	/// 刷新体力恢复开始时间
	/// </summary>
	
	public void RefreshPowerRecoverBegin()
	
	{
		
		
		// The start time is saved as current-culture text, the same form LoadSaveData parses.
		Debug.Log("刷新体力开始恢复时间 " + System.DateTime.Now);
		
		account.powerRecoverBeginTime = System.DateTime.Now;
		
		db.Open( saveData );
		
		SQLiteQuery qr1 = new SQLiteQuery(db, "UPDATE Account SET PowerRecoverBeginTime=(?)" );
		
		qr1.Bind( account.powerRecoverBeginTime.ToString() );
		
		qr1.Step();
		
		qr1.Release();	
		
		db.Close();
		
		
	}
	
	
	/// <summary>
	/// 恢复体力
	/// </summary>
	
	public void RecoverPower( int count, DateTime time  )
	
	{
		
		if( count <= 0 ){
			
			return;
			
		}
		
		// The recovery time is recorded and saved even when power is already full and nothing is
		// added.
		account.powerRecoverTime = time;
		
		if(account.power < GameManager.GetInstance().MaxPower){
			
			account.power += count;
			
			Debug.Log("恢复体力: " + count +" " + time.ToString("yyyy-MM-dd HH-mm-ss"));
			
			// Capped at MaxPower. With a cap of 100, 98 plus 5 becomes 100.
			if(account.power > GameManager.GetInstance().MaxPower){
				
				account.power = GameManager.GetInstance().MaxPower;
			}
			
		}
		
		db.Open( saveData );
		
		SQLiteQuery qr = new SQLiteQuery(db, "UPDATE Account SET Power=(?),PowerRecoverTime=(?)" );
		
		qr.Bind( account.power );
		qr.Bind( account.powerRecoverTime.ToString() );
		
		qr.Step();
		
		qr.Release();	
		
		db.Close();	
		
		UIManager m = UIManager.GetInstance();
		if( m != null)
		{
			m.RefershAccount();
		}
		
		
	}
	
	
	
	
	/// <summary>
	/// 购买体力
	/// </summary>
	
	public void BuyPower( int count )
	
	{
		
		if( count <= 0 ){
			
			return;
			
		}
		
		System.TimeSpan ts = System.DateTime.Now - account.powerRecoverTime;
		
		System.TimeSpan ts1 = System.DateTime.Now - account.powerRecoverBeginTime;
		
		
		// A negative elapsed time means a stored recovery timestamp is later than the current
		// clock. Both timestamps are then reset to now and saved before the bought power is added
		// through AddPower.
		if(ts.TotalMinutes < 0  ||  ts1.TotalMinutes < 0){
			
			
			Debug.Log("购买体力时，修复时间" + System.DateTime.Now);
		
			account.powerRecoverTime = System.DateTime.Now;
		
		
			account.powerRecoverBeginTime = System.DateTime.Now;
		
		
			db.Open(saveData);
		
			SQLiteQuery qr1 = new SQLiteQuery(db, "UPDATE Account SET PowerRecoverTime=(?),PowerRecoverBeginTime=(?)");
		
			qr1.Bind(account.powerRecoverTime.ToString());
		
			qr1.Bind(account.powerRecoverBeginTime.ToString());
		
			qr1.Step();
		
			qr1.Release();	
		
			db.Close();
			
		}
		
		AddPower(count);
		
		
	}
	
	
	public void SetFreeMopUpCount( int num )
	
	{
		
		
		// The value is replaced, not added to. Init uses this call to give a new save ten.
		account.freemopupcount = num;
		
		
		db.Open( saveData );
		
		SQLiteQuery qr = new SQLiteQuery(db, "UPDATE Account SET FreeMopUpCount=(?)" );
		
		qr.Bind( account.freemopupcount );
		
		qr.Step();
		
		qr.Release();	
		
		db.Close();	
		
		
	}
	
	/// <summary>
	/// 删除英雄
	/// </summary>
	
	public void DeleteHeroByID( int id )
	
	{
		
		// The hero is taken out of the team first, so no slot keeps pointing at the removed id.
		// Only the first matching slot is cleared.
		SetHeroOffByHero(id);
		
		for (int i = 0; i < herolist.Count; i++) {
			
			if(herolist[i].id == id){
				
				herolist.RemoveAt(i);
				
				break;
				
			}
			
		}
		
		db.Open( saveData );
		
		
		SQLiteQuery qr = new SQLiteQuery(db, "DELETE FROM Hero WHERE ID=" + id );
		
		qr.Step();
		
		qr.Release();	
		
		db.Close();	
		
	}
	
	
	
	/// <summary>
	/// 设置出战列队
	/// </summary>
	
	public void SetHeroOn( int pos , int id )
	
	{
		
		// pos is 1-based. After the change, the whole team list is rewritten as text.
		account.teamlist[pos - 1] = id;
		
		
		string s ="";
		
		for (int i = 0; i < account.teamlist.Count; i++) {
			
			s = s + account.teamlist[i] + ",";
			
		}
		
		// Drops the trailing comma. For example, [1,0,3] builds 1,0,3, and becomes 1,0,3. The team
		// list must not be empty.
		s = s.Remove(s.Length-1);
		
		
		db.Open( saveData );
		
		
		SQLiteQuery qr1 = new SQLiteQuery(db, "UPDATE Account SET Team=(?)" );
		
		qr1.Bind( s );
		
		qr1.Step();
		
		qr1.Release();	
		
		
		
		db.Close();
		
	}
	
	
	
	
	/// <summary>
	/// 设置出战阵容（自动找位置）
	/// </summary>
	
	public void SetHeroOn( int id )
	
	{
		
		// Slots are tried in this fixed order, and the hero goes into the first one whose entry is
		// 0. If all nine are taken, nothing changes. teamlist needs at least nine entries.
		int[] midOrderArray = {2,5,8,1,4,7,3,6,9};
		
		for (int i = 0; i < midOrderArray.Length; i++) {
			
			
			if(account.teamlist[midOrderArray[i]-1]==0){
				
				SetHeroOn(midOrderArray[i],id);
				break;
			}			
			
			
		}

		
		
	}
	
	
	
	
	/// <summary>
	/// 从出站阵容卸掉
	/// </summary>
	
	public void SetHeroOffByPos( int posid )
	
	{
		
		// Only a slot holding a positive id is written back as 0.
		if( account.teamlist[posid-1] > 0 ){
			
			SetHeroOn(posid ,0 );
			
		}
		
		
	}
	
	/// <summary>
	/// 根据英雄ID从出站阵容卸掉
	/// </summary>
	
	public int SetHeroOffByHero( int heroid )
	
	{
		
		// Returns the 1-based slot the hero was removed from, or 0 when the hero was not in the
		// team.
		for (int i = 0; i < account.teamlist.Count; i++) {
			
			
			if(account.teamlist[i] == heroid){
				
				
				SetHeroOn(i+1,0);
				
				
				return i+1;
			}
			
			
			
			
		}		
		
		
		return 0;
		
		
	}		
	
	
	
	/// <summary>
	/// 获取出战阵容人数
	/// </summary>
	/// <returns>The team count.</returns>
	
	public int GetTeamCount()
	
	{
		
		// Counts the non-empty slots, so [1,0,3] gives 2.
		int count = 0;
		
		foreach (var item in account.teamlist) {
			
			if(item !=0 ){
				
				++count;
				
			}
			
		}
		
		return count;
		
	}
	
	
	
	
	
	/// <summary>
	/// 判断英雄是否在出站阵容中
	/// </summary>
	/// <returns>The on battle.</returns>
	/// <param name="id">Identifier.</param>
	
	public int IsOnBattle( int id )
	
	{
		
		// Returns the 1-based slot of the first match, or 0. Passing 0 finds the first empty slot.
		for (int i = 0; i < account.teamlist.Count; i++) {
			
			
			if(account.teamlist[i] == id ){
				
				return i+1;
				
			}
			
			
		}
		
		
		return 0;
		
		
	}	



	/// <summary>
	/// 获取可以训练的英雄的数量
	/// </summary>
	/// <returns>The can train hero number.</returns>
	/// <param name="onbattle">true 出战的英雄 flase 全部获得的英雄</param>
	public int GetCanTrainHeroNum(bool onbattle)
	
	{
		
		// A hero counts when its level is below HeroMaxLevel and it is not in a training slot.
		// Each positive team id is expected to have a HeroSave.
		int count = 0;
		
		if(onbattle){
			
			//出站的英雄
			for (int i = 0; i < account.teamlist.Count; i++) {
				
				if(account.teamlist[i] > 0){
					
					HeroSave hs = GetHeroSave(account.teamlist[i]);
					if(hs.lv < GameManager.GetInstance().HeroMaxLevel && !GameManager.GetInstance().savedata.IsOnTrain(hs.id)){
						count++;
					}
					
				}
				
			}
		}
		else{
			
			
			//全部
			for (int i = 0; i < herolist.Count; i++) {
				
				if(herolist[i].lv < GameManager.GetInstance().HeroMaxLevel && !GameManager.GetInstance().savedata.IsOnTrain(herolist[i].id)){
					
					count ++;
					
				}	
				
			}			
			
			
		}
		
		
		
		return count;
		
	}
	
	
	
	
	
	
	/// <summary>
	/// 获取已获得几星的英雄列表
	/// </summary>
	/// <returns>The staff hero list.</returns>
	
	public List<HeroSave> GetMyHeroList()
	
	{
		
		List<HeroSave> list = new List<HeroSave>();
		
		for (int i = 0; i < herolist.Count; i++) {
			
			// Only heroes with a level above 0 are returned, and they are the same objects held in
			// herolist.
			if(herolist[i].lv > 0){
				
				list.Add(herolist[i]);
				
			}
			
		}
		
		return list;
		
	}
	
	
	
	
	/// <summary>
	/// 通过ID添加英雄，如果第一次获得默认出战
	/// </summary>
	
	
	void AddHeroSaveById( int id ,bool seton ,int count=1)
	
	{
		
		
		// Existence is checked in the database, not in herolist. When a row exists, nothing is
		// added or changed, and only the team placement below can still happen.
		db.Open( saveData );
		
		
		SQLiteQuery qr1 = new SQLiteQuery(db, "SELECT * FROM Hero WHERE ID=" + id );
		
		if(!qr1.Step())
		
		{
			
			
			HeroSave herosave = new HeroSave();
			
			herosave.id = id;
			
			herosave.lv = 1;
			
			herosave.step = count;
			
			// The step starts at count but never goes above 5. For example, a count of 7 is stored
			// as 5 with a warning.
			if(herosave.step >5){
				
				Debug.LogWarning("AddHeroSaveById step>5,id:"+id+" count:"+count);
				
				herosave.step = 5;
			}
			
			herolist.Add(herosave);
			
			
			qr1.Release();
			
			qr1 = new SQLiteQuery(db, "INSERT INTO Hero(ID,Lv,Step)VALUES(?,?,?)" );
			
			qr1.Bind( herosave.id );
			qr1.Bind( herosave.lv  );
			qr1.Bind( herosave.step );
			
			qr1.Step();
			
			
		}
		
		
		qr1.Release();
		
		
		
		db.Close();			
		
		
		
		// Team placement runs after Close, because SetHeroOn opens and closes the connection
		// itself.
		if( IsOnBattle(id) == 0 && seton){		
			
			
			
			SetHeroOn( id );
			
			
		}			
		
		
	}		
	
	
	
	/// <summary>
	/// 根据参数增加英雄的等级
	/// </summary>
	/// <returns>The add lv hero save.</returns>
	
	
	public HeroSave UpAddLvHeroSave( int id ,int uplv)
	
	{
		
		// The in-memory level is raised first, and the database row is updated only if it exists.
		// A hero that is not in herolist returns null and logs an error.
		HeroSave herosave = GetHeroSave(id);
		
		if( herosave != null ){
			
			herosave.lv += uplv;
			
			db.Open( saveData );
			
			SQLiteQuery qr = new SQLiteQuery(db, "SELECT * FROM Hero WHERE ID=" + herosave.id );
			
			if(qr.Step()){
				
				qr.Release();
				qr = new SQLiteQuery(db, "UPDATE Hero Set Lv=(?) WHERE ID=" + herosave.id  );
				qr.Bind(herosave.lv );
				qr.Step();
				
			}
			
			
			qr.Release();
			db.Close();
			
			return herosave;
		}
		else
			
		{
			
			Debug.LogError("升级等级出错 未获得该英雄:" + id);
			
			return null;
			
		}
		
		
		
	}
	
	
	
	/// <summary>
	/// 根据参数记录英雄的等级
	/// </summary>
	/// <returns>The up to lv hero save.</returns>
	
	public HeroSave UpToLvHeroSave( int id ,int lv)
	
	{
		
		// Same as UpAddLvHeroSave, but it sets lv to the given value instead of adding.
		HeroSave herosave = GetHeroSave(id);
		
		if( herosave != null ){
			
			herosave.lv = lv;
			
			db.Open( saveData );
			
			SQLiteQuery qr = new SQLiteQuery(db, "SELECT * FROM Hero WHERE ID=" + herosave.id );
			
			if(qr.Step()){
				
				qr.Release();
				qr = new SQLiteQuery(db, "UPDATE Hero Set Lv=(?) WHERE ID=" + herosave.id  );
				qr.Bind(herosave.lv );
				qr.Step();
				
			}
			
			
			qr.Release();
			db.Close();
			
			return herosave;
		}
		else
			
		{
			
			Debug.LogError("升级等级出错 未获得该英雄:" + id);
			
			return null;
			
		}
		
		
		
	}
	
	/// <summary>
	/// 根据英雄ID获取英雄的存档
	/// </summary>
	/// <returns>The hero save.</returns>
	
	public HeroSave GetHeroSave( int id )
	
	{
		foreach (var item in herolist) {
			
			if(id == item.id){
				
				return item;
				
			}
			
		}
		
		return null;
		
	}
	
	
	
	
	
	/// <summary>
	/// 根据ID增加碎片
	/// </summary>
	
	void UpAddStepHero( int id ,int num)
	
	{
		
		// Adds num to step, capped at 5. For example, step 4 plus 3 becomes 5. An unowned id is
		// ignored without a message.
		HeroSave herosave = GetHeroSave(id);
		
		if( herosave != null ){
			
			herosave.step += num;
			
			if(herosave.step >5){
				
				Debug.LogWarning("UpAddStepHero step>5,id:"+id+" num:"+num);
				
				herosave.step = 5;
			}
			
			db.Open( saveData );
			
			SQLiteQuery qr = new SQLiteQuery(db, "SELECT * FROM Hero WHERE ID=" + herosave.id );
			
			
			if(qr.Step()){
				
				qr.Release();
				qr = new SQLiteQuery(db, "UPDATE Hero Set Step=(?) WHERE ID=" + herosave.id  );
				qr.Bind(herosave.step );
				qr.Step();
				
			}
			
			
			qr.Release();
			db.Close();
			
			
			
		}
		
		
		
		
	}	
	
	
	
	/// <summary>
	/// 根据英雄ID招募英雄,增加
	/// </summary>
	/// <returns>The hero by I.</returns>
	
	public HeroSave PubHeroByID( int id )

	{
		
		
		
		
		
		Debug.Log("招募ID：" + id);
		
		// The id must exist in localdata. The hero is then granted through GetHeroByID, which adds
		// it or raises its step.
		HeroInfo herobase = GameManager.GetInstance().localdata.GetHeroInfo(id);
		
		if( herobase == null ){
			
			Debug.LogError("没有该ID的英雄:" + id);
			
			return null;
			
		}
		
		
		
		Debug.Log("招募到：id:"+id+" Quality:" + herobase.quality + " name:" + herobase.name );
		
		
		
		return GetHeroByID(id);
		
		
		
		
		
	}
	
	
	/// <summary>
	/// 根据稀有度产生一个英雄,不增加
	/// </summary>
	/// <returns>The hero by quality.</returns>
	/// <param name="qua">Qua.</param>
	
	public Reward PubHeroByQuality(Quality qua)
	
	{
		
		
		Debug.Log("招募Quality：" + qua.ToString());
		
		List<HeroInfo> list = GameManager.GetInstance().localdata.GetHeroInfoByQuality(qua);
		
		if(list.Count == 0 ){
			
			Debug.LogError("没有该品质的英雄:" + qua.ToString());
			
			return null;
			
		}
		
		
		//去掉满五星的
		for (int i = (list.Count-1); i >=0; i--) {
			
			// Walking the list backwards lets RemoveAt drop owned heroes already at step 5 without
			// skipping the next item.
			HeroSave hs = GetHeroSave(list[i].id);
			
			if(hs !=null){
				
				if(hs.step >= 5){
					
					list.RemoveAt(i);
					
				}
				
			}
			
		}
		
		
		if(list.Count == 0)
			{
				
				Debug.Log("PubHeroByQuality null qua:"+qua);
				
				return null;
			}
		
		// Random.Range with integers excludes the upper bound, giving an index from 0 to Count-1.
		int index = UnityEngine.Random.Range(0, list.Count );
		
		int id = list[index].id;
		
		// Only a Reward is made; nothing is added to the save here.
		Reward reward = new Reward(RewardType.Hero,id,1);
		
		Debug.Log("招募到：id:"+id+" Quality:" + list[index].quality + " name:" + list[index].name );
		
		
		return reward;
	}
	
	/// <summary>
	/// 根据ID获取英雄
	/// </summary>
	/// <returns>The hero by I.</returns>
	
	public HeroSave GetHeroByID( int id ,int count =1)

	{
		
		
		
		// A new hero is added without a team slot and turns the team red point on. An owned hero
		// gains count steps. The hero is looked up again, so both paths return the list entry.
		if( GetHeroSave(id) == null ){
			
			AddHeroSaveById(id,false,count);
			
			SetTeamRedPoint(1);
			
		}
		else{
			
			UpAddStepHero(id,count);
			
		}
		
		
		return GetHeroSave(id);
		
		
	}
	
	
	
	
	/// <summary>
	/// 初始化关卡场景
	/// </summary>
	
	public void InitLevelSceneData()
	
	{
		
		
		//遍历地图
		
		for (int i = 0; i < GameManager.GetInstance().localdata.mapscenes.Count; i++) {
			
			// Builds map, chapter and level views from localdata. The objects placed in them are
			// the ones held in chapterrewardstats and levelsaves, so changes through GetLevelSave
			// or SetChapterBoxStat show here without a rebuild.
			MapSceneInfo mapScenes = GameManager.GetInstance().localdata.mapscenes[i];

			MapSceneSave map_save = new MapSceneSave();

			map_save.id = mapScenes.id;
			
			for (int j = 0; j < mapScenes.ChapterList.Count; j++) {
				
				ChapterInfo chapter = mapScenes.ChapterList[j];
				
				ChapterSave chaptersave = new ChapterSave();
				
				chaptersave.id = chapter.id;
				
				// Looked up by position id-1, so each chapter id must equal its index in
				// chapterrewardstats plus one.
				chaptersave.crewardstat = chapterrewardstats[chaptersave.id - 1];
				
				for (int k = 0; k < chapter.LevelList.Count; k++) {
					
					LevelInfo level = chapter.LevelList[k];
					
					// A level missing from levelsaves adds null to the chapter's list.
					LevelSave levelsave = GetLevelSave(level.id);
					
					chaptersave.levelsavelist.Add(levelsave);
					
				}
				
				chaptersaves.Add(chaptersave);
				map_save.chaptersavelist.Add(chaptersave);
				
			}
			
			mapscenesaves.Add(map_save);
			
		}

		// Computed last, once all levels are in place.
		RefreshLevelRecord();
		
	}
	
	
	
	/// <summary>
	/// 设置章节的宝箱奖励领取状态
	/// </summary>
	
	public void SetChapterBoxStat( int chapterid, int boxindex )
	
	{
		
		ChapterRewardStat cstat = null;
		
		for (int i = 0; i < chapterrewardstats.Count; i++) {
			
			
			if(chapterrewardstats[i].id == chapterid){
				
				// The box state only moves forward. A stored 2 rejects index 1 with an error,
				// while the same index 2 is accepted and rewritten.
				if(chapterrewardstats[i].BoxRewardStat > boxindex){
					
					Debug.LogError("宝箱记录大于要领取的记录!");
					
					return ;
					
				}
				
				chapterrewardstats[i].BoxRewardStat = boxindex;
				
				cstat = chapterrewardstats[i];
				break;
			}
			
		}
		
		if(cstat != null){
			
			
			db.Open( saveData );
			
			SQLiteQuery qr = new SQLiteQuery(db, "SELECT * FROM Chapter  WHERE ID=" + chapterid );
			
			
			
			// Inserts when the chapter has no row yet and updates otherwise, because LoadSaveData
			// only read rows that existed.
			if(!qr.Step()){
				
				qr.Release();
				
				
				SQLiteQuery qr1 = new SQLiteQuery(db, "INSERT INTO Chapter(ID,BoxRewardStat) VALUES(?,?)" );
				
				
				qr1.Bind(cstat.id );
				
				qr1.Bind(cstat.BoxRewardStat );
				
				qr1.Step();
				
				qr1.Release();
				
				
			}
			else{
				
				
				qr.Release();
				
				qr = new SQLiteQuery(db, "UPDATE Chapter Set BoxRewardStat=(?) WHERE ID=" + chapterid  );
				qr.Bind(cstat.BoxRewardStat );
				qr.Step();
				
				qr.Release();
				
			}
			
			db.Close();
		
			
		}
		
	}
	
	
	
	/// <summary>
	/// 获取地图记录
	/// </summary>
	
	public MapSceneSave GetMapSceneSave( int id )
	
	{
		
		// Linear search over the map views, returning null for an unknown id.
		for (int i = 0; i < mapscenesaves.Count; i++) {
			
			if(mapscenesaves[i].id == id){
				
				return mapscenesaves[i];
				
			}
			
			
		}
		
		return null;
		
	}
	

	/// <summary>
	/// 获取章节记录
	/// </summary>
	/// <returns>The chapter save.</returns>
	/// <param name="id">Identifier.</param>
	public ChapterSave GetChapterSave( int id )
	
	{
		
		for (int i = 0; i < chaptersaves.Count; i++) {
			
			if(chaptersaves[i].id == id){
				
				return chaptersaves[i];
				
			}
			
			
		}
		
		return null;
		
	}
	
	
	/// <summary>
	/// 获取关卡记录
	/// </summary>
	
	public LevelSave GetLevelSave( int id )
	
	{
		
		for (int i = 0; i < levelsaves.Count; i++) {
			
			if(levelsaves[i].id == id){
				
				return levelsaves[i];
				
			}
			
			
		}
		
		return null;
		
	}	
	
	
	/// <summary>
	/// 刷新关卡记录
	/// </summary>
	
	public void RefreshLevelRecord()
	
	{
		//计算当前处于的关卡id
		int maxlevelid = GetLevelRecord();
		
		// The highest starred level id is passed to GetNextLevel. For example, if level 12 is the
		// highest with stars, the ids of the level after 12 become current. A non-positive result
		// keeps the previous ids.
		int[] arr = GameManager.GetInstance().localdata.GetNextLevel(maxlevelid);
		
		if(arr[0] > 0){
			
			NewLevelID = arr[0];
			
			NewChapterID = arr[1];
			
			NewMapSceneID = arr[2];		
		}
		
		Debug.Log("刷新关卡记录: NewMapSceneID:"+ NewMapSceneID+" NewChapterID:"+ NewChapterID+" NewLevelID:"+ NewLevelID);


		
	}
	
	
	/// <summary>
	/// 获取关卡记录
	/// </summary>
	/// <returns>The level record.</returns>
	
	int GetLevelRecord()
	
	{
		
		
		// Returns 0 when no level has a star.
		int maxlevel=0;
		
		for (int i = 0; i < levelsaves.Count; i++) {
			
			
			if(levelsaves[i].id > maxlevel && levelsaves[i].star > 0){
				
				maxlevel = levelsaves[i].id;
				
			}
			
			
		}

		return maxlevel;
				
	}
	

	int GetLevelRecord(SaveData savedata)
	
	{
		
		
		int maxlevel=0;
		
		for (int i = 0; i < savedata.levelsaves.Count; i++) {
			
			
			if(savedata.levelsaves[i].id >= maxlevel && savedata.levelsaves[i].star > 0){
				
				maxlevel = savedata.levelsaves[i].id;
				
			}
			
			
		}

		return maxlevel;
		
	}
	
	
	
	

	
	/// <summary>
	/// 更新关卡记录
	/// </summary>
	
	public void UpdateLevelSave(int id , int star)
	
	{
		
		// Ids outside 1 to 1000 are ignored.
		if( id < 1 || id > 1000 ){
			
			return;
			
		}
		
		
		LevelSave level = GetLevelSave(id); 
		
		// An unknown id gets a new LevelSave appended to levelsaves only. It is not added to any
		// chapter view.
		if( level == null ){
			
			
			level = new LevelSave();
			
			level.id = id;
			
			level.star = star;		
			
			level.challengeTimes = 0;
			
			levelsaves.Add(level);
			
		}
		else{
			
			// Stars only go up. For example, a stored 2 ignores a result of 1 or 2 and accepts 3.
			if(level.star >= star){
				
				return;
				
			}
			
		}
		
		
		//如果是新的记录才更新
		
		level.star = star;
		
		
		
		db.Open( saveData );
		
		
		SQLiteQuery qr = new SQLiteQuery(db, "SELECT * FROM Level  WHERE ID=" + id );
		
		if(!qr.Step()){
			
			
			qr.Release();
			
			// New rows set only ID and Star, so ChallengeTimes takes the table's default.
			SQLiteQuery qr1 = new SQLiteQuery(db, "INSERT INTO Level(ID,Star) VALUES(?,?)" );
			
			qr1.Bind( level.id );
			
			qr1.Bind( level.star );
			
			qr1.Step(); 
			
			
			qr1.Release();		
			
		}
		else{
			
			qr.Release();
			
			qr = new SQLiteQuery(db, "UPDATE Level Set Star=(?) WHERE ID=" + id  );
			qr.Bind(star);
			qr.Step();
			
			qr.Release();
			
		}
		
		db.Close();
		
		
		
		//计算当前处于的关卡id
		
		RefreshLevelRecord();
		
		
	}
	
	
	
	/// <summary>
	/// 增加关卡的挑战次数，如果超过上限，设置为上限。	
	/// </summary>
	/// <returns>The level challenge times.</returns>
	/// <param name="id">Identifier.</param>
	/// <param name="times">Times.</param>
	
	public void AddLevelChallengeTimes( int id , int times )
	
	{
		
		
		if( id < 1 || id > 1000 ){
			
			return;
			
		}
		
		
		LevelSave level = GetLevelSave(id); 
		
		
		// Only cleared levels (star above 0) that are below the cap gain challenges, and the total
		// is capped. For example, with a cap of 3, 2 used plus 5 becomes 3.
		if(level!=null && level.star > 0 && level.challengeTimes < GameManager.GetInstance().MaxLevelChallengeTimes){

			level.challengeTimes += times;

			if(level.challengeTimes > GameManager.GetInstance().MaxLevelChallengeTimes){
				
				level.challengeTimes = GameManager.GetInstance().MaxLevelChallengeTimes;
			}			
			
			db.Open( saveData );
			
			SQLiteQuery qr = new SQLiteQuery(db, "UPDATE Level Set ChallengeTimes=(?) WHERE ID=" + id  );
			qr.Bind(level.challengeTimes);
			qr.Step();
			
			
			qr.Release();
			
			db.Close();
			
		}
 	}
 	
 	/// <summary>
 	/// 设置关卡的挑战次数
 	/// </summary>
 	/// <returns>The level challenge times.</returns>
 	/// <param name="id">Identifier.</param>
 	/// <param name="times">Times.</param>
 	public void SetLevelChallengeTimes( int id , int times )
 	{
		if( id < 1 || id > 1000 )
		{
			return;
		}
	
		LevelSave level = GetLevelSave(id); 
		
		// times is capped before use, so a request of 10 with a cap of 3 stores 3. Uncleared or
		// unknown levels are left alone.
		if(times > GameManager.GetInstance().MaxLevelChallengeTimes)
		{
			times = GameManager.GetInstance().MaxLevelChallengeTimes;
		}
	
		if(level!=null && level.star > 0)
		{
			level.challengeTimes = times;
		
			db.Open( saveData );
			
			SQLiteQuery qr = new SQLiteQuery(db, "UPDATE Level Set ChallengeTimes=(?) WHERE ID=" + id  );
			qr.Bind(level.challengeTimes);
			qr.Step();
		
			qr.Release();
		
			db.Close();
		}
	}
	
	/// <summary>
	/// 重置所有关卡的挑战次数
	/// </summary>
	
	public void ResetAllLevelChallengeTimes()
	{

		for (int i = 0; i < levelsaves.Count; i++) {
			
			levelsaves[i].challengeTimes = 0;
			
		}
		
		db.Open( saveData );
		
		// One statement resets the column on every Level row. Login calls this at the daily reset.
		SQLiteQuery qr = new SQLiteQuery(db, "UPDATE Level Set ChallengeTimes=(?)" );
		qr.Bind(0);
		qr.Step();
		
		qr.Release();
		
		db.Close();		

	}
	
	
	/// <summary>
	/// 地图扫荡
	/// </summary>
	/// <returns>The up level challenge times.</returns>
	/// <param name="id">Identifier.</param>
	/// <param name="count">Count.</param>
	
	public List<List<Reward>> mopUpLevel( int id , int count )
	
	{
		
		List<List<Reward>> rewards = new List<List<Reward>>();
		
		Debug.Log("扫荡关卡id:" + id +"  count:"+ count );
		
		LevelSave level = GetLevelSave(id);
		
		// Mop-up needs three stars. count is cut to the remaining challenges, so a cap of 5 with 3
		// used turns a request of 4 into 2, and two reward lists are returned. A level with no
		// challenges left returns an empty list.
		if(level != null && level.star >= 3 ){
			
			if(count > GameManager.GetInstance().MaxLevelChallengeTimes-level.challengeTimes){
				
				count = GameManager.GetInstance().MaxLevelChallengeTimes-level.challengeTimes;
				
			}
			
			// Challenges are recorded before rewards are rolled. Each GetLevelReward call makes
			// one run's list.
			AddLevelChallengeTimes(id,count);
			
			LevelInfo linfo = level.GetInfo();
			
			for (int i = 0; i < count; i++) {
				
				
				List<Reward> r = GameManager.GetInstance().localdata.GetLevelReward(id);
				
				
				rewards.Add(r);
				
				
			}
			
		}
		
		
		return rewards;
		
		
	}
	
	public bool HaveChapterBoxReward( int chapterid)

	{
		
		ChapterSave chapter = GetChapterSave(chapterid);
		
		// BoxRewardStat is the index of the next box to claim. The chapter's stars are summed and
		// compared with ChapterRewadBox.needStar at that index, and the index must also be below
		// the chapter's reward list length. The chapter id must exist, because chapter is used
		// directly.
		if(chapter.crewardstat.BoxRewardStat < ChapterRewadBox.needStar.Length){
			
			
			int starcount = 0;
			
			for (int j = 0; j < chapter.levelsavelist.Count; j++) {
				
				starcount+=chapter.levelsavelist[j].star;
				
			}
			
			if(starcount >0 && starcount >= ChapterRewadBox.needStar[chapter.crewardstat.BoxRewardStat] 
			   && chapter.crewardstat.BoxRewardStat < chapter.GetInfo().rewardlist.Count){
				
					return true;
				
			}
			
		}

		return false;

	}

	
	
	
	
	/// <summary>
	/// =============训练室============
	/// </summary>
	/// <returns>The train save.</returns>
	/// <param name="id">Identifier.</param>
	
	public TrainSave GetTrainSave( int id )
	
	
	{
		
		// Looks up by slot id, not by hero id.
		for (int i = 0; i < trainsaves.Count; i++) {
			
			
			if(trainsaves[i].id == id){
				
				return trainsaves[i];
				
			}
			
		}
		
		return null;
		
		
	}
	
	
	/// <summary>
	/// Starts training in slot id. The hero, target level and monster are stored with the current
	/// time as the start time. An unknown slot id changes nothing.
	/// </summary>
	public void SetTrainHero( int id , int heroid ,int targetlv, int monsterid )
	
	
	{
		
		for (int i = 0; i < trainsaves.Count; i++) {
			
			
			if(trainsaves[i].id == id ){
				
				
				trainsaves[i].heroid = heroid;
				
				trainsaves[i].traintime = System.DateTime.Now.ToString();
				
				trainsaves[i].targetlv = targetlv;
				
				trainsaves[i].monsterid = monsterid;
				
				
				db.Open( saveData );
				
				SQLiteQuery qr = new SQLiteQuery(db, "UPDATE Train SET HeroID=(?),TrainTime=(?),TargetLv=(?),MonsterID=(?) WHERE ID="+id );
				
				
				qr.Bind( heroid );
				
				qr.Bind( trainsaves[i].traintime );
				
				qr.Bind( targetlv );
				
				qr.Bind( monsterid );
				
				qr.Step();
				
				qr.Release();
				
				db.Close();			
				
				break;
				
			}
			
		}		
		
		
		
		
	}
	
	
	
	public bool IsOnTrain( int id )
	
	
	{
		
		for (int i = 0; i < trainsaves.Count; i++) {
			
			// Takes a hero id. Slots with hero id 0 are empty and never match.
			if(trainsaves[i].heroid == id && trainsaves[i].heroid >0){
				
				return true;
				
			}
			
		}
		
		
		return false;
		
		
	}

	public bool IsTrainOver(int id)
	
	{
		
		
		for (int i = 0; i < trainsaves.Count; i++) {
			
			
			// id is a hero id here, not a slot id. The end time is the start time plus the minutes
			// GetHeroUpdateTime gives from the hero's current level to the target level. For
			// example, a start at 10:00 with 30 minutes is over from 10:30.
			if(trainsaves[i].heroid == id && trainsaves[i].heroid >0){
				
				
				//计算训练结束时间
				
				HeroSave hs = GameManager.GetInstance().savedata.GetHeroSave(id);
				
				float timemin = GameManager.GetInstance().localdata.GetHeroUpdateTime(hs.lv,trainsaves[i].targetlv);
				
				DateTime dt = DateTime.Parse(trainsaves[i].traintime).AddMinutes(timemin);
				
				TimeSpan t = dt - System.DateTime.Now;
				
				return t.TotalSeconds <= 0;
				
			}
			
		}
		
		
		return false;
		
		
		
	}	
	
	
	
	public void SetTrainOver( int id )	
	
	
	{
		
		
		for (int i = 0; i < trainsaves.Count; i++) {
			
			
			if(trainsaves[i].id == id ){
				
				
				trainsaves[i].heroid = 0;
				
				
				// Clears the slot with hero id 0 and start time text 0, the same values
				// AddTrainSave writes.
				trainsaves[i].traintime = "0";
				
				
				
				
				db.Open( saveData );
				
				SQLiteQuery qr = new SQLiteQuery(db, "UPDATE Train SET TrainTime=(?),HeroID=(?) WHERE ID="+id );
				
				
				qr.Bind( trainsaves[i].traintime );
				
				qr.Bind( 0 );

				qr.Step();
				
				qr.Release();
				
				db.Close();			
				
				break;
				
			}
			
		}		
		
		
	}
	
	
	
	
	
	public void AddTrainSave( int id )
	

	{
		
		db.Open( saveData );
		
		
		SQLiteQuery qr = new SQLiteQuery(db, "SELECT * FROM Train WHERE ID=" + id );
		
		
		
		// A slot is created only when no row with that id exists. The memory entry gets only its
		// id, and nothing is added to memory when the row is already there.
		if(!qr.Step()){
			
			
			
			qr.Release();
			
			qr = new SQLiteQuery(db, "INSERT INTO Train(ID,HeroID,TrainTime,TargetLv,MonsterID)VALUES(?,0,0,0,0)" );
			
			qr.Bind( id );
			qr.Step();
			
			TrainSave traisave = new TrainSave();
			
			traisave.id = id;
			
			trainsaves.Add(traisave);
			
		}
		
		
		qr.Release();
		
		
		
		db.Close();			
		
	}



	
	
	public void DeleteTrainSave( int id )	
			
	
	{
		
		
		for (int i = 0; i < trainsaves.Count; i++) {
			
			
			if(trainsaves[i].id == id ){
				
				// The memory entry is removed before the row is deleted. An unknown id still runs
				// a delete that matches nothing.
				trainsaves.RemoveAt(i);
				
				
				break;
				
			}
			
		}
		
		db.Open( saveData );
		
		SQLiteQuery qr = new SQLiteQuery(db, "DELETE FROM Train WHERE ID=" + id );
		
		qr.Step();
		
		qr.Release();
		
		db.Close();		
		
		
	}
	
	
	
	
	public void DeleteGuideEquip()	
	
	{
		
		
		db.Open( saveData );
		
		// Removes every equipment row and then empties equiplist.
		SQLiteQuery qr = new SQLiteQuery(db, "DELETE FROM Equip" );
		
		qr.Step();
		
		qr.Release();
		
		db.Close();	
		
		
		equiplist.Clear();
		
		
	}
	
	
	public void GetAllEquip()
	
	{
		
		// Grants one of every equipment in localdata through AddEquipById, which adds new items or
		// raises the step of owned ones.
		for (int i = 0; i < GameManager.GetInstance().localdata.equiplist.Count; i++) {
			
			
			AddEquipById( GameManager.GetInstance().localdata.equiplist[i].id ,1);
			
			
			
			
		}
		
		
	}
	
	/// <summary>
	/// 根据ID添加装备，已存在累加
	/// </summary>
	/// <returns>The equip by identifier.</returns>
	/// <param name="id">Identifier.</param>
	
	public EquipSave AddEquipById( int id ,int count =1)
	
	{
		// New equipment starts at level 1 with step equal to count, and an owned item gets count
		// added to its step. The insert leaves Host and HostPos to the table defaults.
		bool isnew = GetEquipSave(id) == null;
		
		if(isnew){
			
			EquipSave equipsave = new EquipSave();
			
			equipsave.id = id;
			
			equipsave.lv = 1;
			
			equipsave.step = count;
			
			equiplist.Add(equipsave);
			
			db.Open( saveData );
			
			SQLiteQuery qr = new SQLiteQuery(db, "INSERT INTO Equip(ID,Lv,Step)VALUES(?,?,?)" );
			
			qr.Bind( equipsave.id );
			qr.Bind( equipsave.lv  );
			qr.Bind( equipsave.step );
			
			qr.Step();
			
			qr.Release();
			
			db.Close();
			
			return equipsave;
		}
		else

		{
			
			
			
			for (int i = 0; i < equiplist.Count; i++) {
				
				
				if(equiplist[i].id == id){
					
					
					equiplist[i].step += count;
					
					
					db.Open( saveData );
					
					SQLiteQuery qr = new SQLiteQuery(db, "UPDATE Equip Set Step=(?) WHERE ID=" + id );
					
					qr.Bind( equiplist[i].step );
					
					qr.Step();
					
					qr.Release();
					
					db.Close();
					
					return equiplist[i];
					
					
				}	
				
				
			}
			
			return null;
			
			
		}
		
	}
	
	
	
	public EquipSave GetEquipSave( int id )
	
	{
		
		foreach (var item in equiplist) {
			
			if(id == item.id){
				
				return item;
				
			}
			
		}
		
		return null;
		
	}
	
	
	public List<EquipSave> GetEquipSaveListByType( EquipType type)
	
	{
		
		List<EquipSave> list = new List<EquipSave>();
		
		foreach (var item in equiplist) {
			
			// Uses each item's GetInfo, so every owned id needs an entry in localdata.
			EquipInfo einfo = item.GetInfo();
			if(einfo.equiptype == type){
				
				list.Add(item);
				
			}
		}
		
		return list;
		
	}
	
	
	
	public EquipSave GetEquipSaveByHeroPos( int heroid ,int pos )
	
	{
		
		foreach (var item in equiplist) {
			
			// Returns the first equipment whose host and slot both match, or null for an empty
			// slot.
			if(heroid == item.host && pos == item.hostpos ){
				
				
				return item;
				
			}
			
		}
		
		return null;
		
	}
	
	
	public List<EquipSave> GetEquipSaveListByPos(int pos)
	
	{
		
		List<EquipSave> list = new List<EquipSave>();
		
		foreach (var item in equiplist) {
			
			EquipInfo info = item.GetInfo();
			
			// Slot 1 takes Arms, slot 2 Armor, and slots 3 and 4 Ornaments. Any other slot gets an
			// empty list.
			if(pos == 1 && info.equiptype == EquipType.Arms){
				
				list.Add(item);
				
			}else if(pos == 2 && info.equiptype == EquipType.Armor){
				
				list.Add(item);
				
			}else if(pos == 3 || pos == 4){
				
				if(info.equiptype == EquipType.Ornaments){
					
					list.Add(item);
					
				}
				
			}
			
		}
		
		return list;
		
	}
	
	
	public List<EquipSave> GetEquipSaveListByHero(int heroid)
	
	{
		
		// Always four entries, with slot 1 at index 0 and null for empty slots. This local list
		// hides the equiplist field inside the method.
		List<EquipSave> equiplist =new List<EquipSave>();
		
		for (int pos = 0; pos < 4; pos++) {
			
			equiplist.Add(GetEquipSaveByHeroPos(heroid,pos+1));
			
		}		
		
		
		return equiplist;
		
	}
	
	


	
	public void UnWearEquipHeroPos( int heroid, int pos)
	
	{
		EquipSave equip = GetEquipSaveByHeroPos(heroid, pos);
		
		if(equip !=null){
			
			// Host and slot 0 mark the item as unworn, the values GetEquipSaveByHeroPos never
			// matches for a real hero.
			equip.host = 0;
			
			equip.hostpos = 0;
			
			
			db.Open(saveData);
			
			SQLiteQuery qr = new SQLiteQuery(db, "UPDATE Equip Set Host=(?),HostPos=(?) " + " WHERE ID=" + equip.id );
			
			qr.Bind( equip.host );
			qr.Bind( equip.hostpos );
			
			
			qr.Step();
			
			qr.Release();	
			
			db.Close();
			
		}
		
		
		
	}

	
	public void WearEquipToHeroPos( int heroid , int pos, int equipid)

	{
		
		Debug.Log(" 穿戴装备:" + heroid +" "+ pos +" " + equipid );
		
		HeroSave hero = GetHeroSave(heroid);
		
		EquipSave equip = GetEquipSave(equipid);
		
		
		
		if(hero != null && equip != null ){
			
			// Slots 1 and 2 compare the slot number with the numeric value of the equipment type,
			// so those type values must equal the slot for a match. Slots 3 and 4 accept
			// Ornaments. Any other case logs and returns.
			if(pos == 1 && pos == (int)equip.GetInfo().equiptype ){
				
				
			}else if(pos == 2 && pos == (int)equip.GetInfo().equiptype){
				
				
				
			}else if((pos == 3 || pos ==4) && equip.GetInfo().equiptype == EquipType.Ornaments){
				
				
				
			}else{
				
				
				
				Debug.Log("穿戴装备出错，装备类型不符合！" + equip.GetInfo().equiptype + " pos:"+pos);
				
				
				
				return;
				
			}
			
			
			
			// The slot's current holder is unequipped and saved first, so the slot does not end up
			// with two items. If the new item was on another hero, its host and slot are simply
			// overwritten.
			EquipSave oldequip = GetEquipSaveByHeroPos(heroid, pos);
			
			if(oldequip != null){
				
				Debug.Log("先卸掉装备");
				
				oldequip.host = 0 ;
				
				oldequip.hostpos = 0;
				
				
				db.Open(saveData);
				
				SQLiteQuery qr = new SQLiteQuery(db, "UPDATE Equip Set Host=(?),HostPos=(?) " + " WHERE ID=" + oldequip.id );
				
				qr.Bind( oldequip.host );
				qr.Bind( oldequip.hostpos );
				
				
				qr.Step();
				
				qr.Release();	
				
				db.Close();
				
				
				
			}
			
			
			equip.host = hero.id;
			
			equip.hostpos = pos;
			
			
			db.Open(saveData);
			
			SQLiteQuery qr1 = new SQLiteQuery(db, "UPDATE Equip Set Host=(?),HostPos=(?) " + " WHERE ID=" + equip.id );
			
			qr1.Bind( equip.host );
			qr1.Bind( equip.hostpos );
			
			
			qr1.Step();
			
			qr1.Release();	
			
			db.Close();
			
				
			
		}
		
		
		
	}	
	
	
	
	
	
	
	/// <summary>
	/// 获取装备碎片，已有累加
	/// </summary>
	/// <returns>The equip piece save.</returns>
	/// <param name="id">Identifier.</param>
	
	public EquipPieceSave AddEquipPiece( int id ,int count )
	
	{
		
		
		// New pieces start at count, and existing pieces add count. The database row is inserted
		// or updated to match.
		if(GetEquipPieceSave( id ) == null){
			
			
			EquipPieceSave equippiecesave = new EquipPieceSave();
			
			equippiecesave.id = id;
			
			equippiecesave.count = count;
			
			
			equippiecesaves.Add(equippiecesave);
			
			
			db.Open( saveData );
			
			SQLiteQuery qr = new SQLiteQuery(db, "INSERT INTO EquipPiece(ID,Count)VALUES(?,?)" );
			
			qr.Bind( equippiecesave.id );
			qr.Bind( equippiecesave.count  );
			
			qr.Step();
			
			qr.Release();
			
			db.Close();
			
			
			
			return equippiecesave;
			
		}
		else

		{
			
			
			
			for (int i = 0; i < equippiecesaves.Count; i++) {
				
				
				if(equippiecesaves[i].id == id){
					
					
					equippiecesaves[i].count += count;
	
					
					
					db.Open( saveData );
					
					SQLiteQuery qr = new SQLiteQuery(db, "UPDATE EquipPiece Set Count=(?) WHERE ID=" + id );
					
					qr.Bind( equippiecesaves[i].count );
					
					qr.Step();
					
					qr.Release();
					
					db.Close();
					
					return equippiecesaves[i];
					
					
				}	
				
				
			}
			
			return null;
			
			
		}
		
		
		
		
		
	}


	public int EquipPieceCompose( int id )
	
	{
		
		//检测是否满足合成要求
		
		int composecount = 0;
		
		
		EquipPieceSave equippiece = GetEquipPieceSave(id);
		
		if(equippiece != null){
			
			EquipInfo equipinfo = equippiece.GetInfo();
			
			// Only whole sets are used. For example, 23 pieces with needpiece 10 make 2 items and
			// leave 3. The piece id is passed to AddEquipById as the equipment id.
			if( equippiece.count >= equipinfo.needpiece ){
				
				
				composecount = equippiece.count / equipinfo.needpiece;
				
				equippiece.count = equippiece.count - (composecount * equipinfo.needpiece);
				
				
				db.Open( saveData );
				
				SQLiteQuery qr = new SQLiteQuery(db, "UPDATE EquipPiece Set Count=(?) WHERE ID=" + equippiece.id );
				
				qr.Bind( equippiece.count );
				
				qr.Step();
				
				qr.Release();
				
				db.Close();		
				
				
				AddEquipById(equippiece.id,composecount);
				
				
				
				
			}
			
		}
		
		
		if( composecount >0){
			
			Debug.Log("合成碎片 id:"+id+" count:"+composecount);
			
		}
		
		
		return composecount;
		
		
	}
	
	
	public EquipPieceSave GetEquipPieceSave( int id )
	
	{
		
		foreach (var item in equippiecesaves) {
			
			if(item.id == id){
				
				return item;
				
			}
			
		}
		
		return null;
		
	}
	
	
	public Reward PubEquipByTypeAndQuality(EquipType type, Quality qua)
	
	{
		
		List<EquipInfo> list = GameManager.GetInstance().localdata.GetEquipInfoListByTypeAndQuality(type,qua);
		
		if(list.Count == 0 ){
			return null;
			
		}
		
		// A range of 1 to Count+1 gives 1 to Count, and subtracting 1 turns it into a list index.
		// For example, 4 items give indexes 0 to 3.
		int index = UnityEngine.Random.Range(1,list.Count+1);	
		
		int pubid = list[index-1].id;
		
		
		Reward reward = new Reward(RewardType.Equip,pubid,1);
		
		Debug.Log("抽到装备："+pubid +" "+ list[index-1].name + " " + list[index-1].quality);
		
		return reward;
		
		
		
	}
	
	public Reward PubEquipByQuality( Quality qua)
	
	{
		
		List<EquipInfo> list = GameManager.GetInstance().localdata.GetEquipInfoByQuality(qua);
		
		if(list.Count == 0 ){
			
			return null;
			
		}
		
		
		
		int index = UnityEngine.Random.Range(1,list.Count+1);	
		
		int pubid = list[index-1].id;
		
		
		
		Reward reward = new Reward(RewardType.Equip,pubid,1);
		
		Debug.Log("抽到装备："+pubid +" "+ list[index-1].name + " " + list[index-1].quality);
		
		
		return reward;
		
	}
	
	
	/// <summary>
	/// 载入本地code
	/// </summary>
	/// <returns>The local code.</returns>
	
	void LoadCodeToSaveData()
	
	{
	
		
		db.Open(saveData);
		
		// The Code2 table is created if absent and filled only while it has no rows.
		SQLiteQuery qr = new SQLiteQuery(db,"CREATE TABLE IF NOT EXISTS Code2(Code TEXT , Type INTEGER)");
		
		qr.Step();
		qr.Release();
		
		qr = new SQLiteQuery(db,"SELECT * FROM Code2");
		if( !qr.Step() ){
			qr.Release();
			TextAsset textCode = Resources.Load("code2") as TextAsset;
			// The code2 text resource is split on single spaces and needs at least 300 parts.
			// Parts 0 to 99 get Type 1, parts 100 to 199 Type 2, parts 200 to 299 Type 4, and one
			// fixed code gets Type 3.
			string[] resultList = textCode.text.Split(' ');
			
			for(int i=0;i<100;++i) {
				qr = new SQLiteQuery(db,"INSERT INTO Code2(Code,Type) VALUES(?,1)");
				qr.Bind(resultList[i]);
				qr.Step();
				qr.Release();
			}
			
			for(int i=100;i<200;++i) {
				qr = new SQLiteQuery(db,"INSERT INTO Code2(Code,Type) VALUES(?,2)");
				qr.Bind(resultList[i]);
				qr.Step();
				qr.Release();
			}			
			
			for(int i=200;i<300;++i) {
				qr = new SQLiteQuery(db,"INSERT INTO Code2(Code,Type) VALUES(?,4)");
				qr.Bind(resultList[i]);
				qr.Step();
				qr.Release();
			}
			
			
			
			qr = new SQLiteQuery(db,"INSERT INTO Code2(Code,Type) VALUES(?,3)");
			qr.Bind("REDEEM_CODE_PLACEHOLDER");
			qr.Step();
			qr.Release();
		}
		else{
			
			qr.Release();
			
		}		
		
		
		
		db.Close();
		
	}
	
	
	
		/// <summary>
		/// 使用本地code
		/// </summary>
		/// <returns>
		/// 1 体力
		/// 2 技能点
		/// 3 钻石
		/// 4 金币
		/// </returns>
	
		public int UseLocalCode( string s )
		
		{
	
			
			db.Open(saveData);
			
			// A matching code returns its Type and its row is deleted, so each code works once. An
			// unknown code returns 0.
			SQLiteQuery qr = new SQLiteQuery(db,"SELECT * FROM Code2 WHERE Code=(?)");
			qr.Bind( s );
			if( qr.Step() ){
				int type = qr.GetInteger("Type");
				qr.Release();
				
				qr = new SQLiteQuery(db,"DELETE FROM Code2 WHERE Code=(?)");
				qr.Bind( s );
				qr.Step();
				qr.Release();
				db.Close();
				return type;
			}
			else{
				
				qr.Release();
				
			}		
			
			
			
			db.Close();
			return 0;
			
		}
	
	
	
	/// <summary>
	/// 客户端检测验证订单，插入
	/// </summary>
	
	/// <param name="info">返回订单串</param>
	
	public void InsertPayStr(paystrInfo info)
	
	{
		try{
			
			
			// An order id that is already in the list is skipped. The database row always starts
			// with Count 0, while the memory entry keeps whatever count info carries. Any
			// exception is logged and swallowed.
			foreach (var item in paystrList) {
				
				if(item.orderid == info.orderid){
					
					
					return;
					
				}
				
				
			}
			
			
			paystrList.Add(info);
			
			db.Open( saveData );
			
			
			SQLiteQuery qr = new SQLiteQuery(db, "INSERT INTO PayStrList(OrderIDStr,PropID,Count)  VALUES(?,?,0)" );
			
			qr.Bind( info.orderid );
			qr.Bind( info.propid );
			
			
			qr.Step();
			
			qr.Release();
			
			
			db.Close();			
		}
		catch(Exception e){
			Debug.Log(e.Message);
		}
		
	}


	/// <summary>
	/// 客户端检测验证订单，删除
	/// </summary>
	
	public void DeletePayStr( string order )

	{
		
		
		bool del = false;
		
		
		for (int i = 0; i < paystrList.Count; i++) {
			
			
			// The database row is deleted only when the order was found in memory.
			if(paystrList[i].orderid == order){
				
				
				paystrList.RemoveAt(i);
				
				del = true;
				
				break;
				
			}
			
			
			
		}
		
		
		if(!del){
			

			return;
			
		}

		db.Open( saveData );
		
		
		SQLiteQuery qr = new SQLiteQuery(db, "DELETE FROM PayStrList WHERE OrderIDStr=(?)" );
		
		qr.Bind( order );
		
		qr.Step();
		
		qr.Release();	
		
		db.Close();					
		
		
	}
	
	
	
	
	/// <summary>
	/// 修改低代码的支付订单发送状态
	/// </summary>
	
	public void UpdatePayStatus(string order,bool send )
	
	{
		
		
		// Only the in-memory entry changes; no database column is written here. The entry is
		// rebuilt with the same order, prop and count and put back at the same index.
		for (int i = 0; i < paystrList.Count; i++) {
			
			
			if(paystrList[i].orderid == order){
				
				
				Debug.Log("修改验证订单状态找到");
				
				paystrInfo pi;
				
				
				pi = new paystrInfo();
				
				pi.orderid = order;
				
				pi.propid = paystrList[i].propid;
				
				pi.count = paystrList[i].count;
				
				pi.hasSendMessage = send;
				
				
				paystrList.RemoveAt(i);
				
				paystrList.Insert(i,pi);
				
				
				break;
			}
			
		}
		
		
		
	}
	
	
	
	
	/// <summary>
	/// 更新数据库的次数
	/// </summary>
	/// <returns>The pay str.</returns>
	/// <param name="order">Order.</param>
	/// <param name="count">Count.</param>

	public void UpdatePayStr( string order , int count )

	{
		
		
		
		paystrInfo info ;
		
		
		info = new paystrInfo();
		
		// When no order matches, info stays a new paystrInfo, and an empty propid makes the call
		// return without changes.
		foreach (var item in paystrList) {
			
			if(item.orderid == order){
				
				info = item ;
				break;
			}
			
		}
		
		if(info.propid == string.Empty){
			
			return;
			
		}
		
		
		// Once the count passes 2, the order is deleted from the database and kept in memory with
		// count 100. For example, 2 plus 1 gives 3 and is removed, while 1 plus 1 gives 2 and is
		// saved.
		if(info.count + count > 2 ){
			
			//如果大于最高次数就变成100，并删除
			
			
			for (int i = 0; i < paystrList.Count; i++) {
				
				
				if(paystrList[i].orderid == info.orderid){
					
					
					paystrInfo pi;
					
					
					pi = new paystrInfo();
					
					pi.orderid = info.orderid;
					
					pi.propid = info.propid;
					
					pi.count = 100;
					
					
					paystrList.RemoveAt(i);
					
					paystrList.Insert(i,pi);
					break;
				}
				
			}
			
			
			
			
			db.Open( saveData );
			
			SQLiteQuery qr = new SQLiteQuery(db, "DELETE FROM PayStrList WHERE OrderIDStr=(?)" );
			
			qr.Bind(info.orderid );
			
			
			qr.Step();
			
			qr.Release();	
			
			db.Close();					
			
			
		}else{
			
			
			for (int i = 0; i < paystrList.Count; i++) {
				
				
				if(paystrList[i].orderid == info.orderid){
					
					
					
					paystrInfo pi;
					
					
					pi = new paystrInfo();
					
					pi.orderid = info.orderid;
					
					pi.propid = info.propid;

					pi.count = info.count + count;

					
					paystrList.RemoveAt(i);
					
					paystrList.Insert(i,pi);
					break;
				}
				
			}
			
			
			db.Open( saveData );
			
			SQLiteQuery qr = new SQLiteQuery(db, "UPDATE PayStrList SET Count=(?) WHERE OrderIDStr=(?)" );
			
			qr.Bind(info.count + count );
			
			qr.Bind( info.orderid );
			
			
			
			qr.Step();
			
			qr.Release();	
			
			db.Close();			
			
		}	
		
		
	}
	
	
	
	
	
	/// <summary>
	/// 读取数据库，软件自带的数据库，如果没有则读取。
	/// </summary>
	/// <returns>The date.</returns>
	/// <param name="filename">Filename.</param>
	
	private byte[] DatabaseData(string filename)
	
	{
		
		byte[] bytes = null;
		
		
		string path = BundleDatePath(filename);
		
		// WWW is polled in a busy loop until it is done, which blocks the caller. The bundled file
		// is read as a URL built from streamingAssetsPath.
		WWW www = new WWW(path);
		
		while (!www.isDone) { }
		
		bytes = www.bytes;
		
		return bytes;
		
	}
	
	
	
	/// <summary>
	/// Bundles the date path.
	/// </summary>
	/// <returns>The date path.</returns>
	/// <param name="filename">Filename.</param>
	
	public string BundleDatePath( string filename )
	
	{
		
		string bundleDataPath = string.Empty;
		
		
		
		
		bundleDataPath = System.IO.Path.Combine(Application.streamingAssetsPath, filename);
		
		
		return bundleDataPath;
		
		
	}
	
	
	/// <summary>
	/// Lives the database path.
	/// </summary>
	/// <returns>The database path.</returns>
	/// <param name="filename">Filename.</param>
	
	public string LiveDatabasePath( string filename )
	
	{
		
		Debug.Log( persistendatapath + "/hylm/" + filename );
		
		// The same root choice as the folder creation in Init, with the file placed inside hylm.
		if( persistendatapath != string.Empty ){
			
			return persistendatapath + "/hylm/" + filename;
		}
		
		return Application.persistentDataPath + "/hylm/" + filename;
		
	}
	
	
	
	
	
	
	
	
	
	private bool isContainsColumnInTheSaveData(string tableName, string column)
	
	{
		
		// Uses its own connection. Returns true only when the select succeeds and returns a row. A
		// missing column throws and gives false, and so does an Account table with no rows.
		SQLiteDB db1 = new SQLiteDB();
		
		db1.Open(saveData);
		
		
		try {
			
			SQLiteQuery query = new SQLiteQuery(db1, "select " + column + " from " + tableName);
			
			
			if( query.Step() ){
				
				query.Release();
				
				db1.Close();
				
				return true;
				
			}
			
			
			query.Release();
			
			db1.Close();
			
			return false;
			
			
		} catch (Exception) {
			
			db1.Close();
			
			return false;
		}
		
		
	}
	

	private void CreatNewColumnToSaveData(string tableName, string column, string sqlType) {
		
		SQLiteDB db1 = new SQLiteDB();
		
		db1.Open(saveData);
		
		
		// The new column gets a default of 0, so existing rows read 0, or the text 0, from it.
		SQLiteQuery query = new SQLiteQuery(db1, "alter table " + tableName + " add " + column + " " + sqlType + " default 0");
		
		query.Step();
		
		query.Release();
		
		db1.Close();
	}	
}
