/*
 * Drives the UI of one numbered training slot. Init binds the slot's child objects and click
 * handler, and it must run before Refresh, which uses the stored component. Refresh reads the
 * slot's save record and picks controller page 0 (locked), 1 (idle), 2 (training) or 3 (finished).
 * OnClick uses the same record to choose between unlocking, choosing a hero and opening the
 * training detail panel. A slot counts as unlocked whenever the save holds a record for its id,
 * and as training only when that record's heroid is above zero.
 */
using FairyGUI;
using UnityEngine;

//一个训练位：未解锁、空闲、训练中、训练结束
public class TrainPosUI
{
    public GObject islock;
    public GObject isunlock;
    GComponent gcom;
    int id;

    public TrainPosUI(int _id)
    {
        id = _id;
    }

    public void Init(GComponent c)
    {
        gcom = c;
        islock = c.GetChild("islock");
        isunlock = c.GetChild("isunlock");
        c.onClick.Add(OnClick);
        c.GetChild("pos").text = id + "号训练场";
    }

    //训练中的存档，空闲或未解锁时为 null
    public TrainSave trainsave
    {
        get
        {
            TrainSave save = GameManager.GetInstance().savedata.GetTrainSave(id);
            return save != null && save.heroid > 0 ? save : null;
        }
    }

    public void Refresh()
    {
        SaveData save = GameManager.GetInstance().savedata;
        bool locked = save.GetTrainSave(id) == null;
        islock.visible = locked;
        isunlock.visible = !locked;
        // Slot ids start at 1, so slot 1 reads unlockprice[0]; an id past the array's end throws
        // here.
        int price = TrainPanel.GetInstance().unlockprice[id - 1];
        islock.text = price == 0 ? "免费解锁" : price + "钻石解锁";
        TrainSave train = trainsave;
        if (locked || train == null)
        {
            gcom.GetController("c1").selectedIndex = locked ? 0 : 1;
            isunlock.text = string.Empty;
            isunlock.icon = null;
            return;
        }
        HeroSave hero = save.GetHeroSave(train.heroid);
        // IsTrainOver is asked by hero id, not by slot id; page 3 marks a finished training and
        // page 2 one still running.
        gcom.GetController("c1").selectedIndex = save.IsTrainOver(hero.id) ? 3 : 2;
        isunlock.text = hero.GetInfo().name + " Lv" + hero.lv + "→Lv" + train.targetlv;
        isunlock.icon = "ui://Lib/" + hero.GetInfo().icon;
    }

    public void OnClick()
    {
        SaveData save = GameManager.GetInstance().savedata;
        TrainSave train = trainsave;
        if (save.GetTrainSave(id) == null)
        {
            int price = TrainPanel.GetInstance().unlockprice[id - 1];
            if (price == 0)
            {
                Unlock();
            }
            else
            {
                NoticePanel.GetInstance().Refresh("是否花费" + price + "钻石解锁" + id + "号训练场？", true, () =>
                {
                    // Unlock runs only from the confirm callback, and only when IsMoneyEnough
                    // returns true for that price.
                    if (GameManager.GetInstance().IsMoneyEnough(2, price, true))
                    {
                        Unlock();
                    }
                });
            }
        }
        else if (train == null)
        {
            ChooseHeroPanel.GetInstance().RefreshByTrain(StartTrain, id);
        }
        else if (save.IsTrainOver(train.heroid))
        {
            TrainDetailPanel.GetInstance().Complete(train);
        }
        else
        {
            TrainDetailPanel.GetInstance().Refresh(train);
        }
    }

    //开始训练：升一级
    void StartTrain(int heroid)
    {
        SaveData save = GameManager.GetInstance().savedata;
        // The int overload of Random.Range excludes its upper bound, so 5 monsters give an id from
        // 1 to 5.
        int monsterid = Random.Range(1, GameManager.GetInstance().localdata.monsterlist.Count + 1);
        save.SetTrainHero(id, heroid, save.GetHeroSave(heroid).lv + 1, monsterid);
        Refresh();
        // trainsave is read again after SetTrainHero, so the detail panel gets the new record.
        TrainDetailPanel.GetInstance().Refresh(trainsave);
    }

    public void Lock()
    {
        GameManager.GetInstance().savedata.DeleteTrainSave(id);
        Refresh();
    }

    public void Unlock()
    {
        GameManager.GetInstance().savedata.AddTrainSave(id);
        Refresh();
    }
}
