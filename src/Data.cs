/*
 * Saves and restores game state as XML, handles mission definitions, and keeps data that must
 * survive scene changes. GlobalData is the hub. CollectSaveData copies live state from GameScript,
 * Inventory, RadioPlaylist, the static fields and the car's parts into a fresh DataContainer, and
 * SaveData writes it to a per-profile file, encrypted with DES when protect is set. LoadData reads
 * the file back, then the AssignLoadData coroutine pushes the values into the scene and reloads
 * the car. Mission setups load from TextAsset resources into MissionContainer and are applied by
 * AssignMissionData once the car has loaded.
 */
using System.Xml;
using System.IO;
using System.Collections;
using System.Xml.Serialization;
using System;
using System.Security.Cryptography;
using UnityEngine;
/// <summary>
/// Runs in the editor too, so the two flags act as a manual trigger set from the inspector.
/// </summary>
[System.Serializable]
[ExecuteInEditMode]
public class GenerateShop : MonoBehaviour
{

	/// <summary>
	/// Must be on before or together with generateNow2, or Update clears the second flag straight
	/// away.
	/// </summary>
	public bool generateNow = false;
	public bool generateNow2 = false;


	/// <summary>
	/// Fires only when both flags are set in the same frame, then clears both so the shop menus are
	/// built once. A lone generateNow2 is reset by the first check.
	/// </summary>
	void Update()
	{
		if(generateNow2 && !generateNow) generateNow2 = false;
		if(generateNow && generateNow2)
		{
			generateNow = false;
			generateNow2 = false;
	
			// Both menu builders are coroutines started on the Inventory object, so they run on
			// its lifetime, not this component's.
			Inventory.Get().StartCoroutine(Inventory.Get().MakeShopMenu());
			Inventory.Get().StartCoroutine(Inventory.Get().MakeShop3Menu());
		}
	}
}

[System.Serializable]
public class GetInventoryItem : MonoBehaviour
{
	public int id = 0;
	public bool asTex = false;
	public bool asText = false;
	
	/// <summary>
	/// When asTex is set, the object must carry a UITexture component, which receives the texture
	/// of the item with this id.
	/// </summary>
	void Awake()
	{
		if(asTex)((UITexture)GetComponent(typeof(UITexture))).mainTexture = Inventory.Get().GetItemTex(id);
	
	}
}


[System.Serializable] 
public class PartScriptContainer //data container for part script
{
	/// <summary>
	/// Index of the part in the order it was collected, which the loader relies on to pair entries
	/// with parts.
	/// </summary>
	public int no = 0;
	public string name = "";
	public int id = 0;
	public float condition = 0;
	public float showCondition = 0;
	public bool unmounted = false;
	public bool mountMode = false;
	public float unblockValue = 0;
}
[System.Serializable] 
public class MissionPartContainer //data container for parts used in missions
{
	public string path = "";
	public float condition = 0;
	public bool missing = false;
}
[System.Serializable] 
public class MissionGoalContainer //data container for goals for missions
{
	public string goal = ""; //text type, what to check as goal
	public int[] param;
	public string desc = "";
}


/// <summary>
/// Serialized to and from the profile files. Field defaults are what a player gets when no profile
/// file exists, for example money 200 and garage garaz1.
/// </summary>
[System.Serializable] 
[XmlRootAttribute ("data")]
public class DataContainer //data class for saving and loading main savegame File
{
	
	/// <summary>
	/// Stored already formatted as text and returned as is by GetSaveDate.
	/// </summary>
	public string saveTime = "";
	
	public string gameVer = "";
	
	public int mission = 0;
	/// <summary>
	/// Scene name that LoadSavedLevel loads; CollectSaveData fills it from the current scene.
	/// </summary>
	public string garage = "garaz1";
	public int money = 200;
	
	
	public string car = "";
	/// <summary>
	/// The alpha channel carries the car's global condition, not transparency; AssignLoadData
	/// passes it as the condition.
	/// </summary>
	public Color carColor;
	public float carOilLevel = 0;
	public float carOilCondition = 0;
	public bool TestDriven = false;
	public bool PathTested = false;
	public float TunedVal = 0;
	public bool OBDTested = false;
	/// <summary>
	/// Restored into Inventory so items created after a load do not reuse ids.
	/// </summary>
	public int nextUID = 0;
	public int bankLoan = 0;
	
