/*
 * Stores the new scene in the static CurSCene before raising the change event, so handlers already
 * see the new value.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
	public static GameController Instance = null;
	public static GAME_SCENE CurSCene;

	void Awake	()
	{
		Instance = this;
	}

	void Start		()
	{
		
	}

	public void UpdateScene(GAME_SCENE scene) {
        CurSCene = scene;
        EventManager.ChangeGameSceneMethod(CurSCene);
    }
}
