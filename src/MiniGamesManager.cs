/*
 * Holds the escape-room progress: the current stage index, the stage data array, the candle count
 * and the accumulated play timers. MoveStage switches to a stage by activating its child under the
 * MiniGames object, deactivating the previous child and moving the player to the stage's spawn
 * point. It also hands the stage's enemy spawn point, or null, to the enemy. When loading, the
 * same steps run in a coroutine after a one-second wait, which also resets the enemy to hiding
 * with the stage's timer. Each active stage calls UpdateTimerUI every frame, and that call is what
 * accumulates bestTimer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MiniGamesManager : MonoBehaviour
{
    public static MiniGamesManager instance;
    public int currentStage;

    public MiniGamesStruct[] stages;
    public GameObject MiniGames;
    public GameObject triggerFirstCam;

    public Image timerUI;
    public float bestTimer;
    public int totalCandle;
    public float EscapeRoomPlayedCount;

    void Awake()
    {
        // The static instance is what stage objects and the enemy use to read currentStage and the
        // stage data.
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        currentStage = 0;
    }

    /// <summary>
    /// Fills the timer bar with the stage's remaining fraction, unless the next-stage screen is
    /// showing.
    /// </summary>
    public void UpdateTimerUI(float value){
        if (!UIMenuManager.Instance.UINextMiniGame.activeSelf)
        {
            timerUI.fillAmount = value;
            if ((UIMenuManager.Instance.FadeInfadeOut.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("idle")) && GameManager.Instance.player.health > 0){
                // Play time accumulates only while time remains, the fade animator is idle, the
                // player is alive and no dialog or tutorial is open.
                if(value > 0f)
                {
                    if(!UIDialogManager.Instances.UIDialog.activeSelf && !UIMenuManager.Instance.UITutorialParent.activeSelf)
                    {
                        // bestTimer and EscapeRoomPlayedCount are never reset here, so they sum
                        // play time across all stages.
                        bestTimer += Time.deltaTime;
                        EscapeRoomPlayedCount += Time.deltaTime;

                    }
                }
            }
        }
    }

    System.Collections.IEnumerator DelayMoveStage(int current){
        // The room label is shown as one-based, so stage index 0 displays "Room 1".
        UIMenuManager.Instance.StartDialogInteraction("Room " + (instance.currentStage+1));
        yield return new WaitForSeconds(1f);
        //aktifin enemy 
        EnemyManager.Instance.bossKunti.GetComponent<KuntiScript>().myKuntiState = KuntiState.DISSAPEAR;
        // After the wait, the enemy is sent back into hiding with a spawn delay equal to the new
        // stage's full timer.
        EnemyManager.Instance.bossKunti.GetComponent<KuntiScript>().timerDelaySpawn = instance.stages[instance.currentStage].timer;
        UIMenuManager.Instance.UINextMiniGame.SetActive(false);
        UIMenuManager.Instance.UITimerMiniGames.SetActive(true);
        if (!AudioController.IsPlaying("AM_EscapeRoom"))
        {
            Audiomanager.PlayMusic("AM_EscapeRoom");
        }
        // The spawn points come from the child at currentStage, while the activation below uses
        // current, so the two only refer to the same stage when currentStage equals current.
        GameObject currentGo = MiniGames.transform.GetChild(currentStage).gameObject;
        MiniGames.transform.GetChild(current).gameObject.SetActive(true);
        if (current > 0)
        {
            // Only the stage just before current is turned off, which assumes stages are entered
            // one after another.
            MiniGames.transform.GetChild(current - 1).gameObject.SetActive(false);
        }
        PlayerScript.playerTransform.position = currentGo.GetComponent<MiniGamesClass>().spawnPoint.position;
        PlayerScript.playerTransform.rotation = currentGo.GetComponent<MiniGamesClass>().spawnPoint.rotation;

        if(currentGo.GetComponent<MiniGamesClass>().spawnKuntiPoint != null)
        {
            // Stages without an enemy spawn point set it to null, which makes the enemy fall back
            // to a random spawn near the player.
            KuntiScript.Instance.spawnPoint = currentGo.GetComponent<MiniGamesClass>().spawnKuntiPoint;
        }
        else if(currentGo.GetComponent<MiniGamesClass>().spawnKuntiPoint == null)
        {
            KuntiScript.Instance.spawnPoint = null;
        }

        // The player's NavMeshAgent is enabled only after the position has been set directly.
        PlayerScript.playerTransform.gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
        GameManager.hitPoint = currentGo.GetComponent<MiniGamesClass>().spawnPoint.position;
    }

    //Spawn first gameObject MiniGames sesuai dengan stage phase nya.
    public void MoveStage(int current, bool isLoading)
    {
        UIMenuManager.Instance.StartDialogInteraction("Room " + (instance.currentStage+1));
        // Candle and match counts restart at zero for every stage entered.
        totalCandle = 0;
        GameManager.Instance.totalMatches = 0;
        PlayerScript.Instance.cekPalu = false;

        // Past stage index 2 the long video ad plays and the ad flag is cleared; on the first
        // three stages the short ad plays and the flag stays set.
        if (current > 2 && UIMenuManager.nextMiniGameAds)
        {
            AdsManagerCheck.Instance.ShowVideoAdsLong();
            UIMenuManager.nextMiniGameAds = false;
        }
        else if (current <= 2 && UIMenuManager.nextMiniGameAds)
        {
            AdsManagerCheck.Instance.ShowVideoAds();
        }
            
        if(!isLoading){
            if (!AudioController.IsPlaying("AM_EscapeRoom"))
            {
                Audiomanager.PlayMusic("AM_EscapeRoom");
            }
            UIMenuManager.Instance.UITimerMiniGames.SetActive(true);
            GameObject currentGo = MiniGames.transform.GetChild(currentStage).gameObject;
            MiniGames.transform.GetChild(current).gameObject.SetActive(true);
            if (current > 0)
            {
                MiniGames.transform.GetChild(current - 1).gameObject.SetActive(false);
            }
            PlayerScript.playerTransform.position = currentGo.GetComponent<MiniGamesClass>().spawnPoint.position;
            PlayerScript.playerTransform.rotation = currentGo.GetComponent<MiniGamesClass>().spawnPoint.rotation;

            if(currentGo.GetComponent<MiniGamesClass>().spawnKuntiPoint != null)
            {
                KuntiScript.Instance.spawnPoint = currentGo.GetComponent<MiniGamesClass>().spawnKuntiPoint;
            }
            else if(currentGo.GetComponent<MiniGamesClass>().spawnKuntiPoint == null)
            {
                KuntiScript.Instance.spawnPoint = null;
            }

            PlayerScript.playerTransform.gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
            GameManager.hitPoint = currentGo.GetComponent<MiniGamesClass>().spawnPoint.position;
        }
        else if(isLoading){
            // When loading, the stage switch is deferred to the coroutine, which repeats the steps
            // above after one second and also resets the enemy.
            StartCoroutine(DelayMoveStage(current));
        }
    }

}