	[XmlArray ("InventoryItems")]  
	[XmlArrayItem ("Item")]  
	public Item[] InventoryItems;
	
	
	[XmlArray ("Parts")]  
	[XmlArrayItem ("Part")]    
	public PartScriptContainer[] Parts; 
	

	public bool radioOn = false;
	public int radioStation = -1;
	public float radioTime = 0;
	
	/// <summary>
	/// Replaced by GameScript's arrays on save, so the length 10 holds only for a fresh container.
	/// </summary>
	public bool[] tutorial = new bool[10];
	public int[] bookLevel = new int[10];
	
	
	//Endless mode
	public float em_carGlobalCondition = 1.0f;
	public int em_pay = 0;
	public bool em_goal_oil = false;
	public int em_goal_chiptune = 0;
}

/// <summary>
/// Read from mission resources by LoadMissionData.
/// </summary>
[System.Serializable] 
[XmlRootAttribute ("missiondata")]
public class MissionContainer //data class for missions
{
	public string map = "garaz1";
	public string car = "";
	/// <summary>
	/// Colour channels may be given in the 0–1 or 0–255 range; AssignMissionData rescales any
	/// channel above 1.
	/// </summary>
	public Color carColor = new Color(1,1,1,0);
	public float carGlobalCondition = 1.0f;

	public float carOilLevel = 0;
	public float carOilCondition = 0;

	/// <summary>
	/// A part condition below zero means the part takes carGlobalCondition.
	/// </summary>
	[XmlArray ("Parts")]  
	[XmlArrayItem ("Part")]   
	public MissionPartContainer[] Parts; 

	public string desc = "";
	public int pay = 0;
	[XmlArray ("Goals")]  
	[XmlArrayItem ("Goal")]   
	public MissionGoalContainer[] Goals;
	
}
/// <summary>
/// Static fields outlive scene loads, which is how values cross from one scene to the next; the
/// instance fields hold the save and mission containers.
/// </summary>
[System.Serializable] 
public class GlobalData : MonoBehaviour //data for transition between scenes, global data for scene changing
{

	public static bool restart = false;
	public static bool devMode = false;
	public static string _BuildVersion = "1.0.5.8";
	public static string _BuildInfo = "Car Mechanic Simulator 2014. Developed by Example Studio. Published by Example Publishing. All Rights Reserved";
	

	public static int missionNo = 0;
	public static int garageNo = 0;
	public static GameObject car_drivablePrefab;
	public static Color carColor;
	public static string backToScene = "";
	
	public static bool endlessMode = false;

	public static int money = 0;
	public static float carOilLevel = 0;
	public static float carOilCondition = 0;

	public static bool completed_TestDrive = false;
	public static bool completed_PathTest = false;
	public static bool was_TestDrive = false;
	public static bool was_PathTest = false;
	public static bool was_OBDTested = false;

	public static float TunedVal = 0.0f;
	public static int bankLoan = 0;



	public static bool StresTest = false;


	/// <summary>
	/// Maps a play-order index to a mission resource number. LoadMissionData is given the index, so
	/// index 5 loads resource mission23.
	/// </summary>
	public static int[] missionOrdered = new int[]		{0,1,2,3,4,23,11,5,6,15,8,16,20,22,43,40,44,46,47,65,50,51,42,10,7,66,12,67,34,41,33,52,32,14,35,18,36,19,28,17,21,26,53,54,56,9,63,70,13,60,59,71,74,29,68,24,37,64,48,72,61,55,57,62,39,27,31,58,38,45,49,30,25,69,73,75,76};
	public static string[] carListForEndlessMode = new string[] {"car_town","car_compact","car_sedan","car_sport","car_suv","car_limo","car_van","car_family"};
	
	/// <summary>
	/// Selects encrypted or plain XML for every save and load here, so files written under one
	/// setting cannot be read under the other.
	/// </summary>
	public static bool protect = true;

