/*
 * A developer button whose inspector flags choose what a click does: load a scene, start loading a
 * car, add money, examine all, toggle the console or load a numbered mission. Each flag is checked
 * on its own, so a button with several flags set does each of them in order. LoadMission,
 * SendMsgMsg and InGameCommand take text input. InGameCommand toggles dev mode or adjusts money
 * and the loan, then hides the parent object.
 */
using UnityEngine;

[System.Serializable]
public class DevButton : MonoBehaviour
{
	// Menu buttons
	public bool goToMenu;
	public bool loadTownCar;
	public bool loadCompactCar;
	public bool loadVanCar;
	public bool loadSedanCar;
	public bool loadSportCar;
	public bool loadLimoCar;
	public bool loadSuvCar;
	public bool loadFamilyCar;
	public bool loadGarage1;
	public bool loadGarage2;
	public bool loadGarage3;
	
	// InGame commands
	public bool money;
	public bool examineAll;
	public bool console;
	public bool loadMission;
	public UILabel loadMissionInput;
	
	public virtual  void  OnClick (){
		
		if (examineAll==true)
			GameScript.Get().ExamineAll();
		
		if (goToMenu==true)
			Application.LoadLevel("menu");
		
		// The coroutine is started on the GameScript instance, so that object owns it rather than
		// this button.
		if (loadTownCar==true)
			GameScript.Get().StartCoroutine_Auto(GameScript.Get().LoadCar("car_town"));
		if (loadCompactCar==true)
			GameScript.Get().StartCoroutine_Auto(GameScript.Get().LoadCar("car_compact"));
		if (loadVanCar==true)
			GameScript.Get().StartCoroutine_Auto(GameScript.Get().LoadCar("car_van"));
		if (loadSedanCar==true)
			GameScript.Get().StartCoroutine_Auto(GameScript.Get().LoadCar("car_sedan"));
		if (loadSportCar==true)
			GameScript.Get().StartCoroutine_Auto(GameScript.Get().LoadCar("car_sport"));
		if (loadLimoCar==true)
			GameScript.Get().StartCoroutine_Auto(GameScript.Get().LoadCar("car_limo"));
		if (loadSuvCar==true)
			GameScript.Get().StartCoroutine_Auto(GameScript.Get().LoadCar("car_suv"));
		if (loadFamilyCar==true)
			GameScript.Get().StartCoroutine_Auto(GameScript.Get().LoadCar("car_family"));
		
		if (loadGarage1==true)
		{
			Debug.Log("loadGarage1");
			Application.LoadLevel("garaz1");
		}
		if (loadGarage2==true)
		{
			Debug.Log("loadGarage2");
			Application.LoadLevel("garaz2");
		}
		if (loadGarage3==true)
		{
			Debug.Log("loadGarage3");
			Application.LoadLevel("garaz3");		
		}
		if (console==true)
		{
			MyLog.switchConsole();	
		}
		if (money==true)
		{
			GlobalData.money = GlobalData.money+10000;
		}
		if (loadMission==true)
		{
			LoadMission(loadMissionInput.text);
		}
	}
	public virtual  void  LoadMission ( string  str  ){
		int no;
		// Text that is not an integer is ignored and no mission loads.
		if (int.TryParse(str, out no))
			GameplayScript.Get().StartCoroutine_Auto(GameplayScript.Get().LoadMission(no));
	}
	
	public virtual  void  SendMsgMsg ( string  str  ){
		string[] words;
		// Splits on spaces; with two or more words, the first names the message and the second is
		// parsed as its float argument, as in "SetSpeed 2.5", and further words are dropped.
		words = str.Split(" "[0]);
		if (words.Length>1)
			GameScript.Get().SendMessage(words[0], float.Parse(words[1]));
		else
			GameScript.Get().SendMessage(str);
	}
	
	public virtual  void  InGameCommand ( string  str  ){
		if (str=="devMode.on")
		{
			GlobalData.devMode = true;
		}
		if (str=="devMode.off")
		{
			GlobalData.devMode = false;
		}
		if (str=="moneyplease")
		{
			GlobalData.money = GlobalData.money+250;
		}
		if (str=="resetloan")
		{
			GlobalData.bankLoan = 0;
		}
		
		// Runs after any command, matched or not, and closes the parent panel.
		NGUITools.SetActive(transform.parent.gameObject, false);
	}
	
	public virtual  void  Main (){
	}
	
}
