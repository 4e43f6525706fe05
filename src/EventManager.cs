/*
 * Static event hub: each Method call raises its matching event for all current subscribers, and
 * does nothing when there are none.
 */
using UnityEngine;

public class EventManager
{
	// gamescene 
    public delegate void ChangeGameScene(GAME_SCENE gameScene);
	public static event ChangeGameScene onChangeGameSceneEvent;

	// activated
	public delegate void ActiveObject(bool isActive, PROP_TYPE type);
	public static event ActiveObject onActivate;

	public delegate void RestartObject ();
	public static event RestartObject onRestart;
	
	public delegate void DisableLight ();
	public static event DisableLight onDisable;


	public static void ChangeGameSceneMethod(GAME_SCENE gameScene) {
		if(onChangeGameSceneEvent != null) {
			onChangeGameSceneEvent(gameScene);
		}
	}

	public static void ActivatedObjectMethod(bool isActive, PROP_TYPE type) {
		if(onActivate != null) onActivate(isActive,type);
	}

	public static void DisableMethod() {
		if(onDisable != null) onDisable();
	}

	public static void RestartObjectMethod() {
		// onRestart reaches every subscribed restart handler, which run in the order they
		// subscribed.
		if(onRestart != null) onRestart();
	}
}
