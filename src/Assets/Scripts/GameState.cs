/*
 * Keeps the player's persistent progress (cogs, unlock flag, upgrades, parts, tutorials and
 * first-run flag) in one StateData object and writes it with BinaryFormatter to gamestate.dat
 * under the persistent data path. The first GameState to wake becomes the static instance,
 * survives scene loads and loads the file; any later copy destroys itself. Each mutating method
 * changes the state and then calls Save, except AwardCogs with save false. Zone and level checks
 * read the part flags: zone 1 needs parts 0–2, and zone 2 needs parts 0–5.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

[ExecuteInEditMode]
public class GameState : MonoBehaviour {

	public static GameState instance = null;
	
	[System.Serializable]
	public class StateData {
		public int cogs = 0;
		public bool unlocked = false;
		public bool[] upgrades = new bool[7];
		public bool[] parts = new bool[9];
		public bool firstRun = true;
		public bool[] tutorials = new bool[10];
	}
	
	/// <summary>
	/// Deserialization may only produce StateData or bool arrays; any other type name throws
	/// SerializationException, which Load turns into a fresh state.
	/// </summary>
	sealed class StateBinder : SerializationBinder {
		public override System.Type BindToType(string assemblyName, string typeName) {
			if(typeName == typeof(StateData).FullName)
				return typeof(StateData);
			if(typeName == typeof(bool[]).FullName)
				return typeof(bool[]);
			throw new SerializationException("Unexpected type in save data: " + typeName);
		}
	}
	
	public StateData state;
	
	/// <summary>
	/// These static fields are not part of StateData, so they are never written to the save file
	/// and are shared across scenes.
	/// </summary>
	public static bool home = true;
	
	public static int levelIndex = 0;
	public static bool customise = false;
	
	public static int zone = 0;
	
	void Awake() {
		if(instance == null) {
			instance = this;
			
			// Set before Load so it is in place for the first deserialization.
			System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
			
			DontDestroyOnLoad(gameObject);
			Load();
		} else if(instance != this) {
			// Any duplicate removes its whole GameObject, so only the first instance stays.
			Destroy(gameObject);
		}
	}

	void Start() {
		if(instance == this && Analytics.Instance != null) {
			Analytics.gua.sendAppScreenHit("/");
		}
	}
	
	/// <summary>
	/// These return the live arrays, so writes through them change state without a Save.
	/// </summary>
	public bool[] Tutorials {
		get {
			return state.tutorials;
		}
	}
	
	public bool[] Upgrades {
		get {
			return state.upgrades;
		}
	}

	public bool[] Parts {
		get {
			return state.parts;
		}
	}
	
	public int TotalParts {
		get {
			return state.parts.Length;
		}
	}
	
	public bool Unlocked {
		get {
			return state.unlocked;
		}
	}
	
	public int ObtainedParts {
		get {
			int obtained = 0;
			for(int i=0;i<state.parts.Length;i++)
				if(state.parts[i])
					obtained++;
			
			return obtained;
		}
	}
	
	public int Cogs {
		get {
			return state.cogs;
		}
	}
	
	public void SetUpgrade(int upgrade) {
		state.upgrades[upgrade] = true;
		
		Save();
	}

	public void DeductCogs(int cogs) {
		state.cogs -= cogs;
		
		Save();
	}
	
	public void OnDisable() {
		// Only the live instance saves, so a destroyed duplicate never overwrites the file with
		// its own state.
		if(instance == this)
			Save();
	}
	
	/// <summary>
	/// Returns true only on the first call made against this save file, because the cleared flag is
	/// saved immediately.
	/// </summary>
	public bool FirstRun() {
		bool first = state.firstRun;
		state.firstRun = false;
		Save();
		
		if(first && Analytics.Instance != null) {
			Analytics.gua.sendEventHit("play","first",null,-1);
		}
		
		return first;
	}
	
	public void CompleteTutorial(int index) {
		state.tutorials[index] = true;
		Save();
	}
	
	public bool Unlock() {
		// Needs at least 10000 cogs and every part; with 12000 cogs and 9 of 9 parts it leaves
		// 2000 and sets unlocked.
		if(state.cogs >= 10000 && ObtainedParts == TotalParts) {
			state.cogs -= 10000;
			state.unlocked = true;
			GoogleUniversalAnalytics.Instance.sendEventHit("Seatbelts Game","Access",null,-1);
			Save();
			return true;
		}
		
		return false;
	}
	
	public bool CollectPart(int index) {
		// Returns true only when the part was not yet owned, so a repeat collection neither saves
		// nor reports a new part.
		if(!state.parts[index]) {
			state.parts[index] = true;
			Save();
			return true;
		}
		return false;
	}
	
	public void Reset() {
		state = new StateData();
		Save();
	}
	
	public void Save() {
		BinaryFormatter bf = new BinaryFormatter();
    		// File.Create replaces any earlier save in full.
    		using(FileStream file = File.Create (Application.persistentDataPath + "/gamestate.dat")) {
    			bf.Serialize(file, state);
    		}
	}
	
	public void Load () {
		if (File.Exists(Application.persistentDataPath + "/gamestate.dat")) {
			BinaryFormatter bf = new BinaryFormatter();
			bf.Binder = new StateBinder();
		        using(FileStream file = File.Open(Application.persistentDataPath + "/gamestate.dat", FileMode.Open)) {
		        	// Only SerializationException is caught here; other exceptions pass through to
		        	// the caller.
		        	try {
		        		state = (StateData)bf.Deserialize(file);
		        	} catch(SerializationException) {
		        		state = new StateData();
		        	}
		        }
		} else {
			state = new StateData();
		}
	}
	
	public void AwardCogs(int amount, bool save = true) {
		state.cogs += amount;
		
		if(save)
			Save();
	}
	
	public bool LevelIsOpen(int level) {
		if(level < 10) {
			// Integer division maps levels 0–2 to zone 0, 3–5 to zone 1 and 6–8 to zone 2, while
			// level 9 gives zone 3, which falls through to false; levels 10 and up are always
			// open.
			int zone = Mathf.FloorToInt(level/3);
			switch(zone) {
				case 0: return true;
				case 1: return state.parts[0] && state.parts[1] && state.parts[2];
				case 2: return state.parts[0] && state.parts[1] && state.parts[2] && state.parts[3] && state.parts[4] && state.parts[5];
			}
			return false;
		}
		return true;
	}
	
	public bool ZoneIsOpen(int zone) {
		switch(zone) {
			case 0: return true;
			case 1: return state.parts[0] && state.parts[1] && state.parts[2];
			case 2: return state.parts[0] && state.parts[1] && state.parts[2] && state.parts[3] && state.parts[4] && state.parts[5];
		}
		return false;
	}
}
