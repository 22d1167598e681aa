using System.Collections.Generic;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>
	/// A fight as the House scene holds it: the save says where the hero stands and which enemies
	/// the rooms hold (room_objects rows), then the level is built from it (LevelScene).
	/// </summary>
	static class CombatScene
	{
		/// <summary>
		/// The hero on floor_<floor> in heroRoom with the given specs (e.g. "speed", "0"; "current_weapon" is his weapon); each
		/// enemy is "room:name[:state[:x]]" on the same floor.
		/// </summary>
		internal static Character build(int floor, string heroRoom, string[] specs, params string[] enemies)
		{
			TestSetup.firstStart();
			DbObject character = DbManager.instance.fetch("character")[0] as DbObject;
			character.setDataValue("floor_name", "floor_" + floor);
			character.setDataValue("room_name", heroRoom);
			DbManager.instance.save(character);
			DbObject spec = DbManager.instance.fetch("specs")[0] as DbObject;
			for (int i = 0; i < specs.Length; i += 2)
				(specs[i] == "current_weapon" ? character : spec).setDataValue(specs[i], specs[i + 1]);
			DbManager.instance.save(spec);
			DbManager.instance.save(character);
			DbObject floorRow = DbManager.instance.getDataFromTable("floors", "name", "floor_" + floor);
			foreach (string room in new[] { "left", "center", "right" })
				floorRow.setDataValue(room + "_known", "True");
			DbManager.instance.save(floorRow);
			foreach (string enemy in enemies)
				addRow(floor, enemy);

			LevelScene.build();
			// Only the floors of the fight stay (a fleeing enemy runs three floors down).
			Transform level = GameObject.Find("Level").transform;
			for (int i = level.childCount - 1; i >= 0; i--)
			{
				Transform other = level.GetChild(i);
				if (other.name.StartsWith("floor_") && (other.GetComponent<Floor>().index > floor || other.GetComponent<Floor>().index < floor - 3))
					Object.DestroyImmediate(other.gameObject);
			}
			Object.DestroyImmediate(GameObject.Find("Floor"));
			Character hero = Character.getInstance();
			Engine.Step(0.1f);
			return hero;
		}

		internal static void addRow(int floor, string enemy)
		{
			string[] parts = enemy.Split(':');
			DbObject row = new DbObject("room_objects");
			row.setDataValue("floor_index", floor.ToString());
			row.setDataValue("room", parts[0]);
			row.setDataValue("name", parts[1]);
			row.setDataValue("x", parts.Length > 3 ? parts[3] : "40");
			row.setDataValue("y", "0");
			row.setDataValue("state", parts.Length > 2 ? parts[2] : "live");
			DbManager.instance.insert(row, true);
		}

		internal static Transform room(int floor, string room)
		{
			return GameObject.Find("Level").transform.Find("floor_" + floor + "/room_" + room);
		}

		internal static BaseEnemy enemy(int floor, string room, string name)
		{
			return CombatScene.room(floor, room).Find("enemies/" + name).GetComponent<BaseEnemy>();
		}

		/// <summary>
		/// The player clicks a room and the frames run until the hero stands still there.
		/// </summary>
		internal static void walkTo(int floor, string room)
		{
			CombatScene.room(floor, room).gameObject.SendMessage("OnMouseUp");
			runWhile(() => Character.getInstance().pathfinder.isMoving, 20f);
		}

		/// <summary>
		/// Frames of 1/30 s while the condition holds (at most the given game time).
		/// </summary>
		internal static void runWhile(System.Func<bool> condition, float seconds)
		{
			for (float t = 0; t < seconds && condition(); t += 1f / 30)
				Engine.Step(1f / 30);
		}

		/// <summary>
		/// The player strikes the enemy whenever the hero may, until it dies; how often he struck.
		/// </summary>
		internal static int fight(BaseEnemy enemy, float seconds = 120f)
		{
			Character hero = Character.getInstance();
			int strikes = 0;
			for (float t = 0; t < seconds && !enemy.isDead; t += 1f / 30)
			{
				if (hero.isReadyForAttack && !hero.fightingManager.fightingIterationIsInProgress && !enemy.isInAttackNow)
				{
					enemy.gameObject.SendMessage("OnMouseUp");
					if (hero.fightingManager.fightingIterationIsInProgress)
						strikes++;
				}
				Engine.Step(1f / 30);
			}
			return strikes;
		}

		/// <summary>
		/// One exchange: the hero strikes the enemy, and the frames run until the enemies' turn is
		/// over and he may strike again; how much health he lost.
		/// </summary>
		internal static float exchange(BaseEnemy enemy)
		{
			Character hero = Character.getInstance();
			float before = hero.model.health;
			runWhile(() => hero.fightingManager.fightingIterationIsInProgress || !hero.isReadyForAttack || enemy.isInAttackNow, 5f);
			enemy.gameObject.SendMessage("OnMouseUp");
			runWhile(() => hero.fightingManager.fightingIterationIsInProgress, 8f);
			return (float)System.Math.Round(before - hero.model.health, 1);
		}

		/// <summary>
		/// The damage, miss and info texts under UI, oldest first.
		/// </summary>
		internal static List<string> floatingTexts()
		{
			List<string> result = new List<string>();
			Transform ui = GameObject.Find("UI").transform;
			for (int i = 0; i < ui.childCount; i++)
			{
				Transform text = ui.GetChild(i).Find("text");
				if (text != null && text.GetComponent<tk2dTextMesh>() != null)
					result.Add(text.GetComponent<tk2dTextMesh>().text);
			}
			return result;
		}
	}
}
