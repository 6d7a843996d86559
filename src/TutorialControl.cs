using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TutorialControl : MonoBehaviour
{
	private GameScript gamescript;
	[NonSerialized]
	public static int stage_no;
	public _stageAction[] stageAction;
	public _stageAction[] stageAction1;
	public _stageAction[] stageAction2;
	public GameObject[] otherTutorials;

	public TutorialControl()
	{
	}

	public virtual void Start()
	{
		gamescript = (GameScript)GameObject.Find("MainScripts").GetComponent(typeof(GameScript));
	}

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
			((CameraFade)Camera.main.GetComponent(typeof(CameraFade))).StartFade(new Color((float)0, (float)0, (float)0, (float)0), (float)2);
			print("Tutorial 1");
			yield return new WaitForSeconds(1f);
			gamescript.StartCoroutine_Auto(gamescript.ChangeMode(13));
			for (int _53 = 0; _53 < stageAction[0].stage_enable.Length; _53++)
			{
				GameObject item_52 = stageAction[0].stage_enable[_53];
				item_52.SetActiveRecursively(true);
			}
			for (int _54 = 0; _54 < stageAction[0].stage_disable.Length; _54++)
			{
				GameObject item_53 = stageAction[0].stage_disable[_54];
				item_53.SetActiveRecursively(false);
			}
			yield return new WaitForSeconds(1f);
			while (stageAction[0].stage_enable[0].active)
			{
				yield return null;
			}
			gamescript.StartCoroutine_Auto(gamescript.ChangeMode(14));
			while (!RadioPlaylist.Get().IsOn())
			{
				yield return null;
			}
			print("Tutorial 2");
			yield return new WaitForSeconds(1f);
			gamescript.StartCoroutine_Auto(gamescript.ChangeMode(13));
			for (int _55 = 0; _55 < stageAction[1].stage_enable.Length; _55++)
			{
				GameObject item_54 = stageAction[1].stage_enable[_55];
				item_54.SetActiveRecursively(true);
			}
			for (int _56 = 0; _56 < stageAction[1].stage_disable.Length; _56++)
			{
				GameObject item_55 = stageAction[1].stage_disable[_56];
				item_55.SetActiveRecursively(false);
			}
			while (stageAction[1].stage_enable[0].active)
			{
				yield return null;
			}
			gamescript.StartCoroutine_Auto(gamescript.ChangeMode(14));
			while (gamescript.GetLifterPos() != 1)
			{
				yield return null;
			}
			print("Tutorial 3");
			yield return new WaitForSeconds(4f);
			gamescript.StartCoroutine_Auto(gamescript.ChangeMode(13));
			for (int _57 = 0; _57 < stageAction[2].stage_enable.Length; _57++)
			{
				GameObject item_56 = stageAction[2].stage_enable[_57];
				item_56.SetActiveRecursively(true);
			}
			for (int _58 = 0; _58 < stageAction[2].stage_disable.Length; _58++)
			{
				GameObject item_57 = stageAction[2].stage_disable[_58];
				item_57.SetActiveRecursively(false);
			}
			while (stageAction[2].stage_enable[0].active)
			{
				yield return null;
			}
			GameplayScript.Get().StartCoroutine_Auto(GameplayScript.Get().NextMission());
			print("Tutorial End");
		}
		else if (GameScript.Get().mission == 1)
		{
			while (!GameScript.Get().CarLoaded())
			{
				yield return null;
			}
			if (!GameScript.Get().tutorial[0])
			{
				GameScript.Get().tutorial[0] = true;
				yield return new WaitForSeconds(1f);
				gamescript.StartCoroutine_Auto(gamescript.ChangeMode(13));
				for (int _59 = 0; _59 < stageAction1[0].stage_enable.Length; _59++)
				{
					GameObject item_58 = stageAction1[0].stage_enable[_59];
					item_58.SetActiveRecursively(true);
				}
				for (int _60 = 0; _60 < stageAction1[0].stage_disable.Length; _60++)
				{
					GameObject item_59 = stageAction1[0].stage_disable[_60];
					item_59.SetActiveRecursively(false);
				}
				while (stageAction1[0].stage_enable[0].active)
				{
					yield return null;
				}
				gamescript.StartCoroutine_Auto(gamescript.ChangeMode(18));
			}
			if (!GameScript.Get().tutorial[1])
			{
				while (gamescript.IsOrderMenuOn())
				{
					yield return null;
				}
				GameScript.Get().tutorial[1] = true;
				gamescript.StartCoroutine_Auto(gamescript.ChangeMode(13));
				for (int _61 = 0; _61 < stageAction1[1].stage_enable.Length; _61++)
				{
					GameObject item_60 = stageAction1[1].stage_enable[_61];
					item_60.SetActiveRecursively(true);
				}
				for (int _62 = 0; _62 < stageAction1[1].stage_disable.Length; _62++)
				{
					GameObject item_61 = stageAction1[1].stage_disable[_62];
					item_61.SetActiveRecursively(false);
				}
				while (stageAction1[1].stage_enable[0].active)
				{
					yield return null;
				}
				gamescript.StartCoroutine_Auto(gamescript.ChangeMode(18));
			}
			if (!GameScript.Get().tutorial[2])
			{
				while (Inventory.Get().GetNewItemsById(2) != 4)
				{
					yield return null;
				}
				GameScript.Get().tutorial[2] = true;
				yield return new WaitForSeconds(0.5f);
				gamescript.StartCoroutine_Auto(gamescript.ChangeMode(13));
				for (int _63 = 0; _63 < stageAction1[2].stage_enable.Length; _63++)
				{
					GameObject item_62 = stageAction1[2].stage_enable[_63];
					item_62.SetActiveRecursively(true);
				}
				for (int _64 = 0; _64 < stageAction1[2].stage_disable.Length; _64++)
				{
					GameObject item_63 = stageAction1[2].stage_disable[_64];
					item_63.SetActiveRecursively(false);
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
				for (int _65 = 0; _65 < stageAction1[3].stage_enable.Length; _65++)
				{
					GameObject item_64 = stageAction1[3].stage_enable[_65];
					item_64.SetActiveRecursively(true);
				}
				for (int _66 = 0; _66 < stageAction1[3].stage_disable.Length; _66++)
				{
					GameObject item_65 = stageAction1[3].stage_disable[_66];
					item_65.SetActiveRecursively(false);
				}
				while (stageAction1[3].stage_enable[0].active)
				{
					yield return null;
				}
				for (int _67 = 0; _67 < stageAction1[4].stage_enable.Length; _67++)
				{
					GameObject item_66 = stageAction1[4].stage_enable[_67];
					item_66.SetActiveRecursively(true);
				}
				for (int _68 = 0; _68 < stageAction1[4].stage_disable.Length; _68++)
				{
					GameObject item_67 = stageAction1[4].stage_disable[_68];
					item_67.SetActiveRecursively(false);
				}
				while (stageAction1[4].stage_enable[0].active)
				{
					yield return null;
				}
				gamescript.StartCoroutine_Auto(gamescript.ChangeMode(14));
			}
			if (!GameScript.Get().tutorial[4])
			{
				while (Inventory.Get().GetUsedItemsById(2) != 2)
				{
					yield return null;
				}
				GameScript.Get().tutorial[4] = true;
				yield return new WaitForSeconds(0.5f);
				gamescript.StartCoroutine_Auto(gamescript.ChangeMode(13));
				for (int _69 = 0; _69 < stageAction1[5].stage_enable.Length; _69++)
				{
					GameObject item_68 = stageAction1[5].stage_enable[_69];
					item_68.SetActiveRecursively(true);
				}
				for (int _70 = 0; _70 < stageAction1[5].stage_disable.Length; _70++)
				{
					GameObject item_69 = stageAction1[5].stage_disable[_70];
					item_69.SetActiveRecursively(false);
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
				for (int _71 = 0; _71 < stageAction1[6].stage_enable.Length; _71++)
				{
					GameObject item_70 = stageAction1[6].stage_enable[_71];
					item_70.SetActiveRecursively(true);
				}
				for (int _72 = 0; _72 < stageAction1[6].stage_disable.Length; _72++)
				{
					GameObject item_71 = stageAction1[6].stage_disable[_72];
					item_71.SetActiveRecursively(false);
				}
				while (stageAction1[6].stage_enable[0].active)
				{
					yield return null;
				}
				gamescript.StartCoroutine_Auto(gamescript.ChangeMode(14));
			}
			if (!GameScript.Get().tutorial[6])
			{
				while (!(GameScript.Get().CheckMissionGoalsForTutorial() && GameScript.Get().CheckCarPartsBolts() && GameScript.Get().mode == gameMode.Garage))
				{
					yield return null;
				}
				GameScript.Get().tutorial[6] = true;
				yield return new WaitForSeconds(0.5f);
				gamescript.StartCoroutine_Auto(gamescript.ChangeMode(13));
				for (int _73 = 0; _73 < stageAction1[7].stage_enable.Length; _73++)
				{
					GameObject item_72 = stageAction1[7].stage_enable[_73];
					item_72.SetActiveRecursively(true);
				}
				for (int _74 = 0; _74 < stageAction1[7].stage_disable.Length; _74++)
				{
					GameObject item_73 = stageAction1[7].stage_disable[_74];
					item_73.SetActiveRecursively(false);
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
