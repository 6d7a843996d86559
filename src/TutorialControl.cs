/*
 * Runs scripted tutorial stages by showing and hiding scene objects and waiting for player actions
 * between them. RunTutorial is a coroutine that branches on GameScript's current mission: mission
 * 0 plays three fixed stages from stageAction, and mission 1 plays up to eight stages from
 * stageAction1, each block guarded by a tutorial flag in GameScript. Each stage switches
 * GameScript to mode 13, activates its stage_enable objects and deactivates its stage_disable
 * objects. It then polls every frame until the first stage_enable object is inactive again, and
 * switches to another mode. Start must run before RunTutorial or OtherTutorials, since both use
 * the cached gamescript.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TutorialControl : MonoBehaviour
{
	/// <summary>
	/// Cached in Start from the object named MainScripts. The rest of the class also reaches
	/// GameScript through GameScript.Get(), and mode changes go through this cached reference.
	/// </summary>
	private GameScript gamescript;
	[NonSerialized]
	public static int stage_no;
	/// <summary>
	/// Mission 0 stages. RunTutorial reads indices 0 to 2, and each stage_enable array needs at
	/// least one element because element 0 is polled to detect the end of the stage.
	/// </summary>
	public _stageAction[] stageAction;
	/// <summary>
	/// Mission 1 stages. Indices 0 to 7 are read, with 3 and 4 shown back to back in one block.
	/// </summary>
	public _stageAction[] stageAction1;
	public _stageAction[] stageAction2;
	/// <summary>
	/// Only element 0 is used, by OtherTutorials.
	/// </summary>
	public GameObject[] otherTutorials;

	public TutorialControl()
	{
	}

	public virtual void Start()
	{
		gamescript = (GameScript)GameObject.Find("MainScripts").GetComponent(typeof(GameScript));
	}

	/// <summary>
	/// Shows the part-select tutorial once. It runs only in PartSelect mode while tutorial[0] is
	/// false, then sets that flag. The same flag guards the first mission 1 stage in RunTutorial,
	/// so whichever runs first suppresses the other.
	/// </summary>
	public virtual void OtherTutorials()
	{
		if (!GameScript.Get().tutorial[0] && GameScript.Get().mode == gameMode.PartSelect)
		{
			gamescript.StartCoroutine_Auto(gamescript.ChangeMode(13));
			otherTutorials[0].SetActiveRecursively(true);
			GameScript.Get().tutorial[0] = true;
		}
	}

	public virtual void Update()
	{
	}

	public virtual IEnumerator RunTutorial()
	{
		Debug.Log("Run Tutorial");
		if (GameScript.Get().mission == 0)
		{
			((CameraFade)Camera.main.GetComponent(typeof(CameraFade))).StartFade(new Color(0, 0, 0, 0), 2);
			print("Tutorial 1");
			yield return new WaitForSeconds(1f);
			gamescript.StartCoroutine_Auto(gamescript.ChangeMode(13));
			for (int i = 0; i < stageAction[0].stage_enable.Length; i++)
			{
				stageAction[0].stage_enable[i].SetActiveRecursively(true);
			}
			for (int i = 0; i < stageAction[0].stage_disable.Length; i++)
			{
				stageAction[0].stage_disable[i].SetActiveRecursively(false);
			}
			// Only this first stage waits an extra second before it starts polling.
			yield return new WaitForSeconds(1f);
			// Polls once per frame until stage_enable[0] is inactive, which ends the stage.
			while (stageAction[0].stage_enable[0].active)
			{
				yield return null;
			}
			gamescript.StartCoroutine_Auto(gamescript.ChangeMode(14));
			// The next stage waits until the radio playlist reports that it is on.
			while (!RadioPlaylist.Get().IsOn())
			{
				yield return null;
			}
			print("Tutorial 2");
			yield return new WaitForSeconds(1f);
			gamescript.StartCoroutine_Auto(gamescript.ChangeMode(13));
			for (int i = 0; i < stageAction[1].stage_enable.Length; i++)
			{
				stageAction[1].stage_enable[i].SetActiveRecursively(true);
			}
			for (int i = 0; i < stageAction[1].stage_disable.Length; i++)
			{
				stageAction[1].stage_disable[i].SetActiveRecursively(false);
			}
			while (stageAction[1].stage_enable[0].active)
			{
				yield return null;
			}
			gamescript.StartCoroutine_Auto(gamescript.ChangeMode(14));
			// Waits until the lifter position reports exactly 1.
			while (gamescript.GetLifterPos() != 1)
			{
				yield return null;
			}
			print("Tutorial 3");
			yield return new WaitForSeconds(4f);
			gamescript.StartCoroutine_Auto(gamescript.ChangeMode(13));
			for (int i = 0; i < stageAction[2].stage_enable.Length; i++)
			{
				stageAction[2].stage_enable[i].SetActiveRecursively(true);
			}
			for (int i = 0; i < stageAction[2].stage_disable.Length; i++)
			{
				stageAction[2].stage_disable[i].SetActiveRecursively(false);
			}
			while (stageAction[2].stage_enable[0].active)
			{
				yield return null;
			}
			// After the third stage the mission advances through GameplayScript, and RunTutorial
			// ends.
			GameplayScript.Get().StartCoroutine_Auto(GameplayScript.Get().NextMission());
			print("Tutorial End");
		}
		else if (GameScript.Get().mission == 1)
		{
			// Every mission 1 block waits for the car to load before it checks any flag.
			while (!GameScript.Get().CarLoaded())
			{
				yield return null;
			}
			if (!GameScript.Get().tutorial[0])
			{
				// The flag is set before the stage is shown, so a restarted RunTutorial skips this
				// stage even if it was cut short.
				GameScript.Get().tutorial[0] = true;
				yield return new WaitForSeconds(1f);
				gamescript.StartCoroutine_Auto(gamescript.ChangeMode(13));
				for (int i = 0; i < stageAction1[0].stage_enable.Length; i++)
				{
					stageAction1[0].stage_enable[i].SetActiveRecursively(true);
				}
				for (int i = 0; i < stageAction1[0].stage_disable.Length; i++)
				{
					stageAction1[0].stage_disable[i].SetActiveRecursively(false);
				}
				while (stageAction1[0].stage_enable[0].active)
				{
					yield return null;
				}
				gamescript.StartCoroutine_Auto(gamescript.ChangeMode(18));
			}
			if (!GameScript.Get().tutorial[1])
			{
				// Waits while the order menu is open, then marks the flag and shows the stage.
				while (gamescript.IsOrderMenuOn())
				{
					yield return null;
				}
				GameScript.Get().tutorial[1] = true;
				gamescript.StartCoroutine_Auto(gamescript.ChangeMode(13));
				for (int i = 0; i < stageAction1[1].stage_enable.Length; i++)
				{
					stageAction1[1].stage_enable[i].SetActiveRecursively(true);
				}
				for (int i = 0; i < stageAction1[1].stage_disable.Length; i++)
				{
					stageAction1[1].stage_disable[i].SetActiveRecursively(false);
				}
				while (stageAction1[1].stage_enable[0].active)
				{
					yield return null;
				}
				gamescript.StartCoroutine_Auto(gamescript.ChangeMode(18));
			}
			if (!GameScript.Get().tutorial[2])
			{
				// Polls until GetNewItemsById(2) returns exactly 4. Any other count, including 5
				// or more, keeps the coroutine waiting.
				while (Inventory.Get().GetNewItemsById(2) != 4)
				{
					yield return null;
				}
				GameScript.Get().tutorial[2] = true;
				yield return new WaitForSeconds(0.5f);
				gamescript.StartCoroutine_Auto(gamescript.ChangeMode(13));
				for (int i = 0; i < stageAction1[2].stage_enable.Length; i++)
				{
					stageAction1[2].stage_enable[i].SetActiveRecursively(true);
				}
				for (int i = 0; i < stageAction1[2].stage_disable.Length; i++)
				{
					stageAction1[2].stage_disable[i].SetActiveRecursively(false);
				}
				while (stageAction1[2].stage_enable[0].active)
				{
					yield return null;
				}
				gamescript.StartCoroutine_Auto(gamescript.ChangeMode(18));
			}
			if (!GameScript.Get().tutorial[3])
			{
				while (GameScript.Get().mode != gameMode.PartSelect)
				{
					yield return null;
				}
				GameScript.Get().tutorial[3] = true;
				yield return new WaitForSeconds(0.5f);
				gamescript.StartCoroutine_Auto(gamescript.ChangeMode(13));
				for (int i = 0; i < stageAction1[3].stage_enable.Length; i++)
				{
					stageAction1[3].stage_enable[i].SetActiveRecursively(true);
				}
				for (int i = 0; i < stageAction1[3].stage_disable.Length; i++)
				{
					stageAction1[3].stage_disable[i].SetActiveRecursively(false);
				}
				while (stageAction1[3].stage_enable[0].active)
				{
					yield return null;
				}
				// The second stage of this block follows at once, with no delay or mode change in
				// between.
				for (int i = 0; i < stageAction1[4].stage_enable.Length; i++)
				{
					stageAction1[4].stage_enable[i].SetActiveRecursively(true);
				}
				for (int i = 0; i < stageAction1[4].stage_disable.Length; i++)
				{
					stageAction1[4].stage_disable[i].SetActiveRecursively(false);
				}
				while (stageAction1[4].stage_enable[0].active)
				{
					yield return null;
				}
				gamescript.StartCoroutine_Auto(gamescript.ChangeMode(14));
			}
			if (!GameScript.Get().tutorial[4])
			{
				// Also an exact match: the block starts only when the used count for id 2 equals
				// 2.
				while (Inventory.Get().GetUsedItemsById(2) != 2)
				{
					yield return null;
				}
				GameScript.Get().tutorial[4] = true;
				yield return new WaitForSeconds(0.5f);
				gamescript.StartCoroutine_Auto(gamescript.ChangeMode(13));
				for (int i = 0; i < stageAction1[5].stage_enable.Length; i++)
				{
					stageAction1[5].stage_enable[i].SetActiveRecursively(true);
				}
				for (int i = 0; i < stageAction1[5].stage_disable.Length; i++)
				{
					stageAction1[5].stage_disable[i].SetActiveRecursively(false);
				}
				while (stageAction1[5].stage_enable[0].active)
				{
					yield return null;
				}
				gamescript.StartCoroutine_Auto(gamescript.ChangeMode(14));
			}
			if (!GameScript.Get().tutorial[5])
			{
				while (Inventory.Get().GetNewItemsById(2) != 2)
				{
					yield return null;
				}
				GameScript.Get().tutorial[5] = true;
				yield return new WaitForSeconds(0.5f);
				gamescript.StartCoroutine_Auto(gamescript.ChangeMode(13));
				for (int i = 0; i < stageAction1[6].stage_enable.Length; i++)
				{
					stageAction1[6].stage_enable[i].SetActiveRecursively(true);
				}
				for (int i = 0; i < stageAction1[6].stage_disable.Length; i++)
				{
					stageAction1[6].stage_disable[i].SetActiveRecursively(false);
				}
				while (stageAction1[6].stage_enable[0].active)
				{
					yield return null;
				}
				gamescript.StartCoroutine_Auto(gamescript.ChangeMode(14));
			}
			if (!GameScript.Get().tutorial[6])
			{
				// Waits until all three hold together: the tutorial mission goals, the car part
				// bolts check, and Garage mode.
				while (!(GameScript.Get().CheckMissionGoalsForTutorial() && GameScript.Get().CheckCarPartsBolts() && GameScript.Get().mode == gameMode.Garage))
				{
					yield return null;
				}
				GameScript.Get().tutorial[6] = true;
				yield return new WaitForSeconds(0.5f);
				gamescript.StartCoroutine_Auto(gamescript.ChangeMode(13));
				for (int i = 0; i < stageAction1[7].stage_enable.Length; i++)
				{
					stageAction1[7].stage_enable[i].SetActiveRecursively(true);
				}
				for (int i = 0; i < stageAction1[7].stage_disable.Length; i++)
				{
					stageAction1[7].stage_disable[i].SetActiveRecursively(false);
				}
				while (stageAction1[7].stage_enable[0].active)
				{
					yield return null;
				}
				gamescript.StartCoroutine_Auto(gamescript.ChangeMode(18));
			}
		}
	}

	public virtual void Main()
	{
	}
}
