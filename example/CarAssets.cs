// Placeholder assets of the garage: the parts catalogue, the eight cars (one small layout) with their
// drivable models, and the inventory item prefabs.
using System;
using UnityEngine;
using static Scenes;

public static class CarAssets
{
	// Catalogue (index = Inventory id): name|price|flags|bolts; flags o oneClickUnmount, r reperable,
	// b blocked at start (unblocked by the part before it), n fixed: not in shop, perma examined, never unmounted.
	public static readonly string[] catalogue = {
		"filtr powietrza|40|o|0", "tarcza hamulcowa|120|rb|2", "klocki hamulcowe|60||2", "amortyzator|150|r|2",
		"sprezyna|80|r|2", "filtr oleju|30|o|0", "korek wlewu oleju|10|n|0", "swieca zaplonowa|20|ob|0",
		"cewka zaplonowa|90|r|2", "miska olejowa|110|r|4", "tlumik|160|r|2", "katalizator|300||2",
		"pasek klinowy|35|o|0", "sonda lambda|70|o|0", "korek spustowy oleju|10|n|0" };
	public static readonly string[] itemNames = { "Air filter", "Brake disc", "Brake pads", "Shock absorber",
		"Coil spring", "Oil filter", "Oil filler cap", "Spark plug", "Ignition coil", "Oil pan", "Muffler",
		"Catalytic converter", "V-belt", "Lambda probe", "Oil drain plug" };
	// Part groups of the car: parent name, part ids ("w": the wheel groups, parts numbered by wheel).
	static readonly string[][] groups = {
		new[] { "zawieszenie PL", "w", "2", "1", "3" }, new[] { "zawieszenie PP", "w", "2", "1", "3" },
		new[] { "zawieszenie TL", "w", "2", "1", "3" }, new[] { "zawieszenie TP", "w", "2", "1", "3" },
		new[] { "silnik", "", "0", "8", "7", "7", "7", "7", "12", "6" },
		new[] { "wydech", "", "10", "11", "13" }, new[] { "podwozie silnika", "", "9", "5", "14" } };

	public static Material Mat(string name) { Material m = new Material(Shader.Find("Diffuse")); m.name = name; return m; }

	// A blank visible object (MeshRenderer with one material, optionally a BoxCollider).
	public static GameObject Box(string name, Transform parent, Vector3 pos, string mat, bool col = true)
	{
		GameObject go = col ? Obj(name, parent, typeof(MeshRenderer), typeof(BoxCollider)) : Obj(name, parent, typeof(MeshRenderer));
		go.transform.localPosition = pos;
		go.renderer.material = Mat(mat);
		return go;
	}

	// A part of catalogue id under parent; bolts only on the car (the catalogue prefab is only shown).
	static PartScript Part(Transform parent, int id, string name, Vector3 pos, bool bolts)
	{
		string[] d = catalogue[id].Split('|');
		GameObject go = Box(name, parent, pos, "czesc");
		PartScript p = AddPart(go);
		p.id = id; p.price = int.Parse(d[1]);
		p.oneClickUnmount = d[2].Contains("o"); p.reperable = d[2].Contains("r"); p.canBeUnmount = !d[2].Contains("b") && !d[2].Contains("n");
		p.notInShop = p.permaExamined = d[2].Contains("n");
		p.sendMessage = id == 6 ? "OilRefill" : id == 14 ? "OilDrain" : "";
		p.MountObjects = new MountObject[bolts ? int.Parse(d[3]) : 0];
		for (int i = 0; i < p.MountObjects.Length; i++)
			p.MountObjects[i] = Box("sruba" + (i + 1), go.transform, new Vector3(0.04f * i, 0.02f, 0), "sruba").AddComponent<MountObject>();
		p.SetLayerRecursively(16);
		return p;
	}

	// A PartScript as Unity's serializer would make it: empty strings and arrays.
	static PartScript AddPart(GameObject go)
	{
		PartScript p = go.AddComponent<PartScript>();
		p.path = p.text = p.sendMessage = "";
		p.unblockOnUnmount = new PartScript[0]; p.unblockAmountLookup = new float[0]; p.enableOnUnmount = new GameObject[0]; p.MountObjects = new MountObject[0];
		return p;
	}

	public static GameObject CatalogueItem(int id) { return (GameObject)Resources.Load("Parts/" + id); }

	public static void RegisterAll()
	{
		for (int id = 0; id < catalogue.Length; id++)
		{
			Engine.BeginLoad();
			Engine.RegisterAsset("Parts/" + id, Part(null, id, catalogue[id].Split('|')[0], Vector3.zero, false).gameObject);
			Engine.EndLoad();
		}
		foreach (string car in GlobalData.carListForEndlessMode) RegisterCar(car);
		Prefab("InventoryItem", ItemPrefab);
		Prefab("InventoryShopItem", ItemPrefab);
	}