	private static GlobalData m_Instance;	
	/// <summary>
	/// Looks the instance up in the scene only while none is cached. It returns null if the scene
	/// has none.
	/// </summary>
	public static GlobalData Get()
	{
		if(m_Instance == null)m_Instance = (GlobalData)FindObjectOfType(typeof(GlobalData));
		return m_Instance;
			
	}
	
	/// <summary>
	/// Clears the cache only when this is the cached instance, so the next Get finds the
	/// replacement.
	/// </summary>
	void OnDestroy()
	{
		if(m_Instance == this)m_Instance = null;
	}

	public DataContainer data; //main savedata class
	public MissionContainer missiondata = new MissionContainer(); //missiondata class


	
	
	
	/// <summary>
	/// Returns the last entry of missionOrdered, 76, not the array length.
	/// </summary>
	public virtual int GetLastMissionNumber() //Endless mode
	{
		return missionOrdered[missionOrdered.Length-1];
		
	}
	
	/// <summary>
	/// The argument indexes missionOrdered rather than naming a resource. If the resource is
	/// missing, missiondata stays a fresh default container. When the resource loads, desc is
	/// overwritten with the resource name, replacing any text from the XML.
	/// </summary>
	public virtual void LoadMissionData(int no)
	{
		Debug.Log("Load Mission Data "+no);

		GameScript.Get().mission = no;
		missiondata = new MissionContainer();
	 
		TextAsset textasset = Resources.Load("mission"+missionOrdered[no], typeof(TextAsset)) as TextAsset;

		
		if(textasset)
		{
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(MissionContainer));
			StringReader reader = new StringReader(textasset.text);
			missiondata = xmlSerializer.Deserialize(reader) as MissionContainer;
			
			missiondata.desc = "mission"+missionOrdered[no];
		}
	}


	/// <summary>
	/// Gathers the live state first, then writes it. FileMode.Create truncates an existing profile.
	/// Endless mode always uses one shared file; otherwise the name carries the selected profile
	/// number.
	/// </summary>
	public virtual void SaveData()
	{
		Debug.Log("Save Game Data");
		CollectSaveData();
		
		XmlSerializer Serializer = new XmlSerializer(typeof(DataContainer));
		string plik = null;
		if(!endlessMode)plik = "profile"+GameSettings.selectedProfile+".xml";
		else plik = "profileendless.xml";

		Stream file = new FileStream(Application.persistentDataPath+"/"+plik, FileMode.Create);
		
		string KEY_64 = "CHANGEME"; // 8 bytes
		byte[] IV_64 = new byte[KEY_64.Length];
		IV_64 = System.Text.Encoding.UTF8.GetBytes(KEY_64);
		
		// Key and IV are the same bytes. LoadData and LoadDataForRestart derive them the same way,
		// and any change must be made in all four methods or old saves stop decrypting.
		System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();
		des.Key=IV_64;
		des.IV=IV_64;

		if(protect)
		{
			CryptoStream cryptostream = new CryptoStream(file, des.CreateEncryptor(),CryptoStreamMode.Write);
			
			XmlTextWriter XMLWriter = new XmlTextWriter(cryptostream,	System.Text.Encoding.UTF8);
			Serializer.Serialize(XMLWriter, data);	
			
			// Closing the CryptoStream flushes the final padded block; without it the file ends
			// short and cannot be decrypted.
			cryptostream.Close();
		}
		else
		{
			XmlTextWriter XMLWriter = new XmlTextWriter(file,	System.Text.Encoding.UTF8);
			Serializer.Serialize(XMLWriter, data);	
		}
		
		file.Close();
	}
	
	/// <summary>
	/// Same as SaveData but always writes the separate Rprofile file, whatever the endless-mode
	/// setting, so a restart point does not overwrite the normal save.
	/// </summary>
	public virtual void SaveDataForRestart()
	{
		Debug.Log("Save Game Data for Restart");
		CollectSaveData();
		
		XmlSerializer Serializer = new XmlSerializer(typeof(DataContainer));
		string plik = null;

		
		plik = "Rprofile"+GameSettings.selectedProfile+".xml";

		Stream file = new FileStream(Application.persistentDataPath+"/"+plik, FileMode.Create);
		
		string KEY_64 = "CHANGEME"; // 8 bytes
		byte[] IV_64 = new byte[KEY_64.Length];
		IV_64 = System.Text.Encoding.UTF8.GetBytes(KEY_64);
		
		System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();
		des.Key=IV_64;
		des.IV=IV_64;
		
		if(protect)
		{
			CryptoStream cryptostream = new CryptoStream(file, des.CreateEncryptor(),CryptoStreamMode.Write);
			
			XmlTextWriter XMLWriter = new XmlTextWriter(cryptostream,	System.Text.Encoding.UTF8);
			Serializer.Serialize(XMLWriter, data);	
			
			cryptostream.Close();
		}
		else
		{
			XmlTextWriter XMLWriter = new XmlTextWriter(file,	System.Text.Encoding.UTF8);
			Serializer.Serialize(XMLWriter, data);	
		}
		
		file.Close();
		
	}


	/// <summary>
	/// Reads the file written by SaveDataForRestart. Without the file, data stays a default
	/// container and only a warning is logged.
	/// </summary>
	public virtual void LoadDataForRestart()
	{
		Debug.Log("Load Game Data for Restart");
		
		data = new DataContainer();
		string plik = null;

		plik = "Rprofile"+GameSettings.selectedProfile+".xml";

		if(File.Exists(Application.persistentDataPath+"/"+plik))
		{
			
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(DataContainer));
			XmlReaderSettings readerSettings = new XmlReaderSettings();
			// With no resolver, the reader does not fetch external resources referenced by the
			// file.
			readerSettings.XmlResolver = null;
			
			using (Stream file = new FileStream(Application.persistentDataPath+"/"+plik, FileMode.Open)) {

			string KEY_64 = "CHANGEME"; // 8 bytes
			byte[] IV_64 = new byte[KEY_64.Length];
			IV_64 = System.Text.Encoding.UTF8.GetBytes(KEY_64);
			
			System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();
			des.Key=IV_64;
			des.IV=IV_64;
			
			if(protect)
			{
				CryptoStream cryptostream = new CryptoStream(file, des.CreateDecryptor(),CryptoStreamMode.Read);
				data = xmlSerializer.Deserialize(XmlReader.Create(cryptostream, readerSettings)) as DataContainer;
				cryptostream.Close();
			}
			else
			data = xmlSerializer.Deserialize(XmlReader.Create(file, readerSettings)) as DataContainer;
			
			
			file.Close();
			}
		}
		else
			Debug.LogWarning("No profile "+Application.persistentDataPath+"/"+plik);
		
		Debug.Log("Done");
	}

	public virtual void LoadData()
	{
		Debug.Log("Load Game Data");

		// Reset first so a missing file leaves defaults rather than the previous profile's data.
		data = new DataContainer();
		string plik = null;


			if(!endlessMode)plik = "profile"+GameSettings.selectedProfile+".xml";
			else plik = "profileendless.xml";

		if(File.Exists(Application.persistentDataPath+"/"+plik))
		{

			XmlSerializer xmlSerializer = new XmlSerializer(typeof(DataContainer));
			XmlReaderSettings readerSettings = new XmlReaderSettings();
			readerSettings.XmlResolver = null;
			
			using (Stream file = new FileStream(Application.persistentDataPath+"/"+plik, FileMode.Open)) {
			
			string KEY_64 = "CHANGEME"; // 8 bytes
			byte[] IV_64 = new byte[KEY_64.Length];
			IV_64 = System.Text.Encoding.UTF8.GetBytes(KEY_64);
			
			System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();
			des.Key=IV_64;
			des.IV=IV_64;
			
			if(protect)
			{
				CryptoStream cryptostream = new CryptoStream(file, des.CreateDecryptor(),CryptoStreamMode.Read);
				data = xmlSerializer.Deserialize(XmlReader.Create(cryptostream, readerSettings)) as DataContainer;
				cryptostream.Close();
			}
			else
				data = xmlSerializer.Deserialize(XmlReader.Create(file, readerSettings)) as DataContainer;
				
				
			file.Close();
			}
		}
		else
			Debug.LogWarning("No profile "+Application.persistentDataPath+"/"+plik);

		Debug.Log("Done");
	}

	/// <summary>
	/// Builds a new DataContainer from scratch. The endless-mode fields live only in data, so they
	/// are copied to locals first; otherwise the rebuild would reset them to defaults.
	/// </summary>
	public virtual void CollectSaveData()
	{
		float em_carGlobalCondition = 0;
		int em_pay = 0;
		bool em_goal_oil = false;
		int em_goal_chiptune = 0;
		
		if(endlessMode)
		{
			em_carGlobalCondition = data.em_carGlobalCondition;
			em_pay = data.em_pay;
			em_goal_oil = data.em_goal_oil;
			em_goal_chiptune = data.em_goal_chiptune;

		}
		
		
		data = new DataContainer();
		
		data.mission = GameScript.Get().mission;
		data.tutorial = GameScript.Get().tutorial;
		data.bookLevel = GameScript.Get().bookLevel;


		data.TestDriven = GlobalData.was_TestDrive;
		data.PathTested = GlobalData.was_PathTest;
		data.OBDTested = GlobalData.was_OBDTested;
		data.TunedVal = GlobalData.TunedVal;

		data.money = money;
		data.carOilLevel = carOilLevel;
		data.carOilCondition = carOilCondition;
		
		if(endlessMode)
		{
			data.em_carGlobalCondition = em_carGlobalCondition;
			data.em_pay = em_pay;
			data.em_goal_oil = em_goal_oil;
			data.em_goal_chiptune = em_goal_chiptune;

		}
		
		
		// Saves the current scene so LoadSavedLevel returns the player to the same garage.
		data.garage = Application.loadedLevelName;
		data.saveTime = string.Format("{0:yyyy-MM-dd H:mm:ss}", System.DateTime.Now);
		
		data.gameVer = _BuildVersion;
		
		data.radioOn = RadioPlaylist.Get().IsOn();
		data.radioStation = RadioPlaylist.Get().GetSongNo();
		data.radioTime = RadioPlaylist.Get().GetTime();
		
		data.car = GameScript.carLoadedName; //Save full name
		data.carColor = GameScript.Get().carColor;
		// Stores the mission's global condition in the colour's alpha, falling back to full
		// condition 1 when there is no mission data.
		if(missiondata != null) data.carColor.a = missiondata.carGlobalCondition;
		else data.carColor.a = 1.0f;
		
		
		// Copies the item references, not the items.
		data.InventoryItems = new Item[Inventory.Get().inventoryArray.length];
		int i;
		for(i=0;i<Inventory.Get().inventoryArray.length;i++)
		{
			Item item = Inventory.Get().inventoryArray[i] as Item;

			data.InventoryItems[i] = item;
			
		}
		data.nextUID = Inventory.Get().GetUID();

		data.bankLoan = bankLoan;


		if(GameScript.car)
		{
			// Only parts on layers 16 and 26 are stored. AssignLoadData applies the same filter
			// and order, and pairs entries by position.
			UnityEngine.Component[] partScripts = GameScript.car.GetComponentsInChildren(typeof(PartScript));



			data.Parts = new PartScriptContainer[partScripts.Length];
			int j =0;
			foreach (PartScript ps in partScripts)
			{
				if(ps.gameObject.layer==16 || ps.gameObject.layer==26)
				{
					data.Parts[j] = new PartScriptContainer();
					data.Parts[j].no = j;
					



					string name = ps.name;

					// Names with the accented letter are saved in plain-letter form so the
					// loader's comparison matches.
					if(name=="silnik_głowica1_v6") name = "silnik_glowica1_v6";
					if(name=="silnik_głowica2_v6") name = "silnik_glowica2_v6";
						
					
					data.Parts[j].name = name;

					data.Parts[j].condition = ps.condition;
					data.Parts[j].id = ps.id;
					data.Parts[j].showCondition = ps.showCondition;
					data.Parts[j].unmounted = ps.unmounted;
					data.Parts[j].mountMode = ps.mountMode;
					data.Parts[j].unblockValue = ps.unblockValue;

					
					j++;


				}
			}
		}
	}

	public virtual string GetSaveDate()
	{
		return data.saveTime;
	}

	public virtual void LoadSavedLevel()
	{
		Application.LoadLevel(data.garage);
	}
	public virtual string GetSavedLevel()
	{
		return data.garage;
	}
	
	/// <summary>
	/// Must run after LoadData. It restores counters, inventory and radio, then optionally reloads
	/// the car and reapplies each part's saved state.
	/// </summary>
	public virtual IEnumerator AssignLoadData(bool loadCar)
	{
		Debug.Log("Assign Load Data");

		GameScript.Get().mission = data.mission;
		GameScript.Get().tutorial = data.tutorial;
		GameScript.Get().bookLevel = data.bookLevel;


		GlobalData.was_TestDrive = data.TestDriven;
		GlobalData.was_PathTest = data.PathTested;
		GlobalData.was_OBDTested = data.OBDTested;
		GlobalData.TunedVal = data.TunedVal;

		
		GlobalData.money = data.money;
		GlobalData.carOilLevel = data.carOilLevel;
		GlobalData.carOilCondition = data.carOilCondition; 
		
		GlobalData.bankLoan = data.bankLoan;

		
		// The inventory is rebuilt only when the save holds an item array; otherwise the current
		// inventory stays.
		if(data.InventoryItems != null)
		{

			
			Inventory.Get().CleanInventoryMenu();
			Inventory.Get().inventoryArray = new UnityScript.Lang.Array();
			for(int i=0;i<data.InventoryItems.Length;i++)
			Inventory.Get().inventoryArray.Add(data.InventoryItems[i]);
			
			Inventory.Get().SetUID(data.nextUID);
			
			
			Inventory.Get().needUpdate = true;

		}

		if(data.radioOn)
			RadioPlaylist.Get().PlaySongNoFromSave(data.radioStation, false, data.radioTime);
		
		// Waits a frame at a time until the car reports loaded, since parts exist only after that.
		if(data.car != "" && loadCar) 
		{
			GameScript.Get().StartCoroutine(GameScript.Get().LoadCar(data.car));
			while(!GameScript.Get().CarLoaded()) yield return null;
			
			GameScript.Get().StartCoroutine(GameScript.Get().SetCarColorCondition(data.carColor, data.carColor.a));
			
			UnityEngine.Component[] partScripts = GameScript.car.GetComponentsInChildren(typeof(PartScript));
			int j = 0;
			// Pairs the j-th filtered part with the j-th saved entry. A name mismatch only logs a
			// warning and still advances j, so one missing part shifts every later pairing.
			foreach (PartScript ps in partScripts)
			{
				if(ps.gameObject.layer==16 || ps.gameObject.layer==26 )
				{
					
					
					string nameTo = ps.name;
					if(nameTo=="silnik_głowica1_v6") nameTo = "silnik_glowica1_v6";
					if(nameTo=="silnik_głowica2_v6") nameTo = "silnik_glowica2_v6";
					// The Contains checks also catch names whose letter between silnik_g and owica
					// is encoded differently, mapping both spellings to one form.
					if(nameTo.Contains("silnik_g") && nameTo.Contains("owica1_v6")) nameTo = "silnik_glowica1_v6";
					if(nameTo.Contains("silnik_g") && nameTo.Contains("owica2_v6")) nameTo = "silnik_glowica2_v6";
						
					
					string name = data.Parts[j].name;

					if(name=="silnik_głowica1_v6") name = "silnik_glowica1_v6";
					if(name=="silnik_głowica2_v6") name = "silnik_glowica2_v6";
					if(name.Contains("silnik_g") && name.Contains("owica1_v6")) name = "silnik_glowica1_v6";
					if(name.Contains("silnik_g") && name.Contains("owica2_v6")) name = "silnik_glowica2_v6";
				
					
					if(nameTo == name )
					{
						ps.SetCondition(data.Parts[j].condition);
						ps.id = data.Parts[j].id;
						ps.showCondition = data.Parts[j].showCondition;
						// Sets the examined value to the saved shown condition, so reloading does
						// not reveal the real condition.
						ps.targetConditionAfterExamine = ps.showCondition;
					
						if(data.Parts[j].unmounted) 
							ps.HideBySavegame();
					
						ps.mountMode = data.Parts[j].mountMode;
						ps.unblockValue = data.Parts[j].unblockValue;
					}
					else
						Debug.LogWarning("Parts names/id dont match!!! "+nameTo+" "+name+" no:"+j);
					
					j++;
				}
			}
			
			GameScript.Get().AfterCarLoaded();
		}
	}
	
	/// <summary>
	/// Loads the mission car, waits for it, then sets colour and overall condition before
	/// overriding listed parts. AfterCarLoaded runs even when the mission has no car.
	/// </summary>
	public virtual IEnumerator AssignMissionData()
	{
		Debug.Log("Assign Mission Data");

		if(missiondata.car != "") 
		{
			GameScript.Get().StartCoroutine(GameScript.Get().LoadCar(missiondata.car));
			
			// Oil values are set before the wait, so they are already in place when the car
			// finishes loading.
			GlobalData.carOilLevel = missiondata.carOilLevel;
			GlobalData.carOilCondition = missiondata.carOilCondition; 
			
			while(!GameScript.Get().CarLoaded()) yield return null;
			
			// Channels above 1 are read as 0–255; for example r=200 becomes 200/255≈0.78.
			if(missiondata.carColor.r > 1) missiondata.carColor.r =  missiondata.carColor.r / 255.0f;
			if(missiondata.carColor.g > 1) missiondata.carColor.g =  missiondata.carColor.g / 255.0f;
			if(missiondata.carColor.b > 1) missiondata.carColor.b =  missiondata.carColor.b / 255.0f;
			
			GameScript.Get().StartCoroutine(GameScript.Get().SetCarColorCondition(missiondata.carColor, missiondata.carGlobalCondition));
			GameScript.Get().SetRandomCondition(missiondata.carGlobalCondition);
			
			
			int i = 0;
			// Each path must name an object in the scene that has a PartScript.
			foreach (MissionPartContainer part in missiondata.Parts)
			{
				GameObject partOnCar = GameObject.Find(part.path);
				if(part.condition<0)
					part.condition = missiondata.carGlobalCondition; //Part without condition takes it from car
				
				
				((PartScript)partOnCar.GetComponent(typeof(PartScript))).SetCondition( 
				                                                                      Mathf.Clamp01(
				                                                                      UnityEngine.Random.Range(part.condition, part.condition+0.04f)));
				
				if(part.missing)
					((PartScript)partOnCar.GetComponent(typeof(PartScript))).HideBySavegame();
				
				i++;
			}
			
		}
		
		
		GameScript.Get().AfterCarLoaded();
    }


	
	
	/// <summary>
	/// StartCoroutine runs AssignMissionData only until its first wait, so the order form is made
	/// while the car may still be loading.
	/// </summary>
	public virtual void LoadMissionWithCar(int no)
	{ 
		Debug.Log("Load Mission with Car "+no);
		
		LoadMissionData(no);

		StartCoroutine(AssignMissionData());
		
		GameScript.Get().MakeMissionOrderForm();
		
	}

	public virtual void LoadMissionWithOutCar(int no)
	{
		Debug.Log("Load Mission without Car "+no);
		
		LoadMissionData(no);

		GameScript.Get().MakeMissionOrderForm();
		
	}

	/// <summary>
	/// Copies what the next scene needs into the static fields. The colour's alpha again carries
	/// the mission's global condition, and backToScene records the current scene.
	/// </summary>
	public virtual void FillUpGlobalData()
	{	
		
		car_drivablePrefab = GameScript.Get().carInfo.drivableModel;
		carColor = GameScript.Get().carColor;
		carColor.a = missiondata.carGlobalCondition;
		backToScene = Application.loadedLevelName;
	
	}

	/// <summary>
	/// Sets mission and garage numbers to 1, not 0, and clears money.
	/// </summary>
	public virtual void ResetGlobalData()
	{	
		missionNo = 1;
		garageNo = 1;
		money = 0;
	}
}
