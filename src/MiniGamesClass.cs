/*
 * Runs a single escape-room stage that the manager has activated: it keeps a countdown for the
 * stage and reports its fraction to the manager's timer bar. It also shows the accumulated best
 * time as text. For a few stage indices, it shows or hides a door object and an enemy object
 * depending on how many candles have been collected or whether the timer has run out. The
 * countdown is reloaded from the stage data on enable and on the restart event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MiniGamesClass : MonoBehaviour
{
    public Transform spawnPoint,spawnKuntiPoint;
    
    Text textTimer;
    float timer, timerMax;

    public GameObject DoorWithCandle, EnemyActive;

    // Start is called before the first frame update
    void Start()
    {
        EventManager.onRestart += RestartMiniGame;
    }

    private void OnEnable() 
    {
        textTimer = UIMenuManager.Instance.UITimerMiniGames.GetComponent<Text>();
        // Reading the stage's timer on enable means the countdown starts fresh each time the
        // manager activates this stage object.
        timer = timerMax = MiniGamesManager.instance.stages[MiniGamesManager.instance.currentStage].timer;
    }

    // Update is called once per frame
    void Update()
    {
        DisplayTimer();
        // Each of these checks applies only on its own stage; on any other stage the door and
        // enemy objects are left as they are.
        if(MiniGamesManager.instance.currentStage == 18 && MiniGamesManager.instance.totalCandle == 3){
            DoorWithCandle.SetActive(true);
        } else if (MiniGamesManager.instance.currentStage == 18 && MiniGamesManager.instance.totalCandle < 3){
            DoorWithCandle.SetActive(false);
        }

        if(MiniGamesManager.instance.currentStage == 22 && MiniGamesManager.instance.totalCandle == 3){
            DoorWithCandle.SetActive(false);
        } else if (MiniGamesManager.instance.currentStage == 22 && MiniGamesManager.instance.totalCandle < 3) {
            DoorWithCandle.SetActive(true);
        }

        // On this stage all five candles open the door and activate the enemy, and anything fewer
        // reverses both.
        if(MiniGamesManager.instance.currentStage == 39 && MiniGamesManager.instance.totalCandle == 5){
            DoorWithCandle.SetActive(false);
            EnemyActive.SetActive(true);
        } else if (MiniGamesManager.instance.currentStage == 39 && MiniGamesManager.instance.totalCandle < 5){
            DoorWithCandle.SetActive(true);
            EnemyActive.SetActive(false);
        }
    }

    void DisplayTimer(){
        textTimer.text = FormatTime(MiniGamesManager.instance.bestTimer);
        // The countdown only runs while the player is alive, the fade animator is idle and no
        // dialog or tutorial is open.
        if (timer >= 0 && GameManager.Instance.player.health > 0) {
            if ((UIMenuManager.Instance.FadeInfadeOut.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("idle"))){
                if(!UIDialogManager.Instances.UIDialog.activeSelf && !UIMenuManager.Instance.UITutorialParent.activeSelf)
                {
                    timer -= Time.deltaTime;
                }
            }
        }
        // On this stage the door appears only once the countdown has reached zero.
        if(timer <= 0 && MiniGamesManager.instance.currentStage == 49){
            DoorWithCandle.SetActive(true);
        } else if (timer > 0 && MiniGamesManager.instance.currentStage == 49){
            DoorWithCandle.SetActive(false);
        }
        // Sends the remaining fraction, clamped to 0..1; with a timer of 30 and 15 seconds left
        // this passes 0.5.
        MiniGamesManager.instance.UpdateTimerUI(Mathf.Clamp(timer/timerMax, 0f, 1f));
    }

    void RestartMiniGame()
    {
        timer = MiniGamesManager.instance.stages[MiniGamesManager.instance.currentStage].timer;
    }

    private string FormatTime(float bestTimer){
        TimeSpan timeSpan = TimeSpan.FromSeconds(bestTimer);
        // Renders minutes, seconds and milliseconds, so 75.5 seconds becomes "01:15:500"; whole
        // hours are dropped, so 3700 seconds shows "01:40:000".
        return string.Format("{0:00}:{1:00}:{2:000}", timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);
    }
}