	// Item button: what Inventory.Make* and InventoryItem look up.
	static void ItemPrefab(GameObject go)
	{
		go.AddComponent<BoxCollider>(); go.AddComponent<UIButton>(); go.AddComponent<InventoryItem>();
		Obj("Texture", go.transform, typeof(UITexture), typeof(RTReconnector));
		Label("Label", go.transform); Label("kondycjatext", go.transform);
		UISlider s = Slider("Progress Bar", go.transform);
		s.foreground = Add<UISprite>("Foreground", s.transform).transform;
	}

	static void RegisterCar(string name)
	{
		GameObject drivable = Prefab(name + "_drivable", Drivable);
		Prefab(name, car =>
		{
			Transform t = car.transform;
			CarInfo ci = car.AddComponent<CarInfo>();
			GameObject body = Box("karoseria", t, new Vector3(0, 0.7f, 0), "lakier karoseria", false);
			ci.doorModel = Box("drzwi", t, new Vector3(-0.8f, 0.7f, 0.2f), "lakier drzwi");
			ci.hoodModel = Box("maska", t, new Vector3(0, 0.9f, 1.5f), "lakier maska");
			ci.driverCam = Obj("kamera kierowcy", body.transform).transform;
			ci.drivableModel = drivable;
			Vector3[] at = { new Vector3(-0.8f, 0.35f, 1.3f), new Vector3(0.8f, 0.35f, 1.3f), new Vector3(-0.8f, 0.35f, -1.3f),
				new Vector3(0.8f, 0.35f, -1.3f), new Vector3(0, 0.7f, 1.4f), new Vector3(0, 0.2f, -0.8f), new Vector3(0, 0.25f, 1.2f) };
			GameObject[] g = new GameObject[groups.Length];
			for (int i = 0; i < groups.Length; i++)
			{
				g[i] = Box(groups[i][0], t, at[i], "grupa", false);
				PartScript prev = null;
				for (int j = 2; j < groups[i].Length; j++)
				{
					int id = int.Parse(groups[i][j]);
					string pn = catalogue[id].Split('|')[0];
					if (groups[i][1] == "w") pn += (i + 1);
					else if (id == 7) pn += (j - 3);
					PartScript p = Part(g[i].transform, id, pn, new Vector3(0.1f * j, 0, 0), true);
					if (i == 6) p.partGroup = 7;
					// the part before unblocks it: pads -> disc, coil -> plugs
					if (catalogue[id].Split('|')[2].Contains("b")) prev.unblockOnUnmount = Append(prev.unblockOnUnmount, p);
					else prev = p;
				}
			}
			ci.suspFL = g[0]; ci.suspFR = g[1]; ci.suspRL = g[2]; ci.suspRR = g[3]; ci.engine = g[4]; ci.under = g[5]; ci.underEngine = g[6];
		});
	}

	static T[] Append<T>(T[] a, T x) { T[] b = new T[a.Length + 1]; a.CopyTo(b, 0); b[a.Length] = x; return b; }

	// Drivable model: root > Car (tag Car) with the vehicle components,
	// driver view, body, suspension bodies, wheels, path-test sounds and the "Middle2" part the path test asks for.
	static void Drivable(GameObject root)
	{
		GameObject car = Box("Car", root.transform, Vector3.zero, "lakier karoseria", false);
		car.tag = "Car";
		foreach (Type c in new[] { typeof(Rigidbody), typeof(Drivetrain), typeof(CarController), typeof(CarControl), typeof(CarExternalInput), typeof(CarVisualsExtra) })
			car.AddComponent(c);
		CarExternalInput ci = car.GetComponent<CarExternalInput>();
		ci.steerByFloats = false; ci.steerByKeyboard = true;
		CarVisualsExtra v = car.GetComponent<CarVisualsExtra>();
		v.BrakeLights = new[] { Add<Light>("brake light", car.transform) }; v.StroboLights = new Light[0];
		v.BrakePics = new[] { Box("brake pic", car.transform, Vector3.zero, "stop", false).GetComponent<MeshRenderer>() };
		v.Exhaust = new[] { Add<ParticleSystem>("exhaust", car.transform) };
		Obj("kamera kierowcy", car.transform);
		Obj("_Body (BODY)", car.transform, typeof(Rigidbody), typeof(BoxCollider));
		Transform wheels = Obj("Wheels", car.transform).transform;
		string[] w = { "FL", "Front Left (LFW)", "FR", "Front Right (RFW)", "RL", "Rear Left (LRW)", "RR", "Rear Right (RRW)" };
		for (int i = 0; i < 8; i += 2)
		{
			Obj("_Susp_" + w[i], car.transform, typeof(Rigidbody), typeof(AxisCarController), typeof(WheelCollider));
			Obj(w[i + 1], wheels, typeof(AxisCarController));
		}
		Transform sfx = Obj("PathTest", Obj("Sfx", car.transform).transform).transform;
		foreach (string s in new[] { "brakeSfx", "brakeRollSfx", "suspSfx" }) Audio(s, sfx).playOnAwake = false;
		PartScript m = AddPart(Box("Middle2", car.transform, Vector3.zero, "czesc", false));
		m.saveAsItem = "Middle2"; m.condition = 1;
	}
}
