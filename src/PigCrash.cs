/*
 * Moves two groups of pig transforms across the battlefield toward the opposing side and hits each
 * enemy column as the lead pig passes it. Start collects the children of "1" and "2", sets their
 * draw order and flips the effect for monsters. It then runs one Crash coroutine per group, each
 * at its own speed. Each coroutine moves its group until it is past the far edge, then empties its
 * list. CheckEnd disposes the skill only once both lists are empty, so disposal waits for the
 * slower group.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FairyGUI;

public class PigCrash : CustomSkill
{
    List<Transform> pigteam01 = new List<Transform>();
    List<Transform> pigteam02 = new List<Transform>();

    // Use this for initialization
    void Start()
    {
        Transform team01 = transform.FindChild("1");
        foreach (Transform pig in team01)
        {
            pigteam01.Add(pig);
            MeshRenderer mesh = pig.GetComponent<MeshRenderer>();
			// Draw order grows with the distance from y = 3.2. For example, a pig at y = 1.0 gets
			// (int)(2.2 * 10) = 22.
			mesh.sortingOrder = (int)(Mathf.Abs (pig.position.y - 3.2f) * 10f);
        }
        Transform team02 = transform.FindChild("2");
        foreach (Transform pig in team02)
        {
            pigteam02.Add(pig);
            MeshRenderer mesh = pig.GetComponent<MeshRenderer>();
			mesh.sortingOrder = (int)(Mathf.Abs (pig.position.y - 3.2f) * 10f);
        }
        //朝向
		if (type == RoleType.MONSTER) {
			// Mirrors on x so monster pigs face left, matching the negative direction chosen in
			// Crash.
			transform.localScale = new Vector3 (-1, 1, 1);
		}

        // Speeds are in units per second, so the second group finishes first.
        StartCoroutine(Crash(pigteam01, 6f));
        StartCoroutine(Crash(pigteam02, 8f));
    }

    // Update is called once per frame
    void Update()
    {

    }

    void FixedUpdate()
    {
    }

    IEnumerator Crash(List<Transform> list, float speed)
    {
        int targetX = 10;
        Vector3 dir = Vector3.right;
        List<Vector3> standposlist = new List<Vector3>();
        // Heroes charge right at the monster stand positions and stop past x = 10, while monsters
        // mirror this toward x = -10.
        switch (type)
        {
            case RoleType.HERO:
                standposlist = BattleManager.GetInstance().monsterposlist;
                dir = Vector3.right;
                targetX = 10;
                break;
            case RoleType.MONSTER:
                standposlist = BattleManager.GetInstance().heroposlist;
                dir = Vector3.left;
                targetX = -10;
                break;
        }

        // Holds the next column to hit. It moves FRONT, MIDDLE, BACK, NONE, so each group hits
        // each column at most once.
        BattleColumn colum = BattleColumn.FRONT;
        while (true)
        {
            bool arrive = false;
            switch (type)
            {
                case RoleType.HERO:
                    // The first pig leads, so each group needs at least one child.
                    arrive = list[0].position.x > targetX;
                    break;
                case RoleType.MONSTER:
                    arrive = list[0].position.x < targetX;
                    break;
            }
            if (arrive)
            {
                break;
            }

            for (var i = 0; i < list.Count; i++)
            {
                // Movement is scaled by frame time. At speed 6 with a 0.02 s step, pigs move 0.12
                // units.
                list[i].position += dir * Time.deltaTime * speed;
            }

            // The column check runs after the step, against the updated lead position.
            yield return new WaitForFixedUpdate();
            bool attack;
            switch (colum)
            {
                case BattleColumn.FRONT:
                    attack = false;
                    if (dir.x < 0)
                    {
                        // Stand positions 0, 3 and 6 mark the front, middle and back thresholds,
                        // so the list needs at least seven entries.
                        attack = list[0].position.x < standposlist[0].x;
                    }
                    else
                    {
                        attack = list[0].position.x > standposlist[0].x;
                    }
                    if (attack)
                    {
                        // Both groups pass every column, so a target that survives the first group
                        // can be hit again by the second.
                        Attack(colum);
                        colum = BattleColumn.MIDDLE;
                    }
                    break;
                case BattleColumn.MIDDLE:
                    attack = false;
                    if (dir.x < 0)
                    {
                        attack = list[0].position.x < standposlist[3].x;
                    }
                    else
                    {
                        attack = list[0].position.x > standposlist[3].x;
                    }
                    if (attack)
                    {
                        Attack(colum);
                        colum = BattleColumn.BACK;
                    }
                    break;
                case BattleColumn.BACK:
                    attack = false;
                    if (dir.x < 0)
                    {
                        attack = list[0].position.x < standposlist[6].x;
                    }
                    else
                    {
                        attack = list[0].position.x > standposlist[6].x;
                    }
                    if (attack)
                    {
                        Attack(colum);
                        // NONE has no case, so the group only keeps moving until it reaches the
                        // edge.
                        colum = BattleColumn.NONE;
                    }
                    break;
            }
        }

        // An empty list marks this group as finished for CheckEnd.
        list.Clear();
        CheckEnd();
    }

    private void CheckEnd()
    {
        if (pigteam01.Count == 0 && pigteam02.Count == 0)
        {
            Dispose();
        }
    }
}
