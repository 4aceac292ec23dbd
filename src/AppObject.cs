/*
 * Holds the game's shared state in static fields that any code can read and set. A dictionary
 * caches scene objects by name, and another holds named variables of any type.
 */
using UnityEngine;
using System.Collections.Generic;

// The game's global state: its scene objects, variables, status, GUI, conversation and cursor.
public static class AppObject {

	public static GameStatus gameStatus = GameStatus.Playing;

	public static GUIController gui;

	public static Item selectedItem;

	public static int conversation;

	public static int conversationState;

	public static string cursor;

	static Dictionary<string, GameObject> gameObjects = new Dictionary<string, GameObject>();

	static Dictionary<string, object> vars = new Dictionary<string, object>();

	// Kept once found, so that an object hidden later is still reached.
	public static GameObject getGameObject(string name){
		GameObject go;
		// A cached object that has since been destroyed tests false, so it is looked up again; a
		// miss is never cached, so every later call searches again and returns null until the
		// object exists.
		if(!gameObjects.TryGetValue(name, out go) || !go){
			go = GameObject.Find(name);
			if(go)
				gameObjects[name] = go;
		}
		return go;
	}

	public static object getVar(string name){
		object value;
		// An unknown name gives null.
		vars.TryGetValue(name, out value);
		return value;
	}

	public static void setVar(string name, object value){
		vars[name] = value;
	}

	public static void setGameStatus(GameStatus s){
		gameStatus = s;
	}

	/// <summary>
	/// Mathf.RoundToInt rounds halves to even: 2.5 gives 2, 3.5 gives 4.
	/// </summary>
	public static int roundInt(float f){
		return Mathf.RoundToInt(f);
	}

	public static void unselectItem(){
		selectedItem = null;
	}

	public static void setConversation(int id, int state){
		conversation = id;
		conversationState = state;
	}

	public static void setConversation(int id){
		// Starts the conversation at state 0.
		setConversation(id, 0);
	}

	public static void setCursor(string name){
		cursor = name;
	}
}
